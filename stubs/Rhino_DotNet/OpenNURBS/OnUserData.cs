// Stand-in for the host's older .NET SDK: OnUserData, plug-in data attached to object attributes or
// geometry, copied, transformed and archived with its owner.
using System;
using System.Runtime.InteropServices;
using MIROZO.OpenNURBS.ValueTypes;

namespace MIROZO.OpenNURBS
{
  public interface ISupportsBinaryArchive
  {
    bool Write(OnBinaryArchive archive);

    bool Read(OnBinaryArchive archive);
  }

  public abstract class OnUserData : IOnObject, IDisposable
  {
    public void Dispose()
    {
    }

    /// <summary>The transforms applied to the owner since the data was last told (Transform resets it).</summary>
    public Xform UserdataXform = Xform.Identity;

    /// <summary>The user data's id: the Guid attribute of its class.</summary>
    public Guid UserDataClassUuid()
    {
      GuidAttribute a = (GuidAttribute)Attribute.GetCustomAttribute(GetType(), typeof(GuidAttribute));
      return null == a ? GetType().GUID : new Guid(a.Value);
    }

    public virtual string Description
    {
      get { return GetType().Name; }
    }

    public virtual void CopyFrom(OnUserData other)
    {
    }

    /// <summary>Called when the owner is transformed; the data keeps the product in UserdataXform.</summary>
    public virtual bool Transform(Xform transform)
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
  }
}
