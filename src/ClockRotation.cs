/*
 * Turns clock handles one twelfth of a turn per tap and reports every handle's step to the
 * callback after each turn. The coroutine runs through CoroutineCommon, locks the manager's events
 * and turns off the tapped handle's collider until it ends. Init has to run first so the manager
 * is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StageExtension;
using EscapeSystem;
public class ClockRotation : MonoBehaviour {
    public enum Type
    {
        Hour,
        Minutes,
        Second
    }

    public bool IsAnswer { get; set; }

    [SerializeField]
    private List<UpObjEvent> handles = new List<UpObjEvent>();

    /// <summary>
    /// Starting step per handle; one step is 30 degrees clockwise, so 6 starts a handle at 180
    /// degrees.
    /// </summary>
    private List<int> pushkeys = new List<int>() { 6, 0, 6 };

    [SerializeField]
    private Transform buttonobj;
    private List<UpObjEvent> buttons = new List<UpObjEvent>();

    public PushedKeyCheck OnPushedKeyCheck;

    private BaseGameManager manager;

    public ClockRotation Init(BaseGameManager _manager, PushedKeyCheck callback)
    {
        OnPushedKeyCheck = callback;
        manager = _manager;
        buttons = base.transform.GetAllChildren<UpObjEvent>(true);

        return this;
    }

    public void OnHandlesTap(int index)
    {
        CoroutineCommon.Start(IRotation(index));
    }

    IEnumerator IRotation(int index)
    {
        manager.EventLock(true);
        handles[index].IsColl = false;

        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;
        float interval = 0.1f;
        // Steps wrap after 11, so 11 becomes 0.
        pushkeys[index] = (pushkeys[index] >= 11) ? 0 : pushkeys[index] + 1;

        Quaternion target = Quaternion.Euler(0, 0, -30 * pushkeys[index]);
        while (diff <= interval)
        {
            handles[index].LocalRotation = Quaternion.Lerp(handles[index].LocalRotation, target, diff / interval);
            yield return null;
            diff = Time.realtimeSinceStartup - starttime;
        }

        yield return null;
        // The callback runs one frame after the lerp and before the final snap, so a check can set
        // IsAnswer in time to keep the collider off.
        if (OnPushedKeyCheck != null)
        {
            OnPushedKeyCheck(pushkeys);
        }

        handles[index].LocalRotation = target;
        if(!IsAnswer)
            handles[index].IsColl = true;
        manager.EventLock(false);
    }

    /// <summary>
    /// Uses the buttons found among the children in Init, not the handles list.
    /// </summary>
    public void CollDisable()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].IsColl = false;
            buttons[i].IsTweenStop = true;
        }
    }
}
