/*
 * Wraps the document object returned by FlamingoNXtUtil.ActiveDoc and reaches its RhinoDoc,
 * Materials, ToXMLString and ClearNewMaterialIndex members by reflection. Each MethodInfo is
 * cached in a static field on first success and shared by every instance, so later wrappers reuse
 * the method found on the first object's type. A lookup that fails is not cached and is tried
 * again on the next access.
 */
using System.Reflection;

namespace Flamingo.Legacy {
  internal class FlamingoNXtDoc {
    /// <summary>
    /// Built lazily by Materials from the reflected Materials object; it stays null until that
    /// object is found.
    /// </summary>
    private FlamingoNXtMaterialTable m_material_table;

    private FlamingoNXtDoc(object docObject) {
      m_doc_object = docObject;
    }

    private static FlamingoNXtDoc g_active_doc;
    private static MethodInfo g_rhino_doc;

    public static FlamingoNXtDoc ActiveDoc() {
      var doc_object = FlamingoNXtUtil.ActiveDoc;
      if (null == doc_object)
        return null;

      // The object references are compared, so a new wrapper, with an empty material table cache,
      // is made whenever the legacy active document object changes.
      if (null == g_active_doc || g_active_doc.m_doc_object != doc_object)
        g_active_doc = new FlamingoNXtDoc(doc_object);

      return g_active_doc;
    }

    public object RhinoDoc {
      get {
        // Caching happens only after both the property and its getter are found. A null document
        // object or a missing member returns null without caching.
        if (null == g_rhino_doc) {
          if (null == m_doc_object)
            return null;

          var p = m_doc_object.GetType().GetProperty("RhinoDoc");
          if (null == p)
            return null;

          g_rhino_doc = p.GetGetMethod();
          if (null == g_rhino_doc)
            return null;
        }

        // The shared getter is invoked on this wrapper's own document object.
        return g_rhino_doc.Invoke(m_doc_object, new object[] { });
      }
    }

    private readonly object m_doc_object;

    private static MethodInfo g_materials;

    private object MaterialsObject {
      get {
        if (null != g_materials)
          return g_materials.Invoke(m_doc_object, new object[] { });

        var m = m_doc_object.GetType().GetProperty("Materials");
        if (null == m)
          return null;

        g_materials = m.GetGetMethod();
        return null == g_materials ? null : g_materials.Invoke(m_doc_object, new object[] { });
      }
    }

    private MethodInfo ToXmlStringMethod {
      get {
        if (null != g_to_xml_string)
          return g_to_xml_string;

        g_to_xml_string = m_doc_object.GetType().GetMethod("ToXMLString", new[] { typeof(bool) });
        return g_to_xml_string;
      }
    }

    private static MethodInfo g_to_xml_string;

    public string ToXmlString(bool includeXmlHeader) {
      var m = ToXmlStringMethod;
      if (null == m)
        return string.Empty;

      var r = m.Invoke(m_doc_object, new object[] { includeXmlHeader });

      // Returns an empty string when the method is missing or returns null. A non-string result
      // comes back as null through the "as" cast.
      return null == r ? string.Empty : r as string;
    }

    private static MethodInfo g_clear_new_material_index;

    public void ClearRenderTimeMaterialIndexes() {
      // If the document type has no parameterless ClearNewMaterialIndex, the method does nothing.
      if (null == g_clear_new_material_index)
        g_clear_new_material_index = m_doc_object.GetType().GetMethod("ClearNewMaterialIndex");

      if (null != g_clear_new_material_index)
        g_clear_new_material_index.Invoke(m_doc_object, new object[] { });
    }

    public FlamingoNXtMaterialTable Materials {
      get {
        if (null != m_material_table)
          return m_material_table;

        // A null Materials object is not cached, so the next get tries again to build the table.
        var mo = MaterialsObject;
        if (null != mo)
          m_material_table = new FlamingoNXtMaterialTable(mo);

        return m_material_table;
      }
    }
  }
}
