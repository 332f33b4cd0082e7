/*
 * Builds the "Flamingo nXt" plug-in menu for Rhino and routes each click to a command. The
 * constructor adds items, separators and submenus in display order. Each item gets a label from
 * Localization.LocalizeString and a private handler. Almost every handler passes a fixed macro
 * string to RunMenuScript, which hands it to the running Rhino application to execute. Two items
 * differ: the image editor item calls Util.RunNXtImageEditor directly, and the light-widget item
 * carries a second handler that sets its check mark from the app settings.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using MIROZO;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using MIROZO.WinForms;
using MIROZO.UI;

namespace FlamingoNXtNet
{
	/// <summary>
	/// MRhinoPlugInMenu item for nXt Menu
	/// </summary>
	class CFlamingoNXtMenu : MRhinoPlugInMenu
	{	
		/// <summary>
		/// Entries appear in the order they are appended, so moving an AppendString or
		/// AppendSeparator call moves that entry in the menu; the base constructor receives the
		/// top-level menu title.
		/// </summary>
		public CFlamingoNXtMenu()
			: base("Flamingo nXt")
		{
			// Each label goes through LocalizeString with its English text and a numeric id; an &
			// before a letter marks that letter as the keyboard access key in the Windows menu.
			AppendString(UI.Localization.LocalizeString("&Render", 563), new System.EventHandler(HandleRender));
			AppendString(UI.Localization.LocalizeString("Render &Window", 564), new System.EventHandler(HandleRenderWindow));

			// Batch and farm entries run plug-in commands, unlike the two entries above, which
			// call Rhino's own render commands.
			AppendString(UI.Localization.LocalizeString("Render &Batch", 960), new System.EventHandler(HandleRenderBatch));
			AppendString(UI.Localization.LocalizeString("Render &Farm", 863), new System.EventHandler(HandleRenderFarm));

			// If AppendSubMenu returns null, the null check skips only the Constraints items, and
			// the rest of the top-level menu is still built.
			IRhinoPlugInMenu constraintsMenu = AppendSubMenu(UI.Localization.LocalizeString("Constraints", 446));
			if (constraintsMenu != null)
			{
				constraintsMenu.AppendString(UI.Localization.LocalizeString("Render Constraints", 571), new System.EventHandler(HandleRenderConstraints));
				constraintsMenu.AppendString(UI.Localization.LocalizeString("Render Window Constraints", 575), new System.EventHandler(HandleRenderWindowConstraints));
				constraintsMenu.AppendString(UI.Localization.LocalizeString("Render Script Constraints...", 670), new System.EventHandler(HandleScriptConstraints));
			}

			AppendSeparator();

			AppendString(UI.Localization.LocalizeString("Render &Preview", 565), new System.EventHandler(HandleRenderPreview));
			AppendString(UI.Localization.LocalizeString("Render Preview Win&dow", 566), new System.EventHandler(HandleRenderPreviewWindow));

			AppendSeparator();

			AppendString(UI.Localization.LocalizeString("Control Panel", 277), new System.EventHandler(HandleControlPanel));

			AppendSeparator();

			// Separators inside the Plants submenu split it into four groups: insert and edit, the
			// Flamingo 2 plant, linked-plant update, and the plant editor.
			IRhinoPlugInMenu plantsMenu = AppendSubMenu(UI.Localization.LocalizeString("Plants", 568));
			if (plantsMenu != null)
			{
				plantsMenu.AppendString(UI.Localization.LocalizeString("&Insert Plant...", 569), new System.EventHandler(HandleInsertPlant));
				plantsMenu.AppendString(UI.Localization.LocalizeString("&Edit Plant...", 570), new System.EventHandler(HandleEditPlant));
				plantsMenu.AppendSeparator();
				plantsMenu.AppendString(UI.Localization.LocalizeString("Insert Flamingo &2 Plant...", 1101), new System.EventHandler(HandleLegacyPlant));
				plantsMenu.AppendSeparator();
				plantsMenu.AppendString(UI.Localization.LocalizeString("&Update Linked Plants", 671), new System.EventHandler(HandleUpdateLinkedPlants));
				plantsMenu.AppendSeparator();
				plantsMenu.AppendString(UI.Localization.LocalizeString("&Plant Editor...", 572), new System.EventHandler(HandleInsertPlantEditor));
			}

			IRhinoPlugInMenu lightsMenu = AppendSubMenu(UI.Localization.LocalizeString("Lights", 573));
			if (lightsMenu != null)
			{
				lightsMenu.AppendString(UI.Localization.LocalizeString("&Tag objects as lights", 574), new System.EventHandler(HandleTagObjectsAsLights));
				// This overload takes a second handler, DrawLightGeomPopUpHandler, which sets the
				// item's check mark. The first handler runs the toggle macro when the item is
				// clicked.
				lightsMenu.AppendString(UI.Localization.LocalizeString("Show light widgets on tagged objects", 672), new System.EventHandler(HandleDrawLightGeom), new System.EventHandler(DrawLightGeomPopUpHandler));
			}

			IRhinoPlugInMenu utilitiesMenu = AppendSubMenu(UI.Localization.LocalizeString("Utilities", 983));
			if (utilitiesMenu != null)
			{
				utilitiesMenu.AppendString(UI.Localization.LocalizeString("Flamingo nXt Image Editor...", 1065), new System.EventHandler(HandleImageEditor));

				utilitiesMenu.AppendString(UI.Localization.LocalizeString("Farm Monitor...", 1112), new System.EventHandler(HandleFramMonitor));

				// Materials is nested inside Utilities, so its three items exist only when the
				// Utilities submenu was created.
				IRhinoPlugInMenu materialsMenu = utilitiesMenu.AppendSubMenu(UI.Localization.LocalizeString("Materials", 1113));
				materialsMenu.AppendString(UI.Localization.LocalizeString("Convert Legacy Materials...", 1114), new System.EventHandler(HandlConverLegacyMaterials));
				materialsMenu.AppendString(UI.Localization.LocalizeString("Export All Materials...", 1115), new System.EventHandler(HandleExportAllMaterials));
				materialsMenu.AppendString(UI.Localization.LocalizeString("Create Material File Preview Images...", 1116), new System.EventHandler(HandleCreateMaterialPreviews));

				utilitiesMenu.AppendString(UI.Localization.LocalizeString("Clear bitmap cache", 984), new System.EventHandler(HandleClearBitmapCache));
			}

			AppendSeparator();

			// Web site, update check, tutorials and help all go through plug-in commands rather
			// than opening anything from this class.
			AppendString(UI.Localization.LocalizeString("Flamingo nXt Web Site", 576), new System.EventHandler(HandleWebPage));
			AppendString(UI.Localization.LocalizeString("Check for &Updates", 577), new System.EventHandler(HandleCheckForUpdates));

			AppendSeparator();
			AppendString(UI.Localization.LocalizeString("Online Tutorials", 1117), new System.EventHandler(HandleToutorials));
			AppendString(UI.Localization.LocalizeString("&Help Topics", 578), new System.EventHandler(HandleHelp));

			AppendSeparator();

			AppendString(UI.Localization.LocalizeString("About", 579), new System.EventHandler(HandleAbout));

			AppendSeparator();

			AppendString(UI.Localization.LocalizeString("Document Properties...", 447), new System.EventHandler(HandleProperties));
			AppendString(UI.Localization.LocalizeString("Options...", 827), new System.EventHandler(HandleOptions));
		}

		#region main handlers

		/// <summary>
		/// Every macro-based handler reaches Rhino through this method. It passes the script string
		/// unchanged to the Rhino application, which parses and runs it as a menu macro.
		/// </summary>
		private void RunMenuScript(string script)
		{
			RhUtil.RhinoApp().RunMenuScript(script);
		}

		private void HandleClearBitmapCache(object sender, System.EventArgs e)
		{
			// In these macros, ! cancels any command still running before the new one starts. The
			// _ prefix makes Rhino use the English command name whatever the interface language
			// is.
			RunMenuScript("! _FlamingoNXtClearBitmapCache");
		}

		private void HandleImageEditor(object sender, System.EventArgs e)
		{
			// Unlike its neighbours, this handler calls Util.RunNXtImageEditor directly instead of
			// going through a Rhino macro, passing false and an empty string as given.
			Util.RunNXtImageEditor(false, "");
		}

		private void HandleFramMonitor(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtFarmMonitor");
		}
		private void HandlConverLegacyMaterials(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtConvertLegacyMaterialLibrary");
		}
		private void HandleExportAllMaterials(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtExportAllMaterials");
		}
		private void HandleCreateMaterialPreviews(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtCreateThumbNails");
		}

		private void HandleRender(object sender, System.EventArgs e)
		{
			// _Render and _RenderWindow are Rhino's built-in render commands, so they run with the
			// renderer Rhino currently has set.
			RunMenuScript("! _Render");
		}

		private void HandleRenderWindow(object sender, System.EventArgs e)
		{
			RunMenuScript("! _RenderWindow");
		}

		private void HandleRenderBatch(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtBatchRender");
		}

		private void HandleRenderFarm(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtRenderFarm");
		}

		private void HandleRenderConstraints(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtRenderConstraints");
		}

		private void HandleRenderWindowConstraints(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtRenderWindowConstraints");
		}
	
		private void HandleScriptConstraints(object sender, System.EventArgs e)
		{
			// The Render Script Constraints item is wired to _FlamingoNXtAutomateRender, not to a
			// command named after constraints.
			RunMenuScript("! _FlamingoNXtAutomateRender");
		}

		private void HandleRenderPreview(object sender, System.EventArgs e)
		{
			RunMenuScript("! _RenderPreview");
		}

		private void HandleRenderPreviewWindow(object sender, System.EventArgs e)
		{
			RunMenuScript("! _RenderPreviewWindow");
		}

		private void HandleControlPanel(object sender, System.EventArgs e)
		{
			// Passes the _Show option to the control panel command, so the macro carries both the
			// command and its option.
			RunMenuScript("! _FlamingoNXtControlPanel _Show");
		}

		private void HandleInsertPlant(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtPlant");
		}

		private void HandleEditPlant(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtEditPlant");
		}

		private void HandleLegacyPlant(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNxtOldStylePlant");
		}

		private void HandleUpdateLinkedPlants(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtUpdateLinkedPlants");
		}

		private void HandleInsertPlantEditor(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtPlantEditor");
		}

		private void HandleWebPage(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtWebPage");
		}

		private void HandleCheckForUpdates(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtCheckForUpdates");
		}

		private void HandleToutorials(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtTutorials");
		}

		private void HandleHelp(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtHelp");
		}

		private void HandleAbout(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtAbout");
		}
		
		private void HandleDrawLightGeom(object sender, System.EventArgs e)
		{
			// Passes the _Toggle option on each click; the check mark the user sees is set
			// separately by DrawLightGeomPopUpHandler.
			RunMenuScript("! _FlamingoNXtDrawLightsForObjectsTaggedAsLights _Toggle");
		}

		private void DrawLightGeomPopUpHandler(object sender, System.EventArgs e)
		{
			// Only an MRhinoMenuItem sender gets its check mark set; a null sender or one of
			// another type leaves everything unchanged. The mark mirrors
			// AppSettings.DrawLightsOnTaggedLightObject at the moment this runs.
			var menuItem = sender as MRhinoMenuItem;
			if (menuItem != null)
				menuItem.Checked = CFlamingoNXtNetApp.App.AppSettings.DrawLightsOnTaggedLightObject;
		}
		
		private void HandleShowLightMeshes(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtLightMeshes");
		}

		private void HandleTagObjectsAsLights(object sender, System.EventArgs e)
		{
			RunMenuScript("! _FlamingoNXtTagObjectsAsLights");
		}

		private void HandleProperties(object sender, System.EventArgs e)
		{
			// _NoEcho keeps the macro text from being echoed to the command line.
			// _DocumentPropertiesPage receives _Render as its page argument.
			RunMenuScript("_NoEcho ! _DocumentPropertiesPage _Render");
		}

		private void HandleOptions(object sender, System.EventArgs e)
		{
			// The same pattern as the document properties item, naming the _FlamingoNXt page of
			// the Options dialog.
			RunMenuScript("_NoEcho ! _OptionsPage _FlamingoNXt");
		}
		
		#endregion
	}
}
