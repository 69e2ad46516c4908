/*
 * Runs a clock puzzle with hour, minute and second hands. A tap changes a count in pushcounts,
 * then the IRote coroutine turns the tapped hand to that count's angle, moves the neighbouring
 * hand with it, and passes the three counts to the callback given to Init. The isrotation flag
 * ignores new taps until the coroutine ends, and IsAnswer ignores them for good. Init has to run
 * first so the callback is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StageExtension;
using EscapeSystem;
public class ClockHandRotation : MonoBehaviour {
    [SerializeField] private List<Transform> hands;

    private List<UpObjEvent> hand_datas = new List<UpObjEvent>();
	private PushedKeyCheck OnPushedKeyCheck;
    public bool IsAnswer { get; set; }
    /// <summary>
    /// Index 0 holds the hour from 0 to 11, index 1 the minute and index 2 the second, each from 0
    /// to 59; the callback receives this same list.
    /// </summary>
    private List<int> pushcounts = new List<int> { 0, 0, 0 };

    /// <summary>
    /// Running totals of minutes and seconds added since the last carry; once one reaches 60, IRote
    /// adds one to the next larger count.
    /// </summary>
    private int mincount;
    private int secocount;
	private bool isrotation;

	public void Init(PushedKeyCheck callback){

		OnPushedKeyCheck = callback;
        for (int i = 0; i < hands.Count; i++)
        {
            hand_datas.Add(hands[i].GetComponent<UpObjEvent>());
        }
        mincount = pushcounts[1];
    }
	public void OnHourTap(){
        if (IsAnswer || isrotation)
            return;

        isrotation = true;
        // Hours wrap after 11, so 11 becomes 0.
        pushcounts[0] = (pushcounts[0] >= 11)? 0 : pushcounts[0] + 1;
        // The hour tap sets the clock to the full hour: the minute hand turns back to 0, and so
        // does its count.
        pushcounts[1] = 0;
        mincount = 0;
        if (AudioController.Instance != null)
            AudioController.Play("btn");

        StartCoroutine(IRote(0, 0));
    }
    public void OnMinuteTap(int addmin)
    {
        if (IsAnswer || isrotation)
            return;

        isrotation = true;
        int minute = pushcounts[1] + addmin;
        // Minutes wrap at 60, so 59 + 1 gives 0.
        pushcounts[1] = (minute >= 60) ? minute - 60 : minute;
        mincount += addmin;
        if (AudioController.Instance != null)
            AudioController.Play("btn");

        StartCoroutine(IRote(1, addmin));
    }
    public void OnSecondTap(int addsecond)
    {
        if (IsAnswer || isrotation)
            return;

        isrotation = true;
        int second = pushcounts[2] + addsecond;
        pushcounts[2] = (second >= 60) ? second - 60 : second;
        if (AudioController.Instance != null)
            AudioController.Play("btn");

        secocount += addsecond;
        StartCoroutine(IRote(2, addsecond));
    }

    IEnumerator IRote(int index, int addclock)
    {
        if (AudioController.Instance != null)
            AudioController.Play("btn");

        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;
        float interval = 0.1f;
        // Degrees per step: 30 for the 12 hour steps, 6 for the 60 minute or second steps. The
        // angle is negative so the hand turns clockwise; a minute count of 15 gives -90 degrees.
        float rote = index == 0 ? 30 : 6;
        Quaternion target = Quaternion.Euler(0, 0, rote * -pushcounts[index]);

        Vector3 houreuler = hands[0].localRotation.eulerAngles;
        // The hour hand moves half a degree for each minute added. For example, adding 10 minutes
        // turns it 5 degrees. The minute hand moves a tenth of a degree for each second added.
        Quaternion hourtarget = Quaternion.Euler(0, 0, houreuler.z - (0.5f * addclock));

        Vector3 mineuler = hands[1].localRotation.eulerAngles;
        Quaternion mintarget = Quaternion.Euler(0, 0, mineuler.z - (0.1f * addclock));

        // Each frame lerps toward the target with t equal to elapsed real time over 0.1 seconds,
        // so time scale has no effect. A minute tap also drags the hour hand, and an hour tap
        // swings the minute hand back to 0.
        while (diff <= interval)
        {
            if(index == 1)
            {
                hands[0].localRotation = Quaternion.Lerp(hands[0].localRotation, hourtarget, diff / interval);
            }
            else if(index == 0)
            {
                hands[1].localRotation = Quaternion.Lerp(hands[1].localRotation, Quaternion.identity, diff / interval);
            }

            hands[index].localRotation = Quaternion.Lerp(hands[index].localRotation, target, diff / interval);
            yield return null;
            diff = Time.realtimeSinceStartup - starttime;
        }

        // The last lerp step can stop short of t = 1, so the hand is set to the exact target.
        hands[index].localRotation = target;
        // Only one carry is checked per tap, the minute one first, and it changes only the count.
        if (mincount >= 60)
        {
            mincount = 0;
            pushcounts[0] = (pushcounts[0] >= 11) ? 0 : pushcounts[0] + 1;
        }
        else if (secocount >= 60)
        {
            secocount = 0;
            pushcounts[1] = (pushcounts[1] >= 59) ? 0 : pushcounts[1] + 1;
        }


        
        // The neighbouring hand is also set to its exact target.
        if (index == 1)
        {
            hands[0].localRotation = hourtarget;
        }
        else if (index == 2)
        {
            hands[1].localRotation = mintarget;
        }

        // The callback runs after the carry, so it sees the carried counts.
        if (OnPushedKeyCheck != null)
        {
            OnPushedKeyCheck(pushcounts);
        }

        // Cleared last so no tap starts a second turn while this one runs.
        isrotation = false;
    }
}
