using System.Runtime.InteropServices;
using Flamingo.ViewModels.Farm;
using Rhino;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI;
using DateTime = System.DateTime;

namespace Flamingo.Commands
{
	/// <summary>
	/// Displays an analysis window controlling the contents of render constraints saved in the document.
	/// </summary>
	[Guid("98a07b65-2e9b-4527-b1bf-7e8ecd9010e3")]
	public class RenderConstraintsCommand : FlamingoCommand
	{
		public RenderConstraintsCommand() : base(true, true)
		{
			Instance = this;
		}

		///<summary>The only instance of this command.</summary>
		public static RenderConstraintsCommand Instance { get; private set; }

		///<returns>The command name as it appears on the Rhino command line.</returns>
		public override string EnglishName => LOC.COMMANDNAME("FlamingoRenderConstraints");

		protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
		{
			var flamingoDoc = FlamingoDoc.FromRhinoDoc(doc);
			// A document with no add-in state fails the command without a message.
			if (null == flamingoDoc)
			{
				return Result.Failure;
			}
			return flamingoDoc.RenderConstraints.Script(doc, mode);
		}
	}

	/// <summary>
	/// Displays a window to submit render settings to a render farm.
	/// </summary>
	[Guid("5f33f6b5-4044-4bfc-9ed6-12252c79f69e")]
	public class RenderFarmCommand : FlamingoCommand
	{
		public RenderFarmCommand() : base(true, true)
		{
			Instance = this;
		}

		///<summary>The only instance of this command.</summary>
		public static RenderFarmCommand Instance { get; private set; }

		///<returns>The command name as it appears on the Rhino command line.</returns>
		public override string EnglishName => LOC.COMMANDNAME("FlamingoRenderFarm");

		protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
		{
			var viewmodel = new FarmWindow();

			// Either path only fills in the view model; the job is sent by the view model's own
			// command only when filling in succeeded.
			var rc = mode == RunMode.Interactive ? RunInteractive(viewmodel, doc) : RunScripted(viewmodel, doc);
			if (rc != Result.Success)
			{
				return rc;
			}

			rc = viewmodel.RunCommand(doc,  mode);
			return rc;
		}

		/// <summary>
		/// The dialog sets the command result on the view model, so closing it without submitting
		/// stops the job.
		/// </summary>
		private static Result RunInteractive(FarmWindow viewmodel, RhinoDoc doc)
		{
			viewmodel.ShowDialog("FarmWindow");
			return viewmodel.CommandResult;
		}

		/// <summary>
		/// Asks on the command line for job name, pass count and start mode in that order, and a
		/// cancel at any prompt ends the command with nothing stored on the view model.
		/// </summary>
		private static Result RunScripted(FarmWindow viewmodel, RhinoDoc doc)
		{
			var jobname = string.Empty;
			// Blank or whitespace-only names are refused and asked for again until a real name is
			// given or the prompt is cancelled.
			while (string.IsNullOrWhiteSpace(jobname))
			{
				var rc = RhinoGet.GetString(Localization.LocalizeString("Job name", 202), false, ref jobname);
				if (rc != Result.Success)
					return rc;
				if (string.IsNullOrWhiteSpace(jobname))
				{
					RhinoApp.WriteLine(Localization.LocalizeString("Job name can't be blank", 203));
				}
			}

			var renderPasses = viewmodel.Passes;
			// Passes start from the view model's value and are limited to at least one.
			var rc3 = RhinoGet.GetInteger(Localization.LocalizeString("Render passes", 204), true, ref renderPasses, 1, int.MaxValue);
			if (rc3 != Result.Success)
				return rc3;

			var now = true;
			rc3 = RhinoGet.GetBool(Localization.LocalizeString("Start now", 205), true, Localization.LocalizeString("No", 206), Localization.LocalizeString("Yes", 207), ref now);
			if (rc3 != Result.Success)
				return rc3;

			var manual = true;
			var startmode = Flamingo.Render.Farm.StartModeFlag.Now;
			if (now == false)
			{
				rc3 = RhinoGet.GetBool(Localization.LocalizeString("Start manually", 208), true, Localization.LocalizeString("No", 209), Localization.LocalizeString("Yes", 210), ref manual);
				if (rc3 != Result.Success)
					return rc3;

				// Start later asks for a date; manual start and start now leave the view model's
				// start date as it was.
				startmode = manual ? Flamingo.Render.Farm.StartModeFlag.Manually : Flamingo.Render.Farm.StartModeFlag.Timer;
				if (manual == false)
				{
					using (var startWhen = new GetStartDateTime())
					{
						for (;;)
						{
							var getRc = startWhen.Get();
							if (getRc == GetResult.Option)
								continue;
							if (getRc != GetResult.Nothing)
								return startWhen.CommandResult();
							if (startWhen.Day.CurrentValue <= DateTime.DaysInMonth(startWhen.Year.CurrentValue, startWhen.Month.CurrentValue))
								break;
						}
						// A day beyond the length of the chosen month asks for the date again;
						// seconds are always zero.
						viewmodel.StartDate = new DateTime(startWhen.Year.CurrentValue, startWhen.Month.CurrentValue, startWhen.Day.CurrentValue, startWhen.Hour.CurrentValue, startWhen.Minute.CurrentValue, 0);
						viewmodel.StartTime = viewmodel.StartDate;
					}
				}
			}



			viewmodel.Name = jobname;
			viewmodel.Passes = renderPasses;
			viewmodel.StartMode = startmode;

			return Result.Success;
		}

		#region Private support classes
		/// <summary>
		/// Date and time options open on the current local time, and a year earlier than the
		/// current one is refused.
		/// </summary>
		private class GetStartDateTime : GetOption
		{
			public readonly OptionInteger Month;
			public readonly OptionInteger Day;
			public readonly OptionInteger Year;
			public readonly OptionInteger Hour;
			public readonly OptionInteger Minute;

			public GetStartDateTime()
			{
				var now = DateTime.Now;

				Month = new OptionInteger(now.Month, 1, 12);
				Day = new OptionInteger(now.Day, 1, 31);
				Year = new OptionInteger(now.Year, now.Year, 3000);
				Hour = new OptionInteger(now.Hour, 00, 23);
				Minute = new OptionInteger(now.Minute, 00, 59);

				AcceptNothing(true);
				SetCommandPrompt(Localization.LocalizeString("Specify date and time", 211));

				AddOptionInteger(Localization.LocalizeCommandOptionName("Month1to12", 212), ref Month);
				AddOptionInteger(Localization.LocalizeCommandOptionName("Day0to31", 213), ref Day);
				AddOptionInteger(Localization.LocalizeCommandOptionName("Year", 214), ref Year);
				AddOptionInteger(Localization.LocalizeCommandOptionName("Hour0to23", 215), ref Hour);
				AddOptionInteger(Localization.LocalizeCommandOptionName("Minute0to59", 216), ref Minute);
			}
		} 
		#endregion
	}

	[Guid("01b38411-9238-4714-a374-afe3e0bbcfce")]
	public class DownloadFarmClientCommand : FlamingoCommand
	{
		public DownloadFarmClientCommand() : base(true, true)
		{
			Instance = this;
		}

		///<summary>The only instance of this command.</summary>
		public static DownloadFarmClientCommand Instance { get; private set; }

		///<returns>The command name as it appears on the Rhino command line.</returns>
		public override string EnglishName => LOC.COMMANDNAME("FlamingoDownloadFarmClient");

		protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
		{
			// Opens a help page by a file name relative to the shared web-links prefix and reports
			// success without waiting.
			UI.FlamingoHelp.DisplayUrlUsingWebLinksPrefix("downloadfarmclient.html");
			return Result.Success;
		}
	}

	/// <summary>
	/// Displays an analysis window controlling the contents of render constraints saved in the document.
	/// </summary>
	[Guid("3beeedc3-33cb-461a-8bee-4269f38c7476")]
	public class RenderScriptConstraintsCommand : FlamingoCommand
	{
		public RenderScriptConstraintsCommand() : base(true, true)
		{
			Instance = this;
		}

		///<summary>The only instance of this command.</summary>
		public static RenderScriptConstraintsCommand Instance { get; private set; }

		///<returns>The command name as it appears on the Rhino command line.</returns>
		public override string EnglishName => LOC.COMMANDNAME("FlamingoRenderScriptConstraints");

		protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
		{
			var flamingoDoc = FlamingoDoc.FromRhinoDoc(doc);
			// A document with no add-in state fails the command without a message.
			if (null == flamingoDoc)
			{
				return Result.Failure;
			}
			return flamingoDoc.RenderScriptConstraints.Script(doc, mode);
		}
	}


	/// <summary>
	/// Displays an analysis window controlling the contents of render constraints saved in the document.
	/// </summary>
	[Guid("be883b07-79fc-4b0b-be61-ad811492f3a2")]
	public class RenderWindowConstraintsCommand : FlamingoCommand
	{
		public RenderWindowConstraintsCommand() : base(true, true)
		{
			Instance = this;
		}

		///<summary>The only instance of this command.</summary>
		public static RenderWindowConstraintsCommand Instance { get; private set; }

		///<returns>The command name as it appears on the Rhino command line.</returns>
		public override string EnglishName => LOC.COMMANDNAME("FlamingoRenderWindowConstraints");

		protected override Result FlamingoRunCommand(RhinoDoc doc, RunMode mode)
		{
			// A document with no add-in state fails the command without a message.
			var flamingoDoc = FlamingoDoc.FromRhinoDoc(doc);
			if (null == flamingoDoc)
			{
				return Result.Failure;
			}
			return flamingoDoc.RenderWindowConstraints.Script(doc, mode);
		}
	}
}
