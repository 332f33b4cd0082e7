using System;
using System.IO;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
  /// <summary>
  /// The display materials a decal or plant is shown with while it is placed: its image as a
  /// bitmap texture, once opaque and once see-through (the settings' decal drag transparency).
  /// </summary>
  public class CPlaceSurfaceTexture
  {
    private readonly MDisplayPipelineMaterial m_DisplayMaterial;
    private readonly MDisplayPipelineMaterial m_DisplayMaterialTransparent;

    public CPlaceSurfaceTexture(string sFileName)
    {
      string file = string.IsNullOrEmpty(sFileName) ? null : Util.FindFile(sFileName);
      if (string.IsNullOrEmpty(file) && !string.IsNullOrEmpty(sFileName) && File.Exists(sFileName))
        file = sFileName;
      if (string.IsNullOrEmpty(file))
        return;
      m_DisplayMaterial = NewDisplayMaterial(file, 0.0);
      m_DisplayMaterialTransparent = NewDisplayMaterial(file, Util.AppSettings.DecalDragTransparency);
    }

    private static MDisplayPipelineMaterial NewDisplayMaterial(string file, double transparency)
    {
      using (OnMaterial material = new OnMaterial())
      {
        OnTexture texture = new OnTexture();
        texture.m_filename = file;
        texture.m_type = IOnTexture.TYPE.bitmap_texture;
        texture.m_bOn = true;
        material.m_textures.Append(texture);
        material.m_transparency = transparency;
        MDisplayPipelineMaterial displayMaterial = new MDisplayPipelineMaterial(material);
        if (null != displayMaterial.m_FrontMaterial)
          displayMaterial.m_FrontMaterial.m_bEnableLighting = true;
        return displayMaterial;
      }
    }

    /// <summary>True when the image was found and both materials are made.</summary>
    public bool IsValid
    {
      get { return m_DisplayMaterial != null && m_DisplayMaterialTransparent != null; }
    }

    public MDisplayPipelineMaterial DisplayMaterial
    {
      get { return m_DisplayMaterial; }
    }

    public MDisplayPipelineMaterial DisplayMaterialTransparent
    {
      get { return m_DisplayMaterialTransparent; }
    }
  }
}
