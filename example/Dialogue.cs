// The dialogue asset's content, as the scene's asset would hold it (placeholder lines written
// for this host). A line "name|text" has a speaker.
using EscapeSystem;
using UnityEngine;

namespace Example
{
	public static class Dialogue
	{
		/// <summary>
		/// Builds the asset in memory; the four calls share one "st1" level because Add reuses a
		/// level it finds by tag.
		/// </summary>
		public static TextDataAsset Asset()
		{
			var asset = ScriptableObject.CreateInstance<TextDataAsset>();
			Add(asset, "st1", "冒頭太鼓橋", "（夜の神社……どうしてここに？）", "（出口を探そう）");
			Add(asset, "st1", "休憩所移動", "（休憩所だ。おみくじの箱がある）");
			Add(asset, "st1", "おみくじ後", "（おみくじの棒が出てきた）", "（くじ箱の引き出しを調べよう）");
			Add(asset, "st1", "おみくじ確認後", "少女|そのお守り、大事にしてね。");
			return asset;
		}

		public static TextDataAsset.TextData Add(TextDataAsset asset, string level, string call, params string[] lines)
		{
			var lv = asset.levels.Find(l => l.leveltag == level);
			if (lv == null)
			{
				lv = new TextDataAsset.Level { leveltag = level };
				asset.levels.Add(lv);
			}
			var data = new TextDataAsset.TextData { calltag = call };
			foreach (var line in lines)
			{
				// A line with a bar gives the speaker before it and keeps only the last part as
				// text, so "a|b|c" has speaker "a" and text "c"; a line without one gets an empty
				// speaker.
				var parts = line.Split('|');
				data.dataobjs.Add(new TextDataAsset.DataObj
				{
					charaname = parts.Length > 1 ? parts[0] : string.Empty,
					text = parts[parts.Length - 1],
				});
			}
			// Drops any earlier call with this tag, so adding a call twice keeps only the newest.
			lv.calls.RemoveAll(c => c.calltag == call);
			lv.calls.Add(data);
			return data;
		}
	}
}
