using UnityEngine;

namespace EscapeSystem
{
	/// <summary>A background that background objects belong to; its name is the object's name.</summary>
	public class StageBackground : MonoBehaviour
	{
		public string Name { get { return gameObject.name; } }
	}
}
