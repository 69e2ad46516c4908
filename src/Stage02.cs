/*
 * Runs a stage in which a toolbox lock opens once its pressed set equals toolbox_answer.
 * StageBehavior's bucket and lid events switch the old key's collider on and off, the old key
 * releases the ship chain lock, and showing the sakura background starts the clear sequence.
 * One-time dialogue is guarded by Session flags, and each text is wrapped in EventLock calls.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;

public class Stage02 : BaseGameManager
{
	[SerializeField]
	private ToolBoxLock toolbox_lock;
	[SerializeField]
	private EscapeSystem.BgObjEvent item_oldkey;
	[SerializeField]
	private EscapeSystem.BgObjEvent shipchain_lock;
	
	List<int> toolbox_answer = new List<int>{0, 1, 6};

	StageBehavior stagebehavior;

	protected override IEnumerator IInit ()
	{
		yield return base.IInit ();

		//イベント登録
		OnBgShowEvent += new BaseGameManager.BgEvent((bgtag) => OnBgShow(bgtag));

		//ステージ固有メソッド呼び出し（機能追加とかそんな）
		stagebehavior = this.gameObject.GetComponent<StageBehavior>();
		stagebehavior.Init(this);
		// Only the show case reacts; hiding the sakura background does nothing.
		stagebehavior.OnBgSakuraEvent += delegate(bool isshow) {
			if(isshow)
			{
				SakuraAreaEvent();
			}
		};
		// The key's collider is turned on when CoroutineCommon.Wait runs its callback after the
		// bucket tween. Closing the lid, or showing 道具箱 again through OnBgShow, turns it off.
		stagebehavior.OnBucketTweenFinish += () => { 
			CoroutineCommon.Wait(()=>{
				item_oldkey.IsColl = true; 
			});
		};
		stagebehavior.OnToolBoxLidClose += () => {
			item_oldkey.IsColl = false;
		};

		//表示開始時にバーをスライドされるため
		BgMove("神社", "休憩所");

		if(fadetime > 0f && clearanima)
		{
			GetClear.FadeInit(fadetime, GetClear.EventStart);
		}

		//工具箱の鍵初期化
		toolbox_lock.Init(ToolBoxLockCheck);


		//取得アイテム
		GetItem.ItemGet("item(saihu_close)", "財布", false);
		GetItem.ItemGet("item(omikuzi_and_omamori)", "おみくじとお守り", false);
	}

	protected override IEnumerator IFadeEnd ()
	{
		EventLock(UI.ToolBarType.All, true);
		yield return base.IFadeEnd ();
		// The text ID comes from the active scene instead of a fixed ID such as the "st2" used in
		// ISakuraPondAreaEventStart.
		yield return TextWindowEventShow(SceneMerge.GetActiveSceneID("st"), "冒頭休憩所");
		EventLock(UI.ToolBarType.All, false);
	}

	IEnumerator IClear()
	{
		IsCleared = true;
		yield return this.GetSakuraText.IEventStart(this.IDustClean());

		if(fadetime > 0f && clearanima)
		{
			GetClear.FadeStart();
		}
		else
		{
			GetClear.EventStart();
		}
	}

	protected override void BgMovedEvent (string bgtag)
	{
		base.BgMovedEvent (bgtag);
		switch(bgtag)
		{
		case "神社の桜池前":
			SakuraPondAreaEvent();
			break;
		}
	}

	void OnBgShow(string bgtag)
	{
		if(bgtag == "道具箱")
		{
			item_oldkey.IsColl = false;
		}
	}

	void SakuraPondAreaEvent()
	{
		if(Session.GetBool("serif1_start"))
			return;
		
		Session.SetBool("serif1_start", true);
		StartCoroutine(ISakuraPondAreaEventStart());
	}
	
	IEnumerator ISakuraPondAreaEventStart()
	{
		EventLock(true);
		yield return TextWindowEventShow("st2", "桜池前移動");
		EventLock(false);
	}

	/// <summary>
	/// Matches regardless of order: the counts must agree and every answer value must appear in
	/// pushkeys. Pressing 6, 1, 0 gives [6, 1, 0], which matches. [0, 1, 2] fails because 6 is
	/// never found, and the outer loop stops at the first missing value.
	/// </summary>
	void ToolBoxLockCheck(List<int> pushkeys)
	{
		if(pushkeys.Count == toolbox_answer.Count)
		{
			bool check = false;
			for(int i = 0; i < toolbox_answer.Count; i++)
			{
				for(int j = 0; j < pushkeys.Count; j++)
				{
					if(toolbox_answer[i] == pushkeys[j])
					{
						check = true;
						break;
					}
					else
					{
						check = false;
					}
				}
				if(!check) break;
			}

			if(check)
			{
				StartCoroutine(IToolBoxOpen());
			}
		}
	}
	
	/// <summary>
	/// lockrelease is set before any wait. The lock body is hidden as the open sound starts, and
	/// the lid opens only after the sound's clip length has passed. EventLock(true) is set again
	/// after the view closes.
	/// </summary>
	IEnumerator IToolBoxOpen()
	{
		Session.SetBool("lockrelease", true);
		EventLock(true);
		yield return CoroutineCommon.Wait(.5f);
		OnBgUpClose();
		EventLock(true);
		yield return CoroutineCommon.Wait(.5f);
		float length = AudioController.Play("lock_open").clipLength;
		toolbox_lock.lockbody.IsActive = false;
		yield return CoroutineCommon.Wait(length);
		stagebehavior.OnToolBoxLidOpen();
		yield return null;
		EventLock(false);
	}

	public void OnGetKey()
	{
		item_oldkey.IsActive = false;
		GetItem.ItemGet("item(oldkey)", "古い鍵");
		GetUpScreen.Show("古い鍵");
	}

	/// <summary>
	/// Ignores taps until the 古い鍵 Session flag is set. A successful tap hides the lock and uses up
	/// the key.
	/// </summary>
	public void OnShipChainLock()
	{
		if(!Session.GetBool("古い鍵", false)) return;

		AudioController.Play("lock_open");
		Session.SetBool("shiplock_release", true);
		shipchain_lock.IsActive = false;
		GetItem.ItemUsed("古い鍵");
		GetUpScreen.RemoveUpObj("古い鍵");
	}

	public void SakuraAreaEvent()
	{
		StartCoroutine(ISakuraAreaEvent());
	}
	
	IEnumerator ISakuraAreaEvent()
	{
		EventLock(UI.ToolBarType.All, true);
		yield return CoroutineCommon.Wait(.5f);
		yield return TextWindowEventShow(SceneMerge.GetActiveSceneID("st"), "一本桜移動");
		EventLock(UI.ToolBarType.All, true);
		yield return IClear();
	}
}
