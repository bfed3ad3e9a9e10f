/*
 * Turns the data.pay_fake_item entries of the Data/payInfo resource into cash-out tiers.
 * GetPassLVByCashId maps a tier id to a cumulative level threshold. GetTargetLv compares
 * GameManager's current level with those thresholds, returns the next one and stores that tier's
 * zero-based position in index. GetMoneyAmount reads index, so GetTargetLv must run first. Every
 * lookup loads and parses the resource again.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 功能可以说是数据管理器的角格
/// </summary>
public class CashDataManager
{
    /// <summary>
    /// Read at position id-2 for each tier; when the list is non-empty it needs at least id-1
    /// entries for the id asked.
    /// </summary>
    public List<float> ratio = new List<float>();
    private static CashDataManager _instance;
    JSONObject _cashData = null;
    public static CashDataManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new CashDataManager();
        }
        return _instance;
    }
    
    int index = 0;
    public JSONObject GetCashData()
    {
        TextAsset payInfo = Resources.Load<TextAsset>("Data/payInfo");
        return new JSONObject(payInfo.text);
    }
    //获取当前金额
    public float GetMoneyAmount()
    {
        JSONObject items = GetCashData()["data"]["pay_fake_item"];
        for (int i = 0; i < items.Count; i++)
        {
            if (index+1 == items[i]["id"].i)
            {
                return items[i]["amount"].f;
            }
        }
        return 0;
       
    }

    public int GetMoneyItemCount() {
        var itemCount = GetCashData()["data"]["pay_fake_item"].Count;
        return itemCount;
    }
    
    //获取下档位（需要的）关卡数
    public int GetTargetLv()
    {
        int passLv = 0;
        // Example with thresholds 3 and 8 and level 6: at i=0 the level is above 3, and at i=1 it
        // lies in (3, 8], so 8 is returned and index becomes 1. A level past the last threshold
        // takes the third branch and returns that threshold. If no branch matches, 0 is returned
        // and index keeps its old value.
        for (int i = 0; i < GetMoneyItemCount(); i++)
        {
            if (i == 0 && GameManager.GetInstance().lv <= GetPassLVByCashId(1))
            {
                passLv = GetPassLVByCashId(1);
                index = 0;
                return passLv;
            }
            else if (GameManager.GetInstance().lv <= GetPassLVByCashId(i + 1) && GameManager.GetInstance().lv > GetPassLVByCashId(i))
            {
                passLv = GetPassLVByCashId(i+1);
                index = i;
                return passLv;
            }
            else if(i != 0 && i == GetMoneyItemCount() - 1 && GameManager.GetInstance().lv > GetPassLVByCashId(i + 1) && GameManager.GetInstance().lv >= GetPassLVByCashId(i))
            {
                passLv = GetPassLVByCashId(i + 1);
                index = GetMoneyItemCount() - 1;
                return passLv;
            }
        }
        return passLv;
    }
    //通过兑换项id 获取过关卡数
    public int GetPassLVByCashId(int id)
    {
        // A zero firstEcpm is written back into the game data as 10 before it is used as a
        // divisor.
        if (GameManager.GetInstance().GetGameData().data.firstEcpm == 0)
            GameManager.GetInstance().GetGameData().data.firstEcpm = 10;
        if (id == 1)
        {
            return 3;
        }
        int countLv = 5;

        if (id != 1 && ratio.Count>0)
        {
			int tierLevels = 0;
            // Each tier adds ceil(packet / (firstEcpm*10) / ratio * 3) levels to a base of 5. For
            // example, packet 200, firstEcpm 10 and ratio 2 give 3, so id 2 needs level 8. A zero
            // ratio returns the running total, and an empty ratio list gives 5 for every id other
            // than 1.
            for (int i = 2; i <= id; i++)
            {
                if (ratio[i-2] == 0) {
                    return countLv;
                }
				tierLevels=Mathf.CeilToInt(System.Convert.ToSingle(GetItemPacketById(i)) / (GameManager.GetInstance().GetGameData().data.firstEcpm *10)/ratio[i-2]*3);
                countLv = countLv+tierLevels;
            }
			Debug.Log(string.Format("第{0}个档位 对应关卡{1} 累计关卡{2}",id,tierLevels,countLv));
        }

        return countLv;
    }
    //通过id获取支付物品信息
    private int GetItemPacketById(int id)
    {
        JSONObject items = GetCashData()["data"]["pay_fake_item"];
        for (int i = 0; i < items.Count; i++)
        {
            if (id == items[i]["id"].i)
            {
                return (int)items[i]["packet"].i;
            }
        }
        return 0;
    }
    //通过id获取金币 用来判断
    public float GetItemAmountById(int id)
    {
        // Shifts the zero-based position, as kept in index, to the one-based item id.
        id++;
        JSONObject items = GetCashData()["data"]["pay_fake_item"];
        for (int i = 0; i < items.Count; i++)
        {
            if (id == items[i]["id"].i)
            {
                return items[i]["amount"].f;
            }
        }
        return 0;
    }
    
} 
