using UnityEngine;


namespace GameExtention
{
	/// <summary>
	/// Extension methods that convert a Color to the HSV struct and read single components from it.
	/// </summary>
	public static class ColorExtention
	{
		/// <summary>
		/// RGBの色をHSVに変換する
		/// </summary>
		/// <param name="self">RGBの色　</param>
		/// <returns>HSV</returns>
		public static HSV ToHSV (this Color self)
		{
			float h = 0.0F;
			float s = 0.0F;
			float v = 0.0F;

			float min = Mathf.Min (new float[] {
				self.r,
				self.g,
				self.b
			});
			float max = Mathf.Max (new float[] {
				self.r,
				self.g,
				self.b
			});
	
			//色相（Hue）
			if (min == max) {
				h = 0;
			} else if (min == self.b) {
				// Sector choice depends on which channel is smallest; each formula gives degrees
				// that are then divided by 360.
				h = 60 * (self.g - self.r) / (max - min) + 60;
			} else if (min == self.r) {
				h = 60 * (self.b - self.g) / (max - min) + 180;
			} else if (min == self.g) {
				h = 60 * (self.r - self.b) / (max - min) + 300;
			}
			h /= 360;
	
			//明度（Value）
			v = max;
	
			//彩度（Saturation）
			s = max - min;

			return new HSV(h, s, v);
		}


		/// <summary>
		/// 色(RGB)から色相(Hue)を返す
		/// </summary>
		/// <param name="self">色(RGB)</param>
		/// <returns>色相 from RGB</returns>
		public static float ToHue(this Color self){
			return self.ToHSV ().Hue;
		}

		/// <summary>
		/// 色(RGB)から彩度という概念を返す
		/// </summary>
		/// <param name="self">色(RGB)</param>
		/// <returns>彩度という概念 from RGB</returns>
		public static float ToSaturation(this Color self){
			return self.ToHSV ().Saturation;
		}

		/// <summary>
		/// 色(RGB)から明度を返す
		/// </summary>
		/// <param name="self">色(RGB)</param>
		/// <returns>明度 from RGB</returns>
		public static float ToValue( this Color self){
			return self.ToHSV ().Value;
		}

		/// <summary>
		/// 色(RGB)に色相(Hue)を設定する
		/// </summary>
		/// <param name="self">sef</param>
		/// <param name="hue">設定したい色相(Hue)</param>
		public static void SetHue( this ref Color self , float hue){
			HSV hsv = self.ToHSV ();
			hsv.Hue = hue;
			self = hsv.ToColor;
		}

		/// <summary>
		/// 色(RGB)に彩度を設定する
		/// </summary>
		/// <param name="self">self</param>
		/// <param name="saturation">設定したい彩度</param>
		public static void SetSaturation( this ref Color self , float saturation){
			HSV hsv = self.ToHSV ();
			hsv.Saturation = saturation;
			self = hsv.ToColor;
		}

		/// <summary>
		/// 色(RGB)に明度を設定する
		/// </summary>
		/// <param name="self">self</param>
		/// <param name="value">明度</param>
		public static void SetValue( this ref Color self , float value){
			HSV hsv = self.ToHSV ();
			hsv.Value = value;
			self = hsv.ToColor;
		}
	}

}
