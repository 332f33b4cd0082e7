// Stand-in for the host CAD program's API (Rhino.Render materials, environments, textures and their
// simulations): the kinds of render content and the host's own bitmap texture and basic material.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.Render
{
  public abstract class RenderMaterial : RenderContent
  {
    public enum StandardChildSlots
    {
      Diffuse = 1,
      Transparency = 2,
      Bump = 3,
      Environment = 4
    }

    // The size of the preview geometry, in model units.
    public double DefaultPreviewSize { get; set; } = 1.0;

    public virtual string TextureChildSlotName(StandardChildSlots slot)
    {
      switch (slot)
      {
        case StandardChildSlots.Diffuse: return "bitmap-texture";
        case StandardChildSlots.Transparency: return "transparency-texture";
        case StandardChildSlots.Bump: return "bump-texture";
        case StandardChildSlots.Environment: return "environment-texture";
      }
      return string.Empty;
    }

    // The plain material that a display or an older renderer uses for this content.
    public virtual void SimulateMaterial(ref Material simulation, bool isForDataOnly)
    {
      if (simulation == null)
        simulation = new Material();
      simulation.Name = Name;
      Color4f color;
      if (Fields.TryGetValue("color", out color) || Fields.TryGetValue("diffuse", out color))
        simulation.DiffuseColor = color.AsSystemColor();
    }

    public Material SimulateMaterial(bool isForDataOnly)
    {
      var material = new Material();
      SimulateMaterial(ref material, isForDataOnly);
      return material;
    }
  }

  public abstract class RenderEnvironment : RenderContent
  {
    public virtual void SimulateEnvironment(ref SimulatedEnvironment simulation, bool isForDataOnly)
    {
      if (simulation == null)
        simulation = new SimulatedEnvironment();
      Color4f color;
      if (Fields.TryGetValue("background-color", out color))
        simulation.BackgroundColor = color.AsSystemColor();
    }
  }

  public abstract class RenderTexture : RenderContent
  {
    public enum TextureGeneration
    {
      Disallow = 1,
      Skip = 2
    }

    [Flags]
    public enum TextureEvaluatorFlags
    {
    }

    public virtual TextureEvaluator CreateEvaluator(TextureEvaluatorFlags evaluatorFlags)
    {
      return null;
    }

    public virtual void SimulateTexture(ref SimulatedTexture simulation, TextureGeneration tg, int size = -1, RhinoObject obj = null)
    {
      if (simulation == null)
        simulation = new SimulatedTexture();
      string file;
      if (Fields.TryGetValue("filename", out file))
        simulation.Filename = file;
    }

    public static RenderTexture NewBitmapTexture(SimulatedTexture texture)
    {
      var bitmap = new BitmapTexture();
      if (texture != null)
      {
        bitmap.Fields.Set("filename", texture.Filename ?? string.Empty);
        bitmap.Fields.SetValue("repeat", texture.Repeat);
        bitmap.Fields.SetValue("offset", texture.Offset);
        bitmap.Fields.Set("rotation", texture.Rotation);
      }
      return bitmap;
    }
  }

  // The host's own image texture: it reads the pixels of an image file.
  [Guid("57e0ed08-1907-4529-b01b-0c4a704593ef")]
  public class BitmapTexture : RenderTexture
  {
    public BitmapTexture()
    {
      Fields.SetValue("filename", string.Empty);
      Fields.SetValue("repeat", new Vector2d(1, 1));
      Fields.SetValue("offset", new Vector2d(0, 0));
      Fields.SetValue("rotation", 0.0);
    }

    public override string TypeName => "Bitmap Texture";

    public override TextureEvaluator CreateEvaluator(TextureEvaluatorFlags evaluatorFlags)
    {
      string file;
      Fields.TryGetValue("filename", out file);
      return new BitmapTextureEvaluator(file, evaluatorFlags);
    }

    sealed class BitmapTextureEvaluator : TextureEvaluator
    {
      readonly Bitmap m_bitmap;

      public BitmapTextureEvaluator(string file, TextureEvaluatorFlags flags) : base(flags)
      {
        if (!string.IsNullOrEmpty(file) && System.IO.File.Exists(file))
          m_bitmap = new Bitmap(file);
      }

      public override Color4f GetColor(Point3d uvw, Vector3d duvwdx, Vector3d duvwdy)
      {
        if (m_bitmap == null)
          return Color4f.Black;
        double u = uvw.X - Math.Floor(uvw.X);
        double v = uvw.Y - Math.Floor(uvw.Y);
        int x = Math.Min(m_bitmap.Width - 1, (int)(u * m_bitmap.Width));
        int y = Math.Min(m_bitmap.Height - 1, (int)((1 - v) * m_bitmap.Height));
        return new Color4f(m_bitmap.GetPixel(x, y));
      }

      protected override void Dispose(bool disposing)
      {
        m_bitmap?.Dispose();
        base.Dispose(disposing);
      }
    }
  }

  public abstract class TextureEvaluator : IDisposable
  {
    protected TextureEvaluator(RenderTexture.TextureEvaluatorFlags evaluatorFlags)
    {
    }

    public abstract Color4f GetColor(Point3d uvw, Vector3d duvwdx, Vector3d duvwdy);

    public void Dispose()
    {
      Dispose(true);
    }

    protected virtual void Dispose(bool disposing)
    {
    }
  }

  public class SimulatedTexture : IDisposable
  {
    public enum ProjectionModes
    {
      Mapping = 0
    }

    public SimulatedTexture()
    {
    }

    public string Filename { get; set; } = string.Empty;
    public Vector2d Repeat { get; set; } = new Vector2d(1, 1);
    public Vector2d Offset { get; set; }
    public double Rotation { get; set; }
    public int MappingChannel { get; set; } = 1;
    public ProjectionModes ProjectionMode { get; set; }

    // A length in the document's units as meters.
    public double UnitsToMeters(RhinoDoc doc, double value)
    {
      return doc == null ? value : value * RhinoMath.UnitScale(doc.ModelUnitSystem, UnitSystem.Meters);
    }

    /// <summary>
    /// Dispose does nothing in this stub, unlike Rhino's SimulatedTexture, which frees the native
    /// simulation it wraps when disposed.
    /// </summary>
    public void Dispose()
    {
    }

    public Texture Texture()
    {
      return new Texture { FileName = Filename, MappingChannelId = MappingChannel };
    }
  }

  public class SimulatedEnvironment
  {
    public enum BackgroundProjections
    {
      Planar = 0,
      Spherical = 1
    }

    public SimulatedEnvironment()
    {
    }

    public Color BackgroundColor { get; set; } = Color.Black;
    public SimulatedTexture BackgroundImage { get; set; }
    public BackgroundProjections BackgroundProjection { get; set; }
  }
}
