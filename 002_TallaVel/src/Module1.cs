using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    internal static void cbj(Inconsistent_definition_of_symbol__ATL_MIXED._Please_define_it_the_same_throughout_your_project* self) { }

    /// <summary>
    /// Only the out-of-memory HRESULT (E_OUTOFMEMORY) becomes a memory exception. Every other code
    /// becomes an OLE exception. The sign is not checked, so callers here pass only failing codes.
    /// </summary>
    internal static void cbl(int hr)
    {
        if (hr == -2147024882)
        {
            AfxThrowMemoryException();
        }
        AfxThrowOleException(hr);
    }

    [SpecialName]
    internal static ATL.CComBSTR* cbp(ATL.CComBSTR* self, ATL.CComBSTR* src)
    {
        char* bstr;
        // The first field is the BSTR pointer, not a length, despite the local's name. It is
        // passed to SysStringByteLen so the copy keeps the exact byte length, embedded nulls
        // included.
        char* byteLen = (char*)((IntPtr*)src)[0];
        bool isEmpty = byteLen == null;
        if (isEmpty)
        {
            bstr = default;
        }
        else
        {
            bstr = SysAllocStringByteLen(byteLen, SysStringByteLen(byteLen));
        }
        ((IntPtr*)self)[0] = (IntPtr)bstr;
        // The out-of-memory error is raised only when the source held a string and the copy came
        // back null. A null source copies as null without error. self is already overwritten with
        // the null result before the throw.
        if (!(((IntPtr*)src)[0] == IntPtr.Zero || bstr != null)) cbl(-2147024882);
        return self;
    }

    internal static char* cbq(ATL.CComBSTR* self)
    {
        char* byteLen = (char*)*(IntPtr*)self;
        bool isEmpty = byteLen == null;
        if (isEmpty)
        {
            return default;
        }
        // The caller owns the returned copy. A null result can mean either an empty source or a
        // failed allocation. No error is raised here.
        return SysAllocStringByteLen(byteLen, SysStringByteLen(byteLen));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool cbr(ATL.CComBSTR* self)
    {
        // True only when no BSTR is held. An allocated zero-length string counts as non-empty.
        return *(IntPtr*)self == IntPtr.Zero;
    }

    [SpecialName]
    internal static ATL.CComVariant* ccy(ATL.CComVariant* self, ATL.CComVariant* varSrc)
    {
        ((short*)self)[0] = default;
        int num = VariantCopy((tagVARIANT*)self, (tagVARIANT*)varSrc);
        if (num < 0)
        {
            ((short*)self)[0] = 10;
            ((int*)self)[2] = num;
            cbl(num);
        }
        return self;
    }

    internal static int ccz(ATL.CComVariant* self, tagVARIANT* pSrc)
    {
        // Unlike ccy, self is not pre-cleared, and the HRESULT is returned instead of raised. self
        // must already hold a valid VARIANT, because VariantCopy clears it first.
        return VariantCopy((tagVARIANT*)self, pSrc);
    }

    internal static void cda(ATL.CComVariant* self, tagVARIANT* pSrc)
    {
        // self must already be a valid VARIANT. Failure leaves it as VT_ERROR and then throws.
        int num = VariantCopy((tagVARIANT*)self, pSrc);
        if (num < 0)
        {
            ((short*)self)[0] = 10;
            ((int*)self)[2] = num;
            cbl(num);
        }
    }

    [SpecialName]
    internal static ATL.CFileTimeSpan* cdb(ATL.CFileTimeSpan* self, ATL.CFileTimeSpan* span)
    {
        ((long*)self)[0] = ((long*)span)[0];
        return self;
    }

    internal static int _AfxInitManaged()
    {
        return 0;
    }

    internal static CObject* cdc(CObject* self)
    {
        return self;
    }

    internal static void cdd(CObject* self) { }

    internal static void cde(CObject* self, CArchive* ar) { }

    internal static void cdf(CObject* self) { }

    internal static void cdg(CObject* self, CDumpContext* dc) { }

    [SpecialName]
    internal static CArchive* cdh(CArchive* self, CArchive* arSrc)
    {
        // Only the member at byte offset 20 is handed to eah. Nothing is read from arSrc.
        eah((ATL.ca*)((nint)self + 20));
        return self;
    }

    [SpecialName]
    internal static CDumpContext* cdi(CDumpContext* self, CDumpContext* dcSrc)
    {
        // Assignment leaves the target unchanged. Nothing is copied from dcSrc.
        return self;
    }

    internal static CArBase* cdl(CArBase* self, CArBase* source)
    {
        // Assignment copies nothing. The target keeps its own state.
        return self;
    }

    /// <summary>
    /// Deleting-destructor pattern: the destructor body always runs. Bit 0 of flags then also frees
    /// the memory through ebd, and other bits are ignored. The returned pointer is dangling
    /// whenever bit 0 was set.
    /// </summary>
    internal static void* cdp(CArToolkit* self, uint flags)
    {
        ebl(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static void* cdu(CArPlantDef* self, uint flags)
    {
        eap(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static CArStdPlantDef* cdx(CArStdPlantDef* self, CArStdPlantDef* source)
    {
        // Only the CArPlantDef part is copied. The same holds for the conifer, broad and
        // groundcover copies below.
        cdt((CArPlantDef*)self, (CArPlantDef*)source);
        return self;
    }

    internal static void* cdy(CArStdPlantDef* self, uint flags)
    {
        ebf(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static CArConiferPlantDef* ceb(CArConiferPlantDef* self, CArConiferPlantDef* source)
    {
        cdt((CArPlantDef*)self, (CArPlantDef*)source);
        return self;
    }

    internal static void* cec(CArConiferPlantDef* self, uint flags)
    {
        eax(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static CArBroadPlantDef* cef(CArBroadPlantDef* self, CArBroadPlantDef* source)
    {
        cdt((CArPlantDef*)self, (CArPlantDef*)source);
        return self;
    }

    internal static void* ceg(CArBroadPlantDef* self, uint flags)
    {
        ebh(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static CArGroundcoverPlantDef* cej(CArGroundcoverPlantDef* self, CArGroundcoverPlantDef* source)
    {
        cdt((CArPlantDef*)self, (CArPlantDef*)source);
        return self;
    }

    internal static void* cek(CArGroundcoverPlantDef* self, uint flags)
    {
        ebm(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static CArPalmPlantDef* cen(CArPalmPlantDef* self, CArPalmPlantDef* source)
    {
        cdt((CArPlantDef*)self, (CArPlantDef*)source);
        ((int*)self)[848] = ((int*)source)[848];
        // The distance from self to source lets one pointer walk both objects at the same offsets.
        nint num = (nint)source - (nint)self;
        CArPalmPlantDef* ptr = (CArPalmPlantDef*)((nint)self + 3396);
        // All 260 UTF-16 units (520 bytes, 3396 to 3915) are copied whatever the terminator
        // position. The next field, slot 979, starts at byte 3916.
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

    internal static void* ceo(CArPalmPlantDef* self, uint flags)
    {
        eba(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    /// <summary>
    /// Slot 0 is never copied. The copy covers bytes 4 to 99, so one order is 100 bytes, matching
    /// the stride in cet.
    /// </summary>
    internal static CArTernaryPlantOrder* cer(CArTernaryPlantOrder* self, CArTernaryPlantOrder* source)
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

    internal static CArTernaryPlantDef* cet(CArTernaryPlantDef* self, CArTernaryPlantDef* source)
    {
        cdt((CArPlantDef*)self, (CArPlantDef*)source);
        ((int*)self)[848] = ((int*)source)[848];
        ((int*)self)[849] = ((int*)source)[849];
        ((float*)self)[850] = ((float*)source)[850];
        ((float*)self)[851] = ((float*)source)[851];
        CArTernaryPlantDef* ptr = (CArTernaryPlantDef*)((nint)self + 3408);
        // 16 orders of 100 bytes fill bytes 3408 to 5007. Each order goes through cer, so each
        // order's slot 0 keeps the destination's value.
        uint num = 16u;
        nint num2 = (nint)source - (nint)self;
        do
        {
            cer((CArTernaryPlantOrder*)ptr, (CArTernaryPlantOrder*)((nint)ptr + num2));
            ptr = (CArTernaryPlantDef*)((nint)ptr + 100);
            num -= 1u;
        }
        while (num > 0);
        return self;
    }

    internal static void* ceu(CArTernaryPlantDef* self, uint flags)
    {
        ebk(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static CArTussockPlantDef* cex(CArTussockPlantDef* self, CArTussockPlantDef* source)
    {
        // The tussock copy is exactly the ternary copy, including the 16 orders.
        cet((CArTernaryPlantDef*)self, (CArTernaryPlantDef*)source);
        return self;
    }

    internal static void* cey(CArTussockPlantDef* self, uint flags)
    {
        ebo(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static CArPlantGen* cfc(CArPlantGen* self, CArPlantGen* source)
    {
        ((int*)self)[1] = ((int*)source)[1];
        ((int*)self)[2] = ((int*)source)[2];
        ((int*)self)[3] = ((int*)source)[3];
        return self;
    }

    internal static void* cfd(CArPlantGen* self, uint flags)
    {
        ebc(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static CArPlant* cfg(CArPlant* self, CArPlant* source)
    {
        ((int*)self)[1] = ((int*)source)[1];
        ((int*)self)[2] = ((int*)source)[2];
        ((int*)self)[3] = ((int*)source)[3];
        return self;
    }

    internal static void* cfh(CArPlant* self, uint flags)
    {
        eaq(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static CArDoc* cfn(CArDoc* self, CArDoc* source)
    {
        ((int*)self)[1] = ((int*)source)[1];
        ((int*)self)[2] = ((int*)source)[2];
        ((int*)self)[3] = ((int*)source)[3];
        ((int*)self)[4] = ((int*)source)[4];
        ((int*)self)[5] = ((int*)source)[5];
        CArDoc* ptr = (CArDoc*)((nint)self + 24);
        // 256 UTF-16 units run from byte 24 to 535, ending where slot 134 (byte 536) begins. The
        // whole buffer is copied regardless of its terminator.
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
        // The second buffer runs from byte 556 to 1067, ending where slot 267 (byte 1068) begins.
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

    internal static void* cfo(CArDoc* self, uint flags)
    {
        eaw(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static CArDocScanner* cfr(CArDocScanner* self, CArDocScanner* source)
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

    internal static void cft(CArSpinlock* self) { }

    internal static void* cga(CArDibSection* self, uint flags)
    {
        ebe(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static CArMaterialFile* cgc(CArMaterialFile* self)
    {
        ((int*)self)[130] = default;
        return self;
    }

    internal static int cgg(CArMesh* self)
    {
        // Reads slot 7 (byte 28), one of the fields cgi copies.
        return ((int*)self)[7];
    }

    internal static CArMesh* cgi(CArMesh* self, CArMesh* source)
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

    internal static void* cgj(CArMesh* self, uint flags)
    {
        ebn(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static void cgl(CArSpotLight* self)
    {
        // Only the shared CArLight teardown runs. The same holds for every light type below.
        eat((CArLight*)self);
    }

    internal static CArSpotLight* cgn(CArSpotLight* self, CArSpotLight* source)
    {
        // Only the CArLight part is copied, for this and every light type below.
        eau((CArLight*)self, (CArLight*)source);
        return self;
    }

    internal static void* cgo(CArSpotLight* self, uint flags)
    {
        eat((CArLight*)self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static void cgq(CArPointLight* self)
    {
        eat((CArLight*)self);
    }

    internal static CArPointLight* cgs(CArPointLight* self, CArPointLight* source)
    {
        eau((CArLight*)self, (CArLight*)source);
        return self;
    }

    internal static void* cgt(CArPointLight* self, uint flags)
    {
        eat((CArLight*)self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static void cgv(CArRectangularLight* self)
    {
        eat((CArLight*)self);
    }

    internal static CArRectangularLight* cgx(CArRectangularLight* self, CArRectangularLight* source)
    {
        eau((CArLight*)self, (CArLight*)source);
        return self;
    }

    internal static void* cgy(CArRectangularLight* self, uint flags)
    {
        eat((CArLight*)self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static void cha(CArLinearLight* self)
    {
        eat((CArLight*)self);
    }

    internal static CArLinearLight* chc(CArLinearLight* self, CArLinearLight* source)
    {
        eau((CArLight*)self, (CArLight*)source);
        return self;
    }

    internal static void* chd(CArLinearLight* self, uint flags)
    {
        eat((CArLight*)self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static void chf(CArGoniometricLight* self)
    {
        eat((CArLight*)self);
    }

    internal static CArGoniometricLight* chh(CArGoniometricLight* self, CArGoniometricLight* source)
    {
        eau((CArLight*)self, (CArLight*)source);
        return self;
    }

    internal static void* chi(CArGoniometricLight* self, uint flags)
    {
        eat((CArLight*)self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static void chk(CArDaylightSource* self)
    {
        eat((CArLight*)self);
    }

    internal static CArDaylightSource* chm(CArDaylightSource* self, CArDaylightSource* source)
    {
        eau((CArLight*)self, (CArLight*)source);
        return self;
    }

    internal static void* chn(CArDaylightSource* self, uint flags)
    {
        eat((CArLight*)self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static CArNativeImageProgress* cht(CArNativeImageProgress* self, CArNativeImageProgress* source)
    {
        return self;
    }

    internal static CArNativeImageFile* chv(CArNativeImageFile* self, CArNativeImageFile* source)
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
        CArNativeImageFile* ptr = (CArNativeImageFile*)((nint)self + 64);
        // 256 UTF-16 units run from byte 64 to 575, ending where slot 144 (byte 576) begins.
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

    internal static void* chw(CArNativeImageFile* self, uint flags)
    {
        eaz(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static CArNativeImageOperator* chz(CArNativeImageOperator* self, CArNativeImageOperator* source)
    {
        return self;
    }

    internal static CarNativeImageAdd* cib(CarNativeImageAdd* self, CarNativeImageAdd* source)
    {
        return self;
    }

    internal static CarNativeImageSubtract* cid(CarNativeImageSubtract* self, CarNativeImageSubtract* source)
    {
        return self;
    }

    internal static CarNativeImageDifference* cif(CarNativeImageDifference* self, CarNativeImageDifference* source)
    {
        return self;
    }

    internal static CArNativeImageMaskedAdd* cih(CArNativeImageMaskedAdd* self, CArNativeImageMaskedAdd* source)
    {
        return self;
    }

    internal static CArNativeImageChannelAdd* cij(CArNativeImageChannelAdd* self, CArNativeImageChannelAdd* source)
    {
        return self;
    }

    internal static CArModelFilerProgress* cil(CArModelFilerProgress* self, CArModelFilerProgress* source)
    {
        return self;
    }

    internal static CArModelFiler* cin(CArModelFiler* self, CArModelFiler* source)
    {
        ((int*)self)[1] = ((int*)source)[1];
        ((int*)self)[2] = ((int*)source)[2];
        ((int*)self)[3] = ((int*)source)[3];
        ((int*)self)[4] = ((int*)source)[4];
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

    internal static void* cio(CArModelFiler* self, uint flags)
    {
        eav(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static CArFarm* cir(CArFarm* self, CArFarm* source)
    {
        CArFarm* ptr = (CArFarm*)((nint)self + 4);
        // 512 UTF-16 units (1024 bytes) run from byte 4 to 1027. The second buffer follows at
        // 1028.
        uint num = 512u;
        nint num2 = (nint)source - (nint)self;
        do
        {
            ((ushort*)ptr)[0] = ((ushort*)((nint)ptr + num2))[0];
            ptr = (CArFarm*)((nint)ptr + 2);
            num -= 1u;
        }
        while (num > 0);
        CArFarm* ptr2 = (CArFarm*)((nint)self + 1028);
        // The second buffer runs from byte 1028 to 2051, ending where slot 513 (byte 2052) begins.
        // Slot 0 is not copied.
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

    internal static void* cis(CArFarm* self, uint flags)
    {
        ear(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            ebd((void*)self);
        }
        return (void*)self;
    }

    internal static sbyte* ciy(std.logic_error* self)
    {
        // The message comes from the member at byte offset 12.
        return eam((std.cz*)((nint)self + 12));
    }

    internal static sbyte* cjd(std.runtime_error* self)
    {
        // The message comes from the member at byte offset 12.
        return eam((std.cz*)((nint)self + 12));
    }

    internal static void cjl(int hr)
    {
        // Only failing HRESULTs raise an error. Success codes, including positive ones such as
        // S_FALSE, pass silently.
        if (hr < 0)
        {
            _com_issue_error(hr);
        }
    }

    [SpecialName]
    internal static _bstr_t* cjm(_bstr_t* self, _bstr_t* s)
    {
        // The string data is shared, not copied. Both wrappers point at one Data_t, whose count at
        // byte 16 goes up by one. A null source leaves self null, with no count change.
        IntPtr num = ((IntPtr*)s)[0];
        ((IntPtr*)self)[0] = num;
        if (num != IntPtr.Zero)
        {
            InterlockedIncrement((int*)((byte*)num + 2 * IntPtr.Size));
        }
        return self;
    }

    internal static void cjn(_bstr_t* self)
    {
        // Adds a reference to the held Data_t. A null wrapper does nothing.
        IntPtr num = ((IntPtr*)self)[0];
        if (num != IntPtr.Zero)
        {
            InterlockedIncrement((int*)((byte*)num + 2 * IntPtr.Size));
        }
    }

    internal static uint cjo(_bstr_t.Data_t* self)
    {
        _bstr_t.Data_t* ptr = (_bstr_t.Data_t*)((nint)self + 2 * IntPtr.Size);
        InterlockedIncrement((int*)ptr);
        // Returns the count as read after the increment.
        return (uint)((int*)ptr)[0];
    }

    [SpecialName]
    internal static _variant_t* cjp(_variant_t* self, _variant_t* varSrc)
    {
        // VariantInit comes first because VariantCopy clears the destination, which would
        // otherwise hold uninitialised memory.
        VariantInit((tagVARIANT*)self);
        int num = VariantCopy((tagVARIANT*)self, (tagVARIANT*)varSrc);
        if (num < 0)
        {
            // Any failing HRESULT from the copy is raised through _com_issue_error.
            _com_issue_error(num);
        }
        return self;
    }

    internal static void* cmu(TelriRioActivationCode* self, uint flags)
    {
        ebq(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            // Licence records are freed with delete rather than ebd.
            delete((void*)self);
        }
        return (void*)self;
    }

    internal static void* cmv(TelriRioLicense* self, uint flags)
    {
        eby(self);
        bool deleteSelf = (flags & 1u) != 0u;
        if (deleteSelf)
        {
            // Licence records are freed with delete rather than ebd.
            delete((void*)self);
        }
        return (void*)self;
    }
}
