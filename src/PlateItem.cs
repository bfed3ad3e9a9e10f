/*
 * Holds the name image, icon and count text of one list entry.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 列表项
/// </summary>
public class PlateItem : MonoBehaviour
{
    public Image imgName;
    public Image imgIcon;
    public Text textNum;
}
