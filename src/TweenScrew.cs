/*
 * Screw removal. Each tap plays a position, rotation and alpha tween on one screw, and once as
 * many alpha tweens have finished as there are screws, the finish callback runs. OnTapCheck has to
 * be set before any tap because OnScrew calls it directly; a false result ignores the tap.
 */
using System.Collections.Generic;
using UnityEngine;
using StageExtension;
using EscapeSystem;
using GameExtention;
public class TweenScrew : MonoBehaviour {
    [SerializeField]
    private Transform screwparent;

	public System.Func<bool> OnTapCheck;

    private List<TweenObj> screws = new List<TweenObj>();
    /// <summary>
    /// Never reset, so finish runs only when the count reaches the number of screws.
    /// </summary>
    private int finishcount;
    private System.Action finish;

    public void Init(System.Action callback)
    {
        finish = callback;

        List<UpObjEvent> tempscrews = screwparent.GetAllChildren<UpObjEvent>(true);
        for(int i=0; i<tempscrews.Count; i++)
        {
            if(tempscrews[i] != null)
            {
                TweenObj tempobj = new TweenObj(tempscrews[i]);
                tempobj.SetFinishEvent(TweenObjExtention.TweenerType.Alpha, TweenFinish);
                screws.Add(tempobj);
            }
        }
    }

    void TweenFinish()
    {
        finishcount++;
        if(finish != null && finishcount == screws.Count)
        {
            finish();
        }
    }

    public void OnScrew(int index)
    {
		if (!OnTapCheck ()) {
			return;
		}
				
		// Turning the collider off stops a second tap on the same screw from playing and counting
		// it again.
		screws[index].IsColl = false;
        screws[index].Play(TweenObjExtention.TweenerType.Position
            | TweenObjExtention.TweenerType.Rotation
            | TweenObjExtention.TweenerType.Alpha, true);
    }
}
