/*
 * Helpers for the native module's lifecycle: GCHandle slots that hold the current load-failure
 * message, domain startup and unload guarded by interlocked counters, a reference-counted lock
 * object with exit-list allocation, and a check that a caller shares this assembly's public key.
 * InitializeOrFail stores a message in a slot, counts the domain and runs the core initialization.
 * On failure it undoes the count and throws using the last stored message. OnDomainUnload performs
 * the matching release at most once.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using TallaVel;
using ATL;
using CrtImplementationDetails;
using Microsoft.VisualC;

internal partial class Module1
{
	/// <summary>
	/// Reads the slot's first 8 bytes as a GCHandle value and casts its target to MArView; a target
	/// of another type throws InvalidCastException.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe MArView GetManagedViewFromHandle(NativeHandleSlot* slot)
	{
		IntPtr value = new IntPtr(*(long*)slot);
		GCHandle gCHandle = (GCHandle)value;
		return (MArView)gCHandle.Target;
	}

	/// <summary>
	/// Delegates to SetDateTimeCore and returns the same pointer so the call can be chained.
	/// </summary>
	internal static unsafe COleDateTime* SetDateTimeParts(COleDateTime* dateTime, int nYear, int nMonth, int nDay, int nHour, int nMin, int nSec)
	{
		SetDateTimeCore(dateTime, nYear, nMonth, nDay, nHour, nMin, nSec);
		return dateTime;
	}

	/// <summary>
	/// Treats the COleDateTime's storage as a double that ConvertSystemTimeToDate writes into; its
	/// int result is passed through unchanged.
	/// </summary>
	internal static unsafe int ConvertFromSystemTime(COleDateTime* dateTime, _SYSTEMTIME* systimeSrc)
	{
		return ConvertSystemTimeToDate(systimeSrc, (double*)dateTime);
	}

	/// <summary>
	/// Reads the same 8 bytes as a double that ConvertFromSystemTime writes.
	/// </summary>
	internal static unsafe double GetDateValue(COleDateTime* dateTime)
	{
		return *(double*)dateTime;
	}

	/// <summary>
	/// Compares the caller's public key with this assembly's key byte by byte and throws
	/// SecurityException on any length mismatch or differing byte.
	/// </summary>
	internal static void CheckCallingAssembly(System.Reflection.Assembly calling_asm)
	{
		byte[] public_key = System.Reflection.Assembly.GetExecutingAssembly().GetName().GetPublicKey();
		byte[] other_public_key = calling_asm.GetName().GetPublicKey();

		// Rejecting an empty key here matters because two empty keys would otherwise pass the loop
		// with zero iterations.
		if (other_public_key.Length != public_key.Length || public_key.Length == 0)
			throw new SecurityException();

		for (int i = 0; i < other_public_key.Length; i++)
			if (other_public_key[i] != public_key[i])
				throw new SecurityException();
	}

	/// <summary>
	/// Passes reason 1 to RawDllMain and returns the state pointer untouched; both detach variants
	/// pass reason 0 and ignore their argument.
	/// </summary>
	internal static unsafe PostRawDllMain* RunProcessAttach(PostRawDllMain* state)
	{
		RawDllMain(null, 1u, null);
		return state;
	}

	internal static unsafe void RunProcessDetach(PostRawDllMain* state)
	{
		RawDllMain(null, 0u, null);
	}

	internal static unsafe void RunProcessDetachDefault()
	{
		RawDllMain(null, 0u, null);
	}

	/// <summary>
	/// uint.MaxValue in __native_dllmain_reason means no reason is recorded; the next two methods
	/// test for 1 and 0 exactly.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasDllMainReason()
	{
		return (byte)((__native_dllmain_reason != uint.MaxValue) ? 1 : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllMainProcessAttach()
	{
		return (byte)((__native_dllmain_reason == 1) ? 1 : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllMainProcessDetach()
	{
		return (byte)((__native_dllmain_reason == 0) ? 1 : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasVcclritReason()
	{
		return (byte)((__native_vcclrit_reason != uint.MaxValue) ? 1 : 0) != 0;
	}

	/// <summary>
	/// True when no DllMain reason is recorded, when a vcclrit reason is set, or when the reason is
	/// neither 1 nor 0. For example, reason 1 with vcclrit at uint.MaxValue gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ShouldSkipNativeShutdown()
	{
		if (__native_dllmain_reason == uint.MaxValue || __native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}
		return __native_dllmain_reason != 1 && __native_dllmain_reason != 0;
	}

	/// <summary>
	/// Always throws, carrying both the exception that failed the load and the one raised during
	/// cleanup.
	/// </summary>
	internal static void ThrowNestedException(Exception innerException, Exception nestedException)
	{
		throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadError(string errorMessage)
	{
		throw new ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadError(string errorMessage, Exception innerException)
	{
		throw new ModuleLoadException(errorMessage, innerException);
	}

	internal static void RegisterUnloadHandler(EventHandler handler)
	{
		ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// Ignores the cookie and always returns 0.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe int KeepCookieAlive(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// Startup is needed if per-process state exists but is uninitialized, or if native state
	/// exists, is uninitialized and its startup state is still __uninitialized.
	/// </summary>
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeStartupNeeded()
	{
		if ((HasPerProcessState() && !PerProcessInitialized) || (HasNativeState() && !NativeInitialized && __native_startup_state == __enative_startup_state.__uninitialized))
		{
			return true;
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInitialized()
	{
		return DomainInitialized;
	}

	/// <summary>
	/// Each of these Reset methods returns one field to 0, false or Progress.State.Uninitialized.
	/// </summary>
	internal static void ResetUnloadEventsRegistered()
	{
		UnloadEventsRegistered = 0;
	}

	internal static void ResetExitCallbackGate()
	{
		ExitCallbackGate = 0;
	}

	internal static void ResetStartupFlag()
	{
		IsStartupComplete = false;
	}

	internal static void ResetUnloadProgress()
	{
		UnloadProgress = Progress.State.Uninitialized;
	}

	internal static void ResetShutdownProgress()
	{
		ShutdownProgress = Progress.State.Uninitialized;
	}

	internal static void ResetInitProgress()
	{
		InitProgress = Progress.State.Uninitialized;
	}

	internal static void ResetRegistrationProgress()
	{
		RegistrationProgress = Progress.State.Uninitialized;
	}

	/// <summary>
	/// Storing the message before entering the domain means a GetFailureMessage on this slot after
	/// a throw names this step.
	/// </summary>
	[SecurityCritical]
	internal static unsafe void InitializeDefaultAppDomain(LanguageSupport* support)
	{
		SetFailureMessage((NativeFailureSlot*)(void*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		EnterDefaultDomain();
	}

	/// <summary>
	/// Same pattern as InitializeDefaultAppDomain, registering OnDomainUnload as the unload
	/// handler.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void RegisterUnloadEvents(LanguageSupport* support)
	{
		SetFailureMessage((NativeFailureSlot*)(void*)support, "The C++ module failed to load during registration for the unload events.\n");
		RegisterUnloadHandler(OnDomainUnload);
	}

	[SecurityCritical]
	internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Always clears PerProcessInitialized and NativeInitialized; _cexit and the native
	/// startup-state reset run only when native startup came from the constructor. Returns 0.
	/// </summary>
	[SecurityCritical]
	internal static unsafe int RunExitCallbacks(void* cookie)
	{
		_exit_callback();
		PerProcessInitialized = false;
		if (NativeStartedFromConstructor)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			NativeStartedFromConstructor = false;
		}
		NativeInitialized = false;
		return 0;
	}

	/// <summary>
	/// Acts only if unload events are registered and this call is the first to flip
	/// ExitCallbackGate from 0 to 1. The app exit callback always runs, but only the caller whose
	/// decrement brings ActiveDomainCount to 0 uninitializes the default domain.
	/// </summary>
	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	internal static void OnDomainUnload(object source, EventArgs arguments)
	{
		if (UnloadEventsRegistered != 0 && Interlocked.Exchange(ref ExitCallbackGate, 1) == 0)
		{
			// The decrement result is captured before the callback; for example, a count of 1
			// dropping to 0 marks this as the last domain.
			bool flag = Interlocked.Decrement(ref ActiveDomainCount) == 0;
			RunAppExitCallback();
			if (flag)
			{
				UninitializeDefaultDomain();
			}
		}
	}

	/// <summary>
	/// Undoes the increment from InitializeOrFail after a failed load; any exception during that
	/// cleanup is rethrown through ThrowNestedException with both exceptions.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void ReleaseAndHandleFailure(LanguageSupport* support, Exception innerException)
	{
		try
		{
			bool flag = Interlocked.Decrement(ref ActiveDomainCount) == 0;
			RunAppExitCallback();
			if (flag)
			{
				UninitializeDefaultDomain();
			}
		}
		catch (Exception nestedException)
		{
			ThrowNestedException(innerException, nestedException);
		}
	}

	[SecurityCritical]
	internal static unsafe LanguageSupport* CreateHandleSlot(LanguageSupport* support)
	{
		AllocateHandle((NativeFailureSlot*)(void*)support);
		return support;
	}

	[SecurityCritical]
	internal static unsafe void FreeHandleSlot(LanguageSupport* support)
	{
		FreeHandle((NativeFailureSlot*)(void*)support);
	}

	/// <summary>
	/// The increment and flag = true sit in the finally of an empty constrained try, so an
	/// asynchronous abort cannot separate them. The catch then releases the count only if it was
	/// actually taken.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void InitializeOrFail(LanguageSupport* support)
	{
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetFailureMessage((NativeFailureSlot*)(void*)support, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref ActiveDomainCount);
				flag = true;
			}
			InitializeCore(support);
		}
		catch (Exception innerException)
		{
			if (flag)
			{
				ReleaseAndHandleFailure(support, innerException);
			}
			// The slot is read at throw time, so whichever message was stored last becomes the
			// ModuleLoadException text.
			ThrowModuleLoadError(GetFailureMessage((NativeFailureSlot*)(void*)support), innerException);
		}
	}

	/// <summary>
	/// Allocates a GCHandle with a null target and writes its value into the slot's first 8 bytes.
	/// SetFailureMessage and GetFailureMessage read it back, and FreeHandle releases it and zeroes
	/// the slot.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe NativeFailureSlot* AllocateHandle(NativeFailureSlot* slot)
	{
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(long*)slot = (long)value.ToPointer();
		return slot;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeHandle(NativeFailureSlot* slot)
	{
		IntPtr value = new IntPtr(*(long*)slot);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Free();
		*(long*)slot = 0L;
	}

	/// <summary>
	/// Replaces the handle's target; AllocateHandle must have run on this slot first.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe NativeFailureSlot* SetFailureMessage(NativeFailureSlot* slot, string message)
	{
		IntPtr value = new IntPtr(*(long*)slot);
		GCHandle gCHandle = (GCHandle)value;
		gCHandle.Target = message;
		return slot;
	}

	[SecuritySafeCritical]
	internal static unsafe string GetFailureMessage(NativeFailureSlot* slot)
	{
		IntPtr value = new IntPtr(*(long*)slot);
		GCHandle gCHandle = (GCHandle)value;
		return (string)gCHandle.Target;
	}

	/// <summary>
	/// Returns the GCHandle built from AtexitHandleToken, boxed, or null when the token is null.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe ValueType GetTlsValue()
	{
		if (AtexitHandleToken != null)
		{
			IntPtr value = new IntPtr(AtexitHandleToken);
			return GCHandle.FromIntPtr(value);
		}
		return null;
	}

	/// <summary>
	/// Clears AtexitHandleToken and stores the object through SetLockObject; HasTlsValue later
	/// tests GetLockObject for null.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void SetTlsValue(object value)
	{
		AtexitHandleToken = null;
		SetLockObject(value);
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasTlsValue()
	{
		return (byte)((GetLockObject() != null) ? 1 : 0) != 0;
	}

	/// <summary>
	/// Reference-counts the lock object: the first call creates it and resets AtexitDepth to 0, and
	/// every call then adds one. ReleaseTlsSlot releases the object when the depth returns to 0, so
	/// two Ensure calls and two Release calls release it once.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void EnsureTlsSlot()
	{
		if (!HasTlsValue())
		{
			SetTlsValue(new object());
			AtexitDepth = 0;
		}
		AtexitDepth++;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ReleaseTlsSlot()
	{
		AtexitDepth--;
		if (AtexitDepth == 0)
		{
			ReleaseLockObject();
		}
	}

	/// <summary>
	/// EnterLock and ExitLock need the lock object to exist; TryEnterLock and TryExitLock check for
	/// it first and return false when it is missing.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void EnterLock()
	{
		Monitor.Enter(GetLockObject());
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ExitLock()
	{
		Monitor.Exit(GetLockObject());
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterLock()
	{
		bool result = false;
		if (HasTlsValue())
		{
			EnterLock();
			result = true;
		}
		return result;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitLock()
	{
		bool result = false;
		if (HasTlsValue())
		{
			ExitLock();
			result = true;
		}
		return result;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EnsureTlsAndCheck()
	{
		EnsureTlsSlot();
		return HasTlsValue();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ReleaseTlsCount()
	{
		ReleaseTlsSlot();
	}

	/// <summary>
	/// Allocates 256 bytes of unmanaged memory and stores the encoded pointer as both begin and
	/// end, marking an empty list. The size is set to 32 entries of 8 bytes. Returns 1, or 0 if no
	/// lock object exists after EnsureTlsAndCheck.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe int _initatexit_m()
	{
		bool flag = true;
		int result = 0;
		if (EnsureTlsAndCheck() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(256);
			ExitListBegin = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			ExitListEnd = ExitListBegin;
			ExitListSize = 32uL;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Same allocation for the app-domain exit list, but it returns 1 even when no lock object
	/// exists.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe int _initatexit_app_domain()
	{
		if (EnsureTlsAndCheck() == true)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(256);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32uL;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Uses the pointer's value as a metadata token, resolves that method in this module and
	/// returns its native entry point.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		IntPtr functionPointer = GetThisModuleHandle().ResolveMethodHandle((int)(nint)methodToken).GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
