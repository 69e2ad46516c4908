/*
 * Adds IsActive overloads to GameObject: one sets the object's own active flag, and the other
 * reads activeSelf, which ignores whether parents are active.
 */
using UnityEngine;
//GameObjectの拡張
//今まではGameObject GOO = this.gameObject;と書いて格納していたが
//既存のgameObjectにメソッド追加してしまおう(拡張メソッド)
//staticクラスで宣言
//はじめの引数に拡張するクラスを書く。
//何個も引数を増やすと機能しないのでそれぞれなら引数の数等で処理を分けたほうが良いだろう
public static class GameObjectExtention
{
   public static void IsActive(this GameObject self,bool isactive)
   {
      self.SetActive(isactive);
   }

   public static bool IsActive(this GameObject self)
   {
      return self.activeSelf;
   }
}
