using UnityEngine;

namespace GameExtention
{
	/// <summary>A web view inside the NGUI menu.</summary>
	public class NGUIWebview : MonoBehaviour
	{
	}
}
