/*
 * Parses XML settings bytes into an XmlDocument and reads values back in the layout that
 * SettingsXmlStreamWriter produces: a root settings element holding item elements and CHUNK
 * elements with name and version attributes. FindChunk and FindElement search the whole tree depth
 * first. The Get methods read the text of a direct child item and parse it as bool, int, float,
 * double, Color or rectangle. Floats and doubles use the invariant culture. A missing item gives
 * false and leaves the caller's ref value as it was.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Globalization;

namespace FlamingoNXtNet
{
  public class SettingsXmlStreamReader : IDisposable
  {
    private readonly XmlDocument m_xml_document = new XmlDocument();

    /// <summary>
    /// A null array throws ArgumentNullException. The resolver is cleared before Load so external
    /// references in the XML are not fetched. Malformed XML makes Load throw, and nothing here
    /// catches it. The memory stream is released after loading because the document keeps its own
    /// parsed tree.
    /// </summary>
    public SettingsXmlStreamReader(byte[] bytes)
    {
      if (bytes == null)
        throw new ArgumentNullException(nameof(bytes));

      Document.XmlResolver = null;

      using (var stream = new MemoryStream(bytes))
        Document.Load(stream);
    }

    /// <summary>
    /// Releases nothing; the parsed document stays usable after the call.
    /// </summary>
    public void Dispose()
    {
    }

    public XmlDocument Document => m_xml_document;

    public XmlNode FindChunk(string chunkName, out int majorVersion, out int minorVersion)
    {
      return FindChunk(Document, chunkName, out majorVersion, out minorVersion);
    }

    /// <summary>
    /// Searches depth first in document order and returns the first node whose ID attribute matches
    /// chunkName, ignoring case. The versions come from that node's MajorVersion and MinorVersion
    /// attributes. For example, a CHUNK with ID="sun" MajorVersion="2" matches "Sun" and gives 2
    /// and 0.
    /// </summary>
    public XmlNode FindChunk(XmlNode parent, string chunkName, out int majorVersion, out int minorVersion)
    {
      // Both versions are 0 unless a chunk is found; then they are read from its version attributes.
      majorVersion = minorVersion = 0;

      if (parent == null)
        return null;

      if (IsNodeChunkedNamed(parent, chunkName))
      {
        VersionFromNode(parent, out majorVersion, out minorVersion);
        return parent;
      }

      for (var parameterNode = parent.FirstChild; parameterNode != null; parameterNode = parameterNode.NextSibling)
      {
        if (IsNodeChunkedNamed(parameterNode, chunkName))
        {
          VersionFromNode(parameterNode, out majorVersion, out minorVersion);
          return parameterNode;
        }

        // Each recursive call resets both versions to 0 on entry, so after a miss they stay 0
        // until a later match overwrites them.
        var node = FindChunk(parameterNode, chunkName, out majorVersion, out minorVersion);
        if (node != null)
          return node;
      }

      return null;
    }

    public XmlNode FindElement(string elementName)
    {
      return FindElement(Document, elementName);
    }

    /// <summary>
    /// Works in the same order as FindChunk but matches the element name itself, ordinally and
    /// ignoring case; parent is tested before its children.
    /// </summary>
    public XmlNode FindElement(XmlNode parent, string elementName)
    {
      if (parent == null)
        return null;

      if (string.Compare(parent.Name, elementName, StringComparison.OrdinalIgnoreCase) == 0)
        return parent;

      for (var node = parent.FirstChild; node != null; node = node.NextSibling)
      {
        if (string.Compare(node.Name, elementName, StringComparison.OrdinalIgnoreCase) == 0)
          return node;

        var findNode = FindElement(node, elementName);
        if (findNode != null)
          return findNode;
      }

      return null;
    }

    /// <summary>
    /// Looks only at the top-level element named by SettingsElementName, which the writer's default
    /// constructor opens. If that element is absent, chunk is null and the lookup returns false.
    /// </summary>
    public bool GetItemString(string itemName, out string outputString)
    {
      var chunk = XmlHelpers.SelectSingleNode(m_xml_document, SettingsXmlStreamWriter.SettingsElementName);

      return GetChuunkItemString(chunk, itemName, out outputString);
    }

    public bool GetChuunkItemString(XmlNode chunk, string itemName, out string outputString)
    {
      // Only direct children of chunk are searched, and the first name match wins; a null chunk
      // yields null here, so the method returns false.
      var node = XmlHelpers.SelectSingleNode(chunk, itemName, true);
      if (node == null)
      {
        outputString = string.Empty;
        return false;
      }

      outputString = node.InnerText;

      return true;
    }

    public bool GetItemValue(string itemName, ref bool outputValue)
    {
      var chunk = XmlHelpers.SelectSingleNode(m_xml_document, SettingsXmlStreamWriter.SettingsElementName);

      return GetChunkItemValue(chunk, itemName, ref outputValue);
    }

    /// <summary>
    /// A missing or empty item leaves outputValue untouched. Text that exists but does not parse
    /// still makes TryParse write false into outputValue before the method returns false.
    /// </summary>
    public bool GetChunkItemValue(XmlNode chunk, string itemName, ref bool outputValue)
    {
      return GetChuunkItemString(chunk, itemName, out var itemValue) && !string.IsNullOrEmpty(itemValue) &&
             bool.TryParse(itemValue, out outputValue);
    }

    /// <summary>
    /// Uses int.TryParse with the current culture. As with the bool overload, unparseable text
    /// overwrites outputValue with 0.
    /// </summary>
    public bool GetChunkItemValue(XmlNode chunk, string itemName, ref int outputValue)
    {
      return GetChuunkItemString(chunk, itemName, out var itemValue) && !string.IsNullOrEmpty(itemValue) &&
          int.TryParse(itemValue, out outputValue);
    }

    public bool GetItemValue(string itemName, ref float outputValue)
    {
      var chunk = XmlHelpers.SelectSingleNode(m_xml_document, SettingsXmlStreamWriter.SettingsElementName);

      return GetChunkItemValue(chunk, itemName, ref outputValue);
    }

    public bool GetChunkItemValue(XmlNode chunk, string itemName, ref float outputValue)
    {
      // Parsing uses the invariant culture, matching the writer, so a value such as 1.5 round-trips
      // under any current culture.
      return GetChuunkItemString(chunk, itemName, out var itemValue) && !string.IsNullOrEmpty(itemValue) &&
            float.TryParse(itemValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out outputValue);
    }

    public bool GetItemValue(string itemName, ref double outputValue)
    {
      var chunk = XmlHelpers.SelectSingleNode(m_xml_document, SettingsXmlStreamWriter.SettingsElementName);

      return GetChunkItemValue(chunk, itemName, ref outputValue);
    }

    public bool GetChunkItemValue(XmlNode chunk, string itemName, ref double outputValue)
    {
      return GetChuunkItemString(chunk, itemName, out var itemValue) && !string.IsNullOrEmpty(itemValue) &&
             double.TryParse(itemValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out outputValue);
    }

    /// <summary>
    /// At least three integers are needed; a fourth becomes alpha, otherwise alpha is 255.
    /// "10,20,30" gives opaque R10 G20 B30, and "10,20,30,128" gives alpha 128, matching the
    /// writer's R,G,B,A order. Color.FromArgb throws for any component outside 0 to 255.
    /// </summary>
    public bool GetChunkItemValue(XmlNode chunk, string itemName, ref Color outputValue)
    {
      var values = GetChunkItemValueIntArray(chunk, itemName);
      if (values == null || values.Length <= 2)
        return false;

      outputValue = Color.FromArgb(values.Length > 3 ? values[3] : 255, values[0], values[1], values[2]);

      return true;
    }

    /// <summary>
    /// Needs at least four integers, read as X, Y, Width and Height; any further values are
    /// ignored.
    /// </summary>
    public bool GetChunkItemValue(XmlNode chunk, string itemName, ref Rectangle outputValue)
    {
      var values = GetChunkItemValueIntArray(chunk, itemName);
      if (values == null || values.Length <= 3)
        return false;

      outputValue.X = values[0];
      outputValue.Y = values[1];

      outputValue.Width = values[2];
      outputValue.Height = values[3];

      return true;
    }

    public bool GetChunkItemValue(XmlNode chunk, string itemName, ref RectangleF outputValue)
    {
      var values = GetChunkItemValueFloatArray(chunk, itemName);
      if (values == null || values.Length <= 3)
        return false;

      outputValue.X = values[0];
      outputValue.Y = values[1];

      outputValue.Width = values[2];
      outputValue.Height = values[3];
      return true;
    }

    /// <summary>
    /// Splits on semicolons, commas and spaces and keeps only tokens that parse. "1, 2" yields the
    /// tokens "1", "" and "2", so the result is [1, 2]. Because bad tokens are dropped, "x,5,6"
    /// gives [5, 6], which moves later values to earlier positions.
    /// </summary>
    protected int[] GetChunkItemValueIntArray(XmlNode chunk, string itemName)
    {
      if (!GetChuunkItemString(chunk, itemName, out var itemValue) || string.IsNullOrEmpty(itemValue))
        return null;

      var split = new[] { ';', ',', ' ' };
      var colorValues = itemValue.Split(split);

      if (colorValues == null)
        return null;

      var colors = new List<int>(colorValues.Length);

      foreach (var colorValue in colorValues)
        if (int.TryParse(colorValue.Trim(), out var value))
          colors.Add(value);

      return colors.ToArray();
    }

    /// <summary>
    /// Commas are separators here, so no single token can contain a thousands separator, even
    /// though the parse style allows one.
    /// </summary>
    protected float[] GetChunkItemValueFloatArray(XmlNode chunk, string itemName)
    {
      if (!GetChuunkItemString(chunk, itemName, out var itemValue) || string.IsNullOrEmpty(itemValue))
        return null;

      var split = new[] { ';', ',', ' ' };
      var values = itemValue.Split(split);

      if (values == null)
        return null;

      var floats = new List<float>(values.Length);

      foreach (var value in values)
        if (float.TryParse(value.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var number))
          floats.Add(number);

      return floats.ToArray();
    }

    /// <summary>
    /// A missing attribute leaves a version at 0, and an unparseable one is also 0 because
    /// int.TryParse writes 0 when it fails.
    /// </summary>
    protected void VersionFromNode(XmlNode node, out int majorVersion, out int minorVersion)
    {
      majorVersion = minorVersion = 0;

      if (node == null)
        return;

      var strVersion = XmlHelpers.GetNamedAttributeString(node, SettingsXmlStreamWriter.MajorVersionAttributeName);
      if (!string.IsNullOrEmpty(strVersion))
      {
        int.TryParse(strVersion, out majorVersion);
      }

      strVersion = XmlHelpers.GetNamedAttributeString(node, SettingsXmlStreamWriter.MinorVersionAttributeName);
      if (!string.IsNullOrEmpty(strVersion))
      {
        int.TryParse(strVersion, out minorVersion);
      }
    }

    /// <summary>
    /// The ID attribute is looked up without regard to case. A node with no ID, or with an empty
    /// ID, never matches.
    /// </summary>
    protected bool IsNodeChunkedNamed(XmlNode node, string name)
    {
      var sTag = XmlHelpers.GetNamedAttributeString(node, SettingsXmlStreamWriter.ChunkNameAttributeName);

      return !string.IsNullOrEmpty(sTag) && string.Compare(name, sTag, StringComparison.OrdinalIgnoreCase) == 0;
    }
  }
}
