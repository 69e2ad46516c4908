/*
 * Gives reference components the game manager, show and close delegates, and a flag marking text
 * output in progress.
 */
using UnityEngine;
using EscapeSystem.ObjReferenceInterface;
namespace EscapeSystem.ObjReferenceInterface
{
   public class ReferenceEvent : MonoBehaviour
   {
      //ゲームマネージャー
      protected BaseGameManager manager;
      //イベント
      #region Delegate
      public Event.Show OnShow;
      public Event.Close OnClose;
      #endregion
      //テキスト出力中かどうかのフラグ
      protected bool istextshow;
   }
}
