// Replacement for the audio toolkit (outside library, not available here): the controller's
// static calls the game makes, its audio items (id and clip length) as scene data. Sound is a
// device: nothing is played, but a clip "plays" for its length on the simulated clock.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;
	public static T Instance
	{
		get
		{
			if (instance == null) instance = UnityEngine.Object.FindObjectOfType<T>();
			return instance;
		}
	}
}

[Serializable]
public class AudioItem
{
	public string id;
	public float length = 0.5f;
	public AudioItem() { }
	public AudioItem(string id, float length) { this.id = id; this.length = length; }
}

public class AudioObject : UnityEngine.Object
{
	public float clipLength;
}

public class AudioController : SingletonMonoBehaviour<AudioController>
{
	public List<AudioItem> items = new List<AudioItem>();
	/// <summary>Every id played, in order, for the host to read.</summary>
	public List<string> played = new List<string>();
	public string music;
	Dictionary<string, float> endtimes = new Dictionary<string, float>();

	public static AudioObject Play(string audioID)
	{
		var ac = Instance;
		if (ac == null) { Debug.LogWarning("No AudioController: " + audioID); return null; }
		var item = ac.items.FirstOrDefault(i => i.id == audioID);
		if (item == null) { Debug.LogWarning("No audio item is named " + audioID); return null; }
		ac.played.Add(audioID);
		ac.endtimes[audioID] = Time.time + item.length;
		return new AudioObject { name = audioID, clipLength = item.length };
	}
	public static bool IsPlaying(string audioID)
	{
		var ac = Instance;
		float end;
		return ac != null && ac.endtimes.TryGetValue(audioID, out end) && Time.time < end;
	}
	public static AudioObject PlayMusic(string audioID)
	{
		var obj = Play(audioID);
		if (obj != null) Instance.music = audioID;
		return obj;
	}
	public static bool StopMusic(float fadeOut = 0f)
	{
		var ac = Instance;
		if (ac == null || ac.music == null) return false;
		ac.endtimes.Remove(ac.music);
		ac.music = null;
		return true;
	}
}
