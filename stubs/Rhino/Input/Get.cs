// Stand-in for the host CAD program's API (Rhino.Input, Rhino.Input.Custom): prompts answered from the
// host's command input, one word at a time (an empty line answers "nothing", the end of input cancels).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input.Custom;
using Rhino.UI;

namespace Rhino.Input
{
  public enum GetResult
  {
    NoResult = 0,
    Cancel = 1,
    Nothing = 2,
    Option = 3,
    Number = 4,
    Point = 8,
    Object = 12,
    String = 13
  }

  public static class RhinoGet
  {
    internal static bool TryParsePoint(string text, out Point3d point)
    {
      point = Point3d.Unset;
      if (string.IsNullOrEmpty(text))
        return false;
      string[] parts = text.Split(',');
      if (parts.Length < 2 || parts.Length > 3)
        return false;
      var values = new double[3];
      for (int i = 0; i < parts.Length; i++)
        if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
          return false;
      point = new Point3d(values[0], values[1], values[2]);
      return true;
    }

    static Result Answer(string text, bool acceptNothing)
    {
      if (text == null)
        return Result.Cancel;
      if (text.Length == 0)
        return acceptNothing ? Result.Nothing : Result.Cancel;
      return Result.Success;
    }

    public static Result GetString(string prompt, bool acceptNothing, ref string outputString)
    {
      string text = RhinoApp.ReadInput(prompt, outputString);
      Result rc = Answer(text, acceptNothing);
      if (rc == Result.Success)
        outputString = text;
      return rc;
    }

    public static Result GetBool(string prompt, bool acceptNothing, string offPrompt, string onPrompt, ref bool boolValue)
    {
      string text = RhinoApp.ReadInput(string.Format("{0} ({1}/{2})", prompt, offPrompt, onPrompt), boolValue ? onPrompt : offPrompt);
      Result rc = Answer(text, acceptNothing);
      if (rc != Result.Success)
        return rc;
      if (string.Equals(text, onPrompt, StringComparison.OrdinalIgnoreCase))
        boolValue = true;
      else if (string.Equals(text, offPrompt, StringComparison.OrdinalIgnoreCase))
        boolValue = false;
      else
        return Result.Failure;
      return Result.Success;
    }

    public static Result GetInteger(string prompt, bool acceptNothing, ref int outputNumber, int lowerLimit, int upperLimit)
    {
      string text = RhinoApp.ReadInput(prompt, outputNumber.ToString(CultureInfo.InvariantCulture));
      Result rc = Answer(text, acceptNothing);
      if (rc != Result.Success)
        return rc;
      int value;
      if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) || value < lowerLimit || value > upperLimit)
        return Result.Failure;
      outputNumber = value;
      return Result.Success;
    }

    public static Result GetNumber(string prompt, bool acceptNothing, ref double outputNumber)
    {
      string text = RhinoApp.ReadInput(prompt, outputNumber.ToString(CultureInfo.InvariantCulture));
      Result rc = Answer(text, acceptNothing);
      if (rc != Result.Success)
        return rc;
      double value;
      if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        return Result.Failure;
      outputNumber = value;
      return Result.Success;
    }

    public static Result GetPoint(string prompt, bool acceptNothing, out Point3d point)
    {
      var gp = new GetPoint();
      gp.SetCommandPrompt(prompt);
      gp.AcceptNothing(acceptNothing);
      gp.Get();
      point = gp.Result() == GetResult.Point ? gp.Point() : Point3d.Unset;
      return gp.Result() == GetResult.Nothing ? Result.Nothing : gp.CommandResult();
    }

    public static Result GetOneObject(string prompt, bool acceptNothing, ObjectType filter, out ObjRef rhObject)
    {
      var go = new GetObject();
      go.SetCommandPrompt(prompt);
      go.AcceptNothing(acceptNothing);
      go.GeometryFilter = filter;
      go.Get();
      rhObject = go.ObjectCount > 0 ? go.Object(0) : null;
      return go.Result() == GetResult.Nothing ? Result.Nothing : go.CommandResult();
    }

    // A view by its name; an empty answer takes the active view.
    public static Result GetView(string commandPrompt, out RhinoView view)
    {
      view = null;
      RhinoDoc doc = RhinoDoc.ActiveDoc;
      string text = RhinoApp.ReadInput(commandPrompt, doc?.Views.ActiveView?.MainViewport.Name);
      if (text == null || doc == null)
        return Result.Cancel;
      view = text.Length == 0 ? doc.Views.ActiveView : doc.Views.Find(text, false);
      return view == null ? Result.Failure : Result.Success;
    }

    public static string GetFileName(GetFileNameMode mode, string defaultName, string title, IWin32Window parent)
    {
      string text = RhinoApp.ReadInput(string.IsNullOrEmpty(title) ? "File name" : title, defaultName);
      return string.IsNullOrEmpty(text) ? null : text;
    }

    public static string GetFileNameScripted(GetFileNameMode mode, string defaultName)
    {
      return GetFileName(mode, defaultName, "File name", null);
    }
  }
}

namespace Rhino.Input.Custom
{
  public enum GetFileNameMode
  {
    OpenImage = 2,
    Attach = 11
  }

  public class OptionToggle
  {
    public OptionToggle(bool initialValue, LocalizeStringPair offValue, LocalizeStringPair onValue) : this(initialValue, offValue.English, onValue.English)
    {
    }

    public OptionToggle(bool initialValue, string offValue, string onValue)
    {
      CurrentValue = initialValue;
      OffValue = offValue;
      OnValue = onValue;
    }

    public bool CurrentValue { get; set; }
    public string OffValue { get; }
    public string OnValue { get; }
  }

  public class OptionInteger
  {
    public OptionInteger(int initialValue, int lowerLimit, int upperLimit)
    {
      CurrentValue = initialValue;
      LowerLimit = lowerLimit;
      UpperLimit = upperLimit;
    }

    // One limit: the lower one when setLowerLimit, else the upper one.
    public OptionInteger(int initialValue, bool setLowerLimit, int limit) : this(initialValue, setLowerLimit ? limit : int.MinValue, setLowerLimit ? int.MaxValue : limit)
    {
    }

    public int CurrentValue { get; set; }
    public int LowerLimit { get; }
    public int UpperLimit { get; }
  }

  public class CommandLineOption
  {
    internal CommandLineOption(int index, string englishName, string localName)
    {
      Index = index;
      EnglishName = englishName;
      LocalName = localName;
    }

    public int Index { get; }
    public string EnglishName { get; }
    public string LocalName { get; }
    internal OptionToggle Toggle { get; set; }
    internal OptionInteger Integer { get; set; }
  }

  public abstract class GetBaseClass : IDisposable
  {
    readonly List<CommandLineOption> m_options = new List<CommandLineOption>();
    bool m_accept_nothing;
    bool m_accept_number;
    string m_prompt = string.Empty;
    double m_number;
    CommandLineOption m_option;

    public void SetCommandPrompt(string prompt)
    {
      m_prompt = prompt ?? string.Empty;
    }

    internal string PromptDefault { get; set; }

    public void AcceptNothing(bool enable)
    {
      m_accept_nothing = enable;
    }

    public void AcceptNumber(bool enable, bool acceptZero)
    {
      // acceptZero is ignored in this stub, so a typed 0 is always taken as a number once numbers
      // are accepted; in Rhino, acceptZero false refuses a zero.
      m_accept_number = enable;
    }

    CommandLineOption NewOption(LocalizeStringPair name)
    {
      var option = new CommandLineOption(m_options.Count + 1, name.English, name.Local);
      m_options.Add(option);
      return option;
    }

    public int AddOption(LocalizeStringPair optionName)
    {
      return NewOption(optionName).Index;
    }

    public int AddOptionToggle(LocalizeStringPair optionName, ref OptionToggle toggleValue)
    {
      CommandLineOption option = NewOption(optionName);
      option.Toggle = toggleValue;
      return option.Index;
    }

    public int AddOptionInteger(LocalizeStringPair optionName, ref OptionInteger intValue)
    {
      CommandLineOption option = NewOption(optionName);
      option.Integer = intValue;
      return option.Index;
    }

    public GetResult Result()
    {
      return LastResult;
    }

    protected GetResult LastResult { get; set; } = GetResult.NoResult;

    // An accepted empty answer (GetResult.Nothing) is a success of the getter: its callers then
    // look at Result() for what to do.
    public Result CommandResult()
    {
      switch (LastResult)
      {
        case GetResult.Cancel:
        case GetResult.NoResult:
          return Commands.Result.Cancel;
        default:
          return Commands.Result.Success;
      }
    }

    public CommandLineOption Option()
    {
      return m_option;
    }

    public int OptionIndex()
    {
      return m_option?.Index ?? -1;
    }

    public double Number()
    {
      return m_number;
    }

    double? m_default_number;
    string m_default_string;

    // An empty answer then gives this number.
    public void SetDefaultNumber(double defaultNumber)
    {
      m_default_number = defaultNumber;
      PromptDefault = defaultNumber.ToString(CultureInfo.InvariantCulture);
    }

    // An empty answer then gives this string.
    public void SetDefaultString(string defaultValue)
    {
      m_default_string = defaultValue;
      PromptDefault = defaultValue;
    }

    // Reads one answer: an option (Name or Name=Value), nothing, a number, or what the derived
    // class makes of the text.
    protected GetResult ReadAnswer()
    {
      m_option = null;
      string options = string.Join(" ", m_options.Select(o => o.EnglishName + OptionValueText(o)));
      string prompt = options.Length > 0 ? m_prompt + " ( " + options + " )" : m_prompt;
      string text = RhinoApp.ReadInput(prompt, PromptDefault);
      if (text == null)
        return LastResult = GetResult.Cancel;
      if (text.Length == 0 && m_default_number.HasValue)
      {
        m_number = m_default_number.Value;
        return LastResult = GetResult.Number;
      }
      if (text.Length == 0 && m_default_string != null)
      {
        return LastResult = GetResult.String;
      }
      if (text.Length == 0)
        return LastResult = m_accept_nothing ? GetResult.Nothing : GetResult.Cancel;
      int equals = text.IndexOf('=');
      string name = equals < 0 ? text : text.Substring(0, equals);
      CommandLineOption option = m_options.FirstOrDefault(o => string.Equals(o.EnglishName, name, StringComparison.OrdinalIgnoreCase) || string.Equals(o.LocalName, name, StringComparison.OrdinalIgnoreCase));
      if (option != null)
      {
        if (!SetOptionValue(option, equals < 0 ? null : text.Substring(equals + 1)))
          return LastResult = GetResult.Cancel;
        m_option = option;
        return LastResult = GetResult.Option;
      }
      GetResult parsed = Parse(text);
      if (parsed == GetResult.NoResult && m_accept_number && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out m_number))
        parsed = GetResult.Number;
      if (parsed == GetResult.NoResult)
      {
        RhinoApp.WriteLine("Unknown answer \"{0}\".", text);
        parsed = GetResult.Cancel;
      }
      return LastResult = parsed;
    }

    static string OptionValueText(CommandLineOption o)
    {
      if (o.Toggle != null)
        return "=" + (o.Toggle.CurrentValue ? o.Toggle.OnValue : o.Toggle.OffValue);
      if (o.Integer != null)
        return "=" + o.Integer.CurrentValue.ToString(CultureInfo.InvariantCulture);
      return string.Empty;
    }

    static bool SetOptionValue(CommandLineOption option, string value)
    {
      if (option.Toggle != null)
      {
        if (value == null)
          option.Toggle.CurrentValue = !option.Toggle.CurrentValue;
        else if (string.Equals(value, option.Toggle.OnValue, StringComparison.OrdinalIgnoreCase))
          option.Toggle.CurrentValue = true;
        else if (string.Equals(value, option.Toggle.OffValue, StringComparison.OrdinalIgnoreCase))
          option.Toggle.CurrentValue = false;
        else
          return false;
        return true;
      }
      if (option.Integer != null)
      {
        if (value == null)
          value = RhinoApp.ReadInput(option.EnglishName, option.Integer.CurrentValue.ToString(CultureInfo.InvariantCulture));
        int number;
        if (value == null || !int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) || number < option.Integer.LowerLimit || number > option.Integer.UpperLimit)
          return false;
        option.Integer.CurrentValue = number;
        return true;
      }
      return true;
    }

    // What a derived getter makes of an answer that is not an option; NoResult when nothing.
    protected virtual GetResult Parse(string text)
    {
      return GetResult.NoResult;
    }

    public void Dispose()
    {
    }
  }

  public class GetOption : GetBaseClass
  {
    public GetResult Get()
    {
      return ReadAnswer();
    }
  }

  public class GetPointDrawEventArgs : DrawEventArgs
  {
    internal GetPointDrawEventArgs(DisplayPipeline display, RhinoViewport viewport, Point3d currentPoint) : base(display, viewport)
    {
      CurrentPoint = currentPoint;
    }

    public Point3d CurrentPoint { get; }
  }

  // A point typed as x,y,z; with a constraint plane it is moved onto the plane.
  public class GetPoint : GetBaseClass
  {
    Point3d m_point = Point3d.Unset;
    Point3d m_base_point = Point3d.Unset;
    Plane? m_constraint;

    /// <summary>
    /// showDistanceInStatusBar is ignored in this stub; in Rhino, true shows the distance from the
    /// base point in the status bar.
    /// </summary>
    public void SetBasePoint(Point3d basePoint, bool showDistanceInStatusBar)
    {
      m_base_point = basePoint;
    }

    public bool TryGetBasePoint(out Point3d basePoint)
    {
      basePoint = m_base_point;
      return m_base_point.IsValid;
    }

    // The host draws a rubber band from the point while the user picks; typed points need none.
    public void DrawLineFromPoint(Point3d startPoint, bool showDistanceInStatusBar)
    {
    }

    public bool Constrain(Plane plane, bool allowElevator)
    {
      m_constraint = plane;
      return plane.IsValid;
    }

    public GetResult Get()
    {
      return ReadAnswer();
    }

    public Point3d Point()
    {
      return m_point;
    }

    // The host draws while the user moves the mouse; typed points need no drawing.
    protected virtual void OnDynamicDraw(GetPointDrawEventArgs e)
    {
    }

    protected override GetResult Parse(string text)
    {
      Point3d point;
      if (!RhinoGet.TryParsePoint(text, out point))
        return GetResult.NoResult;
      if (m_constraint.HasValue)
        point = m_constraint.Value.ClosestPoint(point);
      m_point = point;
      return GetResult.Point;
    }
  }

  public delegate bool GetObjectGeometryFilter(RhinoObject rhObject, GeometryBase geometry, ComponentIndex componentIndex);

  // Objects given by id or name; "all" takes every object that passes the filter, "selected" the
  // selected ones.
  public class GetObject : GetBaseClass
  {
    readonly List<ObjRef> m_objects = new List<ObjRef>();
    GetObjectGeometryFilter m_filter;
    bool m_multiple;

    public ObjectType GeometryFilter { get; set; } = ObjectType.AnyObject;

    public bool ReferenceObjectSelect { get; set; } = true;

    public int ObjectCount => m_objects.Count;

    public void SetCustomGeometryFilter(GetObjectGeometryFilter filter)
    {
      m_filter = filter;
    }

    public virtual bool CustomGeometryFilter(RhinoObject rhObject, GeometryBase geometry, ComponentIndex componentIndex)
    {
      return m_filter == null || m_filter(rhObject, geometry, componentIndex);
    }

    public GetResult Get()
    {
      m_multiple = false;
      m_objects.Clear();
      return ReadAnswer();
    }

    /// <summary>
    /// minimumNumber and maximumNumber are ignored in this stub: one answer gives every matching
    /// object, at least one. In Rhino, the get keeps asking until at least minimumNumber objects
    /// are chosen and stops at maximumNumber.
    /// </summary>
    public GetResult GetMultiple(int minimumNumber, int maximumNumber)
    {
      m_multiple = true;
      m_objects.Clear();
      return ReadAnswer();
    }

    public ObjRef Object(int index)
    {
      return m_objects[index];
    }

    bool Accepts(RhinoObject obj)
    {
      if (obj == null || obj.IsDeleted)
        return false;
      if (GeometryFilter != ObjectType.AnyObject && (obj.ObjectType & GeometryFilter) == 0)
        return false;
      if (!ReferenceObjectSelect && obj.IsReference)
        return false;
      return CustomGeometryFilter(obj, obj.Geometry, new ComponentIndex(ComponentIndexType.InvalidType, -1));
    }

    protected override GetResult Parse(string text)
    {
      RhinoDoc doc = RhinoDoc.ActiveDoc;
      if (doc == null)
        return GetResult.NoResult;
      var all = new List<RhinoObject>(doc.Objects.GetObjectList(new ObjectEnumeratorSettings { IncludeLights = true }));
      IEnumerable<RhinoObject> picked;
      Guid id;
      if (string.Equals(text, "all", StringComparison.OrdinalIgnoreCase))
        picked = all;
      else if (string.Equals(text, "selected", StringComparison.OrdinalIgnoreCase))
        picked = all.Where(o => o.IsSelected(false) > 0);
      else if (Guid.TryParse(text, out id))
        picked = all.Where(o => o.Id == id);
      else
        picked = all.Where(o => string.Equals(o.Attributes.Name, text, StringComparison.OrdinalIgnoreCase));
      foreach (RhinoObject obj in picked.Where(Accepts))
      {
        m_objects.Add(new ObjRef(obj));
        if (!m_multiple)
          break;
      }
      if (m_objects.Count == 0)
      {
        RhinoApp.WriteLine("No object matches \"{0}\".", text);
        return GetResult.Cancel;
      }
      return GetResult.Object;
    }
  }
}
