using System;

namespace Rhino
{
    namespace License
    {
        /// <summary>
        /// Class for parsing Rhinoceros CD keys.
        /// </summary>
        public partial class MMirozoCdKey3 : IMirozoCdKey3, IDisposable
        {

            /// <summary>
            /// These numeric values must match the native enumeration. The Count entry is one past
            /// the last valid value.
            /// </summary>
            public enum Product
            {
                product_Count = 8,
                product_Brazil = 7,
                product_Bongo = 6,
                product_Penguin = 5,
                product_Rhino2 = 4,
                product_Flamingo = 3,
                product_AccuRender = 2,
                product_Rhino = 1,
                product_Undefined = 0
            };

            /// <summary>
            /// Type of installation
            /// </summary>
            public enum InstallationType
            {
                /// <summary>
                /// Types the older plug-in (006) names that this key does not hold: past Count, so no key has them.
                /// </summary>
                NFRNet = 16, EducationNonCollege, NonCommercialAcademic, StudentLabNet, StudentKitNet, EducationInternetSchool,
                installation_Count = 15,
                /// <summary>
                /// Unlimited OEM installs for an OEM partner in Japan
                /// </summary>
                installation_WelsalioDGA = 14,
                /// <summary>
                /// For labs with zoo based installations for education, construction and education site licenses
                /// in Asia and Japan
                /// </summary>
                installation_LabWithZoo = 13,
                /// <summary>
                /// Never locks to a machine, allows for extra installs for a corporate site license to be locked
                /// to a specific volume serial number
                /// </summary>
                installation_CorporateNeverLocked = 12,
                /// <summary>
                /// Network counted commercial install
                /// </summary>
                installation_Corporate = 11,
                /// <summary>
                /// Not for resale copy
                /// </summary>
                installation_NFRLab = 10,
                /// <summary>
                /// Locks to any operating system you have.  As a side-effect, Side dongle keys all look like commercial
                /// installs.  The use of this type of CD Key violates the EULA, but we've kept if for the sole purpose
                /// of the programming team being able to get Dongle CD keys into place so that they can do the actual work
                /// of changing the code to support dongles
                /// </summary>
                installation_CommercialIngnoreOS = 9,
                /// <summary>
                /// Temp install
                /// </summary>
                installation_Eval = 8,
                /// <summary>
                /// Beta with lab license
                /// </summary>
                installation_BetaLab = 7,
                /// <summary>
                /// Non functional beta test limited to 200 beta testers
                /// </summary>
                installation_Beta = 6,
                /// <summary>
                /// Pre Beta Lock to lab, good for 10,000 hours
                /// </summary>
                installation_Preview = 5,
                /// <summary>
                /// OpenNURBS Lab install
                /// </summary>
                installation_Lab = 4,
                installation_Educational = 3,
                /// <summary>
                /// Not for resale copy
                /// </summary>
                installation_NFR = 2,
                installation_Commercial = 1,
                installation_Undefined = 0
            };

            /// <summary>
            /// For future use
            /// </summary>
            public enum Language
            {
                language_Count = 14,
                /// <summary>
                /// Language neutral
                /// </summary>
                language_Neutral = 13,
                language_Chinese_Simplified = 12,
                language_Asian = 11,
                language_European = 10,
                language_Czech = 9,
                language_Korean = 8,
                language_Chinese_Traditional = 7,
                language_Japanese = 6,
                language_French = 5,
                language_Italian = 4,
                language_German = 3,
                language_Spanish = 2,
                language_English = 1,
                language_Undefined = 0
            };


            /// <summary>
            /// Returns True if the native key object has been initialized.
            /// Throws a ConstException if there is no native key object.
            /// </summary>
            public bool IsInitialized(
            )
            {
                // Checks m_ptr and not m_cptr, so a wrapper created as const also throws here,
                // even though it holds a readable pointer.
                unsafe
                {
                    Module1.CheckCallingAssembly(System.Reflection.Assembly.GetCallingAssembly());
                        FenbeVo3* pConstThis = m_ptr;
                    if (IntPtr.Zero == (IntPtr)pConstThis) throw new MIROZO.ConstException("MMirozoCdKey3", "IsInitialized");

                    return Module1.MMirozoCdKey3_IsInitialized(pConstThis);
                }
            }

            /// <summary>
            /// m_ptr is the writable pointer and m_cptr the readable one. A const wrapper has only
            /// m_cptr set. m_bDoDelete decides whether Dispose destroys the native key.
            /// </summary>
            internal unsafe FenbeVo3* m_ptr;
            internal unsafe FenbeVo3* m_cptr;
            internal object m_pOwnerObject;
            internal bool m_bDoDelete;
            /// <summary>
            /// Create a copy of this object
            /// </summary>
            public unsafe MMirozoCdKey3(MMirozoCdKey3 src)
            {
             Module1.CheckCallingAssembly(System.Reflection.Assembly.GetCallingAssembly());
                m_bDoDelete = true;

                {
                    // Allocates 672 bytes of native memory and constructs the key in place. If
                    // construction throws, the raw block is freed in the catch, before ownership
                    // passes to m_ptr.
                    FenbeVo3* pNewMember = (FenbeVo3*)Module1.@new((uint)sizeof(FenbeVo3));
                    bool disposeOnBadAllocException = false;
                    try
                    {
                        if (null != pNewMember)
                        {
                            m_ptr = Module1.FenbeVo3_new1(pNewMember);
                            // Set only after construction succeeds. From then on the catch leaves
                            // the memory alone, because m_ptr owns it.
                            disposeOnBadAllocException = true;
                        }
                        else
                            m_ptr = null;
                    }
                    catch
                    {
                        if (!disposeOnBadAllocException)
                            Module1.delete(pNewMember);
                        throw;
                    }
                }

             Module1.CheckCallingAssembly(System.Reflection.Assembly.GetCallingAssembly());
                // A null source, the object itself, or a const-only source with a null m_ptr
                // leaves the new key in its default state.
                if ((null != src) && (this != src))
                {
                    FenbeVo3* pConstThis = (FenbeVo3*)src.m_ptr;
                    if (IntPtr.Zero != (IntPtr)pConstThis)
                    {
                        FenbeVo3* pThis = m_ptr;
                        if (IntPtr.Zero != (IntPtr)pThis)
                        {
                            Module1.FenbeVo3_CopyFrom(pThis, pConstThis);
                        }
                    }
                }
                // Keeps the read pointer equal to the write pointer, so an owned wrapper has both
                // set.
                m_cptr = m_ptr;
            }

            /// <summary>
            /// Construct an instance of FenbeVo3 with a NULL key
            /// </summary>
            public unsafe MMirozoCdKey3()
            {
             Module1.CheckCallingAssembly(System.Reflection.Assembly.GetCallingAssembly());
                m_bDoDelete = true;

                {
                    FenbeVo3* pNewMember = (FenbeVo3*)Module1.@new((uint)sizeof(FenbeVo3));
                    bool disposeOnBadAllocException = false;
                    try
                    {
                        if (null != pNewMember)
                        {
                            m_ptr = Module1.FenbeVo3_new1(pNewMember);
                            disposeOnBadAllocException = true;
                        }
                        else
                            m_ptr = null;
                    }
                    catch
                    {
                        if (!disposeOnBadAllocException)
                            Module1.delete(pNewMember);
                        throw;
                    }
                }

                m_cptr = m_ptr;
            }

            /// <summary>
            /// Creates an empty wrapper for derived classes. Pointers are attached later through
            /// SetNativePointers.
            /// </summary>
            protected unsafe MMirozoCdKey3(System.ValueType s)
            {
                m_ptr = null;
                m_cptr = null;
            }

            /// <summary>
            /// Borrowed read-only view. m_ptr is null, so this wrapper never copies into or
            /// destroys the native key. The owner reference keeps the key's holder from being
            /// collected.
            /// </summary>
            internal unsafe MMirozoCdKey3(FenbeVo3* ptr, object owner)
            {
                m_cptr = ptr;
                m_ptr = null;
                m_bDoDelete = false;
                m_pOwnerObject = owner;
            }

            /// <summary>
            /// With handleDelete true, this wrapper destroys the native key on Dispose or
            /// finalization. Two owning wrappers on one pointer would destroy it twice.
            /// </summary>
            internal unsafe MMirozoCdKey3(FenbeVo3* ptr, bool handleDelete)
            {
                m_bDoDelete = handleDelete;
                m_ptr = ptr;
                m_cptr = ptr;
                m_pOwnerObject = null;
            }

            internal unsafe MMirozoCdKey3(FenbeVo3* ptr, bool handleDelete, object owner)
            {
                m_bDoDelete = handleDelete;
                m_ptr = ptr;
                m_cptr = ptr;
                m_pOwnerObject = owner;
            }

            /// <summary>
            /// After this call, Dispose only clears the pointers, and the native key stays with
            /// whoever now owns it.
            /// </summary>
            internal virtual void ReleaseOwnership()
            {
                m_bDoDelete = false;
            }

            /// <summary>
            /// Sets the pointers without touching m_bDoDelete. The caller must keep the ownership
            /// flag consistent with the new pointer.
            /// </summary>
            internal unsafe void SetPointers(FenbeVo3* cptr, FenbeVo3* ptr)
            {
                m_cptr = cptr;
                m_ptr = ptr;
            }

            protected void SetDoDeleteFlag(bool on)
            {
                m_bDoDelete = on;
            }

            /// <summary>
            /// Works only once, on a wrapper with no pointers yet and for a non-zero ptr. It
            /// returns false otherwise and changes nothing.
            /// </summary>
            protected unsafe bool SetNativePointers(IntPtr ptr, bool bConstOnly)
            {
                if ((null == m_cptr) && (null == m_ptr) && (ptr != IntPtr.Zero))
                {
                    m_cptr = (FenbeVo3*)ptr.ToPointer();
                    if (!bConstOnly)
                        m_ptr = (FenbeVo3*)ptr.ToPointer();
                    return true;
                }
                return false;
            }

            protected void SetOwnerReference(object owner)
            {
                m_pOwnerObject = owner;
            }

            /// <summary>
            /// Gets a raw C++ (CRhinoObject*).
            /// Can be used in methods that otherwise require IntPtr
            /// "pRhinoObject" arguments.
            /// Use is discouraged because it bypasses all memory
            /// management. Don't store this onto the heap or try to
            /// manage it directly.
            /// </summary>
            public unsafe IntPtr InternalPointer
            {
                get {
                    return new IntPtr((void*)m_cptr); }
            }

            /// <summary>
            /// Unlike the activation code, no separate delete follows. The destructor call alone is
            /// expected to release the memory. Pointers are cleared afterwards, so a repeated
            /// Dispose does nothing.
            /// </summary>
            private unsafe void Destroy()
            {
                {
                    FenbeVo3* pThis = m_ptr;
                    if (null != pThis && m_bDoDelete)
                    {
                        Module1.FenbeVo3_InPlaceDestructor(pThis, 1U);
                    }
                }
                m_bDoDelete = false;
                m_ptr = null;
                m_cptr = null;
                System.GC.SuppressFinalize(this);
            }

            /// <summary>
            /// The finalizer path. It does the same as Destroy except for SuppressFinalize, which
            /// has no effect inside a finalizer.
            /// </summary>
            private unsafe void Delete()
            {
                {
                    FenbeVo3* pThis = m_ptr;
                    if (null != pThis && m_bDoDelete)
                    {
                        Module1.FenbeVo3_InPlaceDestructor(pThis, 1U);
                    }
                }
                m_bDoDelete = false;
                m_ptr = null;
                m_cptr = null;
            }

            /// <summary>
            /// Returns null for a zero pointer. A const wrapper ignores doDelete and never destroys
            /// the key.
            /// </summary>
            public static unsafe MMirozoCdKey3 WrapNativePointer(IntPtr ptr, bool isConst, bool doDelete)
            {
                if (ptr == IntPtr.Zero)
                    return null;
                if (isConst)
                    return new MMirozoCdKey3((FenbeVo3*)ptr.ToPointer(), null);
                return new MMirozoCdKey3((FenbeVo3*)ptr.ToPointer(), doDelete, null);
            }

            /// <summary>
            /// Create a copy of this object
            /// </summary>
            public unsafe void CopyFrom(MMirozoCdKey3 src)
            {
             Module1.CheckCallingAssembly(System.Reflection.Assembly.GetCallingAssembly());
                // A no-op when either wrapper lacks a writable pointer, so copying into or from a
                // const wrapper has no effect.
                if ((null != src) && (this != src))
                {
                    FenbeVo3* pConstSrc = (FenbeVo3*)src.m_ptr;
                    if (IntPtr.Zero != (IntPtr)pConstSrc)
                    {
                        FenbeVo3* pThis = m_ptr;
                        if (IntPtr.Zero != (IntPtr)pThis)
                        {
                            Module1.FenbeVo3_CopyFrom(pThis, pConstSrc);
                        }
                    }
                }
            }

            /// <summary>
            /// Create a copy of this object
            /// </summary>
            public MMirozoCdKey3 Clone()
            {
             // The clone always owns a new native key. It is independent of whether this wrapper
             // owns its own key.
             Module1.CheckCallingAssembly(System.Reflection.Assembly.GetCallingAssembly());
                return new MMirozoCdKey3(this);
            }

            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                    Destroy();
                else
                    Delete();
            }

            public void Dispose()
            {
                Dispose(true);
                System.GC.SuppressFinalize(this);
            }

            ~MMirozoCdKey3()
            {
                Dispose(false);
            }
        }
    }
}
