using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameExtention
{
	/// <summary>
	/// アセットバンドルを使ったダウンロード処理中に表示する進捗状況バーのスクリプト。
	/// </summary>
	public class DLProgressBar : MonoBehaviour
	{
		/// <summary>
		/// 本体
		/// </summary>
		[SerializeField]
		private GameObject body;

		/// <summary>
		/// 進捗を％表示するラベル
		/// </summary>
		[SerializeField]
		private UILabel progresslabel;

		/// <summary>
		/// UI2DSpriteのサイズを利用した進捗表示バー。
		/// </summary>
		[SerializeField]
		private UIBasicSprite progressbar;

		/// <summary>
		/// ラベルの再描画の際に利用する値。
		/// パフォーマンスを最適化するために適度な値を指定してください。
		/// </summary>
		[SerializeField]
		[MyRange(0.0f,1.0f)]
		private float waittime = 0.25f;

		/// <summary>
		/// 本体の表示状態
		/// </summary>
		public bool IsActive{
			get{ return body.activeSelf;}
			set{body.SetActive(value);}
		}

		/// <summary>
		/// 進捗状況を更新する時に使うメソッド。
		/// </summary>
		/// <param name="count">Count.</param>
		/// <param name="maxcount">Maxcount.</param>
		public void ProgressUpdate(int count , int maxcount){
			// Divides by maxcount-1, so the last index (count = maxcount-1) gives 100%; maxcount
			// 5, count 2 gives 0.5. With a maxcount of 1 the only index is the last.
			float value = maxcount > 1 ? count / (float)(maxcount - 1) : 1f;
			if(progresslabel != null){
				progresslabel.text = value.ToString("0.00%");
			}
			if(progressbar != null){
				progressbar.fillAmount = value;
			}
		}

		/// <summary>
		/// ラベルの再描画が行われる前に消さない様に停止させる。
		/// </summary>
		public Coroutine ProgressEnd(){
			return StartCoroutine (IProgressEnd());
		}

		/// <summary>
		/// ラベルの再描画が行われる前に消さない様に停止させる。
		/// </summary>
		IEnumerator IProgressEnd(){
			// The wait lets the last label update appear before the body is hidden.
			yield return new WaitForSeconds(waittime);
			IsActive = false;
		}
	}

}
