// Stand-in for the host's older .NET SDK: display conduits, called on the channels they support while
// the host stand-in's views draw.
using System;
using System.Collections.Generic;
using MIROZO.OpenNURBS;

namespace MIROZO.Rhino
{
  public class MSupportChannels
  {
    public const uint SC_CALCBOUNDINGBOX = 0x1;
    public const uint SC_PREDRAWOBJECTS = 0x2;
    public const uint SC_DRAWOBJECT = 0x4;
    public const uint SC_POSTDRAWOBJECTS = 0x8;
    public const uint SC_DRAWOVERLAY = 0x10;
    public const uint SC_ALL_CHANNELS = 0x1f;

    public readonly uint m_channels;

    public MSupportChannels(uint channels)
    {
      m_channels = channels;
    }
  }

  /// <summary>What the current channel is about: the object drawn, the box being grown.</summary>
  public class MChannelAttributes
  {
    public IRhinoObject m_pObject;
    public OnBoundingBox m_BoundingBox;
  }

  /// <summary>How the current object is drawn.</summary>
  public class MDisplayAttributes
  {
    public MDisplayPipelineMaterial m_pMaterial;
  }

  public class IDisplayPipelineMaterial
  {
    public OnMaterial m_FrontMaterial;
    public OnMaterial m_BackMaterial;
  }

  public class MDisplayPipelineMaterial : IDisplayPipelineMaterial
  {
    public MDisplayPipelineMaterial()
    {
      m_FrontMaterial = new OnMaterial();
      m_BackMaterial = new OnMaterial();
    }

    public MDisplayPipelineMaterial(IOnMaterial material)
    {
      m_FrontMaterial = new OnMaterial(material);
      m_BackMaterial = new OnMaterial(material);
    }
  }

  public abstract class MRhinoDisplayConduit
  {
    private static readonly List<MRhinoDisplayConduit> m_enabled = new List<MRhinoDisplayConduit>();

    protected MChannelAttributes m_pChannelAttrs = new MChannelAttributes();
    protected MDisplayAttributes m_pDisplayAttrs = new MDisplayAttributes();
    private readonly uint m_channels;

    protected MRhinoDisplayConduit(MSupportChannels channels, bool bTemporary)
    {
      m_channels = channels.m_channels;
    }

    /// <summary>Called on each supported channel; false stops the drawing of the current object.</summary>
    public abstract bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint channel, ref bool terminate);

    public bool Enable()
    {
      ConduitBridge.Enable();
      if (!m_enabled.Contains(this))
        m_enabled.Add(this);
      return true;
    }

    public bool Disable()
    {
      return m_enabled.Remove(this);
    }

    public bool IsEnabled()
    {
      return m_enabled.Contains(this);
    }

    /// <summary>
    /// Runs every enabled conduit on channel for one drawing pass of a view: the bounding box pass grows
    /// box, the object pass is made for each object of objects.
    /// </summary>
    internal static void Run(MRhinoDisplayPipeline pipeline, uint channel, OnBoundingBox box, IEnumerable<IRhinoObject> objects, Func<IRhinoObject, MDisplayPipelineMaterial> materialOf)
    {
      foreach (MRhinoDisplayConduit c in m_enabled.ToArray())
      {
        if (0 == (c.m_channels & channel))
          continue;
        bool terminate = false;
        c.m_pChannelAttrs.m_BoundingBox = box;
        if (MSupportChannels.SC_DRAWOBJECT == channel)
        {
          foreach (IRhinoObject obj in objects)
          {
            c.m_pChannelAttrs.m_pObject = obj;
            c.m_pDisplayAttrs.m_pMaterial = materialOf(obj);
            c.ExecConduit(ref pipeline, channel, ref terminate);
            if (terminate)
              break;
          }
          c.m_pChannelAttrs.m_pObject = null;
        }
        else
        {
          c.ExecConduit(ref pipeline, channel, ref terminate);
        }
      }
    }
  }
}
