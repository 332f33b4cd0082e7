// Stand-in for the host's older .NET SDK: IOn, the enums of the geometry library (MIROZO.OpenNURBS).
using System;

namespace MIROZO.OpenNURBS
{
  public class IOn
  {
    public enum unit_system
    {
      no_unit_system,
      /// <summary>
      /// The host numbers these differently (microns 1, millimeters 2); only the names match.
      /// </summary>
      millimeters,
      centimeters,
      meters,
      kilometers,
      inches,
      feet,
      miles,
      none = no_unit_system
    }

    public enum object_type
    {
      unknown_object_type = 0,
      point_object = 1,
      pointset_object = 2,
      curve_object = 4,
      surface_object = 8,
      brep_object = 16,
      mesh_object = 32,
      instance_reference = 128,
      light_object = 256,
      clipplane_object = 512
    }

    public enum object_material_source
    {
      material_from_layer = 0,
      material_from_object = 1,
      material_from_parent = 3
    }

    public enum object_color_source
    {
      color_from_layer = 0,
      color_from_object = 1,
      color_from_material = 2,
      color_from_parent = 3
    }

    public enum coordinate_system
    {
      world_cs = 0,
      camera_cs = 1,
      screen_cs = 3
    }

    public enum object_mode
    {
      normal_object = 0,
      hidden_object = 1,
      locked_object = 2
    }

    public enum view_projection
    {
      parallel_view = 1,
      perspective_view = 2
    }

    public enum mesh_type
    {
      render_mesh = 1,
      render = render_mesh
    }
  }
}
