/*
 * Runs a stage as a chain of handlers. OnGetCoin moves the coin out of the wallet view, and
 * OnKuziBox spends it and opens 桜おみくじ. Update then polls the accelerometer while StageTag is
 * 桜おみくじ, and the rod tween's finish leads to IOmikuziConfirmation. OnOmikuziDrawer hands out the
 * bag, and opening its contents ends in IClear. Session flags make the coin charge, the rest-area
 * dialogue and the tilt trigger run only once. IInit passes null to toolbox_lock.Init, so that
 * lock reports its taps to no callback here.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;

public class Stage01 : BaseGameManager
{

	[System.Serializable]
	public class Omikuzi
	{
		public Collider2D body;
		public List<EscapeSystem.BgObjEvent> drawers;
		public TweenPosition omikuzi_rod;
	}

    [SerializeField]
    Collider2D bench;
    [SerializeField]
    Omikuzi omikuzi;

	[SerializeField]
	private ToolBoxLock toolbox_lock;

	StageBehavior stagebehavior;
	IObjEvent item_coin;

	protected override IEnumerator IInit ()
	{
		yield return base.IInit ();

		//イベント登録
		OnBgShowEvent += new BaseGameManager.BgEvent((bgtag) => OnBgShow(bgtag));

		//ステージ固有メソッド呼び出し（機能追加とかそんな）
		stagebehavior = this.gameObject.GetComponent<StageBehavior>();
		stagebehavior.Init(this);

		GetBgObj.ActiveStage("神社", "太鼓橋");

		//表示開始時にバーをスライドされるため
		GetUIManager.ToolBar.MovedLocation(GetBgObj.GetBgTag);

		// 表示開始時に消したいバーは「Don't」
		GetUIManager.ToolBar.BottombarActiveSwitch();

		if(fadetime > 0f && clearanima)
		{
			GetClear.FadeInit(fadetime, GetClear.EventStart);
		}

		//取得アイテム
		GetItem.ItemGet("item(saihu_close)", "財布", false);

		item_coin = GetUpScreen.GetUpObjEvent("財布", "100円");

		toolbox_lock.Init(null);
	}

	protected override IEnumerator IFadeEnd ()
	{
		EventLock(UI.ToolBarType.All, true);
		yield return base.IFadeEnd ();
		yield return TextWindowEventShow("st1", "冒頭太鼓橋");
		EventLock(UI.ToolBarType.All, false);
	}

	/// <summary>
	/// Marks the stage cleared and waits for the sakura text running IDustClean. It takes the fade
	/// path only under the same fadetime/clearanima test that made IInit call FadeInit; otherwise
	/// it starts the clear event directly.
	/// </summary>
	IEnumerator IClear()
	{
		IsCleared = true;
		yield return this.GetSakuraText.IEventStart(this.IDustClean());

		if (fadetime > 0f && clearanima)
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
			RestArea();
			break;
		}
	}

	void OnBgShow(string bgtag)
	{
		// IOmikuziConfirmation disables omikuzi.body, so once the fortune has dropped, showing くじ箱
		// again resets the drawers to drawer 0 visible and drawer 1 hidden.
		if(bgtag == "くじ箱")
		{
			if(!omikuzi.body.enabled)
			{
				omikuzi.drawers[0].IsActive = true;
				omikuzi.drawers[1].IsActive = false;
			}
		}
	}

	protected override void Update()
	{
		base.Update();
		if(StageTag == "桜おみくじ")
			SakuraOmikuziUpdate();
	}

	public void OnGetCoin()
	{
		item_coin.IsActive = false;
		GetItem.ItemGet("item(coin)", "コイン");
		GetUpScreen.Show("コイン");

		GetUpScreen.RemoveUpObj("財布");
	}

	void RestArea()
	{
		if(Session.GetBool("serif1_start"))
			return;

		Session.SetBool("serif1_start", true);
		StartCoroutine(IRestAreaSerifStart());
	}
	
	IEnumerator IRestAreaSerifStart()
	{
		EventLock(true);
		yield return TextWindowEventShow("st1", "休憩所移動");
		EventLock(false);
	}

	public void OnKuziBox()
	{
		// The coin_use flag makes the coin charge happen once; later taps only reopen the view.
		// Before the コイン Session flag is set, the first branch returns and nothing happens.
		if(!Session.GetBool("coin_use"))
		{
			if(!Session.GetBool("コイン", false))
				return;

			AudioController.Play("coin");
			Session.SetBool("coin_use", true);
			GetItem.ItemUsed("コイン");
			GetUpScreen.RemoveUpObj("コイン");
			BgUp("桜おみくじ");
		}
		else
		{
			BgUp("桜おみくじ");
		}
	}

	void SakuraOmikuziUpdate()
	{
		if(Session.GetBool("device_inversion", false)) return;
		Vector3 acc = Input.acceleration;
		// Fires only when the device is held mostly upright with little sideways tilt. For
		// example, acceleration x 0.1, y 0.8 starts the rod, while x 0.3, y 0.8 or x 0.0, y 0.5
		// does not. In that case the "gara" sound is restarted whenever neither it nor "coin" is
		// playing.
		if(acc.y > 0.7f && (acc.x >= -0.2f && acc.x <= 0.2f))
		{
			OmikuziRodTweenStart();
		}
		else
		{
			if(!AudioController.IsPlaying("gara") && 
			   !AudioController.IsPlaying("coin"))
				AudioController.Play("gara");
		}
	}

	void OmikuziRodTweenStart()
	{
		// Setting device_inversion first makes SakuraOmikuziUpdate return early from the next
		// frame on, so the tween is started only once.
		Session.SetBool("device_inversion", true);
		EventLock(true);
		omikuzi.omikuzi_rod.PlayForward();
	}

	public void OmikuziTweenFinish()
	{
		StartCoroutine(IOmikuziConfirmation());
	}

	IEnumerator IOmikuziConfirmation ()
	{
		// The disabled body collider is also the marker that OnBgShow checks to reset the drawers.
		omikuzi.body.enabled = false;
		yield return CoroutineCommon.Wait(1.5f);
		OnBgUpClose();
		OnBgUpClose();
		EventLock(true);
		yield return TextWindowEventShow("st1", "おみくじ後");
		BgUp("くじ箱");
		EventLock(true);
		omikuzi.drawers[0].IsActive = true;
		yield return null;
		EventLock(false);
	}

	public void OnOmikuziDrawer()
	{
		// Two-tap drawer. The first tap swaps drawer 0 for drawer 1 with a sound. Once drawer 1 is
		// active, the next tap closes the view, disables the bench collider and gives the bag.
		if(!omikuzi.drawers[1].IsActive)
		{
			AudioController.Play("paka");
			omikuzi.drawers[0].IsActive = false;
			omikuzi.drawers[1].IsActive = true;
		}
		else
		{
			OnBgUpClose();
			bench.enabled = false;
			GetItem.ItemGet("item(omikuzi_hukuro)", "おみくじ袋");
			GetUpScreen.Show("おみくじ袋");
		}
	}

	public void OnOmikuzihukuroOpen()
	{
		GetItem.ItemUsed("おみくじ袋");
		GetItem.ItemGet("item(omikuzi_and_omamori)", "おみくじとお守り");
		GetUpScreen.RemoveUpObj("おみくじ袋");
		GetUpScreen.Show("おみくじとお守り");
	}

	public void OnUpOmikuzi()
	{
		GetUpScreen.Show("おみくじ");
	}

	public void OnUpOmamori()
	{
		GetUpScreen.Show("お守り");
	}

	public void OnUpOmikuziOpen()
	{
		stagebehavior.OnUpOmikuziOpen();
		StartCoroutine(IOmikuziEvent());
	}

	/// <summary>
	/// The full toolbar lock is set again after each view close and each text, and it is never
	/// released here, so input stays locked into the clear sequence.
	/// </summary>
	IEnumerator IOmikuziEvent()
	{
		EventLock(UI.ToolBarType.All, true);
		yield return CoroutineCommon.Wait(1f);
		GetUpScreen.AllClose(false);
		EventLock(UI.ToolBarType.All, true);
		//お守りオープン後のテキスト
		yield return TextWindowEventShow("st1", "おみくじ確認後");
		EventLock(UI.ToolBarType.All, true);
		//クリア演出
		yield return IClear();
	}
}
