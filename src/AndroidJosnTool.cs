using System;
using System.IO;
using System.Text.RegularExpressions;
using AnyThinkAds.ThirdParty.LitJson;
using UnityEngine;

public class AndroidJosnTool 
{
    static  public string filepath = Application.persistentDataPath + "/BXAWARDJSON.json";

    static public void WriteJsonFile<T>( T json)
    {
        JsonMapper.RegisterImporter<int, string>((int value) => {
            return value.ToString();
            });

        string temJson = JsonMapper.ToJson(json);
        FileInfo fileInfo = new FileInfo(filepath);

        if (!fileInfo.Exists)
        {
            fileInfo.Create().Dispose();
            fileInfo.Refresh();
            Debug.Log("DDDDD  文件创建完成");
        }

        Debug.Log("DDDDD  开始存储文件");

        temJson = new Regex(@"(?i)\\[uU]([0-9a-f]{4})").Replace(temJson, (m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString()));

        StreamWriter sw = new StreamWriter( filepath);
        sw.WriteLine(temJson);
        // 关闭文件
        sw.Dispose();
        sw.Close();
        Debug.Log("DDDDD  存储文件完成");



    }

    static public T ReadJson<T>() {

        if (!File.Exists(filepath))
        {
            // For the reference types read here, this returns null, which callers such as
            // GetBXData test for.
            return default(T);
        }

        StreamReader sr = new StreamReader(filepath);
        string json = sr.ReadToEnd().Replace(@"\","");
        Debug.Log("宝箱数据 已读取");

        sr.Dispose();
        sr.Close();
        return JsonMapper.ToObject<T>(json); 

    }
}
