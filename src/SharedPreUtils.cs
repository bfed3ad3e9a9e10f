using UnityEngine;

/// <summary>
/// 本地存储 over PlayerPrefs. For strings "0" is the usual "unset" answer
/// (cur_player_info, black_box, the ad loaders' time stamps).
/// Booleans are stored as 0/1 with putInt.
/// </summary>
public class SharedPreUtils
{
    private static SharedPreUtils _instance;

    public static SharedPreUtils GetInstance()
    {
        if (_instance == null)
        {
            _instance = new SharedPreUtils();
        }
        return _instance;
    }

    public string getstring(string key, string def = "0")
    {
        return PlayerPrefs.GetString(key, def);
    }

    public void putstring(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    public int getInt(string key, int def = 0)
    {
        return PlayerPrefs.GetInt(key, def);
    }

    public void putInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    /// <summary>非0为true; def when the key is not there.</summary>
    public bool getBool(string key, bool def = false)
    {
        return PlayerPrefs.GetInt(key, def ? 1 : 0) != 0;
    }

    public float getFloat(string key, float def = 0f)
    {
        return PlayerPrefs.GetFloat(key, def);
    }

    public void putFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
        PlayerPrefs.Save();
    }

    public void remove(string key)
    {
        PlayerPrefs.DeleteKey(key);
        PlayerPrefs.Save();
    }
}
