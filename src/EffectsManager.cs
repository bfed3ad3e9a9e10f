/*
 * Plays short visual effects on demand: an icon flying to a money icon, a floating "+N" label, a
 * colored star burst and a spray of pooled energy pieces pushed by physics. The component
 * registers itself as a static instance in Awake. Canvas-based effects parent their copies to
 * GameCtrl's canvas, so GameCtrl.Init must have run before they are played.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectsManager : MonoBehaviour
{
    public GameObject redIcon;
    public GameObject goldIcon;
    public GameObject redMoneyIcon;
    public GameObject goldMoneyIcon;
    public GameObject addRedTextPrf;
    public GameObject addGoldTextPrf;
    public GameObject addMoneyPrf;
    public GameObject energyObj;
    public GameObject starEffect;
    public GameObject energyParentObj;
    public GameObject addMoneyParentobj;

    /// <summary>
    /// Set in Awake, so GetInstance returns null until this component has awakened.
    /// </summary>
    static EffectsManager instance;

    public static EffectsManager GetInstance()
    {
        return instance;
    }

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        ObjectPool.instance.Preload(energyObj, 10, energyParentObj.transform);
    }

    /// <summary>
    /// 蛋扔出播放效果   飞金币
    /// </summary>
    public void PlayFlyEggOrCoin(Vector3 startPos, bool isCoin = false, System.Action OnComplete = null)
    {
        GameObject temp = null;
        // isCoin picks both ends: redIcon flies to redMoneyIcon, otherwise goldIcon flies to
        // goldMoneyIcon.
        if (isCoin)
        {
            temp = Instantiate(redIcon, GameCtrl.GetInstance().canvas.transform);
        }
        else
        {
            temp = Instantiate(goldIcon, GameCtrl.GetInstance().canvas.transform);
        }

        temp.transform.position = startPos;
        Constant.FadeOut(temp, 1).setEaseInOutSine();
        // The move and the fade both last one second; when the move ends, OnComplete runs first
        // and the copy is destroyed after it.
        LeanTween.move(temp, isCoin ? redMoneyIcon.transform.position : goldMoneyIcon.transform.position, 1).setOnComplete(() =>
        {
            if (OnComplete != null)
            {
                OnComplete();
            }
            Destroy(temp);
        }).setEaseInOutSine();
    }


    /// <summary>
    /// 金币增加 文本效果
    /// </summary>
    public void PlayAddCoinTextEffect(int addV, bool isCoin = false, System.Action onComplete = null)
    {
        GameObject tempObj = null;
        if (isCoin)
        {
            tempObj = Instantiate(addRedTextPrf, GameCtrl.GetInstance().canvas.transform);
            tempObj.transform.position = redMoneyIcon.transform.position;
        }
        else
        {
            tempObj = Instantiate(addGoldTextPrf, GameCtrl.GetInstance().canvas.transform);
            tempObj.transform.position = goldMoneyIcon.transform.position;
        }

        tempObj.GetComponentInChildren<Text>().text = "+" + addV;
        // Shifts the label 200 down and 50 right of the money icon in local space; the tween below
        // lifts it 80, so an icon at local (0, 0) gives a start of (50, -200) and an end of (50,
        // -120).
        tempObj.transform.localPosition = tempObj.transform.localPosition + Vector3.down * 200 + Vector3.right * 50;
        float initTime = 1f;
        Constant.FadeIn(tempObj, initTime, () =>
        {
            // Removal is scheduled from the fade callback and happens 1.5 s after it fires, while
            // onComplete runs right away rather than after removal.
            Destroy(tempObj, 1.5f);
            if (onComplete != null)
            {
                onComplete();
            }
        });
        tempObj.LeanMoveLocalY(tempObj.transform.localPosition.y + 80, initTime);
    }
    public void PlayAddCoinTextEffect(Transform trans, int addV, System.Action onComplete = null)
    {
        GameObject tempObj = Instantiate(addMoneyPrf, addMoneyParentobj.transform);

        tempObj.GetComponentInChildren<Text>().text = "+" + addV;
        tempObj.transform.position = trans.position;
        // Vector3.down adds only one unit, so the label starts 1 below and 25 left of trans; a
        // local (100, 300) becomes (75, 299) and then rises to y 379.
        tempObj.transform.localPosition = tempObj.transform.localPosition + Vector3.down + Vector3.right * -25;
        float initTime = 1f;
        Constant.FadeIn(tempObj, initTime, () =>
        {
            Destroy(tempObj, 1.5f);
            if (onComplete != null)
            {
                onComplete();
            }
        });
        tempObj.LeanMoveLocalY(tempObj.transform.localPosition.y + 80, initTime);
    }

    /// <summary>
    /// 播放放蛋或放金蛋消除效果
    /// </summary>
    public void InstantRemoveEffect(Transform removeEffectParent, string tag)
    {
        GameObject starEffectTemp = Instantiate(starEffect, removeEffectParent);
        // The tag chooses a fixed particle start color; a tag outside the five listed keeps the
        // prefab's own color, and the effect is still spawned.
        if (tag.Equals("purple"))
        {
            starEffectTemp.GetComponent<ParticleSystem>().startColor = Constant.HexToColor("fe58eb");
        }
        else if (tag.Equals("red"))
        {
            starEffectTemp.GetComponent<ParticleSystem>().startColor = Constant.HexToColor("ff4f04");
        }
        else if (tag.Equals("blue"))
        {
            starEffectTemp.GetComponent<ParticleSystem>().startColor = Constant.HexToColor("00f4fc");
        }
        else if (tag.Equals("green"))
        {
            starEffectTemp.GetComponent<ParticleSystem>().startColor = Constant.HexToColor("5cf600");
        }
        else if (tag.Equals("orange"))
        {
            starEffectTemp.GetComponent<ParticleSystem>().startColor = Constant.HexToColor("fcea03");
        }
    }

    /// <summary>
    /// 放出能量块
    /// </summary>
    public void PlayEnergyReleaseAni(Vector3 pos)
    {
        // Integer Random.Range excludes its upper bound, so 5 to 9 pieces are spawned; each gets
        // an x within 0.3 of pos, a tilt of -5 to 5 degrees and a push of 100 to 199 along its
        // local up.
        int randomCout = UnityEngine.Random.Range(5, 10);
        float tempX = pos.x;
        float startX = tempX - 0.3f;
        float endX = tempX + 0.3f;
        for (int i = 0; i < randomCout; i++)
        {
            pos.x = UnityEngine.Random.Range(startX, endX);
            Quaternion rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-5, 6));
            GameObject tempEnergy = ObjectPool.instance.GetObject(energyObj, pos, rotation, energyParentObj.transform);
            tempEnergy.AddComponent<Rigidbody>();
            tempEnergy.GetComponent<Rigidbody>().AddForce(tempEnergy.transform.up * Random.Range(100, 200));
        }



    }
}
