using UnityEngine;

/// <summary>
/// 音效管理: the scene's audio object; the instance is set in Awake. Each sound plays with
/// PlayOneShot on the one AudioSource.
/// </summary>
public class AudioCtrl : MonoBehaviour
{
    private static AudioCtrl _instance;

    public AudioSource audioSource;
    public AudioClip clickClip;     // 按钮点击
    public AudioClip selectClip;    // 选中方块
    public AudioClip[] comboClips;  // 连消, by PlayComboAudio's index
    public AudioClip clearClip;     // 消除
    public AudioClip winClip;       // 过关

    public static AudioCtrl GetInstance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
            if (audioSource == null) audioSource = gameObject.AddComponent<AudioSource>();
        }
    }

    public void PlayClickAudio()
    {
        Play(clickClip);
    }

    public void PlaySelectAudio()
    {
        Play(selectClip);
    }

    /// <summary>StarManager passes 0, 1 or 2 by the size of the cleared group.</summary>
    public void PlayComboAudio(int index)
    {
        if (comboClips == null || index < 0 || index >= comboClips.Length) return;
        Play(comboClips[index]);
    }

    public void PlayClearAudio()
    {
        Play(clearClip);
    }

    public void PlayWinAudio()
    {
        Play(winClip);
    }

    private void Play(AudioClip clip)
    {
        if (clip == null || audioSource == null) return;
        audioSource.PlayOneShot(clip);
    }
}
