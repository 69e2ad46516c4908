/*
 * Holds a list of tag and sprite-name pairs: SetABData appends a pair, and GetAssetBundleTag finds
 * the bundle tag recorded for a sprite name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AssetBundles;

namespace GameExtention
{
	/// <summary>
	/// アセットバンドルの情報を格納するデータオブジェクト。
	/// </summary>
	[Serializable]
	public class ABDataObj
	{
		/// <summary>
		/// これはファイルの名前ではありません。
		/// アセット取得に母体となるアセットバンドルデータの名称(タグ)です。
		/// </summary>
		[SerializeField]
		private string abtag;
		/// <summary>
		/// アセットバンドルに格納されているスプライトの名前。
		/// ファイル名ではありませんが、生成されるアセットバンドルのファイル名はこの名前と同じになる予定です。
		/// </summary>
		[SerializeField]
		private string spritename;

		public ABDataObj(string _abtag, string _spritename)
		{
			this.abtag = _abtag;
			this.spritename = _spritename;
		}

		public string GetABTag {get{
				return abtag;
			}}

		/// <summary>
		/// アセットバンドルに格納されているスプライトの名前を返します。
		/// </summary>
		public string GetSpriteName{get{
				return spritename;
			}}

		/// <summary>
		/// スプライトのファイル名(拡張子付)を返します。
		/// </summary>
		public string GetFileName{get{
				// Appends the extension to the sprite name, so door gives door.png.
				return spritename + ".png";
			}}
	}



	/// <summary>
	/// アセットバンドルに格納するオブジェクトのデータ(Excelの様な...)。
	/// </summary>
	public class AssetBundleData : ScriptableObject
	{
		/// <summary>
		/// アセットバンドルに格納する対象のオブジェクトを格納するリスト。
		/// </summary>
		[SerializeField]
		private List<ABDataObj> abdatas = new List<ABDataObj>();

		/// <summary>
		/// 格納している情報の数を返します。
		/// </summary>
		public int GetDataCount{get{
				// A null list is reported as zero entries.
				if(abdatas == null)return 0;
				return abdatas.Count;
			}}

		/// <summary>
		/// 初期化
		/// </summary>
		public void EditorClear(){
			abdatas.Clear ();
		}

		public void Init(){
		}

		public void SetABData(string abtag, string spritename){
			// Duplicates are kept, but the lookup only ever finds the first pair added for a
			// sprite name.
			abdatas.Add (new ABDataObj (abtag, spritename));
		}

		public void AddData(string key , UnityEngine.Object value){
		}

		public string GetAssetBundleTag(string filename){
			// Sprite names must match exactly; with no match FirstOrDefault gives null and the
			// method returns string.Empty, so an unregistered name yields an empty string.
			var element = abdatas.Where (e => e.GetSpriteName == filename).FirstOrDefault ();
			return element != null ? element.GetABTag : string.Empty;
		}

		public UnityEngine.Object GetAsset(string assettag){
			return null;
		}
	}

}
