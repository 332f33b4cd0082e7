/*
 * Provides XML helpers for storing and reading Flamingo user data. CFlamingoNXtNetXML has static
 * readers that turn a node's text, or a named attribute's text, into typed values through
 * CFlamingoNXtStringUtils; they return false without touching the target when the node or
 * attribute is missing. CFlamingoNXtParseXMLString loads XML from a plain string or from a user
 * string on a Rhino light or object, and writes user data back through the light table or object
 * attributes. CFlamingoNXtXMLNodeIterator and CFlamingoNXtXMLParseXMLFile call a callback on each
 * sibling node. CFlamingoNXtXMLWriteXMLFile loads or creates a document, lets a callback fill it
 * and saves it.
 */
using System;
using System.Xml;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using System.Drawing;

namespace FlamingoNXtNet
{
  //////////////////////////////////////////////////////////////////////////
  //
  // CFlamingoNXtNetXML
  //
  public class CFlamingoNXtNetXML
  {
    /// <summary>
    /// GetNamedItem returns null for an absent attribute, so s is written only when the attribute
    /// exists; callers can preload a default that survives when it is missing.
    /// </summary>
    public static bool GetNodeAttributeString(ref XmlNode node, string strTag, ref string s)
    {
      if(null != node)
      {
        XmlNode att = node.Attributes.GetNamedItem(strTag);
        if(null != att)
        {
          s = att.InnerText;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Reads InnerText. For an attribute node this is the attribute's value, which is how the
    /// attribute readers below reuse these node readers.
    /// </summary>
    public static bool GetNodeInt(ref XmlNode node, ref int i)
    {
      return(null != node) && CFlamingoNXtStringUtils.ToInt(node.InnerText, ref i);
    }
    /// <summary>
    /// Every GetNodeAttribute method below follows the same pattern: look up the named attribute,
    /// then parse its text with the matching GetNode method. The result is false when the node or
    /// attribute is missing or when the converter returns false.
    /// </summary>
    public static bool GetNodeAttributeInt(ref XmlNode node, string strTag, ref int x)
    {
      if(null != node)
      {
        XmlNode att = node.Attributes.GetNamedItem(strTag);
        if(null != att)
        {
          return GetNodeInt(ref att, ref x);
        }
      }
      return false;
    }

    public static bool GetNodeUInt(ref XmlNode node, ref uint ui)
    {
      return(null != node) && CFlamingoNXtStringUtils.ToUInt(node.InnerText, ref ui);
    }
    public static bool GetNodeAttributeUInt(ref XmlNode node, string strTag, ref uint x)
    {
      if(null != node)
      {
        XmlNode att = node.Attributes.GetNamedItem(strTag);
        if(null != att)
        {
          return GetNodeUInt(ref att, ref x);
        }
      }
      return false;
    }

    public static bool GetNodeDouble(ref XmlNode node, ref double d)
    {
      return(null != node) && CFlamingoNXtStringUtils.ToDouble(node.InnerText, ref d);
    }
    public static bool GetNodeAttributeDouble(ref XmlNode node, string strTag, ref double x)
    {
      if(null != node)
      {
        XmlNode att = node.Attributes.GetNamedItem(strTag);
        if(null != att)
        {
          return GetNodeDouble(ref att, ref x);
        }
      }
      return false;
    }

    public static bool GetNodeOn3dVector(ref XmlNode node, ref On3dVector V)
    {
      return
        (null != node) 
        ? CFlamingoNXtStringUtils.ToOn3dVector(((null != node)?node.InnerText:null), ref V) 
        : false;
    }
    public static bool GetNodeAttributeOn3dVector(ref XmlNode node, string strTag, ref On3dVector V)
    {
      if(null != node)
      {
        XmlNode att = node.Attributes.GetNamedItem(strTag);
        if(null != att)
        {
          return GetNodeOn3dVector(ref att, ref V);
        }
      }
      return false;
    }

    public static bool GetNodeOn3dPoint(ref XmlNode node, ref On3dPoint pt)
    {
      return 
        (null != node) 
        ? CFlamingoNXtStringUtils.ToOn3dPoint(((null!=node)?node.InnerText:null), ref pt) 
        : false;
    }
    public static bool GetNodeAttributeOn3dPoint(ref XmlNode node, string strTag, ref On3dPoint pt)
    {
      if(null != node)
      {
        XmlNode att = node.Attributes.GetNamedItem(strTag);
        if(null != att)
        {
          return GetNodeOn3dPoint(ref att, ref pt);
        }
      }
      return false;
    }
    
    public static bool GetNodePoint(ref XmlNode node, ref System.Drawing.Point pt)
    {
      return 
        (null != node) 
        ? CFlamingoNXtStringUtils.ToPoint(((null!=node)?node.InnerText:null), ref pt) 
        : false;
    }
    public static bool GetNodeAttributePoint(ref XmlNode node, string strTag, ref System.Drawing.Point pt)
    {
      if(null != node)
      {
        XmlNode att = node.Attributes.GetNamedItem(strTag);
        if(null != att)
        {
          return GetNodePoint(ref att, ref pt);
        }
      }
      return false;
    }
    public static bool GetNodeOnColor(ref XmlNode node, ref OnColor color)
    {

      return 
        (null != node) 
        ? CFlamingoNXtStringUtils.ToOnColor(((null!=node)?node.InnerText:null), ref color) 
        : false;
    }
    public static bool GetNodeAttributeOnColor(ref XmlNode node, string strTag, ref OnColor color)
    {
      if(null != node)
      {
        XmlNode att = node.Attributes.GetNamedItem(strTag);
        if(null != att)
        {
          return GetNodeOnColor(ref att, ref color);
        }
      }
      return false;
    }
    
    public static bool GetNodeColor(ref XmlNode node, ref System.Drawing.Color color)
    {
      return 
        (null != node) 
        ? CFlamingoNXtStringUtils.ToColor(((null!=node)?node.InnerText:null), ref color) 
        : false;
    }
    public static bool GetNodeAttributeColor(ref XmlNode node, string strTag, ref System.Drawing.Color color)
    {
      if(null != node)
      {
        XmlNode att = node.Attributes.GetNamedItem(strTag);
        if(null != att)
        {
          return GetNodeColor(ref att, ref color);
        }
      }
      return false;
    }

    /// <summary>
    /// Unlike its siblings, this takes the node by value, and it also returns false when InnerText
    /// is null.
    /// </summary>
    public static bool GetNodeRect(XmlNode node, ref System.Drawing.Rectangle r)
    {
      return (null != node) && (null != node.InnerText) && CFlamingoNXtStringUtils.ToRect(node.InnerText, ref r);
    }
    public static bool GetNodeAttributeRect(ref XmlNode node, string strTag, ref System.Drawing.Rectangle r)
    {
      if(null != node)
      {
        XmlNode att = node.Attributes.GetNamedItem(strTag);
        if(null != att)
        {
          return GetNodeRect(att, ref r);
        }
      }
      return false;
    }

    public static bool GetNodeBool(ref XmlNode node, ref bool b)
    {
      return
        (null != node) && CFlamingoNXtStringUtils.ToBool(node.InnerText, ref b);
    }
    public static bool GetNodeAttributeBool(ref XmlNode node, string strTag, ref bool b)
    {
      if(null != node)
      {
        XmlNode att = node.Attributes.GetNamedItem(strTag);
        if(null != att)
        {
          return GetNodeBool(ref att, ref b);
        }
      }
      return false;
    }

  }

  //////////////////////////////////////////////////////////////////////////
  //
  // CFlamingoNXtParseXMLString
  public class CFlamingoNXtParseXMLString : CFlamingoNXtNetXML
  {
    /// <summary>
    /// Public so that data objects can read the loaded document's first child in their
    /// ParseUserData.
    /// </summary>
    public XmlDocument m_Doc = null;

    /// <summary>
    /// The raw text last given for parsing. It is set before loading, so it keeps the failed text
    /// when a load throws; StringToParse exposes it.
    /// </summary>
    protected string m_sStringToParse = "";

    public CFlamingoNXtParseXMLString()
    {
      m_Doc = new XmlDocument();
    }

    public string StringToParse
    {
      get { return m_sStringToParse; }
    }

    /// <summary>
    /// Returns true only when the string loads and the document has a first node. A null or empty
    /// string, or a document with no first node, clears the document. A load exception prints a
    /// message and returns false without clearing.
    /// </summary>
    public bool ParseString(string str)
    {
      m_sStringToParse = str;
      if( null!=m_Doc && !string.IsNullOrEmpty(str))
      {
        try
        {
          m_Doc.LoadXml(str);
        }
        catch(Exception e)
        {
          Util.PrintExceptionMessage(e, FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo user data error parsing xml string general exception", 644));
          return false;
        }

        if(null != m_Doc.FirstChild)
        {
          return true;
        }
      }

      if(null != m_Doc)
      {
        m_Doc.RemoveAll();
      }
      return false;
    }
    
    // attach to Object user data
    public static bool AttachToLight(IOnLight onLight, string strKey, string strXML)
    {
      bool rc = false;

      if(!string.IsNullOrEmpty(strKey))
      {
        if(null!=onLight )
        {
          MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();

          if( null!=doc )
          {
            OnLight hlight = new OnLight(onLight);
            if(null!=hlight && hlight.SetUserString(strKey, strXML) )
            {
              rc = doc.m_light_table.ModifyLight(hlight, onLight.LightIndex());
            }
          }
        }
      }

      return rc;
    }

    public static bool AttachToObject(MRhinoObjRef objref, string strKey, string strXML)
    {
      bool rc = false;  

      if(null!=strKey && ""!=strKey)
      { 
        IRhinoObject obj = objref.Object();
        if(null!=obj)
        {

          // Lights go to AttachToLight so the string ends up on the light in the light table;
          // other objects get it on a new attributes object that replaces their attributes.
          if(IOn.object_type.light_object == obj.ObjectType())
          {
            IRhinoLight light = MRhinoLight.ConstCast(obj);
            if(null!=light)
            {
              return AttachToLight(light.Light(), strKey, strXML);
            }
          }
          else
          {
            MRhinoDoc doc = obj.Document();
            if(null!=doc)
            {
              MRhinoObjectAttributes attr = new MRhinoObjectAttributes(obj.Attributes());
              if(null!=attr)
              {
                // The && short-circuits, so the document is modified only after the user string
                // has been set.
                rc = attr.SetUserString(strKey, strXML) && obj.Document().ModifyObjectAttributes(objref, attr);
              }
            }
          }
        }
      }

      return rc;
    }

    // parse Object user data into this object
    public bool ParseObjectString(IOnLight onLight, string strKey)
    {
      bool rc = false;  
      if(null!=strKey && ""!=strKey && null!=onLight)
      {
        {
          string str = "";
          if( onLight.GetUserString(strKey, ref str) )
          {
            if(null!=m_Doc)
            {
              m_sStringToParse = str;
              try
              {
                m_Doc.LoadXml(str);
              }
              catch(Exception e)
              {
                Util.PrintExceptionMessage(e, FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo error parsing object user string general exception", 645));
                return false;
              }

              if(null != m_Doc.FirstChild)
              {
                return true;
              }
            }
          }
        }
      }
      return rc; 
    }

    // parse Object user data into the Xml doc
    public bool ParseObjectString(IRhinoObject obj, string strKey)
    {
      bool rc = false;  
      if(null!=strKey && ""!=strKey && null!=obj)
      {
        MRhinoDoc doc = obj.Document();
        if(null!=doc)
        {
          {
            string str = "";
            if( obj.Attributes().GetUserString(strKey, ref str) )
            {
              if(null!=m_Doc)
              {
                for( int nCase = 0; nCase < 2; nCase++)	// 1st try to parse, 2nd try a fix
                {

                    m_sStringToParse = str;
                  try
                  {
                    m_Doc.LoadXml(str);
                    if(nCase>0)
                    {
                      RhUtil.RhinoApp().Print(FlamingoNXtNet.UI.Localization.LocalizeString("Light user data XML string repaired\n", 646));
                    }
                  }
                  catch(Exception e)
                  {
                    if(nCase<1)
                    {
                      RhUtil.RhinoApp().Print(string.Format(FlamingoNXtNet.UI.Localization.LocalizeString("Error parsing user data xml:\n{0}\n", 647), m_sStringToParse));

                      // Example: for '<a><flArLight><ArLight>x</ArLight>junk</flArLight></a>',
                      // iEnd+10 keeps the ten-character closing ArLight tag and Substring(iLast)
                      // resumes at the closing flArLight tag. The result is
                      // '<a><flArLight><ArLight>x</ArLight></flArLight></a>'.
                      int iBeg = str.IndexOf("<ArLight>");
                      int iEnd = str.LastIndexOf("</ArLight>");
                      int iLast = str.LastIndexOf("</flArLight>");
                      if(iBeg>=0 && iEnd>iBeg && iLast>iEnd)
                      {
                        RhUtil.RhinoApp().Print(FlamingoNXtNet.UI.Localization.LocalizeString("Attempting to fix light user data XML string\n", 648));
                        string res = str.Substring(0, iEnd+10) + str.Substring(iLast);
                        str = res;
                        RhUtil.RhinoApp().Print(string.Format(FlamingoNXtNet.UI.Localization.LocalizeString("\tModified XML string: {0}\n", 649), str));
                      }
                      else
                      {
                        Util.PrintExceptionMessage(e, FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo error parsing user string XML general exception", 650));
                          return false;
                      }
                    }
                    else
                    {
                      Util.PrintExceptionMessage(e, FlamingoNXtNet.UI.Localization.LocalizeString("Flamingo parsing user string XML general exception", 651));
                      return false;
                    }
                    // Only a repaired string reaches the second pass; a successful load skips this
                    // and falls through to the break.
                    continue;
                  }
                  break;
                }

                if(null != m_Doc.FirstChild)
                {
                  return true;
                }
              }
            }
          }
        }
      }
      return rc;
    }

    public bool ParseObjectString(IRhinoObjRef objref, string strKey)
    {
      // Forwards to the IRhinoObject overload, so object references get the same repair attempt.
      return ParseObjectString(objref.Object(), strKey);
    } 


    /// <summary>
    /// Marks light user data as attached before serializing, so the stored XML records
    /// AtttachedToLight as true. Data of other types is written as it is.
    /// </summary>
    public static bool AttachUserData(IOnLight onLight, IFlamingoNXtUserData data)
    {
      CFlamingoNXtLightUserData dt = data as CFlamingoNXtLightUserData;
      if(null != dt)
      {
        dt.AtttachedToLight = true;
      }

      return AttachToLight(onLight, data.UserStringKey(), data.XMLString());
    }

    public static bool AttachUserData(MRhinoObjRef objref, IFlamingoNXtUserData data)
    {
      CFlamingoNXtLightUserData dt = data as CFlamingoNXtLightUserData;
      if(null != dt && null != objref.Object() )
      {
        // The flag records whether the referenced object is a light, which matches how
        // AttachToObject routes lights to the light table.
        dt.AtttachedToLight = (IOn.object_type.light_object == objref.Object().ObjectType());
      }

      return AttachToObject(objref, data.UserStringKey(), data.XMLString());
    }

    public bool ParseUserData(IOnLight onLight, IFlamingoNXtUserData data)
    {
      // The && short-circuits, so data.ParseUserData runs only after the stored string has loaded
      // into m_Doc.
      return ParseObjectString(onLight, data.UserStringKey()) && data.ParseUserData(this);
    }

    public bool ParseUserData(MRhinoObjRef objref, IFlamingoNXtUserData data)
    {
      // The cast selects the IRhinoObjRef overload of ParseObjectString, which leads to the
      // repairing object path.
      return ParseObjectString((IRhinoObjRef)objref, data.UserStringKey()) && data.ParseUserData(this);
    }

    public bool ParseUserData(IRhinoObjRef objref, IFlamingoNXtUserData data)
    {
      return ParseObjectString(objref, data.UserStringKey()) && data.ParseUserData(this);
    }

    public bool ParseUserData(IRhinoObject rhobj, IFlamingoNXtUserData data)
    {
      return ParseObjectString(rhobj, data.UserStringKey()) && data.ParseUserData(this);
    }
  }
  
  //////////////////////////////////////////////////////////////////////////
  //
  // CFlamingoNXtXMLNodeIterator
  //

  // parse through all children and siblings
  public class CFlamingoNXtXMLNodeIterator
  {
    public delegate void ParseXmlNode(ref XmlNode node);

    /// <summary>
    /// Calls parse on the node and on each following sibling, one level only. A callback that wants
    /// to go deeper starts another walk at a child, as ParseNode does. Because it is passed by ref,
    /// a callback that reassigns it changes where the walk continues.
    /// </summary>
    public void IterateXmlNode(XmlNode node, ParseXmlNode parse)
    {
      if(null!=node )
      {
        for(XmlNode it = node; null!=it; it=it.NextSibling)
        {
          parse(ref it);
        }
      }
    }
  }

  //////////////////////////////////////////////////////////////////////////
  //
  // CFlamingoNXtXMLParseXMLFile
  //
  public class CFlamingoNXtXMLParseXMLFile
  {
    public delegate void ParseXmlNode(ref XmlNode node);

    public XmlDocument m_Doc = null;

    public CFlamingoNXtXMLParseXMLFile()
    {
      m_Doc = new XmlDocument();
    }

    /// <summary>
    /// Returns false for an empty name, or when loading the file or the callback throws. Otherwise
    /// it calls parse on every top-level node, including any declaration or comment, and returns
    /// true.
    /// </summary>
    public bool ParseXMLFile(string sFileName, ParseXmlNode parse)
    {
      if(null==sFileName || ""==sFileName)
      {
        return false;
      }

      try
      {
        m_Doc.Load(sFileName);
      }
      catch
      {
        return false;
      }

      XmlNode node;		// so debugger can see this

      try
      {
        if(null!=m_Doc.FirstChild)
        {
          for( node=m_Doc.FirstChild; null!=node; node=node.NextSibling )
          {
            parse(ref node);
          }
        }
      }
      catch
      {
        return false;
      }

      return true;
    }
  }

  //////////////////////////////////////////////////////////////////////////
  //
  // CFlamingoNXtXMLWriteXMLFile
  //
  public class CFlamingoNXtXMLWriteXMLFile
  {
    public delegate void WriteXMLEvent(ref CFlamingoNXtXMLWriteXMLFile writer);

    /// <summary>
    /// ascii has no case in EncodingString, which then returns null, so the declaration gets no
    /// encoding attribute.
    /// </summary>
    public enum kEncoding 
    {
      ascii,
      utf8,
      utf16,
      utf32
    };

    /// <summary>
    /// Loads an existing file so the callback can add to it, or builds a new document if loading
    /// fails. A missing file is not loaded, so it gets a new document with a declaration.
    /// Returns true only when a root element exists after saving.
    /// </summary>
    public bool WriteXMLFile(string sFileName, string sRootElement, kEncoding encoding, WriteXMLEvent write)
    {
      // Cleared first so that after a failure Doc and Root are null rather than holding values
      // from an earlier call.
      m_Doc = null;
      m_Root = null;

      bool rc = false;

      if(!string.IsNullOrEmpty(sFileName))
      {
        m_Doc = new XmlDocument();
        if(null != m_Doc )
        {

          // try read
          try
          {
            if( System.IO.File.Exists(sFileName) )	// doing this check so that Load() wont throw up for no reason
            {
              m_Doc.Load(sFileName);
            }
            else
            {
              throw new System.IO.FileNotFoundException();
            }
          }
          catch
          {
            // new file
            try
            {
              // Loading a placeholder and removing it leaves an empty document, to which the root
              // is then added.
              m_Doc.LoadXml("<Temp />");
              m_Doc.RemoveAll();

              //			create root node
              if(!string.IsNullOrEmpty(sRootElement))
              {
                XmlElement element = m_Doc.CreateElement(sRootElement);
                if(null != element)
                {
                  m_Doc.AppendChild(element);
                }
              }

              //			encoding
              XmlDeclaration decl = m_Doc.CreateXmlDeclaration("1.0", EncodingString(encoding), null);
              if(null != decl)
              {
                // Using the new root as the reference puts the declaration first; when no root was
                // created the reference is null and the declaration is appended.
                m_Doc.InsertBefore(decl, m_Doc.DocumentElement);
              }

              // comment
              XmlComment comment = m_Doc.CreateComment("XML File generated by Flamingo");
              if(null != comment)
              {
                if(null != decl)
                {
                  m_Doc.InsertAfter(comment, decl);
                }
                else
                {
                  m_Doc.AppendChild(comment);
                }
              }
            }
            catch
            {
              // Any failure while building the new document leaves m_Doc null, so nothing is saved
              // and the method returns false.
              m_Doc = null;
            }
          }

          // write
          if(null != m_Doc)
          {
            try
            {

              if(!string.IsNullOrEmpty(sRootElement))
              {
                // When a loaded file's root has a different name, appending a second root element
                // throws, and the catch below makes the method return false.
                m_Root = m_Doc.SelectSingleNode(sRootElement) as XmlElement;	// if root element not found, create it
                if(null == m_Root)
                {
                  XmlElement element = Doc.CreateElement(sRootElement);
                  if(null != element && null != Doc.AppendChild(element))
                  {
                    m_Root = element;
                  }
                }
              }

              if(null != write)
              {
                // The delegate takes the writer by ref, so it is passed through a local. The
                // callback works through Doc, Root and the Append and Set helpers.
                CFlamingoNXtXMLWriteXMLFile it = this;
                write(ref it);
              }

              // Save runs even when write is null, so a new file with only the declaration,
              // comment and root is still created.
              Doc.Save(sFileName);
            }
            catch
            {
              m_Doc = null;
              m_Root = null;
            }

            // With no root element name m_Root stays null, so the file is saved but the result is
            // false.
            if(null!=Doc && null!=Root)
            {
              rc = true;
            }
          }
        }
      }

      return rc;
    }

    private string EncodingString(kEncoding encoding)
    {
      switch(encoding)
      {
      case kEncoding.utf8:
        return ("utf-8");
      case kEncoding.utf16:
        return ("utf-16");
      case kEncoding.utf32:
        return ("utf-32");
      }
      return null;
    }

    // add a comment to the XML doc
    //	AppendComment "XML File generated by Flamingo"
    public XmlComment AppendComment(XmlElement root, string sComment)
    {
      try
      {
        if(null!=Doc && !string.IsNullOrEmpty(sComment))
        {
          XmlComment node = m_Doc.CreateComment(sComment);
          if(null != node )
          {
            if(null!=root && null!=root.AppendChild(node) )
            {
              return node;
            }
            else
            {
              if(null==root)
              {
                XmlNode n = (null != Doc.DocumentElement) ? Doc.DocumentElement.AppendChild(node) : Doc.AppendChild(node);
                return(null != n) ? node : null;
              }
            }
          }
        }
      }
      catch
      {
      }

      return null;
    }

    // add an element to the XML Doc
    //	AppendElement count, "5"
    //	AppendElement hello, "world", count
    public XmlElement AppendElement(XmlElement root, string sElementName, object objInner, object objValueAttr)
    {
      try
      {
        if(null!=Doc && !string.IsNullOrEmpty(sElementName))
        {
          XmlElement node = Doc.CreateElement(sElementName);
          if(null != node )
          {
            node.InnerText = (null!=objInner) ? objInner.ToString() : "";

            if(null!=objValueAttr)
            {
              SetElementAttribute(node, "value", objValueAttr);
            }

            if(null==root)
            {
              if(null != Doc.DocumentElement)
              {
                return (null != Doc.DocumentElement.AppendChild(node)) ? node : null;
              }
              else
              {
                return (null != Doc.AppendChild(node)) ? node : null;
              }
            }
            else
            {
              return (null != root.AppendChild(node)) ? node : null;
            }
          }
        }
      }
      catch
      {
      }

      return null;
    }

    // set an elemental attribute XMl Doc
    public XmlAttribute SetElementAttribute(XmlElement element, string sElementName, object objValueAttr)
    {
      if(null!=Doc && null!=element && !string.IsNullOrEmpty(sElementName))
      {
        if(null == objValueAttr)
        {
          XmlAttribute attrToRemove = element.GetAttributeNode(sElementName);
          if(null != attrToRemove)
          {
            element.Attributes.Remove(attrToRemove);
          }
        }
        else
        {
          XmlAttribute attr = element.GetAttributeNode(sElementName);
          if(null == attr)
          {
            attr = Doc.CreateAttribute(sElementName);
            element.SetAttributeNode(attr);
          }

          if(null != attr)
          {
            attr.Value = objValueAttr.ToString();
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Converts the color with ColorToString; when that gives an empty string nothing is written
    /// and null is returned.
    /// </summary>
    public XmlElement SetElementInnerText(XmlElement root, string sElementName, Color c)
    {
      string sColor = CFlamingoNXtStringUtils.ColorToString(c); 
      if(!string.IsNullOrEmpty(sColor))
      {
        return SetElementInnerText(root, sElementName, sColor);
      }
      return null;
    }
    // set an elemental string XMl Doc
    public XmlElement SetElementInnerText(XmlElement root, string sElementName, object objInner)
    {
      try
      {
        if(null!=Doc && !string.IsNullOrEmpty(sElementName))
        {
          XmlElement element;
          if(null!=root)
          {
            element = root.SelectSingleNode(sElementName) as XmlElement;
          }
          else if(null != Doc.DocumentElement)
          {
            element = Doc.DocumentElement.SelectSingleNode(sElementName) as XmlElement;
          }
          else
          {
            element = Doc.SelectSingleNode(sElementName) as XmlElement;
          }

          if(null == element)
          {
            return AppendElement(root, sElementName, objInner, null);
          }

          element.InnerText = (null != objInner) ?  objInner.ToString() : "";
          return element;
        }
      }
      catch
      {
      }

      return null;
    }


    public XmlDocument Doc
    {
      get { return m_Doc; }
    }
    public XmlElement Root
    {
      get { return m_Root; }
    }

    /// <summary>
    /// Set by WriteXMLFile and used by the helpers. Outside a WriteXMLFile call they hold the last
    /// document written, or null after a failure.
    /// </summary>
    private XmlDocument m_Doc = null;
    private XmlElement m_Root = null;
  }
}
