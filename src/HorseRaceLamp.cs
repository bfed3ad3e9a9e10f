/*
 * Runs a lottery marquee: Update moves a halo to the next rewardTransArr position once every
 * rewardTime seconds and wraps at the end. OnClickDrawFun takes the winning index from json pos
 * and starts a coroutine that changes the step time and then arms the stop. SetHaloPos ends the
 * run when the halo reaches that index. GetInstance returns the last instance to run Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HorseRaceLamp : MonoBehaviour
{
    private static HorseRaceLamp instance;
    float rewardTime = 0.8f;
    public Transform HaloImgTransform;
    public Transform[] rewardTransArr;
    bool isInitState;
    bool drawEnd = false;
    bool drawWinning = false;//中奖
    float rewardTiming = 0;
    int haloIndex;
    int rewardIndex;

    public bool isOnClickPlaying = false;
    JSONObject json;
    string nickName;
    public static HorseRaceLamp GetInstance()
    {
        return instance;
    }

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Idle speed before any draw: one step every 0.2 s.
        rewardTime = 0.2f;
        rewardTiming = 0;
	    drawEnd = false;
		drawWinning = false;
		isOnClickPlaying = false;
    }
    // Update is called once per frame
    void Update()
    {
        if (drawEnd)
            return;

        rewardTiming += Time.deltaTime;

        if (rewardTiming >= rewardTime)
        {
            rewardTiming = 0;
            haloIndex++;
            if (haloIndex >= rewardTransArr.Length)
            {
                haloIndex = 0;
            }
            SetHaloPos(haloIndex);
        }
    }

    private void SetHaloPos(int index)
    {
        HaloImgTransform.position = rewardTransArr[index].position;
		if (drawWinning && index == rewardIndex) {
            isOnClickPlaying = false;
			drawEnd = true;
			Debug.Log("恭喜您中奖，中奖物品索引是："+index+"号");
	    }
    }

    public void OnClickDrawFun(JSONObject json,string nickname)
    {
        nickName = nickname;
        this.json = json;
        ShowHaloImg();
        // A second call while a draw runs only shows the halo and replaces the stored json and
        // name.
        if (!isOnClickPlaying)
        {
            // A pos outside 0 to rewardTransArr.Length-1 is never reached, so the halo keeps
            // moving.
            rewardIndex = json["pos"].ToInt();
            Debug.Log("开始抽奖，本次抽奖随机到的ID是：" + rewardIndex);
            isOnClickPlaying = true;
			drawEnd = false;
			drawWinning = false;
            StartCoroutine(StartDrawAni());
        }
    }

    IEnumerator StartDrawAni()
    {
		// Starts at 0.8 s per step and drops by 0.1 seven times to about 0.1 s. It holds that for
		// 2 s, then slows to about 0.3 s before the stop is armed.
		rewardTime = 0.8f;
		for (int i = 0; i < 7; i++)
		{
			yield return new WaitForSeconds(0.1f);
            rewardTime -= 0.1f;
		}
		yield return new WaitForSeconds(2f);
		for (int i = 0; i < 2; i++)
		{
			yield return new WaitForSeconds(0.1f);
            rewardTime += 0.1f;
		}
        drawWinning = true;
    }

    public void ShowHaloImg()
    {
        HaloImgTransform.gameObject.SetActive(true);
    }

	public void HideHaloImg()
	{
		HaloImgTransform.gameObject.SetActive(false);
	}
}
