/*
 * Holds a 4x4 float transform in a two-dimensional array. The array starts as the identity matrix
 * and is read or written one element at a time through a bounds-checked indexer.
 */
using System;

namespace TallaVel {
	public class ArNxt4x4fMatrix 
	{
		/// <summary>
		/// Public, so callers can replace the array with null or with an array of another size. The
		/// indexer checks the null case explicitly.
		/// </summary>
		public System.Single[,] m_xform;

		/// <summary>
		/// Builds the identity: c0, c5, c10 and c15 are 1 and land on [0,0], [1,1], [2,2] and
		/// [3,3]; every other element is 0.
		/// </summary>
		public ArNxt4x4fMatrix() {
			float c0 = 1.0F;
			float c1 = 0.0F;
			float c2 = 0.0F;
			float c3 = 0.0F;
			float c4 = 0.0F;
			float c5 = 1.0F;
			float c6 = 0.0F;
			float c7 = 0.0F;
			float c8 = 0.0F;
			float c9 = 0.0F;
			float c10 = 1.0F;
			float c11 = 0.0F;
			float c12 = 0.0F;
			float c13 = 0.0F;
			float c14 = 0.0F;
			float c15 = 1.0F;
			float[,] xform = new float[4, 4];
			xform[0, 0] = c0;
			xform[0, 1] = c1;
			xform[0, 2] = c2;
			xform[0, 3] = c3;
			xform[1, 0] = c4;
			xform[1, 1] = c5;
			xform[1, 2] = c6;
			xform[1, 3] = c7;
			xform[2, 0] = c8;
			xform[2, 1] = c9;
			xform[2, 2] = c10;
			xform[2, 3] = c11;
			xform[3, 0] = c12;
			xform[3, 1] = c13;
			xform[3, 2] = c14;
			xform[3, 3] = c15;
			m_xform = xform;
		}

		public System.Single this[System.Int32 i1, System.Int32 i2] {
			get {
				System.Single[,] xform = m_xform;
				// Throws NullReferenceException explicitly when the array is null, before any
				// index check.
				if (null == xform) {
					throw new System.NullReferenceException();
				}
				// Casting to uint folds the negative test into one comparison. For example, -1
				// becomes 4294967295 and fails <= 3, so negative indices and indices above 3 both
				// throw IndexOutOfRangeException.
				if (((uint) i1) <= 3U) {
					if (((uint) i2) <= 3U) {
						return xform[i1,i2];
					} else {
						throw new System.IndexOutOfRangeException();
					}
				} else {
					throw new System.IndexOutOfRangeException();
				}
			}
			set {
				System.Single[,] xform = m_xform;
				if (null == xform) {
					throw new System.NullReferenceException();
				}
				if (((uint) i1) <= 3U) {
					if (((uint) i2) <= 3U) {
						xform[i1,i2] = value;
					} else {
						throw new System.IndexOutOfRangeException();
					}
				} else {
					throw new System.IndexOutOfRangeException();
				}
			}
		}
	}
}
