/*
 * Defines small blittable value types that carry 2- and 3-component int, float and double data,
 * plus a 4x4 float matrix, to and from native code. Sequential layout keeps each struct's fields
 * in declared order, so a pointer to the struct reads as a plain array of its components. The
 * pointer-based Set and Get methods copy components from or into a caller-supplied array and do
 * nothing when the pointer is null. The float types built from doubles narrow each component and
 * lose precision.
 */
using System.Runtime.InteropServices;

namespace TallaVel
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct ArNxt2f
	{
		public float m_a;

		public float m_b;

		/// <summary>
		/// Each double is narrowed to float, so 0.1 becomes the nearest float, about 0.100000001.
		/// </summary>
		public ArNxt2f(double a, double b)
		{
			m_a = (float)a;
			m_b = (float)b;
		}

		public ArNxt2f(float a, float b)
		{
			m_a = a;
			m_b = b;
		}

		/// <summary>
		/// Numbers use the current culture's format, so with a decimal comma the output becomes
		/// ambiguous: 1.5 and 2 print as 1,5,2.
		/// </summary>
		public override string ToString()
		{
			return m_a.ToString() + "," + m_b.ToString();
		}

		public void Set(double a, double b)
		{
			m_a = (float)a;
			m_b = (float)b;
		}

		public void Set(float a, float b)
		{
			m_a = a;
			m_b = b;
		}

		/// <summary>
		/// Reads p[0] and p[1], so p must point at two readable floats. A null pointer leaves both
		/// fields as they were.
		/// </summary>
		public unsafe void Set(float* p)
		{
			if (p != null)
			{
				m_a = p[0];
				m_b = p[1];
			}
		}

		/// <summary>
		/// The caller's memory must hold two floats. A null pointer is skipped silently, and
		/// nothing reports that the write did not happen.
		/// </summary>
		public unsafe void Get(float* p)
		{
			if (p != null)
			{
				p[0] = m_a;
				p[1] = m_b;
			}
		}
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct ArNxt2d
	{
		public double m_a;

		public double m_b;

		/// <summary>
		/// Widening from float to double is exact.
		/// </summary>
		public ArNxt2d(float a, float b)
		{
			m_a = a;
			m_b = b;
		}

		public ArNxt2d(double a, double b)
		{
			m_a = a;
			m_b = b;
		}

		public override string ToString()
		{
			return m_a.ToString() + "," + m_b.ToString();
		}

		public void Set(double a, double b)
		{
			m_a = a;
			m_b = b;
		}

		public unsafe void Set(double* p)
		{
			if (p != null)
			{
				m_a = p[0];
				m_b = p[1];
			}
		}

		public unsafe void Get(double* p)
		{
			if (p != null)
			{
				p[0] = m_a;
				p[1] = m_b;
			}
		}
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct ArNxt2i
	{
		public int m_a;

		public int m_b;

		public ArNxt2i(int a, int b)
		{
			m_a = a;
			m_b = b;
		}

		public override string ToString()
		{
			return m_a.ToString() + "," + m_b.ToString();
		}

		public unsafe void Set(int* p)
		{
			if (p != null)
			{
				m_a = p[0];
				m_b = p[1];
			}
		}

		public void Set(int a, int b)
		{
			m_a = a;
			m_b = b;
		}

		public unsafe void Get(int* p)
		{
			if (p != null)
			{
				p[0] = m_a;
				p[1] = m_b;
			}
		}
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct ArNxt3i
	{
		public int m_a;

		public int m_b;

		public int m_c;

		public ArNxt3i(int a, int b, int c)
		{
			m_a = a;
			m_b = b;
			m_c = c;
		}

		public override string ToString()
		{
			return m_a.ToString() + "," + m_b.ToString() + "," + m_c.ToString();
		}

		/// <summary>
		/// Needs three readable ints at p; a null pointer leaves the fields unchanged.
		/// </summary>
		public unsafe void Set(int* p)
		{
			if (p != null)
			{
				m_a = p[0];
				m_b = p[1];
				m_c = p[2];
			}
		}

		public void Set(int a, int b, int c)
		{
			m_a = a;
			m_b = b;
			m_c = c;
		}

		public unsafe void Get(int* p)
		{
			if (p != null)
			{
				p[0] = m_a;
				p[1] = m_b;
				p[2] = m_c;
			}
		}

		/// <summary>
		/// The three ints as a native int[3], where this value is stored (a local or a field of a fixed object).
		/// </summary>
		internal unsafe int* GetPtr()
		{
			fixed (ArNxt3i* p = &this)
			{
				return (int*)p;
			}
		}
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct ArNxt3dPoint
	{
		public double m_x;

		public double m_y;

		public double m_z;

		public ArNxt3dPoint(double x, double y, double z)
		{
			m_x = x;
			m_y = y;
			m_z = z;
		}

		/// <summary>
		/// Widening is exact, but it keeps the float's own error, so 0.1f appears as
		/// 0.100000001490116 in m_x.
		/// </summary>
		public ArNxt3dPoint(float x, float y, float z)
		{
			m_x = x;
			m_y = y;
			m_z = z;
		}

		public override string ToString()
		{
			return m_x.ToString() + "," + m_y.ToString() + "," + m_z.ToString();
		}

		public void Set(double x, double y, double z)
		{
			m_x = x;
			m_y = y;
			m_z = z;
		}

		public unsafe void Set(double* p)
		{
			if (p != null)
			{
				m_x = p[0];
				m_y = p[1];
				m_z = p[2];
			}
		}

		public unsafe void Get(double* p)
		{
			if (p != null)
			{
				p[0] = m_x;
				p[1] = m_y;
				p[2] = m_z;
			}
		}
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct ArNxt3fPoint
	{
		public float m_x;

		public float m_y;

		public float m_z;

		/// <summary>
		/// Narrowing from double turns values beyond float range into infinity.
		/// </summary>
		public ArNxt3fPoint(ArNxt3dPoint src)
		{
			m_x = (float)src.m_x;
			m_y = (float)src.m_y;
			m_z = (float)src.m_z;
		}

		public ArNxt3fPoint(double x, double y, double z)
		{
			m_x = (float)x;
			m_y = (float)y;
			m_z = (float)z;
		}

		public ArNxt3fPoint(float x, float y, float z)
		{
			m_x = x;
			m_y = y;
			m_z = z;
		}

		public override string ToString()
		{
			return m_x.ToString() + "," + m_y.ToString() + "," + m_z.ToString();
		}

		public void Set(double x, double y, double z)
		{
			m_x = (float)x;
			m_y = (float)y;
			m_z = (float)z;
		}

		public void Set(float x, float y, float z)
		{
			m_x = x;
			m_y = y;
			m_z = z;
		}

		/// <summary>
		/// Reads three doubles, 24 bytes, from p and narrows each one, so the caller's array must
		/// hold doubles, not floats.
		/// </summary>
		public unsafe void Set(double* p)
		{
			if (p != null)
			{
				m_x = (float)p[0];
				m_y = (float)p[1];
				m_z = (float)p[2];
			}
		}

		public unsafe void Set(float* p)
		{
			if (p != null)
			{
				m_x = p[0];
				m_y = p[1];
				m_z = p[2];
			}
		}

		/// <summary>
		/// Writes floats only, so a caller holding double storage has to convert.
		/// </summary>
		public unsafe void Get(float* p)
		{
			if (p != null)
			{
				p[0] = m_x;
				p[1] = m_y;
				p[2] = m_z;
			}
		}
	}

	/// <summary>
	/// Double-precision vector with the same layout and null handling as ArNxt3dPoint.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct ArNxt3dVector
	{
		public double m_x;

		public double m_y;

		public double m_z;

		public ArNxt3dVector(double x, double y, double z)
		{
			m_x = x;
			m_y = y;
			m_z = z;
		}

		public ArNxt3dVector(float x, float y, float z)
		{
			m_x = x;
			m_y = y;
			m_z = z;
		}

		public override string ToString()
		{
			return m_x.ToString() + "," + m_y.ToString() + "," + m_z.ToString();
		}

		public unsafe void Set(double* p)
		{
			if (p != null)
			{
				m_x = p[0];
				m_y = p[1];
				m_z = p[2];
			}
		}

		public unsafe void Get(double* p)
		{
			if (p != null)
			{
				p[0] = m_x;
				p[1] = m_y;
				p[2] = m_z;
			}
		}
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct ArNxt3fVector
	{
		public float m_x;

		public float m_y;

		public float m_z;

		/// <summary>
		/// Narrows each component as ArNxt3fPoint's conversion constructor does.
		/// </summary>
		public ArNxt3fVector(ArNxt3dVector src)
		{
			m_x = (float)src.m_x;
			m_y = (float)src.m_y;
			m_z = (float)src.m_z;
		}

		public ArNxt3fVector(double x, double y, double z)
		{
			m_x = (float)x;
			m_y = (float)y;
			m_z = (float)z;
		}

		public ArNxt3fVector(float x, float y, float z)
		{
			m_x = x;
			m_y = y;
			m_z = z;
		}

		public override string ToString()
		{
			return m_x.ToString() + "," + m_y.ToString() + "," + m_z.ToString();
		}

		public void Set(double x, double y, double z)
		{
			m_x = (float)x;
			m_y = (float)y;
			m_z = (float)z;
		}

		public void Set(float x, float y, float z)
		{
			m_x = x;
			m_y = y;
			m_z = z;
		}

		public unsafe void Set(float* p)
		{
			if (p != null)
			{
				m_x = p[0];
				m_y = p[1];
				m_z = p[2];
			}
		}

		public unsafe void Get(float* p)
		{
			if (p != null)
			{
				p[0] = m_x;
				p[1] = m_y;
				p[2] = m_z;
			}
		}
	}

	/// <summary>
	/// This is a class, unlike the structs above, so assigning an instance shares one matrix. It
	/// starts as the identity.
	/// </summary>
	public class ArNxt4x4fMatrix
	{
		/// <summary>
		/// Indexed as [row, col] and filled row-major from native data.
		/// </summary>
		public float[,] m_xform;

		public ArNxt4x4fMatrix()
		{
			m_xform = new float[4, 4]
			{
				{ 1f, 0f, 0f, 0f },
				{ 0f, 1f, 0f, 0f },
				{ 0f, 0f, 1f, 0f },
				{ 0f, 0f, 0f, 1f }
			};
		}

		/// <summary>
		/// Reads 16 floats row by row, so source[row * 4 + col] lands at [row, col] and source[6]
		/// becomes m_xform[1, 2]. The identity set by this() is fully overwritten. source must
		/// point at 16 readable floats.
		/// </summary>
		internal unsafe ArNxt4x4fMatrix(float* source)
			: this()
		{
			for (int row = 0; row < 4; row++)
			{
				for (int col = 0; col < 4; col++)
				{
					m_xform[row, col] = source[row * 4 + col];
				}
			}
		}

		/// <summary>
		/// Treats the native matrix as 16 contiguous floats in the same row-major order.
		/// </summary>
		internal unsafe ArNxt4x4fMatrix(NativeMath.Matrix4x4f* source)
			: this((float*)source)
		{
		}

		/// <summary>
		/// Indices outside 0 to 3 throw IndexOutOfRangeException from the array.
		/// </summary>
		public float this[int i1, int i2]
		{
			get
			{
				return m_xform[i1, i2];
			}
			set
			{
				m_xform[i1, i2] = value;
			}
		}
	}
}
