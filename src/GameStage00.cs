/*
 * Keeps the base initialization and fade handling but changes the escape door: before the stage is
 * cleared a tap only shakes it, and afterwards it opens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameStage00 : BaseGameManager
{
   protected override IEnumerator IInit()
   {
      yield return StartCoroutine(base.IInit());
   }
   protected override IEnumerator IFadeEnd()
   {
      yield return StartCoroutine(base.IFadeEnd());
   }
   protected override void EscapeDoorOpen(bool isfirst = true)
   {
      if (!IsCleared)
         GetEscapeDoor.OnTap();
      else
         base.EscapeDoorOpen();
   }
}
