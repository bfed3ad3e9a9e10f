/*
 * Sets an icon's sprite from a two-sprite array based on the game manager's approval flag, then
 * sizes the image to fit it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddMoneyText : MonoBehaviour
{
    public Image moneyIcon;
    public Sprite[] moneySps;

    private void Start()
    {
        SetMoneyImg();
    }

    private void SetMoneyImg() {
        if (GameManager.GetInstance().isApprove) {
            moneyIcon.sprite = moneySps[1];
            moneyIcon.SetNativeSize();
        } else {
            moneyIcon.sprite = moneySps[0];
            // Scales sprite 0 to 1.5 times its pixel size; a 40x20 sprite gives a 60x30 rect.
            moneyIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(moneySps[0].rect.width * 1.5f, moneySps[0].rect.height * 1.5f);
        }
    }
}
