// The engine's part of loading the game's scene: the objects, their scripts and the wiring a scene
// would hold, built in code under an inactive root that is then activated. Prefabs sit under an
// inactive holder; the rest comes from the engine stand-in's scene-field placeholders.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class SceneBuilder
    {
        /// <summary>
        /// Set by Build and read by Find, so Build must run before any path lookup.
        /// </summary>
        public static GameObject Root { get; private set; }

        // Canvas panels GameCtrl.Init finds by name: (name, script, starts active)
        static readonly (string name, Type type, bool active)[] Panels =
        {
            ("MainUI", typeof(MainUI), true), ("GuideMask", typeof(Guide), false), ("WithdrawUI", typeof(CashUI), false),
            ("LoadingUI", null, true), ("TurntableUI", typeof(TurntableUI), false), ("CertificationUI", typeof(CertificationUI), false),
            ("WXLoadingUI", typeof(WXLoadingUI), false), ("HeavenWInYBUI", typeof(HeavenWinYBUI), false), ("RedPacketUI", typeof(RedPacketUI), false),
            ("UpdateVersionUI", typeof(UpdateVersionUI), false), ("ReceiveCompleteUI", typeof(ReceiveCompleteUI), false), ("PassUI", typeof(PassUI), false),
            ("AccelerateTipsUI", typeof(AccelerateTipsUI), false), ("PrivacyPolicyUI", typeof(PrivacyPolicyUI), false),
            ("UserAgreementUI", typeof(UserAgreementUI), false), ("WithdrawalsRecordUI", null, false), ("WindFallUI", typeof(WindFallUI), false),
            ("TipUI", typeof(TipUI), false), ("NewsGuideUI", typeof(NewsGuideUI), false), ("SuperHBUI", typeof(SuperHBPage), false),
            ("HelpUI", typeof(HelpUI), true), ("LoginUI", typeof(LoginUI), false),
        };

        /// <summary>Builds the scene and activates it: every Awake runs now, the Starts on the first frame.</summary>
        public static GameObject Build()
        {
            // The root starts inactive so that no Awake runs while the tree and its fields are
            // still being wired; the activation at the end runs them all at once.
            var root = Root = new GameObject("Scene");
            root.SetActive(false);
            var prefabs = Child(root, "Prefabs");
            // Stays inactive after the root is activated, so templates under it never Awake or
            // Update.
            prefabs.SetActive(false);

            // Children are numbered in creation order for "#N" paths: Prefabs is #0, these three
            // are #1 to #3 and Canvas is #4, so "#4/#0" is Canvas/MainUI.
            Child(root, "MySentManager").AddComponent<MySentManager>();
            Child(root, "AudioCtrl").AddComponent<AudioCtrl>();
            Child(root, "ObjectPool").AddComponent<ObjectPool>();

            var canvas = Child(root, "Canvas");
            foreach (var (name, type, active) in Panels)
            {
                var panel = Child(canvas, name);
                // A null script leaves a bare object; LoadingUI gets its children built by hand
                // just below.
                if (type != null) panel.AddComponent(type);
                // Panels set inactive here get no Awake when the root is activated.
                panel.SetActive(active);
            }
            var loading = canvas.transform.Find("LoadingUI").gameObject;
            Child(loading, "bar").AddComponent<Scrollbar>().size = 0;
            Child(loading, "versionText").AddComponent<Text>();
            // Reads MainUI's fields right after AddComponent, before any Awake, so those
            // referenced objects must already exist.
            WireMainUI(canvas.transform.Find("MainUI").GetComponent<MainUI>());
            var update = canvas.transform.Find("UpdateVersionUI").GetComponent<UpdateVersionUI>();
            // Gives downText a Button, which click needs.
            update.downText.gameObject.AddComponent<Button>();
            update.upObj.SetActive(false);
            var help = canvas.transform.Find("HelpUI").GetComponent<HelpUI>();
            foreach (var go in new[] { help.hand, help.helpInfoGroup, help.shieldBg }) go.SetActive(false);
            foreach (var info in help.helpInfoPanelArray) info.gameObject.SetActive(false);
            canvas.transform.Find("CertificationUI").GetComponent<CertificationUI>().tips.SetActive(false);

            var gm = Child(root, "GameManager");
            var ctrl = gm.AddComponent<GameCtrl>();
            ctrl.toastUIPrf = ToastPrefab(prefabs);
            var manager = gm.AddComponent<GameManager>();
            // A 10 by 10 grid.
            manager.MAX_ROW = manager.MAX_COL = 10;
            manager.starBg = Prefab(prefabs, "StarBg", typeof(Image));
            // The grid background template uses its own Image and no button. Set also removes the
            // placeholder children the fields held.
            var slot = manager.starBg.AddComponent<Star>();
            Set(slot, "image", manager.starBg.GetComponent<Image>());
            Set(slot, "btn", null);
            var colours = new[] { "red", "blue", "yellow", "purple", "green" };
            // The order of the colours matches the assignments below; tiles[2] is "YellowStar"
            // with the tag "orange".
            var tiles = colours.Select(c => StarPrefab(prefabs, c)).ToArray();
            manager.redStarPrefab = tiles[0]; manager.blueStarPrefab = tiles[1]; manager.yellowStarPrefab = tiles[2];
            manager.purpleStarPrefab = tiles[3]; manager.greenStarPrefab = tiles[4];
            foreach (var go in new[] { manager.userExp, manager.flowCloseBtn.gameObject, manager.hand }) go.SetActive(false);

            Child(root, "StarManager").AddComponent<StarManager>();
            var fx = Child(root, "EffectsManager").AddComponent<EffectsManager>();
            fx.redIcon = Prefab(prefabs, "RedIcon", typeof(Image));
            fx.goldIcon = Prefab(prefabs, "GoldIcon", typeof(Image));
            fx.redMoneyIcon = Prefab(prefabs, "RedMoneyIcon", typeof(Image));
            fx.goldMoneyIcon = Prefab(prefabs, "GoldMoneyIcon", typeof(Image));
            fx.addRedTextPrf = TextPrefab(prefabs, "AddRedText");
            fx.addGoldTextPrf = TextPrefab(prefabs, "AddGoldText");
            fx.addMoneyPrf = TextPrefab(prefabs, "AddMoney");
            fx.energyObj = Prefab(prefabs, "Energy", typeof(Image));
            // The energy template's Energy draws with the template's own Image.
            var energy = fx.energyObj.AddComponent<Energy>();
            Set(energy, "image", fx.energyObj.GetComponent<Image>());
            fx.starEffect = Prefab(prefabs, "StarEffect", typeof(ParticleSystem));

            Child(root, "DownLoadTool").AddComponent<DownLoadTool>();
            Child(root, "EcpmDataMgr").AddComponent<EcpmDataMgr>();
            Child(root, "AndroidUICallUnity").AddComponent<AndroidUICallUnity>();

            // Runs Awake on every component that is now active in the hierarchy; the prefabs and
            // the inactive panels are excluded.
            root.SetActive(true);
            return root;
        }

        static void WireMainUI(MainUI main)
        {
            main.turntableBtn.gameObject.AddComponent<TurntableButton>();
            Child(main.turntableBtn.GetComponent<TurntableButton>().turntable, "turntableIn");
            main.redMoneyText.transform.parent.gameObject.AddComponent<ImgIcon>();
            main.goldMoneyText.transform.parent.gameObject.AddComponent<AddMoneyText>();
            // Every public Button field of MainUI except clickToReceiveBtn gets a
            // ButtonClickInterval.
            foreach (var f in typeof(MainUI).GetFields().Where(f => f.FieldType == typeof(Button) && f.Name != "clickToReceiveBtn"))
                ((Button)f.GetValue(main)).gameObject.AddComponent<ButtonClickInterval>();
            // three bubbles, as SetBubbleTime's next countdown (cur_bubble_count + 2) expects
            foreach (var extra in main.bubbleArr.Skip(3)) UnityEngine.Object.DestroyImmediate(extra.gameObject);
            // Bubbles past index 2 were destroyed immediately, so they appear neither in show nor
            // in Find.
            main.bubbleArr = main.bubbleArr.Take(3).ToArray();
            foreach (var bubble in main.bubbleArr)
            {
                // Passing false keeps each bubble's local position and scale under the new parent.
                bubble.transform.SetParent(main.bubbleParent.transform, false);
                bubble.gameObject.SetActive(false);
            }
            main.hand.SetActive(false);
            // continue sits in the energy panel, shown on "--show-contentobj--"
            main.continuePassBtn.transform.SetParent(main.contentObj.transform, false);
            main.contentObj.SetActive(false);
        }

        static GameObject ToastPrefab(GameObject prefabs)
        {
            var go = Prefab(prefabs, "ToastUI");
            var toast = go.AddComponent<ToastUI>();
            toast.titleMaxWidth = toast.contentMaxWidth = 800;
            // Constant.SetAlpha sets a CanvasGroup's alpha when one is present, rather than the
            // alpha of each Graphic.
            toast.toast.AddComponent<CanvasGroup>();
            foreach (var t in new[] { toast.textTitle, toast.textContent })
            {
                t.gameObject.AddComponent<ContentSizeFitter>();
                t.transform.SetParent(toast.toast.transform, false); // the texts fade and go with the toast
            }
            return go;
        }

        static GameObject StarPrefab(GameObject prefabs, string colour)
        {
            // "red" becomes "RedStar"; Image is added before Button.
            var go = Prefab(prefabs, char.ToUpper(colour[0]) + colour.Substring(1) + "Star", typeof(Image), typeof(Button));
            go.tag = colour == "yellow" ? "orange" : colour; // the yellow tile's tag, as EffectsManager names it
            var star = go.AddComponent<Star>();
            Set(star, "image", go.GetComponent<Image>());
            Set(star, "btn", go.GetComponent<Button>());
            return go;
        }

        static GameObject TextPrefab(GameObject prefabs, string name)
        {
            var go = Prefab(prefabs, name);
            Child(go, "Text").AddComponent<Text>();
            return go;
        }

        /// <summary>
        /// Components are added in the order given.
        /// </summary>
        static GameObject Prefab(GameObject prefabs, string name, params Type[] components)
        {
            var go = Child(prefabs, name);
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            // Passing false keeps the new object's local position, rotation and scale at their
            // defaults under the parent.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>Wires a field to a component of the object itself, dropping the placeholder child made for it.</summary>
        static void Set(Component owner, string field, UnityEngine.Object value)
        {
            var f = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var old = f.GetValue(owner) as Component;
            f.SetValue(owner, value);
            // The old value is destroyed only if it was a direct child of the owner. Setting btn
            // to null on the background template therefore deletes its placeholder child button.
            if (old != null && old.transform.parent == owner.transform) UnityEngine.Object.DestroyImmediate(old.gameObject);
        }

        /// <summary>An object by a path of names from the scene root; a segment "#N" is the N-th child.</summary>
        public static GameObject Find(string path)
        {
            Transform t = Root.transform;
            // Slashes at either end are trimmed and empty segments are skipped, so
            // "/Canvas//LoadingUI/" finds LoadingUI and an empty path returns the root.
            foreach (var part in path.Trim('/').Split('/'))
            {
                if (part.Length == 0) continue;
                // An index out of range gives null. Text such as "#x" that is not a number is
                // looked up as a child name.
                if (part.StartsWith("#") && int.TryParse(part.Substring(1), out int i)) t = i < t.childCount ? t.GetChild(i) : null;
                else t = t.Find(part);
                if (t == null) return null;
            }
            return t.gameObject;
        }
    }
}
