/*
 * Runs a crafting stage and then a butterfly chase. 破片 turns the ivy into ツタ, and the basket and
 * pole, taken in either order, become 棒とカゴ. 棒とカゴ combined with ツタ makes 虫網. Whether an item is
 * held is read from Session bools keyed by the item's name. With 虫網, tapping a butterfly group
 * plays its animation, and ButterflyAnimaFinish uses butterfly_count to hide the finished group
 * and reveal the next. The last step activates zoukibayashi, and the stagebehavior zoukibayashi
 * event then shows dialogue and runs IClear.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;

public class Stage06 : BaseGameManager
{
	[Serializable]
	public class Item
	{
		public List<BgObjEvent> hahens;
		public BgObjEvent tsuta;
		public BgObjEvent kago;
		public BgObjEvent bo;
	}

	[Serializable]
	public class Butterfly
	{
		public Animator bg5;
		public Animator bg4;
		public List<Animator> bg1s;
		public List<Animator> bg3s;
	}

	[SerializeField] Item item;
	[SerializeField] Butterfly butterfly;
	[SerializeField] BgObjEvent zoukibayashi;

	/// <summary>
	/// Butterfly stage to finish next: 0 is bg5, 1 is bg4, 2 is bg1s and 3 is bg3s.
	/// ButterflyAnimaFinish reads it and then increments it.
	/// </summary>
	int butterfly_count;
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
		BgMove("池", "一本桜");

		//桜が表示されているときのツールバーがクリックされたときの、桜を閉じるためのイベント。
		GetToolBar.Bottombar.AddBg05Event(() => { stagebehavior.OnSakuraClose(); });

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

		//道具が完成した時のイベント登録
		UpObj up_mushiami = GetUpScreen.GetUpObj("虫網");
		// Closing the 虫網 up screen triggers the one-time completion dialogue in
		// UpMushiamiCloseEvent.
		up_mushiami.AddCloseEvent(UpMushiamiCloseEvent);

		//雑木林へのスライドイベント登録
		stagebehavior.OnBgZoukibayashiFadeEvent += () =>
		{
			// Locks the whole toolbar as the slide begins, and IZoukibayashiEvent keeps it locked
			// through IClear.
			EventLock(UI.ToolBarType.All, true);
		};
		stagebehavior.OnBgZoukibayashiEvent += (bool isshow) =>
		{
			ZoukibayashiMoveEvent(isshow);
		};
	}

	protected override IEnumerator IFadeEnd()
	{
		EventLock(UI.ToolBarType.All, true);

		yield return base.IFadeEnd();

		//台詞を創建し始める前に、初回限定で表示する台詞をテキストを出力
		yield return TextWindowEventShow(SceneMerge.GetActiveSceneID("st"), "冒頭一本桜");

		yield return CoroutineCommon.Wait(0.5f);

		// The first butterfly animation starts after the opening dialogue, and its finish is
		// handled as butterfly_count 0.
		butterfly.bg5.Play("bg5");
	}


	IEnumerator IClear()
	{
		IsCleared = true;

		yield return GetSakuraText.IEventStart(IDustClean());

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
	}


	#region バックグラウンドに関するメソッド
	void OnBgShow(string bgtag)
	{

	}
	#endregion

	#region 妖精の言葉

	void OnFairyGirl()
	{
		TextWindowShow("st6", "少女");
	}

	#endregion

	//破片
	#region 破片に関するメソッド
	/// <summary>
	/// 破片オブジェクトをタップした時
	/// </summary>
	public void OnGetHahen()
	{
		// Every shard object is hidden, so picking up any one of them gives 破片 only once.
		foreach (var hahen in item.hahens)
			hahen.IsActive = false;

		GetItem.ItemGet("item(hahen)", "破片", true);
		GetUpScreen.Show("破片");
	}
	#endregion

	#region ツタに関するメソッド
	/// <summary>
	/// ツタオブジェクトをタップした時
	/// </summary>
	public void OnGetTsuta()
	{
		// The tap is ignored unless 破片 is held.
		var isuse = Session.GetBool("破片", false);

		//破片を持っていなければ無視
		if (!isuse)
			return;

		StartCoroutine(IGetTsuta());
	}

	IEnumerator IGetTsuta()
	{
		//ツタを消去
		item.tsuta.IsActive = false;
		//破片を使用
		GetItem.ItemUsed(new string[] { "破片" });

		var audio = AudioController.Play("gasa");

		var cliplength = audio != null ? audio.clipLength : 0.2f;

		yield return CoroutineCommon.Wait(cliplength);

		//ツタを作成
		GetItem.ItemGet("item(tsuta)", "ツタ", true);
		GetUpScreen.Show("ツタ");
		// The 破片 up object is removed only after ツタ has been created and shown.
		GetUpScreen.RemoveUpObj(new string[] { "破片" });
	}


	/// <summary>
	/// ツタの時、カゴか棒をクリックできる状態でクリックしたら、終了。
	/// </summary>
	public void OnGetKago()
	{
		item.kago.IsActive = false;

		// If bo is still active in the scene, the pole has not been taken, so only カゴ is given.
		// Otherwise the held 棒 is consumed and 棒とカゴ is given. Example: taking the pole first gives
		// 棒, and taking the basket afterwards gives 棒とカゴ.
		var itemsp = item.bo.IsActive ? "item(kago)" : "item(kago_bo)";
		var itemname = item.bo.IsActive ? "カゴ" : "棒とカゴ";

		ItemInfo iteminfo = new ItemInfo(itemsp, itemname);

		if (!item.bo.IsActive)
		{
			GetItem.ItemUsed(new string[] { "棒" });
			GetUpScreen.RemoveUpObj(new string[] { "棒" });
		}
		GetItem.ItemGet(iteminfo, true);
		GetUpScreen.Show(iteminfo.UpObjTag);
	}

	/// <summary>
	/// カゴの時、棒をクリックできる状態でクリックしたら、終了。
	/// </summary>
	public void OnGetBou()
	{
		item.bo.IsActive = false;

		// Mirrors OnGetKago: an active kago means only 棒 is given. Otherwise カゴ is consumed and
		// 棒とカゴ is given.
		var itemsp = item.kago.IsActive ? "item(bo)" : "item(kago_bo)";
		var itemname = item.kago.IsActive ? "棒" : "棒とカゴ";

		ItemInfo iteminfo = new ItemInfo(itemsp, itemname);

		if (!item.kago.IsActive)
		{
			GetItem.ItemUsed(new string[] { "カゴ" });
			GetUpScreen.RemoveUpObj(new string[] { "カゴ" });
		}
		GetItem.ItemGet(iteminfo, true);
		GetUpScreen.Show(iteminfo.UpObjTag);
	}

	/// <summary>
	/// 棒とカゴの状態のとき、ツタを損有しながら上げる
	/// </summary>
	public void OnBouAndKagoToTsuta()
	{
		// Either item can be the held one while the other's up screen is open. Both are then
		// consumed for 虫網.
		var tsutatobou = Session.GetBool("ツタ", false) && GetUpScreen.GetUpScreenName == "棒とカゴ";
		var boutotsuta = Session.GetBool("棒とカゴ", false) && GetUpScreen.GetUpScreenName == "ツタ";

		if (tsutatobou || boutotsuta)
		{
			GetItem.ItemUsed(new string[] { "棒とカゴ", "ツタ" });
			GetItem.ItemGet("item(mushiami)", "虫網", true);
			GetUpScreen.Show("虫網");
			GetUpScreen.RemoveUpObj(new string[] { "棒とカゴ", "ツタ" });
		}
	}

	/// <summary>
	/// 虫網を作成した
	/// </summary>
	void UpMushiamiCloseEvent()
	{
		//イベントセリフ
		if (!Session.GetBool("mushiami_serif"))
		{
			Session.SetBool("mushiami_serif", true);
			StartCoroutine(IGetMushiamiEvent());
		}
	}

	IEnumerator IGetMushiamiEvent()
	{
		EventLock(true);
		GetUpScreen.AllClose(false);
		AllBgUpClose();
		EventLock(true);
		yield return TextWindowEventShow("st6", "道具完成");
		EventLock(true);
		yield return null;
		EventLock(false);

	}

	#endregion

	#region 虫網に関するメソッド
	public void OnButterfly(int index)
	{
		//虫網をを持っていない状態でタップした場合。
		if (!Session.GetBool("虫網", false))
		{
			// Without 虫網, indexes 2 and 3 first close the open up screens and then show the
			// bare-hands line.
			if (index == 2 || index == 3)
				AllBgUpClose();

			TextWindowShow("st6", "蝶々素手");
			return;
		}

		//台詞が出ていたら閉じる
		if (GetTextWindow.IsActive)
			GetTextWindow.OnClose();

		//効果音が出る
		AudioController.Play("paka");

		// Index 1 plays bg4, index 2 plays every animator in bg1s, and index 3 plays every
		// animator in bg3s. Any other index only plays the sound.
		if (index == 1)
		{
			EventLock(true, true);
			butterfly.bg4.Play("bg4");
		}
		else if (index == 2)
		{
			EventLock(true, true);
			for (int a = 0; a < butterfly.bg1s.Count; a++)
				butterfly.bg1s[a].Play("bg1");
		}
		else if (index == 3)
		{
			EventLock(true, true);
			for (int a = 0; a < butterfly.bg3s.Count; a++)
				butterfly.bg3s[a].Play("bg3");
		}
	}

	public void ButterflyAnimaFinish()
	{
		// The branch is chosen by the count, not by the caller, so finishes must come in the order
		// bg5, bg4, bg1s, bg3s. A fifth call only increments the count.
		if (butterfly_count == 0)
		{
			butterfly.bg5.gameObject.SetActive(false);
			StartCoroutine(IBg5_ButterflyFinish());
		}
		else if (butterfly_count == 1)
		{
			butterfly.bg4.gameObject.SetActive(false);
			StartCoroutine(IBg4_ButterflyFinish());
		}
		else if (butterfly_count == 2)
		{
			for (int a = 0; a < butterfly.bg1s.Count; a++)
				butterfly.bg1s[a].gameObject.SetActive(false);

			StartCoroutine(IBg1_ButterflyFinish());
		}
		else if (butterfly_count == 3)
		{
			for (int a = 0; a < butterfly.bg3s.Count; a++)
				butterfly.bg3s[a].gameObject.SetActive(false);
			StartCoroutine(IBg3_ButterflyFinish());
		}

		butterfly_count++;
	}

	IEnumerator IBg5_ButterflyFinish()
	{
		yield return CoroutineCommon.Wait(0.5f);

		yield return TextWindowEventShow("st6", "蝶々飛んでる");

		// Reveals bg4 and unlocks the toolbar that IFadeEnd locked.
		butterfly.bg4.gameObject.SetActive(true);
		EventLock(UI.ToolBarType.All, false);

		GetToolBar.Bottombar.GetBg05Close.IsActive = true;
	}

	IEnumerator IBg4_ButterflyFinish()
	{
		yield return CoroutineCommon.Wait(0.5f);

		yield return TextWindowEventShow("st6", "蝶々道具１");

		for (int a = 0; a < butterfly.bg1s.Count; a++)
			butterfly.bg1s[a].gameObject.SetActive(true);
		EventLock(false, true);
	}

	IEnumerator IBg1_ButterflyFinish()
	{
		AllBgUpClose();
		EventLock(true, true);

		yield return CoroutineCommon.Wait(0.5f);

		yield return TextWindowEventShow("st6", "蝶々道具２");

		for (int a = 0; a < butterfly.bg3s.Count; a++)
			butterfly.bg3s[a].gameObject.SetActive(true);
		EventLock(false, true);
	}

	IEnumerator IBg3_ButterflyFinish()
	{
		AllBgUpClose();
		EventLock(true, true);

		yield return CoroutineCommon.Wait(0.5f);

		yield return TextWindowEventShow("st6", "蝶々道具３");

		// Activating zoukibayashi opens the path whose stagebehavior events lead to IClear.
		zoukibayashi.IsActive = true;

		EventLock(false, true);
	}

	void ZoukibayashiMoveEvent(bool isshow)
	{
		StartCoroutine(IZoukibayashiEvent());
	}

	IEnumerator IZoukibayashiEvent()
	{
		yield return CoroutineCommon.Wait(0.5f);

		yield return TextWindowEventShow("st6", "雑木林");

		EventLock(UI.ToolBarType.All, true);

		yield return IClear();
	}
	#endregion
}
