using System;
using System.Collections.Generic;
using System.Linq;
using TallaVel;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;

using Xform = MIROZO.OpenNURBS.ValueTypes.Xform;

namespace FlamingoNXtNet
{
  /// <summary>
  /// Class FlamingoNXtArDecal.
  /// Extends the native decal class.
  /// </summary>
  /// <remarks>A Decal is an image that can be placed in a specific location
  /// in 3-D space and controls how objects that are near this point in 3-D look.</remarks>
  public class FlamingoNXtArDecal : MArDecal
  {
    private On3dPoint m_ptLocation = new On3dPoint(OnUtil.On_origin);
    private On3dVector m_vWidth = new On3dVector(OnUtil.On_xaxis);
    private On3dVector m_vHeight = new On3dVector(OnUtil.On_yaxis);
    private On3dVector m_vZHeight = new On3dVector(OnUtil.On_zaxis);

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public FlamingoNXtArDecal()
    {
    }

    /// <summary>
    /// Copy Constructor. 
    /// </summary>
    /// <param name="src"></param>
    public FlamingoNXtArDecal(FlamingoNXtArDecal src)
    {
      FlamingoCopyFrom(src);
    }

    /// <summary>
    /// Initializer. Initializes a planar decal from a base decal and a frame.
    /// </summary>
    /// <param name="ptLocation"></param>
    /// <param name="vWidth"></param>
    /// <param name="vHeight"></param>
    /// <param name="decal"></param>
    public FlamingoNXtArDecal(IOn3dPoint ptLocation, IOn3dVector vWidth, IOn3dVector vHeight, MArDecal decal)
    {
      CopyFrom(decal);
      SetPlanarFrame(ptLocation, vWidth, vHeight);
    }


      /// <summary>
      /// Initializer. Initializes a cylindrical decal from a base decal and a frame.
      /// </summary>
      /// <param name="ptLocation"></param>
      /// <param name="vStart"></param>
      /// <param name="vEnd"></param>
      /// <param name="nRadius"></param>
      /// <param name="vHeight"></param>
      /// <param name="decal"></param>
      public FlamingoNXtArDecal(IOn3dPoint ptLocation, IOn3dVector vStart, IOn3dVector vEnd, double nRadius, IOn3dVector vHeight, MArDecal decal)
      {
          CopyFrom(decal);
          SetCylinder(ptLocation, vStart, vEnd, nRadius, vHeight);
      }


    #endregion

    /// <summary>
    /// Copies from.
    /// </summary>
    /// <param name="src">The source.</param>
    public void FlamingoCopyFrom(MArDecal src)
    {
        if (null != src)
        {
            base.CopyFrom(src);

            FlamingoNXtArDecal fxdecal = src as FlamingoNXtArDecal;
            if (null != fxdecal)
            {
                switch (Projection)
                {
                    case (int)TallaVel.MArDecal.kProjection.kCylindrical:
                        // Cylindrical and spherical frames store width and height as directions
                        // scaled to the radius, so the source width length is passed back in as
                        // the radius and the stored vectors come through unchanged.
                        SetCylinder(fxdecal.m_ptLocation, fxdecal.m_vWidth, fxdecal.m_vHeight, fxdecal.m_vWidth.Length(), fxdecal.m_vZHeight);
                        break;

                    case (int)TallaVel.MArDecal.kProjection.kSpherical:
                        SetSpherical(fxdecal.m_ptLocation, fxdecal.m_vWidth, fxdecal.m_vHeight, fxdecal.m_vWidth.Length(), fxdecal.m_vZHeight);
                        break;

                    case (int)TallaVel.MArDecal.kProjection.kPlanar:
                    default:
                        SetPlanarFrame(fxdecal.m_ptLocation, fxdecal.m_vWidth, fxdecal.m_vHeight);
                        // SetPlanarFrame never touches the depth axis, so it is copied here.
                        m_vZHeight = new On3dVector(fxdecal.m_vZHeight);
                        break;
                }
            }
            else
            {
                // A plain base decal carries no frame, so this decal keeps its own frame,
                // re-applied through SetPlanarFrame.
                SetPlanarFrame(m_ptLocation, m_vWidth, m_vHeight);
            }
        }
    }

    /// <summary>
    /// Copies the specified decal.
    /// </summary>
    /// <param name="src">The source.</param>
    public void FlamingoCopyFrom(FlamingoNXtArDecal src)
    {
      if ( src != null )
      {
        base.CopyFrom(src);

        // Projection has just been copied from src by base.CopyFrom, so the switch follows the
        // source's projection, not the one this decal had before.
        switch(Projection)
        {
          case (int)TallaVel.MArDecal.kProjection.kCylindrical:
            SetCylinder(src.m_ptLocation, src.m_vWidth, src.m_vHeight, src.m_vWidth.Length(), src.m_vZHeight);
            break;

          case (int)TallaVel.MArDecal.kProjection.kSpherical:
            SetSpherical(src.m_ptLocation, src.m_vWidth, src.m_vHeight, src.m_vWidth.Length(), src.m_vZHeight);
            break;

          case (int)TallaVel.MArDecal.kProjection.kPlanar:
          default:
            SetPlanarFrame(src.m_ptLocation, src.m_vWidth, src.m_vHeight);
            m_vZHeight = new On3dVector(src.m_vZHeight);
            break;
        }
      }
    }


    /// <summary>
    /// Copies decal information from a base decal.
    /// </summary>
    /// <param name="src">Source decal to copy from.</param>
    /// <returns>True on success, false on error.</returns>
    /// <remarks>If the decal being copied is of the FlamingoNXtDecal class type, the 
    /// FlamingoNXtDecal-specific data will be copied as well.</remarks>
    public override bool CopyFrom(MArDecal src)
    {
        FlamingoNXtArDecal xdecal = src as FlamingoNXtArDecal;
        if (null != xdecal)
        {
            // FlamingoCopyFrom calls base.CopyFrom, which avoids recursion back into this
            // override.
            FlamingoCopyFrom(xdecal);
            return true;
        }

        return base.CopyFrom(src);
    }

    /// <summary>
    /// Copies to.
    /// </summary>
    /// <param name="src">The destination.</param>
    /// <returns>A bool.</returns>
    public override bool CopyTo (MArDecal src)
    {
      bool bSuccess = base.CopyTo(src);
      if ( bSuccess )
      {
        FlamingoNXtArDecal xdecal = src as FlamingoNXtArDecal;
        if ( xdecal != null )
        {
          xdecal.m_ptLocation = new On3dPoint(m_ptLocation);
          xdecal.m_vHeight = new On3dVector(m_vHeight);
          xdecal.m_vWidth = new On3dVector(m_vWidth);
          xdecal.m_vZHeight = new On3dVector(m_vZHeight);
        }
      }

      return bSuccess;
    }

    /// <summary>
    /// Sets the planar frame.
    /// </summary>
    /// <param name="ptLocation">The point location.</param>
    /// <param name="vWidth">Width of the v.</param>
    /// <param name="vHeight">Height of the v.</param>
    public void SetPlanarFrame(IOn3dPoint ptLocation, IOn3dVector vWidth,IOn3dVector vHeight)
      {
          double nWidth = vWidth.Length();
          double nHeight = vHeight.Length(); ;

          // Values are copied into the existing fields with Set, so callers may pass vectors they
          // keep changing.
          m_ptLocation.Set(ptLocation);
          m_vWidth.Set(vWidth.x, vWidth.y, vWidth.z);
          m_vHeight.Set(vHeight.x, vHeight.y, vHeight.z);
      }

    /// <summary>
    /// Sets the cylinder.
    /// </summary>
    /// <param name="ptLocation">The point location.</param>
    /// <param name="vStart">The start of the cylinder.</param>
    /// <param name="vEnd">The end of the cylinder.</param>
    /// <param name="nRadius">Radius of the cylinder.</param>
    /// <param name="vHeight">Height of the cylinder.</param>
    public void SetCylinder(IOn3dPoint ptLocation, IOn3dVector vStart, IOn3dVector vEnd, double nRadius, IOn3dVector vHeight)
    {
        m_ptLocation.Set(ptLocation);
        m_vWidth.Set(vStart.x, vStart.y, vStart.z);
        m_vHeight.Set(vEnd.x, vEnd.y, vEnd.z);

        // Width and height keep only their direction and both take the length nRadius; e.g. vStart
        // (3,0,0) with radius 2 stores (2,0,0). A zero-length vector cannot be unitized, so it
        // stays zero and scales to zero.
        m_vWidth.Unitize();
        m_vHeight.Unitize();

        m_vWidth *= nRadius;
        m_vHeight *= nRadius;
        // The axis vector is stored at full length, as its length is the cylinder height.
        m_vZHeight.Set(vHeight.x, vHeight.y, vHeight.z);
    }

    /// <summary>
    /// Sets the spherical.
    /// </summary>
    /// <param name="ptLocation">The point location.</param>
    /// <param name="vStart">The start of the sphere.</param>
    /// <param name="vEnd">The end of the sphere.</param>
    /// <param name="nRadius">Radius of the sphere.</param>
    /// <param name="vHeight">Height of the sphere.</param>
    public void SetSpherical(IOn3dPoint ptLocation, IOn3dVector vStart, IOn3dVector vEnd, double nRadius, IOn3dVector vHeight)
    {
        // A spherical frame is stored the same way as a cylindrical one.
        SetCylinder(ptLocation, vStart, vEnd, nRadius, vHeight);
    }

    /// <summary>
    /// Synches the decal frame.
    /// </summary>
    public void SynchDecalFrame()
    {
      // Each axis is split into a unit direction and a length, because the base decal stores axes
      // and sizes separately.
      On3dVector vWidth = new On3dVector(m_vWidth);
      double nWidth = vWidth.Length();
      vWidth.Unitize();
      
      On3dVector vHeight = new On3dVector(m_vHeight);
      double nHeight = vHeight.Length();
      vHeight.Unitize();

      On3dVector vZHeight = new On3dVector(m_vZHeight);
      double nZHeight = vZHeight.Length();
      vZHeight.Unitize();

      Location = Util.ArNxt3fPointFromOn3dPoint(m_ptLocation);
      switch ( Projection )
      {
        case (int)TallaVel.MArDecal.kProjection.kCylindrical:
        case (int)TallaVel.MArDecal.kProjection.kSpherical:
          SetAxes(Util.ArNxt3fVectorFromOn3dVector(vWidth), Util.ArNxt3fVectorFromOn3dVector(vHeight), Util.ArNxt3fVectorFromOn3dVector(vZHeight));
          // Radius comes from the width length, which SetCylinder set equal to the height length;
          // e.g. width (0,2,0) and depth (0,0,5) give Radius 2 and CylHeight 5.
          Radius = (float)nWidth;
          CylHeight = (float)nZHeight;
          break;

        case (int)TallaVel.MArDecal.kProjection.kPlanar:
        default:
          // Only two axes are passed here; the depth length goes to ZScale.
          SetAxes(Util.ArNxt3fVectorFromOn3dVector(vWidth), Util.ArNxt3fVectorFromOn3dVector(vHeight));
          XScale = (float)nWidth;
          YScale = (float)nHeight;
          ZScale = (float)nZHeight;
          break;
      }
    }

    /// <summary>
    /// Transforms the specified transform.
    /// </summary>
    /// <param name="transform">The transform.</param>
    /// <returns>A bool.</returns>
    public bool Transform(Xform transform)
    {
      return Transform(new OnXform(transform));
    }


    /// <summary>
    /// Transforms the specified transform.
    /// </summary>
    /// <param name="transform">The transform.</param>
    /// <returns>A bool.</returns>
    public bool Transform(IOnXform transform)
    {
      return Transform(new OnXform(transform));
    }

    /// <summary>
    /// Transforms the specified transform.
    /// </summary>
    /// <param name="transform">The transform.</param>
    /// <returns>A bool.</returns>
    public bool Transform(OnXform transform)
    {
        double nWidth = m_vWidth.Length();
        double nHeight = m_vZHeight.Length();
        double nWidthScale = (transform * OnUtil.On_xaxis).Length();
        double nHeightScale = (transform * OnUtil.On_yaxis).Length();
        switch (Projection)
        {
            case (int)TallaVel.MArDecal.kProjection.kCylindrical:
                // The radius is taken from the transformed width, so a uniform scale by 2 doubles
                // it; with non-uniform scaling the transformed height vector is still rescaled to
                // that same radius.
                SetCylinder(transform * m_ptLocation, transform * m_vWidth, transform * m_vHeight, (transform * m_vWidth).Length(), transform * m_vZHeight);
                break;

            case (int)TallaVel.MArDecal.kProjection.kSpherical:
                SetSpherical(transform * m_ptLocation, transform * m_vWidth, transform * m_vHeight, (transform * m_vWidth).Length(), transform * m_vZHeight);
                break;

            case (int)TallaVel.MArDecal.kProjection.kPlanar:
            default:
                {
                    // The planar path transforms only location, width and height; the depth axis
                    // is left as it was.
                    SetPlanarFrame(transform * m_ptLocation, transform * m_vWidth, transform * m_vHeight);
                }
                break;
        }

        return true;
    }



      /// <summary>
    /// Writes the specified archive.
    /// </summary>
    /// <param name="archive">The archive.</param>
    /// <returns>A bool.</returns>
    public bool Write(OnBinaryArchive archive)
    {
      // The chunk is always ended below, even when the XML step fails, so the archive stays
      // balanced.
      bool bRc = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, 1, 0);

      MArXmlWriter xml = new MArXmlWriter();
      if ( xml == null || xml.Init("") < 1 || base.Write(xml) < 1)
      {
        bRc = false;
      }
      else
      {
        IntPtr pXmlBuf = IntPtr.Zero;
        Int32 nXmlLength = 0;
        pXmlBuf = xml.Close(ref nXmlLength);
        // A negative length from Close is written as an empty buffer.
        uint uiXmlLength = (uint)((nXmlLength > 0) ? nXmlLength : 0);

        // Field order here must match Read: point, width, height, depth, then the compressed XML.
        bRc = archive.WritePoint(m_ptLocation)
              && archive.WriteVector(m_vWidth)
              && archive.WriteVector(m_vHeight)
              && archive.WriteVector(m_vZHeight)
              && archive.WriteCompressedBuffer(uiXmlLength, pXmlBuf);
      }

      if ( !archive.EndWrite3dmChunk() )
      {
        bRc = false;
      }

      return bRc;
    }

    /// <summary>
    /// Reads the specified archive.
    /// </summary>
    /// <param name="archive">The archive.</param>
    /// <returns>A bool.</returns>
    public bool Read(OnBinaryArchive archive)
    {
      int typecode = 0, iVersion = 0;

      bool bRc = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref typecode, ref iVersion);
      // Only chunk type 1 is parsed; any other type reads nothing but still closes the chunk and
      // returns true if ending the chunk succeeds.
      if ( ((bRc == true)) && (typecode == 1) )
      {
        byte[] xmlbuf = null;
        bool bIsCompressed = false;

        bRc = archive.ReadPoint(ref m_ptLocation)
              && archive.ReadVector(ref m_vWidth)
              && archive.ReadVector(ref m_vHeight)
              && archive.ReadVector(ref m_vZHeight)
              && archive.ReadCompressedBuffer(out xmlbuf, out bIsCompressed);
        if ( bRc == true )
        {
          // The base decal's own data is restored from the XML buffer after the frame vectors.
          bRc = base.FromByteArray(xmlbuf);
        }
      }

      if ( !archive.EndRead3dmChunk() )
      {
        bRc = false;
      }

      return bRc;
    }


    public bool Compare(FlamingoNXtArDecal other)
    {
        // Name is compared ignoring case, and mask color only by its RGB parts.
        return other != null
            && (0 == ptLocation.CompareTo(other.ptLocation))
            && (0 == vWidth.CompareTo(other.vWidth))
            && (0 == vHeight.CompareTo(other.vHeight))
            && (0 == vZHeight.CompareTo(other.vZHeight))
            && Projection == other.Projection
            && Height == other.Height
            && Width == other.Width
            && 0 == string.Compare(Name, other.Name, true)
            && MaskBlur == other.MaskBlur
            && Util.ArNxtColorCompareRGB(MaskColor, other.MaskColor)
            && MaskSensitivity == other.MaskSensitivity
            && MaskType == other.MaskType
            && Flags == other.Flags
            && Strength == other.Strength
            && Material.HighlightIntensity == other.Material.HighlightIntensity
            && Material.Shininess == other.Material.Shininess
            && Material.HighlightType == other.Material.HighlightType
            && Material.Transparency == other.Material.Transparency
            && Material.IndexOfRefraction == other.Material.IndexOfRefraction
            && Material.Transparency == other.Material.Transparency;
    }


   public string ProjectionString()
   {
      return ProjectionString(Projection);
   }

    public static string ProjectionString(int iProjection)
    {

      switch(iProjection)
      {
        case (int)TallaVel.MArDecal.kProjection.kCylindrical:
          return UI.Localization.LocalizeString("Cylindrical", 256);
        case (int)TallaVel.MArDecal.kProjection.kPlanar:
          return UI.Localization.LocalizeString("Planar", 257);
        case (int)TallaVel.MArDecal.kProjection.kSpherical:
          return UI.Localization.LocalizeString("Spherical", 258);
        case (int)TallaVel.MArDecal.kProjection.kUV:
          return UI.Localization.LocalizeString("UV Map", 259);
      }

      // Any projection not listed, including an unknown value, gets this text.
      return UI.Localization.LocalizeString("Unknown projection", 260);
    }


    /// <summary>
    /// Ptrs the location.
    /// </summary>
    /// <value>The ptrs the location.</value>
    /// <remarks>The location of the texture in 3-D space.</remarks>
    public IOn3dPoint ptLocation { get { return m_ptLocation; } }

    /// <summary>
    /// Gets the width v.
    /// </summary>
    /// <value>The width v.</value>
    public On3dVector vWidth { get { return m_vWidth; } }

    /// <summary>
    /// Gets the height v.
    /// </summary>
    /// <value>The height v.</value>
    public On3dVector vHeight { get { return m_vHeight; } }

    /// <summary>
    /// Gets the Z height v.
    /// </summary>
    /// <value>The Z height v.</value>
    public On3dVector vZHeight { get { return m_vZHeight; } }
  }
}
