/*
 * Toggle-button lock. ToolBoxLockButton swaps between its normal and pushed objects. ToolBoxLock
 * flips a button on each tap, keeps pushkeys as the pressed indices in press order, and after
 * every tap passes that list to the callback given to Init. Setting IsAnswer to true disables
 * every button collider, and Clear resets the visuals and the list but not IsAnswer.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToolBoxLockButton : MonoBehaviour
{
	public Collider2D coll;
	public GameObject normal;
	public GameObject push;

	public void SetNormal()
	{
		normal.IsActive(true);
		push.IsActive(false);
	}

	public void SetPush()
	{
		normal.IsActive(false);
		push.IsActive(true);
	}
}

public class ToolBoxLock : MonoBehaviour
{
	[SerializeField]
	List<ToolBoxLockButton> buttons;
	public StageExtension.ObjBase lockbody;
	StageExtension.PushedKeyCheck check;
	List<int> pushkeys = new List<int>();

	public bool IsAnswer
	{
		get { return isanswer; }
		set {
			isanswer = value;
			if(isanswer)
			{
				for(int i=0; i<buttons.Count; i++)
					buttons[i].coll.enabled = false;
			}
		}
	}
	bool isanswer;
	
	
	public void Init (StageExtension.PushedKeyCheck callback)
	{
		check = callback;
	}
	
	public void OnButtonKey(int index)
	{
		AudioController.Play("lock_btn");
		if(buttons[index].normal.IsActive())
		{
			buttons[index].SetPush();
			pushkeys.Add(index);
		}
		else
		{
			buttons[index].SetNormal();
			// Remove drops the index wherever it sits, so the other indices keep their press
			// order.
			pushkeys.Remove(index);
		}
		if(check != null)
		{
			check(pushkeys);
		}
	}

	public void Clear()
	{
		for(int i=0; i<buttons.Count; i++)
			buttons[i].SetNormal();
		pushkeys.Clear();
	}
}
