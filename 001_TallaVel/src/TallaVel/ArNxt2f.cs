/*
 * Mutable pair of float values. The double constructor and the double Set overload narrow their
 * arguments to float, which rounds anything beyond about seven significant digits. ToString prints
 * the pair as "X,Y".
 */
using System;

namespace TallaVel {
	public struct ArNxt2f {
		public System.Single X;
		public System.Single Y;

		public ArNxt2f(System.Double a, System.Double b) {
			X = (System.Single)(a);
			Y = (System.Single)(b);
		}

		public ArNxt2f(System.Single a, System.Single b) {
			X = a;
			Y = b;
		}

		public override System.String ToString() {
			return X + "," + Y;
		}

		public void Set(System.Double a, System.Double b) {
			X = (System.Single)(a);
			Y = (System.Single)(b);
		}

		public void Set(System.Single a, System.Single b) {
			X = a;
			Y = b;
		}
	}
}
