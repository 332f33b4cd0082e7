/*
 * Stores the pass-count and time limits for one kind of render in the document's archivable
 * dictionary, under keys built from the constraints type, and offers a command-line script for
 * editing them. Each setter compares the value read back before and after its write and raises the
 * static ConstraintChanged event only on a real change. SaveRenderConstraints snapshots the three
 * values so a using block can change them temporarily and have them restored on Dispose. Script
 * runs a top-level option prompt that hands off to ScriptTime or ScriptPasses and returns to
 * itself when they finish.
 */
using System;
using Rhino.Commands;

namespace Flamingo.Geometry
{
  /// <summary>
  /// Event arguments, despite the name, telling handlers which constraints object changed and which
  /// of its values.
  /// </summary>
  public class RenderConstraintEventHandler : EventArgs
  {
    public RenderConstraintEventHandler(RenderConstraints constraints, RenderConstraintPropertyChanged changed) { Constraints = constraints; PropertyChanged = changed; }
    public RenderConstraintPropertyChanged PropertyChanged { get; private set; }
    public RenderConstraints Constraints { get; private set; }
  }

  public sealed class SaveRenderConstraints : IDisposable
  {
    readonly RenderConstraints m_constraints;
    readonly RenderConstraint m_constraint;
    readonly int m_passes;
    readonly uint m_time;

    /// <summary>
    /// Captures values through the getters, so a key absent from the dictionary is captured as its
    /// type default.
    /// </summary>
    public SaveRenderConstraints(RenderConstraints constraints)
    {
      m_constraints = constraints;
      m_constraint = constraints.Constraint;
      m_passes = constraints.Passes;
      m_time = constraints.Time;
    }

    /// <summary>
    /// Restores in the order Passes, Time, Constraint; each setter raises ConstraintChanged only
    /// when the value differs, and values that were defaults at capture are now written into the
    /// dictionary.
    /// </summary>
    public void Dispose()
    {
      m_constraints.Passes = m_passes;
      m_constraints.Time = m_time;
      m_constraints.Constraint = m_constraint;
    }
  }

  public class RenderConstraints
  {
    internal RenderConstraints(FlamingoDoc doc, RenderConstraintsType type) { FlamingoDoc = doc; Type = type; }
    public RenderConstraintsType Type { get; private set; }

    public static event EventHandler<RenderConstraintEventHandler> ConstraintChanged;

    /// <summary>
    /// Each constraints type gets its own three keys; for type Window the pass count is stored
    /// under "RenderConstraints.WindowPasses".
    /// </summary>
    string ConstraintKey { get { return "RenderConstraints." + Type + "Constriant"; } }
    string PassesKey { get { return "RenderConstraints." + Type + "Passes"; } }
    string TimeKey { get { return "RenderConstraints." + Type + "Time"; } }

    public RenderConstraint Constraint
    {
      get {
        RenderConstraint constraint;

        // When the entry cannot be read as the enum, a type default applies: no constraint for
        // Render, pass-limited for the other types.
        if (Dictionary.TryGetEnumValue(ConstraintKey, out constraint))
          return constraint;

        return Type == RenderConstraintsType.Render ? RenderConstraint.None : RenderConstraint.Passes;
      }
      set
      {
        var old = Constraint;
        Dictionary.SetEnumValue(ConstraintKey, value);

        if (old != Constraint)
          if (ConstraintChanged != null)
            ConstraintChanged(this, new RenderConstraintEventHandler(this, RenderConstraintPropertyChanged.Constraint));
      }
    }

    public bool UsePassConstraint
    {
      // Setting or clearing a flag goes through Constraint, so other flag bits are kept and at
      // most one ConstraintChanged is raised.
      get { return (Constraint & RenderConstraint.Passes) != 0; }
      set
      {
        if (value) Constraint |= RenderConstraint.Passes;
        else Constraint &= ~RenderConstraint.Passes;
      }
    }

    public bool UseTimeConstraint
    {
      get { return (Constraint & RenderConstraint.Time) != 0; }
      set
      {
        if (value) Constraint |= RenderConstraint.Time;
        else Constraint &= ~RenderConstraint.Time;
      }
    }

    /// <summary>
    /// Valid only when the pass flag is set and the count is positive; a set flag with zero passes
    /// does not count.
    /// </summary>
    public bool IsValidPassConstraintSet
    {
      get { return UsePassConstraint && Passes > 0; }
    }

    public bool IsValidTimeConstraintSet
    {
      get { return UseTimeConstraint && Time != 0; }
    }

    public int Passes
    {
      // Defaults to 0 passes for Render and 4 for other types; negatives are clamped to 0 on read
      // and on write, so setting -3 stores 0.
      get { return Math.Max(0, Dictionary.GetInteger(PassesKey, Type == RenderConstraintsType.Render ? 0 : 4)); }
      set
      {
        var old = Passes;
        Dictionary.Set(PassesKey, Math.Max(0, value));

        if (old != Passes)
          if(ConstraintChanged != null)
            ConstraintChanged(this, new RenderConstraintEventHandler(this, RenderConstraintPropertyChanged.Passes));
      }
    }

    /// <summary>
    /// Milliseconds, as ScriptTime's conversions show, stored in the dictionary as a signed int; a
    /// negative stored value reads back as 0.
    /// </summary>
    public uint Time
    {
      get
      {
        var time = Dictionary.GetInteger(TimeKey, 0);

        if(time >= 0)
          return (uint)time;

        return 0;
      }
      set
      {
        var old = Time;
        Dictionary.Set(TimeKey, (int)value);

        if (old != Time)
          if (ConstraintChanged != null)
            ConstraintChanged(this, new RenderConstraintEventHandler(this, RenderConstraintPropertyChanged.Time));
      }
    }

    public Rhino.Collections.ArchivableDictionary Dictionary { get { return FlamingoDoc.Dictionary; } }
    public FlamingoDoc FlamingoDoc { get; private set; }

    /// <summary>
    /// Loops on the top-level prompt: a non-success result such as a cancel is returned, choosing
    /// Passes or Time opens the matching sub-prompt and comes back here when it succeeds, and
    /// pressing Enter with no option ends with Success. A sub-prompt that returns anything else
    /// ends the command with that result.
    /// </summary>
    public Result Script(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
    {
      var getopt = new Rhino.Input.Custom.GetOption();
      getopt.AcceptNothing(true);

      switch (Type)
      {
        case RenderConstraintsType.Render:
          getopt.SetCommandPrompt(Rhino.UI.Localization.LocalizeString("Flamingo render constraints", this));
          break;
        case RenderConstraintsType.Window:
          getopt.SetCommandPrompt(Rhino.UI.Localization.LocalizeString("Flamingo render window constraints", this));
          break;
        case RenderConstraintsType.Script:
          getopt.SetCommandPrompt(Rhino.UI.Localization.LocalizeString("Flamingo render script constraints", this));
          break;
        default:
          // Only the three known types have a prompt; any other type throws before options are
          // added.
          throw new Exception("Unknown ConstraintType");
      }

      var add_opt_passes = getopt.AddOption(Rhino.UI.Localization.LocalizeCommandOptionName("Passes"));
      var add_opt_time = getopt.AddOption(Rhino.UI.Localization.LocalizeCommandOptionName("Time"));

      for (; ; )
      {
        getopt.Get();

        if (getopt.CommandResult() != Result.Success)
          return getopt.CommandResult();

        if (getopt.Result() == Rhino.Input.GetResult.Option)
        {
          var option = getopt.Option();

          if (option == null)
            continue;

          var res = Result.Success;

          if (option.Index == add_opt_time)
            res = ScriptTime();
          else if (option.Index == add_opt_passes)
            res = ScriptPasses();

          if (res == Result.Success)
            continue;

          return res;
        }

        if (getopt.Result() == Rhino.Input.GetResult.Nothing)
          break;
      }

      return Result.Success;
    }

    Result ScriptTime()
    {
      using(var getopt = new Rhino.Input.Custom.GetOption())
      {
        getopt.AcceptNothing(true);
        getopt.SetCommandPrompt(Rhino.UI.Localization.LocalizeString("Constrain by render time", this));

        var opt_enabled = new Rhino.Input.Custom.OptionToggle(UseTimeConstraint, Rhino.UI.Localization.LocalizeCommandOptionValue("No"), Rhino.UI.Localization.LocalizeCommandOptionValue("Yes"));
        var add_opt_enabled = getopt.AddOptionToggle(Rhino.UI.Localization.LocalizeCommandOptionName("Enabled"), ref opt_enabled);

        int days, hours, minutes, seconds;
        // Days are folded into hours because the prompt has no days option. Example: 90,061,000 ms
        // is 1 day, 1 h, 1 min, 1 s, shown as 25 h, 1 min, 1 s.
        Convert.MillisecondsToTime(Time, out days, out hours, out minutes, out seconds);
        hours += days * 24;

        // The true and 0 arguments give each integer option a lower bound of 0.
        var opt_hours = new Rhino.Input.Custom.OptionInteger(hours, true, 0);
        var add_opt_hours = getopt.AddOptionInteger(Rhino.UI.Localization.LocalizeCommandOptionName("Hours"), ref opt_hours);
        var opt_minutes = new Rhino.Input.Custom.OptionInteger(minutes, true, 0);
        var add_opt_minutes = getopt.AddOptionInteger(Rhino.UI.Localization.LocalizeCommandOptionName("Minutes"), ref opt_minutes);
        var opt_seconds = new Rhino.Input.Custom.OptionInteger(seconds, true, 0);
        var add_opt_seconds = getopt.AddOptionInteger(Rhino.UI.Localization.LocalizeCommandOptionName("Seconds"), ref opt_seconds);

        for (; ; )
        {
          getopt.Get();

          if (getopt.CommandResult() != Result.Success)
            return getopt.CommandResult();

          if (getopt.Result() == Rhino.Input.GetResult.Nothing)
            return Result.Success;

          if (getopt.Result() == Rhino.Input.GetResult.Option)
          {
            var option = getopt.Option();

            if (option == null)
              continue;

            // Each pick is saved at once and can raise ConstraintChanged before the prompt closes.
            // Changing any one of hours, minutes or seconds recomputes Time from all three current
            // values: 25 h, 1 min, 1 s gives (90000 + 60 + 1) * 1000 = 90,061,000 ms.
            if (option.Index == add_opt_enabled)
              UseTimeConstraint = opt_enabled.CurrentValue;
            else if (option.Index == add_opt_hours || option.Index == add_opt_minutes || option.Index == add_opt_seconds)
              Time = (uint)(((opt_hours.CurrentValue * 3600) + (opt_minutes.CurrentValue * 60) + (opt_seconds.CurrentValue)) * 1000);
          }
        }
      }
    }

    Result ScriptPasses()
    {
      using (var getopt = new Rhino.Input.Custom.GetOption())
      {
        getopt.AcceptNothing(true);
        getopt.SetCommandPrompt(Rhino.UI.Localization.LocalizeString("Constrain by render pass count"));

        var opt_enabled = new Rhino.Input.Custom.OptionToggle(UsePassConstraint, Rhino.UI.Localization.LocalizeCommandOptionValue("No"), Rhino.UI.Localization.LocalizeCommandOptionValue("Yes"));
        var add_opt_enabled = getopt.AddOptionToggle(Rhino.UI.Localization.LocalizeCommandOptionName("Enabled"), ref opt_enabled);

        // Starts from the current count, with a lower bound of 0.
        var opt_passes = new Rhino.Input.Custom.OptionInteger(Passes, true, 0);
        var add_opt_passes = getopt.AddOptionInteger(Rhino.UI.Localization.LocalizeCommandOptionName("Passes"), ref opt_passes);

        for (; ; )
        {
          getopt.Get();

          if (getopt.CommandResult() != Result.Success)
            return getopt.CommandResult();

          if (getopt.Result() == Rhino.Input.GetResult.Nothing)
            return Result.Success;

          if (getopt.Result() == Rhino.Input.GetResult.Option)
          {
            var option = getopt.Option();

            if (option == null)
              continue;

            // Changes apply as each option is picked; Enter only leaves the prompt, returning
            // Success.
            if (option.Index == add_opt_enabled)
              UsePassConstraint = opt_enabled.CurrentValue;
            else if (option.Index == add_opt_passes)
              Passes = opt_passes.CurrentValue;
          }
        }
      }
    }
  }
}
