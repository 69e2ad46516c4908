/*
 * Serializable entry that pairs a position tag with a body sprite and a face sprite;
 * UITextWindowChara shows, tints and fills these entries.
 */
namespace UI.TextWindowExtention.Chara
{
	using System;
	using UnityEngine;

	[Serializable]
	public class CharaSprite
	{
		[SerializeField] private string point;
		[SerializeField] private UI2DSprite img;
		[SerializeField] private UI2DSprite face;

		private UIAnchor anchor;


		/// <summary>
		/// 画像の表示状態
		/// </summary>
		public bool IsImgActive
		{
			get{ return img.cachedGameObject.activeSelf; }
			set{ img.SetActive(value); }
		}

		/// <summary>
		/// 表情画像の表示状態
		/// </summary>
		public bool IsFaceActive
		{
			get{ return face.cachedGameObject.activeSelf; }
			set{ face.SetActive(value); }
		}

		public string GetPointTag
		{
			get{ return point; }
		}




		/// <summary>
		/// 画像のスプライトセット
		/// </summary>
		public Sprite SetImgSprite
		{
			set
			{
				// After the sprite is swapped, the anchors are updated and MakePixelPerfect
				// resizes the widget to the new sprite's native size.
				img.sprite2D = value;
				img.UpdateAnchors();
				img.MakePixelPerfect();
			}
		}

		/// <summary>
		/// 白黒化する
		/// </summary>
		public void GrayScale(bool isgray)
		{
			if(img != null){
				// Gray marks a character that is not speaking; white shows the sprite untinted.
				img.SetColor(isgray ? Color.gray : Color.white);
			}
		}

		/// <summary>
		/// 表情のスプライトをセット
		/// </summary>
		public Sprite SetFaceSprite
		{
			set{ face.sprite2D = value; }
		}
	}
}
