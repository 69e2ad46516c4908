using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GameExtention;

namespace EscapeSystem{
	/// <summary>
	/// バックグラウンドに設置されるイベント関係を持つオブジェクト。
	/// </summary>
	[AddComponentMenu("EscapeSystem/BgObj/BgObjEvent")]
	public class BgObjEvent : MonoBehaviour,IObjEvent
	{
		/// <summary>
		/// イベントのタイプ。基本的に GetSpriteRenderMode() で返される値によって自動で設定される予定。
		/// </summary>
		public enum EventType : int{
			オブジェクト2D,
			オブジェクト3D
		}

		/// <summary>
		/// オブジェクトのタイプ。
		/// </summary>
		public enum ObjType : int{
			共通オブジェクト,
			固有オブジェクト
		}

		/// <summary>
		/// イベントのタイプ
		/// </summary>
		[SerializeField]
		[HideInInspector]
		public BgObjEvent.EventType eventtype;

		/// <summary>
		/// オブジェクトのタイプ
		/// </summary>
		[HideInInspector]
		[SerializeField]
		public ObjType objtype;
		
		/// <summary>
		/// イベントにアクセスする際に使用される名称。
		/// </summary>
		[SerializeField]
		private string eventtag;

		/// <summary>
		/// スプライト(アタッチされている場合)
		/// </summary>
		private SpriteRenderer spriterender;

		/// <summary>
		/// Collider(3D) (アタックされている場合)
		/// </summary>
		private Collider coll3d;

		/// <summary>
		/// Collider(2D) (アタックされている場合)
		/// </summary>
		private Collider2D coll2d;

		/// <summary>
		/// Renderer(いずれの場合も共通で取得出来る)
		/// </summary>
		private Renderer render;

		/// <summary>
		/// オブジェクトの生成を行う際に利用動作監視用変数
		/// </summary>
		[HideInInspector]
		public bool check;

		/// Built-In Componentの結果をキャッシュする際に使う変数
		#region Cache
		
		/// <summary>
		/// Built-In GameObject
		/// </summary>
		private GameObject cachegameobj;
		
		/// <summary>
		/// Built-In Transform
		/// </summary>
		private Transform cachetransform;

		/// <summary>
		/// このスクリプトがアタッチしているオブジェクトに付属しているスクリプト。
		/// </summary>
		private SaveDataToObj savedata;

		#endregion

		/// <summary>
		/// イベント編集可能状態か
		/// </summary>
		[SerializeField]
		private bool iseditor = true;

		/// <summary>
		/// ダウン状態に処理を行う
		/// </summary>
		[HideInInspector]
		public List<EventDelegate> downevent = new List<EventDelegate>();

		/// <summary>
		/// 押している状態から離す時に処理を行う
		/// </summary>
		[HideInInspector]
		public List<EventDelegate> upevent = new List<EventDelegate>();

		/// <summary>
		/// 長押し中の移動処理に使う
		/// </summary>
		[HideInInspector]
		public List<EventDelegate> moveevent = new List<EventDelegate>();

		/// <summary>
		/// 押したまま移動して、オブジェクトから離れる時に使用される処理
		/// </summary>
		[SerializeField]
		[HideInInspector]
		public List<EventDelegate> stayevent = new List<EventDelegate>();

		/// <summary>
		/// オブジェクトにアクセスする際に使用される名称を返します。
		/// </summary>
		public string GetEventTag{get{
				return eventtag;}}
		public int type{ get; set; }

		public UnityEngine.GameObject CacheGameObject
		{
			get
			{
				// Unity's overloaded null check also refills the cache after the cached object is
				// destroyed.
				if(cachegameobj == null)
				{
					cachegameobj = base.gameObject;
				}
				return cachegameobj;
			}
		}
		public UnityEngine.Transform CacheTransform
		{
			get
			{
				if(cachetransform == null)
				{
					cachetransform = base.transform;
				}
				return cachetransform;
			}
		}
		public Transform GetTransform{
			get{
				return CacheTransform;
			}
		}
		public UnityEngine.Vector3 Position{
			get { return CacheTransform.position; }
			set { CacheTransform.position = value; }
		}
		public UnityEngine.Vector3 LocalPosition{
			get { return CacheTransform.localPosition; }
			set { CacheTransform.localPosition = value; }
		}
		public UnityEngine.Vector3 LocalScale{
			get { return CacheTransform.localScale; }
			set { CacheTransform.localScale = value; }
		}
		public Quaternion LocalRotation{
			get { return CacheTransform.localRotation; }
			set { CacheTransform.localRotation = value; }
		}
		public Renderer GetRender{
			get{
				if(render == null){
					render = CacheGameObject.GetComponent<Renderer>();
				}
				return render;
			}
		}
		public SpriteRenderer GetSpriteRenderer{
			get{
				if(spriterender == null){
					spriterender = CacheGameObject.GetComponent<SpriteRenderer>();
				}
				return spriterender;
			}
		}
		/// <summary>
		/// 親の情報を返します。
		/// </summary>
		public Transform Parent{
			get{
				return CacheTransform.parent;
			}
			set{
				CacheTransform.parent = value;
			}
		}
		public string ParentName{
			get{
				return GetStageObject != null ? GetStageObject.Name : "グループ無し";
			}
		}
		public string ObjName{
			get{
				return CacheGameObject.name;
			}
		}
		/// <summary>
		/// EventPartが判定する時に使用する。
		/// エディター専用オブジェクトかどうか。
		/// </summary>
		/// <value><c>true</c> if is editor; otherwise, <c>false</c>.</value>
		public bool IsEditor{get{
				return iseditor;
			}}

		/// <summary>
		/// アクティブかどうかの状態を返す
		/// </summary>
		/// <value><c>true</c> if is active; otherwise, <c>false</c>.</value>
		public bool IsActive{get{
				return CacheGameObject != null ? CacheGameObject.activeSelf : false;
			}
			set{
				if(CacheGameObject != null){CacheGameObject.SetActive (value);}
			}}

		/// <summary>
		/// Colliderが起動かどうか(３D又は２D)
		/// </summary>
		public bool IsColl{
			get{ 
				// The 3D collider takes priority; the 2D one is checked only when there is no 3D
				// collider, and false is returned when neither exists.
				return GetColl3D != null ? GetColl3D.enabled : GetColl2D != null ? GetColl2D.enabled : false;
			}
			set{
				// The getters fill the cached fields, so coll3d and coll2d are set by the time
				// they are used here.
				if(GetColl3D != null){coll3d.enabled = value;}
				else if(GetColl2D != null){coll2d.enabled = value;}
		}}

		/// <summary>
		/// Collider3D
		/// </summary>
		public Collider GetColl3D{ 
			get{
				if(coll3d == null){
					coll3d = CacheGameObject.GetComponent<Collider>();
				}
			return coll3d;
		}}


		/// <summary>
		/// Collider2D
		/// </summary>
		public Collider2D GetColl2D{ 
			get{
				if(coll2d == null){
					coll2d = CacheGameObject.GetComponent<Collider2D>();
				}
				return coll2d;
		}}

		/// <summary>
		/// Rendererの起動状態
		/// </summary>
		/// <value><c>true</c> if this instance is rendare; otherwise, <c>false</c>.</value>
		public bool IsRender{
			get{ 
				if(render == null){
					render = CacheGameObject.GetComponent<Renderer>();
				}
				return render != null && render.enabled;
			}
			set{ 
				if(render == null){
					render = CacheGameObject.GetComponent<Renderer>();
				}
				if(render != null){render.enabled = value;}
			}}
		/// <summary>
		/// 検索用タグを返します。
		/// </summary>
		/// <value>The search tag.</value>
		public string SearchTag{get{return eventtag;}}

		/// <summary>
		/// 親にある StageBackground を返します。
		/// </summary>
		public StageBackground GetStageObject{get; set;}
		
		/// <summary>
		/// ボタンが押されている状態に設定されている処理があるかどうかを返します。
		/// </summary>
		public bool IsButtonDown{get{return downevent.Count > 0;}}

		/// <summary>
		/// ボタンが押されていた状態から離された状態に設定されている処理があるかどうかを返します。
		/// </summary>
		public bool IsButtonUp{get{return upevent.Count > 0;}}

		/// <summary>
		/// 指定したアタッチされているオブジェクトを返します。
		/// </summary>
		public T GetObjComponent<T>() where T : Component{
			return gameObject.GetComponent<T>();
		}
		
		
		/// <summary>
		/// SaveDataToObj を返します。
		/// </summary>
		/// <value>The get save data.</value>
		public SaveDataToObj GetSaveData{ get{ if(savedata == null){ savedata = GetObjComponent<SaveDataToObj>();} return savedata;}}

		private void Awake(){
			// The type is derived from the serialised eventtype when the object wakes: 2D gives Push
			// (0), anything else gives 1.
			type = eventtype == EventType.オブジェクト2D ? IObjEvent.EventType.Push : 1;
		}

		/// <summary>
		/// Init this instance.
		/// </summary>
		public void Init () {
			//レイヤーをバックグラウンドのオブジェクトだと判定させる。
			CacheGameObject.layer = LayerMask.NameToLayer ("BgObj");
			// Inactive parents are included; the first StageBackground in the returned list
			// becomes the owner. With none, GetStageObject stays null and ParentName shows
			// "グループ無し".
			var parentlists = CacheGameObject.GetComponentsInParent<StageBackground>(true).ToList();
			if(parentlists.Count > 0){
				GetStageObject = parentlists[0];
			}
		}
		public void SetActive(bool isactive){IsActive = isactive;}
		public void ButtonDown(){EventDelegate.Execute (downevent);}

		public void ButtonUp(){EventDelegate.Execute (upevent);}
	
		public void ButtonMove(){EventDelegate.Execute (moveevent);}
	
		/// <summary>
		/// movedevent is declared below and runs in the same way as the other event lists.
		/// </summary>
		public void ButtonMoved(){EventDelegate.Execute (movedevent);}

		[HideInInspector]
		public List<EventDelegate> movedevent = new List<EventDelegate>();

		public void ButtonStay(){EventDelegate.Execute (stayevent);}
	}

}
