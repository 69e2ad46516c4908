/*
 * Runs the woods stage in three parts. First, arrow buttons walk through woods scenes picked at
 * random, and entering the six-step zouki_answer sequence replaces the woods with a hole. Six
 * entries without a match reset the walk and move the player to 神社/休憩所. Next, digging with スコップ
 * reveals holes until the treasure box appears; the box's up screen plays a story event on its
 * first close and resets its lid and five contents on later closes. After takarabako_get, the
 * fairy opens a word input, and a correct word saves the clear and fades into the Result scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;
using GameExtention;

public class Stage07 : BaseGameManager
{
	[Serializable]
	public class Item
	{
		public BgObjEvent takarabako;
	}

	[SerializeField]
	Item item;
	[SerializeField] List<BgObjEvent> zoukis;
	[SerializeField] GameObject zouki_button;
	[SerializeField] List<BgObjEvent> holes;
	[SerializeField] BgObjEvent zoukibayashi;
	[SerializeField] TweenAlpha bg4_sakura;
	[SerializeField] SpriteRenderer bg5_sakura;

	/// <summary>
	/// Equals the number of entries in zouki_indexs minus one, and is used to look up the next
	/// expected index. Both values are reset together on failure.
	/// </summary>
	int zouki_count;
	List<int> zouki_indexs;
	List<int> zouki_answer;
	int hole_count;
	List<IObjEvent> takarabakos;
	List<TweenObj> takaras;

	UISakuraInput sakurainput;
	StageBehavior stagebehavior;

	public Stage07()
	{
		zouki_indexs = new List<int>();

		// The expected order of arrow indexes. Its length, six, is also the number of entries
		// allowed before the walk fails.
		zouki_answer = new List<int>()
		{
			0,
			2,
			0,
			1,
			1,
			2
		};

		takarabakos = new List<IObjEvent>();
		takaras = new List<TweenObj>();
	}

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
		BgMove("雑木林", "雑木林");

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

		//ボタン非表示
		zouki_button.SetActive(false);

		//宝箱アップ時のアイテム
		UpObj up_takarabako = GetUpScreen.GetUpObj("宝箱");
		up_takarabako.AddCloseEvent(UpTakarabakoCloseEvent);
		// takarabakos[0] is the closed lid and takarabakos[1] the open lid; OnTakarabakoOpen and
		// TakarabakoClose toggle them.
		takarabakos.Add(up_takarabako.GetUpObjEvent("蓋閉"));
		takarabakos.Add(up_takarabako.GetUpObjEvent("蓋開"));

		//宝箱の中身
		takaras.Add(new TweenObj(up_takarabako.GetUpObjEvent("01")));
		takaras.Add(new TweenObj(up_takarabako.GetUpObjEvent("02")));
		takaras.Add(new TweenObj(up_takarabako.GetUpObjEvent("03")));
		takaras.Add(new TweenObj(up_takarabako.GetUpObjEvent("04")));
		takaras.Add(new TweenObj(up_takarabako.GetUpObjEvent("05")));

		for (int a = 0; a < takaras.Count; a++)
			takaras[a].Init();

		//合言葉の入力フォーム
		sakurainput = GetUIManager.GetComponentInChildren<UISakuraInput>(true);
		sakurainput.OnInputCheck += (string value) => { AikotobaCheck(value); };
	}

	protected override IEnumerator IFadeEnd()
	{
		EventLock(UI.ToolBarType.All, true);

		yield return base.IFadeEnd();

		//台詞を創建し始める前に、初回限定で表示する台詞をテキストを出力
		yield return TextWindowEventShow(SceneMerge.GetActiveSceneID("st"), "冒頭雑木林");

		EventLock(UI.ToolBarType.All, false);

		//ボタン表示
		zouki_button.SetActive(true);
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
		//宝箱を持っている場合は、合言葉の入力フォームを表示する。
		if (!Session.GetBool("takarabako_get"))
		{
			TextWindowShow("st7", "少女");
		}
		else
		{
			GetToolBar.Bottombar.GetBg05Close.IsActive = false;
			sakurainput.Show();
		}
	}
	#endregion

	#region 雑木林に関するメソッド
	/// <summary>
	/// 座標移動。順番が関係しているため、その通りに進める
	/// </summary>
	public void OnZoukiArrow(int index)
	{
		//ボタンが押された時に、効果音を再生
		AudioController.Play("gasa");

		//次のボタンが表示されるまで、ボタンを非表示
		zouki_button.SetActive(false);
		StartCoroutine(IZoukiMove(index));
	}

	/// <summary>
	/// 描写処理
	/// </summary>
	IEnumerator IZoukiMove(int index)
	{
		EventLock(true);

		zouki_indexs.Add(index);

		//次の場面はランダム
		int nextindex = UnityEngine.Random.Range(0, zoukis.Count);

		//入力が正解とすべて一致しているか
		bool isanswer = MyExtention.ListEqual(zouki_indexs, zouki_answer);


		//前回入れた配列と相違がないか、確認するためのフラグ
		bool iscon = true;



		// When every entry so far matches the start of zouki_answer, the next scene is forced to
		// the next expected index. Example: after pressing 0, zouki_count is 0, so nextindex
		// becomes zouki_answer[1] = 2. After pressing 0 then 1, the check fails on the second
		// entry and the scene stays random.
		if (!isanswer)
		{
			//上半分が正解しているかどうかの確認
			for (int a = 0; a < zouki_indexs.Count && a < zouki_answer.Count; a++)
				iscon &= zouki_indexs[a] == zouki_answer[a];

			//今の配列が1~2,1~3など、配列上半分が正解しており、尚且つすべての一致を見ていないなら、
			//正解の配列を、次の配列を生成する。
			if (iscon)
			{
				nextindex = zouki_answer[zouki_count + 1];
			}

			zouki_count++;
		}

		// The scene swap happens inside the fade callback, so it is hidden by the transition.
		yield return CameraFade.Trans(0.5f, 0f, () =>
		{
			//正解ではないなら、次の雑木林を表示する
			if (!isanswer)
			{
				for (int a = 0; a < zoukis.Count; a++)
					zoukis[a].IsActive = a == nextindex;
			}
			//正解なら
			else
			{
				zouki_button.SetActive(false);

				//雑木林を一度非表示にする
				for (int a = 0; a < zoukis.Count; a++)
					zoukis[a].IsActive = false;

				//代わりに、穴を表示する。
				holes[0].IsActive = true;
			}
		});

		yield return null;

		//正解ではない時
		if (!isanswer)
		{
			//最後まで進んだら、失敗
			if (zouki_indexs.Count == zouki_answer.Count)
			{
				zouki_count = 0;
				zouki_indexs.Clear();

				yield return TextWindowEventShow("st7", "雑木林失敗1");

				EventLock(true, true);
				yield return CameraFade.Trans(0.5f, 0f, () =>
				{
					for (int a = 0; a < zoukis.Count; a++)
						zoukis[a].IsActive = a == 0;

					BgMove("神社", "休憩所");

					EventLock(true, true);
				});

				yield return TextWindowEventShow("st7", "雑木林失敗2");

				EventLock(false, true);
				EventLock(false);
			}
			else
			{
				yield return null;
				EventLock(false, true);
				EventLock(false);
			}

			zouki_button.SetActive(true);
		}
		else
		{
			// On success the button stays hidden, because the hole now takes its place.
			yield return TextWindowEventShow("st7", "雑木林成功");
			EventLock(false);
		}
	}
	#endregion

	#region スコップに関するメソッド
	/// <summary>
	/// 穴をクリックした時
	/// </summary>
	public void OnHole()
	{
		//スコップを持っていないなら無視
		if (!Session.GetBool("スコップ"))
			return;

		// Digging is blocked until the 1.5-second callback re-enables it, and for good after the
		// last hole.
		holes[0].IsColl = false;
		AudioController.Play("zaku");

		// Example with four holes: the digs reveal holes[1], holes[2] and holes[3]. On the third
		// dig hole_count is 3, which equals Count-1, so スコップ is consumed and the box is shown.
		hole_count++;

		//次の穴を表示
		holes[hole_count].IsActive = true;

		//最後の穴まで行った場合、宝箱を表示
		if (hole_count == holes.Count - 1)
		{
			GetItem.ItemUsed(new string[] { "スコップ" });
			GetUpScreen.RemoveUpObj(new string[] { "スコップ" });

			item.takarabako.IsActive = true;
			holes[0].IsColl = false;
		}
		//穴を掘るたびに、穴を増やし、1.5秒後に、穴を掘れる状態に戻す
		else
		{
			CoroutineCommon.Wait(1.5f, () => 
			{
				holes[0].IsColl = true;
			});
		}
	}

	/// <summary>
	/// 宝箱を取った時
	/// </summary>
	public void OnGetTakarabako()
	{
		// Setting takarabako_get switches OnFairyGirl over to the input form.
		Session.SetBool("takarabako_get", true);

		//宝箱を消して、宝箱をアップ表示する
		item.takarabako.IsActive = false;
		GetItem.ItemGet("item(takara_cover)", "宝箱", true);
		GetUpScreen.Show("宝箱");
	}

	void UpTakarabakoCloseEvent()
	{
		//開けるためのイベントセリフ
		if (!Session.GetBool("takarabako_serif"))
		{
			Session.SetBool("takarabako_serif", true);
			StartCoroutine(IGetTakarabakoEvent());
		}
		else
		{
			TakarabakoClose();
		}
	}

	IEnumerator IGetTakarabakoEvent()
	{
		zoukibayashi.IsActive = false;
		EventLock(UI.ToolBarType.All, true);
		GetUpScreen.AllClose(false);
		EventLock(true);
		yield return TextWindowEventShow("st7", "宝箱ゲット");
		EventLock(true);
		yield return CoroutineCommon.Wait(0.5f);
		yield return GetSakuraText.IEventStart(null);
		yield return GetSakuraText.IFadeOut();
		yield return CoroutineCommon.Wait(0.5f);
		yield return TextWindowEventShow("st7", "イベント後");
		EventLock(true);
		yield return CameraFade.Trans(1f,1f, () => 
		{
			BgMove("神社", "休憩所");
			EventLock(UI.ToolBarType.All, false);
			EventLock(true);
		});
		yield return null;
		EventLock(false);
	}

	/// <summary>
	/// 宝箱を開ける
	/// </summary>
	public void OnTakarabakoOpen()
	{
		// The box cannot be opened until the first-close event has set takarabako_serif.
		if (!Session.GetBool("takarabako_serif"))
			return;

		AudioController.Play("paka");

		takarabakos[0].IsActive = false;
		takarabakos[1].IsActive = true;
	}

	public void OnTakaramono01() { OnTakaramono(0); }

	public void OnTakaramono02() { OnTakaramono(1); }

	public void OnTakaramono03() { OnTakaramono(2); }

	public void OnTakaramono04() { OnTakaramono(3); }

	public void OnTakaramono05() { OnTakaramono(4); }


	/// <summary>
	/// 箱から物が飛び出す
	/// </summary>
	void OnTakaramono(int index)
	{
		// IsColl is cleared before the tween plays, and TakarabakoClose sets it back.
		takaras[index].IsColl = false;
		takaras[index].Play(TweenObjExtention.TweenerType.Position | 
			TweenObjExtention.TweenerType.Alpha, true);
	}

	void TakarabakoClose()
	{
		takarabakos[0].IsActive = true;
		takarabakos[1].IsActive = false;

		for (int a = 0; a < takaras.Count; a++)
		{
			// Returns every item's position and alpha tweens to their reset state so they can be
			// played again.
			takaras[a].Reset(TweenObjExtention.TweenerType.Position | 
				TweenObjExtention.TweenerType.Alpha);

			takaras[a].IsColl = true;
		}
	}
	#endregion

	//クリア演出
	#region UISakuraの入力フォーム

	/// <summary>
	/// 入力された単語が正解かどうかを確認
	/// </summary>
	void AikotobaCheck(string value)
	{
		//入力フォームを消す
		sakurainput.OnClose();

		//入力された言葉が、表記揺れを考慮しても相違がないなら
		if (MyExtention.MultipleConsistent(value, new string[] { "えいえん", "エイエン", "永遠" }))
		{
			StartCoroutine(IAikotobaSuccess());
		}
		else
		{
			TextWindowShow("st7", "入力失敗");
			// Restores the close button that OnFairyGirl hid when it opened the form.
			GetToolBar.Bottombar.GetBg05Close.IsActive = true;
		}
	}

	IEnumerator IAikotobaSuccess()
	{
		//正解の音楽
		AudioController.PlayMusic("bgm");

		//ステージ7のクリア情報をサーバーに送る
		var clearstage = new ActTransmission.PostData("clearstage", 7);

		// Runs as its own coroutine so the sequence below does not wait for it.
		StartCoroutine(ActTransmission.DataTransmission.LogToServer(new ActTransmission.PostData[] { clearstage }));

		//クリアしたステージ情報をプレイヤーのローカルデータに保存する
		PlayerPrefs.SetInt("stage7_clear", 1);

		EventLock(UI.ToolBarType.All, true);

		yield return CoroutineCommon.Wait(0.5f);

		yield return TextWindowShow("st7", "入力成功");

		EventLock(UI.ToolBarType.All, true);

		yield return CoroutineCommon.Wait(0.5f);

		//池⇒神社の階段の画像へフェードイン
		yield return CameraFade.Trans(2f, 1f, () =>
		{
			BgMove("神社", "桜池前");

			EventLock(UI.ToolBarType.All, true);
		});

		yield return CoroutineCommon.Wait(2.5f);

		//白にフェードアウト
		yield return CameraFade.Trans(3f, 1f, Color.white, () =>
		{
			//池の桜の透明度を1に変更
			bg4_sakura.value = 1f;
		});

		//桜が舞い散る画像を出現
		bg5_sakura.enabled = true;

		// Continues straight into the same coroutine that Bg4SakuraTweenFinish starts.
		yield return IBg4SakuraTweenFinish();
	}

	public void Bg4SakuraTweenFinish()
	{
		//桜が舞い散る画像を表示
		bg5_sakura.enabled = true;
		StartCoroutine(IBg4SakuraTweenFinish());
	}

	IEnumerator IBg4SakuraTweenFinish()
	{
		yield return CoroutineCommon.Wait(2f);

		//池の画像へ切り替え
		yield return CameraFade.Trans(2f, 0.5f, () =>
		{
			BgMove("池", "一本桜");

			EventLock(UI.ToolBarType.All, true);
		});

		yield return CoroutineCommon.Wait(0.5f);

		yield return TextWindowShow("st7", "桜開花");

		EventLock(UI.ToolBarType.All, true);

		yield return CoroutineCommon.Wait(0.5f);

		//バナー広告非表示
		if (Singleton<AdManager>.Instance != null)
		{
			Singleton<AdManager>.Instance.BannerHide(string.Empty);
		}

		//リザルトシーンへフェードインフェードアウト
		CameraFade.IsFadeLock = true;
		yield return CameraFade.Trans(3f, "Result", 1f);
	}
	#endregion
}
