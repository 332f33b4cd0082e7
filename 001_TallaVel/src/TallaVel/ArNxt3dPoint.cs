/*
 * Mutable 3D point held as three doubles. The float constructor widens exactly, Set replaces all
 * three coordinates in one call, and ToString prints them as "x,y,z" in field order.
 */
using System;

namespace TallaVel {
	public struct ArNxt3dPoint {
		public System.Double m_x;
		public System.Double m_y;
		public System.Double m_z;

		public ArNxt3dPoint(System.Double x, System.Double y, System.Double z) {
			m_x = x;
			m_y = y;
			m_z = z;
		}

		public ArNxt3dPoint(System.Single x, System.Single y, System.Single z) {
			m_x = x;
			m_y = y;
			m_z = z;
		}

		public override System.String ToString() {
			return m_x + "," + m_y + "," + m_z;
		}

		public void Set(System.Double x, System.Double y, System.Double z) {
			m_x = x;
			m_y = y;
			m_z = z;
		}
	}
}
