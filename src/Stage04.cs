/*
 * Runs a stage in which a key opens the shelf lock to release the box. The box lid stays shut
 * until the BoxLock dial values equal boxlock_answer, and opening it reveals the スコップ. Handing
 * that over through OnFairyGirlEvent leads to the clear sequence. IInit fetches the BoxLock, lid
 * and shovel objects from the up-screen views, so the handlers that use them rely on IInit having
 * run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;
using UnityEngine;

public class Stage04 : BaseGameManager
{
	[Serializable]
	public class Item
	{
		public BgObjEvent key;
		public BgObjEvent box;
		public IObjEvent sukoppu;
	}

	[SerializeField]
	private Item item;
	[SerializeField]
	private BgObjEvent shelflock;
	
	// UiEventObj
	private UpObjEvent cover;
	private BoxLock boxlock;
	
	List<int> boxlock_answer = new List<int>{9, 8, 7, 0, 3, 4};
	StageBehavior stagebehavior;

	protected override IEnumerator IInit ()
	{
		yield return base.IInit ();
		
		OnBgShowEvent += s => OnBgShow(s);
		
		stagebehavior = this.gameObject.GetComponent<StageBehavior>();
		stagebehavior.Init(this);

		BgMove("池", "一本桜");

		GetToolBar.Bottombar.AddBg05Event( new EventDelegate.Callback( () => {
			stagebehavior.OnSakuraClose();
		}));
		
		if(fadetime > 0f && clearanima)
		{
			GetClear.FadeInit(fadetime, GetClear.EventStart);
		}
		
		//取得アイテム
		GetItem.ItemGet("item(saihu_close)", "財布", false);
		GetItem.ItemGet("item(omikuzi_and_omamori)", "おみくじとお守り", false);

		stagebehavior.OnFairyGirlEvent += OnFairyGirl;

		// UiEventObj
		boxlock = GetUpScreen.GetUpObjComponent<BoxLock>("箱の鍵", string.Empty);
		boxlock.Init();
		// Every dial tap sends the full value list here; the lock is solved only when ListEqual
		// reports it equal to boxlock_answer.
		boxlock.check += (List<int> pushedkeys) => { BoxLockCheck(pushedkeys); };
		
		UpObj up_box = GetUpScreen.GetUpObj("箱");
		// The lambda reads the cover field when the view is shown, so it uses the lid assigned on
		// the next line. Every showing makes the lid active again.
		up_box.AddShowEvent(()=> { cover.IsActive = true; });
		cover = up_box.GetUpObjEvent("蓋");

		item.sukoppu = up_box.GetUpObjEvent("スコップ");

		UpObj up_sukoppu = GetUpScreen.GetUpObj("スコップ");
		up_sukoppu.AddCloseEvent(UpSukoppuCloseEvent);
	}
	
	protected override IEnumerator IFadeEnd ()
	{
		EventLock(UI.ToolBarType.All, true);
		yield return base.IFadeEnd ();
		yield return TextWindowEventShow(SceneMerge.GetActiveSceneID("st"), "冒頭一本桜");
		EventLock(UI.ToolBarType.All, false);
		GetToolBar.Bottombar.GetBg05Close.IsActive = true;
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
	}
	
	void OnBgShow(string bgtag)
	{
	}

	void OnFairyGirl()
	{
		if(!Session.GetBool("スコップ", false)) 
		{
			TextWindowShow("st4", "少女");
		}
		else 
		{ 
			StartCoroutine(IPresentSukoppu()); 
		}
	}

	public void OnGetKey()
	{
		item.key.IsActive = false;
		GetItem.ItemGet("item(key)", "鍵");
		GetUpScreen.Show("鍵");
	}
	
	public void OnShelfLock()
	{
		if(!Session.GetBool("鍵", false)) return;

		Session.SetBool("shelf_open", true);
		AudioController.Play("lock_open");
		shelflock.IsActive = false;
		GetItem.ItemUsed("鍵");
		GetUpScreen.RemoveUpObj("鍵");
	}
	
	public void OnGetBox()
	{
		item.box.IsActive = false;
		GetItem.ItemGet("item(box)", "箱");
		GetUpScreen.Show("箱");
	}

	void BoxLockCheck(List<int> pushkeys)
	{
		if(MyExtention.ListEqual(pushkeys, boxlock_answer))
		{
			// Setting IsAnswer turns IsColl off on every dial button, so the values can no longer
			// change.
			EventLock(true);
			AudioController.Play("lock_open");
			boxlock.IsAnswer = true;
			StartCoroutine(IBoxOpen());
		}
	}

	/// <summary>
	/// Closes and removes the dial view, then calls OnCoverOpen, which now takes the answered
	/// branch and opens the lid.
	/// </summary>
	IEnumerator IBoxOpen()
	{
		yield return CoroutineCommon.Wait(.5f);
		GetUpScreen.Close();
		GetUpScreen.RemoveUpObj("箱の鍵");
		yield return CoroutineCommon.Wait(.5f);
		OnCoverOpen();
		EventLock(false);
	}

	/// <summary>
	/// Until the lock is answered, a lid tap shows the 箱の鍵 dial view instead of opening.
	/// </summary>
	public void OnCoverOpen()
	{
		if(!boxlock.IsAnswer)
		{
			GetUpScreen.Show("箱の鍵");
			return;
		}
		
		AudioController.Play("paka");
		cover.IsActive = false;
	}

	/// <summary>
	/// Taking the shovel also uses up the box item and removes its view.
	/// </summary>
	public void OnGetSukoppu()
	{
		item.sukoppu.IsActive = false;
		GetItem.ItemGet("item(sukoppu)", "スコップ");
		GetUpScreen.Show("スコップ");

		GetItem.ItemUsed("箱");
		GetUpScreen.RemoveUpObj("箱");
	}

	/// <summary>
	/// The sukoppu_serif flag limits the dialogue to the first close of the shovel view.
	/// </summary>
	void UpSukoppuCloseEvent()
	{
		if(!Session.GetBool("sukoppu_serif"))
		{
			Session.SetBool("sukoppu_serif", true);
			StartCoroutine(IGetSukoppu());
		}
	}
	
	IEnumerator IGetSukoppu()
	{
		EventLock(true);
		GetUpScreen.AllClose(false);
		AllBgUpClose();
		EventLock(true);
		yield return TextWindowEventShow("st4", "スコップ入手");
		EventLock(true);
		yield return null;
		EventLock(false);
	}

	IEnumerator IPresentSukoppu()
	{
		EventLock(UI.ToolBarType.All, true);
		yield return TextWindowEventShow("st4", "スコップ渡す");
		EventLock(UI.ToolBarType.All, true);
		yield return IClear();
	}
}
