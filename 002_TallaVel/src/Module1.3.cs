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
		// A nonzero byte at offset 16 asks for the native base implementation instead of the
		// managed override; it is cleared after either path, so it applies to one call only.
		if (*((byte*)nativePlant + 16) != 0)
		{
			result = ArPlantRead((CArPlant*)nativePlant, pReader);
		}
		else
		{
			xmlReader = null;
			if (pReader != null)
			{
				// The int at offset 20 holds a GCHandle to the managed wrapper; the cast back to
				// GCHandle expects it to still be allocated.
				IntPtr handlePtr = new IntPtr(*(int*)((byte*)nativePlant + 20));
				GCHandle handle = (GCHandle)handlePtr;
				MArPlant plant = (MArPlant)handle.Target;
				// The wrapper is built with false and the plant as owner, so it wraps the native
				// reader for this call without owning it.
				xmlReader = new MArXmlReader(pReader, false, plant);
			}
			IntPtr handlePtr2 = new IntPtr(*(int*)((byte*)nativePlant + 20));
			GCHandle handle2 = (GCHandle)handlePtr2;
			result = ((MArPlant)handle2.Target).Read(xmlReader);
		}
		*((byte*)nativePlant + 16) = 0;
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
		// Indexing as long scales by 8, so index 488 is byte offset 3904; only its low byte is the
		// flag, and the handle sits right after it at byte 3908.
		if ((byte)(*((long*)nativePlantDef + 488L) & 255L) != 0)
		{
			ArPlantDefCreate((CArPlantDef*)nativePlantDef);
		}
		else
		{
			IntPtr handlePtr = new IntPtr(*(int*)((byte*)nativePlantDef + 3908));
			GCHandle handle = (GCHandle)handlePtr;
			((MArPlantDef)handle.Target).Create();
		}
		*((long*)nativePlantDef + 488L) = *((long*)nativePlantDef + 488L) & -256L;
	}

	internal static unsafe int NativeArPlantGenGenerate(CNativeArPlantGen* nativePlantGen, CArPlant* pPlant, CArPlantDef* pDef)
	{
		int result;
		MArPlantGen plantGen;
		MArPlant plant;
		MArPlantDef plantDef;
		if (*((byte*)nativePlantGen + 16) != 0)
		{
			*((byte*)nativePlantGen + 16) = 0;
			result = ArPlantGenGenerate((CArPlantGen*)nativePlantGen, pPlant, pDef);
		}
		else
		{
			if (pPlant != null)
			{
				IntPtr handlePtr = new IntPtr(*(int*)((byte*)nativePlantGen + 20));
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
				IntPtr handlePtr2 = new IntPtr(*(int*)((byte*)nativePlantGen + 20));
				GCHandle handle2 = (GCHandle)handlePtr2;
				plantGen = (MArPlantGen)handle2.Target;
				plantDef = new MArPlantDef(pDef, false, plantGen);
			}
			else
			{
				plantDef = null;
			}
			IntPtr handlePtr3 = new IntPtr(*(int*)((byte*)nativePlantGen + 20));
			GCHandle handle3 = (GCHandle)handlePtr3;
			result = ((MArPlantGen)handle3.Target).Generate(plant, plantDef);
		}
		*((byte*)nativePlantGen + 16) = 0;
		return result;
	}

	internal static unsafe int NativeArPlantGenBeginPlant(CNativeArPlantGen* nativePlantGen)
	{
		int result;
		if (*((byte*)nativePlantGen + 16) != 0)
		{
			result = ArPlantGenBeginPlant((CArPlantGen*)nativePlantGen);
		}
		else
		{
			IntPtr handlePtr = new IntPtr(*(int*)((byte*)nativePlantGen + 20));
			GCHandle handle = (GCHandle)handlePtr;
			result = ((MArPlantGen)handle.Target).BeginPlant();
		}
		*((byte*)nativePlantGen + 16) = 0;
		return result;
	}

	internal static unsafe int NativeArPlantGenEndPlant(CNativeArPlantGen* nativePlantGen)
	{
		int result;
		if (*((byte*)nativePlantGen + 16) != 0)
		{
			result = ArPlantGenEndPlant((CArPlantGen*)nativePlantGen);
		}
		else
		{
			IntPtr handlePtr = new IntPtr(*(int*)((byte*)nativePlantGen + 20));
			GCHandle handle = (GCHandle)handlePtr;
			result = ((MArPlantGen)handle.Target).EndPlant();
		}
		*((byte*)nativePlantGen + 16) = 0;
		return result;
	}

	internal static unsafe int NativeArPlantGenMesh(CNativeArPlantGen* nativePlantGen, CArPlantMesh* pMesh)
	{
		int result;
		MArPlantGen plantGen;
		MArPlantMesh plantMesh;
		if (*((byte*)nativePlantGen + 16) != 0)
		{
			result = ArPlantGenMesh((CArPlantGen*)nativePlantGen, pMesh);
		}
		else
		{
			if (pMesh != null)
			{
				IntPtr handlePtr = new IntPtr(*(int*)((byte*)nativePlantGen + 20));
				GCHandle handle = (GCHandle)handlePtr;
				plantGen = (MArPlantGen)handle.Target;
				plantMesh = new MArPlantMesh(pMesh, false, plantGen);
			}
			else
			{
				plantMesh = null;
			}
			IntPtr handlePtr2 = new IntPtr(*(int*)((byte*)nativePlantGen + 20));
			GCHandle handle2 = (GCHandle)handlePtr2;
			result = ((MArPlantGen)handle2.Target).Mesh(plantMesh);
		}
		*((byte*)nativePlantGen + 16) = 0;
		return result;
	}

	internal static unsafe int NativeArPlantGenBeginBlock(CNativeArPlantGen* nativePlantGen, int iIndex)
	{
		int result;
		if (*((byte*)nativePlantGen + 16) != 0)
		{
			result = ArPlantGenBeginBlock((CArPlantGen*)nativePlantGen, iIndex);
		}
		else
		{
			IntPtr handlePtr = new IntPtr(*(int*)((byte*)nativePlantGen + 20));
			GCHandle handle = (GCHandle)handlePtr;
			result = ((MArPlantGen)handle.Target).BeginBlock(iIndex);
		}
		*((byte*)nativePlantGen + 16) = 0;
		return result;
	}

	internal static unsafe int NativeArPlantGenEndBlock(CNativeArPlantGen* nativePlantGen)
	{
		int result;
		if (*((byte*)nativePlantGen + 16) != 0)
		{
			result = ArPlantGenEndBlock((CArPlantGen*)nativePlantGen);
		}
		else
		{
			IntPtr handlePtr = new IntPtr(*(int*)((byte*)nativePlantGen + 20));
			GCHandle handle = (GCHandle)handlePtr;
			result = ((MArPlantGen)handle.Target).EndBlock();
		}
		*((byte*)nativePlantGen + 16) = 0;
		return result;
	}

	internal static unsafe int NativeArPlantGenInstance(CNativeArPlantGen* nativePlantGen, int iIndex, NativeMath.Matrix4x4f* matrix)
	{
		int result;
		if (*((byte*)nativePlantGen + 16) != 0)
		{
			result = ArPlantGenInstance((CArPlantGen*)nativePlantGen, iIndex, matrix);
		}
		else
		{
			// The native matrix is copied into a managed value before dispatch, so the override
			// never holds the native pointer.
			ArNxt4x4fMatrix managedMatrix = new ArNxt4x4fMatrix(matrix);
			IntPtr handlePtr = new IntPtr(*(int*)((byte*)nativePlantGen + 20));
			GCHandle handle = (GCHandle)handlePtr;
			result = ((MArPlantGen)handle.Target).Instance(iIndex, managedMatrix);
		}
		*((byte*)nativePlantGen + 16) = 0;
		return result;
	}

	internal static unsafe int NativeArPlantGenGetObjectCount(CNativeArPlantGen* nativePlantGen)
	{
		int result;
		if (*((byte*)nativePlantGen + 16) != 0)
		{
			result = ArPlantGenGetObjectCount((CArPlantGen*)nativePlantGen);
		}
		else
		{
			IntPtr handlePtr = new IntPtr(*(int*)((byte*)nativePlantGen + 20));
			GCHandle handle = (GCHandle)handlePtr;
			result = ((MArPlantGen)handle.Target).ObjectCount;
		}
		*((byte*)nativePlantGen + 16) = 0;
		return result;
	}

	internal static unsafe int NativeConvertMaterialLibNotify(CNativeConvertMaterialLibNotify* nativeNotify, int iAction, int iCompleted, int iTotal)
	{
		int result;
		// Here the flag sits at offset 4 and the handle at 8. A set flag is consumed and the call
		// reports 1 without reaching the managed notifier.
		if (*((byte*)nativeNotify + 4) != 0)
		{
			*((byte*)nativeNotify + 4) = 0;
			result = 1;
		}
		else
		{
			IntPtr handlePtr = new IntPtr(*(int*)((byte*)nativeNotify + 8));
			GCHandle handle = (GCHandle)handlePtr;
			result = ((MConvertMaterialLibNotify)handle.Target).Notify(iAction, iCompleted, iTotal);
		}
		return result;
	}

	internal static unsafe CArImageLoader* NativeArToolkitCreateLoader(CNativeArToolkit* nativeToolkit, char* pFullPath)
	{
		CArImageLoader* loader;
		// Index 199 as long is byte offset 1592; the low byte is the flag, and the toolkit handle
		// lies at byte 1596.
		if ((byte)(*((long*)nativeToolkit + 199) & 255L) != 0)
		{
			loader = ArToolkitCreateLoader((CArToolkit*)nativeToolkit, pFullPath);
		}
		else
		{
			loader = ArToolkitCreateLoader((CArToolkit*)nativeToolkit, pFullPath);
			new string(pFullPath);
		}
		*((long*)nativeToolkit + 199) = *((long*)nativeToolkit + 199) & -256L;
		return loader;
	}

	internal static unsafe void NativeArToolkitSetArchiving(CNativeArToolkit* nativeToolkit, int bArchive)
	{
		if ((byte)(*((long*)nativeToolkit + 199) & 255L) != 0)
		{
			ArToolkitSetArchiving((CArToolkit*)nativeToolkit, bArchive);
		}
		else
		{
			// Any positive value counts as true; zero and negative values both turn archiving off.
			byte archive = (byte)((bArchive > 0) ? 1 : 0);
			IntPtr handlePtr = new IntPtr(*(int*)((byte*)nativeToolkit + 1596));
			GCHandle handle = (GCHandle)handlePtr;
			((MArToolkit)handle.Target).Archiving = archive != 0;
		}
		*((long*)nativeToolkit + 199) = *((long*)nativeToolkit + 199) & -256L;
	}

	internal static unsafe void NativeArToolkitUnregisterLoader(CNativeArToolkit* nativeToolkit, CArImageLoader* pLoader)
	{
		if ((byte)(*((long*)nativeToolkit + 199) & 255L) != 0)
		{
			ArToolkitUnregisterLoader((CArToolkit*)nativeToolkit, pLoader);
		}
		else if (pLoader != null)
		{
			ArToolkitUnregisterLoader((CArToolkit*)nativeToolkit, pLoader);
		}
		*((long*)nativeToolkit + 199) = *((long*)nativeToolkit + 199) & -256L;
	}

	internal static unsafe int NativeArToolkitConvertMaterialLibrary(CNativeArToolkit* nativeToolkit, CArImageMap* pImage, char* pLinkName, char* pTempFile, char* pResult)
	{
		// This always runs the native conversion, but it still clears the flag so the next toolkit
		// call starts unflagged.
		int result = ArToolkitConvertMaterialLibrary((CArToolkit*)nativeToolkit, pImage, pLinkName, pTempFile, pResult);
		*((long*)nativeToolkit + 199) = *((long*)nativeToolkit + 199) & -256L;
		return result;
	}

	internal static unsafe void NativeArViewWriteLogFile(CNativeArView* nativeView, char* message, [MarshalAs(UnmanagedType.U1)] bool prependTab)
	{
		// The view's own handle is at offset 1616; offset 1612 holds the handle of its raytrace
		// notifier.
		IntPtr handlePtr = new IntPtr(*(int*)((byte*)nativeView + 1616));
		GCHandle handle = (GCHandle)handlePtr;
		((MArView)handle.Target).WriteLogFile(new string(message), prependTab);
	}

	internal static unsafe void NativeArViewWriteLogFile(CNativeArView* nativeView, char* message, int result)
	{
		IntPtr handlePtr = new IntPtr(*(int*)((byte*)nativeView + 1616));
		GCHandle handle = (GCHandle)handlePtr;
		((MArView)handle.Target).WriteLogFile(new string(message), result);
	}

	internal static unsafe void NativeArViewWriteLogFile(CNativeArView* nativeView, CArRaytraceNotify* pNotify, int result)
	{
		// With a null notifier nothing is logged at all.
		if (pNotify != null)
		{
			IntPtr handlePtr = new IntPtr(*(int*)((byte*)nativeView + 1612));
			GCHandle handle = (GCHandle)handlePtr;
			MArRaytraceNotify raytraceNotify = (MArRaytraceNotify)handle.Target;
			IntPtr handlePtr2 = new IntPtr(*(int*)((byte*)nativeView + 1616));
			GCHandle handle2 = (GCHandle)handlePtr2;
			((MArView)handle2.Target).WriteLogFile(raytraceNotify, result);
		}
	}

	internal static unsafe uint NativeArViewGetElapsed(CNativeArView* nativeView)
	{
		// The view keeps its flag at offset 1608 and follows the same one-shot rule as the plant
		// callbacks.
		if (*((byte*)nativeView + 1608) != 0)
		{
			ArViewGetElapsed((CArView*)nativeView);
		}
		else
		{
			IntPtr handlePtr = new IntPtr(*(int*)((byte*)nativeView + 1616));
			GCHandle handle = (GCHandle)handlePtr;
			_ = ((MArView)handle.Target).Elapsed;
		}
		*((byte*)nativeView + 1608) = 0;
		// The caller always receives 1, whichever path was taken.
		return 1u;
	}

	internal static unsafe int NativeArViewGetPass(CNativeArView* nativeView)
	{
		if (*((byte*)nativeView + 1608) != 0)
		{
			ArViewGetPass((CArView*)nativeView);
		}
		else
		{
			IntPtr handlePtr = new IntPtr(*(int*)((byte*)nativeView + 1616));
			GCHandle handle = (GCHandle)handlePtr;
			_ = ((MArView)handle.Target).Pass;
		}
		*((byte*)nativeView + 1608) = 0;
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
