using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The stage scene and the shared "UI" scene merged into one, and the ids and tags derived from
/// the active scene's name ("Stage03" is stage 3).
/// </summary>
public static class SceneMerge
{
	/// <summary>Loads the "UI" scene beside the active one, unless it is already loaded.</summary>
	public static IEnumerator LoadScenes()
	{
		if (!SceneManager.GetSceneByName("UI").isLoaded)
			yield return SceneManager.LoadSceneAsync("UI", LoadSceneMode.Additive);
	}

	public static Scene GetScene(string scenename)
	{
		return SceneManager.GetSceneByName(scenename);
	}

	public static string GetActiveSceneName()
	{
		return SceneManager.GetActiveScene().name;
	}

	/// <summary>The digits of the active scene's name; 0 when it has none.</summary>
	public static int GetActiveSceneID()
	{
		int id;
		var digits = Regex.Match(GetActiveSceneName() ?? string.Empty, @"\d+").Value;
		return int.TryParse(digits, out id) ? id : 0;
	}

	public static string GetActiveSceneID(string prefix)
	{
		return PublicMethod.StringBuild(prefix, GetActiveSceneID());
	}

	public static string GetActiveSceneID(string prefix, string format)
	{
		return PublicMethod.StringBuild(prefix, GetActiveSceneID().ToString(format));
	}

	public static string NextStageSceneName()
	{
		return PublicMethod.StringBuild("Stage", (GetActiveSceneID() + 1).ToString("d2"));
	}

	public static bool IsStage(string scenename)
	{
		return Application.CanStreamedLevelBeLoaded(scenename);
	}
}
