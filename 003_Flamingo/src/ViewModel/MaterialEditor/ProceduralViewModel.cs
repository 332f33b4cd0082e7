/*
 * Drives the procedural material editor panel. It keeps a tree of material nodes, tracks which
 * node is being edited, shows the sub-panel that fits the selected node, and mirrors node
 * parameters into bindable properties. BeginDisplayData narrows the content list to the first
 * Flamingo material. EndDisplayData records that material's id and document serial number, builds
 * the tree, selects the first node and loads values through FromFlamingoMaterial. Most value
 * setters go through SetHelper, which resolves the edited node from ChildNodeId, m_edit_materail
 * and m_edit_document, writes the material, then reselects the matching tree node in the
 * procedural panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

using Flamingo.DocObjects;
using Flamingo.InteropWrappers.Rhino6SDK;
using Flamingo.UI;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.UI;
using Rhino.UI.Controls;

using RhinoWindows.Controls;

namespace Flamingo.ViewModel.MaterialEditor
{
    /// <summary>
    /// Instances also serve as data context of the per-node sub-panels;
    /// SetUserInterfaceSectionTreePos pushes the current node's values into those instances.
    /// </summary>
    internal class ProceduralViewModel : SimpleViewModel
    {
        /// <summary>
        /// Runtime serial number of the document that owns the edited material; 0 while nothing is
        /// being edited. GetEditMaterial resolves the document from it.
        /// </summary>
        private uint m_edit_document;
        /// <summary>
        /// Id of the top-level edited material; GetEditMaterial uses it whenever ChildNodeId is
        /// empty.
        /// </summary>
        private Guid m_edit_materail = Guid.Empty;

        public ProceduralViewModel()
        {
            // The begin handler runs before the base display pass and the end handler after it, so
            // the edit state is cleared first and rebuilt last.
            BeginDisplayData += OnBeginDisplayData;
            EndDisplayData += OnEndDisplayData;
        }

        /// <summary>
        /// Registers the two lock-ratio flags as bool fields so they can be read and written
        /// through the field mechanism; LockJointRatio writes WeightLockRatio through
        /// SetFieldValue.
        /// </summary>
        protected override void AddFieldKeys()
        {
            base.AddFieldKeys();

            AddFieldKey(FlamingoRenderMaterial.Keys.ScaleLockRatio, ModelField.FieldDataType.Bool, string.Empty);
            AddFieldKey(FlamingoRenderMaterial.Keys.WeightLockRatio, ModelField.FieldDataType.Bool, string.Empty);
        }

        /// <summary>
        /// Clears the edit state, then reduces the list to the first Flamingo material so the base
        /// display pass sees only that material, and points ChildNodeId at it. With no such
        /// material the list is left as it was and the state stays cleared.
        /// </summary>
        private void OnBeginDisplayData(List<RenderMaterial> contentList)
        {
            m_edit_materail = Guid.Empty;
            m_edit_document = 0;

            var editMaterial = GetEditMaterial(contentList);
            if (editMaterial == null)
                return;

            ChildNodeId = editMaterial.Id;

            contentList.Clear();
            contentList.Add(editMaterial);
        }

        /// <summary>
        /// Rebuilds the tree after the base display pass; an empty or null list, or one without a
        /// Flamingo material, leaves the tree empty.
        /// </summary>
        private void OnEndDisplayData(List<RenderMaterial> contentList)
        {
            Nodes.Clear();

            if ((contentList == null) || (contentList.Count < 1))
                return;

            var editMaterial = GetEditMaterial(contentList);
            if (editMaterial == null)
                return;

            // The id and serial number must be stored before the first node is selected, because
            // the SelectedNode setter shows pages, which resolves the edit material through
            // GetEditMaterial.
            m_edit_materail = editMaterial.Id;
            // Emptying ChildNodeId makes GetEditMaterial fall back to m_edit_materail until a node
            // is selected.
            ChildNodeId = Guid.Empty;
            m_edit_document = FlamingoDoc.RhinoDocRuntimeSerialNumber(editMaterial.Document);

            var doc = FlamingoDoc.FromRhinoDoc(editMaterial.Document);
            // Factor between displayed and stored units for scale, tile joints and vary origin,
            // for example factor 10 turns a stored 25 into a shown 2.5; it is 1 when the document
            // has no Flamingo data.
            m_scale_factor = doc == null ? 1.0f : (float) doc.GetRhinoDocScale(true);

            Nodes.BuildTree(editMaterial);

            if (Nodes.Count > 0)
            {
                // Assigning SelectedNode runs its setter, which sets ChildNodeId to the node's
                // content id and shows the matching pages.
                Nodes[0].IsSelected = true;
                SelectedNode = Nodes[0];
            }

            FromFlamingoMaterial(editMaterial);
        }

        /// <summary>
        /// Copies the material's parameters into backing fields and raises change notifications
        /// directly rather than through the setters, so no value is written back to the material.
        /// SuspendSetFieldModifyMaterial is forced true for the copy and restored to its earlier
        /// value afterwards. A null material only disables the Marble controls.
        /// </summary>
        private void FromFlamingoMaterial(FlamingoRenderMaterial editMaterial)
        {
            if (editMaterial == null)
            {
                MarbleIsEnabled = false;
                return;
            }

            bool suspended = SuspendSetFieldModifyMaterial;
            SuspendSetFieldModifyMaterial = true;

            // AngularBlend node values

            m_angular_blend_start = ClampAngularBlendValue(editMaterial.AngularBlendStart);
            // The end angle is clamped to 0 through π/2 and raised to at least the start, so start
            // ≤ end holds; a start of 1.0 rad with a stored end of 0.5 rad gives an end of 1.0
            // rad.
            m_angular_blend_end = Math.Max(m_angular_blend_start, ClampAngularBlendValue(editMaterial.AngularBlendEnd));

            // Slider bounds are in degrees. The end's minimum always follows the start, but the
            // start's maximum is only lowered when end exceeds start; otherwise it keeps its
            // earlier value, 90 by default.
            AngularBlendEndMin = Convert.RadianToDegree(m_angular_blend_start);
            if (m_angular_blend_end > m_angular_blend_start)
                AngularBlendStartMax = Convert.RadianToDegree(m_angular_blend_end);

            RaisePropertyChanged(() => AngularBlendStart);
            RaisePropertyChanged(() => AngularBlendEnd);

            // Marble node values

            MarbleIsEnabled = true;

            ScaleLockRatioThreeState = false;
            // Writing the backing field directly keeps SetHelper from pushing the value back into
            // the material.
            m_scale_lock_ratio = editMaterial.ScaleLockRatio;
            RaisePropertyChanged(() => ScaleLockRatio);

            var scale = editMaterial.Scale;

            m_scale[0] = scale.X;
            m_scale[1] = scale.Y;
            m_scale[2] = scale.Z;

            RaisePropertyChanged(() => ScaleX);
            RaisePropertyChanged(() => ScaleY);
            RaisePropertyChanged(() => ScaleZ);

            m_weight = editMaterial.Weight;
            RaisePropertyChanged(() => Weight);

            m_blend = editMaterial.Blend;
            RaisePropertyChanged(() => Blend);

            m_turbulence = editMaterial.Turbulence;
            RaisePropertyChanged(() => Turbulence);

            m_veneer = editMaterial.Veneer;
            RaisePropertyChanged(() => Veneer);

            // Tile node values

            m_tile_joint[0] = (1.0f - editMaterial.Weight) * m_scale[0];
            m_tile_joint[1] = (1.0f - editMaterial.WeightY) * m_scale[1];

            RaisePropertyChanged(() => TileJointH);
            RaisePropertyChanged(() => TileJointV);

            SetInitialPropertyValue(() => LockJointRatio, ref m_lock_joint_ratio, editMaterial.WeightLockRatio);

            LockJointRatioThreeState = false;

            SetInitialPropertyValue(() => TileOffset, ref m_tile_offset, editMaterial.Offset);

            // Marble, Granite, Wood, and Tile node values

            m_vary_color4_f = editMaterial.VaryColor;
            RaisePropertyChanged(() => VaryColorR);
            RaisePropertyChanged(() => VaryColorG);
            RaisePropertyChanged(() => VaryColorB);

            m_vary_origin = editMaterial.VaryOrigin;
            RaisePropertyChanged(() => VaryTileX);
            RaisePropertyChanged(() => VaryTileY);
            RaisePropertyChanged(() => VaryTileZ);

            // Blend node values

            m_blend_reverse_image = editMaterial.BlendReverseImage;
            m_blend_use_alpha = editMaterial.BlendUseAlpha;
            m_blend_use_image = editMaterial.BlendUseImage;
            // Empty when the material has no blend texture.
            m_blend_image_file_name = editMaterial.BlendTexture == null ? string.Empty : editMaterial.BlendTexture.FileName;

            // Image controls are enabled exactly when the blend uses an image; this also sets
            // BlendEnableEditControls to the opposite value.
            BlendEnableImageControls = editMaterial.BlendUseImage;

            RaisePropertyChanged(() => BlendReverseImage);
            RaisePropertyChanged(() => BlendUseAlpha);
            RaisePropertyChanged(() => BlendUseImage);
            RaisePropertyChanged(() => BlendImageFileName);

            // Restores the caller's suspend state instead of forcing false, so nested suspensions
            // stay intact.
            SuspendSetFieldModifyMaterial = suspended;
        }

        // Tree controls

        private MaterialTreeNodes m_material_tree_nodes;

        public MaterialTreeNodes Nodes
        {
            // Created on first use so the tree exists before any display pass.
            get { return m_material_tree_nodes ?? (m_material_tree_nodes = new MaterialTreeNodes()); }
        }

        /// <summary>
        /// Collapses the branch at the edited node. A native copy of the whole top-level material
        /// is built together with a search map that gives the edited node's level and path. Leaves
        /// are refused with a message. The collapsed tree is written back from the root, an update
        /// is forced, and the top-level node is reselected.
        /// </summary>
        public void RemoveSelectedTreeNode()
        {
            var editMaterial = GetEditMaterial();
            if (editMaterial == null)
                return;

            var topLevelParentMaterial = editMaterial.TopLevelParent as FlamingoRenderMaterial;
            if (topLevelParentMaterial == null)
                return;

            // The native copy is disposed when the block ends, including on each early return.
            using (var selectedChildMaterial = new FlamingoMaterial())
            {
                // The root's id, not the edited node's, is kept for reselection because the
                // collapsed branch no longer exists as a separate node.
                var selectedNodeId = topLevelParentMaterial.Id;
                var selectedNodeDocumentId = FlamingoDoc.RhinoDocRuntimeSerialNumber(topLevelParentMaterial.Document);

                var searchMap = new FlamingoRenderMaterial.FlamingoMaterialTreeMap(topLevelParentMaterial, selectedChildMaterial);
                FlamingoRenderMaterial.ToFlamingoMaterial(false, topLevelParentMaterial, selectedChildMaterial, searchMap);

                // Null when the edited node is not in the map; nothing is changed then.
                var values = searchMap.FindContent(editMaterial.Id, selectedNodeDocumentId);
                if (values == null)
                    return;

                selectedChildMaterial.SetTreePosition(values.Level, values.Path);
                if (selectedChildMaterial.IsLeaf)
                {
                    MessageBox.Show (
                        Localization.LocalizeString ("Can't delete a material leaf.", this, 201),
                        Localization.LocalizeString ("Flamingo Remove Branch Error", this, 202)
                    );
                    return;
                }

                UnsafeNativeMethods.CArMaterial_CollapseNode(selectedChildMaterial.NonConstPointer);
                // Moving to the root before the write-back makes the whole tree, not just the
                // collapsed branch, the source of the update.
                selectedChildMaterial.SetTreePosition(FlamingoMaterialTreePostion.Root);

                topLevelParentMaterial.FromFlamingoMaterialCurrentPostion(
                    selectedChildMaterial,
                    true,
                    RenderContent.ChangeContexts.Ignore
                );

                ForceNodeTypeChangeToUpdate(topLevelParentMaterial);

                var node = FindNode(selectedNodeId, selectedNodeDocumentId);
                if (node == null)
                    return;

                node.IsSelected = true;
                SelectedNode = node;
            }
        }

        /// <summary>
        /// Two nested change scopes: the inner one, in the Ignore context, sets Color to empty and
        /// is closed first; the outer one, in the UI context, restores the original color and is
        /// closed last. The color ends unchanged, but a change is recorded in the UI context.
        /// Materials without a Color field are left alone.
        /// </summary>
        private static void ForceNodeTypeChangeToUpdate(FlamingoRenderMaterial material)
        {
            Color4f currentColor;

            if (!material.Fields.TryGetValue(FlamingoRenderMaterial.Keys.Color, out currentColor))
                return;

            Interop.InteropBeginChange(material, RenderContent.ChangeContexts.UI);
            Interop.InteropBeginChange(material, RenderContent.ChangeContexts.Ignore);

            Interop.SetField(material, FlamingoRenderMaterial.Keys.Color, Color4f.Empty, RenderContent.ChangeContexts.Ignore);
            Interop.InteropEndChange(material);

            Interop.SetField(material, FlamingoRenderMaterial.Keys.Color, currentColor, RenderContent.ChangeContexts.UI);
            Interop.InteropEndChange(material);
        }

        /// <summary>
        /// Turns the edited node into a node of the given type. Only the edited material is copied
        /// to native form, without a search map, so the new node is created at that material's own
        /// root. After the write-back and forced update, the tree is rebuilt from the top-level
        /// parent and the edited node's id is reselected. Empty node types are ignored.
        /// </summary>
        public void NewTreeNode(FlamingoMaterialNodeType nodeType)
        {
            if (nodeType == FlamingoMaterialNodeType.Empty)
                return;

            var editMaterial = GetEditMaterial();
            if (editMaterial == null)
                return;

            using (var selectedChildMaterial = new FlamingoMaterial())
            {
                var selectedNodeId = editMaterial.Id;
                var selectedNodeDocumentId = FlamingoDoc.RhinoDocRuntimeSerialNumber(editMaterial.Document);

                FlamingoRenderMaterial.ToFlamingoMaterial(false, editMaterial, selectedChildMaterial, null);

                selectedChildMaterial.SetTreePosition(FlamingoMaterialTreePostion.Root);

                UnsafeNativeMethods.CArMaterial_CreateNode(
                    selectedChildMaterial.NonConstPointer,
                    ConvertEnum.ToArMaterialNodeType(nodeType)
                );

                editMaterial.FromFlamingoMaterialCurrentPostion(
                    selectedChildMaterial,
                    true,
                    RenderContent.ChangeContexts.Ignore
                );

                ForceNodeTypeChangeToUpdate(editMaterial);

                var topLevelParentMaterial = editMaterial.TopLevelParent as FlamingoRenderMaterial;
                // Without a Flamingo top-level parent the tree is not rebuilt, though the material
                // has already changed.
                if (topLevelParentMaterial == null)
                    return;

                // Rebuilding from the top-level material makes the new node appear in the tree.
                Nodes.BuildTree(topLevelParentMaterial);

                var node = FindNode(selectedNodeId, selectedNodeDocumentId);
                if (node == null)
                    return;

                node.IsSelected = true;
                SelectedNode = node;
            }
        }

        // Image

        public MaterialTreeNode SelectedNode
        {
            get { return m_selected_node; }
            set
            {
                // ChildNodeId is updated before the pages are shown because ShowPages resolves the
                // edit material from it; a null node empties ChildNodeId, and ShowOrHidePages then
                // returns without changing any page.
                ChildNodeId = value == null ? Guid.Empty : value.ContentId;

                m_selected_node = value;
                ShowOrHidePages(m_selected_node);

                RaisePropertyChanged(() => SelectedNode);
            }
        }

        private MaterialTreeNode m_selected_node;

        /// <summary>
        /// Signature of a per-property write: SetHelper passes the edit material, the component
        /// index, the backing field by reference, the new value and extra data, such as a property
        /// name for SetPropertyHelper.
        /// </summary>
        private delegate void SetHelperDelegate<T> (FlamingoRenderMaterial material, int index, ref T member, T value, object data);

        /// <summary>
        /// Pages shown only while a leaf node is selected.
        /// </summary>
        private static readonly Type[] g_leaf_pages =
        {
            typeof(MaterialAdvancedWpfHost),
            typeof(MaterialTransparencyWpfHost),
            typeof(MaterialTexturesWpfHost)
        };

        /// <summary>
        /// Leaf pages are shown exactly when the node is a leaf. Among the procedural sections only
        /// the page for a non-leaf node's type is shown. A non-leaf Tile node shows the Tile page
        /// and hides the leaf pages. A leaf hides every procedural section, and a node type outside
        /// the switch shows none.
        /// </summary>
        private void ShowOrHidePages(MaterialTreeNode node)
        {
            if (node == null)
                return;

            ShowPages(g_leaf_pages, null, node.IsLeaf);

            Type pageToShow = null;

            if (!node.IsLeaf)
            {
                switch (node.NodeType)
                {
                    case FlamingoMaterialNodeType.Blend:
                        pageToShow = typeof(MaterialBlendWpfHost);
                        break;

                    case FlamingoMaterialNodeType.Granite:
                        pageToShow = typeof(MaterialGraniteWpfHost);
                        break;

                    case FlamingoMaterialNodeType.Wood:
                        pageToShow = typeof(MaterialWoodWpfHost);
                        break;

                    case FlamingoMaterialNodeType.AngularBlend:
                        pageToShow = typeof(MaterialAngularBlendWpfHost);
                        break;

                    case FlamingoMaterialNodeType.Tile:
                        pageToShow = typeof(MaterialTileWpfHost);
                        break;

                    case FlamingoMaterialNodeType.Marble:
                        pageToShow = typeof(MaterialMarbleWpfHost);
                        break;
                }
            }

            ShowPages(ProceduralSections, pageToShow, false);
        }

        /// <summary>
        /// Each page is found as a sibling of this panel's section by its type GUID, and missing
        /// ones are skipped. Each found page's view model is pointed at the edit material before
        /// its visibility is set, with field-to-material writes suspended meanwhile.
        /// </summary>
        private void ShowPages(IEnumerable<Type> pages, Type showPage, bool show)
        {
            var editMaterial = GetEditMaterial();
            bool suspended = SuspendSetFieldModifyMaterial;
            SuspendSetFieldModifyMaterial = true;

            foreach (var page in pages)
            {
                var section = Interop.GetSibling(CollapsibleSection, page.GUID);
                if (section == null)
                    continue;

                SetUserInterfaceSectionTreePos(section, editMaterial);
                Interop.Show(section, show || (page == showPage));
            }

            SuspendSetFieldModifyMaterial = suspended;
        }

        /// <summary>
        /// Returns the first Flamingo material in the list, or null for a null list or one without
        /// such a material.
        /// </summary>
        [Flamingo.nXt.Common.Annotations.CanBeNull]
        private FlamingoRenderMaterial GetEditMaterial(IEnumerable<RenderContent> contentList)
        {
            if (contentList == null)
                return null;

            return contentList.OfType<FlamingoRenderMaterial>().FirstOrDefault();
        }

        /// <summary>
        /// Resolves the node being edited: the selected child when ChildNodeId is set, else the
        /// top-level material, looked up in the document from m_edit_document. Content that is not
        /// a Flamingo material yields null.
        /// </summary>
        [Flamingo.nXt.Common.Annotations.CanBeNull]
        private FlamingoRenderMaterial GetEditMaterial()
        {
            var editContextContent = ChildNodeId == Guid.Empty ? m_edit_materail : ChildNodeId;

            var rhinoDoc = FlamingoDoc.RhinoDocFromRuntimeSerialNumber(m_edit_document);
            return RenderContent.FromId(rhinoDoc, editContextContent) as FlamingoRenderMaterial;
        }

        /// <summary>
        /// Points a page's view model at the material. Plain view models get a display pass wrapped
        /// in UpdateUseAdvancedEditorSuspended, with ChildNodeId assigned again after it.
        /// Procedural view models get a width label and turbulence visibility chosen by host type,
        /// then reload their values.
        /// </summary>
        private void SetUserInterfaceSectionTreePos(ICollapsibleSection section, FlamingoRenderMaterial material)
        {
            var wpfSection = section as WpfElementHost;
            var viewModel = (wpfSection?.FrameworkElement as System.Windows.Controls.UserControl)?.DataContext as SimpleViewModel;
            if (viewModel == null)
                return;

            viewModel.ChildNodeId = material?.Id ?? Guid.Empty;

            var proceduralVM = viewModel as ProceduralViewModel;
            if (proceduralVM == null)
            {
                viewModel.UpdateUseAdvancedEditorSuspended = true;
                viewModel.OnUserInterfaceDisplayData(section, new RenderContent[] { material });
                viewModel.UpdateUseAdvancedEditorSuspended = false;
                viewModel.ChildNodeId = material?.Id ?? Guid.Empty;
            }
            else
            {
                if (wpfSection is MaterialGraniteWpfHost)
                {
                    // Granite pages show a spot density label and hide turbulence; wood shows ring
                    // width and other hosts show vein width, both with turbulence visible.
                    proceduralVM.WidthText = Localization.LocalizeString ("Spot density:", this, 238);
                    proceduralVM.TurbulanceIsVisible = false;
                }
                else
                {
                    proceduralVM.WidthText = (wpfSection is MaterialWoodWpfHost) ? Localization.LocalizeString ("Ring width:", this, 239) : Localization.LocalizeString ("Vein width:", this, 240);
                    proceduralVM.TurbulanceIsVisible = true;
                }
                // The material is resolved from this instance's state, then loaded into the page's
                // instance.
                var editMaterial = GetEditMaterial();

                proceduralVM.ChildNodeId = material?.Id ?? Guid.Empty;

                proceduralVM.FromFlamingoMaterial(editMaterial);
            }
        }

        // Helper methods

        // This is meant to be called by those View Model property setters which
        // modify Content Fields (i.e. SetFieldValue). Before modifying the
        // field, it first obtains the child node of the root content on which
        // to perform the operation. If the specified child node does not exist,
        // then the function returns. After modifying to the field, it finds the
        // new child material for the specified child node, then, finally,
        // selects the tree node matching the new child node, if the tree node
        // exists.
        private void SetHelper<T>(int index, ref T member, T value, SetHelperDelegate<T> helper, object data = null)
        {
            // An unchanged value returns before the material is touched. SetHelper does not assign
            // the backing field itself; only a delegate can.
            if (member.Equals(value))
                return;

            var editMaterial = GetEditMaterial();
            if (editMaterial == null)
                return;

            // Captured before the write so the same node can be reselected once the tree reflects
            // the change.
            var selectedNodeId = editMaterial.Id;
            var selectedNodeDocumentId = FlamingoDoc.RhinoDocRuntimeSerialNumber(editMaterial.Document);

            helper(editMaterial, index, ref member, value, data);

            SetProceduralPanelSelectedTreeItem(selectedNodeId, selectedNodeDocumentId);
        }

        /// <summary>
        /// Sets the material property named by data through reflection; the name can differ from
        /// the view model's, as Offset does for TileOffset. It throws if data is not a non-empty
        /// string, no such property exists, or the property has no public setter.
        /// </summary>
        private static void SetPropertyHelper<T>(FlamingoRenderMaterial material, int index, ref T member, T value, object data)
        {
            var propertyName = data as string;

            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException("data");

            PropertyInfo propertyInfo = material.GetType().GetProperty(propertyName);
            if (propertyInfo == null)
                throw new Exception("Invalid property name");

            MethodInfo setMethod = propertyInfo.GetSetMethod();
            if (setMethod == null)
                throw new Exception("\"" + propertyName + "\" Property does not include a set method");

            setMethod.Invoke(material, new object[] { value });
        }

        // This selects the nearest matching tree node for the selected collapsible panel.
        // This is meant to be called by those View Model property setters which modify
        // Content Fields (i.e. SetFieldValue). After modifying to the field, it finds the
        // new child material for the specified child node, then, finally, selects the tree
        // node matching the new child node, if the tree node exists.
        private void SetProceduralPanelSelectedTreeItem(Guid childNodeId, uint childNodeDocumentId)
        {
            // The tree that is shown is reached through the procedural panel's data context, which
            // need not be this instance. If any link is missing or the node is not found, the
            // selection stays as it is.
            var section = CollapsibleSection == null
                ? null
                : Interop.GetSibling(CollapsibleSection, typeof(MaterialProceduralWpfHost).GUID);
            var proceduralPanel = section as MaterialProceduralWpfHost;
            var grid = proceduralPanel?.FrameworkElement as System.Windows.Controls.UserControl;
            var proceduralVM = grid?.DataContext as ProceduralViewModel;

            var node = proceduralVM?.FindNode(childNodeId, childNodeDocumentId);
            if (node == null)
                return;

            proceduralVM.SelectedNode = node;
        }

        /// <summary>
        /// Returns value limited to min through max, so ClampValue(1.5, 0, 1) is 1; when min
        /// exceeds max, min wins.
        /// </summary>
        private static float ClampValue(float value, float min, float max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        private MaterialTreeNode FindNode(Guid childNodeId, uint childNodeDocumentId)
        {
            return FindNode(childNodeId, childNodeDocumentId, Nodes);
        }

        /// <summary>
        /// Depth-first search that returns the first node matching both content id and document
        /// serial number; an empty id or serial number 0 finds nothing.
        /// </summary>
        private static MaterialTreeNode FindNode(Guid childNodeId, uint childNodeDocumentId, IEnumerable<MaterialTreeNode> nodes)
        {
            if ((nodes == null) || (childNodeId == Guid.Empty) || (childNodeDocumentId < 1))
                return null;

            foreach (var node in nodes)
            {
                if ((node.ContentId == childNodeId) && (node.DocRuntimeSerailNumber == childNodeDocumentId))
                    return node;

                var found = FindNode(childNodeId, childNodeDocumentId, node.Nodes);
                if (found != null)
                    return found;
            }

            return null;
        }

        // AngularBlend node

        private string m_width_text = Localization.LocalizeString("Width:", typeof(ProceduralViewModel).Assembly, 241);
        /// <summary>
        /// Label for the width control; SetUserInterfaceSectionTreePos sets it per page type.
        /// </summary>
        public string WidthText
        {
            get { return m_width_text; }
            set
            {
                SetProperty(() => WidthText, value, ref m_width_text);
            }
        }

        private bool m_trubulance_is_visible = true;
        public bool TurbulanceIsVisible
        {
            get { return m_trubulance_is_visible; }
            set
            {
                // TurbulenceVisibility is raised with it whenever SetProperty reports a change.
                if (SetProperty(() => TurbulanceIsVisible, value, ref m_trubulance_is_visible))
                    RaisePropertyChanged(() => TurbulenceVisibility);
            }
        }

        /// <summary>
        /// Binding value for visibility: "Visible" when turbulence is shown, else "Collapsed".
        /// </summary>
        public string TurbulenceVisibility
        {
            get
            {
                return TurbulanceIsVisible ? "Visible" : "Collapsed";
            }
        }

        // The AngularBlendStart and AngularBlendEnd values are displayed to the
        // user in degrees. Internally, they are set in Radians.
        private static float ClampAngularBlendValue(float value)
        {
            // The limits 0 and π/2 correspond to 0 and 90 degrees; 120 degrees entered becomes π/2
            // and shows as 90.
            return Math.Max(0.0f, Math.Min((float) (Math.PI / 2.0f), value));
        }

        private float m_angular_blend_start;
        public float AngularBlendStart
        {
            get { return Convert.RadianToDegree(m_angular_blend_start); }
            set
            {
                // The degree value is converted and clamped before SetHelper compares it with the
                // stored radians.
                var angle = ClampAngularBlendValue(Convert.DegreeToRadian(value));
                SetHelper(0, ref m_angular_blend_start, angle, SetPropertyHelper<float>, "AngularBlendStart");
            }
        }

        private float m_angular_blend_end;
        public float AngularBlendEnd
        {
            get { return Convert.RadianToDegree(m_angular_blend_end); }
            set
            {
                var angle = ClampAngularBlendValue(Convert.DegreeToRadian(value));
                SetHelper(0, ref m_angular_blend_end, angle, SetPropertyHelper<float>, "AngularBlendEnd");
            }
        }

        /// <summary>
        /// The angle controls step by one degree.
        /// </summary>
        public int AngularBlendIncrement
        {
            get { return 1; }
        }

        private float m_angular_blend_start_min;
        public float AngularBlendStartMin
        {
            get { return m_angular_blend_start_min; }
            set
            {
                SetProperty(() => AngularBlendStartMin, value, ref m_angular_blend_start_min);
            }
        }

        /// <summary>
        /// Default 90 degrees, the upper clamp limit, until FromFlamingoMaterial narrows it.
        /// </summary>
        private float m_angular_blend_start_max = 90;
        public float AngularBlendStartMax
        {
            get { return m_angular_blend_start_max; }
            set
            {
                SetProperty(() => AngularBlendStartMax, value, ref m_angular_blend_start_max);
            }
        }

        private float m_angular_blend_end_min;
        public float AngularBlendEndMin
        {
            get { return m_angular_blend_end_min; }
            set
            {
                SetProperty(() => AngularBlendEndMin, value, ref m_angular_blend_end_min);
            }
        }

        private float m_angular_blend_end_max = 90;
        public float AngularBlendEndMax
        {
            get { return m_angular_blend_end_max; }
            set
            {
                SetProperty(() => AngularBlendEndMax, value, ref m_angular_blend_end_max);
            }
        }

        // Marble node

        private bool m_marble_is_enabled = true;
        /// <summary>
        /// False only after FromFlamingoMaterial receives a null material.
        /// </summary>
        public bool MarbleIsEnabled
        {
            get { return m_marble_is_enabled; }
            set
            {
                SetProperty(() => MarbleIsEnabled, value, ref m_marble_is_enabled);
            }
        }

        private float m_scale_factor = 1.0f;
        private bool m_scale_lock_ratio = true;
        /// <summary>
        /// When true, SetScaleHelper keeps the X:Y:Z proportions while one component changes.
        /// </summary>
        public bool ScaleLockRatio
        {
            get { return m_scale_lock_ratio; }
            set { SetHelper(0, ref m_scale_lock_ratio, value, SetPropertyHelper, "ScaleLockRatio"); }
        }

        private bool m_scale_lock_ratio_three_state;
        public bool ScaleLockRatioThreeState
        {
            get { return m_scale_lock_ratio_three_state; }
            set { SetProperty(() => ScaleLockRatioThreeState, value, ref m_scale_lock_ratio_three_state); }
        }

        public float ScaleMin
        {
            get { return 0.0f; }
        }

        public float ScaleMax
        {
            // The largest decimal converted to float serves as the upper limit for scale input.
            get { return (float) decimal.MaxValue; }
        }

        public float ScaleInc
        {
            get { return 0.01f; }
        }

        /// <summary>
        /// Ratios Y/X and Z/Y from the stored scale before a change; scale (2, 4, 8) gives 2 and 2.
        /// </summary>
        private void ComputeScaleAspectRatios(out float xy, out float yz)
        {
            xy = m_scale[1] / m_scale[0];
            yz = m_scale[2] / m_scale[1];
        }

        /// <summary>
        /// Scale in stored units, already multiplied by m_scale_factor; indices 0 to 2 are X to Z.
        /// </summary>
        private readonly float[] m_scale = { 1.0f, 1.0f, 1.0f };

        /// <summary>
        /// Starts from the material's scale, replaces the changed component, then with the lock on
        /// rederives the others from the old ratios. For scale (2, 4, 8), setting X to 3 gives Y 6
        /// and Z 12, and setting Z to 4 gives Y 2 and X 1. An unchanged result returns before tile
        /// and texture-mapping updates.
        /// </summary>
        private void SetScaleHelper(FlamingoRenderMaterial material, int index, ref float member, float value, object data)
        {
            float aspectRatioXtoY;
            float aspectRatioYtoZ;
            ComputeScaleAspectRatios(out aspectRatioXtoY, out aspectRatioYtoZ);

            var scale = material.Scale;

            switch (index)
            {
                case 0:
                    scale.X = value;
                    break;

                case 1:
                    scale.Y = value;
                    break;

                default:
                    scale.Z = value;
                    break;
            }

            if (ScaleLockRatio)
            {
                switch (index)
                {
                    case 0:
                        scale.Y = value * aspectRatioXtoY;
                        scale.Z = scale.Y * aspectRatioYtoZ;
                        break;

                    case 1:
                        scale.X = value / aspectRatioXtoY;
                        scale.Z = scale.Y * aspectRatioYtoZ;
                        break;

                    default:
                        scale.Y = value / aspectRatioYtoZ;
                        scale.X = scale.Y / aspectRatioXtoY;
                        break;
                }
            }

            //Find TileNode and whether tile mode is active.
            var editMaterialNodeId = material.Id;
            var editMaterialDocumentId = FlamingoDoc.RhinoDocRuntimeSerialNumber(material.Document);

            // The edited node counts as a tile only if the tree holds a Tile node with its id and
            // document.
            var foundNode = FindNode(editMaterialNodeId, editMaterialDocumentId);
            var tileMode = foundNode != null && foundNode.NodeType == FlamingoMaterialNodeType.Tile;
            var tileJoint = m_tile_joint;

            if (material.Scale == scale)
                return;
            material.Scale = scale;

            // Joint widths stay fixed, so the tile weights are recomputed against the new scale.
            if (tileMode)
                TileAdjust (material, scale, tileJoint);

            var topLevelParentMaterial = material.TopLevelParent as FlamingoRenderMaterial;
            if (topLevelParentMaterial != null)
                FlamingoDoc.FromRhinoDoc (Rhino.RhinoDoc.ActiveDoc).UpdateTextureMapping (Rhino.RhinoDoc.ActiveDoc, topLevelParentMaterial);
        }

        private float GetScaleHelper(int index)
        {
            // Displayed value = stored ÷ factor.
            return m_scale[index] / m_scale_factor;
        }

        private void SetScaleHelper(int index, float value)
        {
            // Stored value = displayed × factor; with factor 10, entering 2.5 stores 25.
            SetHelper(index, ref m_scale[index], value * m_scale_factor, SetScaleHelper);
        }

        public float ScaleX
        {
            get { return GetScaleHelper(0); }
            set { SetScaleHelper(0, value); }
        }

        public float ScaleY
        {
            get { return GetScaleHelper(1); }
            set { SetScaleHelper(1, value); }
        }

        public float ScaleZ
        {
            get { return GetScaleHelper(2); }
            set { SetScaleHelper(2, value); }
        }

        /// <summary>
        /// Joint widths in stored units: index 0 is read by TileJointV and pairs with X and Weight,
        /// index 1 is read by TileJointH and pairs with Y and WeightY.
        /// </summary>
        private readonly float[] m_tile_joint = new float[2];

        private float m_weight;
        public float Weight
        {
            get { return 1.0f - m_weight; }
            // The control shows the inverse of the stored weight: entering 0.3 stores 0.7, and the
            // getter shows 0.3 again.
            set { SetHelper(0, ref m_weight, 1.0f - ClampValue(value, 0.0f, 1.0f), SetPropertyHelper, "Weight"); }
        }

        private float m_blend;
        public float Blend
        {
            get { return m_blend; }
            set { SetHelper(0, ref m_blend, ClampValue(value, 0.0f, 1.0f), SetPropertyHelper, "Blend"); }
        }

        private float m_turbulence;
        public float Turbulence
        {
            get { return m_turbulence; }
            // Turbulence is limited to 0 through 2, unlike the other factors, which are limited to
            // 0 through 1.
            set { SetHelper(0, ref m_turbulence, ClampValue(value, 0.0f, 2.0f), SetPropertyHelper, "Turbulence"); }
        }

        /// <summary>
        /// Nullable so the control can show a third, undetermined state.
        /// </summary>
        private bool? m_veneer = false;
        public bool? Veneer
        {
            get { return m_veneer; }
            set {  SetHelper(0, ref m_veneer, value, SetPropertyHelper, "Veneer"); }
        }

        private float m_tile_offset;
        public float TileOffset
        {
            get { return m_tile_offset; }
            set { SetHelper(0, ref m_tile_offset, ClampValue(value, 0.0f, 1.0f), SetPropertyHelper, "Offset"); }
        }

        private float GetTileJointHelper(int index)
        {
            return m_tile_joint[index] / m_scale_factor;
        }

        private void SetTileJointHelper(int index, float value)
        {
            // Negative widths become 0 before conversion to stored units.
            value = ClampValue(value, 0.0f, float.MaxValue) * m_scale_factor;
            SetHelper(index, ref m_tile_joint[index], value, SetTileJointHelper);
        }

        /// <summary>
        /// With the lock on, the other joint is scaled by the same factor: joints (0.4, 0.2) with
        /// index 0 set to 0.8 become (0.8, 0.4). When the current joint is 0, the other joint is
        /// set to 0. The tile weights are then recomputed from the material's scale.
        /// </summary>
        private void SetTileJointHelper (FlamingoRenderMaterial material, int index, ref float member, float value, object data)
        {
            var lockJointRatio = LockJointRatio;
            if (lockJointRatio.HasValue && (lockJointRatio.Value == true))
            {
                int anti_index = (index == 1) ? 0 : 1;

                if (m_tile_joint[index] == 0)
                    m_tile_joint[anti_index] = m_tile_joint[index];
                else
                    m_tile_joint[anti_index] = value * (m_tile_joint[anti_index] / m_tile_joint[index]);
            }

            m_tile_joint[index] = value;

            TileAdjust(material, material.Scale, m_tile_joint);
        }

        private void TileAdjust(FlamingoRenderMaterial material, Point3f scale, IList<float> tileJoint)
        {
            // Weight = 1 − joint ÷ scale, limited to 0 through 1; joint 0.4 with scale X 2 gives
            // 0.8, the inverse of the derivation in FromFlamingoMaterial.
            material.Weight = ClampValue(1.0f - tileJoint[0] / scale.X, 0.0f, 1.0f);
            material.WeightY = ClampValue(1.0f - tileJoint[1] / scale.Y, 0.0f, 1.0f);
        }

        public float TileJointH
        {
            get { return GetTileJointHelper(1); }
            set { SetTileJointHelper(1, value); }
        }

        public float TileJointV
        {
            get { return GetTileJointHelper(0); }
            set { SetTileJointHelper(0, value); }
        }

        private bool? m_lock_joint_ratio;
        public bool? LockJointRatio
        {
            get { return m_lock_joint_ratio; }
            // Written through the WeightLockRatio field registered in AddFieldKeys instead of
            // SetHelper, so no tree node is reselected afterwards.
            set { SetFieldValue(FlamingoRenderMaterial.Keys.WeightLockRatio, () => LockJointRatio, ref m_lock_joint_ratio, value); }
        }

        private bool m_lock_joint_ratio_three_state;
        public bool LockJointRatioThreeState
        {
            get { return m_lock_joint_ratio_three_state; }
            set { SetProperty(() => LockJointRatioThreeState, value, ref m_lock_joint_ratio_three_state); }
        }

        public float TileMinCxy
        {
            get { return 1.0f; }
        }

        // Vary color

        public float VaryColorR
        {
            get { return m_vary_color4_f.R; }
            set { SetVaryColor(0, value); }
        }

        public float VaryColorG
        {
            get { return m_vary_color4_f.G; }
            set { SetVaryColor(1, value); }
        }

        public float VaryColorB
        {
            get { return m_vary_color4_f.B; }
            set { SetVaryColor(2, value); }
        }

        private Color4f m_vary_color4_f = Color4f.Empty;
        private void SetVaryColor(int index, float value)
        {
            // Replaces one channel and keeps the others and alpha; any index above 1 targets blue.
            var desired = new Color4f(
                          (index == 0) ? value : m_vary_color4_f.R,
                          (index == 1) ? value : m_vary_color4_f.G,
                          (index > 1) ? value : m_vary_color4_f.B,
                          m_vary_color4_f.A);

            SetHelper(0, ref m_vary_color4_f, desired, SetPropertyHelper, "VaryColor");
        }

        public float VaryTileX
        {
            get { return GetVaryTileOrigin(0); }
            set { SetVaryTileOrigin(0, value, () => VaryTileX); }
        }

        public float VaryTileY
        {
            get { return GetVaryTileOrigin(1); }
            set { SetVaryTileOrigin(1, value, () => VaryTileY); }
        }

        public float VaryTileZ
        {
            get { return GetVaryTileOrigin(2); }
            set { SetVaryTileOrigin(2, value, () => VaryTileZ); }
        }

        private float GetVaryTileOrigin(int index)
        {
            // Index 0 is X, 1 is Y and any other is Z; the result is in displayed units.
            var pt = (index == 0) ? m_vary_origin.X : ((index == 1) ? m_vary_origin.Y : m_vary_origin.Z);
            return pt / m_scale_factor;
        }

        private void SetVaryTileOrigin<T>(int index, float value, System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {
            // Converts to stored units, then replaces one coordinate of the current origin.
            value *= m_scale_factor;

            var desired = new Point3f(
                          (index == 0) ? value : m_vary_origin.X,
                          (index == 1) ? value : m_vary_origin.Y,
                          (index > 1) ? value : m_vary_origin.Z);

            SetHelper(0, ref m_vary_origin, desired, SetPropertyHelper, "VaryOrigin");
        }

        private Point3f m_vary_origin = Point3f.Origin;

        // Blend node

        private bool m_blend_use_image;
        public bool BlendUseImage
        {
            get { return m_blend_use_image; }
            set { SetHelper(0, ref m_blend_use_image, value, SetPropertyHelper, "BlendUseImage"); }
        }

        private bool m_blend_use_alpha;
        public bool BlendUseAlpha
        {
            get { return m_blend_use_alpha; }
            set { SetHelper(0, ref m_blend_use_alpha, value,SetPropertyHelper, "BlendUseAlpha"); }
        }

        private bool m_blend_reverse_image;
        public bool BlendReverseImage
        {
            get { return m_blend_reverse_image; }
            set { SetHelper(0, ref m_blend_reverse_image, value, SetPropertyHelper, "BlendReverseImage"); }
        }

        private static void SetBlendImageFileNameHelper(FlamingoRenderMaterial material, int index, ref string member, string value, object data)
        {
            // Writes the file name into the blend image child texture; with no such child nothing
            // changes.
            var texture = material.FindChild(FlamingoRenderMaterial.Keys.BlendImage);
            if (texture == null)
                return;

            texture.Fields.Set (FlamingoRenderTexture.Keys.FileName, value);
        }

        private string m_blend_image_file_name = string.Empty;
        public string BlendImageFileName
        {
            get { return m_blend_image_file_name; }
            set { SetHelper(0, ref m_blend_image_file_name, value, SetBlendImageFileNameHelper); }
        }

        private bool m_blend_enable_edit_controls = false;
        /// <summary>
        /// Paired with BlendEnableImageControls as opposites; a change raises notifications for
        /// both.
        /// </summary>
        public bool BlendEnableEditControls
        {
            get { return m_blend_enable_edit_controls; }
            set
            {
                if (SetProperty (() => BlendEnableEditControls, value, ref m_blend_enable_edit_controls))
                    RaisePropertyChanged(() => BlendEnableImageControls);
            }
        }

        public bool BlendEnableImageControls
        {
            get { return !BlendEnableEditControls; }
            set { BlendEnableEditControls = !value; }
        }
    }
}
