/*
 * Lets users drop materials carried by a CFlamingoNXtPlugInDropTragetData payload onto Rhino
 * objects or onto layers in the layer list. SupportDataObject accepts only data holding that
 * payload type and sets the drag image from it. CustomGeometryFilter limits object picks during
 * the drag to renderable, non-reference objects. The two drop handlers read the payload, check
 * whether it came from the current process, and if not add its material to the active Flamingo nXt
 * doc and write the new ID back into the payload before assigning. The view drop and the generic
 * OnDrop, OnDropEx and OnDragOver calls pass straight to the base class.
 */
using System;
using System.Linq;
using MIROZO.Rhino;
using MIROZO.OpenNURBS;
using System.Windows.Forms;
using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
    public class CFlamingoNXtPlugInDropTarget : MRhinoDropTarget
    {
        #region Constructors

        // ------------------------
        public CFlamingoNXtPlugInDropTarget()
        {
        }

        #endregion

        #region Methods
        /// <summary>
        /// Called before any clipboard or drag and drop data objects are examined for content
        /// </summary>
        /// <param name="data">clipboard or drag and drop data object that is about to be thoroughly examined</param>
        /// <returns>true if the custom formats in data are supported by this drag/drag/paste target</returns>
        // ------------------------

        public override bool SupportDataObject(DataObject data)
        {
            // Reset the drag image first so an index set for earlier data is not carried into a
            // check whose data lacks the payload or fails the cast below.
            base.SetDragImageIndex(-1);
            
            // is there anything storing a custom drag object
            bool bSupported = data.GetDataPresent(typeof(CFlamingoNXtPlugInDropTragetData));

            // fly out a tool tip preview image if available
            if (bSupported)
            {
                CFlamingoNXtPlugInDropTragetData dragdropdata = data.GetData(typeof(CFlamingoNXtPlugInDropTragetData)) as CFlamingoNXtPlugInDropTragetData;
                if(null != dragdropdata)
                {
                    // The payload carries its own image index; PrepareForDragDrop in the data
                    // class sets -1 when it was built from a null material.
                    base.SetDragImageIndex(dragdropdata.m_iDragImage);
                }
            }
            return bSupported;
        }

        /// <summary>
        /// Called from CGeometryPicker::PickCallBack() when processing an pick that occurs because an OLE drag / drop / paste is in progress.
        /// </summary>
        /// <param name="rhObject">IRhinoObject being hovered over during OLE drag drop</param>
        /// <param name="geometry">IOnGeometry& for the above rhObject</param>
        /// <param name="component_index">IOnCOMPONENT_INDEX for the above rhObject and geometry</param>
        // ------------------------
        public override bool CustomGeometryFilter(IRhinoObject rhObject, IOnGeometry geometry, IOnCOMPONENT_INDEX component_index)
        {
            // Reference objects are rejected outright, so the pick never lands on them during the
            // drag.
            if (rhObject.IsReference())
            {
                return false;
            }
            else
            {
                // Both the base filter and the renderable check must pass; short-circuiting skips
                // the renderable test when the base filter already fails.
                return (base.CustomGeometryFilter(rhObject, geometry, component_index)) && (Util.ObjectIsRenderable(rhObject));
            }
        }
        
        // ------------------------
        public override DragDropEffects OnDragOver(IWin32Window pWnd, DataObject pDataObject, Keys dwKeyState, System.Drawing.Point point)
        {
            return base.OnDragOver(pWnd, pDataObject, dwKeyState, point);
        }

        /// <summary>
        /// Called when OLE calls the "drop" method. Some basic validation has been performed, but not as much as in the other methods.
        /// You may have multiple active targets; you need to validate the drop yourself in this method.
        /// Will *not* be called if OnDropOnObject, OnDropOnLayerListCtrl, OnDropOnRhinoViewCtrl are defined in subclass.
        /// </summary>
        /// <returns>true if drop successfull</returns>
        // ------------------------
        public override Boolean OnDrop(IWin32Window pWnd, DataObject pDataObject, DragDropEffects dropEffect, System.Drawing.Point point)
        {
            return base.OnDrop(pWnd, pDataObject, dropEffect, point);
        }

        /// <summary>
        /// Called when OLE calls the "drop" method (both OnDragDrop() and OnDragOver()). Prefer to use this method over others, as it is
        /// called unconditionally.
        /// </summary>
        public override DragDropEffects OnDropEx(IWin32Window pWnd, DataObject pDataObject, DragDropEffects dropDefalt, DragDropEffects dropList, System.Drawing.Point point)
        {
            return base.OnDropEx(pWnd, pDataObject, dropDefalt, dropList, point);
        }

        /// <summary>
        /// Called when material data is dropped on an object
        /// </summary>
        // ------------------------
        public override Boolean OnDropOnObject(IRhinoObjRef obj_ref, MRhinoView pRhinoView, DataObject data_obj,
                                         DragDropEffects dropEffect, System.Drawing.Point point)
        {
            try
            {
                IRhinoObject rhDropObj = obj_ref.Object();
                // A reference object is reported and the drop ends here, still returning true like
                // every other path of this method.
                if ((null != rhDropObj) && rhDropObj.IsReference())
                {
                    RhUtil.RhinoApp().Print(Localization.LocalizeString("Unable to assign materials to reference objects\n", 1110));
                    return true;
                }

                // The cast yields null when the data holds no payload of this type; that case only
                // prints an error.
                CFlamingoNXtPlugInDropTragetData dragdropdata = data_obj.GetData(typeof(CFlamingoNXtPlugInDropTragetData)) as CFlamingoNXtPlugInDropTragetData;
                if (null == dragdropdata)
                {
                    RhUtil.RhinoApp().Print(Localization.LocalizeString("Error extracting material information for drop event\n",580));
                }
                else
                {
                    if (null == dragdropdata.m_material)
                    {
                        RhUtil.RhinoApp().Print(Localization.LocalizeString("Error extracting material from drop event data\n", 581));
                    }
                    else
                    {
                        RhUtil.RhinoApp().Print(String.Format(Localization.LocalizeString("Attempting to assign material \"{0}\" to object\n", 582),dragdropdata.m_material.Name));

                        CFlamingoNXtArDoc doc = Util.ActiveDoc();
                        if (null != doc)
                        {
                            // A payload created in another process has an ID that does not match
                            // this process's materials, so its material copy is added to the
                            // active doc first.
                            Boolean bCorrectProcess = dragdropdata.ProcessIDCurrent;
                            if (false == bCorrectProcess)
                            {
                                CFlamingoNXtArMaterials.ICArMaterial mat = doc.Materials.AddMaterial(dragdropdata.m_material);
                                if (null == mat)
                                {
                                    String matname = ((null==dragdropdata.m_material)? "" : dragdropdata.m_material.Name);
                                    if(String.IsNullOrEmpty(matname))
                                    {
                                        matname = Localization.LocalizeString("Unnamed",583);
                                    }
                                    RhUtil.RhinoApp().Print(String.Format(Localization.LocalizeString("Error importing material \"{0}\"\n", 584), matname));
                                }
                                else
                                {
                                    bCorrectProcess = true;
                                    // The new ID is written back into the payload so the
                                    // assignment below uses the material that now exists in this
                                    // doc.
                                    dragdropdata.m_idMaterial = mat.ID;
                                }
                            }

                            // Assignment is attempted only when the ID is usable: either the
                            // payload came from this process or the add above succeeded.
                            if (bCorrectProcess && doc.Materials.AssignFlamingonXtMaterialToObject(dragdropdata.m_idMaterial, obj_ref, false, false))
                            {
                                // Falls back to a localized "unknown" when the material cannot be
                                // found again or has no name.
                                String strMatName = Localization.LocalizeString("unknown",585);
                                CFlamingoNXtArMaterials.ICArMaterial cMat = Util.ActiveDoc().Materials.Material(dragdropdata.m_idMaterial);
                                if ((null != cMat) && !String.IsNullOrEmpty(cMat.Name))
                                {
                                    strMatName = cMat.Name;
                                }
                                
                                IRhinoDoc rhDoc = RhUtil.RhinoApp().ActiveDoc();
                                if (null != rhDoc)
                                {
                                    IRhinoObject rhObj = obj_ref.Object();
                                    if (null != rhObj)
                                    {
                                        // Selecting with the opposite state and then the original
                                        // one leaves the selection as it was; for example, a
                                        // selected object is deselected and then selected again,
                                        // before the doc is redrawn to show the new material.
                                        Boolean bIsSelected = (rhObj.IsSelected() > 0);
                                        rhObj.Select(!bIsSelected);
                                        rhObj.Select(bIsSelected);
                                    }
                                    RhUtil.RhinoApp().ActiveDoc().Redraw();
                                }
                
                                RhUtil.RhinoApp().Print(String.Format(Localization.LocalizeString("Material \"{0}\" assigned to object\n",586),strMatName));
                            }
                        }
                        else
                        {
                            // Reached when there is no active Flamingo nXt doc, not when an
                            // assignment fails.
                            RhUtil.RhinoApp().Print(String.Format(Localization.LocalizeString("Error assigning material \"{0}\" to object\n", 587), dragdropdata.m_material.Name));
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Exceptions are printed rather than rethrown, and the method still returns true.
                RhUtil.RhinoApp().Print("**EXCEPTION**\n\t" + err.Message + "\n");
            }

            return true;
        }

        /// <summary>
        /// Called when material data is dropped on a layer in the layer list
        /// </summary>
        // ------------------------
        public override Boolean OnDropOnLayerListCtrl(IWin32Window pLayerListCtrl, Int32 nLayerIndex,
                                                                                   DataObject pDataObject,
                                                                                   DragDropEffects dropEffect, System.Drawing.Point point)
        {
            Boolean bSuccess  = false;
            String  strLayer  = Localization.LocalizeString("**Layer name error**",588);
            String  strName   = Localization.LocalizeString("**Material name error**", 589);
            // Counts the stages passed and is printed in the final message: 0 for a negative
            // index, 1 when the Rhino doc is missing or the index is past the layer count, 2 when
            // there is no Flamingo nXt doc, 3 when the payload is missing, 4 when its ID is empty
            // or its material is null, and 5 when the assignment was attempted.
            Int32   iReturnID = 0;
            if (nLayerIndex >= 0)
            {
                iReturnID++;
                MRhinoDoc rhDoc = RhUtil.RhinoApp().ActiveDoc();
                if ((null != rhDoc) && (nLayerIndex < rhDoc.m_layer_table.LayerCount()))
                {
                    // Reference layers are refused with an early return, so neither summary
                    // message below is printed for them.
                    if (rhDoc.m_layer_table[nLayerIndex].IsReference())
                    {
                        RhUtil.RhinoApp().Print(String.Format(Localization.LocalizeString("Unable to assign materials to reference layers", 1111)));
                        return true;
                    }
                    iReturnID++;
                    strLayer = rhDoc.m_layer_table[nLayerIndex].m_name;
                    CFlamingoNXtArDoc doc = Util.ActiveDoc();
                    if(null != doc)
                    {
                        iReturnID++;
                        CFlamingoNXtPlugInDropTragetData dragdropdata = pDataObject.GetData(typeof(CFlamingoNXtPlugInDropTragetData)) as CFlamingoNXtPlugInDropTragetData;
                        if (null != dragdropdata)
                        {
                            iReturnID++;
                            // An empty ID or a missing material copy stops here, even in the
                            // cross-process case where the ID would be replaced anyway.
                            if ((Guid.Empty != dragdropdata.m_idMaterial) && (null != dragdropdata.m_material))
                            {
                                iReturnID++;
                                strName = dragdropdata.m_material.Name;
                                if (String.IsNullOrEmpty(strName))
                                {
                                    strName = Localization.LocalizeString("Unnamed",590);
                                }
                                Boolean bCorrectProcess = dragdropdata.ProcessIDCurrent;

                                // Same cross-process handling as the object drop: add the material
                                // copy and switch the payload to its new ID.
                                if (false == bCorrectProcess)
                                {
                                    CFlamingoNXtArMaterials.ICArMaterial mat = doc.Materials.AddMaterial(dragdropdata.m_material);
                                    if (null == mat)
                                    {
                                        RhUtil.RhinoApp().Print(String.Format(Localization.LocalizeString("Error importing material \"{0}\"\n", 591), strName));
                                    }
                                    else
                                    {
                                        bCorrectProcess = true;
                                        dragdropdata.m_idMaterial = mat.ID;
                                    }
                                }

                                if (bCorrectProcess)
                                {
                                    bSuccess = doc.Materials.AssignFlamingonXtMaterialToLayer(dragdropdata.m_idMaterial, nLayerIndex, false);
                                    if(bSuccess)
                                    {
                                        RhUtil.RhinoApp().Print(String.Format(Localization.LocalizeString("Material \"{0}\" assigned to layer {1}\n",592), strName,strLayer));
                                    }
                                }
                            }
                        }
                    }
                
                }
            }

            // On success this summary follows the shorter message printed above, so two lines are
            // printed.
            if (bSuccess)
            {
                RhUtil.RhinoApp().Print(String.Format(Localization.LocalizeString("Flamingo nXt material \"{0}\" assigned to layer \"{1}\" (msg {2})\n", 593), strName, strLayer, iReturnID));
            }
            else
            {
                RhUtil.RhinoApp().Print(String.Format(Localization.LocalizeString("Error assigning Flamingo nXt material \"{0}\" to layer \"{1}\" (msg {2})\n", 594),
                                                                                  strName, strLayer, iReturnID));
            }
            // Returns true on success and on failure alike; the result is reported only through
            // the printed messages.
            return true;
        }
        
        public override Boolean OnDropOnRhinoView(MRhinoView pRhinoView, DataObject pDataObject, DragDropEffects dropEffect, System.Drawing.Point point)
        {
            return base.OnDropOnRhinoView(pRhinoView, pDataObject, dropEffect, point);
        }
        #endregion
    }
}
