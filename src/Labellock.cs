/*
 * Label lock: each tap on a button whose name is a number moves it to the next sprite in
 * labelsprites and sends every button's sprite index to the callback. Init finds the buttons among
 * the children, keeps each one's BgObjEvent for CollDisable and starts every index at 0.
 */
using System.Collections.Generic;
using UnityEngine;
using StageExtension;
using EscapeSystem;
public class Labellock : MonoBehaviour {
    public bool IsAnswer { get; set; }

    private PushedKeyCheck OnPushedKeyCheck;

    private List<ButtonLabel> buttons = new List<ButtonLabel>();
    private List<BgObjEvent> upevents = new List<BgObjEvent>();

    private List<int> pushkeys = new List<int>();

    [SerializeField]
    private List<Sprite> labelsprites = new List<Sprite>();


    public void Init(PushedKeyCheck callback)
    {
        OnPushedKeyCheck = callback;
        buttons = base.transform.GetAllChildren<ButtonLabel>(true);
        upevents.Clear();

        for(int i=0; i<buttons.Count; i++)
        {
            upevents.Add(buttons[i].GetComponent<BgObjEvent>());
        }

        pushkeys.Clear();

        for (int i = 0; i < buttons.Count; i++)
        {
            pushkeys.Add(0);
        }
    }

    public void OnButtonTap(string objname)
    {
        if(IsAnswer)
        {
            return;
        }

        if (AudioController.Instance != null)
            AudioController.Play("btn");

        int index = -1;
        // A name that is not a number gives -1 and is dropped.
        if (!int.TryParse(objname, out index)) index = -1;
        if(index == -1)
        {
            return;
        }

        // Wraps after the last sprite; with four sprites index 3 goes back to 0.
        pushkeys[index] = (pushkeys[index] >= labelsprites.Count-1)? 0 : pushkeys[index] + 1;
        buttons[index].LabelSprite = labelsprites[pushkeys[index]];

        if (OnPushedKeyCheck != null)
        {
            OnPushedKeyCheck(pushkeys);
        }
    }
    
    /// <summary>
    /// Zeros the counts only; the sprites on the buttons stay as they are.
    /// </summary>
    public void PushkeyInit()
    {
        for (int i = 0; i < pushkeys.Count; i++)
        {
            pushkeys[i] = 0;
        }
    }

    public void CollDisable()
    {
        for (int i = 0; i < upevents.Count; i++)
        {
            upevents[i].IsColl = false;
        }
    }
}
