using System;
using System.Collections.Generic;
using System.Linq;
using MIROZO.Rhino;
using MIROZO.OpenNURBS;
using System.Windows.Forms;
using TallaVel;
using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
    /// <summary>
    /// Drop target for material and plant files dragged from the plug-in's file list view. Material
    /// files are imported into the document and then assigned.
    /// </summary>
    public class CFlamingoNXtDropFileBrowserObject : MRhinoDropTarget
    {
        /// <summary>
        /// Bit flags that can be combined into a file type mask. kAll = 7 is 1 | 2 | 4.
        /// </summary>
        enum kFileType
        {
            kMaterialFile = 1,
            kPlantFile = 2,
            kGroundCover = 4,
            kAllPlants = kPlantFile | kGroundCover,
            kAll = 7
        };
        /// <summary>
        /// Set in OnDragEnter and read in CustomGeometryFilter; it holds only for the drag that is
        /// in progress.
        /// </summary>
        protected Boolean m_bApplyIsRenderableFilter = false;       // only apply if single file

        public CFlamingoNXtDropFileBrowserObject()
        {}

        /// <summary>
        /// Called when OLE operation begins, but before data is examined. suports only single material or plant file
        /// </summary>
        public override DragDropEffects OnDragEnter(IWin32Window pWnd, DataObject data, Keys dwKeyState, System.Drawing.Point point)
        {
            // Refuses the drag unless exactly one existing file of a known type is being dragged.
            if (String.IsNullOrEmpty(DragDropFromFileListView(data, (int)kFileType.kAll)))
            {
                return DragDropEffects.None;
            }

            // apply renderable filter for single material or plants
            m_bApplyIsRenderableFilter = !(String.IsNullOrEmpty(DragDropFromFileListView(data, (int)kFileType.kMaterialFile)));

            return base.OnDragEnter(pWnd, data, dwKeyState, point);
        }

        /// <summary>
        /// Called from CGeometryPicker::PickCallBack() when processing an pick that occurs because an OLE drag / drop / paste is in progress.
        /// </summary>
        /// <param name="rhObject">IRhinoObject being hovered over during OLE drag drop</param>
        /// <param name="geometry">IOnGeometry& for the above rhObject</param>
        /// <param name="component_index">IOnCOMPONENT_INDEX for the above rhObject and geometry</param>
        public override Boolean CustomGeometryFilter(IRhinoObject rhObject, IOnGeometry geometry, IOnCOMPONENT_INDEX component_index)
        {
            // rhObject is used here before the null check further down, so a null object is never
            // expected at this point.
            if (rhObject.IsReference())
            {
                return false;
            }

            if (m_bApplyIsRenderableFilter) // apply for single materials and single plants
            {
                return ((base.CustomGeometryFilter(rhObject, geometry, component_index)) && (Util.ObjectIsRenderable(rhObject)));
            }
            else if ((null != rhObject) && (IOn.object_type.light_object == rhObject.ObjectType()))
            {
                return false;
            }

            return base.CustomGeometryFilter(rhObject, geometry, component_index);
        }

        /// <summary>
        /// Check if data is a FlamingoNXtMaterialFileListViewDragData data object holding a single file of the requested types
        /// </summary>
        /// <param name="data">Drag drop data object to check for material</param>
        /// <param name="iFileType">combination of kFileType flags to accept</param>
        /// <returns>path to file if successful, or null if not</returns>
        private String DragDropFromFileListView(DataObject data, int iFileType)
        {
            if (data.GetDataPresent(typeof(FlamingoNXtMaterialFileListViewDragData)))
            {
                FlamingoNXtMaterialFileListViewDragData dragdata = data.GetData(typeof(FlamingoNXtMaterialFileListViewDragData)) as FlamingoNXtMaterialFileListViewDragData;
                if ((null != dragdata) && (null != dragdata.SelectedFiles))
                {
                    List<String> fileList = new List<string>(dragdata.SelectedFiles.Length);
                    foreach (String strFile in dragdata.SelectedFiles)
                    {
                        if (!String.IsNullOrEmpty(strFile) && System.IO.File.Exists(strFile))
                        {
                            if (((int)kFileType.kMaterialFile) == ((int)kFileType.kMaterialFile & iFileType))
                            {
                                String strExt = System.IO.Path.GetExtension(strFile);
                                // Extensions are compared without regard to case, so a file ending
                                // in ".ARMATERIAL" also matches.
                                if (String.Compare(strExt, ".ArMaterial", true) == 0)
                                {
                                    fileList.Add(strFile);
                                }
                            }
                            if (((int)kFileType.kPlantFile) == ((int)kFileType.kPlantFile & iFileType))
                            {
                                String strExt = System.IO.Path.GetExtension(strFile);
                                if (String.Compare(strExt, ".ArPlant", true) == 0)
                                {
                                    fileList.Add(strFile);
                                }
                            }
                            if (((int)kFileType.kGroundCover) == ((int)kFileType.kGroundCover & iFileType))
                            {
                                String strExt = System.IO.Path.GetExtension(strFile);
                                if (String.Compare(strExt, ".ArGroundCover", true) == 0)
                                {
                                    fileList.Add(strFile);
                                }
                            }
                        }
                    }

                    // A file matches at most one extension, so the count here is the number of
                    // distinct matching files.
                    if (1 == fileList.Count)
                    {
                        return fileList[0];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Check to see if drop data is associated with a single material file, and import it into the current Flamingo nXt doc.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="doc">Flamingo nXt current doc to use</param>
        /// <returns>id of the imported material, or Guid.Empty on failure</returns>
        private Guid ExtractDropMaterial(DataObject data, DragDropEffects dropEffect, out CFlamingoNXtArDoc doc)
        {
            doc = null;
            Guid guidDropMaterial = Guid.Empty;
            try
            {
                String strMat = DragDropFromFileListView(data, (int)kFileType.kMaterialFile);
                if (String.IsNullOrEmpty(strMat))
                {
                    // A modal message box is shown while the drop is being processed; the method
                    // then returns Guid.Empty.
                    MessageBox.Show(RhUtil.RhinoApp().MainWnd(),
                        Localization.LocalizeString("You can only drop a single material on an object", 595),
                        Localization.LocalizeString("Flamingo nXt Drag Drop Error", 596), MessageBoxButtons.OK, MessageBoxIcon.Information);

                }
                else
                {
                    doc = Util.ActiveDoc();
                    if (null == doc)
                    {
                        MessageBox.Show(RhUtil.RhinoApp().MainWnd(),
                            Localization.LocalizeString("Unable to determine current Flamingo nXt doc", 597),
                            Localization.LocalizeString("Flamingo nXt Drag Drop Error", 598), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        // The file is read into a temporary material first, so a failed import
                        // leaves the document unchanged.
                        CFlamingoNXtArMaterials.CArMaterial material = doc.Materials.NewTempMaterial("");
                        if (null != material)
                        {
                            material.UseAdvancedEditor = true; // asume advanced if dropped from UI
                            Guid guidRebasedMaterialOnDoc = Guid.Empty;
                            // The second argument is true only when Ctrl is not held down. The out
                            // id is not empty when the import resolves to a material that already
                            // exists in the document.
                            if (material.Import(strMat, (false == ArNxtUtil.IsControlKeyDown), null, out guidRebasedMaterialOnDoc))
                            {
                                if (Guid.Empty == guidRebasedMaterialOnDoc)
                                {
                                    // An empty id means there is no existing material to update,
                                    // so the imported material is added as a new one.
                                    CFlamingoNXtArMaterials.ICArMaterial docMaterial = doc.Materials.AddMaterial(material);
                                    if (null != docMaterial)
                                    {
                                        guidDropMaterial = docMaterial.ID;
                                    }
                                }
                                else if (doc.Materials.ModifyMaterial(material, guidRebasedMaterialOnDoc))
                                {
                                    guidDropMaterial = guidRebasedMaterialOnDoc;
                                }
                            }
                            material = null;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                RhUtil.RhinoApp().Print(String.Format(Localization.LocalizeString("Flamingo nXt Drag drop exception caught: \"{0}\"\n", 599), err.Message));

                guidDropMaterial = Guid.Empty;
            }
            return guidDropMaterial;
        }


        /// <summary>
        /// Called before any clipboard or drag and drop data objects are examined for content
        /// </summary>
        /// <param name="data">clipboard or drag and drop data object that is about to be thoroughly examined</param>
        /// <returns>true if the custom formats in data are supported by this drag/drag/paste target</returns>
        public override bool SupportDataObject(DataObject data)
        {
            // Accepts the data only when it holds exactly one existing file of any supported type.
            return (!String.IsNullOrEmpty(DragDropFromFileListView(data, (int)kFileType.kAll)));
        }

        /// <summary>
        /// Called when the drag starts. No data has been examined.
        /// May be called multiple times while dragging over;
        /// you need to do the necessary checks yourself for every object.
        /// </summary>
        public override DragDropEffects OnDragOver(IWin32Window pWnd, DataObject pDataObject, Keys dwKeyState, System.Drawing.Point point)
        {
            return base.OnDragOver(pWnd, pDataObject, dwKeyState, point);
        }

        /// <summary>
        /// Called when OLE calls the "drop" method. Some basic validation has been performed, but not as much as in the other methods.
        /// You may have multiple active targets; you need to validate the drop yourself in this method.
        /// Will *not* be called if OnDropOnObject, OnDropOnLayerListCtrl, OnDropOnRhinoViewCtrl are defined in subclass.
        /// </summary>
        public override bool OnDrop(IWin32Window pWnd, DataObject pDataObject, DragDropEffects dropEffect, System.Drawing.Point point)
        {
            return base.OnDrop(pWnd, pDataObject, dropEffect, point);
        }

        /// <summary>
        /// Will *not* be called if OnDropOnObject, OnDropOnLayerListCtrl, OnDropOnRhinoViewCtrl are defined in subclass
        /// </summary>
        public override DragDropEffects OnDropEx(IWin32Window pWnd, DataObject pDataObject, DragDropEffects dropDefalt, DragDropEffects dropList, System.Drawing.Point point)
        {
            return base.OnDropEx(pWnd, pDataObject, dropDefalt, dropList, point);
        }


        /// <summary>
        /// Called when a drop is performed onto a Rhinon object. Be aware that if you perform a data conversion on the pData argument,
        /// the clipboard/drag and drop will retain the data converted into. For example, after CF_TEXT is converted into CF_HDROP,
        /// a single text file becomes a list of files.
        /// </summary>
        /// <returns>true to update/redraw on view if any changes were made, false otherwise</returns>
        public override Boolean OnDropOnObject(IRhinoObjRef obj_ref, MRhinoView pRhinoView, DataObject data,
                                         DragDropEffects dropEffect, System.Drawing.Point point)
        {
            Boolean bresult = false;

            // A null object reference or an object that cannot be rendered is refused with a
            // message box and gives false.
            if ((null == obj_ref) || (false == Util.ObjectIsRenderable(obj_ref.Object())))
            {
                MessageBox.Show(RhUtil.RhinoApp().MainWnd(),
                    Localization.LocalizeString("Unable to drop on object that is not renderable", 600),
                    Localization.LocalizeString("Flamingo nXt Drag Drop Error", 601), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // A ground cover file dropped on an object is not handled and gives false; any
                // other single file goes on to the material import.
                String strPlant = DragDropFromFileListView(data, (int)kFileType.kGroundCover);
                if (String.IsNullOrEmpty(strPlant))
                {
                    CFlamingoNXtArDoc doc = null;
                    Guid          guidMaterial = ExtractDropMaterial(data, dropEffect, out doc);
                    String        strMatName   = Localization.LocalizeString("unknown",602);
                    if (Guid.Empty != guidMaterial && null != doc)
                    {
                        // The material is assigned only when the import produced an id and a
                        // document was found.
                        bresult = doc.Materials.AssignFlamingonXtMaterialToObject(guidMaterial, obj_ref, false, false);
                    }

                    if (bresult)
                    {
                        CFlamingoNXtArMaterials.ICArMaterial cMat = (null == doc)? null : doc.Materials.Material(guidMaterial);
                        if ((null != cMat) && !String.IsNullOrEmpty(cMat.Name))
                        {
                            strMatName = cMat.Name;
                        }
                        RhUtil.RhinoApp().Print(String.Format(Localization.LocalizeString("Material \"{0}\" assigned to object\n",603), strMatName));
                    }
                }
                else
                {
                    bresult = false;
                }
            }
            return bresult;
        }


        /// <summary>
        /// Called when a material file is dropped on a layer in the layer list
        /// </summary>
        public override bool OnDropOnLayerListCtrl(IWin32Window pLayerListCtrl, Int32 nLayerIndex,
                                                                                   DataObject data,
                                                                                   DragDropEffects dropEffect, System.Drawing.Point point)
        {
            Boolean bSuccess = false;
            try
            {
                String strLayer  = Localization.LocalizeString("**Layer name error**",604);
                String strName   = Localization.LocalizeString("**Material name error**",605);
                Int32  iReturnID = 0;
                // As in the library target, iReturnID counts how many checks passed and is printed
                // in the final message.
                if (nLayerIndex >= 0)
                {
                    iReturnID++;
                    IRhinoDoc rhDoc = RhUtil.RhinoApp().ActiveDoc();
                    if ((null != rhDoc) && (nLayerIndex < rhDoc.m_layer_table.LayerCount()))
                    {
                        iReturnID++;
                        strLayer = rhDoc.m_layer_table[nLayerIndex].m_name;
                        CFlamingoNXtArDoc doc = null;
                        // The file is imported before the assignment, so the material can end up
                        // in the document even if assigning it to the layer then fails.
                        Guid          guidMaterial = ExtractDropMaterial(data, dropEffect, out doc);
                        if (null != doc)
                        {
                            iReturnID++;
                            if (Guid.Empty != guidMaterial)
                            {
                                iReturnID++;
                                CFlamingoNXtArMaterials.ICArMaterial cMat = doc.Materials.Material(guidMaterial);
                                if(null != cMat)
                                {
                                    strName = cMat.Name;
                                }

                                bSuccess = doc.Materials.AssignFlamingonXtMaterialToLayer(guidMaterial, nLayerIndex, false);
                                if (bSuccess)
                                {
                                    RhUtil.RhinoApp().Print(String.Format(Localization.LocalizeString("Material \"{0}\" assigned to layer {1}\n",606), strName, strLayer));
                                }
                            }
                        }
                    }
                }

                if (bSuccess)
                {
                    RhUtil.RhinoApp().Print(String.Format(Localization.LocalizeString("Flamingo nXt material \"{0}\" assigned to layer \"{1}\" (msg {2})\n",607), strName, strLayer, iReturnID));
                }
                else
                {
                    RhUtil.RhinoApp().Print(String.Format(Localization.LocalizeString("Error assigning Flamingo nXt material \"{0}\" to layer \"{1}\" (msg {2})\n",608),strName, strLayer, iReturnID));
                }
            }
            catch (Exception err)
            {
                Util.PrintExceptionMessage(err);
            }
    
           // Unlike the library target, this returns the real result of the assignment.
           return bSuccess;
        }

        public override Boolean OnDropOnRhinoView(MRhinoView pRhinoView, DataObject data, DragDropEffects dropEffect, System.Drawing.Point point)
        {
            Boolean bresult = false;
            try
            {
                // move files from user control into browser

                // check for material file drop
                String strMatFile = DragDropFromFileListView(data, (int)kFileType.kMaterialFile);
                // A material file dropped on a view is imported into the material browser; the
                // cast assumes the browser control has that exact type.
                if (false == String.IsNullOrEmpty(strMatFile))
                {   // dropped materials on view - or control ctrl to replace browser

                    (Util.ControlPanel.MaterialBrowser as FlamingoNXtMaterialBrowserUserControl).ImportMaterialFile(strMatFile,true);
                }

                // Plant and ground cover files are checked but never acted on, so this always
                // returns false for them.
                String strLightLinkerFile = DragDropFromFileListView(data, (int)kFileType.kAllPlants);
                if (false == String.IsNullOrEmpty(strLightLinkerFile))
                {
                    if (Util.ActiveDoc() == null)
                    {
                        MessageBox.Show(RhUtil.RhinoApp().MainWnd(),
                            Localization.LocalizeString("Unable to determine current Flamingo nXt doc", 609),
                            Localization.LocalizeString("Flamingo nXt Drag Drop Error", 610), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        bresult = false; // not supported
                    }
                }
            }
            catch (Exception err)
            {
                RhUtil.RhinoApp().Print(String.Format(Localization.LocalizeString("Flamingo nXt Drag drop exception caught: \"{0}\"\n", 611), err.Message));
                bresult = false;
            }
            return bresult;
        }
    }
}
