/*
 * Reads the plant settings stored in a legacy plant user-data object attached to a Rhino object.
 * Geometry is converted to RhinoCommon types, and missing or wrongly typed values are replaced
 * with fixed defaults. Most values are fields read through GetLegacyMemberValue. Prune,
 * BranchDensity, IsLegacyPlant and IsGroundCover go through legacy property getters, and the
 * remaining calls go through GetLegacyMethod. All cache slots are static, so every instance shares
 * them, and every member here only reads from the legacy object.
 */
#pragma warning disable 1591

using System;
using System.Reflection;
using Rhino.Geometry;

using Flamingo.Geometry;

namespace Flamingo.Legacy
{
  /// <summary>
  /// Flamingo Plant custom OnUserData class.
  /// </summary>
  class CFlamingoNXtPlantOnUserData: FlamingoNXtOnUserData
  {
    const string LEGACY_TYPE_STRING = @"FlamingoNXtNet.CFlamingoNXtPlantOnUserData";

    private CFlamingoNXtPlantOnUserData(object legacyObject, bool isDisposable)
      : base(legacyObject, isDisposable)
    {}

    public override string LegacyTypeName
    {
      get { return LEGACY_TYPE_STRING; }
    }

    public static new CFlamingoNXtPlantOnUserData FromObject(Rhino.DocObjects.ObjRef objRef)
    {
      // The base lookup is run with this class's legacy type name; a null object reference gives
      // null.
      return FromObject<CFlamingoNXtPlantOnUserData>(LEGACY_TYPE_STRING, objRef);      
    }

    public static new CFlamingoNXtPlantOnUserData FromObject(Rhino.DocObjects.RhinoObject rhinoObject)
    {
      return FromObject<CFlamingoNXtPlantOnUserData>(LEGACY_TYPE_STRING, rhinoObject);
    }

    #region Plant Object Members

    public string PlantFileName
    {
      // The as-cast gives null when the member is missing or not a string; the other string
      // properties and PlantDefinition behave the same way.
      get { return GetLegacyMemberValue("m_PlantFileName","PlantFileName", ref g_plant_file_name) as string; }
    }

    public string PlantLegacyLib
    {
      get { return GetLegacyMemberValue("m_sPlantLegacyLib", "PlantLegacyLib", ref g_plant_legacy_lib) as string; }
    }

    public string PlantLegacyPath
    {
      get { return GetLegacyMemberValue("m_sPlantLegacyPath", "PlantLegacyPath", ref g_plant_legacy_path) as string; }
    }

    public string PlantLegacyName
    {
      get { return GetLegacyMemberValue("m_sPlantLegacyName", "PlantLegacyName", ref g_plant_legacy_name) as string; }
    }

    public byte[] PlantDefinition
    {
      get { return GetLegacyMemberValue("m_PlantDefinition", "PlantDefinition", ref g_plant_definition) as byte[]; }
    }

    public Point3d Location
    {
      get { return On3DPoint.Point3DFromOn3DPoint(GetLegacyMemberValue("m_Location", "Location", ref g_location)); }
    }

    public Vector3d XAxis
    {
      get { return On3DVector.Vector3DFromOn3DVector(GetLegacyMemberValue("m_Xaxis", "XAxis", ref g_x_axis)); }
    }

    public Vector3f Normal
    {
      get { return ArNxt3FVector.Vector3FFromArNxt3FVector(GetLegacyMemberValue("m_Normal", "Normal", ref g_normal)); }
    }

    public float PlantDefScale
    {
      get
      {
        object plant_scale = GetLegacyMemberValue("m_PlantDefScale", "PlantDefScale", ref g_plant_def_scale);
        // A missing or non-float scale falls back to 1.0 instead of 0.
        return (plant_scale is float) ? (float)plant_scale : 1.0f;
      }
    }

    public bool GlobalSeason
    {
      get
      {
        object global_season = GetLegacyMemberValue("m_bGlobalSeason", "GlobalSeason", ref g_global_season);
        // Defaults to true when the value is missing or not a bool. ObjectTaggedAsPlant,
        // ModifiedPlantDefinition and Topiary default to false instead.
        return (! (global_season is bool)) ? true : (bool)global_season;
      }
    }

    public bool ObjectTaggedAsPlant
    {
      get
      {
        object object_tagged_as_plant = GetLegacyMemberValue("m_bObjectTaggedAsPlant", "ObjectTaggedAsPlant", ref g_object_tagged_as_plant);
        return (object_tagged_as_plant is bool) && ((bool)object_tagged_as_plant); 
      }
    }

    public int Seed
    {
      get
      {
        object seed = GetLegacyMemberValue("m_Seed", "Seed", ref g_seed);
        // A missing or non-int seed reads as 0.
        return (! (seed is int)) ? 0 : (int)seed;
      }
    }
    
    public bool ModifiedPlantDefinition
    {
      get
      {
        object modified_plant_definition = GetLegacyMemberValue("m_bModifiedPlantDefinition", "ModifiedPlantDefinition", ref g_modified_plant_definition);
        return (modified_plant_definition is bool) ? ((bool)modified_plant_definition) : false; 
      }
    }

    public bool Topiary
    {
      get 
      { 
        object topiary = GetLegacyMemberValue("m_bTopiary", "Topiary", ref g_topiary);
        return (topiary is bool) ? ((bool)topiary) : false; 
      }
    }

    public FlamingoPlantSeason Season
    {
      get
      {
        object season = GetLegacyMemberValue("m_Season", "Season", ref g_season);
        // A missing value falls back to EarlySpring, the same as an out-of-range one.
        if (null == season)
          return FlamingoPlantSeason.EarlySpring;

        int season_val = (int)season;
        // The range check includes both ends, EarlySpring and Winter. For example, a stored value
        // one greater than Winter returns EarlySpring.
        if (((int)FlamingoPlantSeason.EarlySpring <= season_val) && (season_val <= (int)FlamingoPlantSeason.Winter))
          return (FlamingoPlantSeason)season;

        return FlamingoPlantSeason.EarlySpring;
      }
    }

    #endregion

    public float Prune
    {
      get
      {
        // A missing or non-float value gives FlamingoGeometry.UnsetFloat, which callers can test
        // for instead of reading a false number; BranchDensity does the same.
        object prune = GetLegacayPropertyValue("Prune", ref g_prune);
        return (! (prune is float)) ? FlamingoGeometry.UnsetFloat : (float)prune;
      }
    }

    public float BranchDensity
    {
      get 
      {
        object branch_density = GetLegacayPropertyValue("BranchDensity", ref g_branch_density);
        return (!(branch_density is float)) ? FlamingoGeometry.UnsetFloat : (float)branch_density;
      }
    }

    public bool IsLegacyPlant
    {
      get 
      {
        object is_legacy_plant = GetLegacayPropertyValue("IsLegacyPlant", ref g_is_legacy_plant);
        // False unless the legacy property returns a bool that is true; IsGroundCover reads the
        // same way.
        return (is_legacy_plant is bool) && ((bool)is_legacy_plant);
      }
    }

    public bool IsGroundCover
    {
      get
      {
        object is_ground_cover = GetLegacayPropertyValue("IsGroundCover", ref g_is_ground_cover);
        return (is_ground_cover is bool) && ((bool)is_ground_cover);
      }
    }

    public string SeasonString()
    {
      GetLegacyMethod("SeasonString", ref g_season_string, new Type[] { });
      // Returns an empty string when the legacy method is not found; the as-cast can still give
      // null if the call returns something other than a string.
      return (null == g_season_string) ? string.Empty : g_season_string.Invoke(LegacyObject, new object[] { }) as string;
    }

    public bool PlantFileCheckSumChanged()
    {
      GetLegacyMethod("PlantFileCheckSumChanged", ref g_plant_file_check_sum_changed, new Type[] { });
      // Returns false without invoking anything when the legacy method is not found.
      return (null != g_plant_file_check_sum_changed) && ((bool)g_plant_file_check_sum_changed.Invoke(LegacyObject, new object[] { }));
    }

    public bool PlantFileCheckSumChanged(string plantFile)
    {
      // The overload that takes a string is a different MethodInfo from the parameterless one, so
      // it keeps its own cache slot.
      GetLegacyMethod("PlantFileCheckSumChanged", ref g_plant_file_check_sum_changed_string, new Type[]{typeof(System.String)});

      if (null == g_plant_file_check_sum_changed_string)
        GetLegacyMethod("PlantFileCheckSumChanged", ref g_plant_file_check_sum_changed_string, new Type[] { typeof(System.String) });

      return (null != g_plant_file_check_sum_changed_string) && ((bool)g_plant_file_check_sum_changed_string.Invoke(LegacyObject, new System.Object[] { plantFile }));
    }

    /// <summary>
    /// Static member slots shared by all plant wrappers, one per legacy field.
    /// </summary>
    static MemberInfo g_plant_file_name = null;
    static MemberInfo g_plant_legacy_lib = null;
    static MemberInfo g_plant_legacy_path = null;
    static MemberInfo g_plant_legacy_name = null;
    static MemberInfo g_plant_definition = null;
    static MemberInfo g_location = null;
    static MemberInfo g_x_axis = null;
    static MemberInfo g_normal = null;
    static MemberInfo g_plant_def_scale = null;
    static MemberInfo g_global_season = null;
    static MemberInfo g_object_tagged_as_plant = null;
    static MemberInfo g_seed = null;
    static MemberInfo g_modified_plant_definition = null;
    static MemberInfo g_topiary = null;
    static MemberInfo g_season = null;

    /// <summary>
    /// Property getter and method slots, kept apart from the field slots above because they hold
    /// MethodInfo.
    /// </summary>
    static MethodInfo g_prune = null;
    static MethodInfo g_branch_density = null;
    static MethodInfo g_is_legacy_plant = null;
    static MethodInfo g_is_ground_cover = null;

    static MethodInfo g_season_string = null;
    static MethodInfo g_plant_file_check_sum_changed = null;
    static MethodInfo g_plant_file_check_sum_changed_string = null;
  }
}
