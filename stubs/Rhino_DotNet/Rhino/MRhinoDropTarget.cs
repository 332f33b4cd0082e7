// Stand-in for the host's older .NET SDK: MRhinoDropTarget, a plug-in's handler for data dragged onto the
// host's views, objects and layer list.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MIROZO.OpenNURBS;

namespace MIROZO.Rhino
{
  public class MRhinoDropTarget
  {
    private static readonly List<MRhinoDropTarget> m_targets = new List<MRhinoDropTarget>();
    private int m_drag_image_index = -1;
    internal bool m_on_object, m_on_view, m_on_layer_list, m_deselect_all_on_drag;

    /// <summary>Makes this target one the host asks when data is dropped.</summary>
    public bool Register()
    {
      if (!m_targets.Contains(this))
        m_targets.Add(this);
      return true;
    }

    public void Revoke()
    {
      m_targets.Remove(this);
    }

    /// <summary>Makes this a target the host asks (true) or stops that (false).</summary>
    public bool EnableRhinoDropTarget(bool bEnable)
    {
      if (!bEnable)
      {
        Revoke();
        return true;
      }
      return Register();
    }

    public void EnableAllowDropOnObject(bool bEnable)
    {
      m_on_object = bEnable;
    }

    public void EnableAllowDropOnRhinoView(bool bEnable)
    {
      m_on_view = bEnable;
    }

    public void EnableAllowDropOnRhinoLayerListControl(bool bEnable)
    {
      m_on_layer_list = bEnable;
    }

    public void EnableDeselectAllOnDrag(bool bEnable)
    {
      m_deselect_all_on_drag = bEnable;
    }

    protected void SetDragImageIndex(int index)
    {
      m_drag_image_index = index;
    }

    public virtual bool SupportDataObject(DataObject data)
    {
      return false;
    }

    /// <summary>Objects that can be dropped on: not deleted, and visible.</summary>
    public virtual bool CustomGeometryFilter(IRhinoObject rhObject, IOnGeometry geometry, IOnCOMPONENT_INDEX component_index)
    {
      return null != rhObject && !rhObject.IsDeleted() && rhObject.IsVisible();
    }

    public virtual DragDropEffects OnDragEnter(IWin32Window pWnd, DataObject pDataObject, Keys dwKeyState, Point point)
    {
      return SupportDataObject(pDataObject) ? DragDropEffects.Copy : DragDropEffects.None;
    }

    public virtual DragDropEffects OnDragOver(IWin32Window pWnd, DataObject pDataObject, Keys dwKeyState, Point point)
    {
      return SupportDataObject(pDataObject) ? DragDropEffects.Copy : DragDropEffects.None;
    }

    public virtual bool OnDrop(IWin32Window pWnd, DataObject pDataObject, DragDropEffects dropEffect, Point point)
    {
      return false;
    }

    public virtual DragDropEffects OnDropEx(IWin32Window pWnd, DataObject pDataObject, DragDropEffects dropDefault, DragDropEffects dropList, Point point)
    {
      return DragDropEffects.None;
    }

    public virtual bool OnDropOnObject(IRhinoObjRef obj_ref, MRhinoView pRhinoView, DataObject data_obj, DragDropEffects dropEffect, Point point)
    {
      return false;
    }

    public virtual bool OnDropOnLayerListCtrl(IWin32Window pLayerListCtrl, int iLayerIndex, DataObject data_obj, DragDropEffects dropEffect, Point point)
    {
      return false;
    }

    public virtual bool OnDropOnRhinoView(MRhinoView pRhinoView, DataObject data_obj, DragDropEffects dropEffect, Point point)
    {
      return false;
    }
  }
}
