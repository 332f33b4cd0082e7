/*
 * Float counterpart of ArNxt3dPoint. Every double input, including a whole ArNxt3dPoint, is
 * narrowed to float, so fine detail is rounded and values beyond float range become infinity.
 */
using System;

namespace TallaVel {
	public struct ArNxt3fPoint {
		public System.Single m_x;
		public System.Single m_y;
		public System.Single m_z;

		/// <summary>
		/// Casts each coordinate separately; for example, 0.1 becomes the nearest float, about
		/// 0.10000000149.
		/// </summary>
		public ArNxt3fPoint(ArNxt3dPoint src) {
			m_x = (float)(src.m_x);
			m_y = (float)(src.m_y);
			m_z = (float)(src.m_z);
		}

		public ArNxt3fPoint(System.Double x, System.Double y, System.Double z) {
			m_x = (float)(x);
			m_y = (float)(y);
			m_z = (float)(z);
		}

		public ArNxt3fPoint(System.Single x, System.Single y, System.Single z) {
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
