/*
 * Holds the UI references for one exchange entry: name, progress bar with its value, icon and
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 兑换项
/// </summary>
public class ExchangeItem : MonoBehaviour
{ 
    public Text textName;
    public Slider progressBar;
    public Text progressValue;
    public Image imgIcon;
    public Button btnExchange;
}
