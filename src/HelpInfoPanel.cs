/*
 * Fills the optional title and info Text fields from the "title" and "info" strings of a JSON
 * object; SetData leaves clickText untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpInfoPanel : MonoBehaviour
{
    public Text titleText;
    public Text infoText;
    public Text clickText;


    public void SetData(JSONObject data)
    {
        if(titleText != null)
        {
            titleText.text = data["title"].str;
        }

        if (infoText != null)
        {
            infoText.text = data["info"].str;
        }
    }
}
