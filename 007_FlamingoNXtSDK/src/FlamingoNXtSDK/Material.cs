/*
 * Defines COM-visible material data: a mapping-type enum and a Material record of name, Guid id
 * and XML text, whose setters are protected, so outside code fixes the values only through the
 * constructor.
 */
using System;

namespace FlamingoNXtSDK
{
  [System.Runtime.InteropServices.GuidAttribute("0B905CFB-3BDB-4A59-BBC7-039E227A2BCB")]
  [System.Runtime.InteropServices.ComVisible(true)]
  public enum MaterialMappingType
  {
    /// <summary>
    /// Members take implicit values 0 through 7 in declaration order, so reordering changes the
    /// numbers COM clients see.
    /// </summary>
    Default,
    Box,
    Cylindrical,
    Spherical,
    Planar,
    UV,
    Equirectangular,
    None
  }

  [System.Runtime.InteropServices.GuidAttribute("63E6A526-F14F-4F34-9969-C3079EA7C052")]
  [System.Runtime.InteropServices.ComVisible(true)]
  public class Material
  {
    private string m_Name;
    private Guid m_Id;
    private string m_Xml;

    public Material(
      String name,
      Guid id,
      String xml)
    {

      Name = name;
      Id = id;
      Xml = xml;
    }

    public override string ToString()
    {
      // Yields the name, " :: " and the Guid in its default format; a null name concatenates as
      // empty, giving " :: " followed by the id.
      return Name + " :: " + Id;
    }

    public string Name
    {
      get { return m_Name; }
      protected set { m_Name = value; }
    }

    public Guid Id
    {
      get { return m_Id; }
      protected set { m_Id = value; }
    }

    public string Xml
    {
      get { return m_Xml; }
      protected set { m_Xml = value; }
    }
  }
}
