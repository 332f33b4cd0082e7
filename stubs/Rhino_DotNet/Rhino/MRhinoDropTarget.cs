// Stand-in for the host's older .NET SDK: MRhinoDropTarget, a plug-in's handler for data dragged onto the
// host's views, objects and layer list.
using System;
using System.Drawing;
using System.Windows.Forms;
using MIROZO.OpenNURBS;

namespace MIROZO.Rhino
{
  /// <summary>
  /// A plug-in's drop handler. The host stand-in's views and layer list take no drops, so enabling a
  /// target, and the kinds of drop it allows, keeps nothing; its handlers run when called.
  /// </summary>
  public class MRhinoDropTarget
  {
    public bool EnableRhinoDropTarget(bool bEnable)
    {
      return true;
    }

    public void EnableAllowDropOnObject(bool bEnable)
    {
    }

    public void EnableAllowDropOnRhinoView(bool bEnable)
    {
    }

    public void EnableAllowDropOnRhinoLayerListControl(bool bEnable)
    {
    }

    public void EnableDeselectAllOnDrag(bool bEnable)
    {
    }

    protected void SetDragImageIndex(int index)
    {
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
