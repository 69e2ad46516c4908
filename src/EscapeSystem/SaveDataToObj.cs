using UnityEngine;

namespace EscapeSystem
{
	/// <summary>Hides its object once the Session flag it names is set (an item already taken).</summary>
	public class SaveDataToObj : MonoBehaviour
	{
		[SerializeField]
		private string sessiontag;

		public void DataSet()
		{
			if (!string.IsNullOrEmpty(sessiontag) && Session.GetBool(sessiontag)) gameObject.SetActive(false);
		}
	}
}
