/*
 * Colour buttons: each tap moves a button to the next colour in labelcolors and sends the colour
 * index of every button, all starting at 0, to the callback. An optional second set of buttons
 * copies the colour of the button with the same index.
 */
using System.Collections.Generic;
using UnityEngine;
using StageExtension;
using EscapeSystem;
public class ColorLock : MonoBehaviour {
    private PushedKeyCheck check;

    private List<ButtonLabel> buttons = new List<ButtonLabel>();

    private List<int> pushkeys = new List<int>();

    [SerializeField]
    private List<Color> labelcolors = new List<Color>();

    [SerializeField]
    private Transform otherparent;

    private List<ButtonLabel> otherbuttons = new List<ButtonLabel>();

    public bool IsAnswer { get; set; }

    public void Init(PushedKeyCheck callback)
    {
        check = callback;
        buttons = base.transform.GetAllChildren<ButtonLabel>(true);

        if(otherparent != null)
            otherbuttons = otherparent.GetAllChildren<ButtonLabel>(true);

        for (int i = 0; i < buttons.Count; i++)
        {
            pushkeys.Add(0);
        }
    }

    public void OnButtonTap(int index)
    {
        if(IsAnswer)
        {
            return;
        }

        if (AudioController.Instance != null)
            AudioController.Play("Key_btn");

        // Wraps after the last colour; with three colours a button goes 0, 1, 2, 0.
        pushkeys[index] = (pushkeys[index] >= labelcolors.Count-1) ? 0 : pushkeys[index] + 1;
        buttons[index].SpriteColor = labelcolors[pushkeys[index]];
        // Copies only when the second set has a button at this index.
        if(otherbuttons.Count > 0 && otherbuttons.Count > index)
        {
            otherbuttons[index].SpriteColor = labelcolors[pushkeys[index]];
        }

        if (check != null)
        {
            check(pushkeys);
        }
    }
}
