/*
 * Drives the escape door's Animator and tap collider and hands off to the stage-clear screen. Init
 * stores the manager and picks a randomized fade time from the same PlayerPrefs keys the manager
 * reads, then passes that time and ClearButtonAnimaEnd to the stage-clear UI. Tapping plays a
 * shake with the collider off until TapAnimaFinish restores it. Open plays the open animation,
 * AnimationEnd unlocks the background and enables the clear collider, and ClearTransition starts
 * either the fade or the clear event.
 */
using UnityEngine;
using System;
using System.Collections;

namespace EscapeSystem.ObjReference
{
   ///<summary> 画面左上にある脱出扉のコントロール </summary>
   public class EscapeDoor : MonoBehaviour
   {
      [SerializeField]
      Animator anima;
      [SerializeField]
      BoxCollider2D coll2d;
      [SerializeField]
      GameObject clearcoll2d;
      private BaseGameManager manager;
      bool ishalfopen;
      float fadetime;
      bool clearanima;

      public bool IsVertical { get; set; }
      /// <summary>
      /// Reads false and ignores writes when no collider is assigned.
      /// </summary>
      public bool IsColl2D
      {
         get { return coll2d != null ? coll2d.enabled : false; }
         set
         {
            if (coll2d != null) coll2d.enabled = value;
         }
      }

      /// <summary>
      /// Re-enabling the object restores the tap collider.
      /// </summary>
      void OnEnable()
      {
         if(!IsColl2D) IsColl2D = true;
      }

      public void Init(BaseGameManager _manager)
      {
         manager = _manager;
         //演出関連設定
         clearanima = PlayerPrefs.GetString("clearanima", "off") == "on";
         string range = PlayerPrefs.GetString("fadetime", "2.8,3.0");
         float min = 0;
         float max = 0;
         float.TryParse(range.Split(',')[0], out min);
         float.TryParse(range.Split(',')[1], out max);
         fadetime = UnityEngine.Random.Range(min, max);
         manager.GetUIManager.GetStageClear.FadeInit(fadetime, ClearButtonAnimaEnd);

      }
      public void Open(bool isfirst = true)
      {
         //ドア開く(左)アニメーションにColliderを出すアニメーションイベントを付ける
         IsColl2D = false;
         // IsVertical picks the upward or sideways variant; the collider is off so the door cannot
         // be tapped while opening.
         AnimationPlay(!IsVertical?"ドア開く(左)":"ドア開く(上)");
      }
      void AnimationEnd()
      {
         //アニメーション終了(進化画面に戻る時にタップされてしまわないようにちょっと待つ)
         CoroutineCommon.Wait(() =>
         {
            // Releases the background collider lock that EscapeDoorOpen set.
            manager.GetBgObj.IsCollLock = false;
            //rind2dに変える
            clearcoll2d.SetActive(true);
         });
      }
      public void ClearTransition()
      {
         // With a positive fade time and clearanima on, the stage-clear fade that Init paired with
         // ClearButtonAnimaEnd runs. Otherwise, the clear stage and the UI camera are shown at
         // once.
         manager.GetBgObj.IsCollLock = true;
         //rind2dに変える
         clearcoll2d.SetActive(false);
         //フェードが遅い場合は早く終わらせる
         if(fadetime > 0 && clearanima)
            manager.GetUIManager.GetStageClear.FadeStart();
         else
         {
            //Animation状態のカメラに切り替えて「今のあなたの状況」を表示
            manager.GetBgObj.ActiveStage("ステージクリア", "ステージクリア");
            manager.GetUIManager.GetUICamera.cachedCamera.enabled = true;
            manager.GetUIManager.GetStageClear.EventStart();
         }
      }
      public void OnTap()
      {
         // Horizontal doors drop the collider during the shake, while vertical ones keep it
         // enabled.
         if (!IsVertical) IsColl2D = false;
         AnimationPlay(!IsVertical ? "ドア揺れる(左右)" : "ドア揺れる(上下)");
      }
      //揺れるアニメーションの一回分終わったら呼ばれる
      //Coll2Dをtrueに戻す
      private void TapAnimaFinish()
      {
         IsColl2D = true;
      }
      public void SetHalfOpen(Action finished)
      {
         AnimationPlay("半開き");
      }
      public void HalfOpenWait()
      {
         //半開き(待機)アニメーションにColliderを出すアニメーションイベントを付ける
         if (ishalfopen && gameObject.activeInHierarchy)
            AnimationPlay("半開き(待機)");
      }
      private void HalfOpenFinish()
      {
         //半開き(待機)終わったら
         ishalfopen = true;
      }

      IEnumerator IFade()
      {
         CameraFade.IsLoadingTextShow = false;
         yield return CameraFade.Start(CameraFade.Mode.In, fadetime);
         //80%を非アクティブにしてきゅーぶ表示
         manager.GetBgObj.ActiveStage("ステージクリア", "ステージクリア");
         manager.GetUIManager.GetUICamera.cachedCamera.enabled = true;
         manager.GetUIManager.GetStageClear.EventStart();
      }

      void AnimationPlay(string animatag)
      {
         // Without an Animator, every play request goes straight to the stage-clear fade.
         if (anima != null)
            anima.Play(animatag);
         else
         {
            manager.GetUIManager.GetStageClear.FadeStart();
         }
      }

      void ClearButtonAnimaEnd()
      {
         manager.GetBgObj.ActiveStage("ステージクリア", "ステージクリア");
         manager.GetUIManager.GetUICamera.cachedCamera.enabled = true;
         manager.GetUIManager.GetStageClear.EventStart();
      }

   }
}
