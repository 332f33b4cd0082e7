/*
 * Wraps a document object from the legacy plug-in and reaches its members only through reflection,
 * so this code needs no compile-time reference to that object's type. ActiveDoc asks
 * FlamingoNXtUtil for the current document object and hands out one shared wrapper until that
 * object changes. The MethodInfo lookups for the document's members are cached in static fields on
 * first success and then shared by every wrapper. The material-table wrapper is cached per
 * instance instead.
 */
using System.Reflection;

namespace Flamingo.Legacy
{
  internal class FlamingoNXtDoc
  {
    /// <summary>
    /// Static, so the method found on the first document's type is reused for every later wrapper,
    /// whichever document it wraps.
    /// </summary>
    static MethodInfo g_clear_new_material_index;

    FlamingoNXtMaterialTable m_material_table;
    /// <summary>
    /// Wrapper last returned by ActiveDoc(); it is replaced only when the underlying document
    /// object is a different reference.
    /// </summary>
    static FlamingoNXtDoc g_active_doc;
    static MethodInfo g_rhino_doc;
    static MethodInfo g_materials;
    static MethodInfo g_to_xml_string;

    private readonly object m_doc_object;

    private FlamingoNXtDoc(object docObject)
    {
      m_doc_object = docObject;
    }

    /// <summary>
    /// Creates an XML version of all document data.
    /// </summary>
    /// <param name="includeXmlHeader">
    /// false:  no XML header is included.
    /// true:   the first line of the string is something like
    ///            "<?xml version="\"1.0\" encoding=\"US-ASCII\"" ?>"
    /// </param>
    /// <returns>
    /// A string containing the XML.
    /// </returns>
    public string ToXmlString(bool includeXmlHeader)
    {
      // Lookup result is cached after the first success; a missing method yields an empty string
      // rather than null.
      MethodInfo mi = ToXmlStringMethod;
      if (null == mi)
        return string.Empty;

      // The single bool argument matches the one-parameter overload looked up in
      // ToXmlStringMethod.
      object ostr = mi.Invoke(m_doc_object, new object[] { includeXmlHeader });
      // A non-string result still comes back as null through the as cast; only a null result
      // becomes an empty string.
      if (null != ostr)
        return ostr as string;
      return string.Empty;
    }

    /// <summary>
    /// Clears all material render index numbers which are found in document.
    /// </summary>
    public void ClearRenderTimeMaterialIndexes()
    {
      if (null == g_clear_new_material_index)
      {
        // Looked up by name alone and invoked with no arguments; if the method is missing, nothing
        // is cached and the call silently does nothing.
        g_clear_new_material_index = m_doc_object.GetType().GetMethod("ClearNewMaterialIndex");
      }
      if (null != g_clear_new_material_index)
        g_clear_new_material_index.Invoke(m_doc_object, new object[] { });
    }

    /// <summary>
    /// Gets FlamingoNXtMaterialTable object which wraps CMaterialTable.
    /// </summary>
    public FlamingoNXtMaterialTable Materials
    {
      get
      {
        // If MaterialsObject gave null earlier, nothing was cached, so every access retries the
        // lookup.
        if (null != m_material_table)
          return m_material_table;

        object oMaterialTable = MaterialsObject;
        if (null != oMaterialTable)
          m_material_table = new FlamingoNXtMaterialTable(oMaterialTable);

        return m_material_table;
      }
    }

    public static FlamingoNXtDoc ActiveDoc()
    {
      object active_doc = FlamingoNXtUtil.ActiveDoc;
      if (null == active_doc)
        return null;
      // Reference comparison: a new document object gets a new wrapper, which drops the old
      // wrapper's cached material table.
      if (null == g_active_doc || g_active_doc.m_doc_object != active_doc)
        g_active_doc = new FlamingoNXtDoc(active_doc);
      return g_active_doc;
    }

    public object RhinoDoc
    {
      get
      {
        if (null == g_rhino_doc)
        {
          if (null == m_doc_object)
            return null;

          PropertyInfo pi = m_doc_object.GetType().GetProperty("RhinoDoc");
          if (null == pi)
            return null;

          // The getter is cached statically; when the property or getter is missing nothing is
          // cached, so each access repeats the lookup.
          g_rhino_doc = pi.GetGetMethod();
          if (null == g_rhino_doc)
            return null;
        }

        object oRhinoDoc = g_rhino_doc.Invoke(m_doc_object, new object[] { });
        return oRhinoDoc;
      }
    }

    private object MaterialsObject
    {
      get
      {
        // Same caching rule as RhinoDoc: only a found getter is stored, then invoked with no
        // arguments on this wrapper's document.
        if (null != g_materials)
          return g_materials.Invoke(m_doc_object, new object[] { });
        PropertyInfo pi = m_doc_object.GetType().GetProperty("Materials");
        if (null == pi)
          return null;
        g_materials = pi.GetGetMethod();
        if (null != g_materials)
          return g_materials.Invoke(m_doc_object, new object[] { });
        return null;
      }
    }

    private MethodInfo ToXmlStringMethod
    {
      get
      {
        if (null != g_to_xml_string)
          return g_to_xml_string;

        // Asks for the overload taking exactly one bool, so an overload with other parameters is
        // not matched.
        g_to_xml_string = m_doc_object.GetType().GetMethod("ToXMLString", new[] { typeof(bool) });
        return g_to_xml_string;
      }
    }
  }
}
