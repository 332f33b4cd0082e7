using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Globalization;

namespace FlamingoNXtSDK
{
  /// <summary>
  /// Contains plant data for tagging Rhino objects and saving the data to Rhino's document parts.
  /// </summary>
  [System.Runtime.InteropServices.GuidAttribute("D06DECE8-A36E-4C98-92B6-7BA86452E7F0")]
  [System.Runtime.InteropServices.ComVisible(true)]
  public class Plant
  {
    private string m_FileName;
    private string m_LegacyLibrary;
    private string m_LegacyPath;
    private string m_LegacyName;
    private string m_Xml;
    private Point3D m_Location;
    private Point3D m_XAxis;
    private Point3D m_ZAxis;
    private PlantSeason m_Season;
    private bool m_Topiary;
    private int m_Seed;
    /// <summary>
    /// Both flags default to true for every constructor; only the explicit setters change them.
    /// </summary>
    private bool m_embed_file = true;
    private bool m_validate_when_tagging = true;

    /// <summary>
    /// Defaults to unit X and Z axes and a season taken from the document; the file name and
    /// location stay unset.
    /// </summary>
    public Plant()
    {
      XAxis = Point3D.XAxis;
      ZAxis = Point3D.ZAxis;
      Season = PlantSeason.FromDocument;
    }

    public Plant(
      String fileName,
      String legacyLibrary,
      String legacyPath,
      String legacyName,
      String xml,
      Point3D location,
      Point3D axisX,
      Point3D axisZ,
      PlantSeason season,
      bool topiary,
      int seed)
    {
      FileName = fileName;
      LegacyLibrary = legacyLibrary;
      LegacyPath = legacyPath;
      LegacyName = legacyName;
      Xml = xml;
      Location = location;
      XAxis = axisX;
      ZAxis = axisZ;
      Season = season;
      Topiary = topiary;
      Seed = seed;
    }

    /// <summary>
    /// True only for a plant described by legacy library and name with no file name; a set file
    /// name always makes this false.
    /// </summary>
    public bool IsLegacyPlant 
    {
      get 
      { 
        return 
          String.IsNullOrEmpty(FileName) && 
          !String.IsNullOrEmpty(LegacyLibrary) && 
          !String.IsNullOrEmpty(LegacyName); 
      }
    }

    /// <summary>
    /// Requires the SDK plug-in to be loaded: FlamingoSDK throws if it cannot be obtained.
    /// </summary>
    public bool IsGroundcover 
    {
      get { return SDK.FlamingoSDK.PlantFileNameIsGroundcover(FileName); }
    }

    /// <summary>
    /// Drops anything before the plant definition element, such as an XML declaration. The tag
    /// search ignores case. If neither tag is found the text is returned unchanged; null or empty
    /// input is returned as it is.
    /// </summary>
    public string XmlWithoutHeader
    {
      get
      {
        string str = Xml;
        if (!string.IsNullOrEmpty(str))
        {
          int start = str.IndexOf("<ArPlantDef", System.StringComparison.OrdinalIgnoreCase);

          if (start < 0)
            start = str.IndexOf("<PlantDef", System.StringComparison.OrdinalIgnoreCase);

          if (start >= 0)
            str = Xml.Substring(start);
        }
        return str;
      }
    }

    /// <summary>
    /// Gets the path to a plant file.
    /// </summary>
    public String FileName 
    {
      get { return m_FileName; }
      set { m_FileName = value; }
    }

    public bool EmbedPlantFile
    {
      get { return m_embed_file; }
      set { m_embed_file = value; }
    }

    public bool ValidateWhenTaggingObject
    {
      get { return m_validate_when_tagging; }
      set { m_validate_when_tagging = value; }
    }

    /// <summary>
    /// Gets the name of the Flamingo 2 legacy plant library.
    /// </summary>
    public String LegacyLibrary 
    {
      get { return m_LegacyLibrary; }
      set { m_LegacyLibrary = value; }
    }

    /// <summary>
    /// Gets the name of the Flamingo 2 legacy plant sub-folder.
    /// </summary>
    public String LegacyPath 
    {
      get { return m_LegacyPath; }
      set { m_LegacyPath = value; }
    }

    /// <summary>
    /// Gets the name of the Flamingo 2 legacy plant.
    /// </summary>
    public String LegacyName 
    {
      get { return m_LegacyName; }
      set { m_LegacyName = value; }
    }

    /// <summary>
    /// Gets the XML with the settings of the plant.
    /// </summary>
    public String Xml 
    {
      get { return m_Xml; }
      set { m_Xml = value; }
    }

    /// <summary>
    /// Gets the base point of the plant.
    /// </summary>
    public Point3D Location 
    {
      get { return m_Location; }
      set { m_Location = value; }
    }

    /// <summary>
    /// Gets the X-axis of the plant.
    /// </summary>
    public Point3D XAxis 
    {
      get { return m_XAxis; }
      set { m_XAxis = value; }
    }

    /// <summary>
    /// Gets the Z-axis of the plant.
    /// </summary>
    public Point3D ZAxis 
    {
      get { return m_ZAxis; }
      set { m_ZAxis = value; }
    }

    /// <summary>
    /// Gets the season of the plant.
    /// </summary>
    public PlantSeason Season 
    {
      get { return m_Season; }
      set { m_Season = value; }
    }

    /// <summary>
    /// Gets whether or not the plant is a topiary.
    /// </summary>
    public bool Topiary 
    {
      get { return m_Topiary; }
      set { m_Topiary = value; }
    }

    /// <summary>
    /// Gets the randomization seed for the plant.
    /// </summary>
    public int Seed 
    {
      get { return m_Seed; }
      set { m_Seed = value; }
    }

    /// <summary>
    /// Returns null instead of throwing when the XML is missing or cannot be parsed.
    /// </summary>
    public XmlDocument ToXmlDocument()
    {
      XmlDocument rc = null;
      try
      {
        rc = new XmlDocument();
        rc.LoadXml(XmlWithoutHeader);
      }
      catch
      {
        rc = null;
      }
      return rc;
    }

    /// <summary>
    /// Returns an empty string if writing fails. The declaration is kept and no indentation or new
    /// lines are added.
    /// </summary>
    public static string XmlDocumentToString(XmlDocument doc)
    {
      string rc = string.Empty;
      try
      {
        using (StringWriter sw = new StringWriter(CultureInfo.InvariantCulture))
        {
          XmlWriterSettings settings = new XmlWriterSettings();
          // The writer targets a StringWriter, so the declared encoding follows the writer rather
          // than this setting.
          settings.Encoding = Encoding.Unicode;
          settings.NewLineHandling = NewLineHandling.None;
          settings.Indent = false;
          settings.OmitXmlDeclaration = false;
          settings.ConformanceLevel = ConformanceLevel.Document;
          settings.NewLineOnAttributes = false;
          // Leaves the StringWriter open so its text can still be read after the XmlWriter is
          // closed.
          settings.CloseOutput = false;

          using (XmlWriter tw = XmlWriter.Create(sw, settings))
          {
            doc.WriteTo(tw);
            tw.Flush();
            // The writer must be flushed and closed before reading the StringWriter, or buffered
            // output would be missing.
            tw.Close();
            rc = sw.ToString();
          }
        }
      }
      catch
      {
      }
      return rc;
    }
  }
}
