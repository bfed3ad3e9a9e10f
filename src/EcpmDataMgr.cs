/*
 * Downloads three ad tiering configs one after another when the object wakes: rewarded video, then
 * interstitial, then feed. Each response text goes into a public field, and EcpmGroupBase.getData
 * parses it from there. A failed download only logs, so that field stays unset, and readers see it
 * empty until its request succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EcpmDataMgr : MonoBehaviour
{
    //激励视频分级
    [HideInInspector]
    public string rewardJson;
    //插屏分级
    [HideInInspector]
    public string instlJson;
    //自渲染分级
    [HideInInspector]
    public string flowJson;
    public static EcpmDataMgr instance;
    private void Awake()
    {
        instance = this;
        // The coroutine is started by its name as a string, so renaming enumerator would stop the
        // downloads from running.
        StartCoroutine("enumerator");
    }

    IEnumerator enumerator()
    {
        WWW www = new WWW("http://ads-config.example/reward.json");
        yield return www;
        if (!Constant.IsNullStr(www.error))
        {
            Debug.Log("激励视屏分级策略没有配置");

        }
        else
        {
            rewardJson = www.text;//文本文件的内容    
        }

        www = new WWW("http://ads-config.example/instl.json");
        yield return www;
        if (!Constant.IsNullStr(www.error))
        {
            Debug.Log("插屏分级策略没有配置");

        }
        else
        {
            instlJson = www.text;//文本文件的内容    
        }
        www = new WWW("http://ads-config.example/flow.json");
        yield return www;
        if (!Constant.IsNullStr(www.error))
        {
            Debug.Log("信息流分级策略没有配置");

        }
        else
        {
            flowJson = www.text;//文本文件的内容    
        }
    }

}
