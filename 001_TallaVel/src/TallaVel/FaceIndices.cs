/*
 * Three integers X, Y and Z, assigned together by the constructor or by Set and printed as
 * "X,Y,Z".
 */
using System;

namespace TallaVel {
	public struct FaceIndices {
		public System.Int32 X;
		public System.Int32 Y;
		public System.Int32 Z;

		public FaceIndices(System.Int32 a, System.Int32 b, System.Int32 c) {
			X = a;
			Y = b;
			Z = c;
		}

		public override System.String ToString() {
			return X + "," + Y + "," + Z;
		}

		public void Set(System.Int32 a, System.Int32 b, System.Int32 c) {
			X = a;
			Y = b;
			Z = c;
		}
	}
}
