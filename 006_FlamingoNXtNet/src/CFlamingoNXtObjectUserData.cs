using System;
using System.Xml;

namespace FlamingoNXtNet
{
  /// <summary>
  /// The object's render properties (alpha channel, caustics, thin, daylight, faceted, reversed
  /// normals, glow, casts and receives shadows), kept on the object as an XML user string.
  /// </summary>
  public class CFlamingoNXtObjectUserData : IFlamingoNXtUserData
  {
    public CFlamingoNXtObjectUserData()
    {
    }

    public CFlamingoNXtObjectUserData(CFlamingoNXtObjectUserData src)
    {
      if (null != src)
      {
        AlphaChannel = src.AlphaChannel;
        Caustics = src.Caustics;
        Thin = src.Thin;
        Daylight = src.Daylight;
        Faceted = src.Faceted;
        ReverseNormals = src.ReverseNormals;
        Glow = src.Glow;
        DontShadow = src.DontShadow;
        DontReceive = src.DontReceive;
      }
    }

    public bool AlphaChannel;
    public bool Caustics;
    public bool Thin;
    public bool Daylight;
    public bool Faceted;
    public bool ReverseNormals;
    public bool Glow;
    public bool DontShadow;
    public bool DontReceive;

    public string UserStringKey()
    {
      return "FlamingoNXtObjectUserData_2008-11-06_{42317BBD-BD57-4a8f-92F9-774CF44E7619}";
    }

    public string XMLTag()
    {
      return "object_properties";
    }

    public string XMLString()
    {
      return string.Format("<{0} AlphaChannel='{1}' Caustics='{2}' Thin='{3}' Daylight='{4}' Faceted='{5}' ReverseNormals='{6}' Glow='{7}' DontShadow='{8}' DontReceive='{9}'/>",
        XMLTag(), Text(AlphaChannel), Text(Caustics), Text(Thin), Text(Daylight), Text(Faceted),
        Text(ReverseNormals), Text(Glow), Text(DontShadow), Text(DontReceive));
    }

    static string Text(bool b)
    {
      return b ? "true" : "false";
    }

    /// <summary>Reads the flags from the parsed XML; a flag missing there keeps its value.</summary>
    public bool ParseUserData(CFlamingoNXtParseXMLString parser)
    {
      XmlNode node = parser == null || parser.m_Doc == null ? null : parser.m_Doc.FirstChild;
      if (null == node || 0 != string.Compare(XMLTag(), node.Name, StringComparison.OrdinalIgnoreCase))
        return false;
      CFlamingoNXtNetXML.GetNodeAttributeBool(ref node, "AlphaChannel", ref AlphaChannel);
      CFlamingoNXtNetXML.GetNodeAttributeBool(ref node, "Caustics", ref Caustics);
      CFlamingoNXtNetXML.GetNodeAttributeBool(ref node, "Thin", ref Thin);
      CFlamingoNXtNetXML.GetNodeAttributeBool(ref node, "Daylight", ref Daylight);
      CFlamingoNXtNetXML.GetNodeAttributeBool(ref node, "Faceted", ref Faceted);
      CFlamingoNXtNetXML.GetNodeAttributeBool(ref node, "ReverseNormals", ref ReverseNormals);
      CFlamingoNXtNetXML.GetNodeAttributeBool(ref node, "Glow", ref Glow);
      CFlamingoNXtNetXML.GetNodeAttributeBool(ref node, "DontShadow", ref DontShadow);
      CFlamingoNXtNetXML.GetNodeAttributeBool(ref node, "DontReceive", ref DontReceive);
      return true;
    }
  }
}
