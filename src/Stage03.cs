/*
 * Runs a stage in which tapping the rock unlocks a stepping light, a 枝 item turns into the 紙飛行機,
 * and handing that over through OnFairyGirlEvent ends in the clear sequence. Closing the
 * paper-airplane view plays its dialogue once, guarded by a Session flag. The bottom bar's Bg05
 * button calls StageBehavior.OnSakuraClose, and its close control is activated only after the
 * opening text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;
using UnityEngine;

public class Stage03 : BaseGameManager
{
	/// <summary>
	/// Light puzzle state. rotes gives one z angle per step and illumins the sprites toggled per
	/// step. tapcount is the current step and isreverce the direction of travel. istween is set
	/// once the rock tween has finished.
	/// </summary>
	[Serializable]
	public class LightObj
	{
		public BgObjEvent body;
		public TweenPosition rocktween;
		public List<SpriteRenderer> illumins;
		public List<float> rotes;
		[HideInInspector]public int tapcount;
		[HideInInspector]public bool istween;
		[HideInInspector]public bool isreverce;
	}

	[Serializable]
	public class Item
	{
		public BgObjEvent eda;
		public BgObjEvent paperair;
	}

	[SerializeField]
	private LightObj lightobj;
	[SerializeField]
	private Item item;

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

		UpObj up_paper = GetUpScreen.GetUpObj("紙飛行機");
		up_paper.AddCloseEvent(UpPaperAirplaneCloseEvent);

		stagebehavior.OnFairyGirlEvent += OnFairyGirl;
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
		switch(bgtag)
		{
		case "神社の休憩所":
			RestAreaEvent();
			break;
		}
	}

	void OnBgShow(string bgtag)
	{
	}

	public void OnGetEda()
	{
		item.eda.IsActive = false;
		GetItem.ItemGet("item(eda)", "枝");
		GetUpScreen.Show("枝");
	}

	void RestAreaEvent()
	{
		if(Session.GetBool("serif1_start"))
			return;
		
		Session.SetBool("serif1_start", true);
		StartCoroutine(IRestAreaSerifStart());
	}
	
	IEnumerator IRestAreaSerifStart()
	{
		EventLock(true);
		yield return TextWindowEventShow("st3", "休憩所移動");
		EventLock(false);
	}

	/// <summary>
	/// Disabling the tween's collider makes the rock a one-time action. The input lock set here is
	/// released in RockTweenFinish.
	/// </summary>
	public void OnRock()
	{
		EventLock(true);
		lightobj.rocktween.PlayForward();
		lightobj.rocktween.GetCollider2D().enabled = false;
		AudioController.Play("gasa");
	}

	/// <summary>
	/// OnLight returns early until istween is set, so the light responds only after the rock has
	/// moved.
	/// </summary>
	public void RockTweenFinish()
	{
		lightobj.istween = true;
		CoroutineCommon.Wait(()=>{
			EventLock(false);
		});
	}

	public void OnLight()
	{
		if(!lightobj.istween) return;

		AudioController.Play("lock_btn");
		int tap = lightobj.tapcount;
		// tapcount ping-pongs between 0 and illumins.Count - 1, and the direction flips at each
		// end before the step is taken. With 4 sprites the steps run 0, 1, 2, 3, 2, 1, 0, 1.
		if(tap >= lightobj.illumins.Count - 1)
		{
			lightobj.isreverce = true;
		}
		else if(tap == 0)
		{
			lightobj.isreverce = false;
		}
		tap = lightobj.isreverce ? tap - 1 : tap + 1;

		// rotes is indexed by the same step, so it needs at least illumins.Count entries.
		lightobj.body.LocalRotation = Quaternion.Euler(0f, 0f, lightobj.rotes[tap]);

		for(int i=0; i<lightobj.illumins.Count; i++)
		{
			// 水田のオブジェクトの足場の光が落ちるだけはなんか上手く行かない
			// そのほかの設定とスプライトは普通に指定通りに該当する物が光るが
			// 0枚目が何をしてもここのSetActiveに指定した方がon・offが反転する
			if(i != 0) 
				lightobj.illumins[i].SetActive(i == tap);

			// 何故0だけこれが通用するんだ・・・
			else
				lightobj.illumins[i].SetActive(tap != 0);
		}
		
		lightobj.tapcount = tap;
	}


	public void OnGetPaperAirplane()
	{
		if(!Session.GetBool("枝", false))
			return;
		StartCoroutine(IGetPaperAirplane());
	}
	
	IEnumerator IGetPaperAirplane()
	{
		EventLock(true);
		AudioObject audio = AudioController.Play("gasa");
		// Falls back to a 0.2 s wait when Play returns null, so the pause still happens without
		// the sound.
		float cliplength = (audio != null) ? audio.clipLength : 0.2f;
		yield return CoroutineCommon.Wait(cliplength);
		GetItem.ItemUsed("枝");
		GetUpScreen.RemoveUpObj("枝");
		
		item.paperair.IsActive = false;
		GetItem.ItemGet("item(hikouki)", "紙飛行機");
		GetUpScreen.Show("紙飛行機");
		
		EventLock(false);
	}

	/// <summary>
	/// The paperairplane_serif flag limits the dialogue to the first close of the view.
	/// </summary>
	void UpPaperAirplaneCloseEvent()
	{
		if(!Session.GetBool("paperairplane_serif"))
		{
			Session.SetBool("paperairplane_serif", true);
			StartCoroutine(IPaperAirplaneSerifStart());
		}
	}

	IEnumerator IPaperAirplaneSerifStart()
	{
		EventLock(true);
		AllBgUpClose();
		EventLock(true);
		yield return TextWindowEventShow("st3", "紙ひこうきゲット");
		EventLock(true);
		yield return null;
		EventLock(false);
	}

	/// <summary>
	/// Branches on the 紙飛行機 Session flag. Without it, only the 少女 text is shown; with it, the item
	/// is handed over and the clear sequence follows.
	/// </summary>
	void OnFairyGirl()
	{
		if(!Session.GetBool("紙飛行機", false)) 
		{
			TextWindowShow("st3", "少女");
		}
		else 
		{ 
			StartCoroutine(IReturnPaperAirplane()); 
		}
	}

	IEnumerator IReturnPaperAirplane()
	{
		EventLock(UI.ToolBarType.All, true);

		GetItem.ItemUsed("紙飛行機");
		GetUpScreen.RemoveUpObj("紙飛行機");

		yield return TextWindowEventShow("st3", "紙ひこうき渡す");
		EventLock(UI.ToolBarType.All, true);
		yield return IClear();
	}
}
