/*
 * Bridges managed code and native object memory through static helpers that read and write
 * pointer-sized slots directly. Destroy helpers run a type's finalize routine and then free the
 * memory only when bit 0 of the flags argument is set; assignment helpers copy a shared base part,
 * or nothing, and return the destination for chaining. Slot-based handle helpers store a GCHandle
 * as a 64-bit integer in a native slot, and they must be used in order: allocate, optionally set
 * the target, read it, then free, which zeroes the slot. COM helpers turn HRESULTs into thrown
 * errors, and InvokeLineOut forwards native line callbacks to a delegate held in static state on
 * CLegacyWireframeLineOutHelper.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

internal partial class Module1
{
	/// <summary>
	/// The body is empty, so the pointer is never dereferenced and a call has no effect.
	/// </summary>
	internal unsafe static void Noop(Inconsistent_definition_of_symbol__ATL_MIXED._Please_define_it_the_same_throughout_your_project* unused)
	{
	}

	/// <summary>
	/// Makes no sign check of its own: one specific value is routed to AfxThrowMemoryException, and
	/// every other value, whatever its sign, is handed to AfxThrowOleException.
	/// </summary>
	internal static void ThrowIfHresultFailed(int hr)
	{
		if (hr == -2147024882)
		{
			Module1.AfxThrowMemoryException();
		}
		Module1.AfxThrowOleException(hr);
	}

	/// <summary>
	/// Reads the first 8 bytes of the CComBSTR as the BSTR pointer and returns an independent copy
	/// built from its byte length, so content is copied byte for byte rather than up to a
	/// terminator; the caller owns the new string and must release it with SysFreeString.
	/// </summary>
	internal unsafe static char* CopyBstr(ATL.CComBSTR* bstr)
	{
		ulong num = (ulong)(*(long*)bstr);
		char* result;
		// A zero stored pointer yields null with no allocation call at all, rather than a freshly
		// allocated zero-length string.
		if (num == 0UL)
		{
			result = null;
		}
		else
		{
			result = Module1.SysAllocStringByteLen(*(long*)bstr, Module1.SysStringByteLen(num));
		}
		return result;
	}

	/// <summary>
	/// True only when the stored pointer is zero; an allocated BSTR of length zero still counts as
	/// not empty here.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsBstrEmpty(ATL.CComBSTR* bstr)
	{
		int result;
		if (*(long*)bstr != 0L)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result != 0;
	}

	/// <summary>
	/// Treats the CComVariant as a plain VARIANT at the same address, and VariantCopy clears the
	/// destination before copying. The HRESULT is returned unchecked, so the caller must test it.
	/// </summary>
	internal unsafe static int CopyVariant(ATL.CComVariant* dest, tagVARIANT* src)
	{
		return Module1.VariantCopy((tagVARIANT*)dest, src);
	}

	/// <summary>
	/// Copies the single 64-bit span value and returns dest so that assignments can be chained.
	/// </summary>
	[SpecialName]
	internal unsafe static ATL.CFileTimeSpan* AssignTimeSpan(ATL.CFileTimeSpan* dest, ATL.CFileTimeSpan* span)
	{
		*(long*)dest = *(long*)span;
		return dest;
	}

	/// <summary>
	/// Always reports 0 and performs no initialization work.
	/// </summary>
	internal static int _AfxInitManaged()
	{
		return 0;
	}

	internal unsafe static CObject* CObjectIdentity(CObject* obj)
	{
		return obj;
	}

	/// <summary>
	/// This and the next three helpers have empty bodies, so a call leaves the object, archive and
	/// dump context untouched.
	/// </summary>
	internal unsafe static void ResetObject(CObject* obj)
	{
	}

	internal unsafe static void SerializeObject(CObject* obj, CArchive* archive)
	{
	}

	internal unsafe static void AssertValidObject(CObject* obj)
	{
	}

	internal unsafe static void DumpObject(CObject* obj, CDumpContext* context)
	{
	}

	/// <summary>
	/// Returns dest without copying anything from src.
	/// </summary>
	[SpecialName]
	internal unsafe static CDumpContext* AssignDumpContext(CDumpContext* dest, CDumpContext* src)
	{
		return dest;
	}

	/// <summary>
	/// Reads src, zeroes it, then writes dest, so only one slot owns the handle afterwards. When
	/// dest and src are the same slot, the value survives: it is read, the slot is zeroed, then the
	/// value is written back. Whatever dest held before is overwritten and not released by this
	/// method.
	/// </summary>
	[SpecialName]
	internal unsafe static ATL.CHandle* MoveHandle(ATL.CHandle* dest, ATL.CHandle* src)
	{
		void* ptr = (void*)(*(long*)src);
		*(long*)src = 0L;
		*(long*)dest = (long)ptr;
		return dest;
	}

	/// <summary>
	/// Stores the raw pointer without releasing the value the slot held before.
	/// </summary>
	internal unsafe static void SetHandle(ATL.CHandle* handle, void* value)
	{
		*(long*)handle = (long)value;
	}

	/// <summary>
	/// Returns the stored pointer and zeroes the slot, handing ownership to the caller; a second
	/// call returns null.
	/// </summary>
	internal unsafe static void* DetachHandle(ATL.CHandle* handle)
	{
		long result = *(long*)handle;
		*(long*)handle = 0L;
		return (void*)result;
	}

	internal unsafe static CArBase* CopyBase(CArBase* dest, CArBase* src)
	{
		return dest;
	}

	/// <summary>
	/// Runs FinalizeToolkit first and frees the memory only when bit 0 of flags is set. For
	/// example, flags 1 or 3 finalize and free, while flags 0 or 2 only finalize and leave the
	/// memory in place. The same pointer is returned in every case.
	/// </summary>
	internal unsafe static void* DestroyToolkit(CArToolkit* obj, uint flags)
	{
		Module1.FinalizeToolkit(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	/// <summary>
	/// Follows the same finalize-then-optional-free pattern, with bit 0 of flags deciding whether
	/// FreeNative runs.
	/// </summary>
	internal unsafe static void* DestroyPlantDef(CArPlantDef* obj, uint flags)
	{
		Module1.FinalizePlantDef(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	/// <summary>
	/// Copies only the CArPlantDef base portion through AssignPlantDef; this call itself copies no
	/// fields beyond that base.
	/// </summary>
	internal unsafe static CArStdPlantDef* AssignStdPlantDef(CArStdPlantDef* dest, CArStdPlantDef* src)
	{
		Module1.AssignPlantDef((CArPlantDef*)dest, (CArPlantDef*)src);
		return dest;
	}

	internal unsafe static void* DestroyStdPlantDef(CArStdPlantDef* obj, uint flags)
	{
		Module1.FinalizeStdPlantDef(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	/// <summary>
	/// Delegates to the shared base assignment, as the standard definition does.
	/// </summary>
	internal unsafe static CArConiferPlantDef* AssignConiferPlantDef(CArConiferPlantDef* dest, CArConiferPlantDef* src)
	{
		Module1.AssignPlantDef((CArPlantDef*)dest, (CArPlantDef*)src);
		return dest;
	}

	internal unsafe static void* DestroyConiferPlantDef(CArConiferPlantDef* obj, uint flags)
	{
		Module1.FinalizeConiferPlantDef(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static CArBroadPlantDef* AssignBroadPlantDef(CArBroadPlantDef* dest, CArBroadPlantDef* src)
	{
		Module1.AssignPlantDef((CArPlantDef*)dest, (CArPlantDef*)src);
		return dest;
	}

	internal unsafe static void* DestroyBroadPlantDef(CArBroadPlantDef* obj, uint flags)
	{
		Module1.FinalizeBroadPlantDef(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	/// <summary>
	/// Delegates to the shared base assignment, as the other plant definition kinds do.
	/// </summary>
	internal unsafe static CArGroundcoverPlantDef* AssignGroundcoverPlantDef(CArGroundcoverPlantDef* dest, CArGroundcoverPlantDef* src)
	{
		Module1.AssignPlantDef((CArPlantDef*)dest, (CArPlantDef*)src);
		return dest;
	}

	internal unsafe static void* DestroyGroundcoverPlantDef(CArGroundcoverPlantDef* obj, uint flags)
	{
		Module1.FinalizeGroundcoverPlantDef(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void* DestroyPalmPlantDef(CArPalmPlantDef* obj, uint flags)
	{
		Module1.FinalizePalmPlantDef(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void* DestroyTernaryPlantDef(CArTernaryPlantDef* obj, uint flags)
	{
		Module1.FinalizeTernaryPlantDef(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	/// <summary>
	/// Copies through the ternary definition layer rather than calling AssignPlantDef directly.
	/// </summary>
	internal unsafe static CArTussockPlantDef* AssignTussockPlantDef(CArTussockPlantDef* dest, CArTussockPlantDef* src)
	{
		Module1.AssignTernaryPlantDef((CArTernaryPlantDef*)dest, (CArTernaryPlantDef*)src);
		return dest;
	}

	internal unsafe static void* DestroyTussockPlantDef(CArTussockPlantDef* obj, uint flags)
	{
		Module1.FinalizeTussockPlantDef(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void* DestroyPlantGen(CArPlantGen* obj, uint flags)
	{
		Module1.FinalizePlantGen(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	/// <summary>
	/// Runs FinalizePlant, then frees only if bit 0 of flags is set.
	/// </summary>
	internal unsafe static void* DestroyPlant(CArPlant* obj, uint flags)
	{
		Module1.FinalizePlant(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void* DestroyDoc(CArDoc* obj, uint flags)
	{
		Module1.FinalizeDoc(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	/// <summary>
	/// The body is empty; DestroySpinlock below likewise performs no finalize step.
	/// </summary>
	internal unsafe static void ResetSpinlock(CArSpinlock* spinlock)
	{
	}

	internal unsafe static void* DestroyDibSection(CArDibSection* obj, uint flags)
	{
		Module1.FinalizeDibSection(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void* DestroyMesh(CArMesh* obj, uint flags)
	{
		Module1.FinalizeMesh(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	/// <summary>
	/// Only the shared light base is finalized here.
	/// </summary>
	internal unsafe static void FinalizeSpotLight(CArSpotLight* light)
	{
		Module1.FinalizeLight((CArLight*)light);
	}

	internal unsafe static CArSpotLight* AssignSpotLight(CArSpotLight* dest, CArSpotLight* src)
	{
		Module1.AssignLight((CArLight*)dest, (CArLight*)src);
		return dest;
	}

	/// <summary>
	/// Calls FinalizeLight on the base directly; this has the same effect as FinalizeSpotLight,
	/// which does nothing else.
	/// </summary>
	internal unsafe static void* DestroySpotLight(CArSpotLight* obj, uint flags)
	{
		Module1.FinalizeLight((CArLight*)obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void FinalizePointLight(CArPointLight* light)
	{
		Module1.FinalizeLight((CArLight*)light);
	}

	/// <summary>
	/// Like the other light kinds, copies only the CArLight base part.
	/// </summary>
	internal unsafe static CArPointLight* AssignPointLight(CArPointLight* dest, CArPointLight* src)
	{
		Module1.AssignLight((CArLight*)dest, (CArLight*)src);
		return dest;
	}

	internal unsafe static void* DestroyPointLight(CArPointLight* obj, uint flags)
	{
		Module1.FinalizeLight((CArLight*)obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void FinalizeRectangularLight(CArRectangularLight* light)
	{
		Module1.FinalizeLight((CArLight*)light);
	}

	internal unsafe static CArRectangularLight* AssignRectangularLight(CArRectangularLight* dest, CArRectangularLight* src)
	{
		Module1.AssignLight((CArLight*)dest, (CArLight*)src);
		return dest;
	}

	internal unsafe static void* DestroyRectangularLight(CArRectangularLight* obj, uint flags)
	{
		Module1.FinalizeLight((CArLight*)obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void FinalizeLinearLight(CArLinearLight* light)
	{
		Module1.FinalizeLight((CArLight*)light);
	}

	internal unsafe static CArLinearLight* AssignLinearLight(CArLinearLight* dest, CArLinearLight* src)
	{
		Module1.AssignLight((CArLight*)dest, (CArLight*)src);
		return dest;
	}

	internal unsafe static void* DestroyLinearLight(CArLinearLight* obj, uint flags)
	{
		Module1.FinalizeLight((CArLight*)obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void FinalizeGoniometricLight(CArGoniometricLight* light)
	{
		Module1.FinalizeLight((CArLight*)light);
	}

	internal unsafe static CArGoniometricLight* AssignGoniometricLight(CArGoniometricLight* dest, CArGoniometricLight* src)
	{
		Module1.AssignLight((CArLight*)dest, (CArLight*)src);
		return dest;
	}

	internal unsafe static void* DestroyGoniometricLight(CArGoniometricLight* obj, uint flags)
	{
		Module1.FinalizeLight((CArLight*)obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	/// <summary>
	/// The daylight source is finalized and assigned through the same light base as the other light
	/// kinds.
	/// </summary>
	internal unsafe static void FinalizeDaylightSource(CArDaylightSource* light)
	{
		Module1.FinalizeLight((CArLight*)light);
	}

	internal unsafe static CArDaylightSource* AssignDaylightSource(CArDaylightSource* dest, CArDaylightSource* src)
	{
		Module1.AssignLight((CArLight*)dest, (CArLight*)src);
		return dest;
	}

	internal unsafe static void* DestroyDaylightSource(CArDaylightSource* obj, uint flags)
	{
		Module1.FinalizeLight((CArLight*)obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	/// <summary>
	/// Returns dest without copying anything; the image operator assignments that follow behave the
	/// same way.
	/// </summary>
	internal unsafe static CArNativeImageProgress* AssignNativeImageProgress(CArNativeImageProgress* dest, CArNativeImageProgress* src)
	{
		return dest;
	}

	internal unsafe static void* DestroyNativeImageFile(CArNativeImageFile* obj, uint flags)
	{
		Module1.FinalizeNativeImageFile(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static CArNativeImageOperator* AssignNativeImageOperator(CArNativeImageOperator* dest, CArNativeImageOperator* src)
	{
		return dest;
	}

	internal unsafe static CarNativeImageAdd* AssignImageAdd(CarNativeImageAdd* dest, CarNativeImageAdd* src)
	{
		return dest;
	}

	internal unsafe static CarNativeImageSubtract* AssignImageSubtract(CarNativeImageSubtract* dest, CarNativeImageSubtract* src)
	{
		return dest;
	}

	internal unsafe static CarNativeImageDifference* AssignImageDifference(CarNativeImageDifference* dest, CarNativeImageDifference* src)
	{
		return dest;
	}

	internal unsafe static CArNativeImageMaskedAdd* AssignMaskedAdd(CArNativeImageMaskedAdd* dest, CArNativeImageMaskedAdd* src)
	{
		return dest;
	}

	internal unsafe static CArNativeImageChannelAdd* AssignChannelAdd(CArNativeImageChannelAdd* dest, CArNativeImageChannelAdd* src)
	{
		return dest;
	}

	internal unsafe static CArModelFilerProgress* AssignModelFilerProgress(CArModelFilerProgress* dest, CArModelFilerProgress* src)
	{
		return dest;
	}

	internal unsafe static void* DestroyModelFiler(CArModelFiler* obj, uint flags)
	{
		Module1.FinalizeModelFiler(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void* DestroyFarm(CArFarm* obj, uint flags)
	{
		Module1.FinalizeFarm(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	/// <summary>
	/// Delegates to __ExceptionPtrCopy, which receives both objects as untyped pointers and
	/// performs the whole copy.
	/// </summary>
	[SpecialName]
	internal unsafe static std._Exception_ptr* AssignExceptionPtr(std._Exception_ptr* dest, std._Exception_ptr* src)
	{
		Module1.__ExceptionPtrCopy((void*)dest, (void*)src);
		return dest;
	}

	/// <summary>
	/// Copies the first word of the container into the iterator only when a parent is given; a null
	/// parent leaves the iterator exactly as it was.
	/// </summary>
	internal unsafe static void SetIteratorParent(std._Iterator_base12* iterator, std._Container_base12* parent)
	{
		if (parent != null)
		{
			*(long*)iterator = *(long*)parent;
		}
	}

	[SpecialName]
	internal unsafe static std.fg* AssignFg(std.fg* dest, std.fg* src)
	{
		return dest;
	}

	/// <summary>
	/// Each of the three error-dispose helpers casts to the std.exception base and disposes through
	/// that, so they share one cleanup path.
	/// </summary>
	internal unsafe static void DisposeRuntimeError(std.runtime_error* error)
	{
		Module1.DisposeException((std.exception*)error);
	}

	/// <summary>
	/// Copies the locale pointer and then increments its reference count, so both locales share one
	/// implementation that stays counted for each of them.
	/// </summary>
	[SpecialName]
	internal unsafe static std.locale* AssignLocale(std.locale* dest, std.locale* src)
	{
		long num = *(long*)src;
		*(long*)dest = num;
		Module1.IncrefLocale(num);
		return dest;
	}

	internal unsafe static void DisposeSystemError(std.system_error* error)
	{
		Module1.DisposeException((std.exception*)error);
	}

	internal unsafe static void DisposeIosFailure(std.ios_base.failure* error)
	{
		Module1.DisposeException((std.exception*)error);
	}

	/// <summary>
	/// Only negative values are reported; for example 0 and 1 both return normally, while any
	/// negative value goes to _com_issue_error.
	/// </summary>
	internal static void ThrowIfComError(int hr)
	{
		if (hr < 0)
		{
			Module1._com_issue_error(hr);
		}
	}

	[SpecialName]
	internal unsafe static _variant_t* AssignVariant(_variant_t* dest, _variant_t* src)
	{
		// Initializing dest first makes VariantCopy see an empty variant rather than whatever
		// bytes dest held, so the copy does not try to release leftover contents.
		Module1.VariantInit((tagVARIANT*)dest);
		int hr = Module1.VariantCopy((tagVARIANT*)dest, (tagVARIANT*)src);
		// A failed copy is raised through _com_issue_error instead of being returned to the
		// caller.
		if (hr < 0)
		{
			Module1._com_issue_error(hr);
		}
		return dest;
	}

	[SpecialName]
	internal unsafe static NativeLayoutOne* AssignIa(NativeLayoutOne* dest, NativeLayoutOne* src)
	{
		return dest;
	}

	[SpecialName]
	internal unsafe static NativeLayoutTwo* AssignIj(NativeLayoutTwo* dest, NativeLayoutTwo* src)
	{
		return dest;
	}

	/// <summary>
	/// Runs dxn and then, only when bit 0 of flags is set, releases the memory through delete
	/// rather than FreeNative; the next three destroy helpers use delete in the same way.
	/// </summary>
	internal unsafe static void* DestroyCdKey3(FenbeVo3* obj, uint flags)
	{
		Module1.dxn(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.delete((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void* DestroyActivationCode(TelriRioActivationCode* obj, uint flags)
	{
		Module1.foh(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.delete((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void* DestroyLicense(TelriRioLicense* obj, uint flags)
	{
		Module1.fop(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.delete((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void* DestroyCheckV2Registry(CCheckV2Registry* obj, uint flags)
	{
		Module1.FinalizeCheckV2Registry(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.delete((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void* DestroyXmlReader(CArXmlReader* obj, uint flags)
	{
		Module1.FinalizeXmlReader(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void* DestroyXmlWriter(CArXmlWriter* obj, uint flags)
	{
		Module1.FinalizeXmlWriter(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	/// <summary>
	/// Has no finalize step; it only frees the memory when bit 0 of flags is set and returns the
	/// pointer either way.
	/// </summary>
	internal unsafe static void* DestroySpinlock(CArSpinlock* obj, uint flags)
	{
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void* DestroyMapping(CArMapping* obj, uint flags)
	{
		Module1.FinalizeMapping(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void* DestroyPlantMesh(CArPlantMesh* obj, uint flags)
	{
		Module1.FinalizePlantMesh(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void* DestroyHdrImage(CArHdrImage* obj, uint flags)
	{
		Module1.FinalizeHdrImage(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void* DestroyTempFolder(CArTempFolder* obj, uint flags)
	{
		Module1.FinalizeTempFolder(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal unsafe static void* DestroyLegacyLib(CArLegacyLib* obj, uint flags)
	{
		Module1.FinalizeLegacyLib(obj);
		if ((flags & 1u) != 0u)
		{
			Module1.FreeNative((void*)obj);
		}
		return (void*)obj;
	}

	internal static float fabsf(float _X)
	{
		return Math.Abs(_X);
	}

	/// <summary>
	/// Takes and returns float, so unlike a double overload there is no widening.
	/// </summary>
	internal static float fabs(float _X)
	{
		return Math.Abs(_X);
	}

	/// <summary>
	/// Allocates a normal GCHandle with no target and stores its IntPtr as a 64-bit value in the
	/// slot; SetDocHandleTarget fills the target later. Once a target is set, the handle keeps it
	/// alive until FreeDocHandle runs.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static DocHandle* AllocDocHandle(DocHandle* handle)
	{
		GCHandle gchandle = GCHandle.Alloc(null);
		*(long*)handle = (long)GCHandle.ToIntPtr(gchandle);
		return handle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeDocHandle(DocHandle* handle)
	{
		// After a free, the slot holds zero, and converting a zero IntPtr back to a GCHandle
		// throws InvalidOperationException, so the slot must not be freed twice or read after it
		// is freed.
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static DocHandle* SetDocHandleTarget(DocHandle* handle, TallaVel.MArDoc target)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Target = target;
		return handle;
	}

	/// <summary>
	/// Returns null while no target has been set, and a target of another type raises
	/// InvalidCastException at the cast.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static TallaVel.MArDoc GetDocHandleTarget(DocHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		return (TallaVel.MArDoc)gchandle.Target;
	}

	/// <summary>
	/// Gives the same result as GetDocHandleTarget by the same steps.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static TallaVel.MArDoc ReadDocHandle(DocHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		return (TallaVel.MArDoc)gchandle.Target;
	}

	internal unsafe static void ClearStringArray(CStringArray* array)
	{
		Module1.StringArrayRemoveAt(array, 0L, -1L);
	}

	/// <summary>
	/// Writes the raw 64-bit time value with no validation and returns dest.
	/// </summary>
	internal unsafe static ATL.CTime* SetTime(ATL.CTime* dest, long time)
	{
		*(long*)dest = time;
		return dest;
	}

	/// <summary>
	/// Uses the same allocate, set, read and free protocol as the document handle, here holding an
	/// MArModelFilerProgress.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static ModelFilerProgressHandle* AllocModelFilerProgressHandle(ModelFilerProgressHandle* handle)
	{
		GCHandle gchandle = GCHandle.Alloc(null);
		*(long*)handle = (long)GCHandle.ToIntPtr(gchandle);
		return handle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeModelFilerProgressHandle(ModelFilerProgressHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ModelFilerProgressHandle* SetModelFilerProgressTarget(ModelFilerProgressHandle* handle, TallaVel.MArModelFilerProgress target)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Target = target;
		return handle;
	}

	[SecuritySafeCritical]
	internal unsafe static TallaVel.MArModelFilerProgress GetModelFilerProgressTarget(ModelFilerProgressHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		return (TallaVel.MArModelFilerProgress)gchandle.Target;
	}

	/// <summary>
	/// Unlike the null-target allocators, this one takes the target at allocation time, so the
	/// handle refers to it from the start.
	/// </summary>
	internal unsafe static NativeImageProgressHandle* AllocNativeImageProgressHandle(NativeImageProgressHandle* handle, TallaVel.MArNativeImageProgress target)
	{
		GCHandle gchandle = GCHandle.Alloc(target);
		*(long*)handle = (long)GCHandle.ToIntPtr(gchandle);
		return handle;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeNativeImageProgressHandle(NativeImageProgressHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	[SecuritySafeCritical]
	internal unsafe static TallaVel.MArNativeImageProgress GetNativeImageProgressTarget(NativeImageProgressHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		return (TallaVel.MArNativeImageProgress)gchandle.Target;
	}

	[SecuritySafeCritical]
	internal unsafe static TallaVel.MArNativeImageProgress ReadNativeImageProgressTarget(NativeImageProgressHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		return (TallaVel.MArNativeImageProgress)gchandle.Target;
	}

	/// <summary>
	/// Returns 1 without calling anything when pData is null or no callback is registered. pData
	/// only gates the call: the callback receives the static m_data, not pData.
	/// </summary>
	internal unsafe static int InvokeLineOut(void* pData, float* ptStart, float* ptEnd)
	{
		int result = 1;
		if (pData != null && CLegacyWireframeLineOutHelper.m_lineOut != null)
		{
			TallaVel.ArNxt3fPoint arNxt3fPoint = default(TallaVel.ArNxt3fPoint);
			TallaVel.ArNxt3fPoint arNxt3fPoint2 = default(TallaVel.ArNxt3fPoint);
			// ptStart fills arNxt3fPoint2 and ptEnd fills arNxt3fPoint, so the callback receives
			// its arguments in the order data, start, end.
			arNxt3fPoint2.Set(ptStart);
			arNxt3fPoint.Set(ptEnd);
			result = CLegacyWireframeLineOutHelper.m_lineOut(CLegacyWireframeLineOutHelper.m_data, arNxt3fPoint2, arNxt3fPoint);
		}
		return result;
	}

	/// <summary>
	/// Pins the plant wrapper as the handle target at allocation; SetPlantHandleTarget can still
	/// replace it afterwards.
	/// </summary>
	internal unsafe static PlantHandle* AllocPlantHandle(PlantHandle* handle, TallaVel.MArPlant target)
	{
		GCHandle gchandle = GCHandle.Alloc(target);
		*(long*)handle = (long)GCHandle.ToIntPtr(gchandle);
		return handle;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreePlantHandle(PlantHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static PlantHandle* SetPlantHandleTarget(PlantHandle* handle, TallaVel.MArPlant target)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Target = target;
		return handle;
	}

	[SecuritySafeCritical]
	internal unsafe static TallaVel.MArPlant GetPlantHandleTarget(PlantHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		return (TallaVel.MArPlant)gchandle.Target;
	}

	[SecuritySafeCritical]
	internal unsafe static TallaVel.MArPlant ReadPlantHandleTarget(PlantHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		return (TallaVel.MArPlant)gchandle.Target;
	}

	/// <summary>
	/// Takes its target at allocation, like the plant handle, and can be retargeted with
	/// SetPlantDefHandleTarget.
	/// </summary>
	internal unsafe static PlantDefHandle* AllocPlantDefHandle(PlantDefHandle* handle, TallaVel.MArPlantDef target)
	{
		GCHandle gchandle = GCHandle.Alloc(target);
		*(long*)handle = (long)GCHandle.ToIntPtr(gchandle);
		return handle;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreePlantDefHandle(PlantDefHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static PlantDefHandle* SetPlantDefHandleTarget(PlantDefHandle* handle, TallaVel.MArPlantDef target)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Target = target;
		return handle;
	}

	[SecuritySafeCritical]
	internal unsafe static TallaVel.MArPlantDef GetPlantDefHandleTarget(PlantDefHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		return (TallaVel.MArPlantDef)gchandle.Target;
	}

	/// <summary>
	/// Takes its target at allocation and otherwise follows the same slot protocol as the plant
	/// handles.
	/// </summary>
	internal unsafe static PlantGenHandle* AllocPlantGenHandle(PlantGenHandle* handle, TallaVel.MArPlantGen target)
	{
		GCHandle gchandle = GCHandle.Alloc(target);
		*(long*)handle = (long)GCHandle.ToIntPtr(gchandle);
		return handle;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreePlantGenHandle(PlantGenHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static PlantGenHandle* SetPlantGenHandleTarget(PlantGenHandle* handle, TallaVel.MArPlantGen target)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Target = target;
		return handle;
	}

	[SecuritySafeCritical]
	internal unsafe static TallaVel.MArPlantGen GetPlantGenHandleTarget(PlantGenHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		return (TallaVel.MArPlantGen)gchandle.Target;
	}

	[SecuritySafeCritical]
	internal unsafe static TallaVel.MArPlantGen ReadPlantGenHandleTarget(PlantGenHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		return (TallaVel.MArPlantGen)gchandle.Target;
	}

	/// <summary>
	/// Starts with a null target that SetConvertNotifyHandleTarget fills before
	/// GetConvertNotifyHandleTarget can return anything but null.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static ConvertNotifyHandle* AllocConvertNotifyHandle(ConvertNotifyHandle* handle)
	{
		GCHandle gchandle = GCHandle.Alloc(null);
		*(long*)handle = (long)GCHandle.ToIntPtr(gchandle);
		return handle;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeConvertNotifyHandle(ConvertNotifyHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static ConvertNotifyHandle* SetConvertNotifyHandleTarget(ConvertNotifyHandle* handle, TallaVel.MConvertMaterialLibNotify target)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Target = target;
		return handle;
	}

	[SecuritySafeCritical]
	internal unsafe static TallaVel.MConvertMaterialLibNotify GetConvertNotifyHandleTarget(ConvertNotifyHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		return (TallaVel.MConvertMaterialLibNotify)gchandle.Target;
	}

	/// <summary>
	/// Follows the same null-target allocate, set, read and free order as the document handle, here
	/// for MArToolkit.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static ToolkitHandle* AllocToolkitHandle(ToolkitHandle* handle)
	{
		GCHandle gchandle = GCHandle.Alloc(null);
		*(long*)handle = (long)GCHandle.ToIntPtr(gchandle);
		return handle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeToolkitHandle(ToolkitHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ToolkitHandle* SetToolkitHandleTarget(ToolkitHandle* handle, TallaVel.MArToolkit target)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Target = target;
		return handle;
	}

	[SecuritySafeCritical]
	internal unsafe static TallaVel.MArToolkit GetToolkitHandleTarget(ToolkitHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		return (TallaVel.MArToolkit)gchandle.Target;
	}

	/// <summary>
	/// Forwards to ceilf so the value stays float throughout.
	/// </summary>
	internal static float ceil(float _X)
	{
		return Module1.ceilf(_X);
	}

	/// <summary>
	/// Follows the null-target allocate, set, read and free protocol, here for MArRaytraceNotify.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static RaytraceNotifyHandle* AllocRaytraceNotifyHandle(RaytraceNotifyHandle* handle)
	{
		GCHandle gchandle = GCHandle.Alloc(null);
		*(long*)handle = (long)GCHandle.ToIntPtr(gchandle);
		return handle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeRaytraceNotifyHandle(RaytraceNotifyHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static RaytraceNotifyHandle* SetRaytraceNotifyHandleTarget(RaytraceNotifyHandle* handle, TallaVel.MArRaytraceNotify target)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Target = target;
		return handle;
	}

	[SecuritySafeCritical]
	internal unsafe static TallaVel.MArRaytraceNotify GetRaytraceNotifyHandleTarget(RaytraceNotifyHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		return (TallaVel.MArRaytraceNotify)gchandle.Target;
	}

	[SecuritySafeCritical]
	internal unsafe static TallaVel.MArRaytraceNotify ReadRaytraceNotifyHandleTarget(RaytraceNotifyHandle* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		return (TallaVel.MArRaytraceNotify)gchandle.Target;
	}

	/// <summary>
	/// Stores a fresh null-target GCHandle in the slot, to be filled later through
	/// SetViewHandleTarget.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static NativeHandleSlot* AllocViewHandle(NativeHandleSlot* handle)
	{
		GCHandle gchandle = GCHandle.Alloc(null);
		*(long*)handle = (long)GCHandle.ToIntPtr(gchandle);
		return handle;
	}

	/// <summary>
	/// Frees the handle and zeroes the slot, after which any further conversion of that slot
	/// throws.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeViewHandle(NativeHandleSlot* handle)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Free();
		*(long*)handle = 0L;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static NativeHandleSlot* SetViewHandleTarget(NativeHandleSlot* handle, TallaVel.MArView target)
	{
		GCHandle gchandle = (GCHandle)new IntPtr(*(long*)handle);
		gchandle.Target = target;
		return handle;
	}
}
