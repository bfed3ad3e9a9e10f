using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新手引导遮罩 (on GuideMask): ShowHelp keeps the target and puts the mask's opening over it,
/// at its position and with its size; the opening follows the target while the mask is shown.
/// </summary>
public class Guide : MonoBehaviour
{
    /// <summary>遮罩镂空区域</summary>
    public Image hole;

    private Image _target;
    private int _step;

    public int CurStep { get { return _step; } }
    public Image Target { get { return _target; } }

    public void ShowHelp(int step, Image target)
    {
        _step = step;
        _target = target;
        FitHole();
    }

    private void Update()
    {
        if (_target != null) FitHole();
    }

    private void FitHole()
    {
        if (hole == null || _target == null) return;
        hole.transform.position = _target.transform.position;
        Vector2 size = _target.rectTransform.sizeDelta;
        Vector3 scale = _target.transform.localScale;
        hole.rectTransform.sizeDelta = new Vector2(size.x * scale.x, size.y * scale.y);
    }
}
