/*
 * Turns a render material into the observable list of tree nodes that the material editor shows.
 * BuildTree clears the collection, then MakeTree recursively adds one node per material. A
 * material whose base and vein child slots both hold render materials becomes a composite node
 * with two children; anything else becomes a leaf. Labels for composite nodes and their two slots
 * come from a lazily built, localized table indexed by the material's node type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using Flamingo.DocObjects;
using Rhino;
using Rhino.UI;

namespace Flamingo.ViewModel.MaterialEditor {
  class MaterialTreeNodes : ObservableCollection<MaterialTreeNode>
  {
    static string[][] g_node_table;
    static string[][] NodeTable
    {
      get
      {
        var a = typeof(MaterialTreeNodes).Assembly;

        // The table is built once on first access and then reused. Each row is indexed by the
        // numeric FlamingoMaterialNodeType value: [0] is the composite's name, and [1] and [2] are
        // the labels MakeTree gives its base and vein children.
        return g_node_table ??
               (g_node_table = new[]
               {
                 // FlamingoMarbleNodeType
                 new[] { Localization.LocalizeString("Marble", a, 136), Localization.LocalizeString("Base", a, 214), Localization.LocalizeString("Vein", a, 215) },

                 // FlamingoGraniteNodeType
                 new[] { Localization.LocalizeString("Granite", a, 216), Localization.LocalizeString("Base", a, 217), Localization.LocalizeString("Spot", a, 218) },

                 // FlamingoWoodNodeType
                 new[] { Localization.LocalizeString("Wood", a, 219), Localization.LocalizeString("Base", a, 220), Localization.LocalizeString("Ring", a, 221) },

                 // FlamingoTileNodeType
                 new[] { Localization.LocalizeString("Tile", a, 222), Localization.LocalizeString("Base", a, 223), Localization.LocalizeString("Joint", a, 224) },

                 // FlamingoMaskedGraniteNodeType
                 new[] {Localization.LocalizeString("Granite", a, 225), Localization.LocalizeString("Base", a, 226), Localization.LocalizeString("Masked", a, 227) },

                 // FlamingoBlendNodeType
                 new[] { Localization.LocalizeString("Blend", a, 228), Localization.LocalizeString("First", a, 229), Localization.LocalizeString("Second", a, 230) },

                 // FlamingoClearFinishNodeType
                 new[] { Localization.LocalizeString("Clear Finish", a, 231), Localization.LocalizeString("Base", a, 232), Localization.LocalizeString("Coating", a, 233) },

                 // FlamingoAngularBlendNodeType
                 new[] { Localization.LocalizeString("Angular Blend", a, 234), Localization.LocalizeString("Inner", a, 235), Localization.LocalizeString("Outer", a, 236) } 
               });
      }
    }

    protected static string[] NodeStrings(FlamingoMaterialNodeType node)
    {
      var index = (int)node;
      // An out-of-range type yields null rather than throwing, and MakeTree then stops without
      // adding more nodes; for example, index 0 returns the Marble row.
      return index < 0 || index >= NodeTable.Length ? null : NodeTable[index];
    }

    public void DumpNodes()
    {
      DumpNodes(this, 0);
    }

    protected void DumpNodes(IEnumerable<MaterialTreeNode> nodes, int tab)
    {
      foreach (var tn in nodes)
      {
        var ts = string.Empty;
        for (var t = 0; t < tab; t++) ts += "\t";

        DumpNodes(tn.Nodes, tab + 1);
      }
    }

    public void BuildTree(FlamingoRenderMaterial material)
    {
      // Clearing first makes a rebuild replace the previous tree. The root node is added directly
      // to this collection with a null parent.
      Clear();
      MakeTree(material, null, this, string.Empty);

      foreach (var node in this)
        node.ExpandAll();
    }

    protected void MakeTree(FlamingoRenderMaterial material, MaterialTreeNode parent, IList<MaterialTreeNode> nodeList, string name)
    {
      if (nodeList == null) throw new ArgumentNullException("nodeList");
      if (material == null) throw new ArgumentNullException("material");

      var base_child = material.FindChild(FlamingoRenderMaterial.Keys.BaseChildSlot) as FlamingoRenderMaterial;
      var vein_child = material.FindChild(FlamingoRenderMaterial.Keys.VeinChildSlot) as FlamingoRenderMaterial;

      // A material counts as composite only when both child slots hold render materials. If either
      // is missing, the material becomes a leaf and its other child is not shown.
      var is_composite = (base_child != null && vein_child != null);
      var doc_runtime_serial_number = FlamingoDoc.RhinoDocRuntimeSerialNumber(material.Document);

      string[] node;

      MaterialTreeNode newParent;
      if (is_composite)
      {
        node = NodeStrings(material.NodeType);
        // An unknown composite type adds no node at all, so its whole subtree is left out of the
        // tree.
        if (node == null) return;

        // A top-level composite shows only its type name, while a nested one shows its slot label
        // followed by the type. For example, a Marble in the first slot of a Blend reads "First
        // (Marble)".
        var nm = DecorateName(string.IsNullOrEmpty(name) ? node[0] : name + " (" + node[0] + ")", false);
        newParent = new MaterialTreeNode(material.NodeType, material.Id, doc_runtime_serial_number, false, parent, nm);
        nodeList.Add(newParent);
      }
      else
      {
        // A leaf keeps the slot label passed down by its parent, falling back to a localized
        // "Base" for a plain root material.
        var nm = DecorateName(string.IsNullOrEmpty(name) ? Localization.LocalizeString("Base", this, 237) : name, true);
        newParent = new MaterialTreeNode(material.NodeType, material.Id, doc_runtime_serial_number, true, parent, nm);
        nodeList.Add(newParent);
      }
      newParent.IsExpanded = true;

      if (!is_composite)
        return;

      node = NodeStrings(material.NodeType);
      if (node == null) return;

      // The base child is added before the vein child, so it is listed above it under the parent.
      MakeTree(base_child, newParent, newParent.Nodes, node[1]);
      MakeTree(vein_child, newParent, newParent.Nodes, node[2]);
    }

    static string DecorateName(string s, bool isLeaf)
    {
      return s;
    }
  }
}
