/*
 * Coordinates one escape-game scene and the services around it. Start loads master and session
 * data, initializes ads and optional edit data, merges scenes, then runs IInit and IFadeEnd; only
 * after that does IsInit turn true and Update start forwarding input. IInit finds the child
 * components, wires each back to this singleton and to the UI Root of the merged "UI" scene, and
 * GameInit then hooks up-screen and toolbar callbacks and reads fade settings from PlayerPrefs.
 * Background close-ups are tracked through StageTag, IsBgUp and a stack of earlier tags, and the
 * EventLock overloads block colliders, toolbars and item taps together while events run.
 * Subclasses extend the virtual hooks and Save, which runs on destroy, pause and quit.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UI;
using EscapeSystem;
using EscapeSystem.ObjReference;

public class BaseGameManager : Singleton<BaseGameManager>
{
   /// <summary>
   /// Set only at the end of IFadeEnd, so Update ignores input for the whole startup sequence.
   /// </summary>
   public bool IsInit { get; private set; }
   public UIManager GetUIManager { get; private set; }
   public GameExtention.CameraController GetCameraCon { get; private set; }
   public InputEventTrigger GetInputEvent { get; private set; }
   public BgObjManager GetBgObj { get; private set; }
   public UpScreenManager GetUpScreen { get; private set; }
   public ItemManager GetItem { get; private set; }
   protected ObjReferenceGroup GetObjReference { get; private set; }
   public UIStageClear GetClear { get; private set; }
   public bool IsPause { get; private set; }
   public bool IsCleared { get; protected set; }
   protected EscapeDoor GetEscapeDoor { get; private set; }
   public UITextWindow GetTextWindow { get; private set; }
   public UIToolBar GetToolBar { get; private set; }
   public float bgheight { get; private set; }
   public UISakuraText GetSakuraText { get; private set; }
   //背景イベント
   public delegate void BgEvent(string bgtag);
   /// <summary>
   /// BgShow raises this with the tag being opened, and OnBgUpClose and BgUpClose raise the close
   /// event with the tag being left. Both delegates are cleared in OnDestroy.
   /// </summary>
   public BgEvent OnBgShowEvent;
   public BgEvent OnBgCloseEvent;
   //演出関連
   protected bool clearanima;
   /// <summary>
   /// A random value between the two numbers of the fadetime preference, chosen once in GameInit.
   /// </summary>
   protected float fadetime;
   /// <summary>
   /// Reset to false in GameInit and when the app resumes from a pause.
   /// </summary>
   private bool issave;

   /// <summary>
   /// Saves first, while the scene objects still exist. It then drops the delegate subscribers,
   /// deletes session data and forces a collection and an asset unload to free the scene's memory.
   /// </summary>
   void OnDestroy()
   {
      Save();
      OnBgShowEvent = null;
      OnBgCloseEvent = null;
      Session.AllDelete();
      System.GC.Collect();
      Resources.UnloadUnusedAssets();
   }
   //全体のゲーム初期化
   IEnumerator Start()
   {
      //マスタ、Session読み込み
      yield return LoadXmlUtility.ILoad();
      //初期化
      if (Singleton<AdInterstitial>.Instance != null) Singleton<AdInterstitial>.Instance.Init();
      // Each ad singleton may be absent, so every ad call in this class is guarded by a null
      // check. After init, both banner slots are shown.
      if (Singleton<AdManager>.Instance != null)
      {
         Singleton<AdManager>.Instance.Init();
         Singleton<AdManager>.Instance.BannerShow("上段バナー");
         Singleton<AdManager>.Instance.BannerShow("下段バナー");
      }
      //ABDataManagerが登録されていれば編集データを初期化
      if (Singleton<ABData.ABDataManager>.Instance != null)
         yield return Singleton<ABData.ABDataManager>.Instance.Init();
      //シーンマージ
      yield return SceneMerge.LoadScenes();
      //それぞれの初期化等の実行
      yield return StartCoroutine(IInit());
      //フェードイン終了
      yield return StartCoroutine(IFadeEnd());
      //背景移動
      GetUIManager.ToolBar.BottombarActiveSwitch();
   }
   //入力イベントのみ初期化より前に呼ばれるため
   protected virtual void Update()
   {
      //初期化が終わっていなければ
      if (!IsInit)  return;
      // Input is suppressed while a camera fade is active, so taps during transitions are dropped.
      if(!CameraFade.IsActive) GetInputEvent.InputUpdate();
   }
   //各ゲーム初期化
   protected virtual IEnumerator IInit()
   {
      //カメラ検索
      GetCameraCon = this.transform.GetComponentInChildren<GameExtention.CameraController>(true);
      // Passing true to GetComponentInChildren also finds inactive children. Each component is
      // initialized only when found, but later methods use GetUpScreen, GetBgObj, GetUIManager,
      // GetItem and GetTextWindow without checks, so those must exist.
      if (GetCameraCon != null) GetCameraCon.Init();
      //背景オブジェクト検索
      GetBgObj = this.transform.GetComponentInChildren<BgObjManager>(true);
      // The background coroutine runs to completion before the UI lookup continues.
      if (GetBgObj != null) yield return StartCoroutine(GetBgObj.Init());
      //アップ検索
      GetUpScreen = this.transform.GetComponentInChildren<UpScreenManager>(true);
      //UI検索
      var ui_scene = SceneMerge.GetScene("UI");
      // Looks for a root object named exactly "UI Root" in the scene named "UI". If there is none,
      // GetUIManager stays null and the toolbar wiring below is skipped.
      var uiobj = ui_scene.GetRootGameObjects().Where(obj => obj.name == "UI Root").FirstOrDefault();
      if (uiobj != null) GetUIManager = uiobj.GetComponent<UIManager>();
      if (GetUIManager != null)
      {
         GetUIManager.Init(Singleton<BaseGameManager>.Instance);
         // Hooks the toolbar's move callbacks so that arrow presses call back into this manager.
         GetUIManager.ToolBar.SetBgMoveDelegate(this.BgMovedEvent);
         GetUIManager.ToolBar.OnBgMove = OnBgMove;
         GetToolBar = GetUIManager.ToolBar;
         GetClear = GetUIManager.GetStageClear;
      }
      //アップ初期化
      if (GetUpScreen != null) GetUpScreen.Init(Singleton<BaseGameManager>.Instance);
      //入力イベント検索
      GetInputEvent = this.transform.GetComponentInChildren<InputEventTrigger>(true);
      if (GetInputEvent != null) GetInputEvent.Init(Singleton<BaseGameManager>.Instance);
      //アイテム検索
      GetItem = this.transform.GetComponentInChildren<ItemManager>(true);
      // ItemUpEvent becomes the item pickup callback; subclasses override it.
      if (GetItem != null) GetItem.Init(Singleton<BaseGameManager>.Instance, ItemUpEvent);
      //参照オブジェクト・脱出扉検索
      GetObjReference = this.transform.GetComponentInChildren<ObjReferenceGroup>(true);
      if (GetObjReference != null) GetObjReference.Init(Singleton<BaseGameManager>.Instance);
      GetEscapeDoor = this.transform.GetComponentInChildren<EscapeDoor>(true);
      // EscapeDoor.Init reads GetUIManager.GetStageClear, so the door must be initialized after
      // the UI block above.
      if (GetEscapeDoor != null) GetEscapeDoor.Init(Singleton<BaseGameManager>.Instance);
      //セーブデータをUIやオブジェクトに設定
      SaveDataToObj[] saveobj = this.transform.GetComponentsInChildren<SaveDataToObj>(true);
      // Stored data is applied only after every manager above has been initialized.
      for (int i = 0; i < saveobj.Length; i++) saveobj[i].DataSet();
      // Runs last because it dereferences the up screen, UI manager and background found above.
      GameInit();
      yield return null;
   }
   //ﾌｪｰﾄﾞｲﾝ終了時
   protected virtual IEnumerator IFadeEnd()
   {
      //常駐のロード画面を削除
      if (CameraFade.IsFadeLock)
      {
         // Releasing the lock lets the persistent loading overlay fade out. IsInit becomes true
         // only once CameraFade reports it is no longer active.
         CameraFade.IsFadeLock = false;
         yield return new WaitWhile(() => CameraFade.IsActive);
      }
      IsInit = true;
   }
   //OnApplicationPause
   protected virtual void OnApplicationPause(bool pauseStatus)
   {
      // The IsPause flag makes repeated pause notifications save only once. On resume, the
      // interstitial is shown only if a pause was recorded.
      if (pauseStatus)
      {
         if (!IsPause)
         {
            IsPause = true;
            Save();
         }
      }
      else
      {
         if (IsPause)
         {
            IsPause = false;
            issave = false;
            if (Singleton<AdInterstitial>.Instance != null) Singleton<AdInterstitial>.Instance.FullScreenAdShow();
         }
      }
   }
   void OnApplicationQuit()
   {
      Save();
   }
   //Game共通初期化
   private void GameInit()
   {
      issave = false;
      //アップ開いた時のイベント
      GetUpScreen.OnShow = UpShowEvent;
      GetUpScreen.OnAllClose = UpAllCloseEvent;
      //TextWindow
      GetTextWindow = GetUIManager.GetComponentInChildren<UITextWindow>();
      //上オブジェ格納
      upframe = GetBgObj.GetUpFrame;
      //UpToBgが押された時
      GetUIManager.ToolBar.SetBgUpCloseEvent(new EventDelegate.Callback(OnBgUpClose));
      //サクラテキスト取得
      GetSakuraText = GetUIManager.GetComponentInChildren<UISakuraText>();
      //演出関連設定
      clearanima = PlayerPrefs.GetString("clearanima", "off") == "on";
      // The preference has the form "min,max". With the default "2.8,3.0", fadetime is a random
      // float such as 2.93. A half that fails to parse becomes 0, and a string with no comma
      // throws when index 1 is read.
      string range = PlayerPrefs.GetString("fadetime", "2.8,3.0");
      float min = 0;
      float max = 0;
      float.TryParse(range.Split(',')[0], out min);
      float.TryParse(range.Split(',')[1], out max);
      fadetime = UnityEngine.Random.Range(min, max);
   }
   /// <summary>
   /// Becomes true on the first up-screen show and false on the all-close callback; repeated shows
   /// leave it set.
   /// </summary>
   private bool isup;
   protected virtual void UpShowEvent()
   {
      if (!isup)
      {
         isup = true;
      }
   }
   protected virtual void UpCloseEvent(string upobjtag)
   {
   }
   protected virtual void UpAllCloseEvent()
   {
      isup = false;
   }

   /// <summary>
   /// Assigned to ToolBar.OnBgMove in IInit. It plays the move sound, activates the event group for
   /// the new background id and refreshes the location label.
   /// </summary>
   protected void OnBgMove(int nowbgid)
   {
      AudioController.Play("btn_move");
      GetBgObj.EventGroupActive(nowbgid);
      GetUIManager.ToolBar.Topbar.BgNameLabel = GetBgObj.GetLocationName;
   }

   /// <summary>
   /// Locks events including the bottom bar, then runs a 0.25s out and 0.25s in transition. The
   /// background swap and a 180-degree turn of the fade texture happen in the transition's
   /// callback, and the rotation is reset before the unlock.
   /// </summary>
   private IEnumerator IBgMove(int nowbgid)
   {
      string sessiontag = "移動量_" + GetBgObj.GetStageTag(nowbgid);
      EventLock(true, true);
      //camerafadeは呼び出し元で止めているので方向を変えるだけ
      CameraFade.IsLoadingTextShow = false;
      CameraFade.SetFadeTexture(0);
      yield return CameraFade.Trans(0.25f, 0.25f, () =>
      {
         CameraFade.AddFadeTextureRote(Vector3.forward * 180);
         GetBgObj.EventGroupActive(nowbgid);
         GetUIManager.ToolBar.Topbar.BgNameLabel = GetBgObj.GetLocationName;
      });
      CameraFade.SetFadeTextureRote(Quaternion.identity);
      yield return null;
      EventLock(false, true);
   }
   //画面左端に適したときに呼ばれる
   public virtual void StageLeftMove(string bgtag)
   {
   }
   //画面右端に適したときに呼ばれる
   public virtual void StageRightMove(string bgtag)
   {
   }

   protected virtual void BgMovedEvent(string bgtag)
   {
      AudioController.Play("btn_move");
   }
   //アイテムが取得された時の継承メソッド
   protected virtual void ItemUpEvent(string itemuptag)
   {
   }
   //upを閉じる
   public virtual void UpScreenClose()
   {
      GetUpScreen.Close();
   }
   //オブジェクトのON状態を切り替える
   protected void ActiveChange(BgObjEvent defaultobj, BgObjEvent newobj)
   {
      defaultobj.IsActive = false;
      newobj.IsActive = true;
   }
   //EventDeleate
   //IEnumerator状態になり止まるので一回ユーザーの操作を受け付けるようにして状態遷移させる
   protected virtual void EscapeDoorOpen(bool isfirst = true)
   {
      GetUIManager.ToolBar.IsToolBarActive(ToolBarType.All, false);
      GetBgObj.IsCollLock = true;
      GetCameraCon.GetUpCamera.IsActive = false;
      StartCoroutine(IEscapeDoorOpen(isfirst));
   }
   /// <summary>
   /// A coroutine a subclass may set. When it is non-null, IEscapeDoorOpen runs it to completion
   /// before the door opens.
   /// </summary>
   protected IEnumerator escapedoor_event;
   private IEnumerator IEscapeDoorOpen(bool isfirst)
   {
      if (escapedoor_event != null)
         yield return StartCoroutine(escapedoor_event);
      // GetEscapeDoor is found and initialised in IInit.
      GetEscapeDoor.Open(isfirst);
   }
   //イベント時にイベントの進行を止めるメソッド
   //ツールバーをタップされないようにする
   public void EventLock(ToolBarType toolbar, bool islock)
   {
      //アップスクリーンが開かれていなければColliderを変更する
      if (!GetUpScreen.IsUp) GetBgObj.IsColl = islock;
      //アップスクリーンのColliderを変更
      GetUpScreen.IsCollLock = islock;
      //textwindow
      GetTextWindow.IsLock = islock;
      //ツールバーのActiveを変更
      GetUIManager.ToolBar.IsToolBarActive(toolbar, !islock);
      //アップを閉じるボタンも変更
      if (GetUpScreen.IsUp)
         GetUIManager.ToolBar.Bottombar.UpClose.IsActive = !islock;
      else
         if (IsBgUp)
         GetUIManager.ToolBar.Bottombar.BgUpClose.IsActive = !islock;
      //ツールバーのCollider変更
      GetUIManager.ToolBar.IsToolBarCollActive(toolbar, !islock);
      //アイテム
      GetItem.IsItemColl(!islock);
   }
   //背景
   public void EventLock(bool islock, bool isbottom)
   {
      //アップスクリーンが開かれていなければColliderを変更する
      if (!GetUpScreen.IsUp) GetBgObj.IsColl = islock;
      //アップスクリーンのColliderを変更
      GetUpScreen.IsCollLock = islock;
      //アップを閉じるボタンも変更
      if (isbottom)
      {
         // Only one close button is toggled: the up-screen close when an up screen is open,
         // otherwise the close-up button when IsBgUp is true.
         if (GetUpScreen.IsUp)
            GetUIManager.ToolBar.Bottombar.UpClose.IsActive = !islock;
         else
            if (IsBgUp)
            GetUIManager.ToolBar.Bottombar.BgUpClose.IsActive = !islock;
      }
      //ツールバーのActiveを変更
      if (!isbottom) //ForEvOpen
         GetUIManager.ToolBar.IsToolBarCollActive(ToolBarType.Bottom, !islock);
      else //ForEvL1_8
         GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, !islock);
      // The top toolbar collider is toggled in both modes. The bottom bar only loses its colliders
      // when isbottom is false, and is fully shown or hidden when isbottom is true.
      GetUIManager.ToolBar.IsToolBarCollActive(ToolBarType.Top, !islock);
      //アイテム
      GetItem.IsItemColl(!islock);
   }
   /// <summary>
   /// Uses the non-bottom mode, which leaves bottom bar visibility and close buttons untouched.
   /// </summary>
   public void EventLock(bool islock)
   {
      EventLock(islock, false);
   }
   /// <summary>
   /// Waits one frame before unlocking, so a caller yielding on this releases the lock on the next
   /// frame.
   /// </summary>
   protected IEnumerator IEventLockRelease(bool isbottom)
   {
      yield return null;
      EventLock(false, isbottom);
   }
   protected IEnumerator IEventLockRelease()
   {
      yield return null;
      EventLock(false);
   }
   //アイテム取得時呼出
   public void DataSet(string itemname, string upobjtag)
   {
      // Registers the item under the given up tag, then opens that up screen.
      GetItem.ItemGet(itemname, upobjtag, true);
      GetUpScreen.Show(upobjtag);
   }
   //テキストウィンドウ表示メソッド
   public Coroutine TextWindowShow(string leveltag, string calltag)
   {
      // Every TextWindowShow overload forwards to GetTextWindow and returns its Coroutine, so
      // callers can yield on it.
      return GetTextWindow.OnShow(leveltag, calltag);
   }

   public Coroutine TextWindowShow(string leveltag, string calltag, bool issendbutton)
   {
      return GetTextWindow.OnShow(leveltag, calltag, issendbutton);
   }

   public Coroutine TextWindowShow(string leveltag, string calltag, float waittime)
   {
      return GetTextWindow.OnShow(leveltag, calltag, waittime);
   }

   public Coroutine TextWindowShow(bool isauto, string leveltag, string calltag)
   {
      return GetTextWindow.OnShow(isauto, leveltag, calltag);
   }

   public Coroutine TextWindowEventShow(string leveltag, string calltag)
   {
      return GetTextWindow.OnEventShow(leveltag, calltag);
   }

   /// <summary>
   /// An empty hook called from OnDestroy, OnApplicationQuit and the first pause notification;
   /// subclasses put persistence here.
   /// </summary>
   protected virtual void Save()
   {
   }

   //クリア条件達成時
   public virtual IEnumerator IStageClear(Action fadeevent)
   {
      //バナー非表示
      if (Singleton<AdManager>.Instance != null) Singleton<AdManager>.Instance.BannerHide(string.Empty);
      //80%を非アクティブにして
      CameraFade.IsLoadingTextShow = false;
      // IFadeEvent is handed to the transition as the work that runs with it. The rectangle ad is
      // shown only after the transition returns, with banners hidden again first.
      yield return CameraFade.Trans(1f, string.Empty, IFadeEvent(fadeevent));
      //レクタングル広告を表示
      if (Singleton<AdManager>.Instance != null)
      {
         Singleton<AdManager>.Instance.BannerHide(string.Empty);
         Singleton<AdManager>.Instance.RectangleShow("レクタングル");
      }
   }
   //ステージで使われたアセットの削除
   public IEnumerator IDustClean()
   {
      //StackStringを初期化
      bgtags.TrimExcess();
      //アップ削除
      yield return GetUpScreen.IDestroy();
      //背景で作られたアセットを削除
      yield return Singleton<ObjectPool>.Instance.IAllRemove();
   }

   /// <summary>
   /// Performs the same cleanup as IDustClean, but runs the caller's action first (a null action is
   /// skipped) and hides the banner at the end.
   /// </summary>
   private IEnumerator IFadeEvent(Action fadeevent)
   {
      if(fadeevent != null) fadeevent();
      //アップ削除
      yield return GetUpScreen.IDestroy();
      //背景で作られたアセットを削除
      yield return Singleton<ObjectPool>.Instance.IAllRemove();
      //StackStringを初期化
      bgtags.TrimExcess();
      //バナー非表示
      if (Singleton<AdManager>.Instance != null)
         Singleton<AdManager>.Instance.BannerHide(string.Empty);
   }

   //-----------------------------------------------
   //標準実装済み イベント
   public void StageActiveChange(string location, string stagetag)
   {
      // Activates the stage, then updates the toolbar location and label from the background
      // manager.
      GetBgObj.ActiveStage(location, stagetag);
      GetUIManager.ToolBar.MovedLocation(location);
      GetUIManager.ToolBar.Topbar.BgNameLabel = GetBgObj.GetLocationName;
   }

   /// <summary>
   /// A lighter lock than EventLock: only item taps, bottom bar visibility and top bar colliders
   /// change. Background and up-screen colliders are left alone.
   /// </summary>
   public void ButtonLock(bool islock)
   {
      GetItem.IsItemColl(!islock);
      GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, !islock);
      GetUIManager.ToolBar.IsToolBarCollActive(ToolBarType.Top, !islock);
   }

   public void BgMove(string stagetag, string bgtag)
   {
      GetBgObj.ActiveStage(stagetag, bgtag);
      GetUIManager.ToolBar.MovedLocation(GetBgObj.GetBgTag);
      GetUIManager.ToolBar.BottombarActiveSwitch();
   }

   /// <summary>
   /// True while a background close-up opened by BgUp is showing; only BgUpClose and AllBgUpClose
   /// clear it.
   /// </summary>
   public bool IsBgUp { get; private set; }
   public string StageTag { get; private set; }

   /// <summary>
   /// Close-ups nest. The current StageTag is pushed before the new one is shown, so BgUp(A) then
   /// BgUp(B) leaves the stack holding A and StageTag set to B. An empty StageTag, as after
   /// SelectBgShow, is not pushed.
   /// </summary>
   public void BgUp(string stagetag)
   {
      //StackStringに今の値を格納
      if (!string.IsNullOrEmpty(StageTag)) bgtags.Push(StageTag);
      BgShow(stagetag);
      if (!IsBgUp) IsBgUp = true;
      // While a close-up is open, the arrows are hidden, the close button is shown, and the bottom
      // banner is swapped for its close-up variant.
      GetUIManager.ToolBar.Bottombar.IsArrowActive(UIBottombar.ArrowType.All, false);
      GetUIManager.ToolBar.Bottombar.BgUpClose.IsActive = true;
      //下部バナー上部に変えたい
      if (Singleton<AdManager>.Instance != null)
      {
         Singleton<AdManager>.Instance.BannerHide("下段バナー");
         Singleton<AdManager>.Instance.BannerShow("下段バナーアップ");
      }
   }

   /// <summary>
   /// Clearing StageTag and the stack first makes the chosen stage the root of a new chain, so a
   /// single close returns to the normal view.
   /// </summary>
   public void SelectBgShow(string stagetag)
   {
      StageTag = string.Empty;
      //選択画面は閉じる
      bgtags.Clear();
      //選択ステージ非表示
      GetBgObj.LocationHide("アップ");
      //BG開き
      BgUp(stagetag);
   }

   /// <summary>
   /// Closes any open text window and makes sure the upper frame is visible. It then shows the
   /// stage and caches its NowBgUp group for UpToBgUpSwitch.
   /// </summary>
   private void BgShow(string stagetag)
   {
      //テキストウィンドウが開かれていたら閉じる
      if(GetTextWindow.IsActive) GetTextWindow.OnClose();
      //上部オブジェクトの表示を切り替える
      if (!upframe.IsActive) upframe.IsActive = true;
      //対象背景を親にする
      StageTag = stagetag;
      GetBgObj.Show(stagetag);
      nowbgup = GetBgObj.NowBgUp;
      if (OnBgShowEvent != null) OnBgShowEvent(stagetag);
   }
   private BgObjEvent upframe;
   private BgObjGroup nowbgup;
   /// <summary>
   /// Holds earlier close-up tags: BgUp pushes, OnBgUpClose pops, and every full close empties it.
   /// </summary>
   private StackString bgtags= new StackString();
   /// <summary>
   /// Registered as the toolbar's close-up callback in GameInit. With saved tags, it pops one
   /// level: the close event fires for the current tag, then the previous tag is shown without
   /// touching the frame. With an empty stack, it closes fully. After BgUp(A) and BgUp(B), one
   /// close shows A and a second closes everything.
   /// </summary>
   public void OnBgUpClose()
   {
      //保険でStackStringのカウントが1以上じゃないといけない
      if (bgtags.Count >= 1)
      {
         if (bgtags.Count == 0)
            BgUpClose();
         else
         {
            if (OnBgCloseEvent != null) OnBgCloseEvent(StageTag);
            //前の背景タグ
            string prevtag = bgtags.Pop();
            //フレームは変更しない
            StageTag = prevtag;
            GetBgObj.Show(prevtag);
            nowbgup = GetBgObj.NowBgUp;
         }
      }
      else
         BgUpClose();
   }
   //閉じる表示
   private void BgUpClose()
   {
      // Fires before StageTag is cleared, so listeners receive the tag being left. The rest resets
      // the close-up state and restores the arrows and the normal bottom banner.
      if (OnBgCloseEvent != null) OnBgCloseEvent(StageTag);
      StageTag = string.Empty;
      GetBgObj.LocationHide("アップ");
      nowbgup = null;
      if (upframe.IsActive) upframe.IsActive = false;
      IsBgUp = false;
      bgtags.Clear();
      GetUIManager.ToolBar.Bottombar.BgUpClose.IsActive = false;
      GetUIManager.ToolBar.Bottombar.IsArrowActive(UIBottombar.ArrowType.All, true);
      GetUIManager.ToolBar.BottombarActiveSwitch();
      if (Singleton<AdManager>.Instance != null)
      {
         Singleton<AdManager>.Instance.BannerHide("下段バナーアップ");
         Singleton<AdManager>.Instance.BannerShow("下段バナー");
      }
   }
   //一括で全てのUPを閉じる
   public void AllBgUpClose()
   {
      // Performs the same reset as BgUpClose but does not raise OnBgCloseEvent.
      StageTag = string.Empty;
      GetBgObj.LocationHide("アップ");
      nowbgup = null;
      if (upframe.IsActive) upframe.IsActive = false;
      IsBgUp = false;
      bgtags.Clear();
      GetUIManager.ToolBar.Bottombar.BgUpClose.IsActive = false;
      GetUIManager.ToolBar.Bottombar.IsArrowActive(UIBottombar.ArrowType.All, true);
      GetUIManager.ToolBar.BottombarActiveSwitch();
      if (Singleton<AdManager>.Instance != null)
      {
         Singleton<AdManager>.Instance.BannerHide("下段バナーアップ");
         Singleton<AdManager>.Instance.BannerShow("下段バナー");
      }
   }
   //switch
   public void UpToBgUpSwitch(bool isupshow)
   {
      // When a close-up is open, the group and the upper frame are set to the opposite of
      // isupshow, so passing true hides both. Each one is changed only if it is not already in
      // that state; with no close-up open, nothing happens.
      if (nowbgup != null)
      {
         if (nowbgup.CacheGameObject.IsActive() == isupshow)
            nowbgup.CacheGameObject.IsActive(!isupshow);
         if (upframe.IsActive == isupshow)
            upframe.IsActive = !isupshow;
      }
   }
}
