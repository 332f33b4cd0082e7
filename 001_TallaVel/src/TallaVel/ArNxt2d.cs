/*
 * Mutable pair of double values X and Y. The float constructor widens its arguments without loss,
 * and ToString prints the pair as "X,Y".
 */
using System;

namespace TallaVel {
	public struct ArNxt2d {
		public System.Double X;
		public System.Double Y;

		public ArNxt2d(System.Single a, System.Single b) {
			X = a;
			Y = b;
		}

		public ArNxt2d(System.Double a, System.Double b) {
			X = a;
			Y = b;
		}

		public override System.String ToString() {
			return X + "," + Y;
		}

		public void Set(System.Double a, System.Double b) {
			X = a;
			Y = b;
		}
	}
}
