#pragma warning disable 1591

using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{

	/// <summary>
	/// An ArDecal is an image map that is projected onto a surface.
	/// </summary>
	public partial class MArDecal : MArImageMap, IArDecal
	{
		/// <summary>
		/// Hides the base m_ptr with a decal-typed pointer; SetPointers keeps this and the base
		/// MArImageMap pointers in step.
		/// </summary>
		internal new unsafe CArDecal* m_ptr;
		internal unsafe CArDecal* decalConstPointer;

		//
		// Constructor, destructor and to access m_Ptr
		//

		internal unsafe void SetPointers( CArDecal* cptr, CArDecal* ptr)
		{
			decalConstPointer = cptr;
			m_ptr = ptr;
			(this as MArImageMap).m_cptr = (CArImageMap*)cptr;
			(this as MArImageMap).m_ptr = (CArImageMap*)ptr;
		}

		/// <summary>
		/// Clears only the decal-typed pointers; the base pointers and native memory are left for
		/// base.Dispose.
		/// </summary>
		private unsafe void ClearPointers() { m_ptr = null; decalConstPointer = null; }

		/// <summary>
		///  For internal use only.
		///  Takes a native pointer as a parameter with flags for const and handle delete and
		///  returns a wrapped .NET object that contains the given native pointer.
		///  </summary>
		public static unsafe MArDecal WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			// A null native pointer gives a null wrapper; isConst overrides doDelete.
			if (ptr == IntPtr.Zero)
				return null;

			if (isConst)
				return new MArDecal((CArDecal*)ptr.ToPointer(), (object)null);
			else
				return new MArDecal((CArDecal*)ptr.ToPointer(), doDelete, (object)null);
		}

		//
		//  Fields in ArDecal
		//
		public unsafe Int32 Projection { get { return Module1.ArGetProjection(decalConstPointer); } }

		/// <summary>
		/// Bit set of kFlags values, to be tested with masks, not compared for equality.
		/// </summary>
		public unsafe Int32 Flags { get { return Module1.ArGetFlags(decalConstPointer); } }

		public unsafe float Strength { get { return Module1.ArGetStrength(decalConstPointer); } }

		public unsafe float Bump { get { return Module1.ArGetBump(decalConstPointer); } }

		/// <summary>
		/// The native call fills a stack point through its address, which is then returned by
		/// value.
		/// </summary>
		public unsafe ArNxt3fPoint Location { get { ArNxt3fPoint a; Module1.ArGetLocation(decalConstPointer, &a); return a; } }

		public unsafe ArNxt3fVector XAxis { get { ArNxt3fVector a; Module1.ArGetXAxis(decalConstPointer, &a); return a; } }

		public unsafe ArNxt3fVector YAxis { get { ArNxt3fVector a; Module1.ArGetYAxis(decalConstPointer, &a); return a; } }

		public unsafe float XScale { get { return Module1.ArGetXScale(decalConstPointer); } }

		public unsafe float YScale { get { return Module1.ArGetYScale(decalConstPointer); } }

		public unsafe float ZScale { get { return Module1.ArGetZScale(decalConstPointer); } }

		public unsafe float Radius { get { return Module1.ArGetRadius(decalConstPointer); } }

		public unsafe float CylHeight { get { return Module1.ArGetCylHeight(decalConstPointer); } }


		public unsafe String ToXMLString([MarshalAs(UnmanagedType.U1)] bool bIncludeHeader)
		{
			char* nativeText = Module1.unmgdToXMLString(decalConstPointer, bIncludeHeader);
			string result = string.Empty;

			if (nativeText != null && *nativeText != '\0')
			{
				result = new string(nativeText);
				Module1.free(nativeText);
			}

			return result;
		}

		public String ToXMLString()
		{
			return ToXMLString(true);
		}

		//
		//  Enums for some fields
		//

		/// <summary>
		/// Projection types for the Projection field.
		/// </summary>
		public enum kProjection
		{
			kPlanar = 0, ///< Planar projection
			kCylindrical = 1, ///< Cylindrical projection
			kSpherical = 2, ///< Spherical projection
			kUV = 3 ///< UV projection
		};

		//
		//  Enum for the Flags field
		//
		/// <summary>
		///  Possible values for
		///  the Flags field in ArDecal.
		///  Each constant represents one or more bit flags.
		///  </summary>
		public enum kFlags
		{
			kDoubleSided = 1, ///< The image is visible from both sides.
			kXAxisReversed = 2, ///< The image X-axis is reversed.
			kBackwardProject = 4, ///< Texture is projected backwards.
			kForwardProject = 8, ///< Texture is projected forwards.
			/// <summary>
			/// kProjectBoth is 12, the OR of 8 and 4, so testing for it needs both bits set.
			/// </summary>
			kProjectBoth = (kForwardProject | kBackwardProject) ///< Texture is projected both ways.
		};

		//
		// Destructor and stuff
		//
		[HandleProcessCorruptedStateExceptions]
		protected override unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// The finally makes base.Dispose run even if clearing throws, so the native object
				// is still released.
				try { ClearPointers(); }
				finally { base.Dispose(true); /* Release all base reference */ }
			}
			else
			{
				// On the finaliser path the decal pointers are left as they are; only the base
				// releases native memory.
				base.Dispose(false); /* Release all base reference */
			}
		}

	}

}

#pragma warning restore 1591
