using UnityEngine;

namespace GameExtention
{
	/// <summary>
	/// Representation of HSV color model.
	/// </summary>
	/// <see cref="http://ja.wikipedia.org/wiki/HSV色空間/>
	/// <see cref="https://github.com/Unity-Technologies/UnityCsReference/blob/master/Editor/Mono/Inspector/GradientEditor.cs#L83/>
	[System.Serializable]
	public struct HSV
	{
		[SerializeField]
		[Range(0, 1)]
		private float hue;
	
		[SerializeField]
		[Range(0, 1)]
		private float saturation;
	
		[Range(0, 1)]
		[SerializeField]
		private float value;
	
		/// <summary>
		/// Initializes a new instance of the <see cref="HSV"/> struct.
		/// </summary>
		/// <param name="color">Convertible RGB color.</param>
		public HSV (Color color)
		{
			// Every field must be assigned before a struct constructor can call a member, so the
			// fields are zeroed before the ToColor setter fills them.
			this.hue = this.saturation = this.value =  0.0F;
			this.ToColor = color;
		}
	
		/// <summary>
		/// Initializes a new instance of the <see cref="HSV"/> struct.
		/// </summary>
		/// <param name="h">hue.</param>
		/// <param name="s">saturation.</param>
		/// <param name="v">value.</param>

		public HSV(float h,float s,float v)
		{
			//0.0F-1.0Fを想定しています
			hue = h;
			saturation = s;
			value = v;
		}
	
		/// <summary>
		/// Gets or sets the hue(0.0F to 1.0F).
		/// </summary>
		/// <value>The hue.</value>
		public float Hue {
			get{ return hue;}
			set{ hue = value;}
		}
	
	
		/// <summary>
		/// Gets or sets the saturation(0.0F to 1.0F).
		/// </summary>
		/// <value>The saturation.</value>
		public float Saturation {
			get{ return saturation;}
			set{ saturation = value;}
		}
	
		/// <summary>
		/// Gets or sets the value(0.0F to 1.0F).
		/// </summary>
		/// <value>The value.</value>
		public float Value {
			get{ return this.value;}
			set{ this.value = value;}
		}

		/// <summary>
		/// Gets or sets the color.
		/// </summary>
		/// <value>To color.</value>
		public Color ToColor{
			get {
				float s = saturation;
				// Wraps hue into [0,1) before scaling, so a hue of 1.25 behaves like 0.25; hp then
				// lies in [0,6) and picks one of six 60-degree sectors.
				float hp = Mod (hue, 1.0F) * 6.0F;
				// Second-largest channel offset: it equals s at sector edges and 0 at sector
				// centres, e.g. hue 0.25 gives hp 1.5, |1.5-1|=0.5, f = s*0.5.
				float f = s * (1 - Mathf.Abs (Mod (hp, 2.0F) - 1));
				// Saturation here is max-min, not a ratio, so value-s is the smallest channel; the
				// sector branch adds s to the largest channel.
				Vector3 rgb = (value - s) * Vector3.one;
		
				if (0.0 <= hp && hp < 1.0) {
					rgb += new Vector3 (s, f, 0);
				} else if (1.0 <= hp && hp < 2.0) {
					rgb += new Vector3 (f, s, 0);
				} else if (2.0 <= hp && hp < 3.0) {
					rgb += new Vector3 (0, s, f);
				} else if (3.0 <= hp && hp < 4.0) {
					rgb += new Vector3 (0, f, s);
				} else if (4.0 <= hp && hp < 5.0) {
					rgb += new Vector3 (f, 0, s);
				} else if (5.0 <= hp && hp < 6.0) {
					rgb += new Vector3 (s, 0, f);
				}
		
				return new Color (rgb.x, rgb.y, rgb.z);
			}
			set{
				float min = Mathf.Min (new float[] {
					value.r,
					value.g,
					value.b
				});
				float max = Mathf.Max (new float[] {
					value.r,
					value.g,
					value.b
				});
		
				//色相（Hue）
				if (min == max) {
					hue = 0;
				} else if (min == value.b) {
					// When blue is the minimum, hue falls in 0..120 degrees: pure red (1,0,0)
					// gives 60*(0-1)/1+60 = 0.
					hue = 60 * (value.g - value.r) / (max - min) + 60;
				} else if (min == value.r) {
					hue = 60 * (value.b - value.g) / (max - min) + 180;
				} else if (min == value.g) {
					hue = 60 * (value.r - value.b) / (max - min) + 300;
				}
				// Degrees are turned into the 0..1 range the getter expects, e.g. 180 degrees
				// becomes 0.5.
				hue /= 360;
		
				//明度（Value）
				this.value = max;
		
				//彩度（Saturation）
				saturation = max - min;
			}
		}

		/// <summary>
		/// Floored modulo.
		/// </summary>
		/// <param name="a">The dividend.</param>
		/// <param name="b">The divisor.</param>
		/// <returns>A float of modulo result</returns>
		private float Mod(float a, float b){
			// Floored modulo keeps the result non-negative for negative dividends, e.g. Mod(-0.25,
			// 1) = 0.75, where the % operator would give -0.25.
			return a - Mathf.Floor(a/b) * b;
		}
	}

}
