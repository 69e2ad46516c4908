/*
 * Groups the background event objects under one stage background. Init rebuilds the list from the
 * child transforms, initialising each BgObjEvent as it is added so that its layer and owning
 * StageBackground are set, and the list is then exposed with the tags and background sprite.
 * AnchorInit is separate: it re-centres direct children that carry a tk2d camera anchor on the
 * main camera.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GameExtention;

namespace EscapeSystem{
	/// <summary>
	/// 背景に設置されるオブジェクトをグループ化するスクリプト。
	/// </summary>
	[AddComponentMenu("EscapeSystem/BgObj/BgObjGroup")]
	public class BgObjGroup : StageBackground {

		[SerializeField]
		private string _location;

		/// <summary>
		/// EventSystemから参照するタグ。
		/// </summary>
		[SerializeField]
		private string _tag;

		/// <summary>
		/// 背景画像が登録されているTransform
		/// </summary>
		[SerializeField]
		private Transform background;

		/// <summary>
		/// 背景画像のスプライト
		/// </summary>
		private SpriteRenderer background_sprite;

		[SerializeField]
		[HideInInspector]
		private List<BgObjEvent> list = new List<BgObjEvent>();
		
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
		
		#endregion

		/// <summary>
		/// 生成する時に使用する
		/// </summary>
		[HideInInspector]
		public bool check;

		/// <summary>
		/// 親指定チェック用変数
		/// </summary>
		[HideInInspector]
		public bool parentcheck;

		/// <summary>
		/// Sakuraで使用されるデータを参照する為のタグを返します。
		/// </summary>
		public string Location{
			get{
				return _location;
			}
		}
		/// <summary>
		/// EventSystemから参照されるタグを返します。
		/// </summary>
		public string Tag{get{return _tag;}}

		public List<BgObjEvent> EventList{get{ return list;}}

		/// <summary>
		/// 表示状態を管理するステータス
		/// </summary>
		public bool IsActive{get{
				return CacheGameObject.activeSelf;
			} set{
				CacheGameObject.SetActive(value);
		}}
		
		public GameObject CacheGameObject
		{
			get
			{
				if(cachegameobj == null)
				{
					cachegameobj = base.gameObject;
				}
				return cachegameobj;
			}
		}
		public Transform CacheTransform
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

		/// <summary>
		/// オブジェクトの名前を返します。
		/// </summary>
		public string ObjName{
			get{
				return CacheGameObject.name;
			}
		}

		/// <summary>
		/// 背景画像を返します。
		/// </summary>
		public Transform BackGround{
			get{
				return background;
			}
		}

		/// <summary>
		/// 背景画像のスプライトを返します。
		/// </summary>
		public SpriteRenderer BackGroundSprite{
			get{
				if(background_sprite == null){
					// The lookup repeats on every call until a SpriteRenderer is found, so a
					// background without one costs a GetComponent each time.
					background_sprite = background.GetComponent<SpriteRenderer>();
				}
				return background_sprite;
			}
		}

		/// <summary>
		/// 初期化する
		/// </summary>
		public void Init(){
			var trans = base.transform;
			var childrens = trans.GetAllChildren<Transform>(true);
			// Clearing first means a repeated Init rebuilds the list from the current children and
			// calls Init again on each event.
			list.Clear ();
			foreach (var child in childrens) {
				AddList(child);
			}
		}

		/// <summary>
		/// 子オブジェクトに付いているアンカーを、メインカメラの中央基準に初期化する。
		/// </summary>
		public void AnchorInit(){
			// Enumerating a Transform yields only its direct children, and ordering by name fixes
			// the update order; children B and A are handled A then B.
			foreach(Transform child in from t in CacheTransform.Cast<Transform>() orderby t.name select t){
				var anchor = child.GetComponent<tk2dCameraAnchor>();
				if(anchor != null){
					anchor.AnchorCamera = Camera.main;
					anchor.AnchorOffsetPixels = Vector2.zero;
					anchor.AnchorPoint = tk2dBaseSprite.Anchor.MiddleCenter;
					anchor.ForceUpdateTransform();
				}
			}
		}

		private void AddList(Transform obj){
			var objevent = obj.GetComponent<BgObjEvent> ();
			// Skips children without a BgObjEvent and any event already listed, so each event is
			// initialised once per Init. That Init sets the BgObj layer and takes the nearest
			// StageBackground at or above the child, which is this group unless another one sits
			// in between.
			if (objevent != null && !list.Contains (objevent)) {
				objevent.Init();
				list.Add (objevent);
			}
		}
	}
}
