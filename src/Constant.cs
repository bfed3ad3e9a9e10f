using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 常用工具: strings, times, the game's rules on player data, and small UI animations.
/// </summary>
public static class Constant
{
    private static readonly Regex ChineseRegex = new Regex("^[\u4e00-\u9fa5]+$");
    private static readonly Regex IDCardRegex = new Regex("^([0-9]{15}|[0-9]{17}[0-9Xx])$");

    /// <summary>null或空字符串</summary>
    public static bool IsNullStr(string str)
    {
        return string.IsNullOrEmpty(str);
    }

    #region 时间

    /// <summary>当前Unix时间戳: milliseconds when ms is true, else seconds.</summary>
    public static long GetTimeStamp(bool ms)
    {
        DateTimeOffset now = DateTimeOffset.UtcNow;
        return ms ? now.ToUnixTimeMilliseconds() : now.ToUnixTimeSeconds();
    }

    /// <summary>两个毫秒时间戳是否在本地时间的不同日期</summary>
    public static bool IsDiffDate(long ms1, long ms2)
    {
        return LocalDate(ms1) != LocalDate(ms2);
    }

    /// <summary>今天是否已登录过: last_login_time ("yyyy:MM:dd") is today.</summary>
    public static bool IsSameDay()
    {
        return SharedPreUtils.GetInstance().getstring("last_login_time") == DateTime.Now.ToString("yyyy:MM:dd");
    }

    /// <summary>秒级时间戳 as local time text in the given format.</summary>
    public static string unix2Str(long seconds, string format)
    {
        return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime.ToString(format, CultureInfo.InvariantCulture);
    }

    /// <summary>秒 -> "mm:ss" (minutes not capped at 59; below 0 counts as 0).</summary>
    public static string FormatTime(int seconds)
    {
        if (seconds < 0) seconds = 0;
        return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }

    /// <summary>Same as FormatTime (MainUI's energy timer calls it by this name).</summary>
    public static string ForMatTime(int seconds)
    {
        return FormatTime(seconds);
    }

    private static DateTime LocalDate(long ms)
    {
        return DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime.Date;
    }

    #endregion

    #region 玩家

    /// <summary>审核模式: the promotion flag from login is off (no player info counts as off).</summary>
    public static bool IsApprove()
    {
        GameData.PlayerInfo info = PlayerInfo();
        return info == null || !info.promotion;
    }

    /// <summary>新用户: the player's create_time (a millisecond stamp) is today.</summary>
    public static bool IsNewUser()
    {
        GameData.PlayerInfo info = PlayerInfo();
        if (info == null || !long.TryParse(info.create_time, NumberStyles.Integer, CultureInfo.InvariantCulture, out long created))
        {
            return false;
        }
        return !IsDiffDate(created, GetTimeStamp(true));
    }

    /// <summary>今日剩余转盘次数: wheel_limit − cur_wheel_count.</summary>
    public static int GetSurplusWheelCount()
    {
        GameData data = GameManager.GetInstance().GetGameData();
        int limit = data.config != null ? data.config.wheel_limit : 0;
        return limit - data.data.cur_wheel_count;
    }

    /// <summary>转盘格子: the wheel_term slot whose down..up range holds the reward (0 when none does).</summary>
    public static int GetWheelIndex(int reward)
    {
        List<GameData.Wheel> terms = GameManager.GetInstance().GetGameData().wheel_term;
        for (int i = 0; i < terms.Count; i++)
        {
            if (reward >= terms[i].downValue && reward <= terms[i].upValue)
            {
                return i;
            }
        }
        Debug.Log("GetWheelIndex: no slot holds " + reward);
        return 0;
    }

    /// <summary>不走 ad/reward 的激励视频位置</summary>
    public static bool ADVideoIsSpecial(string pos)
    {
        return pos == "addenergy" || pos == "superhb";
    }

    private static GameData.PlayerInfo PlayerInfo()
    {
        GameManager gm = GameManager.GetInstance();
        return gm == null || gm.GetGameData() == null ? null : gm.GetGameData().playerInfo;
    }

    #endregion

    #region 随机与ID

    /// <summary>按权重随机下标: index i is drawn with weight list[i] (negative counts as 0; all 0 gives 0).</summary>
    public static int GetIndex(List<int> list)
    {
        if (list == null || list.Count == 0) return 0;
        int total = 0;
        for (int i = 0; i < list.Count; i++)
        {
            total += Math.Max(0, list[i]);
        }
        if (total <= 0) return 0;
        int r = UnityEngine.Random.Range(0, total);
        int sum = 0;
        for (int i = 0; i < list.Count; i++)
        {
            sum += Math.Max(0, list[i]);
            if (r < sum) return i;
        }
        return list.Count - 1;
    }

    /// <summary>新的trace id (unique each call)</summary>
    public static string GetTransId()
    {
        return Guid.NewGuid().ToString("N");
    }

    /// <summary>新的原生回调key (unique each call)</summary>
    public static string GetEventKay()
    {
        return "event_" + Guid.NewGuid().ToString("N");
    }

    #endregion

    #region 字符串校验

    /// <summary>向下取整并保留digits位小数, e.g. (0.299f, 2) -> "0.29".</summary>
    public static string ToFixedFloor(float value, int digits)
    {
        decimal d = (decimal)value;  // float -> decimal keeps the 7 significant digits written
        decimal scale = 1;
        for (int i = 0; i < digits; i++) scale *= 10;
        decimal floored = Math.Floor(d * scale) / scale;
        return floored.ToString("F" + digits, CultureInfo.InvariantCulture);
    }

    /// <summary>只含汉字 (U+4E00–U+9FA5), at least one.</summary>
    public static bool IsChineseCharacter(string str)
    {
        return !string.IsNullOrEmpty(str) && ChineseRegex.IsMatch(str);
    }

    /// <summary>身份证号: 15 digits, or 17 digits and a digit or X/x.</summary>
    public static bool IsIDCard(string str)
    {
        return !string.IsNullOrEmpty(str) && IDCardRegex.IsMatch(str);
    }

    /// <summary>"rrggbb" (or "#rrggbb", "rrggbbaa") -> Color; white when the text is not a colour.</summary>
    public static Color HexToColor(string hex)
    {
        if (hex == null) return Color.white;
        hex = hex.Trim().TrimStart('#');
        if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v))
        {
            Debug.Log("HexToColor: bad colour " + hex);
            return Color.white;
        }
        if (hex.Length == 6) v = (v << 8) | 0xff;
        return new Color(((v >> 24) & 0xff) / 255f, ((v >> 16) & 0xff) / 255f, ((v >> 8) & 0xff) / 255f, (v & 0xff) / 255f);
    }

    #endregion

    #region 动画

    /// <summary>按钮点击: scale to 1.2 in 0.05 s and back to 1 in 0.1 s.</summary>
    public static void ButtonPlayAnimation(GameObject go)
    {
        if (go == null) return;
        LeanTween.scale(go, Vector3.one * 1.2f, 0.05f).setOnComplete(() =>
        {
            LeanTween.scale(go, Vector3.one, 0.1f);
        });
    }

    /// <summary>气泡摇摆: a 0.8 s sway of its z rotation (±15°, dying out), ending at rest.</summary>
    public static void StartSwayAnimation(GameObject go)
    {
        if (go == null) return;
        const float time = 0.8f;
        const float angle = 15f;
        LeanTween.value(go, 0f, 1f, time).setOnUpdate((float t) =>
        {
            if (go == null) return;
            float z = angle * Mathf.Sin(t * Mathf.PI * 4f) * (1f - t);
            go.transform.localEulerAngles = new Vector3(0, 0, z);
        }).setOnComplete(() =>
        {
            if (go != null) go.transform.localEulerAngles = Vector3.zero;
        });
    }

    /// <summary>淡出: alpha 1 -> 0 over time; returns the tween.</summary>
    public static LTDescr FadeOut(GameObject go, float time)
    {
        SetAlpha(go, 1f);
        return LeanTween.value(go, 1f, 0f, time).setOnUpdate((float a) => SetAlpha(go, a));
    }

    /// <summary>淡入: alpha 0 -> 1 over time, then onComplete.</summary>
    public static LTDescr FadeIn(GameObject go, float time, Action onComplete)
    {
        SetAlpha(go, 0f);
        return LeanTween.value(go, 0f, 1f, time).setOnUpdate((float a) => SetAlpha(go, a)).setOnComplete(() =>
        {
            SetAlpha(go, 1f);
            if (onComplete != null) onComplete();
        });
    }

    /// <summary>The object's CanvasGroup alpha when it has one, else the alpha of every Graphic in it and its children.</summary>
    private static void SetAlpha(GameObject go, float alpha)
    {
        if (go == null) return;
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        if (group != null)
        {
            group.alpha = alpha;
            return;
        }
        SetGraphicAlpha(go.transform, alpha);
    }

    private static void SetGraphicAlpha(Transform t, float alpha)
    {
        Graphic g = t.GetComponent<Graphic>();
        if (g != null)
        {
            Color c = g.color;
            c.a = alpha;
            g.color = c;
        }
        for (int i = 0; i < t.childCount; i++)
        {
            SetGraphicAlpha(t.GetChild(i), alpha);
        }
    }

    #endregion
}
