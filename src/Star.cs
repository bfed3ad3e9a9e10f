/*
 * A clickable board tile that tweens to its grid cell, asks StarManager to eliminate its
 * same-colored group on click, and shrinks and destroys itself when cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class Star : MonoBehaviour
{
    [HideInInspector]public int row;
    [HideInInspector]public int col;
    public Image image;
    public Button btn;

    // Start is called before the first frame update
    void Start()
    {
        if (btn != null)
        {
            btn.onClick.AddListener(OnClickStar);
        }
        if (this != null)
        {
            SetPos();
        }

    }

    void OnClickStar()
    {
        if (GameManager.GetInstance().IsHaveSameColor())
        {
            StarManager.instance.DesSameColorStar(this);
        }

        // Checked again after elimination, since DesSameColorStar changes the board the first
        // check saw.
        if (!GameManager.GetInstance().IsHaveSameColor())
        {
            EventBus.GetInstance().Emit("--no-obj-eliminate--");
        }
        AudioCtrl.GetInstance().PlaySelectAudio();
         if (!GameManager.GetInstance().GetGameData().data.is_complete_guide)
         {
            HelpUI.GetInstance().CheckHelp(HelpUI.HelpState.HelpOver);
         }
    }

    public void SetPos()
    {
        // Maps the cell to local space on a 104-unit pitch with row 0 at the top: row 0, col 0
        // gives (-467.5, 467.5), col 1 gives x -363.5.
        transform.LeanMoveLocal(new Vector3(-490 + col * 104 + 22.5f, 490 - row * 104 - 22.5f, 0), 0.5f);
    }

    public void Clear()
    {
        if (this != null)
        {
            transform.LeanScale(Vector3.zero, 0.3f);
            EffectsManager.GetInstance().InstantRemoveEffect(transform, gameObject.tag);
            // Destroy waits 1 s so the 0.3 s shrink can finish first.
            Destroy(gameObject, 1f);
        }
    }
}
