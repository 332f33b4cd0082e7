#pragma warning disable 1591

using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TallaVel
{

	/// <summary>
	/// An ArMaterial is a tree-based structure that defines the appearance of an object.
	/// </summary>
	public partial class MArMaterial : IArMaterial, IDisposable
	{
		/// <summary>
		/// m_ptr is the writable pointer and materialConstPointer the read pointer; a const wrapper
		/// sets only the latter, so members that go through m_ptr see null on it.
		/// </summary>
		internal unsafe CArMaterial* m_ptr;
		internal unsafe CArMaterial* materialConstPointer;
		internal Object m_pOwnerObject;
		/// <summary>
		/// When true, this wrapper owns the native object and must free it on dispose; when false,
		/// the native memory belongs to someone else.
		/// </summary>
		internal bool m_bDoDelete;

		/// <summary>
		///  Types of specular highlight colour.
		///  </summary>
		public enum ArHighlightType
		{
			/// <summary>
			/// kPlastic and kWhite share the value 0, so converting 0 back to a name cannot tell
			/// them apart.
			/// </summary>
			kPlastic = 0,
			kWhite = 0,
			kMetallic = 1,  ///< Metallic material
			kCustom = 2  ///< Custom highlight colour
		};
		/// <summary>
		/// These values define the type of bump map to use.
		/// </summary>
		public enum kBumpType
		{
			kSandpaper = 0,
			kRubble = 1,
			kWrinkled = 2,
			kMarbled = 3,
			kPyramid = 4
		};
		/// <summary>
		///  Editor template types.
		/// </summary>
		public enum kEditorTemplate
		{
			kTemplateNone = 0, ///< Do not use a template
			kTemplateMetal = 1, ///< Use a metal template
			kTemplateGlass = 2, ///< Use a glass template
			kTemplateTextured = 3, ///< Use a textured template
			kTemplateClear = 4, ///< Use a clear template
			kTemplateFlat = 5, ///< Use a flat template
			kTemplatePlastic = 6, ///< Use a plastic template
			kTemplateGlossy = 7, ///< Use a glossy template
			kTemplateTextureSet = 8, ///< Use a texture set template
			/// <summary>
			/// Values jump from 8 to 100, so code must not treat this enum as a dense range or
			/// index an array with it.
			/// </summary>
			kTemplateMarble = 100, ///< Use a marble template
			kTemplateGranite = 101, ///< Use a granite template
		};

		/// <summary>
		///  Constants representing node types.
		///  </summary>
		public enum kNodeType
		{
			kMarble = 0,
			kGranite = 1,
			kWood = 2,
			kTile = 3,
			kMask = 4,
			kBlend = 5,
			kClearFinish = 6,
			kAngularBlend = 7,
			/// <summary>
			/// Values 8 to 10 are unused, so kFractal is 11 and a cast from an arbitrary int may
			/// give an unnamed value.
			/// </summary>
			kFractal = 11
		};

		/// <summary>
		///  Parent enumeration values used to specify an ArMaterialNode's relationship to other nodes
		///  within its tree.
		///  </summary>
		public enum kPtrPos
		{
			kPtrRoot = 0,
			kPtrParent = 1,
			kPtrFirstChild = 2,
			kPtrSecondChild = 3
		};

		/// <summary>
		/// Values for the type of reflective shader to use.
		/// </summary>
		public enum kReflectiveShader
		{
			/// <summary>Compute everything.</summary>
			kBalanced = 0,
			/// <summary>Glossy reflections.</summary>
			kGlossy = 1,
			/// <summary>Remove light source reflections.</summary>
			kNoLightSourceReflections = 2,
			/// <summary>Remove light source reflection and highlights.</summary>
			kNoLightSourceReflectionOrHighlights = 3,
			/// <summary>Remove all highlights.</summary>
			kNoHighlights = 4,
			/// <summary>Use Monte Carlo technique.</summary>
			kMonteCarlo = 5
		};
		/// <summary>
		/// Geometry used to build up a preview image
		/// </summary>
		public enum kPreviewGeometry
		{
			kSphere = 0,
			kCube = 1,
			kHorizontalSlab = 2
		};

		/// <summary>
		/// Mapping limits.
		/// </summary>
		public enum kMapping
		{
			/// <summary>
			/// The maximum number of images.
			/// </summary>
			kMaxImages = 4
		};

		///////////////////////////////////////
		// Constructor and other methods here.
		///////////////////////////////////////

		protected unsafe MArMaterial(System.ValueType s)
		{
			m_ptr = null;
			materialConstPointer = null;
		}


		/// <summary>
		/// Read-only wrap: only the const pointer is set, m_ptr stays null and ownership is never
		/// taken, so disposing never frees the native object.
		/// </summary>
		internal unsafe MArMaterial(CArMaterial* ptr, Object owner)
		{ // to wrap a native pointer that was returned from a function
            materialConstPointer = ptr;
            m_ptr = null;
            m_bDoDelete = false;
			m_pOwnerObject = owner;
		}

		/// <summary>
		/// Writable wrap with no owner reference; handleDelete decides whether this wrapper frees
		/// the native object.
		/// </summary>
		internal unsafe MArMaterial(CArMaterial* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
		{ // to wrap a native pointer that was returned from a function
            m_bDoDelete = handleDelete;
            m_ptr = ptr;
            materialConstPointer = ptr;
            m_pOwnerObject = null;
		}

		/// <summary>
		/// The owner reference keeps the owning managed object reachable while this wrapper uses
		/// memory that it holds.
		/// </summary>
		internal unsafe MArMaterial(CArMaterial* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, Object owner)
		{ // to wrap a native pointer that was returned from a function
            m_bDoDelete = handleDelete;
            m_ptr = ptr;
            materialConstPointer = ptr;
            m_pOwnerObject = owner;
		}


		/// <summary>
		/// Leaves the pointers in place but stops this wrapper freeing them, for when ownership
		/// passes to native code or another wrapper.
		/// </summary>
		internal virtual void ReleaseOwnership()
		{
			m_bDoDelete = false;
		}

		/// <summary>
		/// The two pointers may differ; passing null for ptr makes the wrapper read-only.
		/// </summary>
		internal unsafe void SetPointers(CArMaterial* cptr, CArMaterial* ptr)
		{
			materialConstPointer = cptr;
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
				// Returns the const pointer, so it is set for both const and writable wraps.
				return (IntPtr)materialConstPointer;
			}
		}

		/// <summary>
		///  For internal use only.
		///  Takes a native pointer as a parameter with flags for const and handle delete and
		///  returns a wrapped .NET object that contains the given native pointer.
		///  </summary>
		public static unsafe MArMaterial WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
		{
			// A null native pointer gives a null wrapper, not an empty one.
			if (ptr == IntPtr.Zero)
				return null;

			// isConst wins over doDelete: a const wrap never takes ownership, whatever doDelete
			// says.
			if (isConst)
				return new MArMaterial((CArMaterial*)ptr.ToPointer(), (object)null);
			else
				return new MArMaterial((CArMaterial*)ptr.ToPointer(), doDelete, (object)null);
		}

		public unsafe Int32 NodeType
		{
			// Reads through the const pointer, so it works on const and writable wraps.
			get { return Module1.CArMaterial_NodeType(materialConstPointer); }
		}

		public unsafe Int32 Type
		{
			// Reads through the const pointer, so it works on const and writable wraps.
			get { return Module1.CArMaterial_Type(materialConstPointer); }
		}


		public unsafe String ToXMLString([MarshalAs(UnmanagedType.U1)] bool bIncludeHeader)
		{
			char* nativeText = Module1.unmgdToXMLString(materialConstPointer, bIncludeHeader);
			string result = string.Empty;

			// Native text is freed only when non-empty; an empty or null result returns
			// string.Empty.
			if (nativeText != null && *nativeText != '\0')
			{
				// The string is copied before the native buffer is freed, so the buffer must not
				// be touched after this block.
				result = new string(nativeText);
				Module1.free(nativeText);
			}

			return result;
		}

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

				{ unmgdFree(); }
			}
			else
			{
				// Only unmanaged resources are released.

				{ unmgdFinalize(); }
			}
		}

		///
		/// Called by users of this class to actively release the native memory.
		///
		public void Dispose()
		{
			// Release the managed and unmanaged resources used by this
			// ArMaterial instance.
			Dispose(true);
			// Tell the system that the ArMaterial instance is now dead
			// and the Finaliser need not be run on it.
			GC.SuppressFinalize(this);
		}
	}

}

#pragma warning restore 1591
