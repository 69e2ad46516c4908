// Stand-ins for the maker's services: the promotion web page (no page can load here), the log
// server (the stand-in logs what would be posted), the asset-bundle server (never called) and
// the native pop-up's result type.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActPackage : MonoBehaviour
{
	public bool display;
	public Action<bool> OnUniWebComplete;
	public bool isclosed;
	public bool EnableDisplay() { return display; }
	public void LoadUniWebView()
	{
		if (OnUniWebComplete != null) OnUniWebComplete(false);
	}
	public void Close() { isclosed = true; }
}

public static class ActTransmission
{
	public class PostData
	{
		public string key;
		public object value;
		public PostData(string key, object value) { this.key = key; this.value = value; }
		public override string ToString() { return key + "=" + value; }
	}

	public static class DataTransmission
	{
		/// <summary>What would have been posted, in order.</summary>
		public static List<string> posted = new List<string>();
		public static IEnumerator LogToServer(params PostData[] datas)
		{
			var line = string.Join("&", Array.ConvertAll(datas, d => d.ToString()));
			posted.Add(line);
			Debug.Log("LogToServer (not sent): " + line);
			yield break;
		}
	}
}

namespace AssetBundles
{
	public class AssetBundleLoadManifestOperation : IEnumerator
	{
		public object Current { get { return null; } }
		public bool MoveNext() { return false; }
		public void Reset() { }
		/// <summary>False: nothing more to load.</summary>
		public bool Update() { return false; }
	}

	public static class AssetBundleManager
	{
		public static void SetSourceAssetBundleURL(string url) { }
		/// <summary>No bundle server: the operation ends at once and nothing is fetched.</summary>
		public static AssetBundleLoadManifestOperation Initialize() { return new AssetBundleLoadManifestOperation(); }
	}
}

public enum MNDialogResult { YES, NO }
