/*
 * Float counterpart of ArNxt3dVector, with Set overloads added. Each double input, including a
 * whole ArNxt3dVector, is narrowed to float, which rounds fine detail and turns out-of-range
 * values into infinity.
 */
using System;

namespace TallaVel {
	public struct ArNxt3fVector {
		public System.Single m_x;
		public System.Single m_y;
		public System.Single m_z;

		/// <summary>
		/// Casts each component separately; for example, 1e39 exceeds float range and becomes
		/// positive infinity.
		/// </summary>
		public ArNxt3fVector(ArNxt3dVector src) {
			m_x = (float)(src.m_x);
			m_y = (float)(src.m_y);
			m_z = (float)(src.m_z);
		}

		public ArNxt3fVector(System.Double x, System.Double y, System.Double z) {
			m_x = (float)(x);
			m_y = (float)(y);
			m_z = (float)(z);
		}

		public ArNxt3fVector(System.Single x, System.Single y, System.Single z) {
			m_x = x;
			m_y = y;
			m_z = z;
		}

		public override System.String ToString() {
			return m_x + "," + m_y + "," + m_z;
		}

		public void Set(System.Double x, System.Double y, System.Double z) {
			m_x = (float)(x);
			m_y = (float)(y);
			m_z = (float)(z);
		}

		public void Set(System.Single x, System.Single y, System.Single z) {
			m_x = x;
			m_y = y;
			m_z = z;
		}
	}
}
