/*
 * Plays the assigned ParticleSystem, or the one on this object, whenever the component is enabled;
 * ExecuteInEditMode lets Awake fill the reference in the editor too.
 */
using UnityEngine;

//Editor上でインスペクター開いた時にCacheをするように
[ExecuteInEditMode]
public class ParticleBuffer : MonoBehaviour
{
   [SerializeField]
   ParticleSystem self;
   [SerializeField]
   float time;

   void Awake()
   {
      if (self == null)
         self = gameObject.GetComponent<ParticleSystem>();
   }

   void OnEnable()
   {
      if (self != null) self.Play();
   }
   void OnDisable()
   {
      if (self != null)
      {

      }
   }

}
