/*
 * Wraps one material from the legacy material table and reads its settings through property
 * getters cached in static slots. FlamingoNXtMaterialTable creates these wrappers with
 * isDisposable false. When the legacy property returns null, each getter substitutes a fixed
 * value: Guid.Empty for Id, 1.0 for PreviewScale, 0 for PreviewGeometry and Template, true for
 * UseAdvancedEditor and -1 for NodeType. Name may come back null.
 */
#pragma warning disable 1591

using System;
using System.Reflection;

namespace Flamingo.Legacy
{
  class FlamingoNXtMaterial : FlamingoNXtLegacyBase
  {    
    public static readonly string LegacyTypeString = "FlamingoNXtNet.CFlamingoNXtArMaterials.CArMaterial";

    internal FlamingoNXtMaterial(object legacyObject, bool isDisposable)
      : base(legacyObject, isDisposable)
    { }

    public override string LegacyTypeName
    {
      get { return LegacyTypeString; }
    }

    public System.Guid Id
    {
      get 
      {
        object id = GetLegacayPropertyValue("ID", ref g_id);
        // The unboxing cast is reached only when a value was returned.
        return (null == id) ? Guid.Empty : (System.Guid)id;
      }
    }

    public float PreviewScale
    {
      get
      {
        object previewScale = GetLegacayPropertyValue("PreviewScale", ref g_preview_scale);
        return (null == previewScale) ? 1.0f : (float)previewScale;
      }
    }

    public int PreviewGeometry
    {
      get
      { 
        object previewGeometry = GetLegacayPropertyValue("PreviewGeometry", ref g_preview_geometry);
        return (null == previewGeometry) ? 0 : (int)previewGeometry;
      }
    }

    public bool UseAdvancedEditor
    {
      get
      {
        object useAdvancedEditor = GetLegacayPropertyValue("UseAdvancedEditor", ref g_use_advanced_editor_get_method);
        return (null == useAdvancedEditor) ? true : (bool)useAdvancedEditor;
      }
    }

    public int Template
    {
      get
      {
        object template = GetLegacayPropertyValue("Template", ref g_template);
        return (null == template) ? 0 : (int)template;
      }
    }

    public int NodeType
    {
      get
      {
        object node_type = GetLegacayPropertyValue("NodeType", ref g_node_type);
        return (null == node_type) ? -1 : (int)node_type;
      }
    }

    public string Name
    {
      get { return GetLegacayPropertyValue("Name", ref g_name) as string;}
    }

    /// <summary>
    /// Static getter slots shared by all material wrappers.
    /// </summary>
    static MethodInfo g_use_advanced_editor_get_method = null;
    static MethodInfo g_id = null;
    static MethodInfo g_template = null;
    static MethodInfo g_preview_scale = null;
    static MethodInfo g_preview_geometry = null;
    static MethodInfo g_node_type = null;
    static MethodInfo g_name = null;

    /// <summary>
    /// Names for the integers that Template returns. The numbering jumps from 8 to 100, so casting
    /// an unlisted value such as 9 gives an unnamed enum value, not an error.
    /// </summary>
    public enum EditorTemplate : int
    {
      None = 0,
      Metal = 1,
      Glass = 2,
      Textured = 3,
      Clear = 4,
      Flat = 5,
      Plastic = 6,
      Glossy = 7,
      TextureSet = 8,
      Marble = 100,
      Granite = 101
    }
  }
}
