/*
 * Plays a conversation from a TextDataAsset chosen by level and call tags. Each line sets the
 * speaker image and name plate, types its text one character at a time, then waits for a tap.
 * OnShow, OnEventShow and OnGameOutShow stop whatever runs in nowmethod and start one of three
 * coroutines. These differ in toolbar handling, send button display and whether the line end hooks
 * run before or after the tap. The coroutines and OnSend share sendspeed, IsSend and IsWait: a tap
 * skips typing while sendspeed is positive and otherwise clears IsWait to advance.
 */
namespace UI
{
	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using EscapeSystem;

	public class UITextWindow : MonoBehaviour, IUIObject
	{
		[SerializeField] private GameObject body;
		[SerializeField] private UITextWindowNamePlate nameplate;
		[SerializeField] private UITextWindowLabel windowlabel;
		[SerializeField] private TextDataAsset textasset;
		[SerializeField] private UITextWindowChara chara;
		[SerializeField] private Collider2D sendbutton;


		/// <summary>
		/// テキストウィンドウが待機中かどうか
		/// </summary>
		/// <value><c>true</c> if this instance is wait; otherwise, <c>false</c>.</value>
		public bool IsWait { get; private set; }


		/// <summary>
		/// 全体の表示状態
		/// </summary>
		/// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
		public bool IsActive
		{
			get{ return body.activeSelf; }
			set
			{
				// Hiding the whole window also hides every character image.
				body.SetActive(value);
				if(!value){
					chara.AllDisable();
				}
			}
		}

		/// <summary>
		/// テキストウィンドウの表示状態
		/// </summary>
		/// <value><c>true</c> if this instance is window; otherwise, <c>false</c>.</value>
		public bool IsWindow
		{
			get
			{
				// The inner window is taken lazily as the parent of the label's transform and is
				// cached.
				if(window == null){
					window = windowlabel.transform.parent.gameObject;
				}

				return window.activeSelf;
			}
			set
			{
				if(window == null){
					window = windowlabel.transform.parent.gameObject;
				}

				window.SetActive(value);
				// Closing the inner window clears both labels and all character images, so a
				// reopened window starts blank.
				if(!value){
					windowlabel.Label = string.Empty;
					nameplate.Label = string.Empty;
					chara.AllDisable();
				}
			}
		}

		/// <summary>
		/// ウィンドウ内が押された時に送るボタンの表示状態
		/// </summary>
		/// <value><c>true</c> if this instance is send button; otherwise, <c>false</c>.</value>
		public bool IsSendButton
		{
			get{ return sendbutton.gameObject.activeSelf; }
			set{ sendbutton.gameObject.SetActive(value); }
		}

		/// <summary>
		/// ウィンドウ内が押された時に送るボタンのクリックの可不可
		/// </summary>
		/// <value><c>true</c> if this instance is send button coll; otherwise, <c>false</c>.</value>
		public bool IsSendButtonColl
		{
			// IsSendButton shows or hides the button object, while this property only enables its
			// collider, so the button can be visible yet not accept taps.
			get{ return sendbutton.enabled; }
			set{ sendbutton.enabled = value; }
		}

		/// <summary>
		/// 送るかどうか
		/// </summary>
		/// <value><c>true</c> if this instance is send; otherwise, <c>false</c>.</value>
		public bool IsSend { get; private set; }

		/// <summary>
		/// 強制的にvisibleしないようにする
		/// </summary>
		/// <value><c>true</c> if this instance is lock; otherwise, <c>false</c>.</value>
		public bool IsLock { get; set; }
		public bool IsSendShow { get; set; }

		public TextDataAsset GetData { get { return textasset; } }

		/// <summary>
		/// Set to the number of lines when a conversation starts, and lowered by OnSend each time a
		/// line is advanced.
		/// </summary>
		public int IsTalkCount { get; private set; }

		/// <summary>
		/// TextWindowの設定を書き換える部分
		/// </summary>
		public TextWindowSetting OnTextWindowSetting;
		private BaseGameManager manager;

		private GameObject window;
		private float sendspeed;

		/// <summary>
		/// The enumerator currently running as a coroutine; the private StopCoroutine stops it
		/// through this reference, so every start path stores it here first.
		/// </summary>
		private IEnumerator nowmethod;
		/// <summary>
		/// The last requested tag pair; a show call with the same pair returns null without
		/// starting anything.
		/// </summary>
		private string cache_leveltag;
		private string cache_calltag;

		/// <summary>
		/// Set by OnNonSend to cancel exactly the next OnSend.
		/// </summary>
		private bool dragover;

		/// <summary>
		/// 上画面でUIが表示されている時もテキストウィンドウを表示するかどうか
		/// </summary>
		/// <value>true or false</value>
		public bool IsBgUpCloseButton
		{
			get{ return manager.GetUIManager.ToolBar.Bottombar.BgUpClose.IsActive; }
		}


		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(BaseGameManager manager)
		{
			// A null manager keeps the previous one, so Init can run again without one.
			if(manager != null){
				this.manager = manager;
			}

			// An open window is stopped and hidden so that a re-initialised window holds no
			// running conversation.
			if(IsActive){
				StopCoroutine();

				IsActive = false;
			}

			windowlabel.Label = string.Empty;
			nameplate.Label = string.Empty;

			// The default per-line setup; other code may assign a different handler to this public
			// field.
			OnTextWindowSetting = TextWindowSetting;
		}

		/// <summary>
		/// function send text at 2 arguments
		/// </summary>
		/// <returns>Coroutineの使用が可能</returns>
		public Coroutine OnShow(string leveltag, string calltag)
		{
			if(cache_leveltag == leveltag && cache_calltag == calltag) return null;
			cache_leveltag = leveltag;
			cache_calltag = calltag;

			// Stopping first always leaves nowmethod null, so the new coroutine replaces any
			// running one.
			StopCoroutine();

			if(nowmethod == null){
				nowmethod = ISendText(
								false, 
								leveltag, 
								calltag, 
								true, 
								-1f);
			}
			return StartCoroutine(nowmethod);
		}

		/// <summary>
		/// function send text at 3 arguments
		/// </summary>
		/// <returns>Coroutineの使用が可能</returns>
		public Coroutine OnShow(string leveltag, string calltag, bool issendbutton)
		{
			if(cache_leveltag == leveltag && cache_calltag == calltag) return null;
			cache_leveltag = leveltag;
			cache_calltag = calltag;

			StopCoroutine();

			// issendbutton only controls whether the button is shown after each line is typed; the
			// collider is enabled either way.
			if(nowmethod == null){
				nowmethod = ISendText(
								false, 
								leveltag, 
								calltag, 
								issendbutton, 
								-1f);
			}
			return StartCoroutine(nowmethod);
		}

		/// <summary>
		/// function send text at 3 arguments
		/// </summary>
		/// <returns>Coroutineの使用が可能</returns>
		public Coroutine OnShow(string leveltag, string calltag, float waittime)
		{
			if(cache_leveltag == leveltag && cache_calltag == calltag) return null;
			cache_leveltag = leveltag;
			cache_calltag = calltag;

			StopCoroutine();

			if(nowmethod == null){
				// waittime adds that many seconds after each line, before its end hooks run; the
				// -1 passed by the other overloads means no extra wait.
				nowmethod = ISendText(	
								false, 
								leveltag, 
								calltag, 
								true, 
								waittime);
			}
			return StartCoroutine(nowmethod);
		}

		public Coroutine OnShow(bool isauto, string leveltag, string calltag)
		{
			if(cache_leveltag == leveltag && cache_calltag == calltag) return null;
			cache_leveltag = leveltag;
			cache_calltag = calltag;

			StopCoroutine();

			if(nowmethod == null){
				// With isauto true, lines play without waiting for taps and the window stays open
				// at the end.
				nowmethod = ISendText(
								isauto, 
								leveltag, 
								calltag, 
								true, 
								-1f);
			}
			return StartCoroutine(nowmethod);
		}

		/// <summary>
		/// ゲームが終了したタイミングで行うテキスト
		/// </summary>
		public Coroutine OnGameOutShow(string leveltag, string calltag)
		{
			if(cache_leveltag == leveltag && cache_calltag == calltag) return null;
			cache_leveltag = leveltag;
			cache_calltag = calltag;

			StopCoroutine();

			if(nowmethod == null){
				// IGameOutSendText never hides or re-shows the bottom toolbar itself.
				nowmethod = IGameOutSendText(leveltag, calltag);
			}
			return StartCoroutine(nowmethod);
		}




		/// <summary>
		/// 現在実行しているコルーチンを止める
		/// </summary>
		private void StopCoroutine()
		{
			// The window is hidden only when a conversation was running; the send state is always
			// reset and the bottom toolbar shown again.
			if(nowmethod != null){
				StopCoroutine(nowmethod);
				nowmethod = null;

				IsActive = false;
			}

			IsSendButtonColl = false;
			IsSendButton = false;
			IsSend = false;
			if(manager != null){
				manager.GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, true);
			}
		}



		/// <summary>
		/// テキストウィンドウを表示し、会話を送る
		/// </summary>
		private IEnumerator ISendText(
								bool isauto, 
								string leveltag,
								string calltag,
								bool issendbutton, 
								float waittime)
		{
			// This first part runs inside StartCoroutine, so the cache is already empty when
			// OnShow returns and the same tags can be requested again at once.
			cache_leveltag = string.Empty;
			cache_calltag = string.Empty;
			windowlabel.Label = string.Empty;
			nameplate.Label = string.Empty;
			var textdatas = textasset.GetTextData(leveltag, calltag);

			// Missing data ends the coroutine before the window is shown, and nowmethod keeps the
			// finished enumerator.
			if(textdatas == null){
				Debug.LogWarning("テキストデータがありません！！\n[" + leveltag + "]の[" + calltag + "]");
				yield break;
			}

			IsTalkCount = textdatas.dataobjs.Count;

			if(!IsActive){
				IsActive = true;
			}
			// The toolbar is hidden only when the upper screen is down and the BgUpClose button is
			// inactive.
			if(!manager.GetUpScreen.IsUp && !IsBgUpCloseButton){
				manager.GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, false);
			}
			

			// Each hook pair runs its action first, then waits for its coroutine to finish.
			if(textdatas.start.action != null){
				textdatas.start.action();
			}
			if(textdatas.start.ienumerator != null){
				yield return StartCoroutine(textdatas.start.ienumerator);
			}


			int count = 0;
			while(count < textdatas.dataobjs.Count){
				var textdata = textdatas.dataobjs[count];


				// Sets the character image, the name plate and this line's sendspeed, which
				// decides between typing the line and showing it at once.
				if(OnTextWindowSetting != null){
					OnTextWindowSetting(textdata);
				}


				if(textdata.start.action != null){
					textdata.start.action();
				}
				if(textdata.start.ienumerator != null){
					yield return StartCoroutine(textdata.start.ienumerator);
				}


				if(sendspeed > 0f){
					if(!manager.GetUpScreen.IsUp && !isauto){
						IsSendButton = true;
					}
					// In auto mode the previous line is still shown, so the label is cleared first.
					windowlabel.Label = string.Empty;

					int strcount = 0;
					// Typing appends one character every sendspeed seconds, e.g. a 10-character
					// line at 0.05 takes about 0.5 s; a tap sets IsSend and the rest of the line
					// appears at once.
					while(strcount < textdata.text.Length){
						var charstr = textdata.text[strcount].ToString();
						windowlabel.Label = PublicMethod.StringBuild(
														windowlabel.Label, 
														charstr);
						yield return new WaitForSeconds(sendspeed);

						if(IsSend){
							IsSend = false;

							//早送りで文章を全て表示させる
							windowlabel.Label = textdata.text;
							break;
						}
						strcount++;
					}
				}else{
					windowlabel.Label = textdata.text;
				}

				IsWait = true;
				// Resetting sendspeed makes the next OnSend advance the line instead of skipping
				// typing.
				sendspeed = -1f;

				// OnSend disables the collider when it skips typing; the collider is re-enabled
				// only after this frame, and only when the upper screen is down and the mode is
				// not auto.
				yield return null;

				if(!manager.GetUpScreen.IsUp && !IsBgUpCloseButton && !isauto){
					IsSendButtonColl = true;
				}

				if(issendbutton && !manager.GetUpScreen.IsUp && !IsBgUpCloseButton && !isauto){
					IsSendButton = true;
				}
				

				if(waittime > 0f){
					yield return new WaitForSeconds(waittime);
				}

				if(textdata.end.action != null){
					textdata.end.action();
				}
				if(textdata.end.ienumerator != null){
					yield return StartCoroutine(textdata.end.ienumerator);
				}

				// Outside auto mode, the line stays until OnSend or OnWaitEnd clears IsWait; in
				// auto mode the text stays for the next line to clear.
				if(!isauto){
					yield return new WaitWhile(() => {
						return IsWait;
					});

					windowlabel.Label = string.Empty;
				}

				count++;
			}

			// IsLock keeps the bottom toolbar hidden after this conversation and is cleared here,
			// so it applies to one conversation only.
			if(!IsLock){
				manager.GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, true);
			}
			IsLock = false;

			// In auto mode the end hooks are skipped, the cache stays empty and the window stays
			// open with the last line.
			if(!isauto){
				if(textdatas.end.action != null){
					textdatas.end.action();
				}
				if(textdatas.end.ienumerator != null){
					yield return StartCoroutine(textdatas.end.ienumerator);
				}

				cache_leveltag = string.Empty;
				cache_calltag = string.Empty;
				IsActive = false;
			}
		}



		public Coroutine OnEventShow(string leveltag, string calltag)
		{
			if(cache_leveltag == leveltag && cache_calltag == calltag) return null;
			cache_leveltag = leveltag;
			cache_calltag = calltag;

			StopCoroutine();

			if(nowmethod == null){
				nowmethod = IEventSendText(leveltag, calltag);
			}
			return StartCoroutine(nowmethod);
		}

		/// <summary>
		/// Event variant: it hides the toolbar whenever a manager exists, and it runs each line's
		/// end hooks before waiting for the tap.
		/// </summary>
		private IEnumerator IEventSendText(string leveltag, string calltag)
		{
			cache_leveltag = string.Empty;
			cache_calltag = string.Empty;
			windowlabel.Label = string.Empty;
			nameplate.Label = string.Empty;
			var textdatas = textasset.GetTextData(leveltag, calltag);

			if(textdatas == null){
				Debug.LogWarning("テキストデータがありません！！\n[" + leveltag + "]の[" + calltag + "]");
				yield break;
			}

			IsTalkCount = textdatas.dataobjs.Count;

			if(!IsActive){
				IsActive = true;
			}
			if(manager != null){
				manager.GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, false);
			}

			
			if(textdatas.start.action != null){
				textdatas.start.action();
			}
			if(textdatas.start.ienumerator != null){
				yield return StartCoroutine(textdatas.start.ienumerator);
			}


			int count = 0;
			while(count < textdatas.dataobjs.Count){
				var textdata = textdatas.dataobjs[count];

				if(OnTextWindowSetting != null){
					OnTextWindowSetting(textdata);
				}


				if(textdata.start.action != null){
					textdata.start.action();
				}
				if(textdata.start.ienumerator != null){
					yield return StartCoroutine(textdata.start.ienumerator);
				}


				if(sendspeed > 0f){
					if(manager != null && !manager.GetUpScreen.IsUp){
						IsSendButton = true;
					}

					int strcount = 0;
					while(strcount < textdata.text.Length){
						var charstr = textdata.text[strcount].ToString();
						windowlabel.Label = PublicMethod.StringBuild(
														windowlabel.Label,
														charstr);
						yield return new WaitForSeconds(sendspeed);

						if(IsSend){
							IsSend = false;

							//早送りで文章を全て表示させる
							windowlabel.Label = textdata.text;
							break;
						}
						strcount++;
					}
				}else{
					windowlabel.Label = textdata.text;
				}

				IsWait = true;
				sendspeed = -1f;

				yield return null;

				// Unlike ISendText, the send button and its collider are enabled after every line,
				// whatever the state of the upper screen.
				IsSendButtonColl = true;
				IsSendButton = true;

				if(textdata.end.action != null){
					textdata.end.action();
				}
				if(textdata.end.ienumerator != null){
					yield return StartCoroutine(textdata.end.ienumerator);
				}

				yield return new WaitWhile(() => {
					return IsWait;
				});

				windowlabel.Label = string.Empty;

				count++;
			}

			if(!IsLock && manager != null){
				manager.GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, true);
			}
			IsLock = false;

			if(textdatas.end.action != null){
				textdatas.end.action();
			}
			if(textdatas.end.ienumerator != null){
				yield return StartCoroutine(textdatas.end.ienumerator);
			}

			cache_leveltag = string.Empty;
			cache_calltag = string.Empty;
			IsActive = false;
		}



		/// <summary>
		/// Game-out variant: it makes no toolbar changes of its own and reopens the inner window at
		/// the start of each line.
		/// </summary>
		private IEnumerator IGameOutSendText(string leveltag, string calltag)
		{
			cache_leveltag = string.Empty;
			cache_calltag = string.Empty;
			windowlabel.Label = string.Empty;
			nameplate.Label = string.Empty;
			var textdatas = textasset.GetTextData(leveltag, calltag);
			if(textdatas == null){
				Debug.LogWarning("テキストデータがありません！！\n[" + leveltag + "]の[" + calltag + "]");
				yield break;
			}
			IsTalkCount = textdatas.dataobjs.Count;

			if(!IsActive){
				IsActive = true;
			}

			
			if(textdatas.start.action != null){
				textdatas.start.action();
			}
			if(textdatas.start.ienumerator != null){
				yield return StartCoroutine(textdatas.start.ienumerator);
			}


			int count = 0;
			while(count < textdatas.dataobjs.Count){
				// The inner window is reopened at each line, so a line that follows a closed
				// window still appears.
				if(!IsWindow){
					IsWindow = true;
				}

				var textdata = textdatas.dataobjs[count];

				if(OnTextWindowSetting != null){
					OnTextWindowSetting(textdata);
				}


				if(textdata.start.action != null){
					textdata.start.action();
				}
				if(textdata.start.ienumerator != null){
					yield return StartCoroutine(textdata.start.ienumerator);
				}


				if(sendspeed > 0f){
					IsSendButton = true;

					int strcount = 0;
					while(strcount < textdata.text.Length){
						var charstr = textdata.text[strcount].ToString();
						windowlabel.Label = PublicMethod.StringBuild(
														windowlabel.Label, 
														charstr);
						yield return new WaitForSeconds(sendspeed);

						if(IsSend){
							IsSend = false;

							//早送りで文章を全て表示させる
							windowlabel.Label = textdata.text;
							break;
						}
						strcount++;
					}
				}else{
					windowlabel.Label = textdata.text;
				}

				IsWait = true;
				sendspeed = -1f;

				yield return null;

				IsSendButtonColl = true;
				IsSendButton = true;

				// Here the tap comes before the line's end hooks, the reverse of the other two
				// variants.
				yield return new WaitWhile(() => {
					return IsWait;
				});

				if(textdata.end.action != null){
					textdata.end.action();
				}
				if(textdata.end.ienumerator != null){
					yield return StartCoroutine(textdata.end.ienumerator);
				}

				if(IsActive && IsWindow){
				}
				windowlabel.Label = string.Empty;

				count++;
			}

			IsLock = false;

			if(textdatas.end.action != null){
				textdatas.end.action();
			}
			if(textdatas.end.ienumerator != null){
				yield return StartCoroutine(textdatas.end.ienumerator);
			}

			cache_leveltag = string.Empty;
			cache_calltag = string.Empty;
			IsActive = false;
		}



		public void OnSend()
		{
			// A pending flag from OnNonSend cancels this one send and then clears itself.
			if(dragover){
				dragover = false;
				return;
			}

			AudioController.Play("btn_move");

			// While a line is typing, the tap only requests a skip; otherwise it advances the line
			// by clearing IsWait.
			if(sendspeed > 0f){
				IsSendButtonColl = false;
				IsSend = true;
			}else{
				IsTalkCount--;

				IsWait = false;
				IsSendButton = false;
			}
		}

		public void OnWaitEnd()
		{
			// Lets other code end the wait for a line without a tap, a sound or a change to
			// IsTalkCount.
			IsWait = false;
		}

		public void OnNonSend()
		{
			dragover = true;
		}

		public void OnClose()
		{
			AudioController.Play("btn_move");
			cache_leveltag = string.Empty;
			cache_calltag = string.Empty;
			windowlabel.Label = string.Empty;
			nameplate.Label = string.Empty;

			// The private StopCoroutine also resets the send button and shows the bottom toolbar
			// again.
			StopCoroutine();
			IsActive = false;
		}

		public void OnGameOutClose()
		{
			AudioController.Play("btn_move");
			cache_leveltag = string.Empty;
			cache_calltag = string.Empty;
			windowlabel.Label = string.Empty;
			nameplate.Label = string.Empty;

			StopCoroutine();
			IsActive = false;
		}

		public void HideTextwindow()
		{
			// Hides the window without stopping nowmethod, so a running conversation keeps
			// running.
			windowlabel.Label = string.Empty;
			nameplate.Label = string.Empty;
			IsActive = false;
		}



		/// <summary>
		/// テキストウィンドウの表示に関する各種設定
		/// </summary>
		/// <param name="dataobj">Dataobj.</param>
		private void TextWindowSetting(TextDataAsset.DataObj dataobj)
		{
			// With no character tag, every character is hidden; otherwise the character at this
			// line's point is shown.
			if(string.IsNullOrEmpty(dataobj.charatag)){
				chara.AllDisable();
			}else{
				chara.Show(textasset, dataobj);
			}

			if(string.IsNullOrEmpty(dataobj.charaname)){
				nameplate.IsActive = false;
			}else{
				nameplate.IsActive = true;
				nameplate.Label = dataobj.charaname;
			}

			// A zero or negative speed is set to -1, which makes the line appear at once.
			if(dataobj.sendspeed > 0f){
				sendspeed = dataobj.sendspeed;
			}else{
				sendspeed = -1f;
			}
		}
	}
}
