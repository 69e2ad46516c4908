/*
 * Drives one Unity Light's color from a serialized list of tagged HSV colors. A coroutine cycles
 * through the list, easing toward each entry, while the other methods snap or ease to the entry
 * with a matching tag, or change intensity, saturation and value through HSV conversions. Every
 * color method writes the same light.color, so a running cycle overrides them on the next frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace EscapeSystem {

	public class AmbienteLight : MonoBehaviour {
		
		#region PROPERTY

		[SerializeField]
		private Light light;
		[SerializeField]
		private List<LightOption> lightoptions;
		#endregion

		#region METHOD

		public Coroutine LerpLight (float interval)
		{
			return StartCoroutine (ILerpLight (interval));
		}

		/// <summary>
		/// Runs until stopped and needs a non-empty list. Each frame it lerps toward the current
		/// option with t = elapsed/5, which Color.Lerp clamps at 1. With interval 10, the target is
		/// reached after 5 seconds and held for 5 more. The loop then advances, wrapping from the
		/// last option to index 0.
		/// </summary>
		private IEnumerator  ILerpLight (float interval)
		{
			var starttime = Time.realtimeSinceStartup;
			var diff = Time.realtimeSinceStartup - starttime;
			LightOption option = lightoptions [0];
			var count = 0;
			while (true) {
				diff = Time.realtimeSinceStartup - starttime;
				light.color = Color.Lerp (light.color, option.GetColor, diff / 5f);
				if (diff >= interval) {
					
					diff = 0;
					starttime = Time.realtimeSinceStartup;
					count = count >= lightoptions.Count-1 ? 0 : count + 1;

					option = lightoptions [count];
				}
				yield return null;
			}
		}

		public void SetLightColor (string searchtag)
		{	
			// Only the first option with that tag is used, and no match leaves the color
			// unchanged.
			var match = lightoptions.Where (option => {
				return option.GetSearchTag == searchtag; 
			}).FirstOrDefault ();
			if (match != null) {
				light.color = match.GetColor;
			}
		}

		public void LerpLightColor (string searchtag, float t)
		{
			var match = lightoptions.Where (option => {
				return option.GetSearchTag == searchtag; 
			}).FirstOrDefault ();
			if (match != null) {
				// Called every frame with a small t, this eases toward the target.
				light.color = Color.Lerp (light.color, match.GetColor, t);
			}
		}

		public void SetLightIntensity (float intensity)
		{
			light.intensity = intensity;
		}

		public void SetColorSaturation (float s)
		{
			var hsv = new GameExtention.HSV (light.color);
			hsv.Saturation = s;
			light.color = hsv.ToColor;
		}

		public void SetColorValue (float v)
		{
			var hsv = new GameExtention.HSV (light.color);
			hsv.Value = v;
			light.color = hsv.ToColor;
		}

		public void AddColorSaturation (float s)
		{
			var hsv = new GameExtention.HSV (light.color);
			hsv.Saturation += s;
			light.color = hsv.ToColor;
		}

		public void AddColorValue (float v)
		{
			var hsv = new GameExtention.HSV (light.color);
			hsv.Value += v;
			light.color = hsv.ToColor;
		}

		public float GetValue ()
		{
			return GameExtention.ColorExtention.ToValue (light.color);
		}
		#endregion

		#region InnerClass

		[Serializable]
		public class LightOption
		{
			#region PROPERTY

			public string GetSearchTag{ get { return searchtag; } }

			public Color GetColor{ get { return lightcolor.ToColor; } }

			[SerializeField]
			private string searchtag;
			[SerializeField]
			private LightType lighttype;
			[SerializeField]
			private GameExtention.HSV lightcolor;
			#endregion
		}

		#endregion

	}
}
