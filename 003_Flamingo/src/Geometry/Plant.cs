using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Flamingo.UI;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input.Custom;
using Rhino.Runtime;
using Rhino.UI;
using static Flamingo.Settings;

namespace Flamingo.Geometry
{
	/// <summary>
	/// Represents a single legacy plant, groundcover or shrub
	/// </summary>
	public sealed class Plant : FlamingoObject
	{
	    /// <summary>
		/// Creates a new arc plant. Lib and name properties must be set to valid strings.
		/// </summary>
		/// <param name="flamingoDoc"></param>
		public Plant(FlamingoDoc flamingoDoc)
			: base(true, IntPtr.Zero, IntPtr.Zero, flamingoDoc.NonConstPointer)
		{
		}
	    /// <summary>
	    /// Creates a copy of a plant instance
	    /// </summary>
	    /// <param name="copyFrom">Plant instance to copy</param>
	    public Plant(Plant copyFrom)
			: base(true, copyFrom.ConstPointer, IntPtr.Zero, IntPtr.Zero)
		{
		}

	    /// <summary>
	    /// Creates an empty arc plant object.
	    /// </summary>
	    public Plant()
			: base(true, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero)
		{
		}

		/// <summary>
		/// The finalizer releases the native plant through Dispose.
		/// </summary>
		~Plant()
		{
			Dispose();
		}

		internal override IntPtr NativeNew(IntPtr source)
		{
			return UnsafeNativeMethods.CArPlant_New(source);
		}

		internal override IntPtr NativeNewWithDoc(IntPtr pointerToDoc)
		{
			return UnsafeNativeMethods.CArPlant_NewWithDoc(pointerToDoc);
		}

		internal override void NativeDelete(IntPtr pointer)
		{
			UnsafeNativeMethods.CArPlant_Delete(pointer);
		}

		internal override void NativeToXmlString(IntPtr constPointer, [MarshalAs(UnmanagedType.U1)]bool includeHeader, IntPtr outputString)
		{
			UnsafeNativeMethods.CArPlant_ToXmlString(constPointer, includeHeader, outputString);
		}

		internal override bool NativeFromXmlString(IntPtr pointer, [MarshalAs(UnmanagedType.LPWStr)]string _string)
		{
			return UnsafeNativeMethods.CArPlant_FromXmlString(pointer, _string);
		}

		internal override IntPtr NativeToXmlWriter(IntPtr doc, [MarshalAs(UnmanagedType.U1)]bool compress)
		{
			return UnsafeNativeMethods.CArPlant_ToXmlWriter(doc, compress);
		}

		internal override bool NativeFromBytes(IntPtr p, [In, Out] byte[] bytes, int lenght)
		{
			return UnsafeNativeMethods.CArPlant_FromBytes(p, bytes, lenght);
		}

	    /// <summary>
	    /// Writes the contents of the Plant to a legacy fileName.
	    /// </summary>
	    /// <param name="fileName">the legacy file name to write to</param>
	    /// <param name="compressed">should the file be compressed</param>
	    /// <returns>true on success or false if the file cannot be written</returns>
	    public override bool WriteToFile(string fileName, bool compressed)
		{
			return UnsafeNativeMethods.CArPlantDef_ToFile(PlantDefinition.ConstPointer, fileName, compressed);
		}

		/// <summary>
		/// Runs the standalone Legacy Plant Editor application
		/// </summary>
		/// <param name="mode">
		/// should be Rhino.Commands.RunMode.Interactive or Rhino.Commands.RunMode.Scripted
		/// </param>
		/// <param name="printErrors"> </param>
		/// <param name="plantFile">
		/// initial plant file to load into the plant editor
		/// </param>
		/// <returns>
		/// On success, if a plant file was specified, and the file was changed by
		/// the plant editor, then Success is returned, if the file was not changed,
		/// then SuccessFileNotModified is returned.
		/// </returns>
		public static Runtime.RunEditorSuccess PlantEditor(RunMode mode, bool printErrors, string plantFile)
		{
			// rc stays Error only if no branch below assigns it. A requested file that is missing
			// sets FileNotFound and skips the launch.
			Runtime.RunEditorSuccess rc = Runtime.RunEditorSuccess.Error;
			// On 64-bit the path is "<assembly folder>\x64\nXtPlantEditor64.exe". Otherwise it is
			// "<assembly folder>\x86\nXtPlantEditor.exe".
			string application_name = "nXtPlantEditor";
			string platform = "x86";

			if (Runtime.RunningInWin64)
			{
				platform = "x64";
				application_name += "64";
			}

			// {0} is the assembly folder, {1} the separator (used twice), {2} the platform and {3}
			// the executable name.
			string plant_editor = string.Format("{0}{1}{2}{1}{3}.exe", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Path.DirectorySeparatorChar, platform, application_name);
			if (!File.Exists(plant_editor))
			{
				string msg = string.Format(Localization.LocalizeString("The plant editor \"{0}\" is not installed", 335), plant_editor);
				if (!printErrors)
					RhinoApp.WriteLine(msg);
				if (mode == RunMode.Interactive)
				    PlantEditorErrorMessage(IntPtr.Zero, true, msg);
				// Returned before the main window is disabled, so nothing needs restoring.
				return Runtime.RunEditorSuccess.NotInstalled;
			}
			// The main window is disabled while the editor runs. Its prior state is kept so
			// ResetMainWindow re-enables it only if it was enabled before.
			IWin32Window mainWindow = Flamingo.UI.Windows.MainRhinoWindow();
			bool mainWindowOriginallyEnabled = false;
			IntPtr mainWindowHandle = mainWindow == null ? IntPtr.Zero : mainWindow.Handle;
			if (mainWindowHandle != IntPtr.Zero)
			{
				mainWindowOriginallyEnabled = Runtime.HostUtils.IsWindowEnabled(mainWindowHandle);
				Runtime.HostUtils.EnableWindow(mainWindowHandle, false);
			}
			try
			{
				RhinoApp.WriteLine(string.Format(Localization.LocalizeString("Loading plant editor {0}", 336), plant_editor));
				// Lets Rhino process pending messages so the line above shows before the launch.
				RhinoApp.Wait();

				string arguments = null;
				string normalizedInputInputFilename = null;
				// This value is never compared. The comparison only happens when a file was
				// resolved, and then it is overwritten with that file's last-write time.
				var fileTimestamp = DateTime.Today;
				if (!string.IsNullOrEmpty(plantFile))
				{
					normalizedInputInputFilename = Toolkit.FindFile(plantFile);
					if (!string.IsNullOrEmpty(normalizedInputInputFilename))
					{
						// The path is quoted so spaces keep it as one argument. "/t /O" are passed
						// to the editor unchanged.
						arguments = string.Format("\"{0}\" /t /O", normalizedInputInputFilename);
						fileTimestamp = File.GetLastWriteTime(normalizedInputInputFilename);
					}
					else
					{
						string msg = string.Format(Localization.LocalizeString("Plant file \"{0}\" not found", 337), plantFile);
						if (!printErrors)
							RhinoApp.WriteLine(msg);
						if (mode == RunMode.Interactive)
						    PlantEditorErrorMessage(mainWindowHandle, mainWindowOriginallyEnabled, msg);
						rc = Runtime.RunEditorSuccess.FileNotFound;
					}
				}

				// Launches when no file was requested (both empty) or the file was resolved (both
				// non-empty). A requested but unresolved file leaves arguments null, so this fails
				// and FileNotFound stands.
				if (string.IsNullOrEmpty(plantFile) == string.IsNullOrEmpty(arguments))
				{
					var process_start_info = new ProcessStartInfo(plant_editor, arguments)
					 {
						 ErrorDialog = false,
						 UseShellExecute = false,
					 };

					// A null process or one that has already exited counts as a failure to start.
					Process process = Process.Start(process_start_info);
					// Built here because it is also used when the editor exits without the Exited
					// handler having run.
					string msg = string.Format(Localization.LocalizeString("Error starting external plant editor \"{0}\"", 338), plant_editor);
					if (process == null || process.HasExited)
					{
						if (!printErrors)
							RhinoApp.WriteLine(msg);
						if (mode == RunMode.Interactive)
						     PlantEditorErrorMessage(mainWindowHandle, mainWindowOriginallyEnabled, msg);
						rc = Runtime.RunEditorSuccess.ErrorStarting;
					}
					else
					{
						// Exited is raised only when EnableRaisingEvents is true.
						process.EnableRaisingEvents = true;
						// Reset before subscribing. The flag is static, so every call shares it.
						g_process_exited = false;
						g_main_window_was_enabled = mainWindowOriginallyEnabled;
						process.Exited += ProcessExited;

						// make sure the editor window activates over everything
						Runtime.HostUtils.RestoreAndActivateWindow(process.MainWindowHandle);

						// Polls every 100 ms while letting Rhino process messages. It stops when
						// the handler has run.
						while (!g_process_exited)
						{
							RhinoApp.Wait();
							System.Threading.Thread.Sleep(100);
						}

						// The process has ended but the Exited handler has not run yet. This is
						// reported as ErrorStarting.
						if (!g_process_exited && process.HasExited)
						{
							if (!printErrors)
								RhinoApp.WriteLine(msg);
							if (mode == RunMode.Interactive)
							  PlantEditorErrorMessage(mainWindowHandle, mainWindowOriginallyEnabled, msg);
							return Runtime.RunEditorSuccess.ErrorStarting;
						}

						// With no file to edit, the only success value is SuccessFileNotModified.
						if (string.IsNullOrEmpty(normalizedInputInputFilename))
						{
							rc = Runtime.RunEditorSuccess.SuccessFileNotModified;
						}
						else
						{
							// Success only if the file's last-write time differs from the one read
							// before launch.
							rc = File.GetLastWriteTime(normalizedInputInputFilename) != fileTimestamp ? Runtime.RunEditorSuccess.SuccessFileModified : Runtime.RunEditorSuccess.SuccessFileNotModified;
						}
					}
				}
			}
			catch (Exception exception)
			{
				// The window is restored here, so the message below gets a zero handle and does
				// not reset it a second time.
				ResetMainWindow(mainWindowHandle, mainWindowOriginallyEnabled);
				if (mode == RunMode.Interactive)
					 PlantEditorErrorMessage(IntPtr.Zero, mainWindowOriginallyEnabled, string.Format(Localization.LocalizeString("Exception caught: {0}\n\nStack trace:{1}", 339), exception.Message, exception.StackTrace));
				return Runtime.RunEditorSuccess.ExceptionCaught;
			}
			ResetMainWindow(mainWindowHandle, mainWindowOriginallyEnabled);
			return rc;
		}
		/// <summary>
		/// Restores the main window first, since it may still be disabled, and then shows the
		/// error.
		/// </summary>
		private static void PlantEditorErrorMessage(IntPtr mainWindowHandle, bool wasEnabled, string message)
		{
			ResetMainWindow(mainWindowHandle, wasEnabled);
			Flamingo.UI.MessageBox.Show(message, Localization.LocalizeString("Plant Editor Error", 340), MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		/// <summary>
		/// A zero handle means no window was disabled, so there is nothing to restore. Otherwise
		/// the window is brought to the front even when it stays disabled.
		/// </summary>
		private static void ResetMainWindow(IntPtr handle, bool wasEnabled)
		{
			if (IntPtr.Zero == handle)
				return;
			if (wasEnabled)
				Runtime.HostUtils.EnableWindow(handle, true);
			Runtime.HostUtils.SetForegroundWindow(handle);
			Runtime.HostUtils.BringWindowToTop(handle);
		}

		/// <summary>
		/// Process.Exited runs on a thread-pool thread. It re-enables the main window if it was
		/// enabled before, then sets the flag that the polling loop reads.
		/// </summary>
		static void ProcessExited(object sender, EventArgs e)
		{
			IWin32Window mainWindow = Flamingo.UI.Windows.MainRhinoWindow();
			if (mainWindow != null && g_main_window_was_enabled)
				Runtime.HostUtils.EnableWindow(mainWindow.Handle, true);
			g_process_exited = true;
		}
		private static bool g_process_exited = false;
		private static bool g_main_window_was_enabled = false;

		/// <summary>
		/// Show a file dialog and filter for just the plant file types
		/// </summary>
		/// <param name="wndParent">specify window owner, null is also ok to use the default window parent</param>
		/// <param name="defaultFileName"></param>
		public static string OpenFileDialog(IWin32Window wndParent, string defaultFileName)
		{
			// A null owner falls back to the main Rhino window.
			if (wndParent == null)
			{
				wndParent = Flamingo.UI.Windows.MainRhinoWindow();
			}
			using (var dlg = new OpenFileDialog())
			{
				dlg.Title = Localization.LocalizeString("Flamingo nXt Plant", 29);
				dlg.Filter = Localization.LocalizeString("Plant (*.ArPlant;*.ArGroundCover)|*.ArPlant;*.ArGroundCover", 30);
				dlg.FilterIndex = 1;
				dlg.RestoreDirectory = true;
				dlg.CheckFileExists = true;

				// Replaced below by the folder of the default file when that file is found.
				dlg.InitialDirectory = Directories.Plants;

				// Falls back to the last file chosen through this dialog. The static field holds
				// it for the session.
				if (string.IsNullOrEmpty(defaultFileName))
					defaultFileName = g_default_plant_file_name;
				if (!string.IsNullOrEmpty(defaultFileName))
				{
					var existing = Toolkit.FindFile(defaultFileName);
					if (!string.IsNullOrEmpty(existing))
					{
						dlg.FileName = existing;
						dlg.InitialDirectory = Path.GetDirectoryName(existing);
					}
				}
				if (DialogResult.OK == dlg.ShowDialog(wndParent))
				{
					// Remembers the chosen path for the next call.
					g_default_plant_file_name = dlg.FileName;
					Directories.Plants = dlg.FileName;
					return dlg.FileName;
				}
			}
			// Null when the dialog is cancelled.
			return null;
		}

		/// <summary>
		/// This is functionality that has been exposed from legacy Flamingo.
		/// retrieve the Library and Name settings that are correctly formatted 
		/// for a legacy plant given a library filename and proper name and path.
		/// No data is queried or verified and it is assumed that the fileName
		/// is actually a Library file and not just any file (ie., ArLib or .LibArPlant.
		/// </summary>
		/// <param name="libraryFileName">should be the full path to a valid legacy library file</param>
		/// <param name="libraryFolder">
		/// a subfolder name within the library, or empty if the plant name should
		/// exist at the base folder of the library.
		/// </param>
		/// <param name="name">should be a simple name without any path information</param>
		/// <param name="outLoadLibrary">
		/// If the function returns true, this will be a library without the ".AR" or ".ARLIB"
		/// extension on it and is the string to pass to the Library property of the Plant class.
		/// </param>
		/// <param name="outLoadName">
		/// If the function returns true, this will be the path to pass as the Name property for
		/// the plant to load.
		/// </param>
		/// <returns></returns>
		public static bool ComputeLegacyLibAndName(string libraryFileName, string libraryFolder, string name, out string outLoadLibrary, out string outLoadName)
		{
			outLoadLibrary = string.Empty;
			outLoadName = string.Empty;
			if (string.IsNullOrEmpty(libraryFileName) || string.IsNullOrEmpty(name))
				return false;
			string extension = Path.GetExtension(libraryFileName);
			// Strips only a five-character extension ending in "lib". For example
			// "C:\P\Trees.ArLib" becomes "C:\P\Trees", while other extensions are kept whole.
			if (!string.IsNullOrEmpty(extension) && extension.Length == 5 && extension.EndsWith("lib", StringComparison.InvariantCultureIgnoreCase))
			{
				outLoadLibrary = libraryFileName.Substring(0, libraryFileName.Length - 5); // remove '.ArLib'
			}
			else
			{
				outLoadLibrary = libraryFileName;
			}
			if (string.IsNullOrEmpty(libraryFolder))
			{
				outLoadName = name;
			}
			else
			{
				// Drops one leading backslash. For example, folder "\Oak" and name "Red" give
				// "Oak\Red".
				if (libraryFolder.StartsWith("\\"))
					outLoadName = libraryFolder.Substring(1) + Path.DirectorySeparatorChar + name;
				else
					outLoadName = libraryFolder + Path.DirectorySeparatorChar + name;
			}
			return true;
		}

		/// <summary>
		/// Codes 0..6 map to a season. Any other code becomes EarlySpring.
		/// </summary>
		public static FlamingoPlantSeason SeasonFromInt(int season)
		{
			if (season >= 0 && season <= 6)
				return (FlamingoPlantSeason)season;
			return FlamingoPlantSeason.EarlySpring;
		}

		/// <summary>
		/// Index values passed to CArPlant_GetString and CArPlant_SetString.
		/// </summary>
		const int idxName = 0;
		const int idxLib = 1;

		private string GetString(int index)
		{
			string rc;
			// Native code fills the holder, and its text is copied out before the using block
			// disposes it.
			using (var sh = new FlamingoStringWrapper())
			{
				IntPtr pStringHolder = sh.ConstPointer;
				UnsafeNativeMethods.CArPlant_GetString(ConstPointer, index, pStringHolder);
				rc = sh.ToString();
			}
			return rc;
		}

		/// <summary>
		/// If this plant or groundcover refers to a legacy plant then Name
		/// is its simple name and Library the path and name of the ArLib
		/// for this plant ie, 'c:\Plants\Foliage_Shrubs\Foliage_Shrubs.GroundCover"
		/// with a name of "Shrub_Flowering_Fall_R01B"
		/// </summary>
		public string Name
		{
			get { return GetString(idxName); }
			set { UnsafeNativeMethods.CArPlant_SetString(NonConstPointer, idxName, value); }
		}

		/// <summary>
		/// If this plant or groundcover refers to a legacy plant then Name
		/// is its simple name and Library the path and name of the ArLib
		/// for this plant ie, 'c:\Plants\Foliage_Shrubs\Foliage_Shrubs.ArGroundCover"
		/// with a name of "Shrub_Flowering_Fall_R01B"
		/// </summary>
		public string Library
		{
			get { return GetString(idxLib); }
			set { UnsafeNativeMethods.CArPlant_SetString(NonConstPointer, idxLib, value); }
		}

		///<summary>Returns true if this Plant refers to an ArPlant definition</summary>
		public bool IsLegacyPlant
		{
			// Counts as legacy only when both Name and Library are non-blank.
			get { return !string.IsNullOrWhiteSpace(Name) && !string.IsNullOrWhiteSpace(Library); }
		}

		/// <summary>
		/// Long seed value
		/// </summary>
		public int Seed
		{
			set { UnsafeNativeMethods.CArPlant_SetSeed(NonConstPointer, value); }
		}

		/// <summary>
		/// True for topiary, false natural
		/// </summary>
		public bool Topiary
		{
			get { return 0 < UnsafeNativeMethods.CArPlant_Topiary(NonConstPointer); }
			set { UnsafeNativeMethods.CArPlant_SetTopiary(NonConstPointer, value ? 1 : 0); }
		}

		/// <summary>
		/// Set the plants location if used independently
		/// </summary>
		public Point3f Location
		{
			set { UnsafeNativeMethods.CArPlant_SetLocation(NonConstPointer, value); }
		}

		PlantDefinition m_plant_def;

		/// <summary>
		/// Returns a plant definition object representing the variety of plant for this
		/// geometry
		/// </summary>
		public Flamingo.Geometry.PlantDefinition PlantDefinition
		{
			get
			{
				// Once cached, the definition is returned without asking native code again.
				if (m_plant_def != null)
					return m_plant_def;
				IntPtr ptr = UnsafeNativeMethods.CArPlant_PlantDef(ConstPointer);
				m_plant_def = Flamingo.Geometry.PlantDefinition.AttachTo(ptr);
				return m_plant_def;
			}
		}

		/// <summary>
		/// Season of the legacy plant
		/// </summary>
		public FlamingoPlantSeason LegacySeason
		{
			get { return SeasonFromInt(UnsafeNativeMethods.CArPlant_Season(ConstPointer)); }
			set { UnsafeNativeMethods.CArPlant_SetSeason(NonConstPointer, (int)value); }
		}

		/// <summary>
		/// Percent Pruning (between 0.0-1.0)
		/// </summary>
		public float LegacyPrune
		{
			get { return UnsafeNativeMethods.CArPlant_Prune(NonConstPointer); }
			set { UnsafeNativeMethods.CArPlant_SetPrune(NonConstPointer, value); }
		}

		/// <summary>
		/// Percent Foliage Density (between 0.0-1.0)
		/// </summary>
		public float LegacyFoliageDensity
		{
			set { UnsafeNativeMethods.CArPlant_SetFoliageDensity(NonConstPointer, value); }
		}

		/// <summary>
		/// Percent Branch Density (between 0.0-1.0)
		/// </summary>
		public float LegacyBranchDensity
		{
			set { UnsafeNativeMethods.CArPlant_SetBranchDensity(NonConstPointer, value); }
		}

		/// <summary>
		/// Percent Trunk Diameter (between 0.0-1.0)
		/// </summary>
		public float LegacyTrunkDiameter
		{
			set { UnsafeNativeMethods.CArPlant_SetBranchDensity(NonConstPointer, value); }
		}

		/// <summary>
		/// Set an arc plant object from the specified specification string.
		/// The string can refer to a specific plant as
		/// "LibID Library path name(0.5) TopiaryFlag LocationX LocationY LocationZ AxisZX AxisZY AxisZZ AxisXX AxisXY AxisXZ"
		/// (TopiaryFlag = 0 or 1; Location = in meters; AxisXX... = rotation axis in model units)
		/// or as a groundcover specification
		/// "LibID GroundCover path Season Seed Prune% TrunkDiameter% FoliageDensity% BranchDensity% TopiaryFlag
		/// or as a shrub specification
		/// "LibID Shrub path Bitmap Seed Direction TopiaryFlag"
		/// </summary>
		/// <param name="fileName"></param>
		public bool Initialize(string fileName) { return 0 < UnsafeNativeMethods.CArPlant_Init(NonConstPointer, fileName); }

		/// <summary>
		/// Set an arc plant object from the specified v4 plant xml string.
		/// </summary>
		/// <param name="plantDefinitionXmlString"></param>
		public bool FromPlantDefinitinXmlString(string plantDefinitionXmlString)
		{
			// Null or empty input returns false without a native call.
			if (string.IsNullOrEmpty(plantDefinitionXmlString))
				return false;
			return 0 < UnsafeNativeMethods.CArPlant_InitFormPlantDefXmlString(NonConstPointer, plantDefinitionXmlString);
		}

		/// <summary>
		/// Initialize the vertical and horizontal axis The Z axis must never be zero.
		/// </summary>
		/// <param name="zAxis">Z axis</param>
		/// <param name="xAxis">X axis</param>
		public void SetAxes(Vector3f zAxis, Vector3f xAxis)
		{
			// Vector3f is a struct, so unitizing here leaves the caller's vectors unchanged. A
			// zero vector cannot be unitized, hence the rule in the summary.
			zAxis.Unitize();
			xAxis.Unitize();
			UnsafeNativeMethods.CArPlant_SetAxes(NonConstPointer, zAxis, xAxis);
		}

		/// <summary>
		/// Create a live preview for this plant
		/// </summary>
		/// <param name="useTransform"></param>
		/// <param name="metersToModelTransform"></param>
		/// <param name="generateMesh"></param>
		/// <returns></returns>
		public PlantPreview CreatePreview(bool useTransform, Transform metersToModelTransform, bool generateMesh)
		{
			return PlantPreview.CreateFrom(this, useTransform, metersToModelTransform, generateMesh);
		}

		/// <summary>
		/// Create a live preview for this plant
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="generateMesh"></param>
		/// <returns></returns>
		public PlantPreview CreatePreview(RhinoDoc doc, bool generateMesh)
		{
			return PlantPreview.CreateFrom(this, doc, generateMesh);
		}

		/// <summary>
		/// Create a live preview for this plant
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="generateMesh"></param>
		/// <returns></returns>
		public PlantPreview CreatePreview(FlamingoDoc doc, bool generateMesh)
		{
			return PlantPreview.CreateFrom(this, doc, generateMesh);
		}

		public delegate int PlantGenerateLegacyWireframeDelegate(IntPtr userData, ref Point3f startPoint, ref Point3f endPoint);
		///<summary>Old export functionality; export legacy plant to a wireframe objects</summary>
		///<param name="callbackProc">A callback function that catches emitted lines from the plant exporter</param>
		///<param name="userDataPointer">A pointer to user data that gets passed to the callback</param>
		public bool GenerateLegacyWireframe(PlantGenerateLegacyWireframeDelegate callbackProc, IntPtr userDataPointer)
		{
			return 0 < UnsafeNativeMethods.CArPlant_GenLegacyWireframe(NonConstPointer, callbackProc, userDataPointer);
		}

		/// <summary>
		/// Call this function to generate the plant geometry. This must be called to
		/// re-generate the plant geometry if any changes are made after the plant is
		/// created.
		/// </summary>
		/// <returns>
		/// true if the plant geometry was generated, false otherwise.
		/// </returns>
		public bool Generate()
		{
			// Passes a zero pointer as the second native argument.
			return 0 < UnsafeNativeMethods.CArPlant_Generate(NonConstPointer, IntPtr.Zero);
		}

		///<summary>Returns true if this is a groundcover definition and not a detailed plant</summary>
		public static bool FileNameIsGroundcover(string fileName)
		{
			// Matches only the .ArGroundCover extension, ignoring case. A blank name gives false.
			return !string.IsNullOrWhiteSpace(fileName) && fileName.EndsWith(".ArGroundCover", StringComparison.InvariantCultureIgnoreCase);
		}

        // ReSharper disable once InconsistentNaming
		static string g_default_plant_file_name;
	}
}
