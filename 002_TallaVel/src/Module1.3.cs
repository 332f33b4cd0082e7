using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using TallaVel;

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
				// The wrapper is built with false and the plant as owner, so it wraps the native
				// reader for this call without owning it.
				xmlReader = new MArXmlReader(pReader, false, plant);
			}
			IntPtr handlePtr2 = nativePlant->m_hOwner;
			GCHandle handle2 = (GCHandle)handlePtr2;
			result = ((MArPlant)handle2.Target).Read(xmlReader);
		}
		nativePlant->m_bCallNative = 0;
		return result;
	}

	internal static unsafe int LegacyWireframeLineOut(void* pData, float* ptStart, float* ptEnd)
	{
		int result;
		// With no data pointer or no registered delegate the line is skipped and 1 is returned.
		if (pData != null && CLegacyWireframeLineOutHelper.m_lineOut != null)
		{
			ArNxt3fPoint start = default(ArNxt3fPoint);
			ArNxt3fPoint end = default(ArNxt3fPoint);
			// Both endpoints are copied into managed points before the delegate runs, so it never
			// touches the native floats.
			start.Set(ptStart);
			end.Set(ptEnd);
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

	internal static unsafe int NativeArPlantGenGenerate(CNativeArPlantGen* nativePlantGen, CArPlant* pPlant, CArPlantDef* pDef)
	{
		int result;
		MArPlantGen plantGen;
		MArPlant plant;
		MArPlantDef plantDef;
		if (nativePlantGen->m_bCallNative != 0)
		{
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
			// The native matrix is copied into a managed value before dispatch, so the override
			// never holds the native pointer.
			ArNxt4x4fMatrix managedMatrix = new ArNxt4x4fMatrix(matrix);
			IntPtr handlePtr = nativePlantGen->m_hOwner;
			GCHandle handle = (GCHandle)handlePtr;
			result = ((MArPlantGen)handle.Target).Instance(iIndex, managedMatrix);
		}
		nativePlantGen->m_bCallNative = 0;
		return result;
	}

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

	internal static unsafe void NativeArToolkitSetArchiving(CNativeArToolkit* nativeToolkit, int bArchive)
	{
		if (nativeToolkit->m_bCallNative != 0)
		{
			ArToolkitSetArchiving((CArToolkit*)nativeToolkit, bArchive);
		}
		else
		{
			// Any positive value counts as true; zero and negative values both turn archiving off.
			byte archive = (byte)((bArchive > 0) ? 1 : 0);
			IntPtr handlePtr = nativeToolkit->m_hOwner;
			GCHandle handle = (GCHandle)handlePtr;
			((MArToolkit)handle.Target).Archiving = archive != 0;
		}
		nativeToolkit->m_bCallNative = 0;
	}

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
		// This always runs the native conversion, but it still clears the flag so the next toolkit
		// call starts unflagged.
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

	internal static unsafe void NativeArViewWriteLogFile(CNativeArView* nativeView, char* message, int result)
	{
		IntPtr handlePtr = nativeView->m_hOwner;
		GCHandle handle = (GCHandle)handlePtr;
		((MArView)handle.Target).WriteLogFile(new string(message), result);
	}

	internal static unsafe void NativeArViewWriteLogFile(CNativeArView* nativeView, CArRaytraceNotify* pNotify, int result)
	{
		// With a null notifier nothing is logged at all.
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
		// The caller always receives 1, whichever path was taken.
		return 1u;
	}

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
		// As with the elapsed time, the caller always receives 1.
		return 1;
	}

	internal static void CheckCallingAssembly(Assembly calling_asm)
	{
		int index = 0;
		byte[] callingKey = calling_asm.GetName().GetPublicKey();
		byte[] executingKey = Assembly.GetExecutingAssembly().GetName().GetPublicKey();
		int executingLength = executingKey.Length;
		int callingLength = callingKey.Length;
		// A caller passes only with a public key of the same nonzero length whose bytes all match
		// this assembly's key; an unsigned caller, which has an empty key, is refused even when
		// this assembly is also unsigned.
		if (callingLength == executingLength && 0 != executingLength)
		{
			while (true)
			{
				if (index < callingLength)
				{
					if (callingKey[index] != executingKey[index])
					{
						break;
					}
					index++;
					continue;
				}
				// Reached only after every byte matched, so this return is the single way out
				// without a SecurityException.
				return;
			}
			throw new SecurityException();
		}
		throw new SecurityException();
	}
}
