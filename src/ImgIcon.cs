/*
 * On start, picks sprite 1 if the game manager is approved, otherwise sprite 0 enlarged 1.5 times.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImgIcon : MonoBehaviour
{
    public Image moneyIcon;
    public Sprite[] moneySps;

    private void Start()
    {
        SetMoneyImg();
    }

    private void SetMoneyImg() {
        // moneySps needs at least two entries: index 1 when approved, index 0 otherwise.
        if (GameManager.GetInstance().isApprove) {
            moneyIcon.sprite = moneySps[1];
            moneyIcon.SetNativeSize();
        } else {
            moneyIcon.sprite = moneySps[0];
            moneyIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(moneySps[0].rect.width * 1.5f, moneySps[0].rect.height * 1.5f);
        }
    }
}
