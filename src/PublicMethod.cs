using System.Text;
using UnityEngine;

public static class PublicMethod
{
	public static string StringBuild(params object[] values)
	{
		var builder = new StringBuilder();
		foreach (var value in values) builder.Append(value);
		return builder.ToString();
	}

	/// <summary>Percent-encodes the text for a URL, as a mailto subject needs.</summary>
	public static string MyEscapeURL(this string self)
	{
		return System.Uri.EscapeDataString(self);
	}

	public static GameObject PrefabMake(GameObject prefab)
	{
		return Object.Instantiate(prefab);
	}
}
