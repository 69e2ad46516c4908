using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>Called for each line before it is shown, to set up the speaker and speed.</summary>
	public delegate void TextWindowSetting(TextDataAsset.DataObj dataobj);

	/// <summary>
	/// The dialogue asset: levels (e.g. "st1") of calls (e.g. "冒頭太鼓橋"), each a list of lines,
	/// and the characters' sprites. Its content is the scene's asset.
	/// </summary>
	public class TextDataAsset : ScriptableObject
	{
		/// <summary>Hooks run at the start or end of a call or of a line.</summary>
		[Serializable]
		public class EventObj
		{
			public Action action;
			public IEnumerator ienumerator;
		}

		[Serializable]
		public class DataObj
		{
			public string text = string.Empty;
			public string charatag;
			public string charaname;
			public float sendspeed;
			public string point;
			public string facetag;
			public EventObj start = new EventObj();
			public EventObj end = new EventObj();
		}

		[Serializable]
		public class TextData
		{
			public string calltag;
			public List<DataObj> dataobjs = new List<DataObj>();
			public EventObj start = new EventObj();
			public EventObj end = new EventObj();
		}

		[Serializable]
		public class Level
		{
			public string leveltag;
			public List<TextData> calls = new List<TextData>();
		}

		[Serializable]
		public class FaceData
		{
			public string facetag;
			public Sprite sprite;
		}

		[Serializable]
		public class CharaData
		{
			public string charatag;
			public Sprite chara;
			public List<FaceData> faces = new List<FaceData>();

			public Sprite GetFaceSprite(string facetag)
			{
				var face = faces.FirstOrDefault(f => f.facetag == facetag);
				return face != null ? face.sprite : null;
			}
		}

		public List<Level> levels = new List<Level>();
		public List<CharaData> charas = new List<CharaData>();

		/// <summary>The stored call itself, so hooks set on it are seen when it is shown; null when missing.</summary>
		public TextData GetTextData(string leveltag, string calltag)
		{
			var level = levels.FirstOrDefault(l => l.leveltag == leveltag);
			return level != null ? level.calls.FirstOrDefault(c => c.calltag == calltag) : null;
		}

		public CharaData GetCharaData(string charatag)
		{
			return charas.FirstOrDefault(c => c.charatag == charatag);
		}
	}
}
