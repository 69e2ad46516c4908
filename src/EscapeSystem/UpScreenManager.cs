/*
 * Manages close-up views. At Init it instantiates each configured prefab once, either as a 3D
 * object under the frame or as an NGUI child, and indexes it by tag. Show and SimpleShow bring a
 * view up. The first call enters close-up mode (background collision, camera, toolbar, banners).
 * Each call either pushes the view onto uporders, whose last entry is the one on top, or holds it
 * as the one-shot view in onceupobj. Close pops the top and re-shows the one beneath it, while
 * AllClose empties the stack and restores the normal scene. Init must run before any Show or
 * Close, because they use the manager, camera and toolbar it stores.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;


using UI;

namespace EscapeSystem {
	[AddComponentMenu("EscapeSystem/UpScreen/Manager/UpScreenManager")]
	public class UpScreenManager : GameExtention.BaseObject {

		/// <summary>
		/// アップ画面の構成
		/// </summary>
		[Serializable]
		public class PrefabObj {
			/// <summary>
			/// Tag for this entry; after creation the view registers under the instantiated UpObj's
			/// own upobjtag, not this string.
			/// </summary>
			[SerializeField] 
			public string 		upobjtag;						//アップ画面のタグ
			/// <summary>
			/// Prefab that Create uses as the template; its UpObj component decides whether it is
			/// built as a 3D or an NGUI view.
			/// </summary>
			[HideInInspector]
			[SerializeField] 
			public GameObject 	body;							//アップ画面オブジェのゲームオブジェクト
			[SerializeField]
			public List<string> taglist = new List<string>();	//リストに載せるタグ

			/// <summary>
			/// Event settings handed to the created view's Init or NGUIInit.
			/// </summary>
			[SerializeField]
			public List<ObjEvent>	objevents	= new List<ObjEvent>();	//編集用のリスト

			/// <summary>
			/// アップ画面オブジェ内の構成クラス
			/// </summary>
			[Serializable]
			public class ObjEvent {
				[SerializeField]
				public string objeventtag;	//オブジェ内のイベントのタグ

				[SerializeField]
				public string upobjeventtag;//戻るボタンが押された時に戻る先のアップ画面オブジェのタグ

				[SerializeField]
				[HideInInspector]
				public List<EventDelegate> downevent = new List<EventDelegate>();//下が押された瞬間発生するイベント

				[HideInInspector]
				[SerializeField]
				public List<EventDelegate> upevent = new List<EventDelegate>();//上が押された瞬間発生するイベント

				[SerializeField]
				[HideInInspector]
				public List<EventDelegate> moveevent = new List<EventDelegate>();//押している間に発生するイベント

				[SerializeField]
				[HideInInspector]
				public List<EventDelegate> movedevent = new List<EventDelegate>();//離されている間に発生するイベント

				[HideInInspector]
				[SerializeField]
				public List<EventDelegate> stayevent = new List<EventDelegate>();//離されている間に発生するイベント

				/// <summary>
				/// Editorで表示する用の変数
				/// </summary>
				[SerializeField]
				public bool isdelete;	//削除用のForEditor
				[SerializeField]
				public bool isfoldout;	//折りたたみ表示用のForEditor
			}

			//////////////// Editor ////////////////
			/// <summary>
			/// Editorで表示する用の変数
			/// </summary>
			[SerializeField]
			public bool istaglist_foldout;	//折りたたみ表示用のForEditor
			[HideInInspector]
			[SerializeField]
			public bool isdelete;			//削除用のForEditor
			[HideInInspector]
			[SerializeField]
			public bool isfoldout;			//折りたたみ表示用のForEditor
		}

		/// <summary>
		/// Both delegates receive the tag of the view being shown or closed.
		/// </summary>
		public delegate void UpShowEvent(string uptag);
		public delegate void UpCloseEvent(string uptag);

		public UpShowEvent 	OnUpShowEvent 	{get; set;}//アップ画面が表示された時に発生させるイベントデリゲート
		public UpCloseEvent OnUpCloseEvent 	{get; set;}//アップ画面が閉じた時に発生させるイベントデリゲート

		/// <summary>
		/// Backs IsUp; set on the first show and cleared only by AllClose.
		/// </summary>
		bool 					isup;				//アップ画面表示フラグ
		/// <summary>
		/// Backs IsColl; Show and SimpleShow set it true only for NGUI views.
		/// </summary>
		bool 					iscoll;				//当たり判定フラグ
		bool 					iscolllock;			//Editorテスト用・強制OFFフラグ
		/// <summary>
		/// View last passed to Show or SimpleShow; null after Close or AllClose, or when the tag
		/// was not found.
		/// </summary>
		UpObj					nowobj;				//今のアップ画面(upobjs内のID)
		/// <summary>
		/// View shown without addobj; it is deactivated and its Close called on the next Show,
		/// SimpleShow or Close.
		/// </summary>
		UpObj					onceupobj;			//今だけのアップ画面(upobjs内のID)
		int 					eventcount;			//イベントをしたときの名前をつけるときに使う・現在未使用

		BaseGameManager 		manager;			//生成・初期化用
		GameExtention.CameraController 			camera_con;			//カメラオブジェを使用
		Transform				init_obj3d_camera;	//カメラオブジェの初期親保存
		UIToolBar				toolbar;			//ボトムバーUIを使う用
		[SerializeField] 
		[HideInInspector]
		public List<PrefabObj> 	prefabs = new List<PrefabObj>();//保持用
		[SerializeField]
		Transform 				ngui_upparent;		//NGUIのアップ画面のペアレント
		[SerializeField]
		Transform				frame;				//立体操作の枠

		/// <summary>
		/// Accumulated joystick rotation in degrees: x holds yaw and y holds pitch, matching
		/// Quaternion.Euler(y, x, 0) in ItemUpObj.
		/// </summary>
		Vector3 				upobjrote;

		/// <summary>
		/// Keyed by each created view's upobjtag; when two prefabs share a tag, the first one
		/// created keeps the key.
		/// </summary>
		Dictionary<string, UpObj> 	upscreens = new Dictionary<string, UpObj>();//ページごとの情報
		/// <summary>
		/// Stack of shown views; the last element is on top, and Close pops it to reveal the
		/// previous one.
		/// </summary>
		List<UpObj>					uporders = new List<UpObj>();				//オブジェの順番

		[SerializeField]
		GameObject option3d;

		/// <summary>
		/// アップ画面かどうかの取得と状態にしたときに操作板を表示にしたりしなかったり切り替える
		/// </summary>
		public bool IsUp {
			get {
				return isup;
			}
			// Showing or hiding the frame together with the flag keeps the 3D operation frame
			// visible only while close-up mode is on.
			private set {
				isup = value;
				if(frame != null) {
					frame.SetActive(isup);					
				}
			}
		}

		/// <summary>
		/// 当たり判定のON/OFFの切り替えと取得
		/// </summary>
		public bool IsColl {
			get {
				return iscoll;
			}
			// While IsCollLock is true, writes are ignored, so the value the lock forced stays in
			// place.
			set {
				if(IsCollLock) {
					return;
				}
				iscoll = value;
			}
		}
		
		/// <summary>
		/// 当たり判定の強制OFf（閲覧モードEditor用）
		/// </summary>
		/// <value><c>true</c> if is coll lock; otherwise, <c>false</c>.</value>
		public bool IsCollLock {
			get {
				return iscolllock;
			}
			// Setting the lock also writes the same value to iscoll: true forces collision on and
			// freezes it, false turns it off and lets IsColl be set again.
			set {
				iscolllock = value;
				iscoll = iscolllock;
			}
		}

		/// <summary>
		/// 今のアップ画面の名前取得
		/// </summary>
		public string GetUpScreenName {
			get {
				return nowobj != null ? nowobj.upobjtag : string.Empty;
			}
		}
		
		/// <summary>
		/// アップ画面のタグ取得
		/// </summary>
		public string GetUpObjTag {
			// Set from the tag passed to Show or SimpleShow, and cleared to empty by Close and
			// AllClose.
			get;
			private set;
		}

		/// <summary>
		/// 今のアップ画面の回転値取得
		/// </summary>
		public Quaternion NowUpObjRotation {
			get {
				return nowobj != null ? nowobj.LocalRotation : Quaternion.identity;
			}
			set {
				// With no current view the assignment is dropped.
				if(nowobj != null) {
					nowobj.LocalRotation = value;
				}
			}
		}
		
		/// <summary>
		/// 立体操作の枠取得
		/// </summary>
		/// <value>立体操作の枠</value>
		public Transform Frame {
			get {return frame;}
		}

		public Action OnShow { get; set; }
		public Action OnAllClose { get; set; }
		/// <summary>
		/// Works on each prefab's own UpObj component, not on the instances made by Create, so it
		/// needs no prior Init.
		/// </summary>
		public void EditorInit() {
			for(int i = 0; i < prefabs.Count; i++) {
				if(prefabs[i].body != null) {
					UpObj upobj = prefabs[i].body.GetComponent<UpObj>();
					if(upobj != null) {
						upobj.EditorInit();
					}
				}
			}
		}

		/// <summary>
		/// アップ画面全体の初期化
		/// </summary>
		/// <param name="_manager">Manager.</param>
		public void Init(BaseGameManager _manager) {
			// Stores the references every other method relies on; Create runs last because it
			// needs ngui_upparent from the UI manager.
			manager 				= _manager;
			camera_con 				= manager.GetCameraCon;
			init_obj3d_camera		= camera_con.transform;
			toolbar					= manager.GetUIManager.ToolBar;
			if(toolbar.Bottombar.JoyStick != null) {
				// The joystick drives ItemUpObj, which rotates the current view.
				toolbar.Bottombar.JoyStick.JoyStickEvent	= ItemUpObj;
			}
			ngui_upparent			= manager.GetUIManager.GetUpobjParent;
			if(frame != null) {
				frame.SetActive(false);				
			}
			Create();
		}

		/// <summary>
		/// アップオブジェの回転処理
		/// </summary>
		/// <param name="axis">Axis.</param>
		void ItemUpObj(Vector2 axis) {

			// Each unit of stick deflection adds 6 degrees per call. For example, axis (0.5, -1)
			// with both axes allowed adds 3 to yaw and -6 to pitch, and both are then rebuilt into
			// a rotation with pitch on X and yaw on Y.
			if(nowobj.roteaxis.HasFlag(UpObj.RoteAxis.X)) {
				upobjrote.x += axis.x * 6;
			}
			if(nowobj.roteaxis.HasFlag(UpObj.RoteAxis.Y)) {
				upobjrote.y += axis.y * 6;
			}
			NowUpObjRotation = Quaternion.Euler(upobjrote.y, upobjrote.x, 0f);
		}

		/// <summary>
		/// アップ画面の生成
		/// </summary>
		void Create() {
			// Each prefab with a body yields at most one view; prefabs without a body, and NGUI
			// prefabs when ngui_upparent is null, are skipped.
			for(int i = 0; i < prefabs.Count; i++) {
				UpObj upobj = null;
				if(prefabs[i].body != null) {
					// The UpObj on the prefab itself is read to choose how to instantiate it.
					var upobjsystem = prefabs[i].body.GetComponent<UpObj>().upobjsystem;
					if(upobjsystem == UpObj.UpObjSystem.F3D) {
						upobj = PublicMethod.PrefabMake(prefabs[i].body).GetComponent<UpObj>();
						// 3D views go under the frame when one is assigned, otherwise under this
						// manager's transform.
						if(frame == null) {
							upobj.Parent = CacheTransform;
						} else {
							upobj.Parent = frame;
						}
					} else if(ngui_upparent != null){
						upobj = NGUITools.AddChild(ngui_upparent.gameObject, prefabs[i].body).GetComponent<UpObj>();
					}
					if(upobj == null) {
						continue;
					}
					upobj.LocalPosition = Vector3.zero;
					upobj.LocalScale = Vector3.one;
					// 3D views sit at z = 25 in their parent; 2D views keep the local position the
					// prefab itself has.
					if(upobj.dimensiontype == UpObj.DimensionType.Three) {
						var upobjpos = upobj.LocalPosition;
						upobjpos.z = 25f;
						upobj.LocalPosition = upobjpos;
					} else {
						var position = prefabs[i].body.transform.localPosition;
						upobj.LocalPosition = position;
					}
					// The F3D/NGUI choice picks which initialisation receives the prefab's event
					// settings.
					if(upobj.upobjsystem == UpObj.UpObjSystem.F3D) {
						upobj.Init(prefabs[i].objevents);
					} else {
						upobj.NGUIInit(prefabs[i].objevents);
					}
					// A later prefab whose tag already exists stays instantiated but cannot be
					// found through GetUpObj.
					if(!upscreens.ContainsKey(upobj.upobjtag)) {
						upscreens.Add(upobj.upobjtag, upobj);
					}
				}
			}
		}

		/// <summary>
		/// タグからUPオブジェ取得
		/// </summary>
		/// <returns>UPオブジェ</returns>
		/// <param name="upobjtag">UPオブジェのタグ</param>
		public UpObj GetUpObj(string upobjtag) {
			// Unknown tags return null with a warning; the callers below check for null.
			if(upscreens.ContainsKey(upobjtag)) {
				return upscreens[upobjtag];
			}
			Debug.LogWarning(string.Format("アップオブジェタグ[{0}]がありません！", upobjtag));
			return null;
		}

		/// <summary>
		/// UPオブジェ内のイベント取得
		/// </summary>
		/// <returns>UPオブジェ内のイベント</returns>
		/// <param name="upobjtag">UPオブジェのタグ</param>
		/// <param name="objeventtag">アップオブジェ内のイベントのタグ</param>
		public UpObjEvent GetUpObjEvent(string upobjtag, string objeventtag) {
			UpObj upobj = GetUpObj(upobjtag);
			if(upobj != null) {
				UpObjEvent eventobj = upobj.GetUpObjEvent(objeventtag);
				if(eventobj != null) {
					return eventobj;
				} else {
					Debug.LogWarning(string.Format("[{0}]アップオブジェイベントタグ[{1}]がありません！", upobjtag, objeventtag));
				}
			}
			return null;
		}

		/// <summary>
		/// UPオブジェ内のイベントにある好きなコンポーネント取得
		/// </summary>
		/// <returns>取得したいコンポーネント</returns>
		/// <param name="upobjtag">UPオブジェのタグ</param>
		/// <param name="objeventtag">アップオブジェ内のイベントのタグ</param>
		public T GetUpObjComponent<T>(string upobjtag, string objeventtag = "") where T : Component {
			UpObj upobj = GetUpObj(upobjtag);
			if(upobj != null) {
				// An empty event tag targets the view's own GameObject; otherwise the component is
				// read from the named event object, and any miss returns null.
				if(string.IsNullOrEmpty(objeventtag)) {
					return upobj.GetComponent<T>();
				} else {
					UpObjEvent eventobj = upobj.GetUpObjEvent(objeventtag);
					if(eventobj != null) {
						return eventobj.GetComponent<T>();
					}
				}
			}
			return default(T);
		}

		/// <summary>
		/// UPオブジェのアニメーション
		/// </summary>
		/// <param name="upobjtag">UPオブジェのタグ</param>
		/// <param name="layer">アニメーターのレイヤー</param>
		/// <param name="animaname">アニメーションの名前</param>
		public void UpObjAnimationPlay(string upobjtag, int layer, string animaname) {
			UpObj upobj = GetUpObj(upobjtag);
			if(upobj != null) {
				upobj.AnimationPlay(layer, animaname);
			}
		}

		/// <summary>
		/// UPオブジェのアニメーションをリセット
		/// </summary>
		/// <param name="upobjtag">UPオブジェのタグ</param>
		/// <param name="layer">アニメーターのレイヤー</param>
		/// <param name="animaname">アニメーションの名前</param>
		public void UpObjAnimationReset(string upobjtag, int layer, string animaname = "リセット") {
			UpObj upobj = GetUpObj(upobjtag);
			if(upobj != null) {
				upobj.AnimationReset(layer, animaname);
			}
		}

		/// <summary>
		/// Parents the up camera to the view so the view's stored position, rotation and FOV apply
		/// in its space, then puts the camera back under the camera controller's transform.
		/// </summary>
		private void SetCameraData(UpObj upobj) {
			camera_con.GetUpCamera.Parent = upobj.CacheTransform;
			camera_con.GetUpCamera.LocalPosition = upobj.GetCameraData.GetPosition;
			camera_con.GetUpCamera.LocalRotation = upobj.GetCameraData.GetQuaternion;
			camera_con.GetUpCamera.FOV = upobj.GetCameraData.GetFOV;
			camera_con.GetUpCamera.Parent = init_obj3d_camera;
		}

		/// <summary>
		/// アップ画面の表示処理
		/// ①現在の先頭にあるオブジェを当たり判定を切って表示OFF
		/// ②アップ画面の背景当たり判定ON
		/// ③アップ画面のフラグON
		///
		/// ①指定されたアップオブジェの当たり判定系管理処理を初期化
		/// ②表示
		/// ③リストに入れる
		///
		/// ※これは通常の表示の時だけ
		/// （別窓表示とか未使用のシステム画面の時はリストに入らない）
		/// </summary>
		/// <param name="addobj">リストにのみ追加するとき(ダイアログのようなものに使う)</param>
		/// <param name="upobjtag">表示するアップ画面のタグ</param>
		/// <param name="isevent">イベント発生フラグ</param>
		public void Show(bool addobj, string upobjtag, bool isprevshow, bool isevent, Action seevent) {

			//もしそのアップ画にテキストがついていたら閉じる
			if(manager.GetTextWindow.IsActive) {
				// Any open text window is closed before a new view appears.
				manager.GetTextWindow.OnClose();
			}

			// Close-up mode setup runs only on the transition from the normal scene, so stacking
			// views does not repeat it.
			if(!IsUp) {
				IsUp=true;

				if (Singleton<AdManager>.Instance != null) {
					Singleton<AdManager>.Instance.BannerHide("下段バナー");
					Singleton<AdManager>.Instance.BannerShow("下段バナーアップ");
				}
				manager.GetBgObj.IsColl 				=  true;//背景当たり判定開始
				camera_con.IsUpCamera				=  true;
				camera_con.GetBgCamera.IsUpEffect	= true;
				toolbar.Bottombar.UpClose.SetActive(false, true);
				toolbar.Bottombar.IsArrowActive(UIBottombar.ArrowType.All, false);

				manager.UpToBgUpSwitch(true);
				if(manager.IsBgUp) {
					toolbar.Bottombar.BgUpClose.IsActive = false;
				}
			}

			if(uporders.Count >= 1) {//閉じるためにアップオブジェの存在の有無を確認
				var prevobj = uporders[uporders.Count - 1];
				// The previous top stays visible only when isprevshow is true and it is neither an
				// NGUI view nor an Item view; in every other case it is hidden.
				if(!isprevshow || prevobj.upobjsystem == UpObj.UpObjSystem.NGUI || prevobj.upobjtype == UpObj.UpObjType.Item) {
					prevobj.IsActive = false;//付けているアニメーションスクリプト用の関数
				}
			}

			// A one-shot view never outlives the next show.
			if(onceupobj != null) {
				onceupobj.IsActive = false;
				onceupobj.Close(); //イベントを戻す
				onceupobj = null;
			}

			//アップ画面の表示
			UpObj upobj = GetUpObj(upobjtag);
			// nowobj is assigned even when the tag is unknown, which leaves it null.
			nowobj = upobj;
			if(upobj != null) {
				if(OnUpShowEvent != null) {
					OnUpShowEvent(upobj.upobjtag);
				}
				// A supplied seevent replaces the default sound, which is skipped while the get or
				// close clips are playing.
				if(seevent != null)
					seevent();
				else if(!AudioController.IsPlaying("get") && !AudioController.IsPlaying("close"))
					AudioController.Play("item_up");

				// Collision is enabled only for NGUI views; through the IsColl setter this is
				// ignored while the lock is set.
				IsColl			= (upobj.upobjsystem == UpObj.UpObjSystem.NGUI);//当たり判定
				GetUpObjTag 	= upobjtag;//アップオブジェのタグ保存
				//立体操作フォームにUPオブジェ付ける
				
				if(upobj.dimensiontype == UpObj.DimensionType.Three) {
					//回転の初期化
					upobj.LocalRotation = Quaternion.identity;
					upobjrote = upobj.LocalRotation.eulerAngles;
					SetCameraData(upobj);
				}

				upobj.IsActive	= true;

				if(isevent) {
					upobj.Show();
				}
				
				if(upobj.dimensiontype == UpObj.DimensionType.Three) {
					// This is read again after upobj.Show(), so the joystick continues from the
					// rotation the view has after its own show events (yaw in x, pitch in y).
					upobjrote = new Vector3(nowobj.LocalRotation.eulerAngles.y, nowobj.LocalRotation.eulerAngles.x, 0f);
					// The joystick is enabled for Item views and disabled for other 3D views.
					manager.GetUIManager.ToolBar.JoyStickActive(upobj.upobjtype == UpObj.UpObjType.Item);
				}

				// With addobj the view moves to the top of the stack, even if it was already lower
				// down, so it appears only once; otherwise it becomes the one-shot view.
				if(addobj) {//リストに格納
					if(uporders.Contains(upobj)) {
						uporders.Remove(upobj);
					}
					uporders.Add(upobj);
				} else {
					onceupobj = upobj;
				}
				if(OnShow != null) { OnShow();}
			} else {
				Debug.LogWarning(upobjtag + "---->アップ画面がないよ！！！");
			}
		}

		/// <summary>
		/// The overloads differ only in the arguments they fix: all push onto the stack unless
		/// addobj is passed, and NoEventShow skips the view's own Show events.
		/// </summary>
		public void Show(string upobjtag) {
			Show(true, upobjtag, false, true, null);
		}
		public void Show(string upobjtag, Action seevent) {
			Show(true, upobjtag, false, true, seevent);
		}
		public void Show(string upobjtag, bool isprevshow) {
			Show(true, upobjtag, isprevshow, true, null);
		}
		public void Show(bool addobj, string upobjtag) {
			Show(addobj, upobjtag, false, true, null);
		}
		public void NoEventShow(string upobjtag) {
			Show(true, upobjtag, false, false, null);
		}
		public void NoEventShow(string upobjtag, Action seevent) {
			Show(true, upobjtag, false, false, seevent);
		}
		public void NoEventShow(string upobjtag, bool isprevshow) {
			Show(true, upobjtag, isprevshow, false, null);
		}
		public void NoEventShow(bool addobj, string upobjtag) {
			Show(addobj, upobjtag, false, false, null);
		}

		/// <summary>
		/// タグを選択して表示
		/// </summary>
		/// <param name="upobjtag"></param>
		public void SelectShow(string upobjtag) {
			// Shows the tag only if it is already in the stack, moving it to the top; any other
			// tag, including an empty one, closes everything.
			bool istag =false;
			if(!string.IsNullOrEmpty(upobjtag)) {
				for(int i = 0; i < uporders.Count; i++) {
					var order = uporders[i];
					if(order.upobjtag == upobjtag) {
						Show(upobjtag);
						istag = true;
						break;
					}
				}
			}

			if(!istag) { 
				AllClose();
			} else {
				// Drops every stack entry whose view is no longer active, such as the previous top
				// that Show just hid.
				uporders.RemoveAll(upobj => !upobj.IsActive);//蓋をしとく
			}
		}

	    	/// <summary>
	    	/// Always ends in AllClose, since an empty tag never matches.
	    	/// </summary>
	    	public void SelectShow() {
	        	SelectShow(string.Empty);
	    	}

		/// <summary>
		/// 簡易表示のみ・リストに入らない・
		/// コンティニュー画面等
		/// </summary>
		/// <param name="upobjtag"></param>
		public void SimpleShow(string upobjtag) {
			SimpleShow(true, upobjtag, false, true);
		}
		/// <summary>
		/// Works like the full Show but without closing the text window, swapping banners, hiding
		/// arrows, switching the background state, or raising OnUpShowEvent and OnShow; it also
		/// plays a different sound.
		/// </summary>
		public void SimpleShow(bool addobj, string upobjtag, bool isprevshow, bool isevent) {
			if(!IsUp) {
				IsUp=true;
				manager.GetBgObj.IsColl 				=  true;
				camera_con.IsUpCamera				=  true;
				camera_con.GetBgCamera.IsUpEffect	= true;
				toolbar.Bottombar.UpClose.SetActive(false, true);
			}
			if(uporders.Count >= 1) {//閉じるためにアップオブジェの存在の有無を確認
				var prevobj = uporders[uporders.Count-1];
				if(!isprevshow || prevobj.upobjsystem == UpObj.UpObjSystem.NGUI || prevobj.upobjtype == UpObj.UpObjType.Item) {
					prevobj.IsActive = false;//付けているアニメーションスクリプト用の関数
				}
			}

			if(onceupobj != null) {
				onceupobj.IsActive = false;
				onceupobj.Close(); //イベントを戻す
				onceupobj = null;
			}

			//アップ画面の表示
			UpObj upobj = GetUpObj(upobjtag);
			nowobj = upobj;
			if(upobj != null) {
				if(!AudioController.IsPlaying("get") && !AudioController.IsPlaying("btn")) {
					AudioController.Play("up");
				}
				IsColl			= (upobj.upobjsystem == UpObj.UpObjSystem.NGUI);//当たり判定
				GetUpObjTag 	= upobjtag;//アップオブジェのタグ保存
				//立体操作フォームにUPオブジェ付ける
				if(upobj.dimensiontype == UpObj.DimensionType.Three) {
					//回転の初期化
					upobj.LocalRotation = Quaternion.identity;
					upobjrote = upobj.LocalRotation.eulerAngles;
					SetCameraData(upobj);
				}

				upobj.IsActive	= true;

				if(isevent) {
					upobj.Show();
				}
				
				if(upobj.dimensiontype == UpObj.DimensionType.Three) {
					upobjrote = new Vector3(nowobj.LocalRotation.eulerAngles.y, nowobj.LocalRotation.eulerAngles.x, 0f);
					manager.GetUIManager.ToolBar.JoyStickActive(upobj.upobjtype == UpObj.UpObjType.Item);
				}

				if(addobj) {//リストに格納
					if(uporders.Contains(upobj)) {
						uporders.Remove(upobj);
					}
					uporders.Add(upobj);
				} else {
					onceupobj = upobj;
				}
			} else {
				Debug.LogWarning("アップ画面がないよ！！！");
			}
		}

		/// <summary>
		/// アップオブジェをリストから削除
		/// </summary>
		/// <param name="upobjtags"></param>
		public void RemoveUpObj(params string[] upobjtags) {
			// Only the first stack entry matching each tag is hidden and removed, and the break
			// leaves the inner loop right after the list changes; unknown tags are ignored.
			for(int i = 0; i < upobjtags.Length; i++) {
				for(int j = 0; j < uporders.Count; j++) {
					var order = uporders[j];
					if(order.upobjtag == upobjtags[i]) {
						order.IsActive = false;
						uporders.Remove(order);
						break;
					}
				}
			}
		}

		public void PrevUpShow(string upobjtag) {
		}

		/// <summary>
		/// アップ画面一枚を閉じる処理
		/// </summary>
		public void Close() {
			// The close event receives the tag of the view being closed, read before it is
			// cleared.
			if(OnUpCloseEvent != null) {
				OnUpCloseEvent(GetUpObjTag);
			}

			GetUpObjTag = string.Empty;
			nowobj 		= null;

			if(onceupobj != null) {
				onceupobj.IsActive 		= false;
				onceupobj.Close(); //イベントを戻す
				onceupobj = null;
			}

			// With two or more stacked views the top is popped and the new top is shown again
			// through Show, which re-runs its show events and resets its rotation. For example,
			// [A, B] closes B and re-shows A. With one view or none, everything is closed.
			if(uporders.Count > 1) {//２個以上の時ロジックが開始されている
				//アップ閉じる
				var closeobj = uporders[uporders.Count-1];
				closeobj.IsActive 		= false;
				closeobj.Close(); //イベントを戻す
				// Removes every entry sharing the popped view's transform, so duplicates cannot
				// resurface.
				uporders.RemoveAll(uporder => uporder.CacheTransform == closeobj.CacheTransform);


				//アップ表示・イベント戻す
				var curobj = uporders[uporders.Count-1];

				//回転の初期化
				Show(curobj.upobjtag);
			} else {
				AllClose();
			}
		}

		/// <summary>
		/// 全てのアップ画面を閉じる処理
		/// </summary>
		public void AllClose(bool isevent = false) {
			// The top view's Close is captured before the stack is cleared and invoked only after
			// the scene is restored.
			Action reactclosestart = null;
			if(uporders.Count >= 1) {
				reactclosestart = uporders[uporders.Count - 1].Close;
			}

			GetUpObjTag 	= string.Empty;
			nowobj 		= null;

			uporders.ForEach(uporder => uporder.IsActive = false);
			uporders.Clear();

			// Clearing IsUp also hides the frame.
			IsUp		= false;

			if(Singleton<AdManager>.Instance != null) {
				Singleton<AdManager>.Instance.BannerHide("下段バナーアップ");
				Singleton<AdManager>.Instance.BannerShow("下段バナー");
			}

			// With isevent true, item frames and background collision are left as they are.
			if(!isevent) {
				manager.GetItem.AllItemDisableFrame();
				manager.GetBgObj.IsColl = false;//背景の当たり判定を取ってあげる
			}
			camera_con.IsUpCamera	= false;
			toolbar.Bottombar.UpClose.SetActive(false, false);
			camera_con.GetBgCamera.IsUpEffect	= false;

			// Arrows come back only when not in background close-up: in Loop mode they are all
			// shown, otherwise BottombarActiveSwitch decides.
			manager.UpToBgUpSwitch(false);
			if(manager.IsBgUp) {
				toolbar.Bottombar.BgUpClose.IsActive = true;
			}
			if(!manager.IsBgUp) {
				if(toolbar.GetArrowActionType == ArrowActionType.Loop) {
					toolbar.Bottombar.IsArrowActive(UIBottombar.ArrowType.All, true);

				} else {
					toolbar.BottombarActiveSwitch();
				}
			}

			if(reactclosestart != null) {
				reactclosestart();
			}

			if(OnAllClose != null) { OnAllClose();}
		}

		/// <summary>
		/// Coroutine that destroys one view's GameObject per frame, working on a snapshot of the
		/// dictionary, and clears the dictionary after the last one.
		/// </summary>
		public IEnumerator IDestroy() {
			var uplist = upscreens.ToList();
			for(var i = 0; i < uplist.Count; i++) {
				if(uplist[i].Value != null) {
					if(uplist[i].Value.gameObject != null) {
						Destroy(uplist[i].Value.gameObject);
						yield return null;
					}
				}
			}
			upscreens.Clear();
		}
	}
}
