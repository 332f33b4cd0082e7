using System;
using Flamingo.Tests.Old;
using FlamingoNXtSDK;
using Xunit;

namespace Flamingo.Tests.SDK
{
  // 007's SDK as another plug-in calls it, answered by 006's InternalSDK in the host stand-in.
  public class InternalSdkTests : IDisposable
  {
    readonly Old006Session m_session = Old006Session.Start();

    public void Dispose()
    {
      Old006Session.Stop(m_session);
    }

    [Fact]
    public void SunRoundTripsThroughTheDocument()
    {
      double[] sun = m_session.SetAndGetSun(45f, 30f, 48.8f, 2.3f, 10f, new DateTime(2018, 6, 21, 14, 30, 50), 1f, 0.8f, 0.5f, 0.2f, 3);
      Assert.NotNull(sun);
      Assert.Equal(45, sun[0], 3);
      Assert.Equal(30, sun[1], 3);
      Assert.Equal(48.8, sun[2], 3);
      Assert.Equal(2.3, sun[3], 3);
      Assert.Equal(10, sun[4], 3);
      Assert.Equal(new double[] { 1, 0.8, 0.5, 0.2, 3, 6, 21, 14, 30 }, new[] { sun[5], Math.Round(sun[6], 3), sun[7], Math.Round(sun[8], 3), sun[9], sun[10], sun[11], sun[12], sun[13] });

      // The last day of a leap year is kept as the last day.
      sun = m_session.SetAndGetSun(0f, 0f, 0f, 0f, 0f, new DateTime(2016, 12, 31, 23, 59, 0), 0f, 1f, 1f, 0f, 0);
      Assert.Equal(new double[] { 12, 31, 23, 59 }, new[] { sun[10], sun[11], sun[12], sun[13] });
    }

    [Fact]
    public void LightingSchemeExportedAndImportedBringsTheSunBack()
    {
      string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "old006-scheme-" + Guid.NewGuid().ToString("N") + ".xml");
      try
      {
        m_session.SetAndGetSun(-120f, 35f, 40.7f, -74f, 5f, new DateTime(2018, 3, 1, 9, 15, 0), -5f, 0.9f, 0.4f, 0.1f, 2);
        Assert.True(m_session.ExportLightingScheme(file));
        m_session.SetAndGetSun(10f, 10f, 1f, 1f, 1f, new DateTime(2018, 1, 1, 1, 1, 0), 0f, 0.1f, 0.1f, 0.1f, 1);
        Assert.True(m_session.ImportLightingScheme(file));
        double[] sun = m_session.SunAzimuthAndLatitude();
        Assert.Equal(-120, sun[0], 3);
        Assert.Equal(40.7, sun[1], 3);

        // An empty file holds no scheme: nothing is imported.
        System.IO.File.WriteAllText(file, "");
        Assert.False(m_session.ImportLightingScheme(file));
      }
      finally
      {
        System.IO.File.Delete(file);
      }
    }

    [Fact]
    public void MaterialIdRoundTripsOnAnObjectNotForAnUnknownMaterialNorFromTheLayer()
    {
      Guid material = m_session.AddMaterial("Red");
      Assert.True(m_session.SetMaterialId(m_session.ObjectId, material));
      Guid back;
      Assert.True(m_session.GetMaterialId(m_session.ObjectId, out back));
      Assert.Equal(material, back);

      Assert.False(m_session.SetMaterialId(m_session.ObjectId, Guid.NewGuid()));
      Assert.False(m_session.GetMaterialId(Guid.NewGuid(), out back));
      m_session.UseLayerMaterial(m_session.ObjectId);
      Assert.False(m_session.GetMaterialId(m_session.ObjectId, out back));
      Assert.Equal(Guid.Empty, back);
    }

    [Fact]
    public void MappingTypeRoundTripsOnAnObject()
    {
      // The object's first mapping marks its render meshes to be made again.
      Assert.True(m_session.RenderMeshesFlaggedBySetMappingType(m_session.ObjectId, MaterialMappingType.Planar));
      foreach (MaterialMappingType type in new[] { MaterialMappingType.Box, MaterialMappingType.Spherical, MaterialMappingType.UV })
      {
        Assert.True(m_session.SetMappingType(m_session.ObjectId, type));
        Assert.Equal(type, m_session.GetMappingType(m_session.ObjectId));
      }
      Assert.False(m_session.SetMappingType(m_session.ObjectId, MaterialMappingType.None));
    }
  }
}
