/*
 * Wraps native objects in managed classes that mostly pair a writable pointer (m_ptr) with a read
 * pointer (nativeConstPtr), an ownership flag and an optional owner reference. Allocating
 * constructors get a raw native block from Module1, run a native create call on it and store the
 * result as both pointers, freeing the block if that call throws. Internal constructors and
 * WrapNativePointer adopt an existing pointer in one of two ways: read-only, with m_ptr left null
 * and no ownership, or writable, with ownership chosen by the caller. Dispose() and the finalizers
 * both go through Dispose(bool). In the release methods shown, native memory is freed only when
 * m_ptr is set and the wrapper owns it, and then the pointers are cleared.
 */
namespace TallaVel
{
    using TallaVel;
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public partial class MArDibSection : IArDibSection, IDisposable
    {
        /// <summary>
        /// Writable pointer. Read-only wrappers leave it null, and release code checks this field
        /// rather than nativeConstPtr.
        /// </summary>
        internal unsafe CArDibSection* m_ptr;
        /// <summary>
        /// Read pointer. InternalPointer and the getters use it, so it is set by every constructor
        /// that adopts a pointer, read-only ones included.
        /// </summary>
        internal unsafe CArDibSection* nativeConstPtr;
        /// <summary>
        /// Keeps the object the pointer came from reachable. While this wrapper is reachable, the
        /// garbage collector cannot reclaim that owner.
        /// </summary>
        internal object m_pOwnerObject;
        /// <summary>
        /// Ownership flag: true lets disposal free the native object. Constructors that do not
        /// assign it leave it at false.
        /// </summary>
        internal bool m_bDoDelete;

        /// <summary>
        /// Builds and owns a new section from width, height and type. If the allocation returns
        /// null, no exception is raised: both pointers simply stay null and InternalPointer reports
        /// zero.
        /// </summary>
        public unsafe MArDibSection(int iWidth, int iHeight, int iType)
        {
            // Set before the allocation, so the wrapper owns whatever pointer is finally stored,
            // including a null one.
            this.m_bDoDelete = true;
            CArDibSection* pointer = null;
            // The block is raw memory. CreateDibSection constructs the object inside it and
            // returns the pointer that is kept.
            CArDibSection* section2 = (CArDibSection*) Module1.AllocateNativeMemory(1104UL);
            try
            {
                if (section2 != null)
                {
                    pointer = Module1.CreateDibSection(section2, iWidth, iHeight, iType);
                }
                else
                {
                    pointer = null;
                }
            }
            catch
            {
                // No pointer has been stored yet, so nothing else would free the raw block. It is
                // released here and the original exception is rethrown unchanged.
                Module1.FreeNative((void*) section2);
                throw;
            }
            this.m_ptr = pointer;
            this.nativeConstPtr = pointer;
        }

        /// <summary>
        /// The argument is ignored and only selects this overload. Both pointers end up null and
        /// ownership stays false, so a derived class has to supply them through SetPointers and
        /// SetDoDeleteFlag.
        /// </summary>
        protected unsafe MArDibSection(ValueType s)
        {
            this.m_ptr = null;
            this.nativeConstPtr = null;
        }

        /// <summary>
        /// Read-only adoption: only nativeConstPtr is set and ownership is off, which keeps the
        /// wrapper from freeing ptr.
        /// </summary>
        internal unsafe MArDibSection(CArDibSection* ptr, object owner)
        {
            this.nativeConstPtr = ptr;
            this.m_ptr = null;
            this.m_bDoDelete = false;
            this.m_pOwnerObject = owner;
        }

        /// <summary>
        /// Writable adoption without an owner reference. handleDelete alone decides whether
        /// disposal may free ptr.
        /// </summary>
        internal unsafe MArDibSection(CArDibSection* ptr, bool handleDelete)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.nativeConstPtr = ptr;
            this.m_pOwnerObject = null;
        }

        /// <summary>
        /// Same as the two-argument writable form, but it also keeps owner referenced for the
        /// wrapper's lifetime.
        /// </summary>
        internal unsafe MArDibSection(CArDibSection* ptr, bool handleDelete, object owner)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.nativeConstPtr = ptr;
            this.m_pOwnerObject = owner;
        }

        /// <summary>
        /// Runs only when Dispose() was never called, because Dispose() suppresses finalization.
        /// </summary>
        ~MArDibSection()
        {
            this.Dispose(false);
        }

        internal virtual void ReleaseOwnership()
        {
            // After this, disposal clears the pointers without freeing the native object, so
            // whoever took over the pointer must free it.
            this.m_bDoDelete = false;
        }

        /// <summary>
        /// Sets the two pointers independently and leaves the ownership flag and owner unchanged.
        /// Passing null for ptr with a non-null cptr gives the same shape as a read-only wrapper.
        /// </summary>
        internal unsafe void SetPointers(CArDibSection* cptr, CArDibSection* ptr)
        {
            this.nativeConstPtr = cptr;
            this.m_ptr = ptr;
        }

        protected void SetDoDeleteFlag(bool on)
        {
            this.m_bDoDelete = on;
        }

        protected void SetOwnerReference(object owner)
        {
            this.m_pOwnerObject = owner;
        }

        public unsafe IntPtr InternalPointer
        {
            get
            {
                // Built from the read pointer, so a read-only wrapper still reports its object. It
                // is zero when construction received a null allocation.
                IntPtr ptr = new IntPtr((void*) this.nativeConstPtr);
                return ptr;
            }
        }

        /// <summary>
        /// A zero pointer gives null instead of a wrapper. When isConst is true, doDelete is
        /// ignored and the result never owns ptr. Otherwise the wrapper owns ptr exactly when
        /// doDelete is true.
        /// </summary>
        public static unsafe MArDibSection WrapNativePointer(IntPtr ptr, bool isConst, bool doDelete)
        {
            if (ptr == IntPtr.Zero)
            {
                return null;
            }
            if (isConst)
            {
                return new MArDibSection((CArDibSection*) ptr.ToPointer(), null);
            }
            return new MArDibSection((CArDibSection*) ptr.ToPointer(), doDelete, null);
        }

        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // True means the call came from Dispose(); false means it came from the finalizer,
            // which uses the release variant that skips finalizer suppression.
            if (disposing)
            {
                this.ReleaseNative();
            }
            else
            {
                this.ReleaseNativeOnFinalize();
            }
        }

        public void Dispose()
        {
            // Releases first, then stops the finalizer from running the release path a second
            // time.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public enum DIB_SECTION_DEFINES
        {
            DIB_HIGH_COLOR = 15,
            DIB_24BIT = 0x18,
            DIB_8BIT = 8,
            /// <summary>
            /// The only negative member; the other three are positive counts.
            /// </summary>
            DIB_MATCH_DISPLAY = -1
        }
    }
}

namespace TallaVel
{
    using TallaVel;
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// This class has no allocating constructor. Its instances come from adopting constructors,
    /// WrapNativePointer or derived classes that use the ValueType constructor.
    /// </summary>
    public class MArNativeImageProgress : IArNativeImageProgress, IDisposable
    {
        internal unsafe CArNativeImageProgress* m_ptr;
        internal unsafe CArNativeImageProgress* nativeConstPtr;
        internal object m_pOwnerObject;
        internal bool m_bDoDelete;

        /// <summary>
        /// Leaves both pointers null and ownership false. A derived class must call SetPointers,
        /// and SetDoDeleteFlag if the native object should be freed on disposal.
        /// </summary>
        protected unsafe MArNativeImageProgress(ValueType s)
        {
            this.m_ptr = null;
            this.nativeConstPtr = null;
        }

        /// <summary>
        /// Read-only: m_ptr stays null, so ReleaseNative below never frees ptr even though it
        /// clears nativeConstPtr.
        /// </summary>
        internal unsafe MArNativeImageProgress(CArNativeImageProgress* ptr, object owner)
        {
            this.nativeConstPtr = ptr;
            this.m_ptr = null;
            this.m_bDoDelete = false;
            this.m_pOwnerObject = owner;
        }

        /// <summary>
        /// Writable adoption. With handleDelete true, Dispose() frees ptr through FreeNative; with
        /// false, it only clears the pointers.
        /// </summary>
        internal unsafe MArNativeImageProgress(CArNativeImageProgress* ptr, bool handleDelete)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.nativeConstPtr = ptr;
            this.m_pOwnerObject = null;
        }

        internal unsafe MArNativeImageProgress(CArNativeImageProgress* ptr, bool handleDelete, object owner)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.nativeConstPtr = ptr;
            this.m_pOwnerObject = owner;
        }

        ~MArNativeImageProgress()
        {
            this.Dispose(false);
        }

        internal virtual void ReleaseOwnership()
        {
            // Turns off freeing without touching the pointers. Later disposal just forgets them.
            this.m_bDoDelete = false;
        }

        /// <summary>
        /// Release checks only m_ptr, so passing null for ptr here makes disposal free nothing even
        /// when ownership is on.
        /// </summary>
        internal unsafe void SetPointers(CArNativeImageProgress* cptr, CArNativeImageProgress* ptr)
        {
            this.nativeConstPtr = cptr;
            this.m_ptr = ptr;
        }

        protected void SetDoDeleteFlag(bool on)
        {
            this.m_bDoDelete = on;
        }

        protected void SetOwnerReference(object owner)
        {
            this.m_pOwnerObject = owner;
        }

        public unsafe IntPtr InternalPointer
        {
            get
            {
                // Becomes zero once ReleaseNative or ReleaseNativeOnFinalize has run, because both
                // clear nativeConstPtr.
                IntPtr ptr = new IntPtr((void*) this.nativeConstPtr);
                return ptr;
            }
        }

        private unsafe void ReleaseNative()
        {
            // Frees only when a writable pointer exists and this wrapper owns it. It then clears
            // the flag and both pointers, so a second call frees nothing. Example: a read-only
            // wrapper has m_ptr null, so nothing is freed, but nativeConstPtr is still cleared.
            CArNativeImageProgress* ptr = this.m_ptr;
            if ((ptr != null) && this.m_bDoDelete)
            {
                Module1.FreeNative((void*) ptr);
            }
            this.m_bDoDelete = false;
            this.m_ptr = null;
            this.nativeConstPtr = null;
            // Finalization is suppressed here as well, so a call through Dispose(true) has no
            // finalizer left to run even before Dispose() suppresses it again.
            GC.SuppressFinalize(this);
        }

        private unsafe void ReleaseNativeOnFinalize()
        {
            // Same steps as ReleaseNative except finalizer suppression, which has no use once the
            // finalizer is already running.
            CArNativeImageProgress* ptr = this.m_ptr;
            if ((ptr != null) && this.m_bDoDelete)
            {
                Module1.FreeNative((void*) ptr);
            }
            this.m_bDoDelete = false;
            this.m_ptr = null;
            this.nativeConstPtr = null;
        }

        /// <summary>
        /// Example: WrapNativePointer(p, false, true) followed by Dispose() frees p.
        /// WrapNativePointer(p, true, true) followed by Dispose() leaves p alive, because the
        /// read-only wrapper has m_ptr null.
        /// </summary>
        public static unsafe MArNativeImageProgress WrapNativePointer(IntPtr ptr, bool isConst, bool doDelete)
        {
            if (ptr == IntPtr.Zero)
            {
                return null;
            }
            if (isConst)
            {
                return new MArNativeImageProgress((CArNativeImageProgress*) ptr.ToPointer(), null);
            }
            return new MArNativeImageProgress((CArNativeImageProgress*) ptr.ToPointer(), doDelete, null);
        }

        /// <summary>
        /// The default ignores both arguments and returns 1 for every call. The method is virtual,
        /// so derived classes can respond to progress.
        /// </summary>
        public virtual int Update(int Action, float Complete)
        {
            return 1;
        }

        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseNative();
            }
            else
            {
                this.ReleaseNativeOnFinalize();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

namespace TallaVel
{
    using TallaVel;
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public partial class MArNativeImageFile : IArNativeImageFile, IDisposable
    {
        /// <summary>
        /// Writable pointer. Read-only wrappers built by the owner constructor or WrapNativePointer
        /// with isConst leave it null.
        /// </summary>
        internal unsafe CArNativeImageFile* m_ptr;
        internal unsafe CArNativeImageFile* nativeConstPtr;
        internal object m_pOwnerObject;
        internal bool m_bDoDelete;

        /// <summary>
        /// Allocates a native block, builds the file object in it and owns it. A null allocation
        /// leaves both pointers null without an exception.
        /// </summary>
        public unsafe MArNativeImageFile()
        {
            this.m_bDoDelete = true;
            CArNativeImageFile* pointer = null;
            CArNativeImageFile* file2 = (CArNativeImageFile*) Module1.AllocateNativeMemory(968UL);
            try
            {
                if (file2 != null)
                {
                    pointer = Module1.CreateNativeImageFile(file2);
                }
                else
                {
                    pointer = null;
                }
            }
            catch
            {
                // Frees the raw block when CreateNativeImageFile throws, since neither field holds
                // it yet, and then rethrows.
                Module1.FreeNative((void*) file2);
                throw;
            }
            this.m_ptr = pointer;
            this.nativeConstPtr = pointer;
        }

        /// <summary>
        /// The argument only selects this overload. Pointers are null and ownership is false until
        /// a derived class sets them.
        /// </summary>
        protected unsafe MArNativeImageFile(ValueType s)
        {
            this.m_ptr = null;
            this.nativeConstPtr = null;
        }

        /// <summary>
        /// Read-only adoption, owner kept referenced. m_ptr stays null, so disposal cannot free
        /// ptr.
        /// </summary>
        internal unsafe MArNativeImageFile(CArNativeImageFile* ptr, object owner)
        {
            this.nativeConstPtr = ptr;
            this.m_ptr = null;
            this.m_bDoDelete = false;
            this.m_pOwnerObject = owner;
        }

        internal unsafe MArNativeImageFile(CArNativeImageFile* ptr, bool handleDelete)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.nativeConstPtr = ptr;
            this.m_pOwnerObject = null;
        }

        internal unsafe MArNativeImageFile(CArNativeImageFile* ptr, bool handleDelete, object owner)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.nativeConstPtr = ptr;
            this.m_pOwnerObject = owner;
        }

        ~MArNativeImageFile()
        {
            this.Dispose(false);
        }

        internal virtual void ReleaseOwnership()
        {
            // Stops this wrapper from freeing the native object; the pointers themselves are kept.
            this.m_bDoDelete = false;
        }

        internal unsafe void SetPointers(CArNativeImageFile* cptr, CArNativeImageFile* ptr)
        {
            // Leaves ownership and owner untouched. cptr drives reads, while ptr is the pointer
            // release would act on.
            this.nativeConstPtr = cptr;
            this.m_ptr = ptr;
        }

        protected void SetDoDeleteFlag(bool on)
        {
            this.m_bDoDelete = on;
        }

        protected void SetOwnerReference(object owner)
        {
            this.m_pOwnerObject = owner;
        }

        public unsafe IntPtr InternalPointer
        {
            get
            {
                // Read pointer, so read-only wrappers return a non-zero value too.
                IntPtr ptr = new IntPtr((void*) this.nativeConstPtr);
                return ptr;
            }
        }

        /// <summary>
        /// Zero yields null. isConst yields a non-owning read-only wrapper whatever doDelete says.
        /// Otherwise ownership follows doDelete.
        /// </summary>
        public static unsafe MArNativeImageFile WrapNativePointer(IntPtr ptr, bool isConst, bool doDelete)
        {
            if (ptr == IntPtr.Zero)
            {
                return null;
            }
            if (isConst)
            {
                return new MArNativeImageFile((CArNativeImageFile*) ptr.ToPointer(), null);
            }
            return new MArNativeImageFile((CArNativeImageFile*) ptr.ToPointer(), doDelete, null);
        }

        public int Write(string sFileName)
        {
            // Forwards to the two-argument overload with null as the second argument and returns
            // that overload's result unchanged.
            return this.Write(sFileName, null);
        }

        public int Read(string sFileName)
        {
            // Same forwarding as Write: null as the second argument, result passed straight back.
            return this.Read(sFileName, null);
        }

        /// <summary>
        /// Creates a new color, lets native code fill it from cLum through this file's read
        /// pointer, and returns it. cLum is handed over via its const pointer and the result via
        /// its writable pointer.
        /// </summary>
        public unsafe ArNxtColor LumToColor(ArNxtColor cLum)
        {
            ArNxtColor color;
            color = new ArNxtColor();
            Module1.ConvertLumToColor(this.nativeConstPtr, cLum.GetConstPtr(), color.GetPtr());
            return color;
        }

        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Dispose() passes true and the finalizer passes false, which chooses between the two
            // release variants.
            if (disposing)
            {
                this.ReleaseNative();
            }
            else
            {
                this.ReleaseNativeOnFinalize();
            }
        }

        public void Dispose()
        {
            // Releases first, then prevents the finalizer from repeating the release.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Consecutive values 0 to 4; kDisplayImage is 0, so default(kDisplayMode) equals it.
        /// </summary>
        public enum kDisplayMode
        {
            kDisplayDistance = 4,
            kDisplayMaterial = 3,
            kDisplayAlpha = 2,
            kDisplayImageAndAlpha = 1,
            kDisplayImage = 0
        }

        public enum kMapping
        {
            /// <summary>
            /// ChunkMaskedColorScanline and ChunkColorScanline both have the value 0x16, so they
            /// compare equal and only one of them can appear as a case label in a switch.
            /// </summary>
            ChunkDepthAndMaterialScanline = 0x18,
            ChunkUnmaskedColorScanline = 0x17,
            ChunkMaskedColorScanline = 0x16,
            ChunkColorScanline = 0x16,
            ChunkDepthScanline = 0x15,
            ChunkScanline = 20,
            ChunkDoc = 5,
            ChunkView = 4,
            ChunkHeader = 1
        }
    }
}

namespace TallaVel
{
    using TallaVel;
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// No allocating constructor here: wrappers come from adopting a pointer or from derived
    /// classes.
    /// </summary>
    public class MArRaytraceNotify : IArRaytraceNotify, IDisposable
    {
        internal unsafe CArRaytraceNotify* m_ptr;
        internal unsafe CArRaytraceNotify* nativeConstPtr;
        internal object m_pOwnerObject;
        internal bool m_bDoDelete;

        protected unsafe MArRaytraceNotify(ValueType s)
        {
            this.m_ptr = null;
            this.nativeConstPtr = null;
        }

        /// <summary>
        /// Read-only: nativeConstPtr is set for the Action getter, m_ptr is null, and ownership is
        /// off.
        /// </summary>
        internal unsafe MArRaytraceNotify(CArRaytraceNotify* ptr, object owner)
        {
            this.nativeConstPtr = ptr;
            this.m_ptr = null;
            this.m_bDoDelete = false;
            this.m_pOwnerObject = owner;
        }

        /// <summary>
        /// Writable adoption. With handleDelete true, disposal frees ptr through Module1.delete.
        /// </summary>
        internal unsafe MArRaytraceNotify(CArRaytraceNotify* ptr, bool handleDelete)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.nativeConstPtr = ptr;
            this.m_pOwnerObject = null;
        }

        internal unsafe MArRaytraceNotify(CArRaytraceNotify* ptr, bool handleDelete, object owner)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.nativeConstPtr = ptr;
            this.m_pOwnerObject = owner;
        }

        ~MArRaytraceNotify()
        {
            this.Dispose(false);
        }

        internal virtual void ReleaseOwnership()
        {
            // Disposal will then clear the pointers but leave the native notification alive.
            this.m_bDoDelete = false;
        }

        internal unsafe void SetPointers(CArRaytraceNotify* cptr, CArRaytraceNotify* ptr)
        {
            // Action reads through cptr, so cptr must point at a valid object whenever Action is
            // read.
            this.nativeConstPtr = cptr;
            this.m_ptr = ptr;
        }

        protected void SetDoDeleteFlag(bool on)
        {
            this.m_bDoDelete = on;
        }

        protected void SetOwnerReference(object owner)
        {
            this.m_pOwnerObject = owner;
        }

        public unsafe IntPtr InternalPointer
        {
            get
            {
                // Zero after either release method has run, because both clear nativeConstPtr.
                IntPtr ptr = new IntPtr((void*) this.nativeConstPtr);
                return ptr;
            }
        }

        private unsafe void ReleaseNative()
        {
            // This class frees through Module1.delete, not FreeNative as the other release methods
            // in this file do. The free happens only when a writable pointer exists and is owned.
            CArRaytraceNotify* ptr = this.m_ptr;
            if ((ptr != null) && this.m_bDoDelete)
            {
                Module1.delete((void*) ptr);
            }
            // Clearing the flag and both pointers makes a repeated call do nothing.
            this.m_bDoDelete = false;
            this.m_ptr = null;
            this.nativeConstPtr = null;
            // Lets a direct Dispose(true) also stop the finalizer.
            GC.SuppressFinalize(this);
        }

        private unsafe void ReleaseNativeOnFinalize()
        {
            // Finalizer variant: the same free-and-clear steps, without suppressing finalization.
            CArRaytraceNotify* ptr = this.m_ptr;
            if ((ptr != null) && this.m_bDoDelete)
            {
                Module1.delete((void*) ptr);
            }
            this.m_bDoDelete = false;
            this.m_ptr = null;
            this.nativeConstPtr = null;
        }

        /// <summary>
        /// Example: WrapNativePointer(p, false, false) gives a wrapper whose Dispose() clears its
        /// fields but never deletes p.
        /// </summary>
        public static unsafe MArRaytraceNotify WrapNativePointer(IntPtr ptr, bool isConst, bool doDelete)
        {
            if (ptr == IntPtr.Zero)
            {
                return null;
            }
            if (isConst)
            {
                return new MArRaytraceNotify((CArRaytraceNotify*) ptr.ToPointer(), null);
            }
            return new MArRaytraceNotify((CArRaytraceNotify*) ptr.ToPointer(), doDelete, null);
        }

        /// <summary>
        /// Reads the first int of the native object through the read pointer. Compare the result
        /// with the NotificationCode values.
        /// </summary>
        public unsafe int Action
        {
            get
            {
                // Dereferences the read pointer directly, without a native call, as a 4-byte int
                // at offset zero.
                return *(int*) this.nativeConstPtr;
            }
        }

        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // true comes from Dispose(); false comes from the finalizer.
                this.ReleaseNative();
            }
            else
            {
                this.ReleaseNativeOnFinalize();
            }
        }

        public void Dispose()
        {
            // Runs the release path once, then drops the finalizer.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Declared values are 1, 2, 4, 5 and 6. An Action of 3 or 0 matches no member here.
        /// </summary>
        public enum NotificationCode
        {
            kPassComplete = 6,
            kAbnormalTerm = 4,
            kDone = 2,
            kStart = 1,
            kUpdate = 5
        }
    }
}

namespace TallaVel
{
    using TallaVel;
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public partial class MArView : IArView, IDisposable
    {
        internal unsafe CArView* m_ptr;
        internal unsafe CArView* nativeConstPtr;
        internal object m_pOwnerObject;
        internal bool m_bDoDelete;

        /// <summary>
        /// Allocates a CNativeArView block and passes both doc and this wrapper to CreateView, so
        /// the native view receives the managed wrapper. The wrapper owns the result.
        /// </summary>
        public unsafe MArView(MArDoc doc)
        {
            this.m_bDoDelete = true;
            CNativeArView* pointer = null;
            CNativeArView* viewPtr = (CNativeArView*) Module1.AllocateNativeMemory(1664UL);
            try
            {
                if (viewPtr != null)
                {
                    // this is handed over before its pointer fields are assigned, so at this
                    // moment both pointers are still null.
                    pointer = Module1.CreateView(viewPtr, doc, this);
                }
                else
                {
                    pointer = null;
                }
            }
            catch
            {
                // Frees the block when CreateView throws, so a failed construction does not keep
                // the allocation, and then rethrows.
                Module1.FreeNative((void*) viewPtr);
                throw;
            }
            // The returned CNativeArView pointer is cast to CArView* and stored unchanged in both
            // fields.
            this.m_ptr = (CArView*) pointer;
            this.nativeConstPtr = (CArView*) pointer;
        }

        /// <summary>
        /// The argument only selects this overload. A derived view must set its pointers itself,
        /// since they stay null and ownership stays false.
        /// </summary>
        protected unsafe MArView(ValueType s)
        {
            this.m_ptr = null;
            this.nativeConstPtr = null;
        }

        /// <summary>
        /// Read-only: getters such as MaxLum work through nativeConstPtr, while m_ptr stays null
        /// and ownership is off.
        /// </summary>
        internal unsafe MArView(CArView* ptr, object owner)
        {
            this.nativeConstPtr = ptr;
            this.m_ptr = null;
            this.m_bDoDelete = false;
            this.m_pOwnerObject = owner;
        }

        internal unsafe MArView(CArView* ptr, bool handleDelete)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.nativeConstPtr = ptr;
            this.m_pOwnerObject = null;
        }

        internal unsafe MArView(CArView* ptr, bool handleDelete, object owner)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.nativeConstPtr = ptr;
            this.m_pOwnerObject = owner;
        }

        ~MArView()
        {
            this.Dispose(false);
        }

        internal virtual void ReleaseOwnership()
        {
            // Clears ownership only; the pointers stay in place and keep serving reads.
            this.m_bDoDelete = false;
        }

        internal unsafe void SetPointers(CArView* cptr, CArView* ptr)
        {
            // Setting cptr alone is enough for the getters, which all read through nativeConstPtr.
            this.nativeConstPtr = cptr;
            this.m_ptr = ptr;
        }

        protected void SetDoDeleteFlag(bool on)
        {
            this.m_bDoDelete = on;
        }

        protected void SetOwnerReference(object owner)
        {
            this.m_pOwnerObject = owner;
        }

        public unsafe IntPtr InternalPointer
        {
            get
            {
                IntPtr ptr = new IntPtr((void*) this.nativeConstPtr);
                return ptr;
            }
        }

        /// <summary>
        /// A zero pointer yields null. isConst makes a non-owning wrapper whatever doDelete says.
        /// </summary>
        public static unsafe MArView WrapNativePointer(IntPtr ptr, bool isConst, bool doDelete)
        {
            if (ptr == IntPtr.Zero)
            {
                return null;
            }
            if (isConst)
            {
                return new MArView((CArView*) ptr.ToPointer(), null);
            }
            return new MArView((CArView*) ptr.ToPointer(), doDelete, null);
        }

        /// <summary>
        /// Reads through the read pointer, so a read-only wrapper works too.
        /// </summary>
        public unsafe float WorldAvgLum
        {
            get
            {
                return Module1.GetWorldAvgLum(this.nativeConstPtr);
            }
        }

        public unsafe float MaxLum
        {
            get
            {
                // Reads through nativeConstPtr, so it also works on read-only views.
                return Module1.GetMaxLum(this.nativeConstPtr);
            }
        }

        /// <summary>
        /// Empty by default. Derived views can override the overloads to record notifications and
        /// messages.
        /// </summary>
        public virtual void WriteLogFile(MArRaytraceNotify notify, int result)
        {
        }

        public virtual void WriteLogFile(string message, int result)
        {
        }

        /// <summary>
        /// Differs from the previous overload only in its second parameter, a bool prependTab
        /// instead of an int result, so the argument's type picks the overload.
        /// </summary>
        public virtual void WriteLogFile(string message, bool prependTab)
        {
        }

        public virtual bool DisplayRaytracingInDibSection(IntPtr hDibSection, IntPtr pDibBits, int iWidth, int iHeight, int iLinelen, int iBitmapType)
        {
            // Forwards with false as the extra last argument. Overriding this six-argument form
            // does not change what the seven-argument form does on its own.
            return this.DisplayRaytracingInDibSection(hDibSection, pDibBits, iWidth, iHeight, iLinelen, iBitmapType, false);
        }

        public bool RawPixelEx(int x, int y, ref float alpha, ref ArNxtColor uRGB, ref ArNxtColor mRGB)
        {
            // Forwards with true as the last argument. The refs are passed through, so whatever
            // the called overload writes reaches the caller.
            return this.RawPixelEx(x, y, ref alpha, ref uRGB, ref mRGB, true);
        }

        public unsafe bool LockToneOp
        {
            get
            {
                // Any non-zero native result maps to true. For example, 2 or -1 gives true and 0
                // gives false.
                int num = (Module1.GetLockToneOp(this.nativeConstPtr) != 0) ? 1 : 0;
                return (byte) num != 0;
            }
        }

        public unsafe float ChannelMultiplier(int iChannel)
        {
            // iChannel goes to native code unchecked.
            return Module1.GetChannelMultiplier(this.nativeConstPtr, iChannel);
        }

        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Dispose() passes true and the finalizer passes false.
            if (disposing)
            {
                this.ReleaseNative();
            }
            else
            {
                this.ReleaseNativeOnFinalize();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public enum kCameraFlags
        {
            /// <summary>
            /// Both members have the value 1, so they compare equal and ToString may print either
            /// name.
            /// </summary>
            kFixedResolution = 1,
            kFixedAspectRatio = 1
        }

        public enum kDisplayMode
        {
            kDisplayAlphaMaskOnly = 2,
            kDisplayColorChannelsWithAlphaMask = 1,
            kDisplayDefault = 0
        }

        public enum kPageUnits
        {
            kCentimeters = 1,
            /// <summary>
            /// kInches is 0, so default(kPageUnits) means inches.
            /// </summary>
            kInches = 0
        }

        public enum kProjectionType
        {
            /// <summary>
            /// Values run from 1 to 6. None is 0, so default(kProjectionType) has no name.
            /// </summary>
            kOrthographic = 4,
            kGeneralPurposePerspective = 3,
            k2PointPerspective = 2,
            kPerspective = 1,
            kLightProbe = 6,
            kEquiRectangular = 5
        }

        public enum kResolutionType
        {
            /// <summary>
            /// Values 1 to 3. No member has 0, so an uninitialized field of this type matches none
            /// of them.
            /// </summary>
            kPrint = 3,
            kPixels = 2,
            kViewport = 1
        }
    }
}

namespace TallaVel
{
    using TallaVel;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Allocates and owns a native instance when built without arguments. It can also adopt an
    /// existing pointer, read-only or writable.
    /// </summary>
    public class MArInstance : IArInstance, IDisposable
    {
        internal unsafe CArInstance* m_ptr;
        internal unsafe CArInstance* nativeConstPtr;
        internal object m_pOwnerObject;
        internal bool m_bDoDelete;

        public unsafe MArInstance()
        {
            this.m_bDoDelete = true;
            CArInstance* pointer = null;
            // A small block. CreateInstance builds the object inside it and returns the pointer
            // that is kept.
            CArInstance* instance2 = (CArInstance*) Module1.AllocateNativeMemory(8UL);
            try
            {
                if (instance2 != null)
                {
                    pointer = Module1.CreateInstance(instance2);
                }
                else
                {
                    pointer = null;
                }
            }
            catch
            {
                // Frees the block when CreateInstance throws, because no field refers to it yet,
                // and then rethrows.
                Module1.FreeNative((void*) instance2);
                throw;
            }
            this.m_ptr = pointer;
            this.nativeConstPtr = pointer;
        }

        /// <summary>
        /// The argument only selects this overload. Both pointers are null and ownership is false
        /// until a derived class sets them.
        /// </summary>
        protected unsafe MArInstance(ValueType s)
        {
            this.m_ptr = null;
            this.nativeConstPtr = null;
        }

        /// <summary>
        /// Read-only: m_ptr stays null, so ReleaseNative frees nothing and only clears the fields.
        /// </summary>
        internal unsafe MArInstance(CArInstance* ptr, object owner)
        {
            this.nativeConstPtr = ptr;
            this.m_ptr = null;
            this.m_bDoDelete = false;
            this.m_pOwnerObject = owner;
        }

        internal unsafe MArInstance(CArInstance* ptr, bool handleDelete)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.nativeConstPtr = ptr;
            this.m_pOwnerObject = null;
        }

        internal unsafe MArInstance(CArInstance* ptr, bool handleDelete, object owner)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.nativeConstPtr = ptr;
            this.m_pOwnerObject = owner;
        }

        ~MArInstance()
        {
            this.Dispose(false);
        }

        internal virtual void ReleaseOwnership()
        {
            // After this, Dispose() clears the fields but leaves the native instance allocated.
            this.m_bDoDelete = false;
        }

        internal unsafe void SetPointers(CArInstance* cptr, CArInstance* ptr)
        {
            // Release frees only through ptr, while the getters read through cptr.
            this.nativeConstPtr = cptr;
            this.m_ptr = ptr;
        }

        protected void SetDoDeleteFlag(bool on)
        {
            this.m_bDoDelete = on;
        }

        protected void SetOwnerReference(object owner)
        {
            this.m_pOwnerObject = owner;
        }

        public unsafe IntPtr InternalPointer
        {
            get
            {
                IntPtr ptr = new IntPtr((void*) this.nativeConstPtr);
                return ptr;
            }
        }

        private unsafe void ReleaseNative()
        {
            // Frees only when a writable pointer exists and ownership is on. The flag and both
            // pointers are then cleared, so later calls free nothing and InternalPointer returns
            // zero.
            CArInstance* ptr = this.m_ptr;
            if ((ptr != null) && this.m_bDoDelete)
            {
                Module1.FreeNative((void*) ptr);
            }
            this.m_bDoDelete = false;
            this.m_ptr = null;
            this.nativeConstPtr = null;
            GC.SuppressFinalize(this);
        }

        private unsafe void ReleaseNativeOnFinalize()
        {
            // Same steps as ReleaseNative, without finalizer suppression, because it runs from the
            // finalizer itself.
            CArInstance* ptr = this.m_ptr;
            if ((ptr != null) && this.m_bDoDelete)
            {
                Module1.FreeNative((void*) ptr);
            }
            this.m_bDoDelete = false;
            this.m_ptr = null;
            this.nativeConstPtr = null;
        }

        /// <summary>
        /// Example: WrapNativePointer(p, true, true) ignores doDelete and returns a wrapper that
        /// never frees p.
        /// </summary>
        public static unsafe MArInstance WrapNativePointer(IntPtr ptr, bool isConst, bool doDelete)
        {
            if (ptr == IntPtr.Zero)
            {
                return null;
            }
            if (isConst)
            {
                return new MArInstance((CArInstance*) ptr.ToPointer(), null);
            }
            return new MArInstance((CArInstance*) ptr.ToPointer(), doDelete, null);
        }

        /// <summary>
        /// SpecialName marks this as an accessor-named method, so callers invoke get_Material(id)
        /// directly. It returns true only for a positive native result: 1 gives true, while 0 or -1
        /// gives false.
        /// </summary>
        [SpecialName]
        public unsafe bool get_Material(int iID)
        {
            int num = (Module1.HasMaterial(this.nativeConstPtr, iID) > 0) ? 1 : 0;
            return (byte) num != 0;
        }

        public unsafe int AlternateMaterial
        {
            get
            {
                // Returns the native value as is, with no mapping.
                return Module1.GetAlternateMaterial(this.nativeConstPtr);
            }
        }

        public unsafe ArNxtColor Color
        {
            get
            {
                // Each read builds a new ArNxtColor and passes it through op_Implicit for GetColor
                // to fill, so every call returns a distinct object.
                ArNxtColor color;
                color = new ArNxtColor();
                Module1.GetColor(this.nativeConstPtr, color.op_Implicit());
                return color;
            }
        }

        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // true comes from Dispose(); false comes from the finalizer.
            if (disposing)
            {
                this.ReleaseNative();
            }
            else
            {
                this.ReleaseNativeOnFinalize();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

namespace TallaVel
{
    using TallaVel;
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Abstract progress base that holds only a writable pointer. With no ownership flag, release
    /// frees any non-null pointer, so the wrapper always counts as its owner.
    /// </summary>
    public abstract class MArModelFilerProgress : IDisposable
    {
        /// <summary>
        /// The only native field. Both release methods free it whenever it is non-null and then
        /// clear it.
        /// </summary>
        internal unsafe CArModelFilerProgress* m_ptr;

        ~MArModelFilerProgress()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Derived classes supply the progress handling. The Action enum below gives named values 1
        /// to 4.
        /// </summary>
        public abstract int Update(int iAction, float fComplete);

        private unsafe void ReleaseNative()
        {
            // No ownership check: a non-null pointer is freed here, then cleared so a second call
            // does nothing.
            CArModelFilerProgress* ptr = this.m_ptr;
            if (ptr != null)
            {
                Module1.FreeNative((void*) ptr);
            }
            this.m_ptr = null;
        }

        private unsafe void ReleaseNativeOnFinalize()
        {
            // Same as ReleaseNative. Neither variant suppresses finalization, so Dispose() does
            // that itself.
            CArModelFilerProgress* ptr = this.m_ptr;
            if (ptr != null)
            {
                Module1.FreeNative((void*) ptr);
            }
            this.m_ptr = null;
        }

        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseNative();
            }
            else
            {
                this.ReleaseNativeOnFinalize();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public enum Action
        {
            /// <summary>
            /// Values 1 to 4 with kDone at 3. None is 0, so default(Action) matches no member.
            /// </summary>
            kDone = 3,
            kStart = 1,
            kError = 4,
            kUpdate = 2
        }
    }
}

namespace TallaVel
{
    using TallaVel;
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public partial class MArFarm : IArFarm, IDisposable
    {
        internal unsafe CArFarm* m_ptr;
        internal unsafe CArFarm* nativeConstPtr;
        internal object m_pOwnerObject;
        internal bool m_bDoDelete;

        /// <summary>
        /// Allocates, builds and owns a native farm. If the allocation returns null, both pointers
        /// stay null and no exception is raised.
        /// </summary>
        public unsafe MArFarm()
        {
            // Set before the allocation, so the wrapper owns whatever pointer ends up stored.
            this.m_bDoDelete = true;
            CArFarm* pointer = null;
            CArFarm* farm2 = (CArFarm*) Module1.AllocateNativeMemory(2064UL);
            try
            {
                if (farm2 != null)
                {
                    pointer = Module1.CreateFarm(farm2);
                }
                else
                {
                    pointer = null;
                }
            }
            catch
            {
                // Frees the raw block when CreateFarm throws, since neither field holds it yet,
                // and then rethrows.
                Module1.FreeNative((void*) farm2);
                throw;
            }
            this.m_ptr = pointer;
            this.nativeConstPtr = pointer;
        }

        /// <summary>
        /// The argument only selects this overload. A derived class must set the pointers and
        /// ownership itself.
        /// </summary>
        protected unsafe MArFarm(ValueType s)
        {
            this.m_ptr = null;
            this.nativeConstPtr = null;
        }

        /// <summary>
        /// Read-only adoption: only nativeConstPtr is set, ownership is off, and owner is kept
        /// referenced.
        /// </summary>
        internal unsafe MArFarm(CArFarm* ptr, object owner)
        {
            this.nativeConstPtr = ptr;
            this.m_ptr = null;
            this.m_bDoDelete = false;
            this.m_pOwnerObject = owner;
        }

        /// <summary>
        /// Writable adoption without an owner. handleDelete decides whether disposal may free ptr.
        /// </summary>
        internal unsafe MArFarm(CArFarm* ptr, bool handleDelete)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.nativeConstPtr = ptr;
            this.m_pOwnerObject = null;
        }

        internal unsafe MArFarm(CArFarm* ptr, bool handleDelete, object owner)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.nativeConstPtr = ptr;
            this.m_pOwnerObject = owner;
        }

        ~MArFarm()
        {
            this.Dispose(false);
        }

        internal virtual void ReleaseOwnership()
        {
            // The pointers stay in place; only the right to free the native farm is dropped.
            this.m_bDoDelete = false;
        }

        internal unsafe void SetPointers(CArFarm* cptr, CArFarm* ptr)
        {
            // Sets the pointers independently and leaves ownership and owner as they are.
            this.nativeConstPtr = cptr;
            this.m_ptr = ptr;
        }

        protected void SetDoDeleteFlag(bool on)
        {
            this.m_bDoDelete = on;
        }

        protected void SetOwnerReference(object owner)
        {
            this.m_pOwnerObject = owner;
        }

        public unsafe IntPtr InternalPointer
        {
            get
            {
                // Uses the read pointer, so a read-only wrapper reports its object too.
                IntPtr ptr = new IntPtr((void*) this.nativeConstPtr);
                return ptr;
            }
        }

        /// <summary>
        /// A zero pointer gives null. isConst gives a non-owning wrapper and ignores doDelete.
        /// Otherwise doDelete sets ownership.
        /// </summary>
        public static unsafe MArFarm WrapNativePointer(IntPtr ptr, bool isConst, bool doDelete)
        {
            if (ptr == IntPtr.Zero)
            {
                return null;
            }
            if (isConst)
            {
                return new MArFarm((CArFarm*) ptr.ToPointer(), null);
            }
            return new MArFarm((CArFarm*) ptr.ToPointer(), doDelete, null);
        }

        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // true comes from Dispose(); false comes from the finalizer.
            if (disposing)
            {
                this.ReleaseNative();
            }
            else
            {
                this.ReleaseNativeOnFinalize();
            }
        }

        public void Dispose()
        {
            // Releases first, then stops the finalizer from running the release a second time.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
