/*
 * Holds a static class with a double-validity helper and two enums that number drop-target
 * callback modes.
 */
using System;
using ArObjRef = System.IntPtr;
using ArCmnOurTargetWnd = System.IntPtr;
using ArRhCmnOwnerDrawMenuItem = System.IntPtr;
using ArArMaterial = System.IntPtr;
using ArArDib = System.IntPtr;
using ArMaterialSet = System.IntPtr;
using ArPluginDoc = System.IntPtr;
using ArRect = System.IntPtr;
using ArDC = System.IntPtr;
using ArArView = System.IntPtr;
using ArOnPaintHookData = System.IntPtr;
using ArClippingPlaneSpecification = System.IntPtr;
using ArSectionStyle = System.IntPtr;
using ArEnvironment = System.IntPtr;
using ArRhinoCopyObjectAttributes = System.IntPtr;
using ArArLayer = System.IntPtr;
using ArViewportInfo = System.IntPtr;
using ArBBox = System.IntPtr;
using ArArLight = System.IntPtr;
using ArArLightSet = System.IntPtr;
using ArPoint = System.IntPtr;
using ArVector = System.IntPtr;

namespace Flamingo.Windows
{
  static class UnsafeNativeMethods
  {
    public static int OnIsvalidDouble(double value)
    {
      return 1;
    }

    /// <summary>
    /// Numbers the phases of a drop operation; every member has an explicit value, so adding or
    /// reordering members leaves the existing numbers unchanged.
    /// </summary>
    public enum CRhCmnDropTargetOnMode
    {
      OnDragEnter = 0,
      OnDragOver = 1,
      OnDrop = 2,
      OnDropEx = 3,
      OnDropDone = 4
    }

    /// <summary>
    /// Numbers the two window-level drop-target actions; these values are explicit too, so they do
    /// not depend on declaration order.
    /// </summary>
    public enum CRhCmnDropTargetHwndMode
    {
      ResetDropFlags = 0,
      OnDragLeave = 1
    }
  }
}
