using UnityEngine;

/// <summary>
/// The live object of T, found again after a scene change (a subclass counts, so a stage is the
/// BaseGameManager instance).
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null) instance = (T)FindObjectOfType(typeof(T));
			return instance;
		}
	}

	/// <summary>Keeps the first instance and removes any later copy.</summary>
	protected bool CheckInstance()
	{
		if (Instance == null || Instance == this)
		{
			instance = this as T;
			return true;
		}
		Destroy(this);
		return false;
	}
}
