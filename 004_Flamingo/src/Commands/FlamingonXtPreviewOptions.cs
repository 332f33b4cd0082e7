/*
 * Hidden command that lets the user switch four preview-generation settings on and off from the
 * command line. Each toggle starts at its current Settings value. The loop prompts again after
 * every option click and saves that toggle to Settings at once. Enter ends the command with
 * success, and a cancel returns the prompt's result.
 */
using System;
using Rhino;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI;

namespace Flamingo.Commands
{
  [CommandStyle(Style.Hidden)]
  [System.Runtime.InteropServices.Guid("eb53affb-d98f-44f1-95a8-7442196a650d")]
  public class FlamingonXtPreviewOptions : FlamingoCommand
  {
    /// <summary>
    /// Neither Flamingo being current nor a license is required; both flags reach PreRunCommand
    /// before the body runs.
    /// </summary>
    public FlamingonXtPreviewOptions()
      : base(false, false)
    {
    }

    public override string EnglishName
    {
      get { return "FlamingonTestPreviewOptions"; }
    }

    protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
    {
      GetOption go = new GetOption();
      go.SetCommandPrompt("Flamingo nXt preview generation options");
      // Lets a bare Enter produce GetResult.Nothing, the normal way out of the loop.
      go.AcceptNothing(true);

      OptionToggle sleepToggle = new OptionToggle(Settings.PreviewTaskSleep, "Disabled", "Enabled");
      // The returned index is matched against OptionIndex() later to find which toggle was
      // clicked.
      int taskSleepIndex = go.AddOptionToggle(new LocalizeStringPair("Sleep", "Sleep"), ref sleepToggle);


      OptionToggle asyncToggle = new OptionToggle(Settings.PreviewAsync, "Disabled", "Enabled");
      int taskAsyncIndex = go.AddOptionToggle(new LocalizeStringPair("Async", "Async"), ref asyncToggle);

      OptionToggle quickWithLogoToggle = new OptionToggle(Settings.PreviewQuickWithLogo, "Disabled", "Enabled");
      int quickWithLogoIndex = go.AddOptionToggle(new LocalizeStringPair("QuickWithLogo", "QuickWithLogo"), ref quickWithLogoToggle);

      OptionToggle environmentTextureToggle = new OptionToggle(Settings.PreviewEnvironmentTexture, "Disabled", "Enabled");
      int environmentTextureIndex = go.AddOptionToggle(new LocalizeStringPair("EnvirnmentTexture", "EnvirnmentTexture"), ref environmentTextureToggle);

      Result rc = Result.Success;
      while (rc == Result.Success)
      {
        go.Get();
        rc = go.CommandResult();
        // On cancel the loop stops, but values already saved to Settings stay changed.
        if (rc != Result.Success)
        {
          return (rc);
        }

        switch (go.Result())
        {
        case GetResult.Nothing:
          return Result.Success;

        case GetResult.Option:
          if (go.OptionIndex() == taskSleepIndex)
          {
            Settings.PreviewTaskSleep = sleepToggle.CurrentValue;
          }
          else if (go.OptionIndex() == taskAsyncIndex)
          {
            Settings.PreviewAsync = asyncToggle.CurrentValue;
          }
          else if (go.OptionIndex() == quickWithLogoIndex)
          {
            Settings.PreviewQuickWithLogo = quickWithLogoToggle.CurrentValue;
          }
          else if (go.OptionIndex() == environmentTextureIndex)
          {
            Settings.PreviewEnvironmentTexture = environmentTextureToggle.CurrentValue;
          }
          // Any other result drops out of the switch and prompts again.
          break;
        }
      } 

      return (rc);
    }
  }
}
