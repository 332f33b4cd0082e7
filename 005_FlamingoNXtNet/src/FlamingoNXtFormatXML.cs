/*
 * Reads typed values from XML nodes and attributes, walks sibling nodes, loads XML files for
 * parsing, and creates or updates XML files through a writer callback. It also holds per-object
 * plant user data for Rhino: a plant file or legacy library reference, a placement frame, season,
 * density values, a seed and an optional embedded plant definition. That data is written to and
 * read from a versioned 3dm chunk, and it follows object transforms. From it, MArPlant instances
 * are built and then added to a Flamingo document or attached to a mesh as ground cover. A final
 * helper turns season numbers into localized names.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Drawing;
using TallaVel;

using g = Rhino.Geometry;


namespace FlamingoNXtNet
{


  #region CFlamingoNXtNetXml
  /// <summary>
  /// Static helpers that read a value from a node's text or from one of its attributes. Each
  /// returns false when the node or attribute is absent or the text does not convert. The
  /// text-to-value work is left to CFlamingoNXtStringUtils.
  /// </summary>
  public class CFlamingoNXtNetXml
  {

    #region static bool GetNodeAttributeString(ref XmlNode node, string strTag, ref string s)
    /// <summary>
    /// The attribute is found by exact name. s is written only on success, so a missing attribute
    /// leaves the caller's value as it was.
    /// </summary>
    public static bool GetNodeAttributeString(ref XmlNode node, string strTag, ref string s)
    {
      if (null == node)
        return false;

      XmlNode n = node.Attributes.GetNamedItem(strTag);
      if (null == n)
        return false;

      s = n.InnerText;
      return true;
    }
    #endregion

    #region static bool GetNodeInt(ref XmlNode node, out int i)
    /// <summary>
    /// i is set to 0 before the null check, so a null node gives false with i at 0. After a failed
    /// conversion, i holds whatever ToInt wrote.
    /// </summary>
    public static bool GetNodeInt(ref XmlNode node, out int i)
    {
      i = 0;
      if (null == node)
        return false;

      if (!CFlamingoNXtStringUtils.ToInt(node.InnerText, out i))
        return false;

      return true;
    }
    #endregion

    #region static bool GetNodeAttributeInt(ref XmlNode node, string strTag, out int x)
    /// <summary>
    /// An attribute is itself an XmlNode whose InnerText is its value, so the attribute variants
    /// reuse the node readers. The same applies to the uint, double, vector, point, rect and bool
    /// versions below.
    /// </summary>
    public static bool GetNodeAttributeInt(ref XmlNode node, string strTag, out int x)
    {
      x = 0;
      if (null == node)
        return false;

      XmlNode n = node.Attributes.GetNamedItem(strTag);
      if (null == n)
        return false;

      return GetNodeInt(ref n, out x);
    }
    #endregion

    #region static bool GetNodeUInt(ref XmlNode node, out uint ui)
    public static bool GetNodeUInt(ref XmlNode node, out uint ui)
    {
      ui = 0;
      if (null == node)
        return false;

      if (!CFlamingoNXtStringUtils.ToUInt(node.InnerText, out ui))
        return false;

      return true;
    }
    #endregion

    #region static bool GetNodeAttributeUInt(ref XmlNode node, string strTag, out uint x)
    public static bool GetNodeAttributeUInt(ref XmlNode node, string strTag, out uint x)
    {
      x = 0;
      if (null == node)
        return false;

      XmlNode n = node.Attributes.GetNamedItem(strTag);
      if (null == n)
        return false;

      return GetNodeUInt(ref n, out x);
    }
    #endregion

    #region static bool GetNodeDouble(ref XmlNode node, out double d)
    public static bool GetNodeDouble(ref XmlNode node, out double d)
    {
      d = 0.0;
      if (null == node)
        return false;

      if (!CFlamingoNXtStringUtils.ToDouble(node.InnerText, out d))
        return false;

      return true;
    }
    #endregion

    #region static bool GetNodeAttributeDouble(ref XmlNode node, string strTag, out double x)
    public static bool GetNodeAttributeDouble(ref XmlNode node, string strTag, out double x)
    {
      x = 0.0;
      if (null == node)
        return false;

      XmlNode n = node.Attributes.GetNamedItem(strTag);
      if (null == n)
        return false;

      return GetNodeDouble(ref n, out x);
    }
    #endregion

    #region static bool GetNodeOn3DVector(ref XmlNode node, ref g.Vector3d v)
    /// <summary>
    /// The node's text is passed to ToOn3DVector, which decides the accepted format. v is passed by
    /// ref, so the converter controls what v holds after a failure.
    /// </summary>
    public static bool GetNodeOn3DVector(ref XmlNode node, ref g.Vector3d v)
    {
      return (null != node) && CFlamingoNXtStringUtils.ToOn3DVector(null == node ? null : node.InnerText, ref v);
    }
    #endregion

    #region static bool GetNodeAttributeOn3dVector(ref XmlNode node, string strTag, ref g.Vector3d v)
    public static bool GetNodeAttributeOn3DVector(ref XmlNode node, string strTag, ref g.Vector3d v)
    {
      if (null == node)
        return false;

      XmlNode n = node.Attributes.GetNamedItem(strTag);
      return (null != n) && GetNodeOn3DVector(ref n, ref v);
    }
    #endregion

    #region static bool GetNodeOn3DPoint(ref XmlNode node, ref g.Point3d pt)
    public static bool GetNodeOn3DPoint(ref XmlNode node, ref g.Point3d pt)
    {
      return (null != node) && CFlamingoNXtStringUtils.ToOn3DPoint(null == node ? null : node.InnerText, ref pt);
    }
    #endregion

    #region static bool GetNodeAttributeOn3dPoint(ref XmlNode node, string strTag, ref g.Point3d pt)
    public static bool GetNodeAttributeOn3DPoint(ref XmlNode node, string strTag, ref g.Point3d pt)
    {
      if (null == node)
        return false;

      XmlNode n = node.Attributes.GetNamedItem(strTag);
      return (null != n) && GetNodeOn3DPoint(ref n, ref pt);
    }
    #endregion

    #region static bool GetNodePoint(ref XmlNode node, ref Point pt)
    public static bool GetNodePoint(ref XmlNode node, ref Point pt)
    {
      return (null != node) && CFlamingoNXtStringUtils.ToPoint(null == node ? null : node.InnerText, ref pt);
    }
    #endregion

    #region static bool GetNodeAttributePoint(ref XmlNode node, string strTag, ref Point pt)
    public static bool GetNodeAttributePoint(ref XmlNode node, string strTag, ref Point pt)
    {
      if (null == node)
        return false;

      XmlNode n = node.Attributes.GetNamedItem(strTag);
      return (null != n) && GetNodePoint(ref n, ref pt);
    }
    #endregion

    #region static bool GetNodeRect(XmlNode node, ref Rectangle r)
    /// <summary>
    /// Unlike its siblings, this reader takes the node by value. It also returns false when
    /// InnerText is null, before any conversion is tried.
    /// </summary>
    public static bool GetNodeRect(XmlNode node, ref Rectangle r)
    {
          return ((null != node)
                  && (null != node.InnerText)
                  && CFlamingoNXtStringUtils.ToRect(node.InnerText, ref r));
    }
    #endregion

    #region static bool GetNodeAttributeRect(ref XmlNode node, string strTag, ref Rectangle r)
    public static bool GetNodeAttributeRect(ref XmlNode node, string strTag, ref Rectangle r)
    {
      if (null == node)
        return false;

      XmlNode n = node.Attributes.GetNamedItem(strTag);
      return (null != n) && GetNodeRect(n, ref r);
    }
    #endregion

    #region static bool GetNodeBool(ref XmlNode node, ref bool b)
    /// <summary>
    /// Both the format accepted as true or false and the state of b after a failure come from
    /// ToBool.
    /// </summary>
    public static bool GetNodeBool(ref XmlNode node, ref bool b)
    {
      return ((null != node) && CFlamingoNXtStringUtils.ToBool(node.InnerText, ref b));
    }
    #endregion

    #region static bool GetNodeAttributeBool(ref XmlNode node, string strTag, ref bool b)
    public static bool GetNodeAttributeBool(ref XmlNode node, string strTag, ref bool b)
    {
      if (null == node)
        return false;

      XmlNode n = node.Attributes.GetNamedItem(strTag);
      return (null != n) && GetNodeBool(ref n, ref b);
    }
    #endregion

  }
  #endregion

  #region CFlamingoNxtXmlNodeIterator

// Preliminary parsing functions

  public class CFlamingoNxtXmlNodeIterator
  {
        /// <summary>
        /// The node is passed by ref. If the delegate reassigns it, iteration continues from the
        /// NextSibling of the node it assigned.
        /// </summary>
        public delegate void ParseXmlNode(ref XmlNode node);

          // Please note that this function iterates over the siblings of 'node'.
          // If you want to include 'node' itself, pass it on to your 'ParseXmlNode' delegate.
          // Or, pass on, for example, 'node.FirstChild'.
        public void IterateXmlNode(XmlNode node, ParseXmlNode parse)
        {
            if( null == node )
                return;

            // The loop starts at node itself, so parse is called for node and then for each
            // following sibling. It stops after the last sibling.
            for (XmlNode n = node; null != n; n = n.NextSibling)
                parse(ref n);
        }
  }
  #endregion

  #region CFlamingoNxtXmlParseXmlFile
  /// <summary>
  /// Loads an XML file into Doc and hands each top-level node (declaration, comments, root element)
  /// to a caller's delegate. Doc remains available afterwards for further queries.
  /// </summary>
  public class CFlamingoNxtXmlParseXmlFile
  {
    #region public delegate void ParseXmlNode(ref XmlNode node);
    public delegate void ParseXmlNode(ref XmlNode node);
    #endregion

    #region CFlamingoNxtXmlParseXmlFile() : constructor
    public CFlamingoNxtXmlParseXmlFile() : base()
    {
      // One XmlDocument per instance. Each ParseXmlFile call loads into it, replacing earlier
      // content.
      this.Doc = new XmlDocument();
    }
    #endregion

    #region public bool ParseXmlFile(string sFileName, ParseXmlNode parse)
    public bool ParseXmlFile(string sFileName, ParseXmlNode parse)
    {
      // An empty or null name fails before any disk access.
      if (string.IsNullOrEmpty(sFileName))
        return false;

          try
          {
              if (!System.IO.File.Exists(sFileName))
                  return false;

              // A missing file, unreadable file or malformed XML all end in false through the
              // catch below, and parse is never called.
              this.Doc.Load(sFileName);
          }
          catch { return false; }

      try
      {
        // Only direct children of the document are visited here. Descending into the root element
        // is the delegate's job.
        if( null != this.Doc.FirstChild )
        {
          // Loop through doc's children.
          // Pass each node and their siblings to the 'parse' function.
          for (XmlNode n = this.Doc.FirstChild; null != n; n = n.NextSibling)
            parse(ref n);
        }
      }
      catch
      {
        // An exception thrown by the delegate also makes the call return false. Nodes visited
        // before the throw have already been handled.
        return false;
      }

      return true;
    }
    #endregion

    #region XmlDocument Doc
    /// <summary>
    /// Holds the last loaded document, even after a parse failure.
    /// </summary>
    public XmlDocument Doc {get;private set;}
    #endregion

  }
  #endregion

  #region CFlamingoNxtXmlWriteXmlFile

  /// <summary>
  /// Opens an existing XML file or builds a new one with a declaration, comment and root element.
  /// It then lets a callback edit the document through the Append and Set helpers and saves the
  /// result to the same path.
  /// </summary>
  public class CFlamingoNxtXmlWriteXmlFile
  {
        /// <summary>
        /// Ascii has no case in EncodingString, so it produces a declaration without an encoding
        /// attribute.
        /// </summary>
        public enum Encoding
        {
            Ascii,
            Utf8,
            Utf16,
            Utf32
        };

        /// <summary>
        /// Doc and Root are set only during WriteXmlFile, and the helpers below return null while
        /// Doc is null. They are meant to be called from the write callback or afterwards.
        /// </summary>
        public XmlDocument Doc { get; private set; }
        public XmlElement Root { get; private set; }

        /// <summary>
        /// The writer is passed by ref, but WriteXmlFile passes a local copy, so reassigning it
        /// inside the callback does not affect this instance.
        /// </summary>
        public delegate void WriteXmlEvent(ref CFlamingoNxtXmlWriteXmlFile writer);

            // Create (or overwrite) an XML file
        public bool WriteXmlFile(string fileName,
                                    string rootElement,
                                    Encoding encoding,
                                    WriteXmlEvent write)
        {
            // Cleared first, so an early return leaves no document from an earlier call.
            Doc = null;
            Root = null;

                // Create the empty XML document
            if (string.IsNullOrEmpty(fileName))
                return false;

            Doc = new XmlDocument();
            if (null == Doc)
                return false;

                // Try to load an existing file into the empty XML document
            try
            {
                // An existing file is loaded so its contents are kept and updated in place. A new
                // document is built when there is no file or its load throws.
                if (System.IO.File.Exists(fileName))
                    Doc.Load(fileName);
                else
                    throw new System.IO.FileNotFoundException();
            }
            catch
            {
                        // If loading the existing file fails, then 'CreateNew' our file

                try
                {
                        // Must have some root element, if only to provide a valid xml 'declaration'
                    Doc.LoadXml("<Temp />");
                    // RemoveAll drops the placeholder element, leaving an empty document to which
                    // the real root, declaration and comment are added.
                    Doc.RemoveAll();

                    // Create the XML declaration
                    XmlDeclaration xmldecl;

                    // The root is appended before the declaration is created so that
                    // DocumentElement exists when the declaration is inserted in front of it.
                    // Without a root, InsertBefore with a null reference node appends at the end.
                    if (!string.IsNullOrEmpty(rootElement))
                    {
                        XmlElement ele = Doc.CreateElement(rootElement);
                        if (null != ele)
                            Doc.AppendChild(ele);
                    }

                    // EncodingString returns null for Ascii, and CreateXmlDeclaration then omits
                    // the encoding attribute.
                    xmldecl = Doc.CreateXmlDeclaration("1.0", EncodingString(encoding), null);

                    // Add it to the document        
                    if (null != xmldecl)
                        Doc.InsertBefore(xmldecl, Doc.DocumentElement);

                    // Comment
                    XmlComment comment = Doc.CreateComment("XML File generated by Flamingo");
                    // Inserting after the declaration gives the order: declaration, comment, root
                    // element.
                    if (null != comment)
                    {
                        if (null != xmldecl)
                            Doc.InsertAfter(comment, xmldecl);
                        else
                            Doc.AppendChild(comment);
                    }
                }
                catch
                {
                    // Any failure while building the new document makes the call return false
                    // without writing a file.
                    Doc = null;
                }
            }

            if (null == Doc)
                return false;

            try
            {
                    // Find the root element, if specified
                if (!string.IsNullOrEmpty(rootElement))
                {
                    // The name is used as an XPath relative to the document node, so it matches
                    // only the document element with that name.
                    Root = Doc.SelectSingleNode(rootElement) as XmlElement;
                    if (null == Root)
                    {
                        // If a loaded file has a different document element, appending a second
                        // one throws. The catch then clears Doc and Root, and the call returns
                        // false.
                        XmlElement ele = Doc.CreateElement(rootElement);
                        if (null != ele)
                        {
                            if (null != Doc.AppendChild(ele))
                                Root = ele;
                        }
                    }
                }


                // Write contents to the file
                if (null != write)
                {
                    // this cannot be passed by ref inside a class, so a local reference is passed
                    // instead.
                    CFlamingoNxtXmlWriteXmlFile writer = this;
                    write(ref writer);
                }

                // Save writes the whole document to fileName, replacing the file's previous
                // content.
                Doc.Save(fileName);
            }
            catch
            {
                // Exceptions from the callback or from Save both clear the state, which the return
                // below reports as false.
                Doc = null;
                Root = null;
            }

            // True only when both Doc and Root are set, which requires a non-empty rootElement.
            return (null != Doc) && (null != Root);
        }

        /// <summary>
        /// Returns the encoding name for the XML declaration. Ascii and any unlisted value give
        /// null.
        /// </summary>
        private static string EncodingString(Encoding encoding)
        {
            switch (encoding)
            {
                case Encoding.Utf8: return "utf-8";
                case Encoding.Utf16: return "utf-16";
                case Encoding.Utf32: return "utf-32";
                default: break;
            }
            return null;
        }

        /// <summary>
        /// Appends a comment to root when root is given. When root is null, it goes under the
        /// document element, or onto the document itself if there is no element yet. Returns the
        /// comment, or null when Doc is missing, the text is empty or the append fails.
        /// </summary>
        public XmlComment AppendComment(XmlElement root, string sComment)
        {
            try
            {
                if ((null != Doc) && (!string.IsNullOrEmpty(sComment)))
                {
                    XmlComment comm = Doc.CreateComment(sComment);
                    if (null != comm)
                    {
                        if ((null != root) && (null != root.AppendChild(comm)))
                            return comm;

                        // Reached only when root was null. A non-null root whose AppendChild
                        // returned null falls through to the final null.
                        if (null == root)
                        {
                            XmlNode node;

                            if (null == Doc.DocumentElement)
                                node = Doc.AppendChild(comm);
                            else
                                node = Doc.DocumentElement.AppendChild(comm);

                            return (null == node) ? null : comm;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged for debugging and reported to the caller only as a null
                // return.
                Util.DebugWriteException(ex);
            }


            return null;
        }

        /// <summary>
        /// Always creates a new element, even if one with the same name exists. For example,
        /// AppendElement(root, "Size", 3, "m") yields &lt;Size value="m"&gt;3&lt;/Size&gt; under
        /// root.
        /// </summary>
        public XmlElement AppendElement(XmlElement root, string elementName, object objInner, object objValueAttr)
        {
            try
            {
                if ((null != Doc) && (!string.IsNullOrEmpty(elementName)))
                {
                    XmlElement ele = Doc.CreateElement(elementName);
                    if (null != ele)
                    {
                        // A null inner object gives an empty element. Any other object is stored
                        // through its ToString.
                        ele.InnerText = (null == objInner) ? "" : objInner.ToString();

                        if (null != objValueAttr)
                            SetElementAttribute(ele, "value", objValueAttr);

                        // Placement follows the same order as AppendComment: the given root, else
                        // the document element, else the document itself, where the new element
                        // becomes the document element.
                        if (null != root)
                            return (null == root.AppendChild(ele)) ? null : ele;

                        if (null == Doc.DocumentElement)
                            return (null == Doc.AppendChild(ele)) ? null : ele;


                        return (null == Doc.DocumentElement.AppendChild(ele)) ? null : ele;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Util.DebugWriteException(ex);
            }

            return null;
        }

        /// <summary>
        /// Sets or removes an attribute on element. Despite the parameter name, elementName is the
        /// attribute's name.
        /// </summary>
        public XmlAttribute SetElementAttribute(XmlElement element, string elementName, object objValueAttr)
        {
            if ((null == Doc) || (null == element) || (string.IsNullOrEmpty(elementName)))
                return null;

            // A null value removes an existing attribute instead of writing an empty one.
            if (null == objValueAttr)
            {
                XmlAttribute rmAttr = element.GetAttributeNode(elementName);
                if (null != rmAttr)
                    element.Attributes.Remove(rmAttr);
            }
            else
            {
                // An existing attribute is reused so repeated calls overwrite its value rather
                // than adding duplicates.
                XmlAttribute attr = element.GetAttributeNode(elementName);
                if (null == attr)
                {
                    attr = Doc.CreateAttribute(elementName);
                    element.SetAttributeNode(attr);
                }

                if (null != attr)
                    attr.Value = objValueAttr.ToString();

            }

                return null;
        }

        /// <summary>
        /// The colour is converted to text by ColorToString. An empty result leaves the document
        /// untouched and returns null.
        /// </summary>
        public XmlElement SetElementInnerText(XmlElement root, string sElementName, System.Drawing.Color c)
        {
            string sColor = CFlamingoNXtStringUtils.ColorToString(c);
            return (string.IsNullOrEmpty(sColor)) ? null : SetElementInnerText(root, sElementName, sColor); 
        }

        /// <summary>
        /// Updates the inner text of the first child named sElementName, or creates that child if
        /// absent. Calling it twice with "Name" gives one element holding the second value.
        /// </summary>
        public XmlElement SetElementInnerText(XmlElement root, string sElementName, object objInner)
        {
      try
      {
        if ((null == Doc) || (string.IsNullOrEmpty(sElementName)))
          return null;

        XmlElement ele;

        // The search scope matches where AppendElement would place a new element, so a later call
        // finds what an earlier one created.
        if (null != root)
          ele = root.SelectSingleNode(sElementName) as XmlElement;
        else if( null != Doc.DocumentElement )
          ele = Doc.DocumentElement.SelectSingleNode(sElementName) as XmlElement;
        else
          ele = Doc.SelectSingleNode(sElementName) as XmlElement;

        // The new element is created without a value attribute.
        if (null == ele)
        {
          // Create the tag if it doesn't exist
          return AppendElement(root, sElementName, objInner, null);
        }

        // Only the text is replaced. Existing attributes and the element's position are kept.
        ele.InnerText = (null == objInner) ? "" : objInner.ToString();

        return ele;

      }
      catch
      {
        return null;
      }

        }

  }
  #endregion

  #region CFlamingoNXtPlantOnUserData
  /// <summary>
  /// The same GUID serves as the COM Guid and the Rhino class id. Rhino uses the class id to match
  /// stored user data with this class when reading 3dm files.
  /// </summary>
  [System.Runtime.InteropServices.Guid("A08B1872-A754-40d3-8BE6-878592114A81")]
  [Rhino.DocObjects.Custom.ClassIdAttribute("A08B1872-A754-40d3-8BE6-878592114A81")]
  public class CFlamingoNXtPlantOnUserData : FlamingoNXtCommonUserDataArchive<CFlamingoNXtPlantOnUserData>
  {

    /// <summary>
    /// A non-empty PlantFileName marks a current-format plant. The PlantLegacy fields are used only
    /// when it is empty.
    /// </summary>
    public string PlantFileName = null;
    public string PlantLegacyLib = null;
    public string PlantLegacyPath = null;
    public string PlantLegacyName = null;
    /// <summary>
    /// Plant definition bytes, read through MArXmlReader when the plant is not or cannot be
    /// initialised from PlantFileName. They are stored compressed in the archive.
    /// </summary>
    public byte[] PlantDefinition = null;
    public bool ObjectTaggedAsPlant = false;
    /// <summary>
    /// 0 means no seed has been chosen yet. Plant creation picks a random value and stores it back
    /// here, so later calls reuse it.
    /// </summary>
    public int Seed = 0;

    public bool ModifiedPlantDefinition = false;
    public bool Topiary = false;
    /// <summary>
    /// Used only when GlobalSeason is false. Otherwise the document's season applies.
    /// </summary>
    public TallaVel.MArDoc.kPlantSeason Season;
    /// <summary>
    /// The placement frame: an origin, an X direction and a normal. OnTransform moves it, and it is
    /// passed to the plant's SetAxes.
    /// </summary>
    public g.Point3d Location = new g.Point3d(g.Point3d.Origin);
    public g.Vector3d XAxis = new g.Vector3d(g.Vector3d.XAxis);
    public g.Vector3d Normal = new g.Vector3d(g.Vector3d.ZAxis);
    
    /// <summary>
    /// Multiplier applied to the plant definition's own scale when the plant is added to a
    /// document. OnTransform multiplies it by the transform's scale.
    /// </summary>
    public float PlantDefScale = 1.0f;
    public bool GlobalSeason = true;

    /// <summary>
    /// UNSET_FLOAT marks a value as not set. Prune and branch density are passed to a plant only
    /// when they differ from it.
    /// </summary>
    private float m_prune = TallaVel.ArNxtUtil.UNSET_FLOAT;
    private float m_foliage_density = TallaVel.ArNxtUtil.UNSET_FLOAT;
    private float m_branch_density = TallaVel.ArNxtUtil.UNSET_FLOAT;

    /// <summary>
    /// Read-only. It changes only through Read or CopyFrom.
    /// </summary>
    public float Prune
    {
      get
      {
        return m_prune;
      }
    }
    public float BranchDensity
    {
      get
      {
        return m_branch_density;
      }
    }


    //! Old plant placement method, based on XML definition files
    public bool IsLegacyPlant
    {
      get
      {
        // Legacy needs an empty PlantFileName plus a non-empty library and name. The legacy path
        // may be empty.
        return (string.IsNullOrEmpty(this.PlantFileName) && (false == string.IsNullOrEmpty(this.PlantLegacyLib)) && (false == string.IsNullOrEmpty(this.PlantLegacyName)));
      }
    }
    //! Check for ground cover file suffix
    public bool IsGroundCover
    {
      get
      {
        return PlantFileNameIsGroundcover(this.PlantFileName);
      }
    }
    /// <summary>
    /// The suffix test ignores case and needs at least one character before it. For example,
    /// "Moss.ArGroundCover" (18 characters) passes, while ".ArGroundCover" alone (14) fails the
    /// length check.
    /// </summary>
    public static bool PlantFileNameIsGroundcover(string fileName)
    {
      return (!string.IsNullOrEmpty(fileName) && 
              (fileName.Length > ".ArGroundCover".Length) &&
              (0 == string.Compare(".ArGroundCover", fileName.Substring(fileName.Length - ".ArGroundCover".Length), StringComparison.InvariantCultureIgnoreCase)));
    }


    /// <summary>
    /// Legacy plants list library, folder and name. Other plants list the plant file. Embedded
    /// reads Yes when PlantDefinition holds at least one byte.
    /// </summary>
    public override string Description
    {
      get
      {
        if (this.IsLegacyPlant)
          return string.Format(
                  Rhino.UI.Localization.LocalizeString("Flamingo nXt Plant user data\nLegacy plant lib:{0}\nLegacy plant folder:{1}\nLegacy plant name:{2}\nLocation:{2}\nTopiary:{3}\nEmbedded:{4}", 688),
                  PlantLegacyLib, PlantLegacyPath, PlantLegacyName, Location, (Topiary) ? Rhino.UI.Localization.LocalizeString("Yes", 1252) : Rhino.UI.Localization.LocalizeString("No", 1253), (null != PlantDefinition) && (PlantDefinition.Length > 0) ? Rhino.UI.Localization.LocalizeString("Yes", 1165) : Rhino.UI.Localization.LocalizeString("No", 1166));
        else
          return string.Format(
                  Rhino.UI.Localization.LocalizeString("Flamingo nXt Plant user data\nPlant file:{0}\nLocation:{1}\nTopiary:{2}\nEmbedded:{3}", 1167),
                  PlantFileName, Location.ToString(), (Topiary) ? Rhino.UI.Localization.LocalizeString("Yes", 689) : Rhino.UI.Localization.LocalizeString("No", 690), (null != PlantDefinition) && (PlantDefinition.Length > 0) ? Rhino.UI.Localization.LocalizeString("Yes", 1168) : Rhino.UI.Localization.LocalizeString("No", 1169));
      }
    }

    public override string ToString()
    {
      return Description;
    }

    /// <summary>
    /// With GlobalSeason set, the season comes from the document when the plant is built, so no own
    /// season is shown.
    /// </summary>
    public string SeasonString()
    {
      if (this.GlobalSeason)
        return Rhino.UI.Localization.LocalizeString("From document", 691);

      return FlamingoNXtPlants.SeasonString((int)this.Season);
    }


    /// <summary>
    /// Transforms the stored frame directly and then resets Transform to identity, so the change is
    /// held only in Location, XAxis, Normal and PlantDefScale.
    /// </summary>
    protected override void OnTransform(g.Transform transform)
    {
      g.Transform t = transform;

      Location = t * Location;
      XAxis = t * XAxis;
      // Axes are unitized after transforming, so any scale in the transform shows up only in
      // PlantDefScale.
      XAxis.Unitize();
      Normal = t * Normal;
      Normal.Unitize();
      Transform = g.Transform.Identity;

      // The scale is read from the length of the transformed Z axis. For example, a uniform scale
      // by 2 maps Z to (0,0,2), giving length 2, so PlantDefScale goes from 1 to 2.
      float scale = (float)(t * g.Vector3d.ZAxis).Length;
      if (scale != 1.0f)
            PlantDefScale *= scale;
    }

    /// <summary>
    /// Copies every stored field, including the private density and prune values, so the copy
    /// writes the same archive data as its source.
    /// </summary>
    public override void CopyFrom(CFlamingoNXtPlantOnUserData otherUd)
    {
      if (null != otherUd)
      {
        this.PlantFileName = otherUd.PlantFileName;

        this.PlantLegacyLib = otherUd.PlantLegacyLib;
        this.PlantLegacyPath = otherUd.PlantLegacyPath;
        this.PlantLegacyName = otherUd.PlantLegacyName;

        this.PlantDefinition = null;
        this.ModifiedPlantDefinition = otherUd.ModifiedPlantDefinition;
        this.Topiary = otherUd.Topiary;

        // The definition is copied into a new array, so the two user data objects do not share one
        // buffer.
        if (null != otherUd.PlantDefinition)
        {
          this.PlantDefinition = new byte[otherUd.PlantDefinition.Length];
          if (null != this.PlantDefinition)
            otherUd.PlantDefinition.CopyTo(this.PlantDefinition, 0);
        }

        this.Location = otherUd.Location;
        this.XAxis = otherUd.XAxis;
        this.Normal = otherUd.Normal;
        this.PlantDefScale = otherUd.PlantDefScale;

        this.ObjectTaggedAsPlant = otherUd.ObjectTaggedAsPlant;
        this.GlobalSeason = otherUd.GlobalSeason;
        this.Season = otherUd.Season;
        this.m_prune = otherUd.m_prune;
        this.Seed = otherUd.Seed;
        this.m_foliage_density = otherUd.m_foliage_density;
        this.m_branch_density = otherUd.m_branch_density;
      }
    }


    #region Archive Data in 3dm file

    /// <summary>
    /// Writes chunk version 1.5. The field order must match Read, which checks the minor version
    /// before reading each group added after the first.
    /// </summary>
    protected override bool Write(Rhino.FileIO.BinaryArchiveWriter archive)
    {
      bool rc = archive.BeginWrite3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, 1, 5);

      if (rc)
      {
        // A null definition is written as a one-byte buffer, so the buffer write always gets an
        // array.
        byte[] pDef = (null == PlantDefinition) ? new byte[1] : PlantDefinition;

        // An unset float is written where Read expects a radius value, keeping the field layout
        // unchanged. The trailing false tells Read that no checksum follows.
        rc = ArchiveHelper.WriteString(archive, (string.IsNullOrEmpty(PlantFileName)) ? "" : PlantFileName) &&
              ArchiveHelper.WritePoint(archive, this.Location) &&
              ArchiveHelper.WriteVector(archive, this.XAxis) &&
              ArchiveHelper.WriteVector(archive, this.Normal) &&
              ArchiveHelper.WriteFloat(archive, ArNxtUtil.UNSET_FLOAT) &&               // Was 'Radius'
              ArchiveHelper.WriteBool(archive, ObjectTaggedAsPlant) &&
              ArchiveHelper.WriteBool(archive, this.GlobalSeason) &&
              ArchiveHelper.WriteInt(archive, (int)Season) &&
              ArchiveHelper.WriteFloat(archive, m_prune) &&
              ArchiveHelper.WriteInt(archive, this.Seed) &&
              ArchiveHelper.WriteFloat(archive, this.m_foliage_density) &&
              ArchiveHelper.WriteFloat(archive, this.m_branch_density) &&
              ArchiveHelper.WriteCompressedBuffer(archive, pDef) &&
              ArchiveHelper.WriteBool(archive, this.ModifiedPlantDefinition) &&
              ArchiveHelper.WriteBool(archive, false);                                  // False = No checksum
      }


      // 
      // Version minor 3:
      if (rc)
      {
        // Each later group is written only if all earlier writes succeeded, since rc carries
        // through.
        rc = ArchiveHelper.WriteBool(archive, this.Topiary);
      }

      // 
      // Version minor 4:
      // Imported plants
      if (rc)
      {
        rc = ArchiveHelper.WriteString(archive, (string.IsNullOrEmpty(PlantLegacyLib)) ? "" : PlantLegacyLib) &&
              ArchiveHelper.WriteString(archive, (string.IsNullOrEmpty(PlantLegacyPath)) ? "" : PlantLegacyPath) &&
              ArchiveHelper.WriteString(archive, (string.IsNullOrEmpty(PlantLegacyName)) ? "" : PlantLegacyName);
      }

      // 
      // Version minor 5:
      // 'PlantDefScale' added.
      if (rc)
      {
        rc = ArchiveHelper.WriteFloat(archive, PlantDefScale);
      }

      // The chunk is ended even after a failed write, and a failed end also turns the result
      // false.
      if( !archive.EndWrite3dmChunk() )
        rc = false;

      return rc;
    }

    /// <summary>
    /// Reads chunks of major version 1. Groups added later are read only when the stored minor
    /// version includes them, so older files load with those fields left at their current values.
    /// </summary>
    protected override bool Read(Rhino.FileIO.BinaryArchiveReader archive)
    {
      int major_version = 0;
      int minor_version = 0;

      // Begin
      bool rc = archive.BeginRead3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, out major_version, out minor_version);

      // Read the chunk items
      if (rc && (1 == major_version))
      {
        // Starting from the current season means a stored value outside the accepted range leaves
        // Season unchanged.
        int iSeason = (int) this.Season;
        // The stored radius is read only to advance past it. Its value is not used.
        float radius = ArNxtUtil.UNSET_FLOAT;

        rc = ArchiveHelper.ReadString(archive, ref this.PlantFileName) &&
              ArchiveHelper.ReadPoint(archive, ref this.Location) &&
              ArchiveHelper.ReadVector(archive, ref this.XAxis) &&
              ArchiveHelper.ReadVector(archive, ref this.Normal) &&
              ArchiveHelper.ReadFloat(archive, ref radius) &&
              ArchiveHelper.ReadBool(archive, ref this.ObjectTaggedAsPlant) &&
              ArchiveHelper.ReadBool(archive, ref this.GlobalSeason) &&
              ArchiveHelper.ReadInt(archive, ref iSeason) &&
              ArchiveHelper.ReadFloat(archive, ref this.m_prune) &&
              ArchiveHelper.ReadInt(archive, ref this.Seed) &&
              ArchiveHelper.ReadFloat(archive, ref this.m_foliage_density) &&
              ArchiveHelper.ReadFloat(archive, ref this.m_branch_density);

        if(rc && (minor_version >= 1))
        {
          rc = ArchiveHelper.ReadCompressedBuffer(archive, out this.PlantDefinition) &&
                ArchiveHelper.ReadBool(archive, ref this.ModifiedPlantDefinition);
        }

        // A checksum is read only when its flag is true. Write always stores false.
        if (rc && (minor_version >= 2))
        {
          bool bChecksum = false;

          rc = ArchiveHelper.ReadBool(archive, ref bChecksum);
          if (rc && bChecksum)
          {
            rc = ArchiveHelper.ReadOnCheckSum(archive);
          }
        }


        if( rc && (minor_version >= 3) )
        {
          rc = ArchiveHelper.ReadBool(archive, ref this.Topiary);
        }

        if( rc && (minor_version >= 4) )
        {
          rc = ArchiveHelper.ReadString(archive, ref this.PlantLegacyLib) &&
                ArchiveHelper.ReadString(archive, ref this.PlantLegacyPath) &&
                ArchiveHelper.ReadString(archive, ref this.PlantLegacyName);
        }

        if( rc && (minor_version >= 5) )
        {
          rc = ArchiveHelper.ReadFloat(archive, ref this.PlantDefScale);
        }

        // Only values from 0 up to kWinter are accepted; this assumes the enum values are
        // contiguous from 0 up to winter.
        if( (iSeason >= 0) && (iSeason <= (int)MArDoc.kPlantSeason.kWinter) )
          this.Season = (MArDoc.kPlantSeason) iSeason;

        // A pending Transform is applied through DoTransform and then cleared, so it is not
        // applied a second time.
        if (this.Transform != Rhino.Geometry.Transform.Identity)
          this.DoTransform(this.Transform);
        this.Transform = Rhino.Geometry.Transform.Identity;
      }

      // End
      if (!archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg))
        rc = false;

      return rc;
    }

    #endregion


    //! Creates a new MArPlant instance using Flamingo nXt 3dm file identity string and or embedded XML data.
    //! If doc has not been specified, then the active document is used.
    //!
    //! Return
    //! A valid MArPlant instance or null if the operation fails
    //!
    //! Remarks
    //! It is the responsibility of the calling procedure to free the memory allocated for the MArPlant instance.

    internal MArPlant NewPlantFromUserData(CFlamingoNXtArDoc doc)
    {
      // Builds a plant with its placement, season, density, prune and seed, but without a loaded
      // definition. A legacy plant whose library file is missing gets no instance, and null is
      // returned.
      MArPlant ret = null;
      if (null == doc) doc = Util.ActiveDoc();
      if( null != doc )
      {
        bool bOk = false;

        try
        {
          // Legacy plants are built with the document, and others without one. A legacy plant with
          // a missing library matches neither branch.
          bool bLegacy = this.IsLegacyPlant &&
                          (System.IO.File.Exists(this.PlantLegacyLib));

          if (bLegacy)
          {
            ret = new MArPlant(doc);
          }
          else if (!this.IsLegacyPlant)
          {
            ret = new MArPlant();
          }

          if( null != ret )
          {
            if (bLegacy)
            {
              string sLib, sPlant;

              // The legacy library and plant names are computed from the stored library, folder
              // and name.
              Util.ComputeLegacyLibAndName(this.PlantLegacyLib, this.PlantLegacyPath, this.PlantLegacyName, out sLib, out sPlant);

              ret.Lib = sLib;
              ret.Name = sPlant;
            }


            g.Transform model_xform;
            double scale;

            // When the document reports a model transform, the location is mapped through it. The
            // axes are passed through unchanged.
            bool converted = doc.GetFlamingoModelTransform(out model_xform, out scale);

            ret.Location = converted ?
                            Util.ArNxt3FPointFromPoint3D(model_xform * this.Location) :
                            Util.ArNxt3FPointFromPoint3D(this.Location);

            ret.SetAxes(Util.ArNxt3FVectorFromVector3D(this.Normal), Util.ArNxt3FVectorFromVector3D(this.XAxis));

            // With GlobalSeason set, the document's season overrides the stored one.
            ret.Season = (this.GlobalSeason ? doc.Season : (int) this.Season);

            // New. Local density parameters.
            if (ArNxtUtil.UNSET_FLOAT != this.m_branch_density)
              ret.BranchDensity = this.m_branch_density;

            // Prune is copied only when it was set, which leaves the plant's own default in place
            // otherwise.
            if (ArNxtUtil.UNSET_FLOAT != this.m_prune)
              ret.Prune = this.m_prune;

            // A zero seed is replaced with a random one and stored, so repeated calls give the
            // same plant.
            if (0 == this.Seed)
            {
              Random rand = new Random();
              this.Seed = rand.Next();
            }

            ret.Seed = this.Seed;

            bOk = true;
          }
        }
        catch (System.Exception ex)
        {
          Util.PrintExceptionMessage(ex, Rhino.UI.Localization.LocalizeString("Flamingo plant from user data general exception", 692));
        }

        if (bOk)
          return ret;

        // On any failure, a partly built plant is disposed before null is returned.
        if (null != ret)
          ret.Dispose();

        ret = null;
      }
      return ret;
    }


    //! Creates a new MArPlant instance containing the Flamingo nXt 3dm file identity string and embedded XML data.
    //! If doc has not been specified, then the active document is used.
    //!
    //! Return
    //! A valid MArPlant instance or null if the operation fails
    //!
    //! Remarks
    //! It is the responsibility of the calling procedure to free the memory allocated for the MArPlant instance.
    internal MArPlant PlantFromUserData(CFlamingoNXtArDoc doc)
    {
      // Adds loading of the plant definition to NewPlantFromUserData. Legacy plants are returned
      // without it.
      MArPlant ret = NewPlantFromUserData(doc);

      if ((null == ret) || this.IsLegacyPlant)
        return ret;

      bool ok = false;

      try
      {
        // A modified definition skips the file, because the embedded bytes hold the changes. For
        // example, with ModifiedPlantDefinition true only PlantDefinition is used.
        if (!this.ModifiedPlantDefinition && !string.IsNullOrEmpty(this.PlantFileName))
          ok = (ret.Init(this.PlantFileName) > 0);

        // Try to init with a potentially modified plant definition.
        if ((!ok) && (null != PlantDefinition) && (PlantDefinition.Length > 0))
        {
          // The embedded bytes are also a fallback when the file is missing or fails to
          // initialise.
          using (MArXmlReader reader = new MArXmlReader())
          {
            if (reader.Init(this.PlantDefinition))
            {
              ok = (ret.Init(reader) > 0);
            }
          }
        }
      }
      catch (System.Exception ex)
      {
        Util.PrintExceptionMessage(ex);
      }

      if (ok)
        return ret;

      // Neither source worked, so the plant is disposed and null returned.
      ret.Dispose();

      return null;
    }


    //////////
    // Adds the plant to a document.
    // Do not call Init() on the destination doc because GenerateSeed() should not be called.
    internal bool AddPlantToDocument(CFlamingoNXtArDoc doc)
    {
      // Returns true only when the plant is generated (legacy) or made in the document.
      bool ret = false;

      if( null != doc )
      {
        MArPlant ap = null;

        try
        {
          ap = this.PlantFromUserData(doc);
          if (null != ap)
          {
            if (this.IsLegacyPlant)
            {
              ret = ap.Generate() > 0;
            }
            else
            {
              // The stored multiplier scales the definition's own scale. For example, a definition
              // scale of 1.5 with PlantDefScale 2 becomes 3. A value of 0 or below is ignored.
              if ((this.PlantDefScale > 0.0f) && (null != ap.PlantDef))
              {
                ap.PlantDef.Scale = ap.PlantDef.Scale * this.PlantDefScale;
              }
              ret = ( doc.MakePlant(ap) > 0);
            }
          }
        }
        catch (System.Exception ex)
        {
          Util.PrintExceptionMessage(ex, Rhino.UI.Localization.LocalizeString("Flamingo plant user data add plant to document general exception", 693));
        }

        // The temporary plant is disposed whether or not adding it succeeded.
        if (null != ap)
          ap.Dispose();
      }

      return ret;
    }


    /// <summary>
    /// Builds a plant from this data and sets it as ground cover on armesh. Returns null if the
    /// inputs are missing, the plant file name lacks the ground cover suffix, or the plant cannot
    /// be initialised.
    /// </summary>
    internal MArPlant AttachGroundCoverToArMesh(CFlamingoNXtArDoc doc, ref MArMesh armesh)

    {
      if ((null == doc) || (null == armesh) || (!this.IsGroundCover))
        return null;

      MArPlant ap = null;

      try
      {
        // The season rule is the same as for placed plants: the document's season when
        // GlobalSeason is set.
        MArPlant plant = new MArPlant(doc) { Season = this.GlobalSeason ? doc.Season : (int)this.Season };

        Random rand = new Random();
        // Random.Next can return 0, which here still means unset, so it is retried until non-zero.
        // The value is then kept in Seed.
        while (0 == this.Seed)
          this.Seed = rand.Next();

        plant.Seed = this.Seed;
        plant.Topiary = this.Topiary;

        bool ok = false;

        // Same source order as PlantFromUserData: the file unless the definition was modified,
        // then the embedded bytes.
        if (!this.ModifiedPlantDefinition && !string.IsNullOrEmpty(this.PlantFileName))
          ok = (plant.Init(this.PlantFileName) > 0);

        // Try to init with a potentially modified plant definition.
        if ((!ok) && (null != PlantDefinition) && (PlantDefinition.Length > 0))
        {
          MArXmlReader reader = new MArXmlReader();
          if (reader.Init(this.PlantDefinition))
          {
            ok = (plant.Init(reader) > 0);
          }
        }

        if (ok)
        {
          // Only a successfully initialised plant is attached and returned.
          armesh.SetGroundCover(plant);
          ap = plant;
        }
      }
      catch (Exception ex)
      {
        Util.PrintExceptionMessage(ex, Rhino.UI.Localization.LocalizeString("Flamingo plant add ground cover to mesh general exception", 694));
        ap = null;
      }

      return ap;
    }

  }
  #endregion

 #region FlamingoNXtPlants
  /// <summary>
  /// Localized display names for plant seasons.
  /// </summary>
  public class FlamingoNXtPlants
  {
    /// <summary>
    /// Compares the integer against each kPlantSeason value, so the same mapping serves both stored
    /// enum values and document season integers.
    /// </summary>
    public static string SeasonString(int iSeason)
    {
      switch (iSeason)
      {
        case (int)MArDoc.kPlantSeason.kAutumn:
          return Rhino.UI.Localization.LocalizeString("Autumn", 697);
        case (int)MArDoc.kPlantSeason.kEarlySpring:
          return Rhino.UI.Localization.LocalizeString("Early Spring", 698);
        case (int)MArDoc.kPlantSeason.kLateSpring:
          return Rhino.UI.Localization.LocalizeString("Late Spring", 699);
        case (int)MArDoc.kPlantSeason.kLateSummer:
          return Rhino.UI.Localization.LocalizeString("Late Summer", 700);
        case (int)MArDoc.kPlantSeason.kSpring:
          return Rhino.UI.Localization.LocalizeString("Spring", 701);
        case (int)MArDoc.kPlantSeason.kSummer:
          return Rhino.UI.Localization.LocalizeString("Summer", 702);
        case (int)MArDoc.kPlantSeason.kWinter:
          return Rhino.UI.Localization.LocalizeString("Winter", 703);
        default: break;
      }
      // Any integer matching no season, such as a negative value, gives this fallback text.
      return Rhino.UI.Localization.LocalizeString("Unknown season", 704);
    }

  }
  #endregion

}
