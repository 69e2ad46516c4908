/*
 * Manages the speaker images of the text window. AllDisable hides every body image. Show
 * highlights the entry whose point tag matches the line, grays all the others and loads its body
 * and face sprites from the asset.
 */
namespace UI
{
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using EscapeSystem;
	using UI.TextWindowExtention.Chara;

	public class UITextWindowChara : MonoBehaviour
	{
		[SerializeField] private List<CharaSprite> charas;


		/// <summary>
		/// 全非表示
		/// </summary>
		public void AllDisable()
		{
			charas.ForEach((chara) => {
				chara.IsImgActive = false;
			});
		}

		/// <summary>
		/// 表示
		/// </summary>
		public void Show(TextDataAsset textasset, TextDataAsset.DataObj dataobj)
		{
			var nonchoices = charas.Where((chara) => {
				return chara.GetPointTag != dataobj.point;
			}).ToList();
			var actimg = charas.Where((chara) => {
				return chara.GetPointTag == dataobj.point;
			}).FirstOrDefault();
			
			// When no entry matches the line's point, nothing changes, so earlier images and tints
			// stay as they were.
			if(actimg != null){
				actimg.IsImgActive = true;
				actimg.GrayScale(false);
				if(nonchoices != null){
					for(int i=0; i<nonchoices.Count; i++){
						nonchoices[i].GrayScale(true);
					}
				}

				var charadata = textasset.GetCharaData(dataobj.charatag);
				actimg.SetImgSprite = charadata.chara;
				// A face sprite is loaded only when the line names a face tag.
				actimg.IsFaceActive = !string.IsNullOrEmpty(dataobj.facetag);

				if(actimg.IsFaceActive){
					actimg.SetFaceSprite = charadata.GetFaceSprite(dataobj.facetag);
				}
			}			
		}
	}
}
