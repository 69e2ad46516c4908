/*
 * Shows the active scene ID as two digit sprites, with the ones digit in stageids[0] and the tens
 * digit in stageids[1].
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class UIMenuNumber : MonoBehaviour, IUIObject
	{
		[SerializeField]
		private List<UISprite> stageids;

		public void Init(BaseGameManager _manager)
		{
			// For ID 7, "d2" gives "07", so ones is 7 and tens is 0, and the sprite names are
			// built from "menu_number_" with "07" and "00".
			var digits = SceneMerge.GetActiveSceneID().ToString("d2");
			var ones = 0;
			var tens = 0;
			int.TryParse(digits[1].ToString(), out ones);
			int.TryParse(digits[0].ToString(), out tens);
			stageids[0].spriteName = SpriteName(ones.ToString("d2"));
			stageids[1].spriteName = SpriteName(tens.ToString("d2"));
		}

		private string SpriteName(string spritename)
		{
			return PublicMethod.StringBuild("menu_number_", spritename);
		}
	}
}
