/*
 * Stores an RGBA color as four floats and converts to and from byte, packed-integer and
 * System.Drawing.Color forms. Byte inputs are scaled by 0.003921568859368563, about 1/255, so 0
 * maps to 0 and 255 to about 1.0. The byte, double and Color setters funnel into SetRGB(float) and
 * SetRGBA(float), which clamp each channel to [0,1]. The float constructors assign directly and
 * skip that clamp. The getters scale back by 255 and truncate.
 */
using System;
using System.Drawing;

namespace TallaVel {
	public struct ArNxtColor 
	{
		public System.Single m_r;
		public System.Single m_g;
		public System.Single m_b;
		public System.Single m_a;

		/// <summary>
		/// Unpacks c low byte first: red from bits 0-7, green from 8-15, blue from 16-23 and alpha
		/// from 24-31. For example, 0x80FF0000 gives r=0, g=0, b=255, a=128.
		/// </summary>
		public ArNxtColor(UInt32 c) : this() {
			SetRGBA((System.Byte)(c), (System.Byte)(c >> 8), (System.Byte)(c >> 16), (System.Byte)(c >> 24));
		}

		/// <summary>
		/// Alpha is set after SetRGB because SetRGB writes only the three color channels. Alpha
		/// uses the same scale factor and needs no clamp, because a byte is at most 255.
		/// </summary>
		public ArNxtColor(System.Drawing.Color c) : this() {
			System.Drawing.Color _c = c;
			SetRGB(c);
			m_a = (float)(_c.A * 0.003921568859368563);
		}

		public ArNxtColor(System.Byte r, System.Byte g, System.Byte b, System.Byte a) : this() {
			SetRGBA(r, g, b, a);
		}

		/// <summary>
		/// Alpha stays at the 0 set by this().
		/// </summary>
		public ArNxtColor(System.Byte r, System.Byte g, System.Byte b) : this() {
			SetRGB((float)(r * 0.003921568859368563), (float)(g * 0.003921568859368563), (float)(b * 0.003921568859368563));
		}

		public ArNxtColor(System.Single r, System.Single g, System.Single b, System.Single a) {
			m_r = r;
			m_g = g;
			m_b = b;
			m_a = a;
		}

		/// <summary>
		/// Sets alpha to 0. None of the channels is clamped here, unlike in SetRGB.
		/// </summary>
		public ArNxtColor(System.Single r, System.Single g, System.Single b) {
			m_r = r;
			m_g = g;
			m_b = b;
			m_a = 0.0F;
		}

		public override System.String ToString() {
			return ((("R:" + m_r) + ",G:" + m_g) + ",B:" + m_b) + ",A:" + m_a;
		}

		/// <summary>
		/// An instance method, called as a.op_Equality(b). It compares all four channels with exact
		/// float equality, so values that differ only in the last bit count as different.
		/// </summary>
		public System.Boolean op_Equality(ArNxtColor src) {
			bool flag = (m_r == src.m_r) && (m_g == src.m_g) && (m_b == src.m_b) && (m_a == src.m_a);
			return flag;
		}

		/// <summary>
		/// The exact negation of op_Equality: it returns true when any channel differs.
		/// </summary>
		public System.Boolean op_Inequality(ArNxtColor src) {
			bool flag = (m_r != src.m_r) || (m_g != src.m_g) || (m_b != src.m_b) || (m_a != src.m_a);
			return flag;
		}

		public void SetRGB(System.Byte r, System.Byte g, System.Byte b) {
			SetRGB((float)(r * 0.003921568859368563), (float)(g * 0.003921568859368563), (float)(b * 0.003921568859368563));
		}

		public void SetRGB(System.Drawing.Color c) {
			SetRGB((float)(c.R * 0.003921568859368563), (float)(c.G * 0.003921568859368563), (float)(c.B * 0.003921568859368563));
		}

		public void SetRGB(System.Double r, System.Double g, System.Double b) {
			SetRGB((System.Single)(r), (System.Single)(g), (System.Single)(b));
		}

		/// <summary>
		/// Clamps each channel to [0,1]: a value below 0 becomes 0 and a value above 1 becomes 1.
		/// For example, r=-0.2, g=0.5, b=1.7 store 0, 0.5 and 1. The inner branch repeats the
		/// negative test instead of reusing _x2, with the same result. NaN fails both comparisons
		/// and is stored unchanged.
		/// </summary>
		public void SetRGB(System.Single r, System.Single g, System.Single b) {
			System.Single _x = 0.0F;
			float _x2;
			if ((double)(r) < 0.0) {
				_x2 = _x;
			} else {
				_x2 = r;
			}
			float _x3 = 1.0F;
			float _x4;
			if ((double)(_x2) > 1.0) {
				_x4 = _x3;
			} else {
				System.Single _x5 = 0.0F;
				float _x6;
				if ((double)(r) < 0.0) {
					_x6 = _x5;
				} else {
					_x6 = r;
				}
				_x4 = _x6;
			}
			m_r = _x4;
			System.Single _x7 = 0.0F;
			float _x8;
			if ((double)(g) < 0.0) {
				_x8 = _x7;
			} else {
				_x8 = g;
			}
			System.Single _x9 = 1.0F;
			float _x10;
			if ((double)(_x8) > 1.0) {
				_x10 = _x9;
			} else {
				System.Single _x11 = 0.0F;
				float _x12;
				if ((double)(g) < 0.0) {
					_x12 = _x11;
				} else {
					_x12 = g;
				}
				_x10 = _x12;
			}
			m_g = _x10;
			System.Single _x13 = 0.0F;
			float _x14;
			if ((double)(b) < 0.0) {
				_x14 = _x13;
			} else {
				_x14 = b;
			}
			System.Single _x15 = 1.0F;
			float _x16;
			if ((double)(_x14) > 1.0) {
				_x16 = _x15;
			} else {
				System.Single _x17 = 0.0F;
				float _x18;
				if ((double)(b) < 0.0) {
					_x18 = _x17;
				} else {
					_x18 = b;
				}
				_x16 = _x18;
			}
			m_b = _x16;
		}

		/// <summary>
		/// Reads only the low three bytes of c as red, green and blue. The top byte is ignored and
		/// m_a is left unchanged.
		/// </summary>
		public void SetRGB(System.UInt32 c) {
			SetRGB((float)((System.Byte)(c) * 0.003921568859368563), (float)((System.Byte)(c >> 8) * 0.003921568859368563), (float)((System.Byte)(c >> 16) * 0.003921568859368563));
		}

		/// <summary>
		/// Computes alpha from the byte directly; the result always lies in 0..1, so no clamp is
		/// needed.
		/// </summary>
		public void SetRGBA(System.Byte r, System.Byte g, System.Byte b, System.Byte a) {
			SetRGB((float)(r * 0.003921568859368563), (float)(g * 0.003921568859368563), (float)(b * 0.003921568859368563));
			m_a = (float)(a * 0.003921568859368563);
		}

		public void SetRGBA(System.Drawing.Color c) {
			SetRGB(c);
			m_a = (float)(c.A * 0.003921568859368563);
		}

		public void SetRGBA(System.Double r, System.Double g, System.Double b, System.Double a) {
			SetRGBA((System.Single)(r), (System.Single)(g), (System.Single)(b), (System.Single)(a));
		}

		/// <summary>
		/// Clamps alpha the same way SetRGB clamps the color channels, after the three color
		/// channels are set.
		/// </summary>
		public void SetRGBA(System.Single r, System.Single g, System.Single b, System.Single a) {
			SetRGB(r, g, b);
			System.Single _x = 0.0F;
			float _x2;
			if ((double)(a) < 0.0) {
				_x2 = _x;
			} else {
				_x2 = a;
			}
			System.Single _x3 = 1.0F;
			float _x4;
			if ((double)(_x2) > 1.0) {
				_x4 = _x3;
			} else {
				System.Single _x5 = 0.0F;
				float _x6;
				if ((double)(a) < 0.0) {
					_x6 = _x5;
				} else {
					_x6 = a;
				}
				_x4 = _x6;
			}
			m_a = _x4;
		}

		public void SetRGBA(System.UInt32 c) {
			SetRGBA((System.Byte)(c), (System.Byte)(c >> 8), (System.Byte)(c >> 16), (System.Byte)(c >> 24));
		}

		/// <summary>
		/// Multiplies by 255 and truncates rather than rounds, so 0.999 gives 254. The &amp; 255
		/// mask keeps only the low byte, so a channel of 2.0, which only the float constructors can
		/// store, gives 510 &amp; 255 = 254.
		/// </summary>
		public void GetRGB(ref System.Byte r, ref System.Byte g, ref System.Byte b) {
			r = (System.Byte)((uint)(m_r * 255.0) & 255U);
			g = (System.Byte)((uint)(m_g * 255.0) & 255U);
			b = (System.Byte)((uint)(m_b * 255.0) & 255U);
		}

		public void GetRGBA(ref System.Byte r, ref System.Byte g, ref System.Byte b, ref System.Byte a) {
			r = (System.Byte)((uint)(m_r * 255.0) & 255U);
			g = (System.Byte)((uint)(m_g * 255.0) & 255U);
			b = (System.Byte)((uint)(m_b * 255.0) & 255U);
			a = (System.Byte)((uint)(m_a * 255.0) & 255U);
		}
	}
}
