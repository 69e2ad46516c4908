using System.Collections.Generic;

/// <summary>
/// In-memory flags of the stage being played (items held, events seen); cleared when the stage
/// ends.
/// </summary>
public static class Session
{
	private static Dictionary<string, bool> bools = new Dictionary<string, bool>();

	public static bool GetBool(string key, bool defaultvalue = false)
	{
		bool value;
		return bools.TryGetValue(key, out value) ? value : defaultvalue;
	}

	public static void SetBool(string key, bool value)
	{
		bools[key] = value;
	}

	public static void AllDelete()
	{
		bools.Clear();
	}
}
