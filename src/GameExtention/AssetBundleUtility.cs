/*
 * Keeps a single persistent loader that points the bundle manager at the remote bundle folder,
 * waits for its manifest, then marks loading complete and hides the progress bar. Static members
 * forward to the instance, and tag lookups go to the assigned AssetBundleData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AssetBundles;

namespace GameExtention
{
	/// <summary>
	/// アセットバンドル用ユーティリティクラス。
	/// </summary>
	public class AssetBundleUtility : Singleton<AssetBundleUtility>
	{
		/// <summary>
		/// 読み込み進捗バー。
		/// </summary>
		[SerializeField]
		private DLProgressBar dlprogressbar;

		/// <summary>
		/// アセットバンドルへ格納する情報を格納するデータ。
		/// </summary>
		[SerializeField]
		private AssetBundleData data;

		/// <summary>
		/// ファイルが読み込まれたかどうかを返す
		/// </summary>
		public static bool IsLoaded{get;private set;}

		/// <summary>
		/// Only an instance that passes CheckInstance is renamed and kept across scene loads.
		/// </summary>
		private void Awake(){
			if (CheckInstance ()) {
				name = "AssetBundleUtility";
				DontDestroyOnLoad (gameObject);
			}
		}

		/// <summary>
		/// アセットバンドルの情報を読み込む。
		/// </summary>
		/// <returns></returns>
		public static Coroutine AsyncLoad(){
			return Instance._Init ();
		}

		/// <summary>
		/// 指定した名称（タグ）から指定したアセットを返す。
		/// </summary>
		/// <param name="assettag"></param>
		/// <returns></returns>
		public static UnityEngine.Object GetAsset(string assettag){
			return Instance._GetAsset (assettag);
		}

		/// <summary>
		/// スプライトの名前からアセットバンドルの母体となる名称（タグ）を取得する
		/// </summary>
		public static string GetAssetBundleTag(string filename){
			return Instance._GetAssetBundleTag(filename);
		}

		/// <summary>
		/// 初期化_本体
		/// </summary>
		/// <returns></returns>
		private Coroutine _Init(){
			// The returned Coroutine lets callers yield until loading finishes.
			return StartCoroutine (IInit ());
		}

		/// <summary>
		/// 初期化_処理
		/// </summary>
		/// <returns></returns>
		private IEnumerator IInit()
		{

			//アセットバンドルがすでに読み込まれていた場合は終了
			if (IsLoaded) {
				Debug.Log ("アセットバンドルの読み込みは既に終了しています。");
				yield break;
			}

			string bundleurl = "https://games.example/" + "sakura" + "/import/AssetBundles/";
			// The source URL must be set before Initialize so that the manifest request uses it.
			AssetBundleManager.SetSourceAssetBundleURL (bundleurl);
			var request = AssetBundleManager.Initialize ();


			//マニフェスト情報の読み込みが終わったら。
			yield return request;
			if (request != null)
			{
				//ダウンロードしていた場合は、dlprogressbar.ProgressEnd を呼ぶ
				//しなかった場合は、ILoadAssetを呼ぶ。
				if (!request.Update ())
				{
					// IsLoaded is set only on this branch. When Update returns true, the bar is
					// only hidden, and a later AsyncLoad runs the whole sequence again.
					yield return StartCoroutine(ILoadAsset ());
				}
				else
				{
					if (dlprogressbar != null)
					{
						yield return dlprogressbar.ProgressEnd();
					}
				}
			}

			yield return null;
		}

		/// <summary>
		/// アセットから母体となる名称（タグ）を取得する
		/// </summary>
		/// <returns>母体となる名称（タグ）</returns>
		/// <param name="filename">ファイルの名前</param>
		private string _GetAssetBundleTag(string filename){
			// Needs data assigned in the inspector; an unregistered name gives string.Empty.
			return data.GetAssetBundleTag (filename);
		}

		/// <summary>
		/// 指定した名称（タグ）から指定したアセットを返す。
		/// </summary>
		/// <param name="assettag"></param>
		/// <returns></returns>
		private UnityEngine.Object _GetAsset(string assettag){
			return data.GetAsset (assettag);
		}


		/// <summary>
		/// ファイルを読み込む
		/// </summary>
		/// <returns></returns>
		private IEnumerator ILoadAsset(){

			if (dlprogressbar != null) {
				dlprogressbar.IsActive = true;
			}

			// Set before the bar's wait, so readers already see true during the delay before the
			// bar hides.
			IsLoaded = true;
			if(dlprogressbar != null){
				yield return dlprogressbar.ProgressEnd ();
			}
		}
	}
}
