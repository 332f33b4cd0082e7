/*
 * Provides small lookup helpers over XmlNode that the settings reader uses to find child elements
 * and attributes by name. Child lookups look only at direct children, and attribute lookups look
 * only at the node's own attributes. When nothing is found, they return null, an empty string or
 * Guid.Empty.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml;
using Stream = System.IO.Stream;

namespace FlamingoNXtNet
{
  static class XmlHelpers
  {
    public static XmlNode SelectSingleNode(XmlNode node, string name)
    {
      return SelectSingleNode(node, name, true);
    }

    /// <summary>
    /// Returns the first direct child whose name matches, not a descendant; a null parent gives
    /// null.
    /// </summary>
    public static XmlNode SelectSingleNode(XmlNode parent, string name, bool ignoreCase)
    {
      if (parent == null)
        return null;

      for (XmlNode node = parent.FirstChild; node != null; node = node.NextSibling)
      {
        if (string.Compare(node.Name, name, ignoreCase) == 0)
        {
          return node;
        }
      }

      return null;
    }

    public static Guid SelectSingleNodeGuid(XmlNode parent, string sName)
    {
      return SelectSingleNodeGuid(parent, sName, true);
    }

    /// <summary>
    /// Returns Guid.Empty for a missing or empty node; text that is not a valid GUID makes the Guid
    /// constructor throw.
    /// </summary>
    public static Guid SelectSingleNodeGuid(XmlNode parent, string sName, bool bIgnoreCase)
    {
      XmlNode node = SelectSingleNode(parent, sName, bIgnoreCase);
      if (node != null && !string.IsNullOrEmpty(node.InnerText))
        return new Guid(node.InnerText);

      return System.Guid.Empty;
    }

    public static XmlNode GetNamedAttribute(XmlNode node, string name)
    {
      return GetNamedAttribute(node, name, true);
    }

    /// <summary>
    /// Returns the first attribute whose name matches when compared ordinally without regard to
    /// case; a null node, no attributes or an empty name gives null.
    /// </summary>
    public static XmlNode GetNamedAttribute(XmlNode node, string name, bool ignoreCase)
    {
      if (node == null || node.Attributes == null || string.IsNullOrEmpty(name))
        return null;

      for (var i = 0; i < node.Attributes.Count; ++i)
        if (string.Compare(node.Attributes[i].Name, name, StringComparison.OrdinalIgnoreCase) == 0)
          return node.Attributes[i];

      return null;
    }

    public static Guid GetNamedAttributeGuid(XmlNode node, string name)
    {
      return GetNamedAttributeGuid(node, name, true);
    }

    public static Guid GetNamedAttributeGuid(XmlNode node, string name, bool ignoreCase)
    {
      XmlNode attribute = GetNamedAttribute(node, name, ignoreCase);
      if (attribute != null)
      {
        if (!string.IsNullOrEmpty(attribute.Value))
          return new Guid(attribute.Value);
      }

      return System.Guid.Empty;
    }

    public static string GetNamedAttributeString(XmlNode node, string sName)
    {
      return GetNamedAttributeString(node, sName, true);
    }

    /// <summary>
    /// A missing attribute gives an empty string rather than null, so callers can test the result
    /// with IsNullOrEmpty.
    /// </summary>
    public static string GetNamedAttributeString(XmlNode node, string sName, bool bIgnoreCase)
    {
      XmlNode child = GetNamedAttribute(node, sName, bIgnoreCase);
      if (child != null)
        return child.Value;

      return string.Empty;
    }

    /// <summary>
    /// If the attribute is missing or empty, x is unchanged. If it is present but not an integer,
    /// int.TryParse sets x to 0.
    /// </summary>
    public static bool GetNodeAttributeInt(XmlNode node, string sTag, ref int x)
    {
      XmlNode child = GetNamedAttribute(node, sTag);

      return child != null && !string.IsNullOrEmpty(child.Value) && int.TryParse(child.Value, out x);
    }

    /// <summary>
    /// Updates an existing attribute, matched without regard to case, so its stored name keeps its
    /// original case; otherwise a new attribute is created from doc and appended to node.
    /// </summary>
    public static bool SetNamedNodeAttribute(XmlDocument doc, XmlNode node, string sKey, string sValue)
    {
      var child = GetNamedAttribute(node, sKey);
      if (child != null)
      {
        child.Value = sValue;
        return true;
      }

      var attribute = doc.CreateAttribute(sKey);
      if (attribute == null)
        return false;

      attribute.Value = sValue;
      node.Attributes.Append(attribute);

      return true;
    }
  }
}
