#pragma warning disable 1591

using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{

	/// <summary>
	/// An ArPlantDef is an object that captures the shape of a plant or tree.
	/// </summary>
	public partial class MArPlantDef : IArPlantDef, IDisposable
	{
		/// <summary>
		/// m_ptr is the writable pointer and plantDefConstPointer the read pointer; const wraps
		/// leave m_ptr null.
		/// </summary>
		internal unsafe CArPlantDef* m_ptr;
		internal unsafe CArPlantDef* plantDefConstPointer;
		internal Object m_pOwnerObject;
		internal bool m_bDoDelete;

		public enum kLeafPattern
		{
			kAlternating = 0,
			kSpiral = 2,
			/// <summary>
			/// kSpiral is 2, as in 002, so each pattern has a value of its own.
			/// </summary>
			kSymmetric = 1,
			kWhorl1 = 3
		};
		public enum kLeafFlags
		{
			kApicalBud = 1
		};

		/// <summary>
		/// Texture types of a plant.
		/// </summary>
		public enum kTexture
		{
			kLeaf = 0, // Leaf texture.
			kShoot = 1, // Shoot texture.
			kBark = 2, // Bark texture.
			kTrunk = 3, // Trunk texture.
			kFlower = 4, // Flower texture.
		};


		public unsafe MArPlantDef()
		{
			m_bDoDelete = true; // We always need to delete

			// A fixed 3960-byte block is allocated and then built in place by CNativeArPlantDef_ctor,
			// which is also handed this wrapper.
			CNativeArPlantDef* memory = (CNativeArPlantDef*)Module1.AllocateNativeMemory(3960);
			CNativeArPlantDef* ptr = null;

			try
			{
				// If allocation fails, both pointers stay null and no exception is thrown here.
				if (memory != null)
				{
					ptr = Module1.CNativeArPlantDef_ctor(memory, this);
				}
			}
			catch
			{
				// If construction throws, the raw block is freed before rethrowing so it does not
				// leak.
				Module1.FreeNative(memory);
				throw;
			}

			// The native pointer is stored as the base CArPlantDef type for both pointers.
			m_ptr = (CArPlantDef*)ptr;
			plantDefConstPointer = (CArPlantDef*)ptr;
		}


		protected unsafe MArPlantDef(System.ValueType s)
		{
			m_ptr = null;
			plantDefConstPointer = null;
		}

		/// <summary>
		/// Read-only wrap: m_ptr stays null and the definition is never freed by this wrapper.
		/// </summary>
		internal unsafe MArPlantDef(CArPlantDef* ptr, Object owner)
		{ // to wrap a native pointer that was returned from a function
            plantDefConstPointer = ptr;
            m_ptr = null;
            m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		internal unsafe MArPlantDef(CArPlantDef* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{ // to wrap a native pointer that was returned from a function
            m_bDoDelete = handleDelete;
            m_ptr = ptr;
            plantDefConstPointer = ptr;
            m_pOwnerObject = null;
		}

		internal unsafe MArPlantDef(CArPlantDef* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, Object owner)
		{ // to wrap a native pointer that was returned from a function
            m_bDoDelete = handleDelete;
            m_ptr = ptr;
            plantDefConstPointer = ptr;
            m_pOwnerObject = owner;
		}


		internal virtual void ReleaseOwnership()
		{
			m_bDoDelete = false;
		}

		internal unsafe void SetPointers(CArPlantDef* cptr, CArPlantDef* ptr)
		{
			plantDefConstPointer = cptr;
			m_ptr = ptr;
		}

		protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on)
		{
			m_bDoDelete = on;
		}
		protected void SetOwnerReference(Object owner)
		{
			m_pOwnerObject = owner;
		}


		/// <summary>
		///  For internal use only
		/// </summary>
		public unsafe IntPtr InternalPointer
		{
			get
			{
				return (IntPtr)plantDefConstPointer;
			}
		}

		/// <summary>
		///  For internal use only.
		///  Takes a native pointer as a parameter with flags for const and handle delete and
		///  returns a wrapped .NET object that contains the given native pointer.
		///  </summary>
		public static unsafe MArPlantDef WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			// A null native pointer gives a null wrapper; isConst overrides doDelete.
			if (ptr == IntPtr.Zero)
				return null;

			if (isConst)
				return new MArPlantDef((CArPlantDef*)ptr.ToPointer(), (object)null);
			else
				return new MArPlantDef((CArPlantDef*)ptr.ToPointer(), doDelete, (object)null);
		}

		/// <summary>
		/// Converts an %object in memory to XML.
		/// The XML isn't saved to a file or written to a different stream. You
		/// can convert the string into another format if you want
		/// </summary>
		/// <param name="bIncludeHeader">Boolean to control whether the file header is included in the XML.
		///   When generating XML strings for inclusion in larger XML files,
		///   false should be supplied as the bIncludeHeader parameter.</param>
		/// <returns>The XML version of the plant definition in a .NET string</returns>
		public unsafe String ToXMLString([MarshalAs(UnmanagedType.U1)] bool bIncludeHeader)
		{
			// Uses the read pointer, which is set for const-wrapped definitions too.
			char* nativeText = Module1.unmgdToXMLString(plantDefConstPointer, bIncludeHeader);
			string result = string.Empty;

			// Native text is freed only when non-empty; otherwise string.Empty is returned.
			if (nativeText != null && *nativeText != '\0')
			{
				result = new string(nativeText);
				Module1.free(nativeText);
			}

			return result;
		}

		/// <summary>
		/// Converts an %object in memory to XML.
		/// The XML isn't saved to a file or written to a different stream. You
		/// can convert the string into another format if you want
		/// </summary>
		/// <returns>The XML version of the plant definition in a .NET string</returns>
		public String ToXMLString()
		{
			return ToXMLString(true);
		}


		///////////////////////////////////////
		// Destructor and other methods here.
		///////////////////////////////////////

		///
		/// Called by Dispose and the finaliser.
		///
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// Managed and unmanaged resources are released.

				{ IArPlantDef_DisposeRef(); }
			}
			else
			{
				// Only unmanaged resources are released.

				{ IArPlantDef_DisposeUnRef(); }
			}
		}

		///
		/// Called by users of this class to actively release the native memory.
		///
		public void Dispose()
		{
			// Release the managed and unmanaged resources used by this
			// ArPlantDef instance.
			Dispose(true);

			// Tell the system that the ArPlantDef instance is now dead
			// and the Finaliser need not be run on it.
			GC.SuppressFinalize(this);
		}

	}

/***********************************************
 *
 * Three classes wrapper for new .NET C++/CLR 
 * usage
 *
**********************************************/

	/// <summary>
	/// A standard plant definition.
	/// </summary>
	public partial class MArStdPlantDef : MArPlantDef, IArStdPlantDef
	{
		/// <summary>
		/// Hides the base m_ptr with a typed pointer; SetPointers keeps both levels in step.
		/// </summary>
		internal new unsafe CArStdPlantDef* m_ptr;
		internal unsafe CArStdPlantDef* stdPlantDefConstPointer;

		//
		// Constructor, destructor and to access m_Ptr
		//

		internal unsafe void SetPointers(
			CArStdPlantDef* cptr,
			CArStdPlantDef* ptr)
		{
			stdPlantDefConstPointer = cptr;
			m_ptr = ptr;
			(this as MArPlantDef).plantDefConstPointer = (CArPlantDef*)cptr;
			(this as MArPlantDef).m_ptr = (CArPlantDef*)ptr;
		}

		/// <summary>
		/// Clears only the derived pointers; the base pointers and native memory are left for
		/// base.Dispose.
		/// </summary>
		private unsafe void ClearPointers() { m_ptr = null; stdPlantDefConstPointer = null; }

		/// <summary>
		///  For internal use only.
		///  Takes a native pointer as a parameter with flags for const and handle delete and
		///  returns a wrapped .NET object that contains the given native pointer.
		///  </summary>
		public static unsafe MArStdPlantDef WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			// A null native pointer gives a null wrapper; isConst overrides doDelete.
			if (ptr == IntPtr.Zero)
				return null;

			if (isConst)
				return new MArStdPlantDef((CArStdPlantDef*)ptr.ToPointer(), (object)null);
			else
				return new MArStdPlantDef((CArStdPlantDef*)ptr.ToPointer(), doDelete, (object)null);
		}

		//
		// Destructor and stuffs
		//
		[HandleProcessCorruptedStateExceptions]
		protected override unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// The finally makes base.Dispose run even if clearing throws.
				try { ClearPointers(); }
				finally { base.Dispose(true); /* Release all base reference */ }
			}
			else
			{
				base.Dispose(false); /* Release all base reference */
			}
		}
	}

	/// <summary>
	/// A plant definition for conifers.
	/// </summary>
	public partial class MArConiferPlantDef : MArPlantDef, IArConiferPlantDef
	{
		/// <summary>
		/// Hides the base m_ptr with a conifer-typed pointer; SetPointers keeps both levels in
		/// step.
		/// </summary>
		internal new unsafe CArConiferPlantDef* m_ptr;
		internal unsafe CArConiferPlantDef* coniferConstPointer;

		//
		// Constructor, destructor and to access m_Ptr
		//

		internal unsafe void SetPointers(
			CArConiferPlantDef* cptr,
			CArConiferPlantDef* ptr)
		{
			coniferConstPointer = cptr;
			m_ptr = ptr;
			(this as MArPlantDef).plantDefConstPointer = (CArPlantDef*)cptr;
			(this as MArPlantDef).m_ptr = (CArPlantDef*)ptr;
		}

		/// <summary>
		/// Clears only the derived pointers; the base releases native memory.
		/// </summary>
		private unsafe void ClearPointers() { m_ptr = null; coniferConstPointer = null; }

		/// <summary>
		///  For internal use only.
		///  Takes a native pointer as a parameter with flags for const and handle delete and
		///  returns a wrapped .NET object that contains the given native pointer.
		///  </summary>
		public static unsafe MArConiferPlantDef WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			if (ptr == IntPtr.Zero)
				return null;

			if (isConst)
				return new MArConiferPlantDef((CArConiferPlantDef*)ptr.ToPointer(), (object)null);
			else
				return new MArConiferPlantDef((CArConiferPlantDef*)ptr.ToPointer(), doDelete, (object)null);
		}

		//
		// Destructor and stuffs
		//
		[HandleProcessCorruptedStateExceptions]
		protected override unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// The finally makes base.Dispose run even if clearing throws.
				try { ClearPointers(); }
				finally { base.Dispose(true); /* Release all base reference */ }
			}
			else
			{
				base.Dispose(false); /* Release all base reference */
			}
		}
	}

	/// <summary>
	/// A plant definition for broad-leaved plants.
	/// </summary>
	public partial class MArBroadPlantDef : MArPlantDef, IArBroadPlantDef
	{
		/// <summary>
		/// Hides the base m_ptr with a broad-leaf-typed pointer; SetPointers keeps both levels in
		/// step.
		/// </summary>
		internal new unsafe CArBroadPlantDef* m_ptr;
		internal unsafe CArBroadPlantDef* broadConstPointer;

		//
		// Constructor, destructor and to access m_Ptr
		//

		internal unsafe void SetPointers(
		  CArBroadPlantDef* cptr,
		  CArBroadPlantDef* ptr)
		{
			broadConstPointer = cptr;
			m_ptr = ptr;
			(this as MArPlantDef).plantDefConstPointer = (CArPlantDef*)cptr;
			(this as MArPlantDef).m_ptr = (CArPlantDef*)ptr;
		}

		/// <summary>
		/// Clears only the derived pointers; the base releases native memory.
		/// </summary>
		private unsafe void ClearPointers() { m_ptr = null; broadConstPointer = null; }

		/// <summary>
		///  For internal use only.
		///  Takes a native pointer as a parameter with flags for const and handle delete and
		///  returns a wrapped .NET object that contains the given native pointer.
		///  </summary>
		public static unsafe MArBroadPlantDef WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			if (ptr == IntPtr.Zero)
				return null;

			if (isConst)
				return new MArBroadPlantDef((CArBroadPlantDef*)ptr.ToPointer(), (object)null);
			else
				return new MArBroadPlantDef((CArBroadPlantDef*)ptr.ToPointer(), doDelete, (object)null);
		}

		//
		// Destructor and stuffs
		//
		[HandleProcessCorruptedStateExceptions]
		protected override unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// The finally makes base.Dispose run even if clearing throws.
				try { ClearPointers(); }
				finally { base.Dispose(true); /* Release all base reference */ }
			}
			else
			{
				base.Dispose(false); /* Release all base reference */
			}
		}
	}
}

#pragma warning restore 1591
