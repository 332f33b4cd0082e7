/*
 * Wraps the legacy material table. It reports the number of materials, fetches materials by index
 * or by Guid, and finds the legacy material a Rhino material points to.
 * GetAssignedFlamingoMaterial sorts materials by render plug-in id. For nXt materials it reads the
 * Guid stored under MaterialIdUserStringKey and passes it to Material(Guid).
 */
#pragma warning disable 1591

using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using Rhino;

namespace Flamingo.Legacy
{
  class FlamingoNXtMaterialTable : FlamingoNXtLegacyBase
  {
    public static readonly string LegacyTypeString = "FlamingoNXtNet.CFlamingoNXtArMaterials";
    public static readonly string MaterialIdUserStringKey = @"FlamingoNXtMaterialID_25681E97-674F-4dc5-9D6B-38015458778B";

    internal FlamingoNXtMaterialTable(object legacyObject)
      : base(legacyObject, false)
    { }

    public override string LegacyTypeName
    {
      get { return LegacyTypeString; }
    }

    public int Count 
    {
      get
      {
        object count = GetLegacayPropertyValue("Count", ref g_count_method);
        // -1 marks a count that could not be read, which keeps it apart from an empty table.
        return (null == count) ? -1 : (int)count;
      }
    }

    public FlamingoNXtMaterial GetAssignedFlamingoMaterial(Rhino.DocObjects.Material material)
    {
      // Materials owned by MaterialId go to GetFlamingo2Material. Any render plug-in other than
      // MaterialId or nXt gives null.
      if (material.RenderPlugInId == FlamingoNXtPlugInIds.MaterialId)
        return GetFlamingo2Material(material);
      
      if (material.RenderPlugInId != FlamingoNXtPlugInIds.nXt)
        return null;

      string string_id = material.GetUserString(MaterialIdUserStringKey);
      // A Guid written without braces or hyphens has 32 hex digits, so a shorter string cannot
      // parse and is rejected before the constructor runs. Empty and whitespace-only strings are
      // rejected as well.
      if (string.IsNullOrWhiteSpace(string_id) || (string_id.Length < 32))
        return null;

      try
      {
        // Parse failures are caught below and end at the final return null.
        System.Guid id = new Guid(string_id);
        return Material(id);
      }
      catch (System.FormatException)
      {}
      catch (System.OverflowException)
      {}

      return null;
    }

    private static FlamingoNXtMaterial GetFlamingo2Material(Rhino.DocObjects.Material material)
    {
      return null;
    }

    public FlamingoNXtMaterial Material(int index)
    {
      object the_material = InvokeLegacyMethod("Material", ref g_material_index, new Type[] { typeof(int) }, new object[] { index });
      // Wrapped with isDisposable false; a null result from the legacy call gives null.
      return (null == the_material) ? null : new FlamingoNXtMaterial(the_material, false);
    }

    public FlamingoNXtMaterial Material(System.Guid id)
    {
      object the_material = InvokeLegacyMethod("Material", ref g_material_id, new Type[] { typeof(System.Guid) }, new object[] { id });

      if (null != the_material)
        return new FlamingoNXtMaterial(the_material, false);

      return null;
    }

    static MethodInfo g_count_method = null;
    static MethodInfo g_material_index = null;
    static MethodInfo g_material_id = null;
  }
}
