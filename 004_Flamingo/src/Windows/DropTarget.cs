/*
 * Connects a native Rhino drop target to managed subclasses. The constructor hands six static
 * callback delegates to native code and registers the new native id in a static map. Each native
 * callback arrives at a static hook carrying that id; the hook looks up the instance, wraps the
 * raw OLE data object as a WinForms DataObject and calls a virtual method. While that call runs,
 * the raw data-object pointer and window pointer sit in two static fields, so the base virtual
 * implementations can forward the event back to native code; the hooks clear both fields
 * afterwards. Every property is a thin read or write of native state keyed by Id.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RhinoWindows.Forms.WindowsInterop;

namespace Flamingo.Windows
{
  public abstract class DropTarget : IDisposable
  {
    #region interop fields

    /// <summary>
    /// Maps native runtime ids to live instances. The hooks resolve ids through FromId, and for an
    /// id missing from this map a hook returns 0 or does nothing, without calling any override.
    /// </summary>
    private static Dictionary<uint, DropTarget> g_drop_targets = new Dictionary<uint, DropTarget>();
    /// <summary>
    /// The callback delegates live in static readonly fields so they stay referenced for as long as
    /// native code may call them; if the garbage collector reclaimed a delegate that had been
    /// passed to native code, native code would be left calling a dead pointer.
    /// </summary>
    private static readonly SupportDataObjecHandler g_support_data = new SupportDataObjecHandler(SupportDataHook);
    private static readonly OnDropOnObjectHandler g_on_drop_on_object = new OnDropOnObjectHandler(OnDropOnObjectHook);
    private static readonly OnDropOnLayerHandler g_on_drop_on_layer = new OnDropOnLayerHandler(OnDropOnLayerHook);

    /// <summary>
    /// MK_* values are the bits of the native drag key-state integer; ToKeys and KeysToInt
    /// translate them to and from Keys flags.
    /// </summary>
    private const int MK_SHIFT = 0x0004;
    private const int MK_CONTROL = 0x0008;

    private static readonly OnDropOnViewHandler g_on_drop_on_view = new OnDropOnViewHandler(OnDropOnViewHook);

    /// <summary>
    /// Holds the raw pointer of the event being handled. A hook sets it just before calling an
    /// override and resets it to IntPtr.Zero right after, so it is meaningful only during that
    /// call. Being static, it is shared by all instances.
    /// </summary>
    private static IntPtr g_ole_data_object_pointer = IntPtr.Zero;
    /// <summary>
    /// Holds the view, layer-list control or window pointer of the current event, depending on
    /// which hook set it.
    /// </summary>
    private static IntPtr g_on_data_pointer = IntPtr.Zero;


    private static readonly OnDragModeHandler g_on_drag_mode_handler = new OnDragModeHandler(OnDragModeHook);
    private static readonly OnDragHwndModeHandler g_on_drag_hwnd_mode_handler = new OnDragHwndModeHandler(OnDragHwndModeHook);
    private const int MK_ALT = 0x0020;
    private const int MK_LBUTTON = 0x0001;
    private const int MK_RBUTTON = 0x0002;
    private const int MK_MBUTTON = 0x0010;

    internal delegate void OnDragHwndModeHandler(uint id, UnsafeNativeMethods.CRhCmnDropTargetHwndMode mode, IntPtr cwndPointer, IntPtr windowHandle);
    /// <summary>
    /// intValue1 carries the key state for drag enter and drag over, and the drop effect for drop
    /// and drop-ex; intValue2 is read only for drop-ex, as the list of allowed effects.
    /// </summary>
    internal delegate int OnDragModeHandler(uint id, UnsafeNativeMethods.CRhCmnDropTargetOnMode mode, IntPtr cwndPointer, IntPtr windowHandle, IntPtr oleDataObjectPointer, int intValue1, int intValue2, int x, int y);
    #endregion interop fields


    #region Interop Delegates
    /// <summary>
    /// Native callbacks use int as a boolean: 1 for yes, and 0 for no or when the id is unknown.
    /// </summary>
    internal delegate int SupportDataObjecHandler(uint id, IntPtr oleDataObjectPointer);
    internal delegate int OnDropOnObjectHandler(uint id, uint documentSerialNumber, Guid objectId, IntPtr rhinoViewPointer, IntPtr oleDataObjectPointer, int dropEffect, int x, int y);
    internal delegate int OnDropOnLayerHandler(uint id, IntPtr layerListControlPointer, uint docSerialNumber, int nLayerIndex, IntPtr oleDataObjectPointer, int dropEffect, int x, int y);
    internal delegate int OnDropOnViewHandler(uint id, IntPtr rhinoViewPointer, IntPtr oleDataObjectPointer, int dropEffect, int x, int y);
    #endregion Interop Delegates



    /// <summary>
    /// Zero means native creation failed or the target was disposed; in either case the instance is
    /// not in g_drop_targets.
    /// </summary>
    private uint m_runtime_id;

    protected abstract bool SupportDataObject(DataObject data);



    /// <summary>
    /// This class is abstract.
    /// </summary>
    protected DropTarget()
    {
      // Native failures are swallowed. If either call throws, m_runtime_id stays 0, the instance
      // is never registered, and no hook can reach it.
      try
      {
        // The callbacks are set on every construction; because they are static fields, each call
        // passes the same delegates.
        UnsafeNativeMethods.CRhCmnDropTarget_SetCallbacks(g_support_data, g_on_drop_on_object, g_on_drop_on_layer, g_on_drop_on_view, g_on_drag_mode_handler, g_on_drag_hwnd_mode_handler);
        m_runtime_id = UnsafeNativeMethods.CRhCmnDropTarget_New();
      }
      catch (Exception)
      { }

      // Only a nonzero id is registered. Dictionary.Add throws if the id is already present in the
      // map.
      if (m_runtime_id != 0)
        g_drop_targets.Add(m_runtime_id, this);
    }

    uint Id { get { return m_runtime_id; } }

    ~DropTarget()
    {
      Dispose(true);
    }

    public void Dispose()
    {
      Dispose(false);
    }

    /// <summary>
    /// Deletes the native target while ignoring any exception, then unregisters the id and sets it
    /// to 0, so later hooks for this id find nothing and return 0.
    /// </summary>
    protected virtual void Dispose(bool finalizing)
    {
      try
      {
        UnsafeNativeMethods.CRhCmnDropTarget_Delete(m_runtime_id);
      }
      catch (Exception)
      { }

      if (g_drop_targets.ContainsKey(m_runtime_id))
        g_drop_targets.Remove(m_runtime_id);

      m_runtime_id = 0;
    }

    /// <summary>
    /// Returns null for an unknown id, because TryGetValue leaves the out value at its default.
    /// </summary>
    private static DropTarget FromId(UInt32 id)
    {
      DropTarget drop_target;
      g_drop_targets.TryGetValue(id, out drop_target);
      return drop_target;
    }

    /// <summary>
    /// Turns the native COleDataObject pointer into a WinForms DataObject. A zero pointer or no
    /// underlying IUnknown gives null. If the COM object is already a DataObject, it is returned as
    /// it is; if it implements only the COM IDataObject, it is wrapped in a new DataObject;
    /// otherwise the result is null. Overrides must therefore accept a null DataObject.
    /// </summary>
    private static DataObject WrapDataObject(IntPtr oleDataObjectPointer)
    {
      if (oleDataObjectPointer == IntPtr.Zero)
        return null;

      IntPtr pUnknown = UnsafeNativeMethods.COleDataObject_GetDataObject(oleDataObjectPointer);

      if (pUnknown == IntPtr.Zero)
        return null;

      object unknown = Marshal.GetObjectForIUnknown(pUnknown);
      DataObject d = unknown as DataObject;

      if (null != d)
        return d;

      var ido = unknown as System.Runtime.InteropServices.ComTypes.IDataObject;
      if (null != ido)
        return new DataObject(ido);

      return null;
    }

    /// <summary>
    /// Enum.IsDefined only accepts exact member values, so a combination such as Copy|Move (3) is
    /// not defined and is kept as the bits of the defined members it holds.
    /// </summary>
    private static DragDropEffects ToDragDropEffects(int value)
    {
      if (Enum.IsDefined(typeof(DragDropEffects), value))
        return (DragDropEffects)value;
      // For example, 13 (Copy, Link and an unknown bit 8) comes back as Copy|Link (5), because the
      // mask keeps only Copy, Move, Link and Scroll.
      return (DragDropEffects)value & (DragDropEffects.All | DragDropEffects.Link);
    }

    /// <summary>
    /// Builds the Keys flags one bit at a time, so any mix of modifiers and buttons passes through,
    /// and bits not listed are dropped. Example: 0x0009 (MK_CONTROL|MK_LBUTTON) gives
    /// Keys.Control|Keys.LButton.
    /// </summary>
    private static Keys ToKeys(int key)
    {
      Keys keys = Keys.None;

      if (0 != ((MK_CONTROL) & key))
        keys |= Keys.Control;
      if (0 != ((MK_SHIFT) & key))
        keys |= Keys.Shift;
      if (0 != ((MK_ALT) & key))
        keys |= Keys.Alt;
      if (0 != ((MK_LBUTTON) & key))
        keys |= Keys.LButton;
      if (0 != ((MK_MBUTTON) & key))
        keys |= Keys.MButton;
      if (0 != ((MK_RBUTTON) & key))
        keys |= Keys.RButton;

      return keys;
    }

    /// <summary>
    /// The inverse of ToKeys, used when the base overrides hand a key state back to native code.
    /// Example: Keys.Control|Keys.LButton gives 0x0008|0x0001 = 9.
    /// </summary>
    private static int KeysToInt(Keys key)
    {
      int keys = 0;

      if (0 != ((int)Keys.Control & (int)key))
        keys |= MK_CONTROL;
      if (0 != ((int)Keys.Shift & (int)key))
        keys |= MK_SHIFT;
      if (0 != ((int)Keys.Alt & (int)key))
        keys |= MK_ALT;
      if (0 != ((int)Keys.LButton & (int)key))
        keys |= MK_LBUTTON;
      if (0 != ((int)Keys.MButton & (int)key))
        keys |= MK_MBUTTON;
      if (0 != ((int)Keys.RButton & (int)key))
        keys |= MK_RBUTTON;

      return keys;
    }

    /// <summary>
    /// Answers native code's question of whether this data can be dropped. The answer is 1 only
    /// when the id is registered and the subclass accepts the wrapped data, which may be null.
    /// </summary>
    static int SupportDataHook(uint id, IntPtr oleDataObjectPointer)
    {
      DropTarget drop_target = FromId(id);
      if (null == drop_target)
        return 0;

      DataObject data = WrapDataObject(oleDataObjectPointer);
      if (!drop_target.SupportDataObject(data))
        return 0;

      return 1;
    }

    /// <summary>
    /// The override receives an ObjRef built from the object id alone, together with a null view,
    /// so it has to reach the document through the object itself.
    /// </summary>
    static int OnDropOnObjectHook(uint id, uint documentSerialNumber, Guid objectId, IntPtr rhinoViewPointer, IntPtr oleDataObjectPointer, int dropEffect, int x, int y)
    {
      DropTarget drop_target = FromId(id);
      if (null == drop_target)
        return 0;

      DataObject data = WrapDataObject(oleDataObjectPointer);

      Rhino.DocObjects.ObjRef objRef = new Rhino.DocObjects.ObjRef(objectId);

      // Stash the raw pointers so the base OnDropOnObject can forward them to native code; they
      // are cleared as soon as the override returns.
      g_ole_data_object_pointer = oleDataObjectPointer;
      g_on_data_pointer = rhinoViewPointer;

      int rc = (drop_target.OnDropOnObject(objRef, null, data, ToDragDropEffects(dropEffect), new Point(x, y)) ? 1 : 0);

      g_ole_data_object_pointer = IntPtr.Zero;
      g_on_data_pointer = IntPtr.Zero;

      return rc;
    }

    /// <summary>
    /// Resolves the layer before anything else. An unknown document serial number, or an index
    /// outside 0 to Count-1, returns 0 without consulting the drop target; for example, index 3 in
    /// a document with 3 layers is rejected.
    /// </summary>
    static int OnDropOnLayerHook(uint id, IntPtr layerListControlPointer, uint docSerialNumber, int nLayerIndex, IntPtr oleDataObjectPointer, int dropEffect, int x, int y)
    {
      var doc = FlamingoDoc.RhinoDocFromRuntimeSerialNumber(docSerialNumber);
      if (null == doc) return 0;
      if (nLayerIndex < 0 || nLayerIndex >= doc.Layers.Count) return 0;
      var layer = doc.Layers[nLayerIndex];

      DropTarget drop_target = FromId(id);
      if (null == drop_target) return 0;

      DataObject data = WrapDataObject(oleDataObjectPointer);

      g_ole_data_object_pointer = oleDataObjectPointer;
      // For a layer drop, the shared window pointer is the layer-list control, which the base
      // OnDropOnLayer passes back to native code.
      g_on_data_pointer = layerListControlPointer;

      int rc = (drop_target.OnDropOnLayer(doc, layer, data, ToDragDropEffects(dropEffect), new Point(x, y)) ? 1 : 0);

      g_ole_data_object_pointer = IntPtr.Zero;
      g_on_data_pointer = IntPtr.Zero;

      return rc;
    }

    /// <summary>
    /// The view pointer is kept only in g_on_data_pointer; the override's RhinoView argument is
    /// always null here.
    /// </summary>
    static int OnDropOnViewHook(uint id, IntPtr rhinoViewPointer, IntPtr oleDataObjectPointer, int dropEffect, int x, int y)
    {
        DropTarget drop_target = FromId(id);
        if (null == drop_target) return 0;

        DataObject data = WrapDataObject(oleDataObjectPointer);

        g_ole_data_object_pointer = oleDataObjectPointer;
        g_on_data_pointer = rhinoViewPointer;

        int rc = (drop_target.OnDropOnRhinoView(null, data, ToDragDropEffects(dropEffect), new Point(x, y)) ? 1 : 0);

        g_ole_data_object_pointer = IntPtr.Zero;
        g_on_data_pointer = IntPtr.Zero;

        return rc;
    }

    /// <summary>
    /// Dispatches the four drag phases that carry a data object; any other mode leaves rc at 0.
    /// Enter, over and drop-ex return an effect cast to int, while drop returns 1 or 0.
    /// </summary>
    static int OnDragModeHook(uint id, UnsafeNativeMethods.CRhCmnDropTargetOnMode mode, IntPtr cwndPointer, IntPtr windowHandle, IntPtr oleDataObjectPointer, int intValue1, int intValue2, int x, int y)
    {
        DropTarget drop_target = FromId(id);
        if (null == drop_target) return 0;

        g_ole_data_object_pointer = oleDataObjectPointer;
        g_on_data_pointer = cwndPointer;

        int rc = 0;

        IWin32Window window = new ProxyHwnd(windowHandle);
        DataObject data = WrapDataObject(oleDataObjectPointer);
        Point point = new Point(x, y);

        switch (mode)
        {
            case UnsafeNativeMethods.CRhCmnDropTargetOnMode.OnDragEnter:
                rc = (int)drop_target.OnDragEnter(window, data, ToKeys(intValue1), point);
                break;
            case UnsafeNativeMethods.CRhCmnDropTargetOnMode.OnDragOver:
                rc = (int)drop_target.OnDragOver(window, data, ToKeys(intValue1), point);
                break;
            case UnsafeNativeMethods.CRhCmnDropTargetOnMode.OnDrop:
                rc = (drop_target.OnDrop(window, data, ToDragDropEffects(intValue1), point) ? 1 : 0);
                break;
            case UnsafeNativeMethods.CRhCmnDropTargetOnMode.OnDropEx:
                rc = (int)drop_target.OnDropEx(window, data, ToDragDropEffects(intValue1), ToDragDropEffects(intValue2), point);
                break;
        }

        g_ole_data_object_pointer = IntPtr.Zero;
        g_on_data_pointer = IntPtr.Zero;

        return rc;
    }

    /// <summary>
    /// Handles the two phases that carry no data object, so the data pointer is zeroed and only the
    /// window pointer is stashed for the base implementations.
    /// </summary>
    static void OnDragHwndModeHook(uint id, UnsafeNativeMethods.CRhCmnDropTargetHwndMode mode, IntPtr cwndPointer, IntPtr windowHandle)
    {
        DropTarget drop_target = FromId(id);
        if (null == drop_target)
            return;

        g_ole_data_object_pointer = IntPtr.Zero;
        g_on_data_pointer = cwndPointer;

        switch (mode)
        {
            case UnsafeNativeMethods.CRhCmnDropTargetHwndMode.OnDragLeave:
                drop_target.OnDragLeave(new ProxyHwnd(windowHandle));
                break;
            case UnsafeNativeMethods.CRhCmnDropTargetHwndMode.ResetDropFlags:
                drop_target.ResetDropFlags();
                break;
        }

        g_on_data_pointer = IntPtr.Zero;
    }



    /// <summary>
    /// Base behaviour: send the event, together with the stashed static pointers, back to native
    /// code, with a null layer sent as index -1. Because it reads those pointers, it is meaningful
    /// only when called from inside the matching hook. A native result above 0 counts as handled.
    /// </summary>
    protected virtual bool OnDropOnLayer(Rhino.RhinoDoc doc, Rhino.DocObjects.Layer layer, DataObject dataObject, DragDropEffects dropEffect, Point point)
    {
      int layer_index = (null == layer) ? -1 : layer.LayerIndex;
      int rc = UnsafeNativeMethods.CRhCmnDropTarget_OnDropOnLayerListCtrl(Id, g_on_data_pointer, layer_index, g_ole_data_object_pointer, (int)dropEffect, point.X, point.Y);
      return (rc > 0);
    }

    protected virtual bool OnDropOnObject(Rhino.DocObjects.ObjRef objRef, Rhino.Display.RhinoView rhinoView, DataObject dataObject, DragDropEffects dropEffect, Point point)
    {
      Rhino.DocObjects.RhinoObject rhinoObject = objRef.Object();
      // Serial number 0 is sent when the object can no longer be resolved from the ObjRef.
      uint docSerialNumber = (uint)((null == rhinoObject) ? 0 : FlamingoDoc.RhinoDocRuntimeSerialNumber(rhinoObject.Document));
      Guid objId = objRef.ObjectId;
      int rc = UnsafeNativeMethods.CRhCmnDropTarget_OnDropOnObject(Id, docSerialNumber, objId, g_on_data_pointer, g_ole_data_object_pointer, (int)dropEffect, point.X, point.Y);
      return (rc > 0);
    }

    protected virtual bool OnDropOnRhinoView(Rhino.Display.RhinoView rhinoView, DataObject dataObject, DragDropEffects dropEffect, Point point)
    {
      int rc = UnsafeNativeMethods.CRhCmnDropTarget_OnDropOnRhinoView(Id, g_on_data_pointer, g_ole_data_object_pointer, (int)dropEffect, point.X, point.Y);
      return (rc > 0);
    }

    /// <summary>
    /// Native code chooses the effect from the forwarded key state and position; the int it returns
    /// is normalized through ToDragDropEffects.
    /// </summary>
    protected virtual DragDropEffects OnDragOver(IWin32Window window, DataObject dataObject, Keys keyState, Point point)
    {
      int rc = UnsafeNativeMethods.CRhCmnDropTarget_OnDragOver(Id, g_on_data_pointer, g_ole_data_object_pointer, KeysToInt(keyState), point.X, point.Y);
      return ToDragDropEffects(rc);
    }

    protected virtual DragDropEffects OnDragEnter(IWin32Window window, DataObject dataObject, Keys keyState, Point point)
    {
      int rc = UnsafeNativeMethods.CRhCmnDropTarget_OnDragEnter(Id, g_on_data_pointer, g_ole_data_object_pointer, KeysToInt(keyState), point.X, point.Y);
      return ToDragDropEffects(rc);
    }

    protected virtual bool OnDrop(IWin32Window window, DataObject dataObject, DragDropEffects dropEffect, Point point)
    {
      int rc = UnsafeNativeMethods.CRhCmnDropTarget_OnDrop(Id, g_on_data_pointer, g_ole_data_object_pointer, (int)dropEffect, point.X, point.Y);
      return (rc > 0);
    }

    /// <summary>
    /// The default effect and the allowed-effects list go to native code as ints, and the chosen
    /// effect comes back through ToDragDropEffects.
    /// </summary>
    protected virtual DragDropEffects OnDropEx(IWin32Window window, DataObject dataObject, DragDropEffects dropDefalt, DragDropEffects dropList, Point point)
    {
      int rc = UnsafeNativeMethods.CRhCmnDropTarget_OnDropEx(Id, g_on_data_pointer, g_ole_data_object_pointer, (int)dropDefalt, (int)dropList, point.X, point.Y);
      return ToDragDropEffects(rc);
    }

    protected virtual void OnDropDone(IWin32Window window, DataObject dataObject, DragDropEffects dropEffect, Point point)
    {
      // Forwards the drop-done notification; native code returns no value.
      UnsafeNativeMethods.CRhCmnDropTarget_OnDropDone(Id, g_on_data_pointer, g_ole_data_object_pointer, (int)dropEffect, point.X, point.Y);
    }

    protected virtual void ResetDropFlags()
    {
      UnsafeNativeMethods.CRhCmnDropTarget_ResetDropFlags(Id);
    }

    protected virtual void OnDragLeave(IWin32Window pWnd)
    {
      UnsafeNativeMethods.CRhCmnDropTarget_OnDragLeave(Id, g_on_data_pointer);
    }


    /// <summary>
    /// Each property below reads or writes native state for Id. Getters treat any positive native
    /// result as true, and setters send 1 or 0.
    /// </summary>
    public bool Enable
    {
      get
      {
        int rc = UnsafeNativeMethods.CRhCmnDropTarget_IsRhinoDropTargetEnabled(Id);
        return rc > 0;
      }
      set
      {
        UnsafeNativeMethods.CRhCmnDropTarget_EnableRhinoDropTarget(Id, value ? 1 : 0);
      }
    }

    public bool AllowOnDropEx
    {
      get
      {
        int rc = UnsafeNativeMethods.CRhCmnDropTarget_AllowOnDropEx(Id);
        return rc > 0;
      }
      set
      {
        UnsafeNativeMethods.CRhCmnDropTarget_EnableAllowOnDropEx(Id, value ? 1 : 0);
      }
    }

    public bool AllowDropWhileInRhinoCommand
    {
      get
      {
        int rc = UnsafeNativeMethods.CRhCmnDropTarget_AllowDropWhileInRhinoCommand(Id);
        return rc > 0;
      }
      set
      {
        UnsafeNativeMethods.CRhCmnDropTarget_EnableAllowDropWhileInRhinoCommand(Id, value ? 1 : 0);
      }
    }



    public bool AllowDropOnObject
    {
      get
      {
        int rc = UnsafeNativeMethods.CRhCmnDropTarget_AllowDropOnObject(Id);
        return rc > 0;
      }
      set
      {
        UnsafeNativeMethods.CRhCmnDropTarget_EnableAllowDropOnObject(Id, value ? 1 : 0);
      }
    }

    public bool AllowDropOnSubObject
    {
      get
      {
        int rc = UnsafeNativeMethods.CRhCmnDropTarget_AllowDropOnSubObject(Id);
        return rc > 0;
      }
      set
      {
        UnsafeNativeMethods.CRhCmnDropTarget_EnableAllowDropOnSubObject(Id, value ? 1 : 0);
      }
    }

    public bool AllowGroupSelect
    {
      get
      {
        int rc = UnsafeNativeMethods.CRhCmnDropTarget_GroupSelect(Id);
        return rc > 0;
      }
      set
      {
        UnsafeNativeMethods.CRhCmnDropTarget_EnableGroupSelect(Id, value ? 1 : 0);
      }
    }

    public bool AllowReferenceObjectSelect
    {
      get
      {
        int rc = UnsafeNativeMethods.CRhCmnDropTarget_ReferenceObjectSelect(Id);
        return rc > 0;
      }
      set
      {
        UnsafeNativeMethods.CRhCmnDropTarget_EnableReferenceObjectSelect(Id, value ? 1 : 0);
      }
    }

    public bool AllowDropOnRhinoView
    {
      get
      {
        int rc = UnsafeNativeMethods.CRhCmnDropTarget_AllowDropOnRhinoView(Id);
        return rc > 0;
      }
      set
      {
        UnsafeNativeMethods.CRhCmnDropTarget_EnableAllowDropOnRhinoView(Id, value ? 1 : 0);
      }
    }

    public bool AllowDropOnLayer
    {
      get
      {
        int rc = UnsafeNativeMethods.CRhCmnDropTarget_AllowDropOnRhinoLayerListControl(Id);
        return rc > 0;
      }
      set
      {
        UnsafeNativeMethods.CRhCmnDropTarget_EnableAllowDropOnRhinoLayerListControl(Id, value ? 1 : 0);
      }
    }

    public bool DeselectAllOnDrag
    {
      get
      {
        int rc = UnsafeNativeMethods.CRhCmnDropTarget_DeselectAllOnDrag(Id);
        return rc > 0;
      }
      set
      {
        UnsafeNativeMethods.CRhCmnDropTarget_EnableDeselectAllOnDrag(Id, value ? 1 : 0);
      }
    }

    /// <summary>
    /// This and the following read-only flags report state that native code tracks during a drag;
    /// they have no setters.
    /// </summary>
    public bool OnDropWasCalled
    {
      get
      {
        int rc = UnsafeNativeMethods.CRhCmnDropTarget_OnDropWasCalled(Id);
        return rc > 0;
      }
    }

    public bool OnDropExWasCalled
    {
      get
      {
        int rc = UnsafeNativeMethods.CRhCmnDropTarget_OnDropExWasCalled(Id);
        return rc > 0;
      }
    }

    public bool IsOverObject
    {
      get
      {
        int rc = UnsafeNativeMethods.CRhCmnDropTarget_OverObject(Id);
        return rc > 0;
      }
    }


    public DragDropEffects DefaultEffectsValue
    {
      get
      {
        int value = UnsafeNativeMethods.CRhCmnDropTarget_DefaultOnEventReturnCode(Id);
        return ToDragDropEffects(value);
      }
      // The effect is stored natively as its int value; reading it back passes it through
      // ToDragDropEffects, so undefined bits are masked.
      set
      {
        UnsafeNativeMethods.CRhCmnDropTarget_SetDefaultOnEventReturnCode(Id, (int)value);
      }
    }



    public bool RightMouseDrag
    {
      get
      {
        return (0 < UnsafeNativeMethods.CRhCmnDropTarget_RightMouseDrag(Id));
      }
    }

    public bool CtrlKeyDownWhenDragStarted
    {
      get
      {
        return (0 < UnsafeNativeMethods.CRhCmnDropTarget_CtrlKeyDownWhenDragStarted(Id));
      }
    }

    public bool ShiftKeyDownWhenDragStarted
    {
      get
      {
        return (0 < UnsafeNativeMethods.CRhCmnDropTarget_ShiftKeyDownWhenDragStarted(Id));
      }
    }

    public bool DragStartedWhileInCommand
    {
      get
      {
        return (0 < UnsafeNativeMethods.CRhCmnDropTarget_DragStartedWhileInCommand(Id));
      }
    }

    /// <summary>
    /// Native code fills in a document serial number and an object id. An unknown serial number
    /// gives null; otherwise the result is whatever Objects.Find returns for that id.
    /// </summary>
    public Rhino.DocObjects.RhinoObject MouseIsOverThisObject
    {
      get
      {
        UInt32 pDoc = 0;
        Guid id = Guid.Empty;
        UnsafeNativeMethods.CRhCmnDropTarget_RhinoObject(Id, ref pDoc, ref id);
        Rhino.RhinoDoc doc = FlamingoDoc.RhinoDocFromRuntimeSerialNumber(pDoc);
        if (null != doc)
        {
          return doc.Objects.Find(id);
        }
        return null;
      }
    }

    public void DeselectAllObjects()
    {
      UnsafeNativeMethods.CRhCmnDropTarget_DeselectAllObjects(Id);
    }
  }
}
