/*
 * Holds an RGBA colour as four floats laid out in sequence, so the struct can be handed to native
 * code as a float[4]. Byte, System.Drawing.Color and packed uint inputs are scaled by one shared
 * factor and sent through SetRGB(float, float, float), which clamps red, green and blue to [0,1].
 * Alpha is set beside that call. The float constructors store values as given, with no clamping.
 * GetRGB and GetRGBA convert back to bytes, and GetPtr exposes the raw channel storage.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace TallaVel
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct ArNxtColor
	{
		/// <summary>
		/// The field order r, g, b, a is the memory layout GetPtr exposes, so reordering these
		/// fields changes what native code reads.
		/// </summary>
		public float m_r;

		public float m_g;

		public float m_b;

		public float m_a;

		/// <summary>
		/// In the packed form, red is the low byte, then green, then blue, and alpha is the top
		/// byte. For example, 0x80FF0000 gives r 0, g 0, b 1.0 and a about 0.502.
		/// </summary>
		public ArNxtColor(uint c)
			: this()
		{
			SetRGBA(c);
		}

		public ArNxtColor(Color c)
			: this()
		{
			SetRGBA(c);
		}

		public ArNxtColor(byte r, byte g, byte b, byte a)
			: this()
		{
			// The factor maps byte 255 to about 1.0 and 128 to about 0.502, so SetRGB's clamp
			// never has anything to cut here.
			SetRGB((uint)r * 0.003921568859368563f, (uint)g * 0.003921568859368563f, (uint)b * 0.003921568859368563f);
			m_a = (uint)a * 0.003921568859368563f;
		}

		/// <summary>
		/// Alpha stays 0, as set by this().
		/// </summary>
		public ArNxtColor(byte r, byte g, byte b)
			: this()
		{
			SetRGB((uint)r * 0.003921568859368563f, (uint)g * 0.003921568859368563f, (uint)b * 0.003921568859368563f);
		}

		/// <summary>
		/// Values are stored unclamped, so channels outside [0,1] survive here, though they would
		/// not survive SetRGB.
		/// </summary>
		public ArNxtColor(float r, float g, float b, float a)
		{
			m_r = r;
			m_g = g;
			m_b = b;
			m_a = a;
		}

		/// <summary>
		/// Unlike the byte constructors, this neither scales nor clamps, and it sets alpha to 0.
		/// </summary>
		public ArNxtColor(float r, float g, float b)
		{
			m_r = r;
			m_g = g;
			m_b = b;
			m_a = 0f;
		}

		/// <summary>
		/// Numbers use the current culture's format, so a decimal comma can appear beside the
		/// commas that separate the channels.
		/// </summary>
		public override string ToString()
		{
			return "R:" + m_r + ",G:" + m_g + ",B:" + m_b + ",A:" + m_a;
		}

		/// <summary>
		/// Each channel is compared as an exact float, so colours that differ only by rounding
		/// compare unequal, and a NaN channel makes the result false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool op_Equality(ArNxtColor src)
		{
			if (m_r == src.m_r && m_g == src.m_g && m_b == src.m_b && m_a == src.m_a)
			{
				return true;
			}
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool op_Inequality(ArNxtColor src)
		{
			if (m_r == src.m_r && m_g == src.m_g && m_b == src.m_b && m_a == src.m_a)
			{
				return false;
			}
			return true;
		}

		public void SetRGB(byte r, byte g, byte b)
		{
			SetRGB((uint)r * 0.003921568859368563f, (uint)g * 0.003921568859368563f, (uint)b * 0.003921568859368563f);
		}

		public void SetRGB(Color c)
		{
			SetRGB((uint)c.R * 0.003921568859368563f, (uint)c.G * 0.003921568859368563f, (uint)c.B * 0.003921568859368563f);
		}

		/// <summary>
		/// Each double is narrowed to float first, and the clamp happens afterwards.
		/// </summary>
		public void SetRGB(double r, double g, double b)
		{
			SetRGB((float)r, (float)g, (float)b);
		}

		/// <summary>
		/// Each channel is clamped to [0,1]: -0.2 becomes 0, 1.7 becomes 1 and 0.4 is kept. A NaN
		/// fails both comparisons and is stored as NaN. Alpha is left unchanged.
		/// </summary>
		public void SetRGB(float r, float g, float b)
		{
			float num;
			if (0.0 > (double)r)
			{
				num = 0f;
			}
			else
			{
				num = r;
			}
			float num2;
			if ((double)num > 1.0)
			{
				num2 = 1f;
			}
			else
			{
				if (0.0 > (double)r)
				{
					num = 0f;
				}
				else
				{
					num = r;
				}
				num2 = num;
			}
			m_r = num2;
			if (0.0 > (double)g)
			{
				num = 0f;
			}
			else
			{
				num = g;
			}
			float num3;
			if ((double)num > 1.0)
			{
				num3 = 1f;
			}
			else
			{
				if (0.0 > (double)g)
				{
					num = 0f;
				}
				else
				{
					num = g;
				}
				num3 = num;
			}
			m_g = num3;
			if (0.0 > (double)b)
			{
				num = 0f;
			}
			else
			{
				num = b;
			}
			float num4;
			if ((double)num > 1.0)
			{
				num4 = 1f;
			}
			else
			{
				if (0.0 > (double)b)
				{
					num = 0f;
				}
				else
				{
					num = b;
				}
				num4 = num;
			}
			m_b = num4;
		}

		/// <summary>
		/// Reads the same packed order as the uint constructor, but ignores the top byte and leaves
		/// alpha as it was.
		/// </summary>
		public void SetRGB(uint c)
		{
			SetRGB((byte)c * 0.003921568859368563f, (byte)(c >> 8) * 0.003921568859368563f, (byte)(c >> 16) * 0.003921568859368563f);
		}

		public void SetRGBA(byte r, byte g, byte b, byte a)
		{
			SetRGB((uint)r * 0.003921568859368563f, (uint)g * 0.003921568859368563f, (uint)b * 0.003921568859368563f);
			m_a = (uint)a * 0.003921568859368563f;
		}

		public void SetRGBA(Color c)
		{
			Color color = c;
			SetRGB((uint)color.R * 0.003921568859368563f, (uint)color.G * 0.003921568859368563f, (uint)color.B * 0.003921568859368563f);
			m_a = (uint)c.A * 0.003921568859368563f;
		}

		public void SetRGBA(double r, double g, double b, double a)
		{
			SetRGBA((float)r, (float)g, (float)b, (float)a);
		}

		/// <summary>
		/// Red, green and blue go through SetRGB, and alpha gets the same [0,1] clamp written out
		/// inline, so a = -1 stores 0.
		/// </summary>
		public void SetRGBA(float r, float g, float b, float a)
		{
			SetRGB(r, g, b);
			float num;
			if (0.0 > (double)a)
			{
				num = 0f;
			}
			else
			{
				num = a;
			}
			float num2;
			if ((double)num > 1.0)
			{
				num2 = 1f;
			}
			else
			{
				if (0.0 > (double)a)
				{
					num = 0f;
				}
				else
				{
					num = a;
				}
				num2 = num;
			}
			m_a = num2;
		}

		/// <summary>
		/// Alpha taken from a byte needs no clamp, because 255 scales to about 1.0.
		/// </summary>
		public void SetRGBA(uint c)
		{
			SetRGB((byte)c * 0.003921568859368563f, (byte)(c >> 8) * 0.003921568859368563f, (byte)(c >> 16) * 0.003921568859368563f);
			m_a = (byte)(c >> 24) * 0.003921568859368563f;
		}

		public void GetRGB(ref byte r, ref byte g, ref byte b)
		{
			// Converts back by truncating, not rounding, so 0.5 gives 127.5 and then 127. The &
			// 0xFF keeps only the low byte, so an unclamped 2.0 from a float constructor yields
			// 510 & 0xFF = 254.
			r = (byte)((uint)(m_r * 255.0) & 0xFF);
			g = (byte)((uint)(m_g * 255.0) & 0xFF);
			b = (byte)((uint)(m_b * 255.0) & 0xFF);
		}

		public void GetRGBA(ref byte r, ref byte g, ref byte b, ref byte a)
		{
			r = (byte)((uint)(m_r * 255.0) & 0xFF);
			g = (byte)((uint)(m_g * 255.0) & 0xFF);
			b = (byte)((uint)(m_b * 255.0) & 0xFF);
			a = (byte)((uint)(m_a * 255.0) & 0xFF);
		}

		/// <summary>
		/// The four channels as a native float[4], where this value is stored (a local or a field of a fixed
		/// object).
		/// </summary>
		internal unsafe float* GetPtr()
		{
			fixed (ArNxtColor* p = &this)
			{
				return (float*)p;
			}
		}

		/// <summary>
		/// Returns the same pointer as GetPtr.
		/// </summary>
		internal unsafe float* GetConstPtr()
		{
			return GetPtr();
		}

		internal unsafe float* op_Implicit()
		{
			return GetPtr();
		}
	}
}
