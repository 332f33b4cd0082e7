/*
 * Declares the P/Invoke entry points into the native Flamingo.Nxt.Rhino_c.dll, all using the cdecl
 * calling convention. Most of them drive a native drop target. CRhCmnDropTarget_New returns a uint
 * that every other drop-target call takes as its first argument, and Delete takes it back. One
 * call registers managed delegates that the native side calls during drag and drop. The remaining
 * entries cover a profile folder lookup, a preview window check, a shield button, plug-in loading,
 * a registry path, a double check and an OLE data object pointer.
 */
using System.Runtime.InteropServices;
using System.Security;

/// <summary>
/// SuppressUnmanagedCodeSecurity skips the runtime's security stack walk on each native call made
/// through this class.
/// </summary>
[SuppressUnmanagedCodeSecurity]
internal class UnsafeNativeMethods
{
  /// <summary>
  /// The private constructor keeps this static-only class from being instantiated.
  /// </summary>
  private UnsafeNativeMethods()
  {
  }

  #region RhinoDropTarget_c.cpp EntryPoints

  /// <summary>
  /// Each declaration spells out the library name instead of using Import.lib, so renaming the
  /// library means editing every attribute here as well as that constant.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern uint CRhCmnDropTarget_New();

  /// <summary>
  /// Takes the id that CRhCmnDropTarget_New returned.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern void CRhCmnDropTarget_Delete(uint id);

  /// <summary>
  /// The target object is identified by document serial number and Guid rather than by a native
  /// pointer. The view and the OLE data object are passed as raw IntPtr values.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_OnDropOnObject(uint id, uint documentSerialNumber, System.Guid objectId, System.IntPtr pRhinoView, System.IntPtr pDataObject, int dropEffect, int x, int y);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_OnDropOnLayerListCtrl(uint id, System.IntPtr pLayerListCtrl, int nLayerIndex, System.IntPtr pDataObject, int dropEffect, int x, int y);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_OnDropOnRhinoView(uint id, System.IntPtr pRhinoView, System.IntPtr pDataObject, int dropEffect, int x, int y);

  /// <summary>
  /// dwKeyState carries the mouse-button and modifier-key state of the drag, and x and y give the
  /// cursor position.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_OnDragEnter(uint id, System.IntPtr pWnd, System.IntPtr pDataObject, int dwKeyState, int x, int y);

  /// <summary>
  /// These values name the five drag-and-drop stages that have their own entry points. The numbers
  /// are fixed explicitly, so they hold even if members are reordered.
  /// </summary>
  internal enum CRhCmnDropTargetOnMode
  {
    OnDragEnter = 0,
    OnDragOver = 1,
    OnDrop = 2,
    OnDropEx = 3,
    OnDropDone = 4
  };

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_OnDragOver(uint id, System.IntPtr pWnd, System.IntPtr pDataObject, int dwKeyState, int x, int y);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_OnDrop(uint id, System.IntPtr pWnd, System.IntPtr pDataObject, int dropEffect, int x, int y);

  /// <summary>
  /// OnDropEx takes dropDefault and dropList in place of the single dropEffect that OnDrop uses.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_OnDropEx(uint id, System.IntPtr pWnd, System.IntPtr pDataObject, int dropDefault, int dropList, int x, int y);

  /// <summary>
  /// Returns nothing, unlike the other drop stages, which return an int.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern void CRhCmnDropTarget_OnDropDone(uint id, System.IntPtr pWnd, System.IntPtr pDataObject, int dropEffect, int x, int y);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern void CRhCmnDropTarget_OnDragLeave(uint id, System.IntPtr pWnd);

  /// <summary>
  /// Pairs the two calls that need only an id or a window handle: ResetDropFlags is 0 and
  /// OnDragLeave is 1.
  /// </summary>
  internal enum CRhCmnDropTargetHwndMode
  {
    ResetDropFlags = 0,
    OnDragLeave = 1
  };

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern void CRhCmnDropTarget_ResetDropFlags(uint id);

  /// <summary>
  /// Flags cross the boundary as int rather than bool, so each Enable call takes an int and the
  /// matching getter returns one.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern void CRhCmnDropTarget_EnableRhinoDropTarget(uint id, int enable);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_IsRhinoDropTargetEnabled(uint id);

  /// <summary>
  /// These two report, as an int, whether OnDrop or OnDropEx has been reached for this id.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_OnDropWasCalled(uint id);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_OnDropExWasCalled(uint id);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_EnableAllowOnDropEx(uint id, int b);
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_AllowOnDropEx(uint id);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_EnableAllowDropWhileInRhinoCommand(uint id, int b);
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_AllowDropWhileInRhinoCommand(uint id);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_EnableAllowDropOnObject(uint id, int b);
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_AllowDropOnObject(uint id);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_EnableAllowDropOnSubObject(uint id, int b);
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_AllowDropOnSubObject(uint id);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_EnableGroupSelect(uint id, int b);
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_GroupSelect(uint id);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_EnableReferenceObjectSelect(uint id, int b);
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_ReferenceObjectSelect(uint id);
  /// <summary>
  /// Returns an int that reports whether the drag is over an object, with no setter to pair with
  /// it.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_OverObject(uint id);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_EnableAllowDropOnRhinoView(uint id, int b);
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_AllowDropOnRhinoView(uint id);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_EnableAllowDropOnRhinoLayerListControl(uint id, int b);
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_AllowDropOnRhinoLayerListControl(uint id);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_EnableDeselectAllOnDrag(uint id, int b);
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_DeselectAllOnDrag(uint id);

  /// <summary>
  /// Stores an int as the default event return code, which the next entry point reads back.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern void CRhCmnDropTarget_SetDefaultOnEventReturnCode(uint id, int value);
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_DefaultOnEventReturnCode(uint id );

  /// <summary>
  /// These queries return int values that describe how the current drag started: mouse button,
  /// modifier keys and whether a command was running.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_RightMouseDrag(uint id);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_CtrlKeyDownWhenDragStarted(uint id);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_ShiftKeyDownWhenDragStarted(uint id);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_DragStartedWhileInCommand(uint id);

  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern void CRhCmnDropTarget_DeselectAllObjects(uint id);

  /// <summary>
  /// Both parameters are passed by reference, so the native side can fill in the document serial
  /// number and the object Guid. The int return is the call's own result.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int CRhCmnDropTarget_RhinoObject(uint id, ref uint documentSerialNumber, ref System.Guid objectId);

  /// <summary>
  /// Describes an image list by width, height, colour depth and image count, plus one int colour
  /// value.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern void CRhCmnDropTarget_SetImageList(uint id, int width, int height, uint colorDepth, int count, int argb);



  #endregion

  #region FileUtilities.cpp EntryPoints

  /// <summary>
  /// The folder is written into a native string object whose pointer the caller supplies, so
  /// nothing is returned.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern void CRhinoFileUtilities_GetRhinoRoamingProfileCurrentLanguageFolder(System.IntPtr pointerToOnWString);

  #endregion

  #region realtimepreview_c.cpp EntryPoints


  /// <summary>
  /// MarshalAs U1 reads the return value as a one-byte bool. Default bool marshaling expects a
  /// four-byte Win32 BOOL and would read the wrong width.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static extern bool RealTimePreviewControl_IsParentVisible(System.IntPtr hwnd);


  /// <summary>
  /// BCM_SETSHIELD is the Win32 button message that shows the elevation shield icon, and this call
  /// takes the button's window handle.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern void Set_BCM_SETSHIELD (System.IntPtr hwnd);
  #endregion


  #region RhinoApp.cpp Entry Points

  /// <summary>
  /// LPWStr passes the file name as a null-terminated UTF-16 string, and the result comes back as
  /// an int.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int LoadPlugInFile([MarshalAs(UnmanagedType.LPWStr)] string fileName);

  /// <summary>
  /// The path is written to the native buffer behind value, and fullPath is an int flag.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int RhinoApp_GetRhinoPlugInsRegistryPath(int fullPath, /*LPWSTRVALUE*/ System.IntPtr value);



  #endregion

  #region IsNaN.cpp EntryPoints

  /// <summary>
  /// Returns the validity test on the double as an int rather than a bool.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern int OnIsvalidDouble(double value);

  #endregion

  #region RhinoDropTarget_c.cpp Init function

  /// <summary>
  /// Native code keeps these delegates as function pointers. The caller must therefore keep the
  /// delegate instances referenced for as long as callbacks can arrive, or the garbage collector
  /// may reclaim them.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention=CallingConvention.Cdecl)]
  internal static extern void CRhCmnDropTarget_SetCallbacks( Flamingo.Windows.DropTarget.SupportDataObjecHandler supportsData
                                                           ,Flamingo.Windows.DropTarget.OnDropOnObjectHandler    onDropOnObject
                                                           ,Flamingo.Windows.DropTarget.OnDropOnLayerHandler     onDropOnLayer
                                                           ,Flamingo.Windows.DropTarget.OnDropOnViewHandler      onDropOnView
                                                           ,Flamingo.Windows.DropTarget.OnDragModeHandler        onDragModeHandler
                                                           ,Flamingo.Windows.DropTarget.OnDragHwndModeHandler    onDragHwndHandler);


  #endregion

  /// <summary>
  /// Takes one raw pointer and returns another, and the managed side tracks the lifetime of
  /// neither.
  /// </summary>
  [DllImport("Flamingo.Nxt.Rhino_c.dll", CallingConvention = CallingConvention.Cdecl)]
  internal static extern System.IntPtr COleDataObject_GetDataObject(System.IntPtr oleDataObjectPointer);
}
