// Stand-in for the host's older .NET SDK: OnUserData, plug-in data attached to object attributes or
// geometry, copied, transformed and archived with its owner. The older SDK is the same host's older
// API: its user data is the host's user data, known in files by its class id (the Guid of its class).
using System;
using System.Runtime.InteropServices;
using MIROZO.OpenNURBS.ValueTypes;
using MIROZO.Rhino;
using Rhino.FileIO;

namespace MIROZO.OpenNURBS
{
  public interface ISupportsBinaryArchive
  {
    bool Write(OnBinaryArchive archive);

    bool Read(OnBinaryArchive archive);
  }

  public abstract class OnUserData : global::Rhino.DocObjects.Custom.UserData
  {
    /// <summary>The transforms applied to the owner since the data was last told (Transform resets it).</summary>
    public Xform UserdataXform = Xform.Identity;

    /// <summary>The user data's id: the Guid attribute of its class.</summary>
    public Guid UserDataClassUuid()
    {
      GuidAttribute a = (GuidAttribute)Attribute.GetCustomAttribute(GetType(), typeof(GuidAttribute));
      return null == a ? GetType().GUID : new Guid(a.Value);
    }

    public virtual void CopyFrom(OnUserData other)
    {
    }

    /// <summary>Called when the owner is transformed; the data keeps the product in UserdataXform.</summary>
    public new virtual bool Transform(Xform transform)
    {
      UserdataXform = new Xform(new OnXform(transform) * new OnXform(UserdataXform));
      return true;
    }

    /// <summary>A new copy of this data (made through the class's parameterless constructor).</summary>
    internal OnUserData Clone()
    {
      OnUserData copy = (OnUserData)Activator.CreateInstance(GetType());
      copy.CopyFrom(this);
      return copy;
    }

    /// <summary>Data that can be archived is written with its owner.</summary>
    public override bool ShouldWrite
    {
      get { return this is ISupportsBinaryArchive; }
    }

    protected override void OnDuplicate(global::Rhino.DocObjects.Custom.UserData source)
    {
      CopyFrom((OnUserData)source);
    }

    protected override void OnTransform(global::Rhino.Geometry.Transform transform)
    {
      base.OnTransform(transform);
      Transform(new Xform(HostLink.FromHost(transform)));
    }

    protected override bool Write(BinaryArchiveWriter archive)
    {
      ISupportsBinaryArchive a = this as ISupportsBinaryArchive;
      return null != a && a.Write(new OnBinaryArchive(archive));
    }

    protected override bool Read(BinaryArchiveReader archive)
    {
      ISupportsBinaryArchive a = this as ISupportsBinaryArchive;
      return null != a && a.Read(new OnBinaryArchive(archive));
    }
  }
}
