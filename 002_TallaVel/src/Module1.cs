/*
 * Connects native objects with their managed wrappers and provides the helpers that copy, destroy
 * and call through them. Assignment helpers copy native structs at fixed offsets. Destroy helpers
 * run a teardown routine and then free the memory when bit 0 of the flags is set. Forwarders check
 * a per-object call-native flag: when it is set, they run the native base routine, and otherwise
 * they call the managed wrapper reached through the GCHandle in the object's owner slot. Most
 * forwarders clear the flag afterwards. Other helpers copy BSTR, VARIANT and _bstr_t values,
 * manage GCHandle lifetimes and CStringArray access, and keep a counted module lock object under
 * which the 32-entry exit lists are set up.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics;
using TallaVel;
using System.Reflection;
using System.Security;
using System.Threading;

internal unsafe partial class Module1
{
    /// <summary>
    /// The body is empty, so nothing is read or written through self.
    /// </summary>
    internal static void Noop(Inconsistent_definition_of_symbol__ATL_MIXED._Please_define_it_the_same_throughout_your_project* self) { }

    /// <summary>
    /// Does not test hr for success, so callers invoke it only after they have found a failure.
    /// Every value that reaches AfxThrowOleException is raised as an OLE error.
    /// </summary>
    internal static void ThrowIfHresultFailed(int hr)
    {
        // The match is exact. Only this one HRESULT takes the memory-exception path, and every
        // other value falls through to the OLE exception.
        if (hr == -2147024882)
        {
            AfxThrowMemoryException();
        }
        AfxThrowOleException(hr);
    }

    /// <summary>
    /// Makes a deep copy: a new BSTR is allocated with the source's exact byte length, so self and
    /// src never share storage. A null source gives a null self without allocating. self's previous
    /// pointer is overwritten here.
    /// </summary>
    [SpecialName]
    internal static ATL.CComBSTR* AssignBstr(ATL.CComBSTR* self, ATL.CComBSTR* src)
    {
        char* bstr;
        // The first pointer-sized slot of a CComBSTR is the BSTR pointer itself, and that pointer
        // is what byteLen holds.
        char* byteLen = (char*)((IntPtr*)src)[0];
        bool isEmpty = byteLen == null;
        if (isEmpty)
        {
            bstr = default;
        }
        else
        {
            // The length comes from SysStringByteLen, so an odd byte count or embedded null
            // characters copy unchanged.
            bstr = SysAllocStringByteLen(byteLen, SysStringByteLen(byteLen));
        }
        ((IntPtr*)self)[0] = (IntPtr)bstr;
        // Throws only when the source was non-null and the allocation returned null; a null source
        // with a null result is the normal empty case. The store comes first, so self already
        // holds null when the error is raised.
        if (!(((IntPtr*)src)[0] == IntPtr.Zero || bstr != null)) ThrowIfHresultFailed(-2147024882);
        return self;
    }

    /// <summary>
    /// Returns a new BSTR that the caller owns, and self is left unchanged. A null return comes
    /// either from an empty wrapper or from a failed allocation, and nothing is thrown in either
    /// case.
    /// </summary>
    internal static char* CopyBstr(ATL.CComBSTR* self)
    {
        char* byteLen = (char*)*(IntPtr*)self;
        bool isEmpty = byteLen == null;
        if (isEmpty)
        {
            return default;
        }
        return SysAllocStringByteLen(byteLen, SysStringByteLen(byteLen));
    }

    /// <summary>
    /// True only for a null BSTR pointer. A non-null string of length zero counts as not empty.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsBstrEmpty(ATL.CComBSTR* self)
    {
        return *(IntPtr*)self == IntPtr.Zero;
    }

    /// <summary>
    /// Zeroes the 16-bit type tag before VariantCopy so that the copy has nothing of self's old
    /// content to release. On failure, self is left with tag 10 and the HRESULT in the int at byte
    /// 8, and then the error is raised.
    /// </summary>
    [SpecialName]
    internal static ATL.CComVariant* AssignComVariant(ATL.CComVariant* self, ATL.CComVariant* varSrc)
    {
        ((short*)self)[0] = default;
        // VariantCopy clears the destination before copying into it, and with the tag zeroed that
        // clear finds nothing to free.
        int num = VariantCopy((tagVARIANT*)self, (tagVARIANT*)varSrc);
        // Failed HRESULTs are negative, so success codes of zero or above return self normally.
        if (num < 0)
        {
            ((short*)self)[0] = 10;
            ((int*)self)[2] = num;
            ThrowIfHresultFailed(num);
        }
        return self;
    }

    internal static int CopyVariant(ATL.CComVariant* self, tagVARIANT* pSrc)
    {
        // Unlike AssignComVariant, self is not pre-cleared, and the HRESULT is returned instead of
        // raised. self must already hold a valid VARIANT, because VariantCopy clears it first.
        return VariantCopy((tagVARIANT*)self, pSrc);
    }

    /// <summary>
    /// Works like CopyVariant but raises on failure instead of returning the code. self is not
    /// pre-cleared, so it must already hold a valid VARIANT. On failure it first gets tag 10 and
    /// the HRESULT at byte 8.
    /// </summary>
    internal static void CopyVariantOrThrow(ATL.CComVariant* self, tagVARIANT* pSrc)
    {
        int num = VariantCopy((tagVARIANT*)self, pSrc);
        if (num < 0)
        {
            ((short*)self)[0] = 10;
            ((int*)self)[2] = num;
            ThrowIfHresultFailed(num);
        }
    }

    /// <summary>
    /// The span is a single 64-bit value, so one long copy is the whole assignment, and self is
    /// returned so that assignments can chain.
    /// </summary>
    [SpecialName]
    internal static ATL.CFileTimeSpan* AssignTimeSpan(ATL.CFileTimeSpan* self, ATL.CFileTimeSpan* span)
    {
        ((long*)self)[0] = ((long*)span)[0];
        return self;
    }

    /// <summary>
    /// Does no work and always reports 0.
    /// </summary>
    internal static int _AfxInitManaged()
    {
        return 0;
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static CObject* CObjectIdentity(CObject* self)
    {
        return self;
    }

    /// <summary>
    /// This hook and the serialize, validity-check and dump hooks below all have empty bodies, so
    /// they have no effect on any object routed through them.
    /// </summary>
    internal static void ResetObject(CObject* self) { }

    internal static void SerializeObject(CObject* self, CArchive* ar) { }

    internal static void AssertValidObject(CObject* self) { }

    internal static void DumpObject(CObject* self, CDumpContext* dc) { }

    [SpecialName]
    internal static CArchive* AssignArchive(CArchive* self, CArchive* arSrc)
    {
        // Only the member at byte offset 20 is handed to CString_Construct. Nothing is read from arSrc.
        CString_Construct((ATL.ca*)((nint)self + 20));
        return self;
    }

    /// <summary>
    /// Nothing is copied from dcSrc, and self comes back exactly as it was.
    /// </summary>
    [SpecialName]
    internal static CDumpContext* AssignDumpContext(CDumpContext* self, CDumpContext* dcSrc)
    {
        return self;
    }

    /// <summary>
    /// source is never read, so this copy leaves self unchanged.
    /// </summary>
    internal static CArBase* CopyBase(CArBase* self, CArBase* source)
    {
        return self;
    }

    /// <summary>
    /// Deleting-destructor pattern: the destructor body always runs. Bit 0 of flags then also frees
    /// the memory through FreeNative, and other bits are ignored. The returned pointer is dangling
    /// whenever bit 0 was set.
    /// </summary>
    internal static void* DestroyToolkit(CArToolkit* self, uint flags)
    {
        // The teardown routine runs before the free so that it still works on valid memory.
        FinalizeToolkit(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// Uses the same deleting-destructor shape as DestroyToolkit, with FinalizePlantDef as the
    /// teardown routine. The return value dangles when bit 0 of flags is set.
    /// </summary>
    internal static void* DestroyPlantDef(CArPlantDef* self, uint flags)
    {
        FinalizePlantDef(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// The standard plant definition adds no copied fields of its own, so assigning it is only the
    /// base plant-definition copy.
    /// </summary>
    internal static CArStdPlantDef* AssignStdPlantDef(CArStdPlantDef* self, CArStdPlantDef* source)
    {
        AssignPlantDef((CArPlantDef*)self, (CArPlantDef*)source);
        return self;
    }

    /// <summary>
    /// Runs FinalizeStdPlantDef and frees on bit 0. When the bit is set the caller must not use the
    /// returned pointer.
    /// </summary>
    internal static void* DestroyStdPlantDef(CArStdPlantDef* self, uint flags)
    {
        FinalizeStdPlantDef(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// Conifer definitions are assigned through the base plant-definition copy alone; no extra
    /// slots are copied.
    /// </summary>
    internal static CArConiferPlantDef* AssignConiferPlantDef(CArConiferPlantDef* self, CArConiferPlantDef* source)
    {
        AssignPlantDef((CArPlantDef*)self, (CArPlantDef*)source);
        return self;
    }

    /// <summary>
    /// Runs FinalizeConiferPlantDef, then frees through FreeNative only if bit 0 of flags is set.
    /// </summary>
    internal static void* DestroyConiferPlantDef(CArConiferPlantDef* self, uint flags)
    {
        FinalizeConiferPlantDef(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// Broad-leaf definitions share the base copy unchanged, and self is returned so that
    /// assignments can chain.
    /// </summary>
    internal static CArBroadPlantDef* AssignBroadPlantDef(CArBroadPlantDef* self, CArBroadPlantDef* source)
    {
        AssignPlantDef((CArPlantDef*)self, (CArPlantDef*)source);
        return self;
    }

    /// <summary>
    /// Runs FinalizeBroadPlantDef and frees on bit 0. Other flag bits have no effect.
    /// </summary>
    internal static void* DestroyBroadPlantDef(CArBroadPlantDef* self, uint flags)
    {
        FinalizeBroadPlantDef(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// Ground-cover definitions use the base plant-definition copy with nothing added.
    /// </summary>
    internal static CArGroundcoverPlantDef* AssignGroundcoverPlantDef(CArGroundcoverPlantDef* self, CArGroundcoverPlantDef* source)
    {
        AssignPlantDef((CArPlantDef*)self, (CArPlantDef*)source);
        return self;
    }

    /// <summary>
    /// Runs FinalizeGroundcoverPlantDef, and then frees when bit 0 of flags is set.
    /// </summary>
    internal static void* DestroyGroundcoverPlantDef(CArGroundcoverPlantDef* self, uint flags)
    {
        FinalizeGroundcoverPlantDef(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// After the base copy, copies int slot 848 (bytes 3392 to 3395), then 260 UTF-16 units from
    /// byte 3396 through 3915, then int slots 979 and 980 (bytes 3916 to 3923). The base copy
    /// therefore covers the bytes below 3392.
    /// </summary>
    internal static CArPalmPlantDef* AssignPalmPlantDef(CArPalmPlantDef* self, CArPalmPlantDef* source)
    {
        AssignPlantDef((CArPlantDef*)self, (CArPlantDef*)source);
        ((int*)self)[848] = ((int*)source)[848];
        // num is the distance from self to source. While ptr walks self, ptr + num addresses the
        // same offset inside source.
        nint num = (nint)source - (nint)self;
        CArPalmPlantDef* ptr = (CArPalmPlantDef*)((nint)self + 3396);
        // 260 units of 2 bytes each make 520 bytes: 3396 + 520 = 3916, which is exactly where int
        // slot 979 begins.
        uint num2 = 260u;
        do
        {
            ((ushort*)ptr)[0] = ((ushort*)((nint)ptr + num))[0];
            ptr = (CArPalmPlantDef*)((nint)ptr + 2);
            num2 -= 1u;
        }
        while (num2 > 0);
        ((int*)self)[979] = ((int*)source)[979];
        ((int*)self)[980] = ((int*)source)[980];
        return self;
    }

    /// <summary>
    /// Runs FinalizePalmPlantDef before the optional free on bit 0.
    /// </summary>
    internal static void* DestroyPalmPlantDef(CArPalmPlantDef* self, uint flags)
    {
        FinalizePalmPlantDef(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// Slot 0 is never copied. The copy covers bytes 4 to 99, so one order is 100 bytes, matching
    /// the stride in AssignTernaryPlantDef.
    /// </summary>
    internal static CArTernaryPlantOrder* AssignTernaryPlantOrder(CArTernaryPlantOrder* self, CArTernaryPlantOrder* source)
    {
        ((float*)self)[1] = ((float*)source)[1];
        ((float*)self)[2] = ((float*)source)[2];
        ((float*)self)[3] = ((float*)source)[3];
        ((float*)self)[4] = ((float*)source)[4];
        ((float*)self)[5] = ((float*)source)[5];
        ((float*)self)[6] = ((float*)source)[6];
        ((float*)self)[7] = ((float*)source)[7];
        ((float*)self)[8] = ((float*)source)[8];
        ((float*)self)[9] = ((float*)source)[9];
        ((float*)self)[10] = ((float*)source)[10];
        ((float*)self)[11] = ((float*)source)[11];
        ((float*)self)[12] = ((float*)source)[12];
        ((float*)self)[13] = ((float*)source)[13];
        ((float*)self)[14] = ((float*)source)[14];
        ((float*)self)[15] = ((float*)source)[15];
        ((float*)self)[16] = ((float*)source)[16];
        ((float*)self)[17] = ((float*)source)[17];
        ((float*)self)[18] = ((float*)source)[18];
        ((float*)self)[19] = ((float*)source)[19];
        ((float*)self)[20] = ((float*)source)[20];
        ((int*)self)[21] = ((int*)source)[21];
        ((int*)self)[22] = ((int*)source)[22];
        ((int*)self)[23] = ((int*)source)[23];
        ((int*)self)[24] = ((int*)source)[24];
        return self;
    }

    internal static CArTernaryPlantDef* AssignTernaryPlantDef(CArTernaryPlantDef* self, CArTernaryPlantDef* source)
    {
        // The base copy runs first. Then int slots 848 and 849 and float slots 850 and 851 are
        // copied, filling bytes 3392 to 3407.
        AssignPlantDef((CArPlantDef*)self, (CArPlantDef*)source);
        ((int*)self)[848] = ((int*)source)[848];
        ((int*)self)[849] = ((int*)source)[849];
        ((float*)self)[850] = ((float*)source)[850];
        ((float*)self)[851] = ((float*)source)[851];
        // 3408 is 852 times 4, the first byte after the four scalar slots just copied.
        CArTernaryPlantDef* ptr = (CArTernaryPlantDef*)((nint)self + 3408);
        // 16 orders of 100 bytes fill bytes 3408 to 5007. Each order goes through
        // AssignTernaryPlantOrder, so each order's slot 0 keeps the destination's value.
        uint num = 16u;
        // The same source-minus-destination distance lets each order's source address be found
        // from its destination address.
        nint num2 = (nint)source - (nint)self;
        do
        {
            AssignTernaryPlantOrder((CArTernaryPlantOrder*)ptr, (CArTernaryPlantOrder*)((nint)ptr + num2));
            ptr = (CArTernaryPlantDef*)((nint)ptr + 100);
            num -= 1u;
        }
        while (num > 0);
        return self;
    }

    /// <summary>
    /// Runs FinalizeTernaryPlantDef and frees on bit 0 of flags.
    /// </summary>
    internal static void* DestroyTernaryPlantDef(CArTernaryPlantDef* self, uint flags)
    {
        FinalizeTernaryPlantDef(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// Tussock definitions add no fields of their own to copy, so this reuses the whole ternary
    /// copy, order array included.
    /// </summary>
    internal static CArTussockPlantDef* AssignTussockPlantDef(CArTussockPlantDef* self, CArTussockPlantDef* source)
    {
        AssignTernaryPlantDef((CArTernaryPlantDef*)self, (CArTernaryPlantDef*)source);
        return self;
    }

    /// <summary>
    /// Runs FinalizeTussockPlantDef and then frees on bit 0. The returned pointer dangles if it was
    /// freed.
    /// </summary>
    internal static void* DestroyTussockPlantDef(CArTussockPlantDef* self, uint flags)
    {
        FinalizeTussockPlantDef(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// Copies int slots 1 to 3 (bytes 4 to 15). Slot 0 at byte 0 keeps the destination's value.
    /// </summary>
    internal static CArPlantGen* AssignPlantGen(CArPlantGen* self, CArPlantGen* source)
    {
        ((int*)self)[1] = ((int*)source)[1];
        ((int*)self)[2] = ((int*)source)[2];
        ((int*)self)[3] = ((int*)source)[3];
        return self;
    }

    /// <summary>
    /// Runs FinalizePlantGen and then frees on bit 0 of flags.
    /// </summary>
    internal static void* DestroyPlantGen(CArPlantGen* self, uint flags)
    {
        FinalizePlantGen(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// Copies int slots 1 to 3 (bytes 4 to 15), as AssignPlantGen does. Slot 0 is left as it is in
    /// self.
    /// </summary>
    internal static CArPlant* AssignPlant(CArPlant* self, CArPlant* source)
    {
        ((int*)self)[1] = ((int*)source)[1];
        ((int*)self)[2] = ((int*)source)[2];
        ((int*)self)[3] = ((int*)source)[3];
        return self;
    }

    /// <summary>
    /// Runs FinalizePlant and then frees on bit 0.
    /// </summary>
    internal static void* DestroyPlant(CArPlant* self, uint flags)
    {
        FinalizePlant(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// Copies int slots 1 to 5, then 256 UTF-16 units at bytes 24 to 535, five scalars at slots 134
    /// to 138 (bytes 536 to 555), a second 256-unit block at bytes 556 to 1067, and int slots 267
    /// to 269 (bytes 1068 to 1079). Slot 0 is not copied.
    /// </summary>
    internal static CArDoc* AssignDoc(CArDoc* self, CArDoc* source)
    {
        ((int*)self)[1] = ((int*)source)[1];
        ((int*)self)[2] = ((int*)source)[2];
        ((int*)self)[3] = ((int*)source)[3];
        ((int*)self)[4] = ((int*)source)[4];
        ((int*)self)[5] = ((int*)source)[5];
        // 24 is 6 times 4, the byte right after int slot 5, and 256 two-byte units end at byte
        // 536, which is slot 134.
        CArDoc* ptr = (CArDoc*)((nint)self + 24);
        uint num = 256u;
        nint num2 = (nint)source - (nint)self;
        do
        {
            ((ushort*)ptr)[0] = ((ushort*)((nint)ptr + num2))[0];
            ptr = (CArDoc*)((nint)ptr + 2);
            num -= 1u;
        }
        while (num > 0);
        ((int*)self)[134] = ((int*)source)[134];
        ((float*)self)[135] = ((float*)source)[135];
        ((float*)self)[136] = ((float*)source)[136];
        ((int*)self)[137] = ((int*)source)[137];
        ((int*)self)[138] = ((int*)source)[138];
        // The count is reset for the second block. 556 follows slot 138 (bytes 552 to 555), and
        // 556 + 512 = 1068, which is slot 267.
        num = 256u;
        nint num3 = (nint)source - (nint)self;
        CArDoc* ptr2 = (CArDoc*)((nint)self + 556);
        do
        {
            ((ushort*)ptr2)[0] = ((ushort*)((nint)ptr2 + num3))[0];
            ptr2 = (CArDoc*)((nint)ptr2 + 2);
            num -= 1u;
        }
        while (num > 0);
        ((int*)self)[267] = ((int*)source)[267];
        ((int*)self)[268] = ((int*)source)[268];
        ((int*)self)[269] = ((int*)source)[269];
        return self;
    }

    /// <summary>
    /// Runs FinalizeDoc and then frees on bit 0 of flags.
    /// </summary>
    internal static void* DestroyDoc(CArDoc* self, uint flags)
    {
        FinalizeDoc(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// Copies float slots 1 to 18, bytes 4 to 75. Slot 0 keeps the destination's value.
    /// </summary>
    internal static CArDocScanner* AssignDocScanner(CArDocScanner* self, CArDocScanner* source)
    {
        ((float*)self)[1] = ((float*)source)[1];
        ((float*)self)[2] = ((float*)source)[2];
        ((float*)self)[3] = ((float*)source)[3];
        ((float*)self)[4] = ((float*)source)[4];
        ((float*)self)[5] = ((float*)source)[5];
        ((float*)self)[6] = ((float*)source)[6];
        ((float*)self)[7] = ((float*)source)[7];
        ((float*)self)[8] = ((float*)source)[8];
        ((float*)self)[9] = ((float*)source)[9];
        ((float*)self)[10] = ((float*)source)[10];
        ((float*)self)[11] = ((float*)source)[11];
        ((float*)self)[12] = ((float*)source)[12];
        ((float*)self)[13] = ((float*)source)[13];
        ((float*)self)[14] = ((float*)source)[14];
        ((float*)self)[15] = ((float*)source)[15];
        ((float*)self)[16] = ((float*)source)[16];
        ((float*)self)[17] = ((float*)source)[17];
        ((float*)self)[18] = ((float*)source)[18];
        return self;
    }

    /// <summary>
    /// The body is empty, so resetting a spinlock through this helper changes nothing.
    /// </summary>
    internal static void ResetSpinlock(CArSpinlock* self) { }

    /// <summary>
    /// Runs FinalizeDibSection and then frees on bit 0.
    /// </summary>
    internal static void* DestroyDibSection(CArDibSection* self, uint flags)
    {
        FinalizeDibSection(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// Only int slot 130 (bytes 520 to 523) is zeroed. Every other byte keeps whatever the
    /// allocation held.
    /// </summary>
    internal static CArMaterialFile* ConstructMaterialFile(CArMaterialFile* self)
    {
        ((int*)self)[130] = default;
        return self;
    }

    internal static int MeshNumVerts(CArMesh* self)
    {
        // Reads slot 7 (byte 28), one of the fields AssignMesh copies.
        return ((int*)self)[7];
    }

    /// <summary>
    /// Copies int slots 1 to 8, bytes 4 to 35. Slot 0 is not copied.
    /// </summary>
    internal static CArMesh* AssignMesh(CArMesh* self, CArMesh* source)
    {
        ((int*)self)[1] = ((int*)source)[1];
        ((int*)self)[2] = ((int*)source)[2];
        ((int*)self)[3] = ((int*)source)[3];
        ((int*)self)[4] = ((int*)source)[4];
        ((int*)self)[5] = ((int*)source)[5];
        ((int*)self)[6] = ((int*)source)[6];
        ((int*)self)[7] = ((int*)source)[7];
        ((int*)self)[8] = ((int*)source)[8];
        return self;
    }

    /// <summary>
    /// Runs FinalizeMesh and then frees on bit 0 of flags.
    /// </summary>
    internal static void* DestroyMesh(CArMesh* self, uint flags)
    {
        FinalizeMesh(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// A spot light has no teardown of its own beyond the light base.
    /// </summary>
    internal static void FinalizeSpotLight(CArSpotLight* self)
    {
        FinalizeLight((CArLight*)self);
    }

    /// <summary>
    /// Spot lights are assigned with the base light copy only.
    /// </summary>
    internal static CArSpotLight* AssignSpotLight(CArSpotLight* self, CArSpotLight* source)
    {
        AssignLight((CArLight*)self, (CArLight*)source);
        return self;
    }

    /// <summary>
    /// Calls FinalizeLight directly instead of FinalizeSpotLight, and both reach the same teardown.
    /// It then frees on bit 0.
    /// </summary>
    internal static void* DestroySpotLight(CArSpotLight* self, uint flags)
    {
        FinalizeLight((CArLight*)self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// A point light's teardown is the light base's teardown.
    /// </summary>
    internal static void FinalizePointLight(CArPointLight* self)
    {
        FinalizeLight((CArLight*)self);
    }

    /// <summary>
    /// Point lights copy only the base light fields.
    /// </summary>
    internal static CArPointLight* AssignPointLight(CArPointLight* self, CArPointLight* source)
    {
        AssignLight((CArLight*)self, (CArLight*)source);
        return self;
    }

    /// <summary>
    /// Tears down through FinalizeLight and then frees on bit 0 of flags.
    /// </summary>
    internal static void* DestroyPointLight(CArPointLight* self, uint flags)
    {
        FinalizeLight((CArLight*)self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// A rectangular light has no extra teardown beyond FinalizeLight.
    /// </summary>
    internal static void FinalizeRectangularLight(CArRectangularLight* self)
    {
        FinalizeLight((CArLight*)self);
    }

    /// <summary>
    /// Uses the base light copy and returns self.
    /// </summary>
    internal static CArRectangularLight* AssignRectangularLight(CArRectangularLight* self, CArRectangularLight* source)
    {
        AssignLight((CArLight*)self, (CArLight*)source);
        return self;
    }

    /// <summary>
    /// Tears down through the light base, and frees only when bit 0 of flags is set.
    /// </summary>
    internal static void* DestroyRectangularLight(CArRectangularLight* self, uint flags)
    {
        FinalizeLight((CArLight*)self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// A linear light's teardown is the light base's teardown.
    /// </summary>
    internal static void FinalizeLinearLight(CArLinearLight* self)
    {
        FinalizeLight((CArLight*)self);
    }

    /// <summary>
    /// Linear lights copy only the base light fields.
    /// </summary>
    internal static CArLinearLight* AssignLinearLight(CArLinearLight* self, CArLinearLight* source)
    {
        AssignLight((CArLight*)self, (CArLight*)source);
        return self;
    }

    /// <summary>
    /// Tears down through FinalizeLight, then frees on bit 0.
    /// </summary>
    internal static void* DestroyLinearLight(CArLinearLight* self, uint flags)
    {
        FinalizeLight((CArLight*)self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// A goniometric light adds nothing to the base teardown.
    /// </summary>
    internal static void FinalizeGoniometricLight(CArGoniometricLight* self)
    {
        FinalizeLight((CArLight*)self);
    }

    /// <summary>
    /// Uses the base light copy and returns self.
    /// </summary>
    internal static CArGoniometricLight* AssignGoniometricLight(CArGoniometricLight* self, CArGoniometricLight* source)
    {
        AssignLight((CArLight*)self, (CArLight*)source);
        return self;
    }

    /// <summary>
    /// Tears down through FinalizeLight and frees on bit 0 of flags.
    /// </summary>
    internal static void* DestroyGoniometricLight(CArGoniometricLight* self, uint flags)
    {
        FinalizeLight((CArLight*)self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// A daylight source is torn down as a plain light.
    /// </summary>
    internal static void FinalizeDaylightSource(CArDaylightSource* self)
    {
        FinalizeLight((CArLight*)self);
    }

    /// <summary>
    /// Daylight sources copy only the base light fields.
    /// </summary>
    internal static CArDaylightSource* AssignDaylightSource(CArDaylightSource* self, CArDaylightSource* source)
    {
        AssignLight((CArLight*)self, (CArLight*)source);
        return self;
    }

    /// <summary>
    /// Tears down through FinalizeLight and then frees on bit 0.
    /// </summary>
    internal static void* DestroyDaylightSource(CArDaylightSource* self, uint flags)
    {
        FinalizeLight((CArLight*)self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// source is never read, so this assignment leaves self unchanged.
    /// </summary>
    internal static CArNativeImageProgress* AssignNativeImageProgress(CArNativeImageProgress* self, CArNativeImageProgress* source)
    {
        return self;
    }

    /// <summary>
    /// Starts at float slot 2 (byte 8), so bytes 0 to 7 of self are left alone. It then copies ints
    /// 3 to 15, 256 UTF-16 units at bytes 64 to 575, and the scalars from slot 144 through 217
    /// (bytes 576 to 871). The long at index 73 covers bytes 584 to 591, the place of int slots 146
    /// and 147.
    /// </summary>
    internal static CArNativeImageFile* AssignNativeImageFile(CArNativeImageFile* self, CArNativeImageFile* source)
    {
        ((float*)self)[2] = ((float*)source)[2];
        ((int*)self)[3] = ((int*)source)[3];
        ((int*)self)[4] = ((int*)source)[4];
        ((int*)self)[5] = ((int*)source)[5];
        ((int*)self)[6] = ((int*)source)[6];
        ((int*)self)[7] = ((int*)source)[7];
        ((int*)self)[8] = ((int*)source)[8];
        ((int*)self)[9] = ((int*)source)[9];
        ((int*)self)[10] = ((int*)source)[10];
        ((int*)self)[11] = ((int*)source)[11];
        ((int*)self)[12] = ((int*)source)[12];
        ((int*)self)[13] = ((int*)source)[13];
        ((int*)self)[14] = ((int*)source)[14];
        ((int*)self)[15] = ((int*)source)[15];
        nint num = (nint)source - (nint)self;
        // 64 is 16 times 4, the byte after int slot 15, and the 512 bytes copied end at byte 576,
        // which is int slot 144.
        CArNativeImageFile* ptr = (CArNativeImageFile*)((nint)self + 64);
        uint num2 = 256u;
        do
        {
            ((ushort*)ptr)[0] = ((ushort*)((nint)ptr + num))[0];
            ptr = (CArNativeImageFile*)((nint)ptr + 2);
            num2 -= 1u;
        }
        while (num2 > 0);
        ((int*)self)[144] = ((int*)source)[144];
        ((int*)self)[145] = ((int*)source)[145];
        ((long*)self)[73] = ((long*)source)[73];
        ((int*)self)[148] = ((int*)source)[148];
        ((int*)self)[149] = ((int*)source)[149];
        ((float*)self)[150] = ((float*)source)[150];
        ((float*)self)[151] = ((float*)source)[151];
        ((float*)self)[152] = ((float*)source)[152];
        ((float*)self)[153] = ((float*)source)[153];
        ((float*)self)[154] = ((float*)source)[154];
        ((float*)self)[155] = ((float*)source)[155];
        ((float*)self)[156] = ((float*)source)[156];
        ((float*)self)[157] = ((float*)source)[157];
        ((float*)self)[158] = ((float*)source)[158];
        ((float*)self)[159] = ((float*)source)[159];
        ((int*)self)[160] = ((int*)source)[160];
        ((int*)self)[161] = ((int*)source)[161];
        ((int*)self)[162] = ((int*)source)[162];
        ((float*)self)[163] = ((float*)source)[163];
        ((float*)self)[164] = ((float*)source)[164];
        ((float*)self)[165] = ((float*)source)[165];
        ((float*)self)[166] = ((float*)source)[166];
        ((float*)self)[167] = ((float*)source)[167];
        ((float*)self)[168] = ((float*)source)[168];
        ((float*)self)[169] = ((float*)source)[169];
        ((float*)self)[170] = ((float*)source)[170];
        ((float*)self)[171] = ((float*)source)[171];
        ((float*)self)[172] = ((float*)source)[172];
        ((float*)self)[173] = ((float*)source)[173];
        ((float*)self)[174] = ((float*)source)[174];
        ((float*)self)[175] = ((float*)source)[175];
        ((float*)self)[176] = ((float*)source)[176];
        ((int*)self)[177] = ((int*)source)[177];
        ((float*)self)[178] = ((float*)source)[178];
        ((float*)self)[179] = ((float*)source)[179];
        ((float*)self)[180] = ((float*)source)[180];
        ((float*)self)[181] = ((float*)source)[181];
        ((int*)self)[182] = ((int*)source)[182];
        ((int*)self)[183] = ((int*)source)[183];
        ((float*)self)[184] = ((float*)source)[184];
        ((int*)self)[185] = ((int*)source)[185];
        ((int*)self)[186] = ((int*)source)[186];
        ((int*)self)[187] = ((int*)source)[187];
        ((int*)self)[188] = ((int*)source)[188];
        ((int*)self)[189] = ((int*)source)[189];
        ((int*)self)[190] = ((int*)source)[190];
        ((int*)self)[191] = ((int*)source)[191];
        ((int*)self)[192] = ((int*)source)[192];
        ((int*)self)[193] = ((int*)source)[193];
        ((int*)self)[194] = ((int*)source)[194];
        ((int*)self)[195] = ((int*)source)[195];
        ((int*)self)[196] = ((int*)source)[196];
        ((int*)self)[197] = ((int*)source)[197];
        ((int*)self)[198] = ((int*)source)[198];
        ((int*)self)[199] = ((int*)source)[199];
        ((int*)self)[200] = ((int*)source)[200];
        ((int*)self)[201] = ((int*)source)[201];
        ((int*)self)[202] = ((int*)source)[202];
        ((int*)self)[203] = ((int*)source)[203];
        ((int*)self)[204] = ((int*)source)[204];
        ((int*)self)[205] = ((int*)source)[205];
        ((float*)self)[206] = ((float*)source)[206];
        ((float*)self)[207] = ((float*)source)[207];
        ((float*)self)[208] = ((float*)source)[208];
        ((float*)self)[209] = ((float*)source)[209];
        ((float*)self)[210] = ((float*)source)[210];
        ((float*)self)[211] = ((float*)source)[211];
        ((float*)self)[212] = ((float*)source)[212];
        ((float*)self)[213] = ((float*)source)[213];
        ((float*)self)[214] = ((float*)source)[214];
        ((float*)self)[215] = ((float*)source)[215];
        ((float*)self)[216] = ((float*)source)[216];
        ((int*)self)[217] = ((int*)source)[217];
        return self;
    }

    /// <summary>
    /// Runs FinalizeNativeImageFile and then frees on bit 0.
    /// </summary>
    internal static void* DestroyNativeImageFile(CArNativeImageFile* self, uint flags)
    {
        FinalizeNativeImageFile(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// This assignment and the five image-operator assignments after it return self without reading
    /// source, so none of them copy anything.
    /// </summary>
    internal static CArNativeImageOperator* AssignNativeImageOperator(CArNativeImageOperator* self, CArNativeImageOperator* source)
    {
        return self;
    }

    internal static CarNativeImageAdd* AssignImageAdd(CarNativeImageAdd* self, CarNativeImageAdd* source)
    {
        return self;
    }

    internal static CarNativeImageSubtract* AssignImageSubtract(CarNativeImageSubtract* self, CarNativeImageSubtract* source)
    {
        return self;
    }

    internal static CarNativeImageDifference* AssignImageDifference(CarNativeImageDifference* self, CarNativeImageDifference* source)
    {
        return self;
    }

    internal static CArNativeImageMaskedAdd* AssignMaskedAdd(CArNativeImageMaskedAdd* self, CArNativeImageMaskedAdd* source)
    {
        return self;
    }

    internal static CArNativeImageChannelAdd* AssignChannelAdd(CArNativeImageChannelAdd* self, CArNativeImageChannelAdd* source)
    {
        return self;
    }

    /// <summary>
    /// Returns self without copying anything from source.
    /// </summary>
    internal static CArModelFilerProgress* AssignModelFilerProgress(CArModelFilerProgress* self, CArModelFilerProgress* source)
    {
        return self;
    }

    /// <summary>
    /// Copies int slots 1 to 19, bytes 4 to 79. The 5 + n indices are simply slots 6 to 13, and
    /// slot 0 is not copied.
    /// </summary>
    internal static CArModelFiler* AssignModelFiler(CArModelFiler* self, CArModelFiler* source)
    {
        ((int*)self)[1] = ((int*)source)[1];
        ((int*)self)[2] = ((int*)source)[2];
        ((int*)self)[3] = ((int*)source)[3];
        ((int*)self)[4] = ((int*)source)[4];
        ((int*)self)[5] = ((int*)source)[5];
        ((int*)self)[5 + 1] = ((int*)source)[5 + 1];
        ((int*)self)[5 + 2] = ((int*)source)[5 + 2];
        ((int*)self)[5 + 3] = ((int*)source)[5 + 3];
        ((int*)self)[5 + 4] = ((int*)source)[5 + 4];
        ((int*)self)[5 + 5] = ((int*)source)[5 + 5];
        ((int*)self)[5 + 6] = ((int*)source)[5 + 6];
        ((int*)self)[5 + 7] = ((int*)source)[5 + 7];
        ((int*)self)[5 + 8] = ((int*)source)[5 + 8];
        ((int*)self)[14] = ((int*)source)[14];
        ((int*)self)[15] = ((int*)source)[15];
        ((int*)self)[16] = ((int*)source)[16];
        ((int*)self)[17] = ((int*)source)[17];
        ((int*)self)[18] = ((int*)source)[18];
        ((int*)self)[19] = ((int*)source)[19];
        return self;
    }

    /// <summary>
    /// Runs FinalizeModelFiler and then frees on bit 0 of flags.
    /// </summary>
    internal static void* DestroyModelFiler(CArModelFiler* self, uint flags)
    {
        FinalizeModelFiler(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// Copies two blocks of 512 UTF-16 units each, bytes 4 to 1027 and bytes 1028 to 2051, then int
    /// slot 513 (bytes 2052 to 2055). Slot 0 is not copied.
    /// </summary>
    internal static CArFarm* AssignFarm(CArFarm* self, CArFarm* source)
    {
        CArFarm* ptr = (CArFarm*)((nint)self + 4);
        uint num = 512u;
        nint num2 = (nint)source - (nint)self;
        do
        {
            ((ushort*)ptr)[0] = ((ushort*)((nint)ptr + num2))[0];
            ptr = (CArFarm*)((nint)ptr + 2);
            num -= 1u;
        }
        while (num > 0);
        // The second block starts exactly where the first ends: 4 + 1024 = 1028.
        CArFarm* ptr2 = (CArFarm*)((nint)self + 1028);
        num = 512u;
        nint num3 = (nint)source - (nint)self;
        do
        {
            ((ushort*)ptr2)[0] = ((ushort*)((nint)ptr2 + num3))[0];
            ptr2 = (CArFarm*)((nint)ptr2 + 2);
            num -= 1u;
        }
        while (num > 0);
        ((int*)self)[513] = ((int*)source)[513];
        return self;
    }

    /// <summary>
    /// Runs FinalizeFarm and then frees on bit 0.
    /// </summary>
    internal static void* DestroyFarm(CArFarm* self, uint flags)
    {
        FinalizeFarm(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            FreeNative((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// Returns what StdString_CStr yields for the string member at byte 12 of the exception object.
    /// The message is not copied.
    /// </summary>
    internal static sbyte* LogicErrorWhat(std.logic_error* self)
    {
        return StdString_CStr((std.cz*)((nint)self + 12));
    }

    /// <summary>
    /// Reads the message from the same byte-12 member as LogicErrorWhat.
    /// </summary>
    internal static sbyte* RuntimeErrorWhat(std.runtime_error* self)
    {
        return StdString_CStr((std.cz*)((nint)self + 12));
    }

    /// <summary>
    /// Only negative HRESULTs raise; zero and positive success codes return normally. Unlike
    /// ThrowIfHresultFailed, it tests hr itself before raising.
    /// </summary>
    internal static void ThrowIfComError(int hr)
    {
        if (hr < 0)
        {
            _com_issue_error(hr);
        }
    }

    [SpecialName]
    internal static _bstr_t* AssignBstrT(_bstr_t* self, _bstr_t* s)
    {
        // The string data is shared, not copied. Both wrappers point at one Data_t, whose count at
        // byte 16 goes up by one. A null source leaves self null, with no count change.
        IntPtr num = ((IntPtr*)s)[0];
        ((IntPtr*)self)[0] = num;
        if (num != IntPtr.Zero)
        {
            // The count sits two pointer sizes into Data_t: byte 16 when pointers are 8 bytes,
            // byte 8 when they are 4. The increment is atomic, so copies made on other threads at
            // the same time still count correctly.
            InterlockedIncrement((int*)((byte*)num + 2 * IntPtr.Size));
        }
        return self;
    }

    /// <summary>
    /// Adds one reference to the shared Data_t without changing what self points at. A null wrapper
    /// is skipped.
    /// </summary>
    internal static void AddRefBstrT(_bstr_t* self)
    {
        IntPtr num = ((IntPtr*)self)[0];
        if (num != IntPtr.Zero)
        {
            InterlockedIncrement((int*)((byte*)num + 2 * IntPtr.Size));
        }
    }

    /// <summary>
    /// Returns the count read after the atomic increment. For example, a count of 1 becomes 2, and
    /// 2 is returned if no other thread changes it in between.
    /// </summary>
    internal static uint AddRefBstrData(_bstr_t.Data_t* self)
    {
        _bstr_t.Data_t* ptr = (_bstr_t.Data_t*)((nint)self + 2 * IntPtr.Size);
        InterlockedIncrement((int*)ptr);
        return (uint)((int*)ptr)[0];
    }

    /// <summary>
    /// Unlike AssignComVariant, initializes self with VariantInit rather than zeroing only the tag.
    /// On failure it raises through _com_issue_error without writing an error value into self.
    /// </summary>
    [SpecialName]
    internal static _variant_t* AssignVariant(_variant_t* self, _variant_t* varSrc)
    {
        VariantInit((tagVARIANT*)self);
        int num = VariantCopy((tagVARIANT*)self, (tagVARIANT*)varSrc);
        if (num < 0)
        {
            _com_issue_error(num);
        }
        return self;
    }

    /// <summary>
    /// Runs ebq as the teardown routine, then frees when bit 0 of flags is set. The returned
    /// pointer dangles after that free.
    /// </summary>
    internal static void* cmu(TelriRioActivationCode* self, uint flags)
    {
        ebq(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            // Licence records are freed with delete rather than FreeNative.
            delete((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// Runs eby as the teardown routine, then frees on bit 0. This follows the same pattern as cmu.
    /// </summary>
    internal static void* cmv(TelriRioLicense* self, uint flags)
    {
        eby(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            // Licence records are freed with delete rather than FreeNative.
            delete((void*)self);
        }
        return (void*)self;
    }
}

internal partial class Module1
{
    /// <summary>
    /// Runs FinalizeCheckV2Registry, then releases the memory with delete on bit 0, as the licence
    /// records do.
    /// </summary>
    internal unsafe static void* DestroyCheckV2Registry(CCheckV2Registry* self, uint flags)
    {
        FinalizeCheckV2Registry(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self);
        }
        return self;
    }

    /// <summary>
    /// Runs FinalizeXmlReader and then frees through FreeNative on bit 0.
    /// </summary>
    internal unsafe static void* DestroyXmlReader(CArXmlReader* self, uint flags)
    {
        FinalizeXmlReader(self);
        if ((flags & 1u) != 0u)
        {
            FreeNative((void*)self);
        }
        return self;
    }

    /// <summary>
    /// Runs FinalizeXmlWriter and then frees on bit 0 of flags.
    /// </summary>
    internal unsafe static void* DestroyXmlWriter(CArXmlWriter* self, uint flags)
    {
        FinalizeXmlWriter(self);
        if ((flags & 1u) != 0u)
        {
            FreeNative((void*)self);
        }
        return self;
    }

    /// <summary>
    /// No teardown routine is called, so the only effect is the free on bit 0.
    /// </summary>
    internal unsafe static void* DestroySpinlock(CArSpinlock* self, uint flags)
    {
        if ((flags & 1u) != 0u)
        {
            FreeNative((void*)self);
        }
        return self;
    }

    /// <summary>
    /// Runs FinalizeMapping and then frees on bit 0.
    /// </summary>
    internal unsafe static void* DestroyMapping(CArMapping* self, uint flags)
    {
        FinalizeMapping(self);
        if ((flags & 1u) != 0u)
        {
            FreeNative((void*)self);
        }
        return self;
    }

    /// <summary>
    /// Runs FinalizePlantMesh and then frees on bit 0 of flags.
    /// </summary>
    internal unsafe static void* DestroyPlantMesh(CArPlantMesh* self, uint flags)
    {
        FinalizePlantMesh(self);
        if ((flags & 1u) != 0u)
        {
            FreeNative((void*)self);
        }
        return self;
    }

    /// <summary>
    /// Runs FinalizeHdrImage and then frees on bit 0.
    /// </summary>
    internal unsafe static void* DestroyHdrImage(CArHdrImage* self, uint flags)
    {
        FinalizeHdrImage(self);
        if ((flags & 1u) != 0u)
        {
            FreeNative((void*)self);
        }
        return self;
    }

    /// <summary>
    /// Runs FinalizeTempFolder and then frees on bit 0 of flags.
    /// </summary>
    internal unsafe static void* DestroyTempFolder(CArTempFolder* self, uint flags)
    {
        FinalizeTempFolder(self);
        if ((flags & 1u) != 0u)
        {
            FreeNative((void*)self);
        }
        return self;
    }

    /// <summary>
    /// Runs FinalizeLegacyLib and then frees on bit 0.
    /// </summary>
    internal unsafe static void* DestroyLegacyLib(CArLegacyLib* self, uint flags)
    {
        FinalizeLegacyLib(self);
        if ((flags & 1u) != 0u)
        {
            FreeNative((void*)self);
        }
        return self;
    }

    /// <summary>
    /// Overload resolution picks Math.Abs(float), so the value stays single precision throughout.
    /// </summary>
    internal static float fabsf(float _X)
    {
        return (float)Math.Abs(_X);
    }

    /// <summary>
    /// Despite the name, it takes and returns float rather than double, so callers get a
    /// single-precision result.
    /// </summary>
    internal static float fabs(float _X)
    {
        return (float)Math.Abs(_X);
    }

    /// <summary>
    /// Dispatch rule shared by all CNativeArDoc forwarders: a set call-native flag means the
    /// call came from the managed side wanting native behaviour, so the native base implementation
    /// runs; otherwise the call goes to the managed MArDoc held by the GCHandle in the owner slot.
    /// </summary>
    internal unsafe static int NativeArDocPrep(CNativeArDoc* self)
    {
        int result;
        if (self->m_bCallNative != 0)
        {
            result = ArDocPrep((CArDoc*)self);
        }
        else
        {
            // The owner slot holds the GCHandle of the managed document.
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            // A null target makes the Prep call throw, and a target that is not an MArDoc makes
            // the cast throw.
            result = ((MArDoc)gchandle.Target).Prep();
        }
        // The flag is cleared after either path, so each native request covers one call only. The
        // next call goes to the managed side unless the flag is set again.
        self->m_bCallNative = 0;
        return result;
    }

    /// <summary>
    /// Follows the same dispatch as NativeArDocPrep but has no result; the flag is still cleared
    /// afterwards.
    /// </summary>
    internal unsafe static void NativeArDocRemoveAllGeometry(CNativeArDoc* self)
    {
        if (self->m_bCallNative != 0)
        {
            ArDocRemoveAllGeometry((CArDoc*)self);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArDoc)gchandle.Target).RemoveAllGeometry();
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static int NativeArDocAddLight(CNativeArDoc* self, CArLight* pLight)
    {
        // Stays -10000 when the managed path gets a null light. The native path passes a null
        // pointer through unchanged.
        int num = -10000;
        if (self->m_bCallNative != 0)
        {
            num = ArDocAddLight((CArDoc*)self, pLight);
        }
        else if (pLight != null)
        {
            // Wraps the existing native light, passing false and the owning document, and reads
            // the owner handle once for the wrapper and once more for the call.
            MArLight marLight = new MArLight(pLight, false, (MArDoc)GCHandle.FromIntPtr(self->m_hOwner).Target);
            if (marLight != null)
            {
                GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
                num = ((MArDoc)gchandle.Target).AddLight(marLight);
            }
        }
        self->m_bCallNative = 0;
        return num;
    }

    /// <summary>
    /// Uses the same shape as NativeArDocAddLight, with the native ArDocAddDaylight and the managed
    /// AddDaylight. A null light on the managed path returns -10000.
    /// </summary>
    internal unsafe static int NativeArDocAddDaylight(CNativeArDoc* self, CArLight* pLight)
    {
        int num = -10000;
        if (self->m_bCallNative != 0)
        {
            num = ArDocAddDaylight((CArDoc*)self, pLight);
        }
        else if (pLight != null)
        {
            MArLight marLight = new MArLight(pLight, false, (MArDoc)GCHandle.FromIntPtr(self->m_hOwner).Target);
            if (marLight != null)
            {
                GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
                num = ((MArDoc)gchandle.Target).AddDaylight(marLight);
            }
        }
        self->m_bCallNative = 0;
        return num;
    }

    /// <summary>
    /// Takes no arguments, so both paths always run, and the result is returned as received.
    /// </summary>
    internal unsafe static int NativeArDocAddLuminaire(CNativeArDoc* self)
    {
        int result;
        if (self->m_bCallNative != 0)
        {
            result = ArDocAddLuminaire((CArDoc*)self);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            result = ((MArDoc)gchandle.Target).AddLuminaire();
        }
        self->m_bCallNative = 0;
        return result;
    }

    /// <summary>
    /// Both luminaire and light indexes go to either side unchecked, and range handling is left to
    /// the callee.
    /// </summary>
    internal unsafe static int NativeArDocAddLightToLuminaire(CNativeArDoc* self, int iLum, int iLight)
    {
        int result;
        if (self->m_bCallNative != 0)
        {
            result = ArDocAddLightToLuminaire((CArDoc*)self, iLum, iLight);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            result = ((MArDoc)gchandle.Target).AddLightToLuminaire(iLum, iLight);
        }
        self->m_bCallNative = 0;
        return result;
    }

    /// <summary>
    /// Has no result. Whichever side runs, the flag is cleared afterwards.
    /// </summary>
    internal unsafe static void NativeArDocLoadAllMaterials(CNativeArDoc* self)
    {
        if (self->m_bCallNative != 0)
        {
            ArDocLoadAllMaterials((CArDoc*)self);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArDoc)gchandle.Target).LoadAllMaterials();
        }
        self->m_bCallNative = 0;
    }

    /// <summary>
    /// Both names must be non-null on either path; otherwise no call is made and -10000 comes back.
    /// Empty strings are passed on.
    /// </summary>
    internal unsafe static int NativeArDocNewMaterial(CNativeArDoc* self, char* pLib, char* pName)
    {
        int num = -10000;
        if (self->m_bCallNative != 0)
        {
            if (pLib != null && pName != null)
            {
                num = ArDocNewMaterial((CArDoc*)self, pLib, pName);
            }
        }
        else if (pLib != null && pName != null)
        {
            // new string(char*) reads up to the first null character, so both native buffers must
            // be null-terminated.
            string libName = new string(pLib);
            string materialName = new string(pName);
            if (libName != null && materialName != null)
            {
                GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
                num = ((MArDoc)gchandle.Target).NewMaterial(libName, materialName);
            }
        }
        self->m_bCallNative = 0;
        return num;
    }

    /// <summary>
    /// Null names skip the call on both paths without any error, and the flag is still cleared.
    /// </summary>
    internal unsafe static void NativeArDocSetMaterial(CNativeArDoc* self, int iId, char* pLib, char* pName)
    {
        if (self->m_bCallNative != 0)
        {
            if (pLib != null && pName != null)
            {
                ArDocSetMaterial((CArDoc*)self, iId, pLib, pName);
            }
        }
        else if (pLib != null && pName != null)
        {
            string libName = new string(pLib);
            string materialName = new string(pName);
            if (libName != null && materialName != null)
            {
                GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
                ((MArDoc)gchandle.Target).SetMaterial(iId, libName, materialName);
            }
        }
        self->m_bCallNative = 0;
    }

    /// <summary>
    /// Overload taking a material object. On the managed path, a null pointer leaves the result at
    /// -10000.
    /// </summary>
    internal unsafe static int NativeArDocNewMaterial(CNativeArDoc* self, CArMaterial* pMaterial)
    {
        int num = -10000;
        if (self->m_bCallNative != 0)
        {
            num = ArDocNewMaterial((CArDoc*)self, pMaterial);
        }
        else if (pMaterial != null)
        {
            MArMaterial marMaterial = new MArMaterial(pMaterial, false, (MArDoc)GCHandle.FromIntPtr(self->m_hOwner).Target);
            if (marMaterial != null)
            {
                GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
                num = ((MArDoc)gchandle.Target).NewMaterial(marMaterial);
            }
        }
        self->m_bCallNative = 0;
        return num;
    }

    /// <summary>
    /// Sets the material by id. A null material is skipped on the managed path but reaches the
    /// native call unchanged.
    /// </summary>
    internal unsafe static void NativeArDocSetMaterial(CNativeArDoc* self, int iId, CArMaterial* pMaterial)
    {
        if (self->m_bCallNative != 0)
        {
            ArDocSetMaterial((CArDoc*)self, iId, pMaterial);
        }
        else if (pMaterial != null)
        {
            MArMaterial marMaterial = new MArMaterial(pMaterial, false, (MArDoc)GCHandle.FromIntPtr(self->m_hOwner).Target);
            if (marMaterial != null)
            {
                GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
                ((MArDoc)gchandle.Target).SetMaterial(iId, marMaterial);
            }
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static void NativeArDocSetMaterial(CNativeArDoc* self, int iId, CArMaterial* pMaterial, int bNewFormat)
    {
        if (self->m_bCallNative != 0)
        {
            ArDocSetMaterial((CArDoc*)self, iId, pMaterial, bNewFormat);
        }
        else if (pMaterial != null)
        {
            MArMaterial marMaterial = new MArMaterial(pMaterial, false, (MArDoc)GCHandle.FromIntPtr(self->m_hOwner).Target);
            if (marMaterial != null)
            {
                // Only a positive bNewFormat means true. For example, 1 gives true, while 0 and -1
                // give false.
                bool bNew = bNewFormat > 0;
                GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
                ((MArDoc)gchandle.Target).SetMaterial(iId, marMaterial, bNew);
            }
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static void NativeArDocSetGroundPlaneEnabled(CNativeArDoc* self, int bEnable)
    {
        if (self->m_bCallNative != 0)
        {
            ArDocSetGroundPlaneEnabled((CArDoc*)self, bEnable);
        }
        else
        {
            // Only a positive value enables the ground plane. For example, -1 gives false here
            // even though it is non-zero.
            bool flag = bEnable > 0;
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArDoc)gchandle.Target).GroundPlaneEnabled = flag;
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static int NativeArDocGetGroundPlaneEnabled(CNativeArDoc* self)
    {
        int result;
        if (self->m_bCallNative != 0)
        {
            result = ArDocGetGroundPlaneEnabled((CArDoc*)self);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            // The managed bool is mapped back to 1 or 0 for the native caller.
            result = ((MArDoc)gchandle.Target).GroundPlaneEnabled ? 1 : 0;
        }
        self->m_bCallNative = 0;
        return result;
    }

    /// <summary>
    /// Allocates an empty GCHandle and stores it in the pointer-sized slot; SetDocHandleTarget sets its
    /// target later and FreeDocHandle frees it.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static DocHandle* AllocDocHandle(DocHandle* self)
    {
        // GCHandle.Alloc with no type gives a normal handle. Once SetDocHandleTarget stores a
        // document, that document stays alive until FreeDocHandle.
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
        self->m_handle = intPtr;
        return self;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreeDocHandle(DocHandle* self)
    {
        // Frees the handle and zeroes the slot; calling this twice, or before AllocDocHandle, frees a
        // zero handle.
        GCHandle gchandle = GCHandle.FromIntPtr(self->m_handle);
        gchandle.Free();
        self->m_handle = IntPtr.Zero;
    }

    [DebuggerStepThrough]
    internal unsafe static DocHandle* SetDocHandleTarget(DocHandle* self, MArDoc t)
    {
        // Replaces the target without allocating, so the handle from AllocDocHandle must still be live.
        GCHandle gchandle = GCHandle.FromIntPtr(self->m_handle);
        gchandle.Target = t;
        return self;
    }

    internal unsafe static int StringArrayGetSize(CStringArray* self)
    {
        // The element count follows the data pointer; each element is one CString.
        return self->m_nSize;
    }

    /// <summary>
    /// Passes index 0 and count -1 to StringArrayRemoveAt.
    /// </summary>
    internal unsafe static void ClearStringArray(CStringArray* self)
    {
        StringArrayRemoveAt(self, 0, -1);
    }

    internal unsafe static ATL.ca* StringArrayElementAt(CStringArray* self, int nIndex)
    {
        if (nIndex >= 0 && nIndex < self->m_nSize)
        {
            // For example, index 3 addresses the data pointer plus 24 bytes.
            return self->m_pData + nIndex;
        }
        // AfxThrowInvalidArgException raises, so the null return only satisfies the compiler.
        // Negative indexes and indexes at or past the size all end here.
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Appends at index m_nSize and returns that index. For example, an array of 3 strings stores
    /// the new one at index 3 and returns 3.
    /// </summary>
    internal unsafe static int StringArrayAdd(CStringArray* self, char* newElement)
    {
        int num = self->m_nSize;
        StringArraySetAtGrow(self, num, newElement);
        return num;
    }

    /// <summary>
    /// Uses the same bounds check and pointer arithmetic as StringArrayElementAt.
    /// </summary>
    internal unsafe static ATL.ca* StringArrayGetAt(CStringArray* self, int nIndex)
    {
        if (nIndex >= 0 && nIndex < self->m_nSize)
        {
            return self->m_pData + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Only the 4 bytes at offset 16 are zeroed; the rest of the buffer is left as allocated.
    /// </summary>
    internal unsafe static REPARSE_DATA_BUFFER* ConstructReparseDataBuffer(REPARSE_DATA_BUFFER* self)
    {
        *(int*)((byte*)self + 16) = 0;
        return self;
    }

    /// <summary>
    /// Closes each of the four key slots that is non-null, ignoring RegCloseKey's result, and
    /// zeroes all four. A second call therefore closes nothing.
    /// </summary>
    internal unsafe static void CheckV2RegistryClose(CCheckV2Registry* self)
    {
        IntPtr num = ((IntPtr*)self)[0];
        if (IntPtr.Zero != num)
        {
            RegCloseKey(num);
        }
        ((IntPtr*)self)[0] = IntPtr.Zero;
        IntPtr num2 = ((IntPtr*)self)[1];
        if (IntPtr.Zero != num2)
        {
            RegCloseKey(num2);
        }
        ((IntPtr*)self)[1] = IntPtr.Zero;
        IntPtr num3 = ((IntPtr*)self)[2];
        if (IntPtr.Zero != num3)
        {
            RegCloseKey(num3);
        }
        ((IntPtr*)self)[2] = IntPtr.Zero;
        IntPtr num4 = ((IntPtr*)self)[3];
        if (IntPtr.Zero != num4)
        {
            RegCloseKey(num4);
        }
        ((IntPtr*)self)[3] = IntPtr.Zero;
    }

    /// <summary>
    /// Slot selection: bCU with the language key uses slot 3 and without it slot 1; otherwise
    /// the language key uses slot 2 and the other key slot 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CheckV2RegistryRegPathKeyOpened(CCheckV2Registry* self, [MarshalAs(UnmanagedType.U1)] bool bLanguageKey, [MarshalAs(UnmanagedType.U1)] bool bCU)
    {
        bool result;
        if (bCU)
        {
            result = bLanguageKey ? (((IntPtr*)self)[3] != IntPtr.Zero) : (((IntPtr*)self)[1] != IntPtr.Zero);
        }
        else
        {
            result = bLanguageKey ? (((IntPtr*)self)[2] != IntPtr.Zero) : (((IntPtr*)self)[0] != IntPtr.Zero);
        }
        return result;
    }

    internal unsafe static void AddStringIfMissing(char* s, CStringArray* list)
    {
        // A null pointer or a string whose first character is zero is ignored.
        if (s != null && *(ushort*)s != 0)
        {
            int num2 = 0;
            int num3 = list->m_nSize;
            while (num2 < num3)
            {
                ATL.ca* ptr = list->m_pData + num2;
                // The comparison ignores case. For example, Oak is not added when OAK is already
                // present, and the method returns at the first match.
                if (0 == _wcsicmp(s, CString_GetString((ATL.du*)ptr)))
                {
                    return;
                }
                num2++;
                // The size is re-read on each pass, so the loop bound follows the array if its
                // size changes.
                num3 = list->m_nSize;
            }
            // No match was found, so s is appended at the end. Each call costs one scan over the
            // whole list.
            StringArraySetAtGrow(list, list->m_nSize, s);
        }
    }

    /// <summary>
    /// Stores the 64-bit time value as the whole CTime and returns self so that assignments can
    /// chain.
    /// </summary>
    internal unsafe static ATL.CTime* SetTime(ATL.CTime* self, long time)
    {
        *(long*)self = time;
        return self;
    }

    /// <summary>
    /// Copies in row-major order: m_xform[row, column] goes to byte (row * 4 + column) * 4. For
    /// example, [2,1] lands at byte 36. A null managed matrix throws before anything is written.
    /// </summary>
    internal unsafe static void CopyMatrixToNative(ArNxt4x4fMatrix fm, NativeMath.Matrix4x4f* m)
    {
        if (null == fm)
        {
            throw new NullReferenceException();
        }
        NativeMath.Matrix4x4f* ptr = m;
        int num = 0;
        do
        {
            NativeMath.Matrix4x4f* ptr2 = ptr;
            int num2 = 0;
            do
            {
                *(float*)ptr2 = fm.m_xform[num, num2];
                num2++;
                ptr2 = (NativeMath.Matrix4x4f*)((byte*)ptr2 + 4);
            }
            while (num2 < 4);
            num++;
            // ptr continues from where the inner loop stopped, so the 16 floats are written back
            // to back with no padding.
            ptr = ptr2;
        }
        while (num < 4);
    }

    /// <summary>
    /// Unlike the document forwarders, here a set call-native flag skips the managed call, clears
    /// the flag and returns 1.
    /// </summary>
    internal unsafe static int NativeArModelFilerProgressUpdate(CNativeArModelFilerProgress* self, int iAction, float fComplete)
    {
        int result = 1;
        if (self->m_bCallNative != 0)
        {
            self->m_bCallNative = 0;
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            // A null or mistyped handle target throws here. The flag is not touched on this path.
            result = ((MArModelFilerProgress)gchandle.Target).Update(iAction, fComplete);
        }
        return result;
    }

    [DebuggerStepThrough]
    internal unsafe static ModelFilerProgressHandle* AllocModelFilerProgressHandle(ModelFilerProgressHandle* self)
    {
        // Starts with an empty normal handle; SetModelFilerProgressTarget supplies the progress
        // object later.
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
        self->m_handle = intPtr;
        return self;
    }

    /// <summary>
    /// Frees the handle and zeroes the slot, as FreeDocHandle does for documents.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static void FreeModelFilerProgressHandle(ModelFilerProgressHandle* self)
    {
        GCHandle gchandle = GCHandle.FromIntPtr(self->m_handle);
        gchandle.Free();
        self->m_handle = IntPtr.Zero;
    }

    [DebuggerStepThrough]
    internal unsafe static ModelFilerProgressHandle* SetModelFilerProgressTarget(ModelFilerProgressHandle* self, MArModelFilerProgress t)
    {
        // Replaces the target in place, so the handle from AllocModelFilerProgressHandle must
        // still be allocated.
        GCHandle gchandle = GCHandle.FromIntPtr(self->m_handle);
        gchandle.Target = t;
        return self;
    }

    internal unsafe static int NativeArNativeImageProgressUpdate(CMyArNativeImageProgress* self, int iAction, float fComplete)
    {
        // 1 is returned when the flag is set or when the handle's target is null. The flag is
        // cleared on every path.
        int result = 1;
        if (self->m_bCallNative == 0)
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            // A null target skips the managed Update rather than throwing, unlike the other
            // progress forwarder.
            if (gchandle.Target != null)
            {
                GCHandle gchandle2 = GCHandle.FromIntPtr(self->m_hOwner);
                result = ((MArNativeImageProgress)gchandle2.Target).Update(iAction, fComplete);
            }
        }
        self->m_bCallNative = 0;
        return result;
    }

    internal unsafe static NativeImageProgressHandle* AllocNativeImageProgressHandle(NativeImageProgressHandle* self, MArNativeImageProgress t)
    {
        // Unlike the other Alloc helpers, the managed target is given when the handle is
        // allocated.
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(t);
        self->m_handle = intPtr;
        return self;
    }

    [DebuggerStepThrough]
    internal unsafe static void FreeNativeImageProgressHandle(NativeImageProgressHandle* self)
    {
        // Frees the handle and zeroes the slot. The native progress object must not be used
        // through the managed side afterwards.
        GCHandle gchandle = GCHandle.FromIntPtr(self->m_handle);
        gchandle.Free();
        self->m_handle = IntPtr.Zero;
    }

    /// <summary>
    /// Plant forwarders use the plant's call-native flag and the GCHandle of the managed MArPlant
    /// in its owner slot.
    /// </summary>
    internal unsafe static int NativeArPlantInit(CNativeArPlant* self, char* pFileName)
    {
        int num;
        if (self->m_bCallNative != 0)
        {
            // On the native path a null or empty file name returns 0 without calling ArPlantInit.
            // The managed path instead passes null or the string on, empty included.
            if (pFileName != null && 0 != (int)(*(ushort*)pFileName))
            {
                num = ArPlantInit((CArPlant*)self, pFileName);
            }
            else
            {
                num = 0;
            }
        }
        else
        {
            string fileName;
            if (pFileName != null)
            {
                fileName = new string(pFileName);
            }
            else
            {
                fileName = null;
            }
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            num = ((MArPlant)gchandle.Target).Init(fileName);
        }
        self->m_bCallNative = 0;
        return num;
    }

    /// <summary>
    /// The managed path wraps a non-null reader with false and the owning plant, and passes null on
    /// otherwise.
    /// </summary>
    internal unsafe static int NativeArPlantInit(CNativeArPlant* self, CArXmlReader* pReader)
    {
        int result;
        if (self->m_bCallNative != 0)
        {
            result = ArPlantInit((CArPlant*)self, pReader);
        }
        else
        {
            MArXmlReader reader = null;
            if (pReader != null)
            {
                reader = new MArXmlReader(pReader, false, (MArPlant)GCHandle.FromIntPtr(self->m_hOwner).Target);
            }
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            result = ((MArPlant)gchandle.Target).Init(reader);
        }
        self->m_bCallNative = 0;
        return result;
    }

    internal unsafe static void NativeArPlantSetLocation(CNativeArPlant* self, float* pLocation)
    {
        if (self->m_bCallNative != 0)
        {
            ArPlantSetLocation((CArPlant*)self, pLocation);
        }
        else
        {
            ArNxt3fPoint value = default(ArNxt3fPoint);
            // The point is filled from pLocation and then assigned to Location as a whole.
            value.Set(pLocation);
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).Location = value;
        }
        self->m_bCallNative = 0;
    }

    /// <summary>
    /// The Z axis comes before the X axis in both the native call and the managed SetAxes call.
    /// </summary>
    internal unsafe static void NativeArPlantSetAxes(CNativeArPlant* self, float* _Z, float* _X)
    {
        if (self->m_bCallNative != 0)
        {
            ArPlantSetAxes((CArPlant*)self, _Z, _X);
        }
        else
        {
            ArNxt3fVector z = default(ArNxt3fVector);
            z.Set(_Z);
            ArNxt3fVector x = default(ArNxt3fVector);
            x.Set(_X);
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).SetAxes(z, x);
        }
        self->m_bCallNative = 0;
    }

    /// <summary>
    /// Diameter is passed through as a float with no checks on either path.
    /// </summary>
    internal unsafe static void NativeArPlantSetDiameter(CNativeArPlant* self, float x)
    {
        if (self->m_bCallNative != 0)
        {
            ArPlantSetDiameter((CArPlant*)self, x);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).Diameter = x;
        }
        self->m_bCallNative = 0;
    }

    /// <summary>
    /// The season number is forwarded unchanged, and any range check is left to the receiver.
    /// </summary>
    internal unsafe static void NativeArPlantSetSeason(CNativeArPlant* self, int x)
    {
        if (self->m_bCallNative != 0)
        {
            ArPlantSetSeason((CArPlant*)self, x);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).Season = x;
        }
        self->m_bCallNative = 0;
    }

    /// <summary>
    /// The group number goes to either side as given.
    /// </summary>
    internal unsafe static void NativeArPlantSetGroup(CNativeArPlant* self, int x)
    {
        if (self->m_bCallNative != 0)
        {
            ArPlantSetGroup((CArPlant*)self, x);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).Group = x;
        }
        self->m_bCallNative = 0;
    }

    /// <summary>
    /// The prune value is forwarded as a float without clamping.
    /// </summary>
    internal unsafe static void NativeArPlantSetPrune(CNativeArPlant* self, float x)
    {
        if (self->m_bCallNative != 0)
        {
            ArPlantSetPrune((CArPlant*)self, x);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).Prune = x;
        }
        self->m_bCallNative = 0;
    }

    /// <summary>
    /// The seed is passed unchanged, so the same seed reaches the same receiver on either path.
    /// </summary>
    internal unsafe static void NativeArPlantSetSeed(CNativeArPlant* self, int x)
    {
        if (self->m_bCallNative != 0)
        {
            ArPlantSetSeed((CArPlant*)self, x);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).Seed = x;
        }
        self->m_bCallNative = 0;
    }

    /// <summary>
    /// Foliage density is forwarded as given to whichever side runs.
    /// </summary>
    internal unsafe static void NativeArPlantSetFoliageDensity(CNativeArPlant* self, float x)
    {
        if (self->m_bCallNative != 0)
        {
            ArPlantSetFoliageDensity((CArPlant*)self, x);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).FoliageDensity = x;
        }
        self->m_bCallNative = 0;
    }

    /// <summary>
    /// Branch density is forwarded as given to whichever side runs.
    /// </summary>
    internal unsafe static void NativeArPlantSetBranchDensity(CNativeArPlant* self, float x)
    {
        if (self->m_bCallNative != 0)
        {
            ArPlantSetBranchDensity((CArPlant*)self, x);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).BranchDensity = x;
        }
        self->m_bCallNative = 0;
    }

    /// <summary>
    /// The age setter forwards x unchanged. NativeArPlantGetAge reads it back through the same
    /// dispatch.
    /// </summary>
    internal unsafe static void NativeArPlantSetAge(CNativeArPlant* self, int x)
    {
        if (self->m_bCallNative != 0)
        {
            ArPlantSetAge((CArPlant*)self, x);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).Age = x;
        }
        self->m_bCallNative = 0;
    }

    /// <summary>
    /// Returns whichever side's age the flag selects, and clears the flag.
    /// </summary>
    internal unsafe static int NativeArPlantGetAge(CNativeArPlant* self)
    {
        int result;
        if (self->m_bCallNative != 0)
        {
            result = ArPlantGetAge((CArPlant*)self);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            result = ((MArPlant)gchandle.Target).Age;
        }
        self->m_bCallNative = 0;
        return result;
    }

    internal unsafe static void NativeArPlantSetTopiary(CNativeArPlant* self, int x)
    {
        if (self->m_bCallNative != 0)
        {
            ArPlantSetTopiary((CArPlant*)self, x);
        }
        else
        {
            // Any non-zero x means true. For example, -1 and 2 both enable topiary, unlike the
            // document flags, which need a positive value.
            bool topiary = x != 0;
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).Topiary = topiary;
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static int NativeArPlantGenerate(CNativeArPlant* self, CArPlantGen* pGen)
    {
        int result;
        if (self->m_bCallNative != 0)
        {
            // The flag is cleared before ArPlantGenerate runs, so any forwarder entered again
            // during generation goes to the managed side unless the flag is set again.
            self->m_bCallNative = 0;
            result = ArPlantGenerate((CArPlant*)self, pGen);
        }
        else
        {
            MArPlantGen gen = null;
            if (pGen != null)
            {
                gen = new MArPlantGen(pGen, false, (MArPlant)GCHandle.FromIntPtr(self->m_hOwner).Target);
            }
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            result = ((MArPlant)gchandle.Target).Generate(gen);
        }
        self->m_bCallNative = 0;
        return result;
    }

    /// <summary>
    /// The managed path wraps a non-null writer with false and the owning plant, and passes null on
    /// otherwise.
    /// </summary>
    internal unsafe static int NativeArPlantWrite(CNativeArPlant* self, CArXmlWriter* pWriter)
    {
        int result;
        if (self->m_bCallNative != 0)
        {
            result = ArPlantWrite((CArPlant*)self, pWriter);
        }
        else
        {
            MArXmlWriter writer = null;
            if (pWriter != null)
            {
                writer = new MArXmlWriter(pWriter, false, (MArPlant)GCHandle.FromIntPtr(self->m_hOwner).Target);
            }
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            result = ((MArPlant)gchandle.Target).Write(writer);
        }
        self->m_bCallNative = 0;
        return result;
    }
}

internal partial class Module1
{
	internal static unsafe int NativeArPlantRead(CNativeArPlant* nativePlant, CArXmlReader* pReader)
	{
		int result;
		MArXmlReader xmlReader;
		// A set call-native flag asks for the native base implementation instead of the
		// managed override; it is cleared after either path, so it applies to one call only.
		if (nativePlant->m_bCallNative != 0)
		{
			result = ArPlantRead((CArPlant*)nativePlant, pReader);
		}
		else
		{
			xmlReader = null;
			if (pReader != null)
			{
				// The owner slot holds a GCHandle to the managed wrapper; the cast back to
				// GCHandle expects it to still be allocated.
				IntPtr handlePtr = nativePlant->m_hOwner;
				GCHandle handle = (GCHandle)handlePtr;
				MArPlant plant = (MArPlant)handle.Target;
				xmlReader = new MArXmlReader(pReader, false, plant);
			}
			IntPtr handlePtr2 = nativePlant->m_hOwner;
			GCHandle handle2 = (GCHandle)handlePtr2;
			// A null reader reaches the managed Read as null.
			result = ((MArPlant)handle2.Target).Read(xmlReader);
		}
		nativePlant->m_bCallNative = 0;
		return result;
	}

	/// <summary>
	/// pData is only tested for null; the delegate receives the helper's stored m_data instead.
	/// When pData or the delegate is null, the callback returns 1 without drawing.
	/// </summary>
	internal static unsafe int LegacyWireframeLineOut(void* pData, float* ptStart, float* ptEnd)
	{
		int result;
		if (pData != null && CLegacyWireframeLineOutHelper.m_lineOut != null)
		{
			ArNxt3fPoint start = default(ArNxt3fPoint);
			ArNxt3fPoint end = default(ArNxt3fPoint);
			start.Set(ptStart);
			end.Set(ptEnd);
			// Both points are copied into managed structs, so the delegate never holds the native
			// float pointers.
			result = CLegacyWireframeLineOutHelper.m_lineOut(CLegacyWireframeLineOutHelper.m_data, start, end);
		}
		else
		{
			result = 1;
		}
		return result;
	}

	internal static unsafe void NativeArPlantDefCreate(CNativeArPlantDef* nativePlantDef)
	{
		// The call-native flag asks for the native base implementation; the handle of the managed
		// wrapper follows it.
		if (nativePlantDef->m_bCallNative != 0)
		{
			ArPlantDefCreate((CArPlantDef*)nativePlantDef);
		}
		else
		{
			IntPtr handlePtr = nativePlantDef->m_hOwner;
			GCHandle handle = (GCHandle)handlePtr;
			((MArPlantDef)handle.Target).Create();
		}
		nativePlantDef->m_bCallNative = 0;
	}

	/// <summary>
	/// Wraps the native plant and definition for the managed Generate, giving each wrapper false
	/// and the plant generator as owner.
	/// </summary>
	internal static unsafe int NativeArPlantGenGenerate(CNativeArPlantGen* nativePlantGen, CArPlant* pPlant, CArPlantDef* pDef)
	{
		int result;
		MArPlantGen plantGen;
		MArPlant plant;
		MArPlantDef plantDef;
		if (nativePlantGen->m_bCallNative != 0)
		{
			// As in NativeArPlantGenerate, the flag is cleared before the native call, so
			// callbacks made during generation go to the managed side.
			nativePlantGen->m_bCallNative = 0;
			result = ArPlantGenGenerate((CArPlantGen*)nativePlantGen, pPlant, pDef);
		}
		else
		{
			if (pPlant != null)
			{
				IntPtr handlePtr = nativePlantGen->m_hOwner;
				GCHandle handle = (GCHandle)handlePtr;
				plantGen = (MArPlantGen)handle.Target;
				plant = new MArPlant(pPlant, false, plantGen);
			}
			else
			{
				plant = null;
			}
			if (pPlant != null)
			{
				IntPtr handlePtr2 = nativePlantGen->m_hOwner;
				GCHandle handle2 = (GCHandle)handlePtr2;
				plantGen = (MArPlantGen)handle2.Target;
				plantDef = new MArPlantDef(pDef, false, plantGen);
			}
			else
			{
				plantDef = null;
			}
			IntPtr handlePtr3 = nativePlantGen->m_hOwner;
			GCHandle handle3 = (GCHandle)handlePtr3;
			result = ((MArPlantGen)handle3.Target).Generate(plant, plantDef);
		}
		nativePlantGen->m_bCallNative = 0;
		return result;
	}

	/// <summary>
	/// Starts a plant on whichever side the flag selects. EndPlant, below, mirrors it.
	/// </summary>
	internal static unsafe int NativeArPlantGenBeginPlant(CNativeArPlantGen* nativePlantGen)
	{
		int result;
		if (nativePlantGen->m_bCallNative != 0)
		{
			result = ArPlantGenBeginPlant((CArPlantGen*)nativePlantGen);
		}
		else
		{
			IntPtr handlePtr = nativePlantGen->m_hOwner;
			GCHandle handle = (GCHandle)handlePtr;
			result = ((MArPlantGen)handle.Target).BeginPlant();
		}
		nativePlantGen->m_bCallNative = 0;
		return result;
	}

	/// <summary>
	/// Ends a plant through the same dispatch, and the flag is cleared afterwards.
	/// </summary>
	internal static unsafe int NativeArPlantGenEndPlant(CNativeArPlantGen* nativePlantGen)
	{
		int result;
		if (nativePlantGen->m_bCallNative != 0)
		{
			result = ArPlantGenEndPlant((CArPlantGen*)nativePlantGen);
		}
		else
		{
			IntPtr handlePtr = nativePlantGen->m_hOwner;
			GCHandle handle = (GCHandle)handlePtr;
			result = ((MArPlantGen)handle.Target).EndPlant();
		}
		nativePlantGen->m_bCallNative = 0;
		return result;
	}

	/// <summary>
	/// The managed path wraps a non-null mesh with false and the generator as owner, and passes
	/// null on otherwise.
	/// </summary>
	internal static unsafe int NativeArPlantGenMesh(CNativeArPlantGen* nativePlantGen, CArPlantMesh* pMesh)
	{
		int result;
		MArPlantGen plantGen;
		MArPlantMesh plantMesh;
		if (nativePlantGen->m_bCallNative != 0)
		{
			result = ArPlantGenMesh((CArPlantGen*)nativePlantGen, pMesh);
		}
		else
		{
			if (pMesh != null)
			{
				IntPtr handlePtr = nativePlantGen->m_hOwner;
				GCHandle handle = (GCHandle)handlePtr;
				plantGen = (MArPlantGen)handle.Target;
				plantMesh = new MArPlantMesh(pMesh, false, plantGen);
			}
			else
			{
				plantMesh = null;
			}
			IntPtr handlePtr2 = nativePlantGen->m_hOwner;
			GCHandle handle2 = (GCHandle)handlePtr2;
			result = ((MArPlantGen)handle2.Target).Mesh(plantMesh);
		}
		nativePlantGen->m_bCallNative = 0;
		return result;
	}

	/// <summary>
	/// The block index is forwarded unchanged to either side.
	/// </summary>
	internal static unsafe int NativeArPlantGenBeginBlock(CNativeArPlantGen* nativePlantGen, int iIndex)
	{
		int result;
		if (nativePlantGen->m_bCallNative != 0)
		{
			result = ArPlantGenBeginBlock((CArPlantGen*)nativePlantGen, iIndex);
		}
		else
		{
			IntPtr handlePtr = nativePlantGen->m_hOwner;
			GCHandle handle = (GCHandle)handlePtr;
			result = ((MArPlantGen)handle.Target).BeginBlock(iIndex);
		}
		nativePlantGen->m_bCallNative = 0;
		return result;
	}

	/// <summary>
	/// Closes a block through the same one-shot dispatch as BeginBlock.
	/// </summary>
	internal static unsafe int NativeArPlantGenEndBlock(CNativeArPlantGen* nativePlantGen)
	{
		int result;
		if (nativePlantGen->m_bCallNative != 0)
		{
			result = ArPlantGenEndBlock((CArPlantGen*)nativePlantGen);
		}
		else
		{
			IntPtr handlePtr = nativePlantGen->m_hOwner;
			GCHandle handle = (GCHandle)handlePtr;
			result = ((MArPlantGen)handle.Target).EndBlock();
		}
		nativePlantGen->m_bCallNative = 0;
		return result;
	}

	internal static unsafe int NativeArPlantGenInstance(CNativeArPlantGen* nativePlantGen, int iIndex, NativeMath.Matrix4x4f* matrix)
	{
		int result;
		if (nativePlantGen->m_bCallNative != 0)
		{
			result = ArPlantGenInstance((CArPlantGen*)nativePlantGen, iIndex, matrix);
		}
		else
		{
			// Wraps the native matrix in a managed ArNxt4x4fMatrix; CopyMatrixToNative handles the
			// reverse direction.
			ArNxt4x4fMatrix managedMatrix = new ArNxt4x4fMatrix(matrix);
			IntPtr handlePtr = nativePlantGen->m_hOwner;
			GCHandle handle = (GCHandle)handlePtr;
			result = ((MArPlantGen)handle.Target).Instance(iIndex, managedMatrix);
		}
		nativePlantGen->m_bCallNative = 0;
		return result;
	}

	/// <summary>
	/// Returns the object count from whichever side the flag selects.
	/// </summary>
	internal static unsafe int NativeArPlantGenGetObjectCount(CNativeArPlantGen* nativePlantGen)
	{
		int result;
		if (nativePlantGen->m_bCallNative != 0)
		{
			result = ArPlantGenGetObjectCount((CArPlantGen*)nativePlantGen);
		}
		else
		{
			IntPtr handlePtr = nativePlantGen->m_hOwner;
			GCHandle handle = (GCHandle)handlePtr;
			result = ((MArPlantGen)handle.Target).ObjectCount;
		}
		nativePlantGen->m_bCallNative = 0;
		return result;
	}

	internal static unsafe int NativeConvertMaterialLibNotify(CNativeConvertMaterialLibNotify* nativeNotify, int iAction, int iCompleted, int iTotal)
	{
		int result;
		// A set call-native flag is consumed and the call reports 1 without reaching the managed
		// notifier.
		if (nativeNotify->m_bCallNative != 0)
		{
			nativeNotify->m_bCallNative = 0;
			result = 1;
		}
		else
		{
			IntPtr handlePtr = nativeNotify->m_hOwner;
			GCHandle handle = (GCHandle)handlePtr;
			result = ((MConvertMaterialLibNotify)handle.Target).Notify(iAction, iCompleted, iTotal);
		}
		return result;
	}

	internal static unsafe CArImageLoader* NativeArToolkitCreateLoader(CNativeArToolkit* nativeToolkit, char* pFullPath)
	{
		CArImageLoader* loader;
		// The toolkit keeps its call-native flag after its own state, and the toolkit's handle
		// after the flag.
		if (nativeToolkit->m_bCallNative != 0)
		{
			loader = ArToolkitCreateLoader((CArToolkit*)nativeToolkit, pFullPath);
		}
		else
		{
			loader = ArToolkitCreateLoader((CArToolkit*)nativeToolkit, pFullPath);
			new string(pFullPath);
		}
		nativeToolkit->m_bCallNative = 0;
		return loader;
	}

	/// <summary>
	/// Gets the same one-shot dispatch as the other toolkit forwarders.
	/// </summary>
	internal static unsafe void NativeArToolkitSetArchiving(CNativeArToolkit* nativeToolkit, int bArchive)
	{
		if (nativeToolkit->m_bCallNative != 0)
		{
			ArToolkitSetArchiving((CArToolkit*)nativeToolkit, bArchive);
		}
		else
		{
			// Only a positive bArchive turns archiving on. For example, -1 gives false.
			byte archive = (byte)((bArchive > 0) ? 1 : 0);
			IntPtr handlePtr = nativeToolkit->m_hOwner;
			GCHandle handle = (GCHandle)handlePtr;
			((MArToolkit)handle.Target).Archiving = archive != 0;
		}
		nativeToolkit->m_bCallNative = 0;
	}

	/// <summary>
	/// On the managed path a null loader is skipped, while the native path passes it through.
	/// </summary>
	internal static unsafe void NativeArToolkitUnregisterLoader(CNativeArToolkit* nativeToolkit, CArImageLoader* pLoader)
	{
		if (nativeToolkit->m_bCallNative != 0)
		{
			ArToolkitUnregisterLoader((CArToolkit*)nativeToolkit, pLoader);
		}
		else if (pLoader != null)
		{
			ArToolkitUnregisterLoader((CArToolkit*)nativeToolkit, pLoader);
		}
		nativeToolkit->m_bCallNative = 0;
	}

	internal static unsafe int NativeArToolkitConvertMaterialLibrary(CNativeArToolkit* nativeToolkit, CArImageMap* pImage, char* pLinkName, char* pTempFile, char* pResult)
	{
		// Calls the native conversion whatever the flag holds, and clears the flag afterwards.
		int result = ArToolkitConvertMaterialLibrary((CArToolkit*)nativeToolkit, pImage, pLinkName, pTempFile, pResult);
		nativeToolkit->m_bCallNative = 0;
		return result;
	}

	internal static unsafe void NativeArViewWriteLogFile(CNativeArView* nativeView, char* message, [MarshalAs(UnmanagedType.U1)] bool prependTab)
	{
		// The view holds its own handle and the handle of its raytrace notifier's wrapper.
		IntPtr handlePtr = nativeView->m_hOwner;
		GCHandle handle = (GCHandle)handlePtr;
		((MArView)handle.Target).WriteLogFile(new string(message), prependTab);
	}

	/// <summary>
	/// The int result is passed unchanged to the managed logger together with the message copied
	/// from the native buffer.
	/// </summary>
	internal static unsafe void NativeArViewWriteLogFile(CNativeArView* nativeView, char* message, int result)
	{
		IntPtr handlePtr = nativeView->m_hOwner;
		GCHandle handle = (GCHandle)handlePtr;
		((MArView)handle.Target).WriteLogFile(new string(message), result);
	}

	/// <summary>
	/// A null pNotify skips logging. Otherwise the notifier wrapper comes from the view's notify
	/// handle, and pNotify itself is not read.
	/// </summary>
	internal static unsafe void NativeArViewWriteLogFile(CNativeArView* nativeView, CArRaytraceNotify* pNotify, int result)
	{
		if (pNotify != null)
		{
			IntPtr handlePtr = nativeView->m_hNotify;
			GCHandle handle = (GCHandle)handlePtr;
			MArRaytraceNotify raytraceNotify = (MArRaytraceNotify)handle.Target;
			IntPtr handlePtr2 = nativeView->m_hOwner;
			GCHandle handle2 = (GCHandle)handlePtr2;
			((MArView)handle2.Target).WriteLogFile(raytraceNotify, result);
		}
	}

	internal static unsafe uint NativeArViewGetElapsed(CNativeArView* nativeView)
	{
		// The view keeps its own call-native flag and follows the same one-shot rule as the plant
		// callbacks.
		if (nativeView->m_bCallNative != 0)
		{
			ArViewGetElapsed((CArView*)nativeView);
		}
		else
		{
			IntPtr handlePtr = nativeView->m_hOwner;
			GCHandle handle = (GCHandle)handlePtr;
			_ = ((MArView)handle.Target).Elapsed;
		}
		nativeView->m_bCallNative = 0;
		return 1u;
	}

	/// <summary>
	/// Uses the same dispatch as NativeArViewGetElapsed and returns 1 on both paths.
	/// </summary>
	internal static unsafe int NativeArViewGetPass(CNativeArView* nativeView)
	{
		if (nativeView->m_bCallNative != 0)
		{
			ArViewGetPass((CArView*)nativeView);
		}
		else
		{
			IntPtr handlePtr = nativeView->m_hOwner;
			GCHandle handle = (GCHandle)handlePtr;
			_ = ((MArView)handle.Target).Pass;
		}
		nativeView->m_bCallNative = 0;
		return 1;
	}

	/// <summary>
	/// Throws SecurityException unless the caller's public key matches this assembly's key byte for
	/// byte. An empty key is always rejected, even when both keys are empty.
	/// </summary>
	internal static void CheckCallingAssembly(Assembly calling_asm)
	{
		int index = 0;
		byte[] callingKey = calling_asm.GetName().GetPublicKey();
		byte[] executingKey = Assembly.GetExecutingAssembly().GetName().GetPublicKey();
		int executingLength = executingKey.Length;
		int callingLength = callingKey.Length;
		// Keys of different lengths fail here before any byte is compared.
		if (callingLength == executingLength && 0 != executingLength)
		{
			while (true)
			{
				if (index < callingLength)
				{
					// The first differing byte leaves the loop and reaches the throw below it.
					if (callingKey[index] != executingKey[index])
					{
						break;
					}
					index++;
					continue;
				}
				// Returns only after every byte has matched.
				return;
			}
			throw new SecurityException();
		}
		throw new SecurityException();
	}
}

internal partial class Module1
{
    /// <summary>
    /// Rebuilds and boxes a GCHandle from AtexitHandleToken, or returns null when the token is
    /// null.
    /// </summary>
    [DebuggerStepThrough]
    public unsafe static System.ValueType GCHandleSnapshot()
    {
        if (Module1.AtexitHandleToken != null)
        {
            IntPtr value = new IntPtr(Module1.AtexitHandleToken);
            return GCHandle.FromIntPtr(value);
        }
        return null;
    }

    /// <summary>
    /// Clears the token before handing value to GCHandleKeepAlive.
    /// </summary>
    [DebuggerStepThrough]
    public unsafe static void GCHandleMake(object value)
    {
        Module1.AtexitHandleToken = null;
        Module1.GCHandleKeepAlive(value);
    }

    /// <summary>
    /// A lock object exists when GetLockObject returns non-null.
    /// </summary>
    [DebuggerStepThrough]
    public static bool get_ObjectExists()
    {
        return Module1.GetLockObject() != null;
    }

    /// <summary>
    /// Counted: when no lock object exists, one is created and AtexitDepth is reset to 0; every
    /// call then adds one. For example, three calls leave the depth at 3.
    /// </summary>
    [DebuggerStepThrough]
    public unsafe static void CreateInternalLockObject()
    {
        if (!Module1.get_ObjectExists())
        {
            object value = new object();
            Module1.AtexitHandleToken = null;
            Module1.GCHandleKeepAlive(value);
            Module1.AtexitDepth = 0;
        }
        Module1.AtexitDepth = Module1.AtexitDepth + 1;
    }

    /// <summary>
    /// GCHandleDestroy runs only when the count returns to exactly 0, so each release must pair
    /// with a CreateInternalLockObject call.
    /// </summary>
    [DebuggerStepThrough]
    public static void ReleaseInternalLockObject()
    {
        Module1.AtexitDepth = Module1.AtexitDepth - 1;
        if (Module1.AtexitDepth == 0)
        {
            Module1.GCHandleDestroy();
        }
    }

    /// <summary>
    /// Monitor.Enter on the shared lock object, which must exist. It pairs with LockEnd on the same
    /// thread.
    /// </summary>
    [DebuggerStepThrough]
    public static void LockStart()
    {
        Monitor.Enter(Module1.GetLockObject());
    }

    /// <summary>
    /// Monitor.Exit requires the calling thread to own the lock, so it pairs with LockStart.
    /// </summary>
    [DebuggerStepThrough]
    public static void LockEnd()
    {
        Monitor.Exit(Module1.GetLockObject());
    }

    /// <summary>
    /// Returns false without locking when no lock object exists, so callers call TryLockEnd only
    /// after a true result.
    /// </summary>
    [DebuggerStepThrough]
    public static bool TryLockStart()
    {
        bool result = false;
        if (Module1.get_ObjectExists())
        {
            Monitor.Enter(Module1.GetLockObject());
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Exits only when a lock object exists and reports whether it did.
    /// </summary>
    [DebuggerStepThrough]
    public static bool TryLockEnd()
    {
        bool result = false;
        if (Module1.get_ObjectExists())
        {
            Monitor.Exit(Module1.GetLockObject());
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Always adds one to the count; the result reports whether a lock object exists afterwards.
    /// </summary>
    [DebuggerStepThrough]
    public static bool TryCreateInternalLockObject()
    {
        Module1.CreateInternalLockObject();
        return Module1.get_ObjectExists();
    }

    /// <summary>
    /// Uses the same decrement and the same destroy at zero as ReleaseInternalLockObject.
    /// </summary>
    [DebuggerStepThrough]
    public static void ReleaseInternalLockObjectCounter()
    {
        Module1.AtexitDepth = Module1.AtexitDepth - 1;
        if (Module1.AtexitDepth == 0)
        {
            Module1.GCHandleDestroy();
        }
    }

    /// <summary>
    /// Returns 1 after setting up the list, and 0 when no lock object exists, in which case the
    /// list is left unallocated.
    /// </summary>
    [DebuggerStepThrough]
    public unsafe static int _initatexit_m()
    {
        int result = 0;
        if (Module1.TryCreateInternalLockObject() == true)
        {
            // One pointer for each of 32 entries. Begin equal to end marks the exit list as empty.
            IntPtr intPtr = Marshal.AllocHGlobal(32 * IntPtr.Size);
            // The encoded address is stored, so readers must decode it before use. Begin and end
            // start out equal.
            void *onexitbegin_m_optr = Module1._encode_pointer(intPtr.ToPointer());
            Module1.__onexitbegin_m_optr = (delegate*<void>*)onexitbegin_m_optr;
            Module1.__onexitend_m_optr = Module1.__onexitbegin_m_optr;
            Module1.__exit_list_size_m = 32u;
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Sets up the app-domain exit list like _initatexit_m, but returns 1 whether or not the lock
    /// object exists.
    /// </summary>
    [DebuggerStepThrough]
    public unsafe static int _initatexit_app_domain()
    {
        if (Module1.TryCreateInternalLockObject() == true)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(32 * IntPtr.Size);
            Module1.__onexitbegin_app_domain = (delegate*<void>*)Module1._encode_pointer(intPtr.ToPointer());
            Module1.__onexitend_app_domain = Module1.__onexitbegin_app_domain;
            Module1.__exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    /// <summary>
    /// Returns the module that contains ThisModule; ResolveMethod resolves its tokens in this
    /// module.
    /// </summary>
    [DebuggerStepThrough]
    public static System.ModuleHandle GetThisModuleHandle()
    {
        return typeof(ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Treats the pointer value as a metadata method token, resolves it in this module, and returns
    /// that method's native entry point as a function pointer.
    /// </summary>
    [DebuggerStepThrough]
    public static unsafe delegate*<void*> ResolveMethod(delegate*<void*> methodToken)
    {
        RuntimeMethodHandle runtimeMethodHandle = Module1.GetThisModuleHandle().ResolveMethodHandle((int)(void*)methodToken);
        IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }
}
