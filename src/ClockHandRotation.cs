/*
 * Turns a two-hand clock on taps and keeps its state in save data. Init loads the stored hour step
 * (0 to 11) and minute step (0 to 59). Each tap changes a step, saves it and starts one short
 * animation, and further taps are dropped until that animation ends. The animation turns the
 * tapped hand and moves the other hand to match. It also advances the hour when the minutes reach
 * 60, saves both hands' object data and then passes the live step list to the callback.
 */
using EscapeSystem;
using System.Collections;
using System.Collections.Generic;
using StageExtension;
using UnityEngine;
/// <summary>
/// 時計の針を回す
/// </summary>
public class ClockHandRotation : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the hour hand and index 1 the minute hand, and each needs a SaveDataToObj
    /// component.
    /// </summary>
    [SerializeField]
    private List<Transform> hands = null;
    private List<SaveDataToObj> hand_datas = new List<SaveDataToObj>();
    public bool IsAnswer { get; set; }
    private PushedKeyCheck OnPushedKeyCheck;
    private List<int> pushcounts = new List<int>() { 0, 0 };
    private int mincount;
    private bool isrotation;

    public void Init(PushedKeyCheck callback)
    {
        OnPushedKeyCheck = callback;
     
        for (int i = 0; i < hands.Count; i++)
        {
            hand_datas.Add(hands[i].GetComponent<SaveDataToObj>());
        }

        for (int i = 0; i < pushcounts.Count; i++)
        {
            pushcounts[i] = GetDataCount(i);
        }
        // mincount starts at the stored minute step but is not wrapped at 60, so IRote can tell
        // when the minutes pass the hour.
        mincount = pushcounts[1];



    }

    /// <summary>
    /// 時計の短い針
    /// </summary>
    public void OnHourTap()
    {
        if (IsAnswer || isrotation)
        {
            return;
        }
        isrotation = true;
        pushcounts[0] = pushcounts[0] < 11 ? pushcounts[0] + 1 : 0;
        SaveCount(0);
        StartCoroutine(IRote(0, false));

    }

    /// <summary>
    /// 分針
    /// </summary>
    public void OnMinuteTap(int addmin)
    {
        if (IsAnswer || isrotation)
        {
            return;
        }
        isrotation = true;
        int count = pushcounts[1] + addmin;
        // Wraps by one subtraction, so 55 plus 10 gives 65 and then 5.
        pushcounts[1] = count < 60 ? count : count - 60;
        mincount += addmin;
        SaveCount(1);
        StartCoroutine(IRote(1, addmin == 10));

    }

    private IEnumerator IRote(int index, bool isadd_tenmin)
    {
        if (AudioController.Instance != null)
        {
            AudioController.Play("btn");
        }

        // Timing uses real time, so the 0.1 second turn is not affected by Time.timeScale.
        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;
        float interval = 0.1f;
        float rote = index != 0 ? 6 : 30;

        // 6 degrees per minute step or 30 per hour step, negative for clockwise, so minute step 15
        // gives -90 degrees.
        Quaternion target = Quaternion.Euler(0, 0, rote * -pushcounts[index]);
        Vector3 houreuler = hands[0].localRotation.eulerAngles;
        int addmin = !isadd_tenmin ? 1 : 10;
        // The hour hand moves half a degree per minute from its angle at the start. That is -5
        // degrees for a ten-minute tap and -0.5 for any other amount.
        Quaternion hourtarget = Quaternion.Euler(0, 0, houreuler.z - 0.5f * addmin);

        while (diff <= interval)
        {
            if (index == 1)
            {
                //長短針との計算の兼ね合いで
                hands[0].localRotation = Quaternion.Lerp(hands[0].localRotation, hourtarget, diff / interval);
            }
            else if (index == 0)
            {
                //長短針との計算の兼ね合いで
                hands[1].localRotation = Quaternion.Lerp(hands[1].localRotation, Quaternion.identity, diff / interval);
            }
            hands[index].localRotation = Quaternion.Lerp(hands[index].localRotation, target, diff / interval);
            yield return null;

            diff = Time.realtimeSinceStartup - starttime;
        }

        //したの処理が通らない時が稀にあるので（1分の時も10分の時も）、ここで処理
        hands[index].localRotation = target;

        // With mincount 55 and a ten-minute tap the total here is 65, so it drops to 5 and the
        // hour step goes up by one, with 11 wrapping to 0.
        if (mincount >= 60)
        {
            mincount -= 60;
            pushcounts[0] = pushcounts[0] < 11 ? pushcounts[0] + 1 : 0;
            SaveCount(0);
        }

        //長短針をちゃんとした数値に合わす
        if (index == 1)
        {

            hands[0].localRotation = hourtarget;
            hand_datas[0].Save();
        }
        else
        {
            // An hour tap puts the time on the whole hour, so the minute step and total are
            // cleared and saved as zero.
            mincount = 0;
            pushcounts[1] = 0;
            SaveCount(1);
            hands[1].localRotation = Quaternion.identity;

            hand_datas[1].Save();
        }

        hand_datas[index].Save();


        if (OnPushedKeyCheck != null)
        {
            OnPushedKeyCheck(pushcounts);
        }

        isrotation = false;


    }

    private void SaveCount(int index)
    {
        string key = index != 0 ? "懐中時計の分針" : "懐中時計の時針";
        SaveDataUtility.SetInt(key, pushcounts[index]);
    }

    private int GetDataCount(int index)
    {
        string key = index != 0 ? "懐中時計の分針" : "懐中時計の時針";
        return SaveDataUtility.GetInt(key, 0);
    }

}
