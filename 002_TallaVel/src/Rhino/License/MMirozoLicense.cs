/*
 * Wraps a native licence record held through raw pointers. The public constructors allocate and
 * construct the record, and dispose destroys it when this wrapper owns it. Two pointers are kept:
 * m_cptr for reads and m_ptr for writes. A const view has only m_cptr set, so every mutating call,
 * and a few getters that read through m_ptr, throw ConstException on it. Most operations are
 * forwarded to native functions on Utilities, while some fields are read and written directly at
 * fixed byte offsets. Ownership follows m_bDoDelete, and m_pOwnerObject keeps a parent wrapper
 * reachable while a view into its memory exists.
 */
namespace Rhino.License
{
    using System;
    using System.Runtime.InteropServices;
    using System.Reflection;
    using MIROZO;

    public partial class MMirozoLicense : IMirozoLicense, IDisposable
    {
        /// <summary>
        /// Writable pointer. It is null for const views and after disposal, and every mutating
        /// method checks it before touching native memory.
        /// </summary>
        internal unsafe TelriRioLicense* m_ptr;
        /// <summary>
        /// Read pointer. It equals m_ptr for writable wrappers and is the only pointer set for a
        /// const view. InternalPointer and the string and int getters read through it.
        /// </summary>
        internal unsafe TelriRioLicense* m_cptr;
        /// <summary>
        /// A reference to the object whose native memory contains this record, if any. Holding it
        /// keeps that object reachable by the garbage collector for as long as this wrapper is.
        /// </summary>
        internal object m_pOwnerObject;

        /// <summary>
        /// When true, dispose destructs and frees the record through m_ptr. Wrappers built over
        /// borrowed memory keep it false.
        /// </summary>
        internal bool m_bDoDelete;

        /// <summary>
        /// Copy constructor: builds a fresh owned record, then copies src into it. The result is
        /// just a default-constructed record with nothing copied if src is null or src is a const
        /// view, because the copy reads only src.m_ptr.
        /// </summary>
        public unsafe MMirozoLicense(MMirozoLicense src)
        {
            // GetCallingAssembly is called inside this constructor, so the assembly checked is the
            // one that invoked it.
            Compat.CheckCallingAssembly(Assembly.GetCallingAssembly());
            this.m_bDoDelete = true;
            // Raw storage of the record's size, which the construct call turns into an object.
            // The size must match the native layout.
            TelriRioLicense* p = (TelriRioLicense*)Utilities.gnew((uint)sizeof(TelriRioLicense));
            // Stays false if the construct call throws, so the finally block frees the raw
            // allocation instead of leaking it. After success the record belongs to this wrapper.
            bool constructed = false;
            try
            {
                // If gnew returned null, both pointers end up null and every method guarded by
                // m_ptr then throws ConstException.
                if (p != null)
                {
                    this.m_ptr = Utilities.TelriRioLicense_Construct(p);
                }
                else
                {
                    this.m_ptr = null;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed && (p != null))
                {
                    Utilities.gdelete(p);
                }
            }
            // The read pointer mirrors the writable one, so an owning wrapper can both read and
            // write.
            this.m_cptr = this.m_ptr;
            if (src != null)
            {
                if (this != src)
                {
                    TelriRioLicense* mirozoLicensePtr1 = src.m_ptr;
                    if ((null != mirozoLicensePtr1) && (null != this.m_ptr))
                    {
                        // Copies src's native contents into the newly allocated record; the two
                        // wrappers still hold separate records afterwards.
                        Utilities.TelriRioLicense_Assign(this.m_ptr, src.m_ptr);
                    }
                }
            }
        }

        /// <summary>
        /// Same allocate, construct and free-on-failure sequence as the parameterless constructor,
        /// except that the construct call receives LocaleID.
        /// </summary>
        public unsafe MMirozoLicense(uint LocaleID)
        {
            Compat.CheckCallingAssembly(Assembly.GetCallingAssembly());
            this.m_bDoDelete = true;
            TelriRioLicense* p = (TelriRioLicense*)Utilities.gnew((uint)sizeof(TelriRioLicense));
            bool constructed = false;
            try
            {
                if (p != null)
                {
                    this.m_ptr = Utilities.TelriRioLicense_Construct(p, LocaleID);
                }
                else
                {
                    this.m_ptr = null;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed && (p != null))
                {
                    Utilities.gdelete(p);
                }
            }
            this.m_cptr = this.m_ptr;
        }

        public unsafe MMirozoLicense()
        {
            Compat.CheckCallingAssembly(Assembly.GetCallingAssembly());
            this.m_bDoDelete = true;
            TelriRioLicense* p = (TelriRioLicense*)Utilities.gnew((uint)sizeof(TelriRioLicense));
            bool constructed = false;
            try
            {
                if (p != null)
                {
                    this.m_ptr = Utilities.TelriRioLicense_Construct(p);
                }
                else
                {
                    this.m_ptr = null;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed && (p != null))
                {
                    Utilities.gdelete(p);
                }
            }
            this.m_cptr = this.m_ptr;
        }

        /// <summary>
        /// For derived classes: leaves both pointers null and m_bDoDelete false. SetNativePointers
        /// can then attach a record, since it only succeeds on a wrapper with no pointers set.
        /// </summary>
        protected unsafe MMirozoLicense(ValueType s)
        {
            this.m_ptr = null;
            this.m_cptr = null;
        }

        /// <summary>
        /// Const view: only m_cptr is set, so reads work but methods that need m_ptr throw
        /// ConstException. Dispose never frees the record, because m_ptr is null and m_bDoDelete is
        /// false.
        /// </summary>
        internal unsafe MMirozoLicense(TelriRioLicense* ptr, object owner)
        {
            this.m_cptr = ptr;
            this.m_ptr = null;
            this.m_bDoDelete = false;
            this.m_pOwnerObject = owner;
        }

        /// <summary>
        /// Writable wrapper over an existing record. handleDelete decides whether dispose destructs
        /// and frees it, for example true when the caller hands the record over to this wrapper.
        /// </summary>
        internal unsafe MMirozoLicense(TelriRioLicense* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.m_cptr = ptr;
            this.m_pOwnerObject = null;
        }

        /// <summary>
        /// Same as the previous constructor, plus an owner reference kept for the lifetime of the
        /// wrapper.
        /// </summary>
        internal unsafe MMirozoLicense(TelriRioLicense* ptr, [MarshalAs(UnmanagedType.U1)] bool handleDelete, object owner)
        {
            this.m_bDoDelete = handleDelete;
            this.m_ptr = ptr;
            this.m_cptr = ptr;
            this.m_pOwnerObject = owner;
        }

        internal virtual void ReleaseOwnership()
        {
            // After this, dispose only clears the pointers; whoever else holds the record must
            // destroy it.
            this.m_bDoDelete = false;
        }

        /// <summary>
        /// Replaces both pointers without touching m_bDoDelete, so the caller must keep that flag
        /// consistent with the new m_ptr. Passing a null ptr turns the wrapper into a const view of
        /// cptr.
        /// </summary>
        internal unsafe void SetPointers(TelriRioLicense* cptr, TelriRioLicense* ptr)
        {
            this.m_cptr = cptr;
            this.m_ptr = ptr;
        }

        protected void SetDoDeleteFlag([MarshalAs(UnmanagedType.U1)] bool on)
        {
            this.m_bDoDelete = on;
        }

        /// <summary>
        /// Attaches a record only to an empty wrapper. It returns false and changes nothing if
        /// either pointer is already set or ptr is zero. With bConstOnly true only m_cptr is set,
        /// which gives a const view.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected unsafe bool SetNativePointers(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool bConstOnly)
        {
            if (((null == this.m_cptr) && (null == this.m_ptr)) && (ptr != IntPtr.Zero))
            {
                this.m_cptr = (TelriRioLicense*)ptr.ToPointer();
                if (!bConstOnly)
                {
                    this.m_ptr = (TelriRioLicense*)ptr.ToPointer();
                }
                return true;
            }
            return false;
        }

        protected void SetOwnerReference(object owner)
        {
            this.m_pOwnerObject = owner;
        }

        /// <summary>
        /// Exposes m_cptr, so a const view still yields its address. After disposal both pointers
        /// are cleared and this returns IntPtr.Zero.
        /// </summary>
        public unsafe IntPtr InternalPointer
        {
            get
            {
                IntPtr ptr = new IntPtr(this.m_cptr);
                return ((IntPtr)ptr);
            }
        }

        /// <summary>
        /// Severity levels are spaced 100 apart, from info at 0 up to critical error at 300.
        /// </summary>
        public enum LogMessageSeverity
        {
            severity_critical_error = 300,
            severity_error = 200,
            severity_info = 0,
            severity_warning = 100
        }

        /// <summary>
        /// Values run from 0 to 14, with request, granted and deny triples for get (5 to 7),
        /// checkout (9 to 11) and checkin (12 to 14). message_count is 15, one past the highest
        /// value.
        /// </summary>
        public enum MessageType
        {
            message_checkin_deny = 14,
            message_checkin_granted = 13,
            message_checkin_request = 12,
            message_checkout_deny = 11,
            message_checkout_granted = 10,
            message_checkout_request = 9,
            message_client_die = 2,
            message_client_startup = 1,
            message_count = 15,
            message_get_deny = 7,
            message_get_granted = 6,
            message_get_request = 5,
            message_none = 0,
            message_return = 8,
            message_server_die = 4,
            message_server_startup = 3
        }

        public enum NodeType
        {
            node_network_node = 1,
            node_network_node_checked_out = 2,
            node_stand_alone = 0
        }
        /// <summary>
        /// Destructs and then frees the record only when this wrapper owns it through m_ptr. It
        /// then clears the flag and both pointers, so a repeated call releases nothing, and finally
        /// suppresses finalization.
        /// </summary>
        private unsafe void __dispose()
        {
            TelriRioLicense* p = this.m_ptr;
            if ((p != null) && this.m_bDoDelete)
            {
                TelriRioLicense* ptr2 = p;
                Utilities.TelriRioLicense_Destruct(ptr2);
                Utilities.gdelete(ptr2);
            }
            this.m_bDoDelete = false;
            this.m_ptr = null;
            this.m_cptr = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the record the same way as __dispose, but on the finalization path, so it does
        /// not call GC.SuppressFinalize.
        /// </summary>
        private unsafe void __finalize()
        {
            TelriRioLicense* p = this.m_ptr;
            if ((p != null) && this.m_bDoDelete)
            {
                TelriRioLicense* ptr2 = p;
                Utilities.TelriRioLicense_Destruct(ptr2);
                Utilities.gdelete(ptr2);
            }
            this.m_bDoDelete = false;
            this.m_ptr = null;
            this.m_cptr = null;
        }

        /// <summary>
        /// Returns null for a zero pointer. With isConst true the result is a const view: doDelete
        /// is ignored and the record is never freed by it. Otherwise the wrapper is writable and
        /// frees the record on dispose only if doDelete is true.
        /// </summary>
        public static unsafe MMirozoLicense WrapNativePointer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool isConst, [MarshalAs(UnmanagedType.U1)] bool doDelete)
        {
            if (ptr == IntPtr.Zero)
            {
                return null;
            }
            if (isConst)
            {
                return new MMirozoLicense(((TelriRioLicense*)ptr.ToPointer()), null);
            }
            return new MMirozoLicense(((TelriRioLicense*)ptr.ToPointer()), doDelete, null);
        }


        /// <summary>
        /// Overwrites this record's contents in place. It does nothing when src is null, when src
        /// is this same wrapper, or when either side lacks a writable pointer, such as a const view
        /// on either end.
        /// </summary>
        public unsafe void CopyFrom(MMirozoLicense src)
        {
            if (src != null)
            {
                if (this != src)
                {
                    TelriRioLicense* mirozoLicensePtr1 = src.m_ptr;
                    if (null != mirozoLicensePtr1)
                    {
                        TelriRioLicense* ptr2 = this.m_ptr;
                        if (null != ptr2)
                        {
                            Utilities.TelriRioLicense_Assign(ptr2, mirozoLicensePtr1);
                        }
                    }
                }
            }
        }

        public MMirozoLicense Clone()
        {
            // Produces an independent, owned record through the copy constructor. Cloning a const
            // view therefore gives a default record, because that constructor reads only
            // src.m_ptr.
            return new MMirozoLicense(this);
        }


        public unsafe void Initialize()
        {
            Compat.CheckCallingAssembly(Assembly.GetCallingAssembly());
            TelriRioLicense* ptr1 = this.m_ptr;
            // Like most methods below, this throws ConstException when m_ptr is null (a const view
            // or a disposed wrapper); otherwise it forwards to the native call and returns that
            // call's result.
            if (null == ptr1)
            {
                throw new ConstException("MMirozoLicense", "Initialize");
            }
            Utilities.TelriRioLicense_Initialize(ptr1);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetLocale(uint locale_id)
        {
            TelriRioLicense* ptr1 = this.m_ptr;
            if (null == ptr1)
            {
                throw new ConstException("MMirozoLicense", "SetLocale");
            }
            return Utilities.TelriRioLicense_SetLocale(ptr1, locale_id);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool ReadFromFile()
        {
            Compat.CheckCallingAssembly(Assembly.GetCallingAssembly());
            TelriRioLicense* ptr1 = this.m_ptr;
            if (null == ptr1)
            {
                throw new ConstException("MMirozoLicense", "ReadFromFile");
            }
            return Utilities.TelriRioLicense_ReadFromFile(ptr1);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool WriteToFile()
        {
            Compat.CheckCallingAssembly(Assembly.GetCallingAssembly());
            TelriRioLicense* ptr1 = this.m_ptr;
            if (null == ptr1)
            {
                throw new ConstException("MMirozoLicense", "WriteToFile");
            }
            return Utilities.TelriRioLicense_WriteToFile(ptr1);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool WriteEmptyFile()
        {
            TelriRioLicense* ptr1 = this.m_ptr;
            if (null == ptr1)
            {
                throw new ConstException("MMirozoLicense", "WriteEmptyFile");
            }
            return Utilities.TelriRioLicense_WriteEmptyFile(ptr1);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool DeleteLicenseFile()
        {
            Compat.CheckCallingAssembly(Assembly.GetCallingAssembly());
            TelriRioLicense* ptr1 = this.m_ptr;
            if (null == ptr1)
            {
                throw new ConstException("MMirozoLicense", "DeleteLicenseFile");
            }
            return Utilities.TelriRioLicense_DeleteLicenseFile(ptr1);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetLicenseDescription()
        {
            TelriRioLicense* ptr1 = this.m_ptr;
            if (null == ptr1)
            {
                throw new ConstException("MMirozoLicense", "GetLicenseDescription");
            }
            return Utilities.TelriRioLicense_GetLicenseDescription(ptr1);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsActivationPeriodExpired()
        {
            Compat.CheckCallingAssembly(Assembly.GetCallingAssembly());
            TelriRioLicense* ptr1 = this.m_ptr;
            if (null == ptr1)
            {
                throw new ConstException("MMirozoLicense", "IsActivationPeriodExpired");
            }
            return Utilities.TelriRioLicense_IsActivationPeriodExpired(ptr1);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsActivated()
        {
            Compat.CheckCallingAssembly(Assembly.GetCallingAssembly());
            TelriRioLicense* ptr1 = this.m_ptr;
            if (null == ptr1)
            {
                throw new ConstException("MMirozoLicense", "IsActivated");
            }
            return Utilities.TelriRioLicense_IsActivated(ptr1);
        }

        /// <summary>
        /// Reads and writes the int at byte offset 8 (int index 2) directly through m_ptr. Unlike
        /// the string getters, even the getter throws on a const view. The raw int is cast to
        /// NodeType without a range check, whereas SetNodeType goes through native code instead.
        /// </summary>
        public unsafe NodeType m_node_type
        {
            get
            {
                TelriRioLicense* ptr1 = this.m_ptr;
                if (null == ptr1)
                {
                    throw new ConstException("MMirozoLicense", "MMirozoLicense::m_node_type::get");
                }
                return (NodeType)(*(((int*)ptr1) + 2));

            }
            set
            {
                TelriRioLicense* ptr1 = this.m_ptr;
                if (null == ptr1)
                {
                    throw new ConstException("MMirozoLicense", "MMirozoLicense::m_node_type::set");
                }
                *(((int*)ptr1) + 2) = (int)value;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsWorkgroupNode()
        {
            TelriRioLicense* ptr1 = this.m_ptr;
            if (null == ptr1)
            {
                throw new ConstException("MMirozoLicense", "IsWorkgroupNode");
            }
            return Utilities.TelriRioLicense_IsWorkgroupNode(ptr1);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsLicenseCheckedOut()
        {
            TelriRioLicense* ptr1 = this.m_ptr;
            if (null == ptr1)
            {
                throw new ConstException("MMirozoLicense", "IsLicenseCheckedOut");
            }
            return Utilities.TelriRioLicense_IsLicenseCheckedOut(ptr1);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool MatchesLicenseRequest(MMirozoLicense pRequest)
        {
            Compat.CheckCallingAssembly(Assembly.GetCallingAssembly());
            TelriRioLicense* ptr1;
            TelriRioLicense* ptr2 = this.m_ptr;
            if (null == ptr2)
            {
                throw new ConstException("MMirozoLicense", "MatchesLicenseRequest");
            }
            if (pRequest != null)
            {
                ptr1 = pRequest.m_ptr;
            }
            else
            {
                ptr1 = null;
            }
            return Utilities.TelriRioLicense_MatchesLicenseRequest(ptr2, ptr1);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetVersion(int version)
        {
            Compat.CheckCallingAssembly(Assembly.GetCallingAssembly());
            TelriRioLicense* ptr1 = this.m_ptr;
            if (null == ptr1)
            {
                throw new ConstException("MMirozoLicense", "SetVersion");
            }
            return Utilities.TelriRioLicense_SetVersion(ptr1, version);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetMachineID(string machine_id)
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetNodeType(int node_type)
        {
            Compat.CheckCallingAssembly(Assembly.GetCallingAssembly());
            TelriRioLicense* ptr1 = this.m_ptr;
            if (null == ptr1)
            {
                throw new ConstException("MMirozoLicense", "SetNodeType");
            }
            return Utilities.TelriRioLicense_SetNodeType(ptr1, node_type);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetSourceComputerTimeZone(int time_zone)
        {
            TelriRioLicense* ptr1 = this.m_ptr;
            if (null == ptr1)
            {
                throw new ConstException("MMirozoLicense", "SetSourceComputerTimeZone");
            }
            return Utilities.TelriRioLicense_SetSourceComputerTimeZone(ptr1, time_zone);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetSourceComputerLocaleID(int locale_id)
        {
            TelriRioLicense* ptr1 = this.m_ptr;
            if (null == ptr1)
            {
                throw new ConstException("MMirozoLicense", "SetSourceComputerLocaleID");
            }
            return Utilities.TelriRioLicense_SetSourceComputerLocaleID(ptr1, locale_id);
        }

        /// <summary>
        /// This and the string getters below read native CString fields at fixed byte offsets (16,
        /// 40, 48, 56) through m_cptr, so they also work on const views. Each call returns a new
        /// managed copy. The product name, version and licence type are set through the writable
        /// m_ptr (a const view throws), as the request to a licence server is made from them.
        /// </summary>
        public unsafe string m_sLicenseFilePath
        {
            get
            {
                return new string(Utilities.CString_GetString((ATL.CString*)(((byte*)this.m_cptr) + 16L)));
            }
        }

        public unsafe string m_ProductName
        {
            get
            {
                return new string(Utilities.CString_GetString((ATL.CString*)(((byte*)this.m_cptr) + 40L)));
            }
            set
            {
                Utilities.SetString(&Mutable("m_ProductName")->m_ProductName, value);
            }
        }

        public unsafe string m_ProductVersion
        {
            get
            {
                return new string(Utilities.CString_GetString((ATL.CString*)(((byte*)this.m_cptr) + 48L)));
            }
            set
            {
                Utilities.SetString(&Mutable("m_ProductVersion")->m_ProductVersion, value);
            }
        }

        public unsafe string m_LicenseType
        {
            get
            {
                return new string(Utilities.CString_GetString((ATL.CString*)(((byte*)this.m_cptr) + 56L)));
            }
            set
            {
                Utilities.SetString(&Mutable("m_LicenseType")->m_LicenseType, value);
            }
        }
        /// <summary>
        /// The int at byte offset 64. Reads go through m_cptr, while writes need the writable
        /// m_ptr.
        /// </summary>
        public unsafe int m_SourceComputerTimeZone
        {
            get
            {
                return *(int*)(((byte*)this.m_cptr) + 64L);
            }
            set
            {
                TelriRioLicense* ptr1 = this.m_ptr;
                if (null == ptr1)
                {
                    throw new ConstException("MMirozoLicense", "m_LicenseType::set");
                }
                *(int*)(((byte*)ptr1) + 64L) = value;
            }
        }
        /// <summary>
        /// Stored as a signed int. The conversions keep all 32 bits: setting 4294967295 stores -1,
        /// and the getter then returns 4294967295. The setter throws on a const view.
        /// </summary>
        public unsafe uint m_SourceComputerLocaleID
        {
            get
            {
                return (uint)(*(int*)(((byte*)this.m_cptr) + 68L));
            }
            set
            {
                TelriRioLicense* ptr1 = this.m_ptr;
                if (null == ptr1)
                {
                    throw new ConstException("MMirozoLicense", "m_SourceComputerLocaleID::set");
                }
                *(int*)(((byte*)ptr1) + 68L) = (int)value;
            }
        }
        /// <summary>
        /// Returns a non-owning view of the key embedded at byte offset 72. Passing this
        /// object as owner keeps the licence alive while the view is used.
        /// </summary>
        public unsafe MMirozoCdKey3 m_key
        {
            // Builds the view from m_ptr rather than m_cptr. Each read creates a new wrapper over
            // the same embedded memory, so changes made through it land directly in this licence's
            // key.
            get
            {
                return new MMirozoCdKey3((FenbeVo3*)(((byte*)this.m_ptr) + 72L), false, this);
            }
            set
            {
                TelriRioLicense* ptr1 = this.m_ptr;
                if (null == ptr1)
                {
                    throw new ConstException("MMirozoLicense", "m_key::set");
                }
                // A null value is ignored and the key is left unchanged. Otherwise the contents
                // reachable through value.m_ptr are copied into the embedded key, so later changes
                // to value do not affect this licence.
                if (null != value)
                {
                    Utilities.FenbeVo3_Assign((FenbeVo3*)(((byte*)ptr1) + 72L), value.m_ptr);
                }
            }
        }

        /// <summary>
        /// The int at byte offset 928, inside the 936-byte object.
        /// </summary>
        public unsafe uint m_locale_id
        {
            get
            {
                return (uint)(*(int*)(((byte*)this.m_cptr) + 928L));
            }
            set
            {
                TelriRioLicense* ptr1 = this.m_ptr;
                if (null == ptr1)
                {
                    throw new ConstException("MMirozoLicense", "MMirozoLicense::m_locale_id::set");
                }
                *(int*)(((byte*)ptr1) + 928L) = (int)value;
            }
        }
        /// <summary>
        /// true comes from Dispose() and takes the path that also suppresses finalization; false
        /// takes the finalizer path. Both release the record in the same way.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool a)
        {
            if (a)
            {
                this.__dispose();
            }
            else
            {
                this.__finalize();
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <filterpriority>2</filterpriority>
        public void Dispose()
        {
            // A second call finds the pointers already null and releases nothing.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
