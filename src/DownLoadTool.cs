/*
 * Downloads a file into a DownLoadApk folder under persistentDataPath and hands the saved path to
 * a callback. LoadFile first checks for a file already saved under the name built from url and
 * suffix. If that file exists, it calls back at once. Otherwise it recreates the folder and starts
 * the coroutine, which reports progress every frame, writes the bytes and then calls back. The
 * static instance is assigned in Awake.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.IO;

public class DownLoadTool: MonoBehaviour
{

    public static DownLoadTool instance;

    void Awake()
    {
        instance = this;
    }

    public void DownLoadInstall(string url)
    {
        LoadFile(url,"1", path =>
           {
               MySentManager.GetInstance().InstallApk(CoerceUpdate.GetActivity(), path);
           });
    }


    /// <summary>
    ///下载
    /// </summary>
    /// <param name="url"> 下载链接</param>
    /// <param name="_suffix">下载完后的文件存储的版本(version)或者时间戳(timestamp)，默认是文件的名称</param>
    /// <param name="endAction">下载成功后要执行的方法，带cache返回值</param>
    /// <param name="proAction"></param>
    public void LoadFile(string url, string _suffix = "", Action<string> endAction = null,Action<float> proAction =null)
    {
        // url and _suffix are joined both for the emptiness test and for naming, so the suffix
        // changes the saved file name.
        if (!string.IsNullOrEmpty(url + _suffix))
        {
            if (!File.Exists(GetSavePath(url + _suffix,_suffix)))
            {
                // Recreating the folder wipes earlier downloads before the new one starts.
                CreatePath(Path.Combine(persistentPath, "DownLoadApk"));
                StartCoroutine(DownLoadFileByWWW(url,  _suffix, endAction,proAction));
            }
            else
            {
                if (endAction != null)
                    endAction(GetSavePath(url + _suffix, _suffix));
            }
        }
        else
        {
            Debug.LogError("WebUtils error: url is null!");
        }
    }


    IEnumerator DownLoadFileByWWW(string url, string _suffix = "", Action<string> callback = null, Action<float> proAction = null)
    {
        WWW www = new WWW(url);
        while (!www.isDone)
        {
            proAction?.Invoke(www.progress);
            yield return null;
        }
        yield return www;
        // On an error the coroutine logs and stops without calling the callback.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("DownLoad error: " + www.error);
            yield break;
        }

        // Only URLs starting with http are written to disk; others still call back with the save
        // path.
        if (url.Substring(0, 4) == "http")
        {
            Debug.Log(GetSavePath(url + _suffix));
            SaveAssets(GetSavePath(url + _suffix,_suffix), www.bytes);
        }
        callback?.Invoke(GetSavePath(url + _suffix,_suffix));
    }

    public static void SaveAssets(string path, byte[] bytes)
    {
        FileStream assetCache = new FileStream(path, FileMode.Create);
        assetCache.Write(bytes, 0, bytes.Length);
        assetCache.Close();
    }

    public static string persistentPath
    {
        get
        {
            return Application.persistentDataPath;
        }
    }

    //获取本地保存路径
    public static string GetSavePath(string url, string version = "")
    {
        // Example: a url ending in /d/game.apk with suffix 7 arrives as .../d/game.apk7, the file
        // name is game, and the result is DownLoadApk/game7.apk.
        string fileSuffix = GetSuffix(url);
        string format = "{0}{1}." + fileSuffix;
        return Path.Combine(Path.Combine(persistentPath, "DownLoadApk"),
                              string.Format(format, GetFileName(url), version));
    }

    public static string GetFileName(string url)
    {
        //作用 ：用于获取文件名
        string[] dotParts = url.Split('.');
        // Takes the text before the last dot, then its last slash-separated segment; the url needs
        // at least one dot.
        string[] pathParts = dotParts[dotParts.Length - 2].Split('/');
        return pathParts[pathParts.Length - 1];
    }

    static void CreatePath(string path)
    {
        // Only files are deleted before Directory.Delete, which is non-recursive, so the folder
        // must not hold subdirectories.
        if (Directory.Exists(path))
        {
            foreach (string item in Directory.GetFiles(path))
            {
                File.Delete(item);
            }
            Directory.Delete(path);
        }
        Directory.CreateDirectory(path);
    }

    public static string GetSuffix(string url)
    {
        //作用 ：用于获取后缀
        string[] arr = url.Split('.');
        string suffix = arr[arr.Length - 1];
        // The extension is always apk, whatever the url ends with.
        return "apk";
    }


}
