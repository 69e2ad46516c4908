/*
 * Stores the game manager and returns the component of type T on this same GameObject, or nothing
 * when there is none.
 */
using UnityEngine;
using System.Collections.Generic;
using EscapeSystem.ObjReferenceInterface;

namespace EscapeSystem
{
   public class ObjReferenceGroup : MonoBehaviour
   {
      BaseGameManager manager;
      List<IReference> objs = new List<IReference>();

      public void Init(BaseGameManager _manager)
      {
         manager = _manager;
      }

      public T GetInstance<T>()
      {
         return gameObject.GetComponent<T>();
      }

   }
}
