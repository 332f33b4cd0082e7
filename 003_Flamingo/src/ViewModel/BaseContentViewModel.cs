/*
 * Base view models for render-content property sections: they collect field values from the
 * selected contents for display and write edits back to them. OnUserInterfaceDisplayData clears
 * the field registry, lets the subclass register keys through AddFieldKeys and raises
 * BeginDisplayData. It then feeds each content's fields through ModelField.ProcessDisplayDataItem,
 * which records the first value and whether later ones differ, and finally raises EndDisplayData,
 * where subclasses can pull values with InitializeFieldValue. Property setters call SetFieldValue,
 * which clamps the value and stores the backing member. Unless writes are suspended or the display
 * pass is running, it then writes the value into each selected content between InteropBeginChange
 * and InteropEndChange.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using Flamingo.InteropWrappers.Rhino6SDK;
using Flamingo.nXt.Common.Annotations;
using Rhino;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.Render.Fields;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.UI.Controls;
using Interop = Flamingo.InteropWrappers.Rhino6SDK.Interop;

namespace Flamingo.ViewModel {
  /// <summary>
  /// Non-generic root, so that a section can call OnUserInterfaceDisplayData without knowing the
  /// content types.
  /// </summary>
  abstract class BaseContentViewModel : BaseViewModel {
    /// <summary>
    /// When set, GetTContentList narrows the selection to the descendant content with this id
    /// instead of the top-level contents.
    /// </summary>
    public Guid ChildNodeId { set; get; }

    public abstract void OnUserInterfaceDisplayData(ICollapsibleSection collapsibleSection, RenderContent[] renderContentList);

    protected BaseContentViewModel() {
      DebugMessage("");
    }

    protected void DebugMessage(string message) {
    }
  }

  /// <summary>
  /// TContentClass filters the incoming contents for reading; TFlamingoContent filters them again
  /// when edits are written back and is the type passed to FieldValueSet.
  /// </summary>
  abstract class BaseContentViewModel<TContentClass, TFlamingoContent> : BaseContentViewModel where TContentClass : RenderContent
  {
    /// <summary>
    /// The ModelField class defines which data item (of a particular data type may be
    /// returned from the first RenderContent item passed through OnUserDataInterfaceDisplay
    /// </summary>
    protected class ModelField
    {
      /// <summary>
      /// Maps only these eight field classes. Any other field class, such as a double field, gives
      /// Undefined and is ignored by ProcessDisplayDataItem.
      /// </summary>
      private static FieldDataType GetFieldDataTypeFromContentField(Field field)
      {
        return field is FloatField ? FieldDataType.Float
          : field is BoolField ? FieldDataType.Bool
          : field is Color4fField ? FieldDataType.Color
          : field is IntField ? FieldDataType.Integer
          : field is StringField ? FieldDataType.String
          : field is Point3dField ? FieldDataType.Point3F
          : field is Point2dField ? FieldDataType.Point2F
          : field is Vector3dField ? FieldDataType.Vector3F
          : FieldDataType.Undefined;
      }

      /// <summary>
      /// Call once per content, in order, with the same field name. The first content with a
      /// matching field stores Value and sets Initialized; each later one sets Varies if its value
      /// differs. For example, with floats 0.5, 0.5 and 0.7, Varies is still false after the second
      /// content and becomes true at the third. The return value is the current Varies.
      /// </summary>
      public bool ProcessDisplayDataItem(string fieldName, TContentClass renderContent)
      {
        var result = Varies;
        // Once Varies is set, no later content can clear it, so the remaining contents are
        // skipped.
        if (Initialized && Varies)
        {
          // once we find a material that has -varies- we give up
          return result;
        }

        var renderNode = renderContent as RenderContent;
        // With a child slot name, the field is read from the child content in that slot rather
        // than from the content itself.
        if (!string.IsNullOrWhiteSpace(ChildSlotName) && (renderNode != null))
        {
          renderNode = renderNode.FindChild(ChildSlotName);
        }

        // A missing field, an unmapped field class or a type other than DataDataType returns early
        // without setting Initialized. Such a content neither seeds Value nor counts toward
        // Varies.
        var field = renderNode == null ? null : renderNode.Fields.GetField(fieldName);
        if (field == null)
        {
          return result;
        }
        var fieldDatatype = GetFieldDataTypeFromContentField(field);
        if (fieldDatatype == FieldDataType.Undefined)
        {
          return result;
        }

        if (DataDataType != fieldDatatype)
        {
          return result;
        }

        switch (fieldDatatype)
        {
          case FieldDataType.Color:
            var colorField = field as Color4fField;
            if (colorField == null)
            {
              return result;
            }
            if (!Varies)
            {
              var systemColor = colorField.SystemColorValue;
              if (Initialized)
              {
                var lastColor = Color;
                Varies = lastColor != systemColor;
              }
              else
              {
                // The first color is stored as a System.Drawing.Color rebuilt from its alpha and
                // RGB.
                Value = Color.FromArgb(systemColor.A, systemColor);
              }
            }
            break;

          case FieldDataType.Bool:
            {
              var boolField = field as BoolField;
              if (boolField == null)
              {
                return result;
              }
              if (!Varies)
              {
                var boolValue = boolField.Value;
                if (Initialized)
                {
                  var lastBool = Bool;
                  Varies = (lastBool != boolValue);
                }
                else
                {
                  Value = boolValue;
                }
              }
            }
            break;

          case FieldDataType.Point3F:
            {
              var pointField = field as Point3dField;
              if (pointField == null)
              {
                return result;
              }
              if (!Varies)
              {
                var systemPoint = pointField.Value;
                if (Initialized)
                {
                  // Value holds the first Point3d as it was; Point would round it to float.
                  var lastPoint = (Point3d)Value;
                  Varies = (lastPoint != systemPoint);
                }
                else
                {
                  Value = systemPoint;
                }
              }
            }
            break;

          case FieldDataType.Vector3F:
            {
              var vectorField = field as Vector3dField;
              if (vectorField == null)
              {
                return result;
              }
              if (!Varies)
              {
                var systemPoint = vectorField.Value;
                if (Initialized)
                {
                  // Value holds the first Vector3d as it was; Point would round it to float.
                  var asVector = (Vector3d)Value;
                  Varies = (asVector != systemPoint);
                }
                else
                {
                  Value = systemPoint;
                }
              }
            }
            break;

          case FieldDataType.Point2F:
            {
              var pointField = field as Point2dField;
              if (pointField == null)
              {
                return result;
              }
              if (!Varies)
              {
                var systemPoint = pointField.Value;
                if (Initialized)
                {
                  // The comparison goes through Size, which narrows to float, so two Point2d
                  // values that differ only beyond float precision count as equal.
                  var lastSize = Size;
                  var asSize = new Point2f((float)systemPoint.X, (float)systemPoint.Y);
                  Varies = (lastSize != asSize);
                }
                else
                {
                  Value = systemPoint;
                }
              }
            }
            break;

          case FieldDataType.Float:
            {
              var floatField = field as FloatField;
              if (floatField == null)
              {
                return result;
              }
              if (!Varies)
              {
                var floatValue = floatField.Value;
                if (Initialized)
                {
                  var lastFloat = Float;
                  Varies = (lastFloat != floatValue);
                }
                else
                {
                  Value = floatValue;
                }
              }
            }
            break;

          case FieldDataType.Integer:
            {
              var intField = field as IntField;
              if (intField == null)
              {
                return result;
              }
              if (!Varies)
              {
                var intValue = intField.Value;
                if (Initialized)
                {
                  var lastInt = Int;
                  Varies = (lastInt != intValue);
                }
                else
                {
                  Value = intValue;
                }
              }
            }
            break;

          case FieldDataType.String:
            {
              var stringField = field as StringField;
              if (stringField == null)
              {
                return result;
              }
              if (!Varies)
              {
                var stringValue = stringField.Value;
                if (Initialized)
                {
                  var lastString = Str;
                  // Strings are compared ordinally, so a difference in case alone marks the field
                  // as varying.
                  Varies = string.Compare(lastString, stringValue, StringComparison.Ordinal) != 0;
                }
                else
                {
                  Value = stringValue;
                }
              }
            }
            break;

          default:
            return result;
        }

        // Reached only after a field of the expected type was read, so Initialized means at least
        // one content supplied a value.
        Initialized = true;

        return Varies;
      }

      /// <summary>
      /// Value is stored as Point3d or Vector3d by ProcessDisplayDataItem, and either one is
      /// narrowed to float here. Any other content gives Point3f.Unset.
      /// </summary>
      public Point3f Point
      {
        get
        {
          if (Value is Point3f)
          {
            return (Point3f)Value;
          }
          if (Value is Vector3d)
          {
            var vectorValue = (Vector3d)Value;
            return new Point3f((float)vectorValue.X, (float)vectorValue.Y, (float)vectorValue.Z);
          }
          if (Value is Vector3f)
          {
            var vectorValue = (Vector3f)Value;
            return new Point3f(vectorValue.X, vectorValue.Y, vectorValue.Z);
          }
          if (Value is Point3d)
          {
            var pointValue = (Point3d)Value;
            return new Point3f((float)pointValue.X, (float)pointValue.Y, (float)pointValue.Z);
          }
          return Point3f.Unset;
        }
      }

      /// <summary>
      /// Accepts each 2D point and vector type and converts it to Point2f. Any other content gives
      /// Point2f.Unset.
      /// </summary>
      public Point2f Size
      {
        get
        {
          if (Value is Point2f)
          {
            return (Point2f)Value;
          }
          if (Value is Vector2d)
          {
            var vectorValue = (Vector2d)Value;
            return new Point2f(vectorValue.X, vectorValue.Y);
          }
          if (Value is Vector2f)
          {
            var vectorValue = (Vector2f)Value;
            return new Point2f(vectorValue.X, vectorValue.Y);
          }
          if (Value is Point2d)
          {
            var pointValue = (Point2d)Value;
            return new Point2f(pointValue.X, pointValue.Y);
          }
          return Point2f.Unset;
        }
      }

      /// <summary>
      /// Each typed getter returns a fallback when Value holds another type: NaN here, Color.Empty,
      /// false, 0 or null in the ones below.
      /// </summary>
      public float Float
      {
        get { return Value is float ? (float)Value : float.NaN; }
      }

      public Color Color
      {
        get { return Value is Color ? (Color)Value : Color.Empty; }
      }

      public bool Bool
      {
        get { return (Value is bool) ? (bool)Value : false; }
      }

      public int Int
      {
        get { return Value is int ? (int)Value : 0; }
      }

      public string Str
      {
        get { return Value as string; }
      }

      /// <summary>
      /// Holds the first content's value, as the boxed field type; later contents only compare
      /// against it.
      /// </summary>
      public object Value { get; private set; }
      public bool Varies { get; private set; }
      public bool Initialized { get; private set; }

      public enum FieldDataType
      {
        Float,
        Bool,
        Color,
        Integer,
        String,
        Point3F,
        Point2F,
        Vector3F,
        Undefined,
      }

      /// <summary>
      /// The data type requested at registration; fields of any other type are ignored.
      /// </summary>
      public readonly FieldDataType DataDataType;
      public readonly string ChildSlotName;
      public ModelField(FieldDataType fieldDataType, string childSlotName)
      {
        DataDataType = fieldDataType;
        ChildSlotName = childSlotName;
      }
    }

    /// <summary>
    /// A duplicate key is ignored, so the first registration of a key, with its type and child
    /// slot, wins.
    /// </summary>
    protected void AddFieldKey(string key, ModelField.FieldDataType fieldDataType, string childContentName = null)
    {
      if (m_field_dictionary.ContainsKey(key)) return;
      m_field_dictionary.Add(key, new ModelField(fieldDataType, childContentName));
    }

    /// <summary>
    /// Cleared and refilled by AddFieldKeys at the start of every display pass, so values from an
    /// earlier selection never carry over.
    /// </summary>
    private readonly Dictionary<string, ModelField> m_field_dictionary = new Dictionary<string, ModelField>();

    /// <summary>
    /// Called in every display pass after the registry is cleared. Implementations register their
    /// keys here with AddFieldKey.
    /// </summary>
    protected abstract void AddFieldKeys();
    /// <summary>
    /// The 0 and 1 bounds for the clamped InitializeFieldValue overload and for SetFieldValue
    /// limits.
    /// </summary>
    public static float Min0To1Value { get { return 0; } }
    public static float Max0To1Value { get { return 1; } }
    protected bool InOnUserInterfaceDisplayData { get { return m_in_on_user_interface_display_data; } }
    /// <summary>
    /// Resolved from the stored runtime serial number on every access. The number is reset to 0 at
    /// the start of each display pass and set again when a content reports its document.
    /// </summary>
    public FlamingoDoc Document {get { return FlamingoDoc.FromRhinoDocId(m_document_id); }}
    /// <summary>
    /// Both scales keep their last values when no FlamingoDoc is found during a display pass.
    /// </summary>
    private double m_to_doc_scale = 1.0;
    private double m_to_meters_scale = 1.0;

    private string EmptyTest {get { return m_empty_test; }}
    /// <summary>
    /// Receives the varies text for the overloads that have no varies property of their own,
    /// through the EmptyTest expression.
    /// </summary>
    private string m_empty_test = string.Empty;

    protected void SetInitialPropertyValue<T>(Expression<Func<T>> propertyExpression, ref T memberVariable, T value)
    {
      if (Equals(propertyExpression, value)) return;
      memberVariable = value;
      RaisePropertyChanged(propertyExpression);
    }

    /// <summary>
    /// Routes to the varies-aware overload, with the varies text going to m_empty_test.
    /// </summary>
    protected void InitializeFieldValue<T>(string key, Expression<Func<T>> propertyExpression,
      ref float member, float defaultValue)
    {
      InitializeFieldValue(key, propertyExpression, ref member, defaultValue, () => EmptyTest, ref m_empty_test);
    }


    /// <summary>
    /// Uses the model value when a content supplied one, otherwise the default, and clamps either
    /// into [minValue, maxValue]. For example, with bounds 0 and 1, a model value of 1.3 becomes 1.
    /// The property-changed event is raised even when the member did not change.
    /// </summary>
    protected void InitializeFieldValue<T1, T2>(string key, Expression<Func<T1>> propertyExpression,
      ref float member, float defaultValue, float minValue, float maxValue,
      Expression<Func<T2>> variesExpression, ref string variesMember)
    {
      var modelField = GetModelField(key);
      member = Math.Max(minValue, Math.Min(maxValue, 
        ((modelField != null) && IsValidModelField(modelField)) ? modelField.Float : defaultValue));
      RaisePropertyChanged(propertyExpression);
      InitializeVariesField(modelField, variesExpression, ref variesMember, string.Empty);
    }

    protected void InitializeFieldValue<T1, T2>(string key, Expression<Func<T1>> propertyExpression,
      ref float member, float defaultValue, Expression<Func<T2>> variesExpression, ref string variesMember)
    {
      var modelField = GetModelField(key);
      member = ((modelField != null) && IsValidModelField(modelField)) ? modelField.Float : defaultValue;
      RaisePropertyChanged(propertyExpression);
      InitializeVariesField(modelField, variesExpression, ref variesMember, string.Empty);
    }

    /// <summary>
    /// Int and string versions follow the same pattern: the model value if initialized, otherwise
    /// the default, with no clamping.
    /// </summary>
    protected void InitializeFieldValue<T>(string key, Expression<Func<T>> propertyExpression,
      ref int member, int defaultValue)
    {
      InitializeFieldValue(key, propertyExpression, ref member, defaultValue, () => EmptyTest, ref m_empty_test);
    }

    protected void InitializeFieldValue<T1, T2>(string key, Expression<Func<T1>> propertyExpression,
      ref int member, int defaultValue, Expression<Func<T2>> variesExpression, ref string variesMember)
    {
      var modelField = GetModelField(key);
      member = ((modelField != null) && IsValidModelField(modelField)) ? modelField.Int : defaultValue;
      RaisePropertyChanged(propertyExpression);
      InitializeVariesField(modelField, variesExpression, ref variesMember, string.Empty);
    }

    protected void InitializeFieldValue<T>(string key, Expression<Func<T>> propertyExpression,
      ref string member, string defaultValue)
    {
      // An empty variesText makes InitializeVariesField use the localized "(varies)" string.
      InitializeFieldValue(key, propertyExpression, ref member, defaultValue, () => EmptyTest, ref m_empty_test, string.Empty);
    }

    protected void InitializeFieldValue<T1, T2>(string key, Expression<Func<T1>> propertyExpression,
      ref string member, string defaultValue, Expression<Func<T2>> variesExpression, ref string variesMember, string variesText)
    {
      var modelField = GetModelField(key);
      member = ((modelField != null) && IsValidModelField(modelField)) ? modelField.Str : defaultValue;
      RaisePropertyChanged(propertyExpression);
      InitializeVariesField(modelField, variesExpression, ref variesMember, variesText);
    }

    /// <summary>
    /// A null expression leaves variesMember untouched. Otherwise it gets variesText, or the
    /// localized "(varies)" when that is empty, if the field varies, and an empty string in every
    /// other case, including an unregistered key.
    /// </summary>
    protected void InitializeVariesField<T>(ModelField field, Expression<Func<T>> propertyExpression, ref string variesMember, string variesText)
    {
      if (propertyExpression == null)
      {
        return;
      }
      variesMember = ((field != null) && field.Varies) ? (string.IsNullOrEmpty(variesText) ? VariesString() : variesText) : string.Empty;
    }

    /// <summary>
    /// Returns null for a key that was not registered in the current pass.
    /// </summary>
    protected ModelField GetModelField(string key)
    {
      ModelField result;
      m_field_dictionary.TryGetValue(key, out result);
      return result;
    }

    protected static bool IsValidModelField(ModelField modelField)
    {
      return modelField != null && modelField.Initialized;
    }

    protected string VariesString()
    {
      return Localization.LocalizeString("(varies)", 46);
    }

    /// <summary>
    /// Divides by the document scale read in the last display pass; with a scale of 1000, 2000
    /// becomes 2.
    /// </summary>
    protected float ToRhinoUnits(float value)
    {
      return (float)(value / m_to_doc_scale);
    }

    /// <summary>
    /// Divides by the scale read with GetRhinoDocScale(false) in the last display pass; it is 1
    /// until a FlamingoDoc has been found.
    /// </summary>
    protected float ToFlamingoUnits(float value)
    {
      return (float)(value / m_to_meters_scale);
    }

    /// <summary>
    /// Contents that are not TContentClass are dropped, and the order of the rest is kept.
    /// </summary>
    protected static List<TContentClass> ToTContentArray(IEnumerable<RenderContent> renderContentList)
    {
      return renderContentList.OfType<TContentClass>().Select(item => item).ToList();
    }

    /// <summary>
    /// Depth-first search: the node itself is tested first, then each child in sibling order, with
    /// each child's subtree searched before its next sibling. A matching node of another type comes
    /// back as null.
    /// </summary>
    [CanBeNull]
    TContentClass FromChildId(RenderContent renderContent)
    {
      if (renderContent == null)
      {
        return null;
      }
      if (renderContent.Id == ChildNodeId)
      {
        return renderContent as TContentClass;
      }
      for (var child = renderContent.FirstChild; child != null; child = child.NextSibling)
      {
        if (child.Id == ChildNodeId)
        {
          return child as TContentClass;
        }
        var result = FromChildId(child);
        if (result != null)
        {
          return result;
        }
      }
      return null;
    }

    [NotNull]
    protected List<TContentClass> GetTContentList(RenderContent[] renderContentList)
    {
      if (renderContentList == null)
      {
        return new List<TContentClass>();
      }
      // Without a child id, every content of the right type is used.
      if (ChildNodeId == Guid.Empty)
      {
        return ToTContentArray(renderContentList);
      }
      // Only the first match across all roots is kept.
      TContentClass content = null;
      foreach (var rc in renderContentList)
      {
        content = FromChildId(rc);
        if (content != null)
        {
          break;
        }
      }
      // When the child id is not found under any root, the list falls back to all top-level
      // contents of the right type.
      return (content == null) ? ToTContentArray(renderContentList)
        : new List<TContentClass> { content };
    }

    [NotNull]
    protected List<TContentClass> GetTContentList()
    {
      // Reads the current content selection from the host's data source. If the section is not a
      // Flamingo WPF host, or there is no selection, the result is an empty list.
      WpfCollapsibleSectionHost host = CollapsibleSection as FlamingoRenderContentWpfCollapsibleSectionHost;
      var hostViewModel = host == null ? null : host.ViewModel;
      var selection = hostViewModel == null
        ? null
        : hostViewModel.GetData(DataSource.ProviderIds.ContentSelection, false, false) as RenderContentCollection;
      return GetTContentList(selection != null ? selection.Cast<RenderContent>().ToArray() : null);
    }

    protected delegate void DisplayDataEvent(List<TContentClass> contentList);
    protected delegate void FieldValueSetEvent(TFlamingoContent content, Rhino.Render.Fields.Field field);

    /// <summary>
    /// BeginDisplayData fires after keys are registered but before any values are collected;
    /// EndDisplayData fires once the values and document scales are ready.
    /// </summary>
    protected event DisplayDataEvent BeginDisplayData;
    protected event DisplayDataEvent EndDisplayData;
    /// <summary>
    /// Raised for each content after a value has been written to it; SetFieldValueHelper raises it
    /// inside that content's change bracket.
    /// </summary>
    protected event FieldValueSetEvent FieldValueSet;

    public ICollapsibleSection CollapsibleSection { get; set; }

    /// <summary>
    /// Runs the whole display pass. Exceptions are reported through HostUtils and not rethrown, and
    /// the finally block always clears the in-pass flag and restores the suspend flag.
    /// </summary>
    public override void OnUserInterfaceDisplayData(ICollapsibleSection collapsibleSection, RenderContent[] renderContentList)
    {
      // The caller's suspend setting is restored in finally, because this pass forces it on.
      var oldSuspendSetField = SuspendSetFieldModifyMaterial;
      m_document_id = 0;
      try
      {
        DebugMessage("::OnUserInterfaceDisplayData");

        CollapsibleSection = collapsibleSection;
        // An empty list returns before the registry is cleared, so the field values from the
        // previous pass remain.
        if (renderContentList.Length < 1)
        {
          return;
        }

        var contentList = ToTContentArray(renderContentList);

        m_in_on_user_interface_display_data = true;

        m_field_dictionary.Clear();
        // Turned on so that property setters triggered from the Begin and End handlers only update
        // view-model state and do not write back to the contents.
        SuspendSetFieldModifyMaterial = true;
        AddFieldKeys();

        if (BeginDisplayData != null)
        {
          BeginDisplayData(contentList);
        }
        RhinoDoc contentDocument = null;
        // The document is taken from the first content that reports one, and every content's
        // fields are fed to all registered keys.
        foreach (var content in contentList)
        {
          if (contentDocument == null)
          {
            contentDocument = content.Document;
          }

          var fieldCount = 0;
          foreach (var fieldPair in m_field_dictionary)
          {
            if (fieldPair.Value.ProcessDisplayDataItem(fieldPair.Key, content))
            {
              fieldCount++;
            }
          }
          // Stops once every key reports varying, since later contents cannot change the result.
          // With an empty registry the count test holds at once, so the loop stops after the first
          // content.
          if (fieldCount == m_field_dictionary.Count)
          {
            break;
          }
        }
        if (contentDocument != null)
        {
          m_document_id = Math.Max(0u, FlamingoDoc.RhinoDocRuntimeSerialNumber(contentDocument));
        }

        // Falls back to the active Rhino document when no content reports one.
        var doc = FlamingoDoc.FromRhinoDoc(contentDocument ?? RhinoDoc.ActiveDoc);
        if (doc != null)
        {
          m_to_doc_scale = doc.GetRhinoDocScale(true);
          m_to_meters_scale = doc.GetRhinoDocScale(false);
        }

        if (EndDisplayData != null)
        {
          EndDisplayData(contentList);
        }
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }
      finally
      {
        m_in_on_user_interface_display_data = false;
        SuspendSetFieldModifyMaterial = oldSuspendSetField;
      }
    }

    /// <summary>
    /// Only updates the view-model string and notifies; nothing is written to the contents. A null
    /// value becomes empty.
    /// </summary>
    protected void SetFieldValue<T>(Expression<Func<T>> propertyExpression, ref string propertyValue, string value)
    {
      var propertyName = ExtractPropertyName(propertyExpression);
      if (value == null)
      {
        value = string.Empty;
      }
      // A value that differs from the current one only in case counts as unchanged, and no
      // notification is raised.
      if (propertyValue.Equals(value, StringComparison.OrdinalIgnoreCase))
      {
        return;
      }
      propertyValue = value;
      RaisePropertyChanged(propertyName);
    }

    protected void SetFieldValue<T>(string fieldKey, Expression<Func<T>> propertyExpression, ref string propertyValue, string value)
    {
      SetFieldValueHelper(fieldKey, propertyExpression, ref propertyValue, value ?? string.Empty, null, null);
    }

    /// <summary>
    /// The defaults allow the whole float range, so no clamping happens unless bounds are given.
    /// </summary>
    protected void SetFieldValue<T>(string fieldKey, Expression<Func<T>> propertyExpression, ref float propertyValue,
      float value, float minValue = float.MinValue, float maxValue = float.MaxValue)
    {
      SetFieldValueHelper(fieldKey, propertyExpression, ref propertyValue, value, minValue, maxValue);
    }

    protected void SetFieldValue<T>(string fieldKey, Expression<Func<T>> propertyExpression, ref int propertyValue,
      int value, int minValue = int.MinValue, int maxValue = int.MaxValue)
    {
      SetFieldValueHelper(fieldKey, propertyExpression, ref propertyValue, value, minValue, maxValue);
    }

    protected void SetFieldValue<T>(string fieldKey, Expression<Func<T>> propertyExpression, ref Color propertyValue, Color value)
    {
      SetFieldValueHelper(fieldKey, propertyExpression, ref propertyValue, value, null, null);
    }

    protected void SetFieldValue<T>(string fieldKey, Expression<Func<T>> propertyExpression, ref Point3f propertyValue, Point3f value)
    {
      SetFieldValueHelper(fieldKey, propertyExpression, ref propertyValue, value, null, null);
    }

    protected void SetFieldValue<T>(string fieldKey, Expression<Func<T>> propertyExpression, ref Point2f propertyValue, Point2f value)
    {
      SetFieldValueHelper(fieldKey, propertyExpression, ref propertyValue, value, null, null);
    }

    protected void SetFieldValue<T>(string fieldKey, Expression<Func<T>> propertyExpression, ref bool? propertyValue, bool? value)
    {
      SetFieldValueHelper(fieldKey, propertyExpression, ref propertyValue, value, null, null);
    }

    /// <summary>
    /// While true, SetFieldValue updates members and notifies but never writes to the contents.
    /// </summary>
    protected bool SuspendSetFieldModifyMaterial { get; set; }
    private bool m_in_on_user_interface_display_data;
    /// <summary>
    /// Guards the write loop. A SetFieldValue reached from inside it updates its member but neither
    /// writes nor notifies.
    /// </summary>
    private bool m_in_modify_content_loop;
    /// <summary>
    /// The runtime serial number of the document behind the last display pass, or 0 when none was
    /// found.
    /// </summary>
    private uint m_document_id;

    /// <summary>
    /// Clamps the value, stores it in the backing member, and writes it to each matching content
    /// unless writes are suspended, a display pass is running or the write loop is already active.
    /// In the suspended or in-pass cases, and when no content is selected, only the
    /// property-changed event is raised.
    /// </summary>
    private void SetFieldValueHelper<T, TN>(string fieldKey, Expression<Func<TN>> propertyExpression, ref T propertyValue, object value, object minValue, object maxValue)
    {
      var propertyName = ExtractPropertyName(propertyExpression);

      // The kind of write is chosen from the runtime type of the current member value, except for
      // bool and string.
      var isFloat = propertyValue is float;
      var isInt = propertyValue is int;
      var isColor = propertyValue is Color;
      var isPoint3f = propertyValue is Point3f;
      var isPoint2f = propertyValue is Point2f;
      // A null bool? boxes to null and would fail an "is" test, so bool is detected from T itself.
      var isBool = typeof(T) == typeof(bool?);
      var isString = value is string;

      if (value is float)
      {
        // NaN bounds are skipped. With minValue 0 and maxValue 1, a value of 1.5 is stored and
        // written as 1.
        if ((minValue is float) && (!float.IsNaN((float)minValue)) && ((float)value < (float)minValue))
        {
          value = minValue;
        }
        if ((maxValue is float) && (!float.IsNaN((float)maxValue)) && ((float)value > (float)maxValue))
        {
          value = maxValue;
        }
      }
      if (value is int)
      {
        if ((minValue is int) && ((int)value < (int)minValue))
        {
          value = minValue;
        }
        if ((maxValue is int) && ((int)value > (int)maxValue))
        {
          value = maxValue;
        }
      }

      // Boxed equality: an unchanged value causes no write and no notification.
      if (Equals(propertyValue, value))
      {
        return;
      }
      propertyValue = (T)value;

      // During a display pass, or while suspended, the contents are not fetched, so the value only
      // reaches the view model.
      var contentList = SuspendSetFieldModifyMaterial || InOnUserInterfaceDisplayData ? null : GetTContentList();
      if (contentList == null || (contentList.Count < 1))
      {
        RaisePropertyChanged(propertyName);
        return;
      }
      if (m_in_modify_content_loop)
      {
        return;
      }
      m_in_modify_content_loop = true;

      // Only selected contents that are also TFlamingoContent and RenderContent are written.
      var contents = from item in contentList.OfType<TFlamingoContent>() select item;
      foreach (var content in contents)
      {
        var renderContent = content as RenderContent;
        if (renderContent == null)
        {
          continue;
        }
        try
        {
          // Contents that lack the key are skipped.
          var field = renderContent.Fields.GetField(fieldKey);
          if (field == null) { continue;}
          // Every write is wrapped in a UI change bracket, and the finally block below calls
          // InteropEndChange on every path out of this try, including continue and exceptions.
          Interop.InteropBeginChange(renderContent, RenderContent.ChangeContexts.UI);
          if (isFloat)
          {
            Interop.SetField(renderContent, fieldKey, (float)value, 
              RenderContent.ChangeContexts.UI);
          }
          else if (isInt)
          {
            Interop.SetField(renderContent, fieldKey, (int)value,
              RenderContent.ChangeContexts.UI);
          }
          else if (isBool)
          {
            var boolValue = value as bool?;
            // A null bool? is not written to this content and FieldValueSet is not raised.
            if (!boolValue.HasValue) {continue;}
            Interop.SetField(renderContent, fieldKey, true == boolValue,
              RenderContent.ChangeContexts.UI);
          }
          else if (isColor)
          {
            Interop.SetField(renderContent, fieldKey, (Color)value, 
              RenderContent.ChangeContexts.UI);
          }
          else if (isPoint3f)
          {
            // The float point is widened to Point3d for the field write; the Point2f case below is
            // widened to Point2d the same way.
            Interop.SetField(renderContent, fieldKey, 
              new Point3d( ((Point3f)value).X, ((Point3f)value).Y, ((Point3f)value).Z), 
              RenderContent.ChangeContexts.UI);
          }
          else if (isPoint2f)
          {
            Interop.SetField(renderContent, fieldKey,
              new Point2d(((Point2f)value).X, ((Point2f)value).Y),
              RenderContent.ChangeContexts.UI);
          }
          else if (isString)
          {
            Interop.SetField(renderContent, fieldKey, (string)value, 
              RenderContent.ChangeContexts.UI);
          }
          else
          {
            continue;
          }

          if (FieldValueSet != null)
          {
            FieldValueSet(content, field);
          }
        }
        catch (Exception ex)
        {
          // A failure on one content is reported and the loop moves on to the next content.
          HostUtils.ExceptionReport(ex);
        }
        finally
        {
          Interop.InteropEndChange(renderContent);
        }
      }
      // Cleared only after every content has been written; a single notification follows for the
      // whole batch.
      m_in_modify_content_loop = false;
      RaisePropertyChanged(propertyName);
    }
  }
}
