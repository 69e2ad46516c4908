/*
 * Button lock with two modes. In count mode every tap adds one to the tapped button's counter. In
 * sequence mode, chosen by the second Init, the tapped indexes are appended in order. After each
 * tap the callback receives pushkeys.
 */
using System.Collections.Generic;
using UnityEngine;
using StageExtension;
using EscapeSystem;

public class CountLock : MonoBehaviour {
    public bool IsAnswer { get; set; }
    private PushedKeyCheck OnPushedKeyCheck;
    private List<UpObjEvent> buttons = new List<UpObjEvent>();
    private List<int> pushkeys = new List<int>();

    private bool isnewcount;
    
    public void Init(PushedKeyCheck callback)
    {
        OnPushedKeyCheck = callback;
        buttons = base.transform.GetAllChildren<UpObjEvent>(true);
        pushkeys.Clear();
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].Init();
            pushkeys.Add(0);
        }
    }

    /// <summary>
    /// Sequence mode empties the list the first Init filled with zeros, so taps on 2, 0 and 2 give
    /// [2, 0, 2].
    /// </summary>
    public void Init(PushedKeyCheck callback, bool newcount)
    {
        Init(callback);
        this.isnewcount = newcount;
        if (isnewcount)
            pushkeys.Clear();
    }

    public void OnButtonTap(string objname)
    {
        if (IsAnswer)
        {
            return;
        }

        if (AudioController.Instance != null)
            AudioController.Play("btn");

        // The button index comes from the object name; a name that is not a number gives -1 and
        // is dropped.
        int index = -1;
        if (!int.TryParse(objname, out index)) index = -1;
        if(index == -1)
        {
            return;
        }

        // In count mode two taps on button 1 make pushkeys[1] equal 2.
        if (!isnewcount)
            pushkeys[index]++;
        else
            pushkeys.Add(index);

        if (OnPushedKeyCheck != null)
        {
            OnPushedKeyCheck(pushkeys);
        }
    }

    /// <summary>
    /// Empties the sequence, or zeros the counts while keeping one per button.
    /// </summary>
    public void PushkeyInit()
    {
        if (isnewcount)
            pushkeys.Clear();
        else
        {
            for (int i = 0; i < pushkeys.Count; i++)
            {
                pushkeys[i] = 0;
            }
        }
    }

    public void CollDisable()
    {
        for(int i=0; i<buttons.Count; i++)
        {
            buttons[i].IsColl = false;
            buttons[i].IsTweenStop = true;
        }
    }
}
