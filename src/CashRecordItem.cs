/*
 * Fills one cash-out history row from a JSON record: the time, the amount with two decimals and 元,
 * and the description, all three drawn in one colour chosen from the status code.
 */
using UnityEngine;
using UnityEngine.UI;
public class CashRecordItem : MonoBehaviour
{
    public Text textRecordTime;
    public Text textRecordNum;
    public Text textRecordStatus;
    public Color colorNormalText;
    public Color colorRedText;

    public void Init(JSONObject itemData)
    {
        textRecordTime.text = Constant.unix2Str(itemData["time"].i, "MM/dd HH:mm:ss");
        textRecordNum.text = itemData["amount"].ToFloat().ToString("F2") + "元"; 
        textRecordStatus.text = itemData["desc"].str;
        Color c = GetTextColor((int)itemData["status"].i);
        textRecordTime.color = c;
        textRecordNum.color = c;
        textRecordStatus.color = c;
        // Resizes each Text to its new content at once; every Text needs a ContentSizeFitter.
        textRecordTime.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
        textRecordNum.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
        textRecordStatus.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
    }

    private Color GetTextColor(int status)
    {
        // Statuses 1 to 3 use the normal colour; 4 to 8 and any other value, including 0 or
        // negatives, use the red one.
        switch (status)
        {
            case 1:
                return colorNormalText;
            case 2:
                return colorNormalText;
            case 3:
                return colorNormalText;
            case 4:
                return colorRedText;
            case 5:
                return colorRedText;
            case 6:
                return colorRedText;
            case 7:
                return colorRedText;
            case 8:
                return colorRedText;
            default:
                return colorRedText;
        }
    }
}
