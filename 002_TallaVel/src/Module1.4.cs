using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// Returns the stored handle boxed, or null when no handle has been stored yet, so callers must
    /// test for null before unboxing.
    /// </summary>
    [DebuggerStepThrough]
    public unsafe static System.ValueType GCHandleSnapshot()
    {
        if (Module1.cbg != null)
        {
            IntPtr value = new IntPtr(Module1.cbg);
            return GCHandle.FromIntPtr(value);
        }
        return null;
    }

    [DebuggerStepThrough]
    public unsafe static void GCHandleMake(object value)
    {
        // The slot is cleared before the new object is kept alive, so any earlier handle is
        // dropped rather than reused.
        Module1.cbg = null;
        Module1.GCHandleKeepAlive(value);
    }

    [DebuggerStepThrough]
    public static bool get_ObjectExists()
    {
        return Module1.GetLockObject() != null;
    }

    [DebuggerStepThrough]
    public unsafe static void CreateInternalLockObject()
    {
        // Reference-counted: only the first caller creates the lock object. The counter is reset
        // to 0 here, so after the increment below it is 1.
        if (!Module1.get_ObjectExists())
        {
            object value = new object();
            Module1.cbg = null;
            Module1.GCHandleKeepAlive(value);
            Module1.cbh = 0;
        }
        Module1.cbh = Module1.cbh + 1;
    }

    [DebuggerStepThrough]
    public static void ReleaseInternalLockObject()
    {
        // Every Create call needs exactly one Release. When the count reaches 0 the handle is
        // destroyed and get_ObjectExists turns false.
        Module1.cbh = Module1.cbh - 1;
        if (Module1.cbh == 0)
        {
            Module1.GCHandleDestroy();
        }
    }

    [DebuggerStepThrough]
    public static void LockStart()
    {
        Monitor.Enter(Module1.GetLockObject());
    }

    [DebuggerStepThrough]
    public static void LockEnd()
    {
        Monitor.Exit(Module1.GetLockObject());
    }

    /// <summary>
    /// Returns false instead of throwing when no lock object exists. A caller should only call
    /// TryLockEnd when this returned true.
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

    [DebuggerStepThrough]
    public static bool TryCreateInternalLockObject()
    {
        Module1.CreateInternalLockObject();
        return Module1.get_ObjectExists();
    }

    [DebuggerStepThrough]
    public static void ReleaseInternalLockObjectCounter()
    {
        Module1.cbh = Module1.cbh - 1;
        if (Module1.cbh == 0)
        {
            Module1.GCHandleDestroy();
        }
    }

    /// <summary>
    /// Returns 0 and allocates nothing when the lock object cannot be made.
    /// </summary>
    [DebuggerStepThrough]
    public unsafe static int _initatexit_m()
    {
        int result = 0;
        if (Module1.TryCreateInternalLockObject() == true)
        {
            // One pointer for each of 32 entries. Begin equal to end marks the exit list as empty.
            IntPtr intPtr = Marshal.AllocHGlobal(32 * IntPtr.Size);
            void *onexitbegin_m_optr = Module1._encode_pointer(intPtr.ToPointer());
            Module1.__onexitbegin_m_optr = (delegate*<void>*)onexitbegin_m_optr;
            Module1.__onexitend_m_optr = Module1.__onexitbegin_m_optr;
            Module1.__exit_list_size_m = 32u;
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Unlike _initatexit_m, this always returns 1, even when the lock object could not be created
    /// and the list was left unset.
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

    [DebuggerStepThrough]
    public static System.ModuleHandle GetThisModuleHandle()
    {
        return typeof(k.ThisModule).Module.ModuleHandle;
    }

    [DebuggerStepThrough]
    public static unsafe delegate*<void*> ResolveMethod(delegate*<void*> methodToken)
    {
        // The pointer value is read as a metadata token of this module, not as an address.
        RuntimeMethodHandle runtimeMethodHandle = Module1.GetThisModuleHandle().ResolveMethodHandle((int)(void*)methodToken);
        IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }
}
