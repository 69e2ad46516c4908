/*
 * Runs a color-tag puzzle in which the player taps the red objects, then the gold one, then the
 * blue one. Each tap unlocks the next and is recorded as red_tap, gold_tap or blue_tap in Session.
 * The puzzle starts only after the opening dialogue and the tutorial close. Each background move
 * or sakura view change goes through MoveCount, and the sixth one since the last correct tap sends
 * the player back to 神社/大階段 with a hint. The blue tap ends the stage through IClear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using EscapeSystem;

public class Stage05 : BaseGameManager
{
	[System.Serializable]
	public class Item
	{

	}

	[System.Serializable]
	public class ColorObj
	{
		public List<BgObjEvent> reds;
		public BgObjEvent gold;
		/// <summary>
		/// Not set in the inspector; IInit fills it from the 青色 object of the 財布 up screen.
		/// </summary>
		public IObjEvent blue;
	}

	[SerializeField] Item item;
	[SerializeField] ColorObj colorobj;

	/// <summary>
	/// Moves made since the last correct color tap. Each tap and IMoveRestriction reset it to zero.
	/// </summary>
	int movecount;
	UISt05Tutorial tutorial;
	StageBehavior stagebehavior;

	protected override IEnumerator IInit()
	{
		yield return base.IInit();

		OnBgShowEvent += (string bgtag) =>
		{
			OnBgShow(bgtag);
		};

		//桜に関する挙動を設定
		stagebehavior = gameObject.GetComponent<StageBehavior>();
		stagebehavior.Init(this);

		//最初の場面を表示
		BgMove("神社", "大階段");

		//桜が表示されているときのツールバーがクリックされたときの、桜を閉じるためのイベント。
		GetToolBar.Bottombar.AddBg05Event(() => { stagebehavior.OnSakuraClose(); });

		//拡大表示メソッド追加
		stagebehavior.OnBgSakuraEvent += (bool isshow) => { OnBgSakuraEvent(isshow); };

		//クリア演出があるなら、フェードを付与
		if (fadetime > 0 && clearanima)
		{
			GetClear.FadeInit(fadetime, GetClear.EventStart);
		}

		//アイテム情報

		GetItem.ItemGet("item(saihu_close)", "財布", false);

		GetItem.ItemGet("item(omikuzi_and_omamori)", "おみくじとお守り", false);

		GetItem.ItemGet("item(sukoppu)", "スコップ", false);

		//3人の妖精の言葉をイベント登録
		stagebehavior.OnFairyGirlEvent += OnFairyGirl;

		tutorial = GetUIManager.GetComponentInChildren<UISt05Tutorial>(true);
		tutorial.OnCloseEvent += () => {
			// The red round waits for the tutorial to close, and IRedEventStart also unlocks the
			// toolbar that IFadeEnd locked.
			StartCoroutine(IRedEventStart());
		};

		movecount = 0;

		//色鬼。色違いオブジェクトのクリック中やクリック直前の挙動

		//青色をクリック中に財布を上げると表示されるオブジェクト
		colorobj.blue = GetUpScreen.GetUpObjEvent("財布", "青色");

		// Gold and blue start out untappable, and OnRedColor and OnGoldColor enable them in turn.
		colorobj.gold.IsColl = false;

		//上にある青色を消去
		colorobj.blue.IsColl = false;
	}

	protected override IEnumerator IFadeEnd()
	{
		EventLock(UI.ToolBarType.All, true);

		yield return base.IFadeEnd();

		//台詞を創建し始める前に、初回限定で表示する台詞をテキストを出力
		yield return TextWindowEventShow(SceneMerge.GetActiveSceneID("st"), "冒頭大階段");

		tutorial.Show();
	}

	IEnumerator IClear()
	{
		IsCleared = true;

		yield return GetSakuraText.IEventStart(IDustClean());

		// The same fadetime and clearanima test as in IInit chooses between the fade set up there
		// and a direct EventStart.
		if (fadetime > 0 && clearanima)
		{
			GetClear.FadeStart();
		}
		else
		{
			GetClear.EventStart();
		}
	}

	protected override void BgMovedEvent(string bgtag)
	{
		base.BgMovedEvent(bgtag);
		MoveCount();
	}


	#region バックグラウンドに関するメソッド
	void OnBgShow(string bgtag)
	{

	}
	#endregion

	#region 妖精の言葉

	void OnFairyGirl()
	{
		// Shows the hint for the first color that has not been tapped yet. Once all three flags
		// are set, nothing is shown.
		if (!Session.GetBool("red_tap"))
		{
			TextWindowShow("st5", "色鬼１桜の精");
		}
		else if (!Session.GetBool("gold_tap"))
		{
			TextWindowShow("st5", "色鬼２桜の精");
		}
		else if (!Session.GetBool("blue_tap"))
		{
			TextWindowShow("st5", "色鬼３桜の精");
		}
	}

	#endregion

	#region マップ移動

	/// <summary>
	/// Example: moves one to five show マップ移動1 to マップ移動5. On the sixth move movecount is already 5,
	/// so IMoveRestriction runs instead of counting.
	/// </summary>
	void MoveCount()
	{
		if (movecount < 5)
		{
			movecount++;
			TextWindowShow("st5", "マップ移動" + movecount);
		}
		else
		{
			StartCoroutine(IMoveRestriction());
		}
	}

	IEnumerator IMoveRestriction()
	{ 
		// Reset before the restriction sequence so the count starts fresh afterwards.
		movecount = 0;
		EventLock(true, true);

		yield return TextWindowEventShow("st5", "マップ移動制限");

		EventLock(true, true);

		var audio = AudioController.Play("steps");

		// If Play returns null, a 0.2-second wait is used instead of the clip length.
		var cliplength = audio != null ? audio.clipLength : 0.2f;

		yield return CoroutineCommon.Wait(cliplength);

		yield return TextWindowEventShow("st5", "色鬼失敗");

		EventLock(true, true);
		yield return CameraFade.Trans(0.5f, () =>
		{
			BgMove("神社", "大階段");
		});

		// Uses the same hint chain as OnFairyGirl, but waits for the text to finish before the
		// final unlock.
		if (!Session.GetBool("red_tap"))
		{
			yield return TextWindowEventShow("st5", "色鬼１桜の精");
		}
		else if (!Session.GetBool("gold_tap"))
		{
			yield return TextWindowEventShow("st5", "色鬼２桜の精");
		}
		else if (!Session.GetBool("blue_tap"))
		{
			yield return TextWindowEventShow("st5", "色鬼３桜の精");
		}


		EventLock(false, true);
	}
	#endregion

	void OnBgSakuraEvent(bool isshow)
	{
		MoveCount();
	}

	IEnumerator IRedEventStart()
	{
		yield return TextWindowEventShow("st5", "色鬼１");

		EventLock(UI.ToolBarType.All, false);
	}

	//赤色の提灯
	public void OnRedColor()
	{
		// The flag guard turns repeated taps into no-ops and sets the move count back to zero.
		if (!Session.GetBool("red_tap"))
		{
			movecount = 0;
			Session.SetBool("red_tap", true);

			foreach (var red in colorobj.reds)
				red.IsColl = false;

			//金色を出現
			colorobj.gold.IsColl = true;
			StartCoroutine(IRedColorSerifStart());
		}
	}

	IEnumerator IRedColorSerifStart()
	{
		EventLock(true);
		yield return TextWindowEventShow("st5", "色鬼１クリア");
		EventLock(false);
	}

	//金色の提灯
	public void OnGoldColor()
	{
		if (!Session.GetBool("gold_tap"))
		{
			movecount = 0;
			Session.SetBool("gold_tap", true);
			colorobj.gold.IsColl = false;
			colorobj.blue.IsColl = true;
			StartCoroutine(IGoldColorSerifStart());
		}
	}

	IEnumerator IGoldColorSerifStart()
	{
		EventLock(true);
		AllBgUpClose();
		EventLock(true);
		yield return TextWindowEventShow("st5", "色鬼２クリア");
		EventLock(false);
	}

	//追加される、青色の提灯
	public void OnBlueColor()
	{
		if (!Session.GetBool("blue_tap"))
		{
			movecount = 0;
			Session.SetBool("blue_tap", true);
			colorobj.blue.IsColl = false;
			StartCoroutine(IBlueColorSerifStart());
		}
	}

	IEnumerator IBlueColorSerifStart()
	{
		EventLock(UI.ToolBarType.All, true);
		EventLock(true);
		GetUpScreen.AllClose(false);
		EventLock(true);
		yield return TextWindowEventShow("st5", "色鬼３クリア");
		EventLock(UI.ToolBarType.All, true);
		// IClear runs after the dialogue, with the toolbar still locked.
		yield return IClear();
	}
}
