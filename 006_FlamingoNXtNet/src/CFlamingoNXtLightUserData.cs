/*
 * Holds the extra light settings that are stored with a Rhino light or object as an XML user
 * string: an attached flag, an IES-file flag, a radius, an X-axis rotation and a wrapped
 * CFlamingoNXtArLight. XMLString writes a light_user_data element. Its flArLight child carries the
 * name, zone, multiplier, radius and rotation as attributes and nests the light's own ArLight XML.
 * ParseUserData reads this back from a parser whose document is already loaded. It reads the root
 * attributes, builds a new light from the stored type, then walks the children through ParseNode
 * and, inside flArLight, through ParseFlArLightNode. m_sStringToParse is shared between
 * ParseUserData and ParseFlArLightNode, so it must be set before that walk.
 */
using System;
using System.Globalization;
using System.Xml;

using TallaVel;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;

using FlamingoNXtNet;

namespace FlamingoNXtNet
{
  public class CFlamingoNXtLightUserData : IFlamingoNXtUserData
  {
    protected bool m_bAtttachedToLight = false;
    protected CFlamingoNXtArLight m_FlamingoNXtArLight = null;
    protected bool m_bUseIESFile = false;
    /// <summary>
    /// Starts unset so that the first light assigned through FlamingoNXtArLight supplies the
    /// radius; later assignments leave the stored radius alone.
    /// </summary>
    protected double m_Radius = OnUtil.On_UNSET_FLOAT;
    protected double m_rotate_x_axis = 0;

    /// <summary>
    /// The flags and rotation are copied only when a light is present, so a copy of an object with
    /// no light keeps the default flags. The radius is not copied by itself: the new object's
    /// radius is still unset, so assigning the duplicated light fills it from that light's radius.
    /// </summary>
    public CFlamingoNXtLightUserData Duplicate()
    {
      CFlamingoNXtLightUserData data = new CFlamingoNXtLightUserData();
      if( null != data && null != FlamingoNXtArLight )
      {
        data.FlamingoNXtArLight = FlamingoNXtArLight.Duplicate();
        data.AtttachedToLight = AtttachedToLight;
        data.UseIESFile = UseIESFile;
        data.RotateXAxis = RotateXAxis;
      }
      return data;
    }
    
    // True if light was converted to IES
    public bool ConvertLightToIES(MArLight l)
    {
      bool rc = false;

      if(l != null && UseIESFile)
      {
        string fname = l.FileName;
        if(!string.IsNullOrEmpty(fname))
        {
          int old_dist = l.Distribution; 
          l.Distribution = (int)MArLight.kDistribution.kGoniometric;
          rc = l.LoadGoniometry(fname);
          if(!rc)
            l.Distribution = old_dist;
        }
      }
      return rc;
    }

    public bool AtttachedToLight
    {
      get { return m_bAtttachedToLight; }
      set { m_bAtttachedToLight = value; }
    }

    public CFlamingoNXtArLight FlamingoNXtArLight
    {
      get { return m_FlamingoNXtArLight; }
      set 
      {
        m_FlamingoNXtArLight = value;

        // Fills the radius only while it is still unset, so a radius already set or parsed
        // survives a later light assignment.
        if(null != m_FlamingoNXtArLight && OnUtil.On_UNSET_FLOAT == m_Radius)
        {
          m_Radius = m_FlamingoNXtArLight.Radius;
        }
      }
    }

    public bool UseIESFile
    {
      get { return m_bUseIESFile; }
      set { m_bUseIESFile = value; }
    }

    public double RotateXAxis
    {
      get { return m_rotate_x_axis; }
      set { m_rotate_x_axis = value; }
    }

    public double Radius
    {
      get { return m_Radius; }
      set 
      {
        // The value is always stored, but it is pushed into the light, narrowed to float, only
        // when it is not the unset value; assigning the unset value leaves the light's radius as
        // it was.
        m_Radius = value;
        if(null != m_FlamingoNXtArLight && OnUtil.On_UNSET_FLOAT != m_Radius)
        {
          m_FlamingoNXtArLight.Radius = (float)m_Radius;
        }
      }
    }

    public string UserStringKey()
    {
      // The parser's AttachUserData and ParseUserData overloads store and look up the XML under
      // this key, so strings saved under any other key are not found.
      return "FlamingoNXtLightUserData_2008-11-06_{FAA7CF91-4B1D-4cb1-85BC-7C0AEDD12073}";
    }

    public string XMLTag()
    {
      // ParseUserData compares this name, ignoring case, with the first child of the loaded
      // document.
      return "light_user_data";
    }

    public string XMLString()
    {
      string flamingo_light_xml = (null == m_FlamingoNXtArLight) ? "" : m_FlamingoNXtArLight.ToXMLString(false);
      if(null == flamingo_light_xml) flamingo_light_xml = "";

      // Drops anything after the last closing ArLight tag; for example '<ArLight>..</ArLight>xyz'
      // becomes '<ArLight>..</ArLight>'. The text is left unchanged when either tag is missing or
      // the closing tag does not come after the opening one.
      int iBeg = flamingo_light_xml.IndexOf("<ArLight>");
      int iEnd = flamingo_light_xml.LastIndexOf("</ArLight>");
      if(iBeg>=0 && iEnd>iBeg)
      {
        flamingo_light_xml = flamingo_light_xml.Substring(0, iEnd) + "</ArLight>";
      }

      string name = "";
      // These defaults are written when there is no light: an empty name and zone, the unknown
      // type and a multiplier of 1.
      int iLightType = (int)CFlamingoNXtArLight.kFlamingoLightType.kUnknown;
      string zone = "";
      float flamingo_multiplier = 1.0F;
      if(null != m_FlamingoNXtArLight)
      {
        // Setting InnerText and reading InnerXml escapes characters such as angle brackets, and the
        // apostrophe is escaped after it, so the name and zone cannot break the attribute markup.
        XmlDocument doc = new XmlDocument();
        if(null != doc )
        {
          doc.LoadXml("<tag/>");
          doc.DocumentElement.InnerText = m_FlamingoNXtArLight.Name;
          name = doc.DocumentElement.InnerXml.Replace("'", "&apos;");
          doc.DocumentElement.InnerText = m_FlamingoNXtArLight.Zone;
          zone = doc.DocumentElement.InnerXml.Replace("'", "&apos;");
        }

        iLightType = (int)m_FlamingoNXtArLight.FlamingoLightType;
        flamingo_multiplier = m_FlamingoNXtArLight.Multiplier;
      }

      // Placeholder {9} comes before {8} in the text on purpose: RotateXAxis is an attribute while
      // {8} is the nested light XML. Numbers are formatted with the invariant culture.
      string str = string.Format(CultureInfo.InvariantCulture,
        "<{0} AtttachedToLight='{1}' UseIESFile='{2}' FlArLightType='{3}'><flArLight Name='{4}' Zone='{5}' Multiplier='{6}' Radius='{7}' RotateXAxis='{9}' >{8}</flArLight></{0}>",
        XMLTag(),
        m_bAtttachedToLight ? "true" : "false",
        m_bUseIESFile ? "true" : "false",
        iLightType.ToString(),
        name,
        zone,
        flamingo_multiplier,
        m_Radius,
        flamingo_light_xml,
        RotateXAxis.ToString(CultureInfo.InvariantCulture)
        );

      return str;
    }

    /// <summary>
    /// Called for each node in one sibling list under flArLight. On an ArLight node it passes the
    /// whole stored string, not just this node, to FromXMLString. Any exception is printed and
    /// swallowed, so the light keeps the values it already had.
    /// </summary>
    private void ParseFlArLightNode(ref XmlNode node)
    {
      try
      {
        if(null != node )
        {
          if(0==string.Compare("ArLight", node.Name, true) )
          {
            if(null != m_FlamingoNXtArLight)
            {
              if(null != m_FlamingoNXtArLight)
              {
                string str = "";
                str = m_sStringToParse;
                m_FlamingoNXtArLight.FromXMLString(str);
              }
            }
          }
        }
      }
      catch(Exception e)
      {
        Util.PrintExceptionMessage(e, FlamingoNXtNet.UI.Localization.LocalizeString("Error reading light XML data, default light used\n", 643));
      }
    }
    
    /// <summary>
    /// Called for each top-level child of the root. On a flArLight node it copies each attribute
    /// that is present into the light and leaves missing ones unchanged. It then walks that node's
    /// children.
    /// </summary>
    private void ParseNode(ref XmlNode node)
    {
      if(null != node )
      {
        if(0==string.Compare("flArLight", node.Name, true) )
        {
          if(null != m_FlamingoNXtArLight)
          {
            if(null != m_FlamingoNXtArLight)
            {
              string sTemp = "";
              if(CFlamingoNXtNetXML.GetNodeAttributeString(ref node, "Name", ref sTemp))
              {
                m_FlamingoNXtArLight.Name = sTemp;
              }

              sTemp = "";
              if(CFlamingoNXtNetXML.GetNodeAttributeString(ref node, "Zone", ref sTemp))
              {
                m_FlamingoNXtArLight.Zone = sTemp;
              }

              double r = 1.0;
              if(CFlamingoNXtNetXML.GetNodeAttributeDouble(ref node, "Multiplier", ref r))
              {
                m_FlamingoNXtArLight.Multiplier = (float)r;
              }

              double radius = Radius; // keep current value by default
              if(CFlamingoNXtNetXML.GetNodeAttributeDouble(ref node, "Radius", ref radius))
              {
                m_FlamingoNXtArLight.Radius = (float)radius;
                m_Radius = radius;
              }

              double rotate_x_axis = RotateXAxis; // keep current value by default
              if(CFlamingoNXtNetXML.GetNodeAttributeDouble(ref node, "RotateXAxis", ref rotate_x_axis))
              {
                RotateXAxis = rotate_x_axis;
              }


              // This runs only after the attributes have been applied, so anything
              // ParseFlArLightNode loads comes later in the order.
              CFlamingoNXtXMLNodeIterator itor = new CFlamingoNXtXMLNodeIterator();
              if(null != itor )
              {
                itor.IterateXmlNode( node.FirstChild, new CFlamingoNXtXMLNodeIterator.ParseXmlNode(this.ParseFlArLightNode));
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Expects parser.m_Doc to be loaded already, as the ParseUserData overloads in
    /// CFlamingoNXtParseXMLString arrange. It returns true when the first node matches XMLTag and a
    /// light was created from the stored type. Root attributes that are absent leave the matching
    /// fields at their current values.
    /// </summary>
    public bool ParseUserData(CFlamingoNXtParseXMLString parser)
    {
      bool rc = false;

      // Stored before the walk because ParseFlArLightNode reads it while the children are visited.
      m_sStringToParse = parser.StringToParse;

      if( null != parser )
      {
        XmlNode node = parser.m_Doc.FirstChild;
        if( null != node)
        {
          if(0==string.Compare(XMLTag(), node.Name, true) )
          {
            CFlamingoNXtNetXML.GetNodeAttributeBool(ref node, "AtttachedToLight", ref m_bAtttachedToLight);
            CFlamingoNXtNetXML.GetNodeAttributeBool(ref node, "UseIESFile", ref m_bUseIESFile);
            CFlamingoNXtNetXML.GetNodeAttributeDouble(ref node, "RotateXAxis", ref m_rotate_x_axis);

            // If the attribute is missing, the type keeps its previous value, which is kUnknown on
            // a fresh object.
            CFlamingoNXtNetXML.GetNodeAttributeInt(ref node, "FlArLightType", ref m_iFlamingoLightType);
            // Replaces any earlier light. The field is assigned directly, bypassing the property,
            // so m_Radius is not refilled from the new light here.
            m_FlamingoNXtArLight = CFlamingoNXtArLight.NewFlamingoLight((CFlamingoNXtArLight.kFlamingoLightType)m_iFlamingoLightType);

            CFlamingoNXtXMLNodeIterator itor = new CFlamingoNXtXMLNodeIterator();
            if(null != itor )
            {
              itor.IterateXmlNode( node.FirstChild, new CFlamingoNXtXMLNodeIterator.ParseXmlNode(this.ParseNode));
            }

            rc = (null!=m_FlamingoNXtArLight);
          }
        }
      }

      return rc;
    }

    /// <summary>
    /// The full XML text being parsed; ParseFlArLightNode hands it to FromXMLString.
    /// </summary>
    protected string m_sStringToParse = "";
    protected int m_iFlamingoLightType = (int)CFlamingoNXtArLight.kFlamingoLightType.kUnknown;
  }
}
