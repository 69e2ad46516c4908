using UnityEngine;

/// <summary>A UI part shown and hidden through its body object.</summary>
public class BodyBase : MonoBehaviour
{
	[SerializeField]
	private GameObject body;

	public bool IsActive
	{
		get { return body.activeSelf; }
		set { body.SetActive(value); }
	}
}
