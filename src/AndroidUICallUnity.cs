/*
 * Receives reward totals from the Android side and refreshes the money display. DontDestroyOnLoad
 * keeps this object alive across scene loads. AddAward expects text such as "120_30", which sets
 * total_packet to 120 and fake_packet to 30. After 0.3 seconds it emits the refresh events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AndroidUICallUnity : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(this);

    }
    public void AddAward(string number) {

        Debug.Log("开始增加 奖励 !"+number);
        if (!string.IsNullOrEmpty(number)) {
			string[] nums = number.Split('_');
			
            // Text without an underscore, or with non-numeric parts, throws here before the
            // refresh is started.
            GameManager.GetInstance().GetGameData().data.total_packet = int.Parse(nums[0]);
			GameManager.GetInstance().GetGameData().data.fake_packet = int.Parse(nums[1]);
        }
        // The refresh also runs when number is empty, using the existing totals.
        StartCoroutine(RefUI());
    }

    IEnumerator RefUI() {
     
        yield return new WaitForSeconds(0.3f);
        Debug.Log("shuaxinbfdsaffsdffffffffffff");
        EventBus.GetInstance().Emit("--refresh-money-count--");
        EventBus.GetInstance().Emit(EventDef.UPDATE_USER_REAL, GameManager.GetInstance().GetGameData().data.total_packet);

    }




}
