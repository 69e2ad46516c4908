/*
 * Shows the active scene number with digit sprites and plays a chain animation. Init maps each
 * digit of the scene ID to a sprite. AnimaEffect activates the chains, fades the loading text out,
 * waits for the animation to stop and then hides the chains again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UI;

public class PrisonEffect : MonoBehaviour
{
   [SerializeField]
   Animation chains;
   [SerializeField]
   List<Image> stageid;
   [SerializeField]
   List<Sprite> numbers;
   bool ischainfinish;

   public void Init()
   {
      // The scene ID is formatted as two digits, e.g. 7 becomes "07", so ones is 7 and tens is 0.
      string digits = SceneMerge.GetActiveSceneID().ToString("d2");
      int ones = 0;
      int tens = 0;
      int.TryParse(digits[1].ToString(), out ones);
      int.TryParse(digits[0].ToString(), out tens);
      // Index 0 of stageid gets the ones digit and index 1 the tens, so numbers needs a sprite for
      // each digit 0 to 9. An ID of 100 or more has three characters, and only the first two are
      // read, so 123 shows 2 and 1.
      stageid[0].sprite = numbers[ones];
      stageid[1].sprite = numbers[tens];
   }

   public Coroutine AnimaEffect()
   {
      chains.gameObject.SetActive(true);
      return StartCoroutine(IAnimaEffect());
   }

   //アニメーション待機メソッド
   IEnumerator IAnimaEffect()
   {
      yield return CameraFade.ILoadingTextFadeOut(0.1f);
      chains.Play();
      // WaitWhile checks isPlaying each frame, so the chains are hidden in the frame after the
      // clip stops.
      yield return new WaitWhile(() => chains.isPlaying);
      chains.gameObject.SetActive(false);
      yield return null;
   }

   //アニメーション終了判定メソッド
   public void ChainAnimaFinish()
   {
      ischainfinish = true;
   }
}
