/*
 * Stores a decal's placement as a point and three vectors next to the settings held by MArDecal,
 * and keeps the two in step. Planar frames keep the width and height vectors as given, while
 * cylindrical and spherical frames rescale both to the radius and keep the third vector as the
 * height. Copying, transforming and archiving all work on these four fields, and SynchDecalFrame
 * turns them into the base class's location, axes and scale or radius values. Write produces the
 * layout Read expects: a version 1.0 chunk with the point, the three vectors and a compressed XML
 * buffer of the base settings.
 */
using System;
using TallaVel;
using Rhino;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.UI;

namespace FlamingoNXtNet
{
  public class FlamingoNXtArDecal : MArDecal
  {
    /// <summary>
    /// Codes matched against the base Projection value. Only 1 and 2 get the radius-based frame
    /// handling below; 0, 3 and any other value fall to the planar branches.
    /// </summary>
    private const int ARNXTMAP_PROJECT_PLANAR = 0;
    private const int ARNXTMAP_PROJECT_CYLINDRICAL = 1;
    private const int ARNXTMAP_PROJECT_SPHERICAL = 2;
    private const int ARNXTMAP_PROJECT_UVMAP = 3;

    /// <summary>
    /// For planar decals the width and height vectors carry the size as their lengths; for
    /// cylindrical and spherical ones both have the radius as their length and the z vector's
    /// length becomes CylHeight.
    /// </summary>
    private Point3d m_location_point = Point3d.Origin;
    private Vector3d m_width_vector = Vector3d.XAxis;
    private Vector3d m_height_vector = Vector3d.YAxis;
    private Vector3d m_z_height_vector = Vector3d.ZAxis;

    public FlamingoNXtArDecal()
    {
    }

    /// <summary>
    /// Overload resolution picks the typed FlamingoCopyFrom, so the copy gets the source's frame
    /// fields as well as its base settings.
    /// </summary>
    public FlamingoNXtArDecal(FlamingoNXtArDecal src)
    {
      FlamingoCopyFrom(src);
    }

    /// <summary>
    /// The frame is set after CopyFrom, so the given point and vectors replace any frame the copy
    /// brought in from a FlamingoNXtArDecal source.
    /// </summary>
    public FlamingoNXtArDecal(Point3d ptLocation, Vector3d vWidth, Vector3d vHeight, MArDecal decal)
    {
      CopyFrom(decal);
      SetPlanarFrame(ptLocation, vWidth, vHeight);
    }

    public FlamingoNXtArDecal(Point3d ptLocation, Vector3d vStart, Vector3d vEnd, double nRadius, Vector3d vHeight, MArDecal decal)
    {
      CopyFrom(decal);
      SetCylinder(ptLocation, vStart, vEnd, nRadius, vHeight);
    }

    public void FlamingoCopyFrom(MArDecal source)
    {
      if (null == source)
        return;

      // Projection is read after this call, so the switch below follows the projection this copy
      // leaves in place rather than the one this decal had before.
      base.CopyFrom(source);

      // A cylindrical or spherical source is rebuilt through SetCylinder with its width vector's
      // length as radius, which rescales the height vector to that same length.
      var fnxt_decal = source as FlamingoNXtArDecal;
      if (null != fnxt_decal)
      {
        switch (Projection)
        {
          case ARNXTMAP_PROJECT_CYLINDRICAL:
            SetCylinder(fnxt_decal.m_location_point, fnxt_decal.m_width_vector, fnxt_decal.m_height_vector,
                      fnxt_decal.m_width_vector.Length, fnxt_decal.m_z_height_vector);
            break;
          case ARNXTMAP_PROJECT_SPHERICAL:
            SetSpherical(fnxt_decal.m_location_point, fnxt_decal.m_width_vector, fnxt_decal.m_height_vector,
                      fnxt_decal.m_width_vector.Length, fnxt_decal.m_z_height_vector);
            break;
          case ARNXTMAP_PROJECT_PLANAR:
          default:
            SetPlanarFrame(fnxt_decal.m_location_point, fnxt_decal.m_width_vector, fnxt_decal.m_height_vector);
            // Planar copies here also keep the z vector, as the typed overload below does.
            m_z_height_vector = fnxt_decal.m_z_height_vector;
            break;
        }
      }
      else
      {
        // A plain MArDecal source carries no frame fields, so this decal keeps its own point and
        // vectors unchanged.
        SetPlanarFrame(m_location_point, m_width_vector, m_height_vector);
      }
    }

    public void FlamingoCopyFrom(FlamingoNXtArDecal src)
    {
      if (null == src)
        return;

      base.CopyFrom(src);

      switch (Projection)
      {
        case ARNXTMAP_PROJECT_CYLINDRICAL:
          SetCylinder(src.m_location_point, src.m_width_vector, src.m_height_vector,
                    src.m_width_vector.Length, src.m_z_height_vector);
          break;
        case ARNXTMAP_PROJECT_SPHERICAL:
          SetSpherical(src.m_location_point, src.m_width_vector, src.m_height_vector,
                    src.m_width_vector.Length, src.m_z_height_vector);
          break;
        case ARNXTMAP_PROJECT_PLANAR:
        default:
          SetPlanarFrame(src.m_location_point, src.m_width_vector, src.m_height_vector);
          m_z_height_vector = src.m_z_height_vector;
          break;
      }
    }

    /// <summary>
    /// Returns true for a FlamingoNXtArDecal source whatever FlamingoCopyFrom does; other sources
    /// get only the base copy and its result, leaving the frame fields as they were.
    /// </summary>
    public override bool CopyFrom(MArDecal source)
    {
      var fnxt_decal = source as FlamingoNXtArDecal;
      if (null != fnxt_decal)
      {
        FlamingoCopyFrom(fnxt_decal);
        return true;
      }
      return base.CopyFrom(source);
    }

    public override bool CopyTo(MArDecal source)
    {
      // Base settings are copied first; a target that is not a FlamingoNXtArDecal gets only those
      // and still counts as success.
      if (!base.CopyTo(source))
        return false;

      var fnxt_decal = source as FlamingoNXtArDecal;
      if (null == fnxt_decal)
        return true;

      // Frame fields are copied as stored, with no rescaling, so the target's frame matches this
      // decal exactly.
      fnxt_decal.m_location_point = m_location_point;
      fnxt_decal.m_height_vector = m_height_vector;
      fnxt_decal.m_width_vector = m_width_vector;
      fnxt_decal.m_z_height_vector = m_z_height_vector;
      return true;
    }

    public void SetPlanarFrame(Point3d ptLocation,
                               Vector3d vWidth,
                               Vector3d vHeight)
    {
      m_location_point = ptLocation;
      m_width_vector = vWidth;
      m_height_vector = vHeight;
    }

    /// <summary>
    /// Both direction vectors are unitized and then scaled to the radius; for example vStart
    /// (0,4,0) with nRadius 2 becomes (0,2,0). The height vector is stored as given.
    /// </summary>
    public void SetCylinder(Point3d ptLocation,
                            Vector3d vStart,
                            Vector3d vEnd,
                            double nRadius,
                            Vector3d vHeight)
    {
      m_location_point = ptLocation;
      m_width_vector = vStart;
      m_height_vector = vEnd;
      m_width_vector.Unitize();
      m_height_vector.Unitize();
      m_width_vector *= nRadius;
      m_height_vector *= nRadius;
      m_z_height_vector = vHeight;
    }

    /// <summary>
    /// Spherical frames are stored in exactly the same shape as cylindrical ones.
    /// </summary>
    public void SetSpherical(Point3d ptLocation,
                            Vector3d vStart,
                            Vector3d vEnd,
                            double nRadius,
                            Vector3d vHeight)
    {
      SetCylinder(ptLocation, vStart, vEnd, nRadius, vHeight);
    }

    /// <summary>
    /// Splits each stored vector into a unit axis and a length and pushes them into the base decal.
    /// For example a width vector (3,0,0) gives axis (1,0,0) and length 3, which becomes Radius for
    /// cylindrical or spherical decals and XScale otherwise. The base values change only when this
    /// runs, so frame changes made by the setters or Transform are not seen there until then.
    /// </summary>
    public void SynchDecalFrame()
    {
      var width_axis = new Vector3d(m_width_vector);
      var width = width_axis.Length;
      width_axis.Unitize();
      
      var height_axis = new Vector3d(m_height_vector);
      var height = height_axis.Length;
      height_axis.Unitize();

      var height_axis_2 = new Vector3d(m_z_height_vector);
      var height_2 = height_axis_2.Length;
      height_axis_2.Unitize();

      Location = Util.ArNxt3FPointFromPoint3D(m_location_point);
      switch (Projection)
      {
        case ARNXTMAP_PROJECT_CYLINDRICAL:
        case ARNXTMAP_PROJECT_SPHERICAL:
          // Only the width and z vectors' lengths are used here; the height vector supplies a
          // direction only.
          SetAxes(Util.ArNxt3FVectorFromVector3D(width_axis),
                  Util.ArNxt3FVectorFromVector3D(height_axis),
                  Util.ArNxt3FVectorFromVector3D(height_axis_2));
          Radius = (float)width;
          CylHeight = (float)height_2;
          break;
        default:
          SetAxes(Util.ArNxt3FVectorFromVector3D(width_axis),
                  Util.ArNxt3FVectorFromVector3D(height_axis));
          XScale = (float)width;
          YScale = (float)height;
          ZScale = (float)height_2;
          break;
      }
    }

    /// <summary>
    /// The new radius is the old radius times the length of the transformed X axis; a uniform scale of 2 doubles it.
    /// Under non-uniform scaling it follows X only.
    /// </summary>
    public bool Transform(Transform transform)
    {
      var test_vector = Vector3d.XAxis;
      test_vector.Transform(transform);
      var nRadius = test_vector.Length * m_width_vector.Length;

      switch (Projection)
      {
      case ARNXTMAP_PROJECT_CYLINDRICAL:
        // SetCylinder re-unitizes the transformed direction vectors, so any scaling they picked up
        // is replaced by nRadius, while the z vector keeps the full transformation.
        SetCylinder(transform * m_location_point, transform * m_width_vector, transform * m_height_vector,
                    nRadius, transform * m_z_height_vector);
        break;
      case ARNXTMAP_PROJECT_SPHERICAL:
        SetSpherical(transform * m_location_point, transform * m_width_vector, transform * m_height_vector,
                    nRadius, transform * m_z_height_vector);
        break;
      case ARNXTMAP_PROJECT_PLANAR:
      default:
        // Planar vectors are transformed directly, so their lengths, and with them the scales
        // SynchDecalFrame derives, change with the transformation.
        SetPlanarFrame(transform * m_location_point, transform * m_width_vector, transform * m_height_vector);
        break;      
      }

      return true;
    }

    public bool Write(BinaryArchiveWriter archive)
    {
      // Read expects the same order: point, width, height and z vectors, then the compressed
      // buffer.
      var success = archive.BeginWrite3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, 1, 0);
      var xml_writer = new MArXmlWriter();
      // The base decal settings are serialized to XML first; if the writer cannot start or the
      // settings cannot be written, no frame data is written and false is returned.
      if (xml_writer.Init("") < 1 || Write(xml_writer) < 1)
      {
        success = false;
      }
      else if (success)
      {
        var buf_len = 0;
        var intPtr = xml_writer.Close(ref buf_len);
        // A negative length from Close is clamped to zero before being written as the buffer size.
        var size = (uint)(buf_len > 0 ? buf_len : 0);

        success = ArchiveHelper.WritePoint(archive, m_location_point)
                              && ArchiveHelper.WriteVector(archive, m_width_vector)
                              && ArchiveHelper.WriteVector(archive, m_height_vector)
                              && ArchiveHelper.WriteVector(archive, m_z_height_vector)
                              && ArchiveHelper.WriteCompressedBuffer(archive, size, intPtr);

        if (!archive.EndWrite3dmChunk())
          success = false;
      }

      return success;
    }

    public bool Read(BinaryArchiveReader archive)
    {
      int major;
      int minor;
      // If the chunk cannot be opened this returns at once, before any field changes.
      if (!archive.BeginRead3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, out major, out minor))
        return false;

      var success = true;
      // Other major versions read nothing and leave the decal as it was; the chunk is still closed
      // and the result depends only on that.
      if (1 == major)
      {
        byte[] buf = null;

        // Fields are read straight into this decal, so a failure partway leaves the earlier ones
        // already replaced.
        success = ArchiveHelper.ReadPoint(archive, ref m_location_point)
              && ArchiveHelper.ReadVector(archive, ref m_width_vector)
              && ArchiveHelper.ReadVector(archive, ref m_height_vector)
              && ArchiveHelper.ReadVector(archive, ref m_z_height_vector)
              && ArchiveHelper.ReadCompressedBuffer(archive, out buf);
        if (success)
        {
          // The buffer holds the base settings written as XML by Write.
          success = FromByteArray(buf);
        }
      }

      if (!archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg))
        success = false;

      return success;
    }

    /// <summary>
    /// Every listed value must match exactly, apart from the name, which ignores case, and the mask
    /// colour, compared through its RGB values; CFlamingoNXtDecalOnUserData uses this to find a
    /// stored decal. Vectors are compared with CompareTo, so a point moved by any amount no longer
    /// matches.
    /// </summary>
    public bool Compare(FlamingoNXtArDecal other)
    {
      if (null != other
          && LocationPoint.CompareTo(other.LocationPoint) == 0 && WidthVector.CompareTo(other.WidthVector) == 0
          && HeightVector.CompareTo(other.HeightVector) == 0 && ZHeightVector.CompareTo(other.ZHeightVector) == 0
          && Projection == other.Projection
          && Height == other.Height && Width == other.Width
          && string.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase) == 0
          && MaskBlur == other.MaskBlur && Util.ArNxtColorCompareRgb(MaskColor, other.MaskColor)
          && MaskSensitivity == other.MaskSensitivity && MaskType == other.MaskType
          && Flags == other.Flags && Strength == other.Strength
          && Material.HighlightIntensity == other.Material.HighlightIntensity&& Material.Shininess == other.Material.Shininess
          && Material.HighlightType == other.Material.HighlightType && Material.Transparency == other.Material.Transparency
          && Material.IndexOfRefraction == other.Material.IndexOfRefraction && Material.Transparency == other.Material.Transparency
        )
        return true;
      return false;
    }

    public string ProjectionString()
    {
      return ProjectionString(Projection);
    }

    /// <summary>
    /// Maps a projection code to its localized display name; codes outside 0 to 3, such as 4, give
    /// the unknown-projection text.
    /// </summary>
    public static string ProjectionString(int iProjection)
    {
      switch (iProjection)
      {
        case ARNXTMAP_PROJECT_CYLINDRICAL:
          return Localization.LocalizeString("Cylindrical", 256);
        case ARNXTMAP_PROJECT_PLANAR:
          return Localization.LocalizeString("Planar", 257);
        case ARNXTMAP_PROJECT_SPHERICAL:
          return Localization.LocalizeString("Spherical", 258);
        case ARNXTMAP_PROJECT_UVMAP:
          return Localization.LocalizeString("UV Map", 259);
        default:
          return Localization.LocalizeString("Unknown projection", 260);
      }
    }
    /// <summary>
    /// Read-only views of the frame fields, which Compare uses to match two decals.
    /// </summary>
    public Point3d LocationPoint { get { return m_location_point; } }
    public Vector3d WidthVector { get { return m_width_vector; } }
    public Vector3d HeightVector { get { return m_height_vector; } }
    public Vector3d ZHeightVector { get { return m_z_height_vector; } }
  }
}
