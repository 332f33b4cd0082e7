/*
 * Three doubles with the same layout as ArNxt3dPoint but no Set method, so after construction the
 * fields change only by direct assignment.
 */
using System;

namespace TallaVel {
	public struct ArNxt3dVector {
		public System.Double m_x;
		public System.Double m_y;
		public System.Double m_z;

		public ArNxt3dVector(System.Double x, System.Double y, System.Double z) {
			m_x = x;
			m_y = y;
			m_z = z;
		}

		public ArNxt3dVector(System.Single x, System.Single y, System.Single z) {
			m_x = x;
			m_y = y;
			m_z = z;
		}

		public override System.String ToString() {
			return m_x + "," + m_y + "," + m_z;
		}
	}
}
