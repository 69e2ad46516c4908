using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// Downloads the hint and answer texts. Each line of a file is "key&lt;TAB&gt;text", with "\n" in
	/// the text for a line break.
	/// </summary>
	public class HintTextDL : MonoBehaviour
	{
		private Dictionary<string, string> datas = new Dictionary<string, string>();
		private int stageid = -1;

		public Coroutine Init(params string[] paths)
		{
			return StartCoroutine(IDownload(paths));
		}

		/// <summary>With a stage id, GetData(key) reads the key of that stage ("hint" → "hint_03").</summary>
		public Coroutine Init(int id, params string[] paths)
		{
			stageid = id;
			return Init(paths);
		}

		public string GetData(string key)
		{
			return GetData(key, stageid);
		}

		public string GetData(string key, int id)
		{
			var datakey = id < 0 ? key : PublicMethod.StringBuild(key, "_", id.ToString("d2"));
			string text;
			return datas.TryGetValue(datakey, out text) ? text : string.Empty;
		}

		private IEnumerator IDownload(string[] paths)
		{
			foreach (var path in paths)
			{
				var www = new WWW(path);
				yield return www;
				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.LogWarning("ヒントの取得に失敗しました: " + path + " " + www.error);
					continue;
				}
				foreach (var line in www.text.Split('\n'))
				{
					var pair = line.TrimEnd('\r').Split(new[] { '\t' }, 2);
					if (pair.Length == 2) datas[pair[0]] = pair[1].Replace("\\n", "\n");
				}
			}
		}
	}
}
