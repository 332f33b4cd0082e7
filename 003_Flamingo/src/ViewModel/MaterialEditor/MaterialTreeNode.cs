/*
 * Represents one entry in the material editor tree. Each node records the material's node type,
 * content id, document runtime serial number, leaf flag, parent and display text, all fixed at
 * construction. It also holds bindable expansion, selection and Remove-enabled state. Children sit
 * in a lazily created list that MaterialTreeNodes.MakeTree fills and ExpandAll walks recursively.
 * Context-menu captions are looked up through Rhino localization against this assembly each time
 * they are read.
 */
using System.Collections.Generic;
using System.Reflection;
using Flamingo.DocObjects;
using Rhino.UI;
using System;

namespace Flamingo.ViewModel.MaterialEditor
{
  class MaterialTreeNode : BaseViewModel
  {
    bool m_remove_menu_item_is_enabled;
    List<MaterialTreeNode> m_nodes;
    bool m_expanded;
    bool m_selected;

    public MaterialTreeNode(FlamingoMaterialNodeType nodeType, Guid contentId, uint docRuntimeSerailNumber, bool isLeaf, MaterialTreeNode parent, string text)
    {
      NodeType = nodeType;
      ContentId = contentId;
      DocRuntimeSerailNumber = docRuntimeSerailNumber;
      IsLeaf = isLeaf;
      // Only composite (non-leaf) nodes start with Remove enabled; a leaf made for a plain
      // material starts with it disabled.
      RemoveMenuItemIsEnabled = !isLeaf;
      Parent = parent;
      Text = text;
    }

    public FlamingoMaterialNodeType NodeType { get; private set; }
    public Guid ContentId { get; private set; }
    public uint DocRuntimeSerailNumber { get; private set; }
    public bool IsLeaf { get; private set; }
    public MaterialTreeNode Parent { get; private set; }
    public string Text { get; private set; }

    public bool RemoveMenuItemIsEnabled
    {
      get { return m_remove_menu_item_is_enabled; }
      set { SetProperty(() => RemoveMenuItemIsEnabled, value, ref m_remove_menu_item_is_enabled); }
    }

    public IList<MaterialTreeNode> Nodes
    {
      // The list is created on first access, so callers and ExpandAll can enumerate it or add to
      // it without a null check, and a leaf simply yields an empty list.
      get { return m_nodes ?? (m_nodes = new List<MaterialTreeNode>()); }
    }

    public void ExpandAll()
    {
      // This node is set before the recursion, so the whole subtree ends up expanded from the top
      // down, to the depth of the nested composite materials.
      IsExpanded = true;
      foreach (MaterialTreeNode tn in Nodes)
      {
        tn.ExpandAll();
      }
    }

    public bool IsExpanded
    {
      get { return m_expanded; }
      set { SetProperty(() => IsExpanded, value, ref m_expanded); }
    }

    public bool IsSelected
    {
      get { return m_selected; }
      set { SetProperty(() => IsSelected, value, ref m_selected); }
    }

    /// <summary>
    /// Every LocalizeString call below is given this assembly, so lookups resolve against this
    /// plugin's own strings.
    /// </summary>
    Assembly LocalizationAssembly { get { return typeof(MaterialTreeNode).Assembly; } }

    #region Localization
    public string ContextMenuAngularBlend { get { return Localization.LocalizeString("Angular Blend...", LocalizationAssembly, 461); } }
    public string ContextMenuBlend { get { return Localization.LocalizeString("Blend...", LocalizationAssembly, 462); } }
    public string ContextMenuBlendMarble { get { return Localization.LocalizeString("Blend...", LocalizationAssembly, 463); } }
    public string ContextMenuGranite { get { return Localization.LocalizeString("Granite...", LocalizationAssembly, 464); } }
    public string ContextMenuMarble { get { return Localization.LocalizeString("Marble...", LocalizationAssembly, 465); } }
    public string ContextMenuTile { get { return Localization.LocalizeString("Tile...", LocalizationAssembly, 466); } }
    public string ContextMenuWood { get { return Localization.LocalizeString("Wood...", LocalizationAssembly, 467); } }
    public string ContextMenuRemove { get { return Localization.LocalizeString("Remove", LocalizationAssembly, 468); } }
    #endregion
  }
}
