/*
 * Wraps a native instance object that holds reference and prototype groups, to-world and
 * from-world transforms, per-material settings and a color. The base class creates and deletes the
 * native object through the overrides here, and Initialize binds it to a Flamingo document.
 */
using System;
using Rhino.Display;
using Rhino.FileIO;
using Rhino.Geometry;

namespace Flamingo.Render
{

  /// <summary>
  /// Holds the instance definition transformations for texture mapping etc.
  /// </summary>
  public sealed class FlamingoInstance : FlamingoCommonObject
  {
    public FlamingoInstance():base(IntPtr.Zero, IntPtr.Zero, IntPtr.Zero)
    {
    }

    internal override IntPtr NativeNew(IntPtr source)
    {
      return UnsafeNativeMethods.CArInstance_New(source);
    }

    internal override IntPtr NativeNewWithDoc(IntPtr pointerToDoc)
    {
      // Instances cannot be created from a document pointer, and asking for that throws.
      throw new NotSupportedException();
    }

    internal override void NativeDelete(IntPtr pointer)
    {
      UnsafeNativeMethods.CArInstance_Delete(pointer);
    }

    ~FlamingoInstance()
    {
      Dispose();
    }

    public bool Initialize(FlamingoDoc doc, int refGroup, int protoGroup, Transform toWorldTransform, Transform fromWorldTransform)
    {
      // Returns false without calling native code when there is no native object or no document;
      // otherwise a positive native result counts as success.
      if (IntPtr.Zero == NonConstPointer || null == doc)
        return false;

      return (UnsafeNativeMethods.CArInstance_Init(NonConstPointer, doc.NonConstPointer, refGroup, protoGroup, ref toWorldTransform, ref fromWorldTransform) > 0);
    }

    public void SetMaterial(int materialId, bool useFloatingColorDefaultToFalse)
    {
      // The flag crosses to native code as 1 or 0.
      UnsafeNativeMethods.CArInstance_SetMaterial(NonConstPointer, materialId, useFloatingColorDefaultToFalse?1:0);
    }

    public int Material(int materialId)
    {
      return UnsafeNativeMethods.CArInstance_Material(ConstPointer, materialId);
    }

    public Color4f Color
    {
      get
      {
        // Black is the starting value that the native call fills in by reference.
        Color4f rc = Color4f.Black;
        UnsafeNativeMethods.CArInstance_Color(ConstPointer, ref rc);
        return rc;
      }

      set
      {
        UnsafeNativeMethods.CArInstance_SetColor(NonConstPointer, value);
      }
    }
  }
}
