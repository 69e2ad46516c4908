/*
 * A tutorial panel whose collider is disabled for one second after Show. Closing it hides the
 * panel and raises OnCloseEvent, which Stage05 uses to start its first round.
 */
using System;

using UnityEngine;

public class UISt05Tutorial : BodyBase, UI.IUIObject
{
	[SerializeField] BoxCollider2D coll;

	public event Action OnCloseEvent;

	public void Init(BaseGameManager _manager)
	{
		
	}
	
	public void Show()
	{
		IsActive = true;

		//演出が表示されるまで、コリジョン停止
		coll.enabled = false;
		CoroutineCommon.Wait(1f, () => 
		{
			coll.enabled = true;
		});
	}

	public void OnTutorialClose()
	{
		IsActive = false;
		if (OnCloseEvent != null)
			OnCloseEvent();
	}
}
