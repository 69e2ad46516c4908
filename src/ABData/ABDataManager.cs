using System.Collections;
using UnityEngine;
using GameExtention;

namespace ABData
{
	/// <summary>Makes the asset-bundle data ready before the stage starts.</summary>
	public class ABDataManager : Singleton<ABDataManager>
	{
		public Coroutine Init()
		{
			return StartCoroutine(IInit());
		}

		private IEnumerator IInit()
		{
			if (AssetBundleUtility.Instance != null) yield return AssetBundleUtility.AsyncLoad();
		}
	}
}
