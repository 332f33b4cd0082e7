/*
 * Mutable pair of integers X and Y, assigned together by the constructor or by Set and printed as
 * "X,Y".
 */
using System;

namespace TallaVel {
	public struct ArNxt2i {
		public System.Int32 X;
		public System.Int32 Y;

		public ArNxt2i(System.Int32 a, System.Int32 b) {
			X = a;
			Y = b;
		}

		public override System.String ToString() {
			return X + "," + Y;
		}

		public void Set(System.Int32 a, System.Int32 b) {
			X = a;
			Y = b;
		}
	}
}
