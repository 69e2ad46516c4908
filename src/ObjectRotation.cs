/*
 * Rotating tiles. Each tap moves a tile one step clockwise, by 360 / rate degrees, animates the
 * turn and sends every tile's step to the callback. Init reads each tile's starting step from its
 * current angle. The tapped tile's collider stays off while it turns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StageExtension;
using EscapeSystem;
public class ObjectRotation : MonoBehaviour {
    [SerializeField]
    private Transform rotationobj;
    private PushedKeyCheck check;

    private List<BgObjEvent> roteobjs;

    [SerializeField]
    private int rate = 8;
    private List<int> counts = new List<int>();

    public bool IsAnswer { get; set; }

    public void Init(PushedKeyCheck callback)
    {
        check = callback;

        counts.Clear();
        roteobjs = rotationobj.GetAllChildren<BgObjEvent>(true);
        for (int i = 0; i < roteobjs.Count; i++)
        {
            // The starting step is read from the current z angle, turned clockwise as the taps
            // turn it. With rate 8 a step is 45 degrees, so 270 degrees (-90) reads as step 2.
            // Integer division truncates.
            int rote_count = ((360 - (int)roteobjs[i].LocalRotation.eulerAngles.z) % 360) / (360/rate);
            counts.Add(rote_count);
        }
    }

    public void OnObjTap(int index)
    {
        if(IsAnswer)
        {
            return;
        }

        StartCoroutine(IRotation(index));
    }

    IEnumerator IRotation(int index)
    {
        roteobjs[index].IsColl = false;

        if (AudioController.Instance != null)
            AudioController.Play("Key_btn");

        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;
        float interval = 0.1f;
        // Steps wrap after rate - 1, so with 8 steps 7 becomes 0.
        counts[index] = (counts[index] >= rate - 1) ? 0 : counts[index] + 1;

        float euler_z = roteobjs[index].LocalRotation.eulerAngles.z;
        // 360 / rate is integer division and comes first; with rate 8 and step 3 the angle is -135
        // degrees.
        Quaternion target = Quaternion.Euler(0, 0, (360 / rate * -counts[index]));
        while (diff <= interval)
        {
            roteobjs[index].LocalRotation = Quaternion.Lerp(roteobjs[index].LocalRotation, target, diff / interval);
            yield return null;
            diff = Time.realtimeSinceStartup - starttime;
        }

        roteobjs[index].LocalRotation = target;
        // The callback runs before the collider comes back, so a check that sets IsAnswer keeps it
        // off.
        if (check != null)
        {
            check(counts);
        }
        yield return null;
        if (!IsAnswer)
        {
            roteobjs[index].IsColl = true;
        }
    }
}
