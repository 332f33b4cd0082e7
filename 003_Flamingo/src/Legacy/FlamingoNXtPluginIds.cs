/*
 * Holds fixed render plug-in Guids. FlamingoNXtMaterialTable compares a material's RenderPlugInId
 * with nXt and MaterialId to decide how to resolve that material.
 */
#pragma warning disable 1591

using System;

namespace Flamingo.Legacy
{
  static class FlamingoNXtPlugInIds
  {
    public static readonly Guid nXt = new Guid("{8008880f-8d13-4b2d-92b0-727e12878a4c}");
    public static readonly Guid MaterialId = new Guid("{986549f4-e42d-11d3-84c8-0060975be130}");
    public static readonly Guid Raytrace = new Guid("{1a154f35-d3d0-4a7d-ae5a-17d78601099f}");
    public static readonly Guid Photometric = new Guid("{ac9610de-1a5b-46ab-9680-4a27ab9fb5fe}");
  }
}
