using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using TallaVel;

internal partial class Module1
{
    /// <summary>
    /// Scalar-deleting destructor pattern: always runs the destructor body, and frees the memory
    /// only when bit 0 of flags is set, so the same entry serves both in-place destruction and
    /// delete.
    /// </summary>
    internal unsafe static void* cmw(CCheckV2Registry* self, uint flags)
    {
        ctb(self);
        if ((flags & 1u) != 0u)
        {
            // Returns self even after freeing; callers must not dereference the result when bit 0
            // was set.
            delete((void*)self);
        }
        return self;
    }

    internal unsafe static void* cmx(CArXmlReader* self, uint flags)
    {
        ebx(self);
        if ((flags & 1u) != 0u)
        {
            ebd((void*)self);
        }
        return self;
    }

    internal unsafe static void* cmy(CArXmlWriter* self, uint flags)
    {
        ebw(self);
        if ((flags & 1u) != 0u)
        {
            ebd((void*)self);
        }
        return self;
    }

    /// <summary>
    /// No destructor body runs for this type; only the memory is released when bit 0 of flags is
    /// set.
    /// </summary>
    internal unsafe static void* cmz(CArSpinlock* self, uint flags)
    {
        if ((flags & 1u) != 0u)
        {
            ebd((void*)self);
        }
        return self;
    }

    internal unsafe static void* cna(CArMapping* self, uint flags)
    {
        ebp(self);
        if ((flags & 1u) != 0u)
        {
            ebd((void*)self);
        }
        return self;
    }

    internal unsafe static void* cnb(CArPlantMesh* self, uint flags)
    {
        ebr(self);
        if ((flags & 1u) != 0u)
        {
            ebd((void*)self);
        }
        return self;
    }

    internal unsafe static void* cnc(CArHdrImage* self, uint flags)
    {
        ebt(self);
        if ((flags & 1u) != 0u)
        {
            ebd((void*)self);
        }
        return self;
    }

    internal unsafe static void* cnd(CArTempFolder* self, uint flags)
    {
        ebb(self);
        if ((flags & 1u) != 0u)
        {
            ebd((void*)self);
        }
        return self;
    }

    internal unsafe static void* cne(CArLegacyLib* self, uint flags)
    {
        ebs(self);
        if ((flags & 1u) != 0u)
        {
            ebd((void*)self);
        }
        return self;
    }

    internal static float fabsf(float _X)
    {
        return (float)Math.Abs(_X);
    }

    internal static float fabs(float _X)
    {
        return (float)Math.Abs(_X);
    }

    /// <summary>
    /// Dispatch rule shared by all CNativeArDoc forwarders: a set call-native flag means the
    /// call came from the managed side wanting native behaviour, so the native base implementation
    /// runs; otherwise the call goes to the managed MArDoc held by the GCHandle in the owner slot.
    /// </summary>
    internal unsafe static int cpt(CNativeArDoc* self)
    {
        int result;
        // The flag is cleared after every call on either path, so it only ever affects one call; a
        // managed override must set it again before each base call.
        if (self->m_bCallNative != 0)
        {
            result = ede((CArDoc*)self);
        }
        else
        {
            // The owner slot holds the GCHandle of the managed document.
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            result = ((MArDoc)gchandle.Target).Prep();
        }
        self->m_bCallNative = 0;
        return result;
    }

    internal unsafe static void cpu(CNativeArDoc* self)
    {
        if (self->m_bCallNative != 0)
        {
            edf((CArDoc*)self);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArDoc)gchandle.Target).RemoveAllGeometry();
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static int cpv(CNativeArDoc* self, CArLight* pLight)
    {
        // -10000 is returned unchanged when the managed path gets a null light, so the managed
        // object is never called with null.
        int num = -10000;
        if (self->m_bCallNative != 0)
        {
            num = edh((CArDoc*)self, pLight);
        }
        else if (pLight != null)
        {
            // The wrapper is built with false as its second argument and with the owning document
            // as its parent.
            MArLight marLight = new MArLight(pLight, false, (MArDoc)GCHandle.FromIntPtr(self->m_hOwner).Target);
            // A constructor result is never null in C#, so this test always passes.
            if (marLight != null)
            {
                GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
                num = ((MArDoc)gchandle.Target).AddLight(marLight);
            }
        }
        self->m_bCallNative = 0;
        return num;
    }

    internal unsafe static int cpw(CNativeArDoc* self, CArLight* pLight)
    {
        int num = -10000;
        if (self->m_bCallNative != 0)
        {
            num = edi((CArDoc*)self, pLight);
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

    internal unsafe static int cpx(CNativeArDoc* self)
    {
        int result;
        if (self->m_bCallNative != 0)
        {
            result = edj((CArDoc*)self);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            result = ((MArDoc)gchandle.Target).AddLuminaire();
        }
        self->m_bCallNative = 0;
        return result;
    }

    internal unsafe static int cpy(CNativeArDoc* self, int iLum, int iLight)
    {
        int result;
        if (self->m_bCallNative != 0)
        {
            result = edk((CArDoc*)self, iLum, iLight);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            result = ((MArDoc)gchandle.Target).AddLightToLuminaire(iLum, iLight);
        }
        self->m_bCallNative = 0;
        return result;
    }

    internal unsafe static void cpz(CNativeArDoc* self)
    {
        if (self->m_bCallNative != 0)
        {
            edl((CArDoc*)self);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArDoc)gchandle.Target).LoadAllMaterials();
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static int cqa(CNativeArDoc* self, char* pLib, char* pName)
    {
        // Both strings must be non-null on both paths; otherwise nothing is called and -10000 is
        // returned.
        int num = -10000;
        if (self->m_bCallNative != 0)
        {
            if (pLib != null && pName != null)
            {
                num = edm((CArDoc*)self, pLib, pName);
            }
        }
        else if (pLib != null && pName != null)
        {
            string libName = new string(pLib);
            string materialName = new string(pName);
            // Strings built from non-null pointers are never null, so this test always passes.
            if (libName != null && materialName != null)
            {
                GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
                num = ((MArDoc)gchandle.Target).NewMaterial(libName, materialName);
            }
        }
        self->m_bCallNative = 0;
        return num;
    }

    internal unsafe static void cqb(CNativeArDoc* self, int iId, char* pLib, char* pName)
    {
        if (self->m_bCallNative != 0)
        {
            if (pLib != null && pName != null)
            {
                edn((CArDoc*)self, iId, pLib, pName);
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

    internal unsafe static int cqa(CNativeArDoc* self, CArMaterial* pMaterial)
    {
        int num = -10000;
        if (self->m_bCallNative != 0)
        {
            num = edm((CArDoc*)self, pMaterial);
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

    internal unsafe static void cqb(CNativeArDoc* self, int iId, CArMaterial* pMaterial)
    {
        if (self->m_bCallNative != 0)
        {
            edn((CArDoc*)self, iId, pMaterial);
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

    internal unsafe static void cqb(CNativeArDoc* self, int iId, CArMaterial* pMaterial, int bNewFormat)
    {
        if (self->m_bCallNative != 0)
        {
            edn((CArDoc*)self, iId, pMaterial, bNewFormat);
        }
        else if (pMaterial != null)
        {
            MArMaterial marMaterial = new MArMaterial(pMaterial, false, (MArDoc)GCHandle.FromIntPtr(self->m_hOwner).Target);
            if (marMaterial != null)
            {
                // Any positive value means the new format; zero and negative values both mean
                // false.
                bool bNew = bNewFormat > 0;
                GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
                ((MArDoc)gchandle.Target).SetMaterial(iId, marMaterial, bNew);
            }
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static void cqc(CNativeArDoc* self, int bEnable)
    {
        if (self->m_bCallNative != 0)
        {
            edp((CArDoc*)self, bEnable);
        }
        else
        {
            // Only values above zero enable the ground plane; a negative bEnable disables it.
            bool flag = bEnable > 0;
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArDoc)gchandle.Target).GroundPlaneEnabled = flag;
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static int cqd(CNativeArDoc* self)
    {
        int result;
        if (self->m_bCallNative != 0)
        {
            result = edq((CArDoc*)self);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            // The bool is mapped back to exactly 1 or 0 for native callers.
            result = ((MArDoc)gchandle.Target).GroundPlaneEnabled ? 1 : 0;
        }
        self->m_bCallNative = 0;
        return result;
    }

    /// <summary>
    /// Allocates an empty GCHandle and stores it in the pointer-sized slot; cqh sets its target later
    /// and cqg frees it.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static rq* cqf(rq* self)
    {
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
        self->m_handle = intPtr;
        return self;
    }

    [DebuggerStepThrough]
    internal unsafe static void cqg(rq* self)
    {
        // Frees the handle and zeroes the slot; calling this twice, or before cqf, frees a zero
        // handle.
        GCHandle gchandle = GCHandle.FromIntPtr(self->m_handle);
        gchandle.Free();
        self->m_handle = IntPtr.Zero;
    }

    [DebuggerStepThrough]
    internal unsafe static rq* cqh(rq* self, MArDoc t)
    {
        // Replaces the target without allocating, so the handle from cqf must still be live.
        GCHandle gchandle = GCHandle.FromIntPtr(self->m_handle);
        gchandle.Target = t;
        return self;
    }

    internal unsafe static int csu(CStringArray* self)
    {
        // The element count follows the data pointer; each element is one CString.
        return self->m_nSize;
    }

    internal unsafe static void csv(CStringArray* self)
    {
        // Removes every element, from index 0, with -1 as the count.
        eeg(self, 0, -1);
    }

    internal unsafe static ATL.ca* csw(CStringArray* self, int nIndex)
    {
        // Indexes outside 0 to count-1 throw through AfxThrowInvalidArgException; the null return
        // after it is never reached in normal flow.
        if (nIndex >= 0 && nIndex < self->m_nSize)
        {
            // For example, index 3 addresses the data pointer plus 12 bytes.
            return self->m_pData + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    internal unsafe static int csx(CStringArray* self, char* newElement)
    {
        // The new element goes at the current count, so the returned index is where it was placed.
        int num = self->m_nSize;
        eeh(self, num, newElement);
        return num;
    }

    internal unsafe static ATL.ca* csy(CStringArray* self, int nIndex)
    {
        if (nIndex >= 0 && nIndex < self->m_nSize)
        {
            return self->m_pData + nIndex;
        }
        AfxThrowInvalidArgException();
        return null;
    }

    internal unsafe static REPARSE_DATA_BUFFER* csz(REPARSE_DATA_BUFFER* self)
    {
        *(int*)((byte*)self + 16) = 0;
        return self;
    }

    /// <summary>
    /// Each of the four registry handles is closed only when nonzero and then zeroed, so calling
    /// this twice does not close a key twice.
    /// </summary>
    internal unsafe static void ctc(CCheckV2Registry* self)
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
    internal unsafe static bool ctd(CCheckV2Registry* self, [MarshalAs(UnmanagedType.U1)] bool bLanguageKey, [MarshalAs(UnmanagedType.U1)] bool bCU)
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

    /// <summary>
    /// Adds s to the list only if no entry matches it ignoring case; null or empty strings are
    /// never added.
    /// </summary>
    internal unsafe static void ctf(char* s, CStringArray* list)
    {
        if (s != null && *(ushort*)s != 0)
        {
            int num2 = 0;
            int num3 = list->m_nSize;
            while (num2 < num3)
            {
                ATL.ca* ptr = list->m_pData + num2;
                if (0 == _wcsicmp(s, eeb((ATL.du*)ptr)))
                {
                    return;
                }
                num2++;
                // The count is read again on each pass rather than cached.
                num3 = list->m_nSize;
            }
            eeh(list, list->m_nSize, s);
        }
    }

    internal unsafe static ATL.CTime* cup(ATL.CTime* self, long time)
    {
        *(long*)self = time;
        return self;
    }

    /// <summary>
    /// Copies the 4x4 managed matrix row by row into 16 consecutive floats; for example, element
    /// [1,2] lands at float index 6.
    /// </summary>
    internal unsafe static void cxj(ArNxt4x4fMatrix fm, j.aag* m)
    {
        // A null matrix throws NullReferenceException before anything is written.
        if (null == fm)
        {
            throw new NullReferenceException();
        }
        j.aag* ptr = m;
        int num = 0;
        do
        {
            j.aag* ptr2 = ptr;
            int num2 = 0;
            do
            {
                *(float*)ptr2 = fm.m_xform[num, num2];
                num2++;
                ptr2 = (j.aag*)((byte*)ptr2 + 4);
            }
            while (num2 < 4);
            num++;
            // The inner loop has already moved the pointer past the row, so the next row continues
            // where it left off.
            ptr = ptr2;
        }
        while (num < 4);
    }

    /// <summary>
    /// Unlike the document forwarders, here a set call-native flag skips the managed call, clears
    /// the flag and returns 1.
    /// </summary>
    internal unsafe static int dev(CNativeArModelFilerProgress* self, int iAction, float fComplete)
    {
        int result = 1;
        if (self->m_bCallNative != 0)
        {
            self->m_bCallNative = 0;
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            result = ((MArModelFilerProgress)gchandle.Target).Update(iAction, fComplete);
        }
        return result;
    }

    [DebuggerStepThrough]
    internal unsafe static ajx* dew(ajx* self)
    {
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
        self->m_handle = intPtr;
        return self;
    }

    [DebuggerStepThrough]
    internal unsafe static void dex(ajx* self)
    {
        GCHandle gchandle = GCHandle.FromIntPtr(self->m_handle);
        gchandle.Free();
        self->m_handle = IntPtr.Zero;
    }

    [DebuggerStepThrough]
    internal unsafe static ajx* dey(ajx* self, MArModelFilerProgress t)
    {
        GCHandle gchandle = GCHandle.FromIntPtr(self->m_handle);
        gchandle.Target = t;
        return self;
    }

    internal unsafe static int dgg(CMyArNativeImageProgress* self, int iAction, float fComplete)
    {
        int result = 1;
        // Progress is passed on only when the flag is clear and the handle has a live target;
        // otherwise 1 is returned.
        if (self->m_bCallNative == 0)
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            if (gchandle.Target != null)
            {
                GCHandle gchandle2 = GCHandle.FromIntPtr(self->m_hOwner);
                result = ((MArNativeImageProgress)gchandle2.Target).Update(iAction, fComplete);
            }
        }
        self->m_bCallNative = 0;
        return result;
    }

    /// <summary>
    /// Unlike the other handle constructors, this one allocates the handle already pointing at t.
    /// </summary>
    internal unsafe static alo* dgh(alo* self, MArNativeImageProgress t)
    {
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(t);
        self->m_handle = intPtr;
        return self;
    }

    [DebuggerStepThrough]
    internal unsafe static void dgi(alo* self)
    {
        GCHandle gchandle = GCHandle.FromIntPtr(self->m_handle);
        gchandle.Free();
        self->m_handle = IntPtr.Zero;
    }

    /// <summary>
    /// Plant forwarders use the plant's call-native flag and the GCHandle of the managed MArPlant
    /// in its owner slot.
    /// </summary>
    internal unsafe static int dhr(CNativeArPlant* self, char* pFileName)
    {
        int num;
        if (self->m_bCallNative != 0)
        {
            // On the native path a null or empty file name returns 0 without calling native Init.
            if (pFileName != null && 0 != (int)(*(ushort*)pFileName))
            {
                num = ego((CArPlant*)self, pFileName);
            }
            else
            {
                num = 0;
            }
        }
        else
        {
            // On the managed path a null pointer is passed to Init as a null string, not an empty
            // one.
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

    internal unsafe static int dhr(CNativeArPlant* self, CArXmlReader* pReader)
    {
        int result;
        if (self->m_bCallNative != 0)
        {
            result = ego((CArPlant*)self, pReader);
        }
        else
        {
            // A null reader pointer is passed to managed Init as null rather than wrapped.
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

    internal unsafe static void dhs(CNativeArPlant* self, float* pLocation)
    {
        if (self->m_bCallNative != 0)
        {
            egx((CArPlant*)self, pLocation);
        }
        else
        {
            ArNxt3fPoint value = default(ArNxt3fPoint);
            // Reads three floats from pLocation with no null check, so native callers must pass a
            // valid point.
            value.Set(pLocation);
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).Location = value;
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static void dht(CNativeArPlant* self, float* _Z, float* _X)
    {
        if (self->m_bCallNative != 0)
        {
            egy((CArPlant*)self, _Z, _X);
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

    internal unsafe static void dhu(CNativeArPlant* self, float x)
    {
        if (self->m_bCallNative != 0)
        {
            egz((CArPlant*)self, x);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).Diameter = x;
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static void dhv(CNativeArPlant* self, int x)
    {
        if (self->m_bCallNative != 0)
        {
            eha((CArPlant*)self, x);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).Season = x;
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static void dhw(CNativeArPlant* self, int x)
    {
        if (self->m_bCallNative != 0)
        {
            ehb((CArPlant*)self, x);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).Group = x;
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static void dhx(CNativeArPlant* self, float x)
    {
        if (self->m_bCallNative != 0)
        {
            ehc((CArPlant*)self, x);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).Prune = x;
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static void dhy(CNativeArPlant* self, int x)
    {
        if (self->m_bCallNative != 0)
        {
            egp((CArPlant*)self, x);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).Seed = x;
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static void dhz(CNativeArPlant* self, float x)
    {
        if (self->m_bCallNative != 0)
        {
            ehd((CArPlant*)self, x);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).FoliageDensity = x;
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static void dia(CNativeArPlant* self, float x)
    {
        if (self->m_bCallNative != 0)
        {
            ehe((CArPlant*)self, x);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).BranchDensity = x;
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static void dic(CNativeArPlant* self, int x)
    {
        if (self->m_bCallNative != 0)
        {
            egq((CArPlant*)self, x);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).Age = x;
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static int did(CNativeArPlant* self)
    {
        int result;
        if (self->m_bCallNative != 0)
        {
            result = egr((CArPlant*)self);
        }
        else
        {
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            result = ((MArPlant)gchandle.Target).Age;
        }
        self->m_bCallNative = 0;
        return result;
    }

    internal unsafe static void die(CNativeArPlant* self, int x)
    {
        if (self->m_bCallNative != 0)
        {
            egs((CArPlant*)self, x);
        }
        else
        {
            // Any nonzero value turns topiary on, including negative values.
            bool topiary = x != 0;
            GCHandle gchandle = GCHandle.FromIntPtr(self->m_hOwner);
            ((MArPlant)gchandle.Target).Topiary = topiary;
        }
        self->m_bCallNative = 0;
    }

    internal unsafe static int dig(CNativeArPlant* self, CArPlantGen* pGen)
    {
        int result;
        if (self->m_bCallNative != 0)
        {
            self->m_bCallNative = 0;
            result = egu((CArPlant*)self, pGen);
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

    internal unsafe static int dih(CNativeArPlant* self, CArXmlWriter* pWriter)
    {
        int result;
        if (self->m_bCallNative != 0)
        {
            result = egv((CArPlant*)self, pWriter);
        }
        else
        {
            // A null writer pointer is passed to managed Write as null.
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
