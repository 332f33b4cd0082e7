// Stand-in for the host CAD program's API (Rhino.PlugIns): plug-ins loaded from assemblies, their
// commands registered, their document data written to and read from the document file, and the
// host's licence service, which always refuses.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Rhino.Commands;
using Rhino.Display;
using Rhino.FileIO;
using Rhino.Render;
using Rhino.UI;

namespace Rhino.PlugIns
{
  public enum LoadReturnCode
  {
    Success = 1,
    ErrorShowDialog = 0,
    ErrorNoDialog = -1
  }

  public enum LoadPlugInResult
  {
    Success = 0,
    SuccessAlreadyLoaded = 1,
    ErrorUnknown = 2,
    ErrorPlugInNotFound = 3,
    ErrorNotDotNet = 4
  }

  public enum LicenseBuildType
  {
    Unspecified = 0,
    Evaluation = 200,
    Beta = 300
  }

  [Flags]
  public enum LicenseCapabilities
  {
    CanBePurchased = 1,
    CanBeSpecified = 2,
    SupportsRhinoAccounts = 16
  }

  public enum ValidateResult
  {
    Success = 1,
    ErrorShowMessage = 0,
    ErrorHideMessage = -1
  }

  public class LicenseData
  {
    public string SerialNumber { get; set; }
    public string LicenseTitle { get; set; }
    public string ProductLicense { get; set; }
    public LicenseBuildType BuildType { get; set; }
    public Icon ProductIcon { get; set; }
  }

  public class LicenseLease
  {
    public string ProductTitle { get; set; }
    public string ProductEdition { get; set; }
    public string LeaseId { get; set; }
  }

  public class LicenseLeaseChangedEventArgs : EventArgs
  {
    public LicenseLease Lease { get; }
  }

  public delegate ValidateResult ValidateProductKeyDelegate(string productKey, out LicenseData licenseData);

  public delegate void OnLeaseChangedDelegate(LicenseLeaseChangedEventArgs args, out Icon icon);

  public abstract class PlugIn
  {
    static readonly List<PlugIn> g_plugins = new List<PlugIn>();
    static readonly Dictionary<Guid, string> g_installed = new Dictionary<Guid, string>();
    readonly List<Command> m_commands = new List<Command>();

    protected PlugIn()
    {
    }

    // Set by the host when it loads the plug-in (or before, by the older SDK's plug-in class).
    public Guid Id { get; internal set; }

    public string Name { get; private set; }

    public string Version { get; private set; }

    public Assembly Assembly => GetType().Assembly;

    public PersistentSettings Settings => PersistentSettings.FromPlugInId(Id);

    public string SettingsDirectory
    {
      get
      {
        string dir = Path.Combine(PersistentSettings.SettingsRoot, "Plug-ins", Id.ToString("D"));
        Directory.CreateDirectory(dir);
        return dir;
      }
    }

    internal static IEnumerable<PlugIn> LoadedPlugIns => g_plugins.ToArray();

    protected virtual LoadReturnCode OnLoad(ref string errorMessage)
    {
      return LoadReturnCode.Success;
    }

    protected virtual void OnShutdown()
    {
    }

    protected virtual bool ShouldCallWriteDocument(FileWriteOptions options)
    {
      return false;
    }

    protected virtual void WriteDocument(RhinoDoc doc, BinaryArchiveWriter archive, FileWriteOptions options)
    {
    }

    protected virtual void ReadDocument(RhinoDoc doc, BinaryArchiveReader archive, FileReadOptions options)
    {
    }

    protected virtual void OptionsDialogPages(List<OptionsDialogPage> pages)
    {
    }

    protected virtual void ObjectPropertiesPages(List<ObjectPropertiesPage> pages)
    {
    }

    internal bool CallShouldCallWriteDocument(FileWriteOptions options) => ShouldCallWriteDocument(options);
    internal void CallWriteDocument(RhinoDoc doc, BinaryArchiveWriter archive, FileWriteOptions options) => WriteDocument(doc, archive, options);
    internal void CallReadDocument(RhinoDoc doc, BinaryArchiveReader archive, FileReadOptions options) => ReadDocument(doc, archive, options);

    internal List<OptionsDialogPage> GetOptionsPages()
    {
      var pages = new List<OptionsDialogPage>();
      OptionsDialogPages(pages);
      return pages;
    }

    internal List<ObjectPropertiesPage> GetObjectPropertiesPages()
    {
      var pages = new List<ObjectPropertiesPage>();
      ObjectPropertiesPages(pages);
      return pages;
    }

    public Command[] GetCommands()
    {
      return m_commands.ToArray();
    }

    public static PlugIn Find(Guid pluginId)
    {
      return g_plugins.FirstOrDefault(p => p.Id == pluginId);
    }

    // Installed plug-ins are those loaded once from a file in this session.
    public static bool PlugInExists(Guid id, out bool loaded, out bool loadProtected)
    {
      loaded = Find(id) != null;
      // Always false in this stub; in Rhino, it tells whether the plug-in is load protected.
      loadProtected = false;
      return loaded || g_installed.ContainsKey(id);
    }

    public static bool LoadPlugIn(Guid pluginId)
    {
      if (Find(pluginId) != null)
        return true;
      string path;
      Guid id;
      return g_installed.TryGetValue(pluginId, out path) && LoadPlugIn(path, out id) == LoadPlugInResult.Success;
    }

    // The plug-in's id: the assembly's Guid attribute, else the plug-in class's.
    static Guid IdOf(Type type)
    {
      var attribute = type.Assembly.GetCustomAttributes(typeof(GuidAttribute), false).Cast<GuidAttribute>().FirstOrDefault();
      return attribute != null ? new Guid(attribute.Value) : type.GUID;
    }

    static string NameOf(Assembly assembly)
    {
      var title = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false).Cast<AssemblyTitleAttribute>().FirstOrDefault();
      return string.IsNullOrEmpty(title?.Title) ? assembly.GetName().Name : title.Title;
    }

    // Loads a plug-in assembly: its PlugIn class is created, its commands registered and its
    // OnLoad called. The error message of a failed load is printed.
    public static LoadPlugInResult LoadPlugIn(string path, out Guid pluginId)
    {
      pluginId = Guid.Empty;
      if (!File.Exists(path))
        return LoadPlugInResult.ErrorPlugInNotFound;
      Assembly assembly;
      try
      {
        assembly = Assembly.LoadFrom(path);
      }
      catch (Exception e)
      {
        RhinoApp.WriteLine("Unable to load {0}: {1}", path, e.Message);
        return LoadPlugInResult.ErrorNotDotNet;
      }
      Type type;
      try
      {
        type = Runtime.HostUtils.ClassesOf(assembly, typeof(PlugIn), true).FirstOrDefault();
      }
      catch (Exception e)
      {
        RhinoApp.WriteLine("Unable to read the types of {0}: {1}", path, e.Message);
        return LoadPlugInResult.ErrorUnknown;
      }
      if (type == null)
      {
        RhinoApp.WriteLine("{0} holds no plug-in class.", path);
        return LoadPlugInResult.ErrorNotDotNet;
      }
      PlugIn loaded = g_plugins.FirstOrDefault(p => p.GetType() == type);
      if (loaded != null)
      {
        pluginId = loaded.Id;
        return LoadPlugInResult.SuccessAlreadyLoaded;
      }
      PlugIn plugin = Load(type, Path.GetFullPath(path));
      if (plugin == null)
        return LoadPlugInResult.ErrorUnknown;
      pluginId = plugin.Id;
      return LoadPlugInResult.Success;
    }

    static PlugIn Load(Type type, string path)
    {
      PlugIn plugin;
      try
      {
        plugin = (PlugIn)Activator.CreateInstance(type);
      }
      catch (Exception e)
      {
        RhinoApp.WriteLine("Unable to create plug-in {0}: {1}", type.FullName, (e.InnerException ?? e).Message);
        return null;
      }
      if (plugin.Id == Guid.Empty)
        plugin.Id = IdOf(type);
      if (Find(plugin.Id) != null)
      {
        RhinoApp.WriteLine("A plug-in with the id {0} is loaded already; {1} is not loaded.", plugin.Id, path);
        return null;
      }
      g_installed[plugin.Id] = path;
      plugin.Name = NameOf(type.Assembly);
      plugin.Version = type.Assembly.GetName().Version.ToString();
      g_plugins.Add(plugin);
      plugin.m_commands.AddRange(Command.RegisterAll(type.Assembly, plugin));
      string message = string.Empty;
      LoadReturnCode rc;
      try
      {
        rc = plugin.OnLoad(ref message);
      }
      catch (Exception e)
      {
        message = e.ToString();
        rc = LoadReturnCode.ErrorShowDialog;
      }
      // This stub prints the message for both ErrorShowDialog and ErrorNoDialog; in Rhino, only
      // ErrorShowDialog shows the error message to the user.
      if (rc != LoadReturnCode.Success)
      {
        RhinoApp.WriteLine("Plug-in {0} failed to load{1}", plugin.Name, string.IsNullOrEmpty(message) ? "." : ": " + message);
        g_plugins.Remove(plugin);
        Command.Unregister(plugin);
        return null;
      }
      return plugin;
    }

    // The host closes: every plug-in is told so.
    internal static void ShutdownAll()
    {
      foreach (PlugIn plugin in g_plugins.ToArray())
      {
        try
        {
          plugin.OnShutdown();
        }
        catch (Exception e)
        {
          RhinoApp.WriteLine("Plug-in {0} failed to shut down: {1}", plugin.Name, e.Message);
        }
      }
    }

    // The host's licence service: no licence can be had here, so every request is refused, as the
    // host's licence dialog would show.
    bool RefuseLicense()
    {
      RhinoApp.WriteLine("{0}: no license (the host stand-in has no license service).", Name);
      return false;
    }

    protected bool GetLicense(LicenseCapabilities licenseCapabilities, string textMask, ValidateProductKeyDelegate validateProductKeyDelegate, OnLeaseChangedDelegate leaseChangedDelegate)
    {
      return RefuseLicense();
    }

    protected bool AskUserForLicense(LicenseBuildType productBuildType, bool standAlone, string textMask, object parentWindow, ValidateProductKeyDelegate validateProductKeyDelegate, OnLeaseChangedDelegate onLeaseChangedDelegate)
    {
      return RefuseLicense();
    }

    public bool GetLicenseOwner(out string registeredOwner, out string registeredOrganization)
    {
      registeredOwner = string.Empty;
      registeredOrganization = string.Empty;
      return false;
    }

    public bool ReturnLicense()
    {
      return false;
    }
  }

  public enum RenderFeature
  {
    PostEffects = 3,
    GroundPlane = 7,
    SupportsSettingsUI = 8,
    RenderWindow = 10,
    RenderWindowCrop = 15,
    RenderWindowAutoScale = 16,
    UseSceneEnvironment = 17,
    AllowSceneEnvironmentOverride = 18,
    SupportsSuspendedRendering = 19,
    Preview = 20,
    Render = 21,
    BackgroundStyle = 22,
    ClippingPlanes = 23,
    MaterialRenderMesh = 24,
    RenderPreview = 25,
    ModelRenderMesh = 26,
    DedicatedMenu = 27,
    StopRendering = 28,
    RenderLights = 29,
    AdvancedMaterials = 30,
    CustomSaveFileTypes = 31
  }

  public delegate bool SaveFileHandler(string fileName, bool includeAlpha, RenderWindow renderWindow);

  // Image file types that a renderer saves itself.
  public class CustomRenderSaveFileTypes
  {
    readonly List<Tuple<string[], string, SaveFileHandler>> m_types = new List<Tuple<string[], string, SaveFileHandler>>();

    public void RegisterFileType(IEnumerable<string> extensions, string description, SaveFileHandler saveFileHandler)
    {
      m_types.Add(Tuple.Create(extensions.ToArray(), description, saveFileHandler));
    }

    internal SaveFileHandler HandlerFor(string fileName)
    {
      string extension = Path.GetExtension(fileName).TrimStart('.');
      return m_types.FirstOrDefault(t => t.Item1.Any(e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase)))?.Item3;
    }
  }

  public abstract class RenderPlugIn : PlugIn
  {
    CustomRenderSaveFileTypes m_save_types;
    // Whether the plug-in's own content is offered before the host's basic content.
    public bool PerferBasicContent { get; set; }

    protected abstract Result Render(RhinoDoc doc, RunMode mode, bool fastPreview);

    protected virtual Result RenderWindow(RhinoDoc doc, RunMode mode, bool fastPreview, RhinoView view, Rectangle rect, bool inWindow)
    {
      return Result.Failure;
    }

    protected virtual void OnSetCurrent(bool current)
    {
    }

    protected virtual bool SupportsFeature(RenderFeature feature)
    {
      return false;
    }

    protected virtual List<FileType> SupportedOutputTypes()
    {
      return new List<FileType>();
    }

    protected virtual void CreatePreview(CreatePreviewEventArgs args)
    {
    }

    protected virtual List<Guid> UiContentTypes()
    {
      return new List<Guid>();
    }

    protected virtual OptionsDialogPage RenderOptionsDialogPage(RhinoDoc doc)
    {
      return null;
    }

    protected virtual void RegisterRenderTabs(RenderTabs tabs)
    {
    }

    protected virtual void RegisterCustomRenderSaveFileTypes(CustomRenderSaveFileTypes saveFileTypes)
    {
    }

    protected virtual bool ShowDecalProperties(ref List<NamedValue> properties)
    {
      return false;
    }

    internal void SetCurrent(bool current) => OnSetCurrent(current);

    internal Result RenderDocument(RhinoDoc doc, RunMode mode, bool fastPreview) => Render(doc, mode, fastPreview);

    // A preview of one render content, as the host's content browser asks for.
    internal Bitmap CreateContentPreview(RenderContent content, Size size, PreviewSceneQuality quality)
    {
      var args = new CreatePreviewEventArgs(content, size, quality, CreatePreviewReason.ContentChanged);
      CreatePreview(args);
      return args.PreviewImage;
    }

    internal CustomRenderSaveFileTypes SaveFileTypes
    {
      get
      {
        if (m_save_types == null)
        {
          m_save_types = new CustomRenderSaveFileTypes();
          RegisterCustomRenderSaveFileTypes(m_save_types);
        }
        return m_save_types;
      }
    }

    internal OptionsDialogPage GetRenderOptionsPage(RhinoDoc doc) => RenderOptionsDialogPage(doc);
  }
}
