using System.Collections;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Loads the game's settings (Resources/settings.xml) into PlayerPrefs: each element is a
/// string, int or float with its key.
/// </summary>
public static class LoadXmlUtility
{
	public static IEnumerator ILoad()
	{
		var asset = Resources.Load<TextAsset>("settings");
		if (asset == null)
		{
			Debug.LogWarning("settings.xml がありません");
			yield break;
		}
		foreach (var element in XDocument.Parse(asset.text).Root.Elements())
		{
			var key = (string)element.Attribute("key");
			switch (element.Name.LocalName)
			{
			case "int":
				PlayerPrefs.SetInt(key, int.Parse(element.Value));
				break;
			case "float":
				PlayerPrefs.SetFloat(key, float.Parse(element.Value, System.Globalization.CultureInfo.InvariantCulture));
				break;
			default:
				PlayerPrefs.SetString(key, element.Value);
				break;
			}
		}
		yield return null;
	}
}
