// Stand-in for the host's older .NET SDK: RhUtil and MRhinoApp, the application (command line, documents,
// views, scripts, plug-ins), over the host stand-in (stubs/Rhino).
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MIROZO.OpenNURBS;
using Rhino;
using Rhino.Commands;
using Rhino.Display;
using HostDoc = Rhino.RhinoDoc;

namespace MIROZO.Rhino
{
  public static class RhUtil
  {
    private static MRhinoApp m_app;

    /// <summary>The one application object, made on first use.</summary>
    public static MRhinoApp RhinoApp()
    {
      if (null == m_app)
        m_app = new MRhinoApp();
      return m_app;
    }

    /// <summary>The loaded plug-in of the calling assembly.</summary>
    public static MRhinoPlugIn GetPlugInInstance()
    {
      return MRhinoPlugIn.FromAssembly(System.Reflection.Assembly.GetCallingAssembly());
    }

    /// <summary>
    /// Lets the user pick layers of the active document: the given ones are checked at first; the
    /// checked ones come back. The dialog is a checked list box.
    /// </summary>
    public static bool RhinoSelectMultipleLayersDialog(IWin32Window parent, string title, ref Arrayint layer_indices, bool bAllowMultiple, bool bShowReferenceLayers)
    {
      MRhinoDoc doc = RhinoApp().ActiveDoc();
      if (null == doc)
        return false;
      using (Form form = new Form { Text = title, ClientSize = new Size(260, 320), StartPosition = FormStartPosition.CenterParent })
      {
        CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
        form.Controls.Add(list);
        form.Controls.Add(ok);
        form.AcceptButton = ok;
        for (int i = 0; i < doc.m_layer_table.LayerCount(); i++)
        {
          IRhinoLayer layer = doc.m_layer_table[i];
          if (bShowReferenceLayers || !layer.IsReference())
            list.Items.Add(new LayerItem(i, layer.m_name), layer_indices.Contains(i));
        }
        if (DialogResult.OK != form.ShowDialog(parent))
          return false;
        layer_indices.Empty();
        foreach (LayerItem item in list.CheckedItems)
          layer_indices.Append(item.Index);
        return bAllowMultiple || layer_indices.Count() <= 1;
      }
    }

    private class LayerItem
    {
      internal readonly int Index;
      private readonly string m_name;

      internal LayerItem(int index, string name)
      {
        Index = index;
        m_name = name;
      }

      public override string ToString()
      {
        return m_name;
      }
    }
  }

  /// <summary>Colours and snaps of the host's user interface (the stand-in's defaults).</summary>
  public class IRhinoAppSettings
  {
    internal OnColor m_active_layer = new OnColor(0, 0, 0);
    internal OnColor m_selected = new OnColor(255, 255, 0);
    internal OnColor m_locked = new OnColor(100, 100, 100);
    internal OnColor m_tracking = new OnColor(255, 255, 255);
    internal OnColor m_grid_x = new OnColor(150, 75, 75);
    internal OnColor m_grid_y = new OnColor(75, 150, 75);
    internal OnColor m_grid_z = new OnColor(75, 75, 150);
    internal IRhinoMaterial m_default_material = new IRhinoMaterial(global::Rhino.DocObjects.Material.DefaultMaterial, null);
    /// <summary>The language of the host's user interface (a Windows locale id).</summary>
    public uint m_language_identifier = (uint)System.Globalization.CultureInfo.CurrentUICulture.LCID;
    internal bool m_grid_snap;

    public OnColor ActiveLayerColor()
    {
      return m_active_layer;
    }

    public OnColor SelectedObjectColor()
    {
      return m_selected;
    }

    public OnColor LockedObjectColor()
    {
      return m_locked;
    }

    public OnColor TrackingColor()
    {
      return m_tracking;
    }

    public OnColor GridXAxisColor()
    {
      return m_grid_x;
    }

    public OnColor GridYAxisColor()
    {
      return m_grid_y;
    }

    public OnColor GridZAxisColor()
    {
      return m_grid_z;
    }

    public int GridAxisLineWidth()
    {
      return 1;
    }

    public IRhinoMaterial DefaultMaterial()
    {
      return m_default_material;
    }

    public bool GridSnap()
    {
      return m_grid_snap;
    }

    public void EnableGridSnap(bool bEnable)
    {
      m_grid_snap = bEnable;
    }

    public IRhinoAppSettings AppearanceSettings()
    {
      return this;
    }
  }

  public class MRhinoApp
  {
    /// <summary>The version of the older SDK (year, month, day, build) the stand-in provides.</summary>
    private const int OldSdkVersion = 201705010;

    private readonly IRhinoAppSettings m_settings = new IRhinoAppSettings();

    internal MRhinoApp()
    {
    }

    public int SdkVersion()
    {
      return OldSdkVersion;
    }

    public int SdkServiceRelease()
    {
      return RhinoApp.SdkServiceRelease;
    }

    public IRhinoAppSettings AppSettings()
    {
      return m_settings;
    }

    public MRhinoDoc ActiveDoc()
    {
      return MRhinoDoc.Wrap(HostDoc.ActiveDoc);
    }

    public MRhinoView ActiveView()
    {
      HostDoc doc = HostDoc.ActiveDoc;
      return null == doc ? null : MRhinoView.Wrap(doc.Views.ActiveView);
    }

    /// <summary>The view whose main viewport has this id.</summary>
    public MRhinoView LookupView(Guid main_viewport_id)
    {
      HostDoc doc = HostDoc.ActiveDoc;
      return null == doc ? null : MRhinoView.Wrap(doc.Views.Find(main_viewport_id));
    }

    /// <summary>The host's main window, or null when it has none.</summary>
    public IWin32Window MainWnd()
    {
      IntPtr handle = RhinoApp.MainWindowHandle();
      return IntPtr.Zero == handle ? null : NativeWindow.FromHandle(handle) ?? (IWin32Window)new WindowHandle(handle);
    }

    private class WindowHandle : IWin32Window
    {
      internal WindowHandle(IntPtr handle)
      {
        Handle = handle;
      }

      public IntPtr Handle { get; }
    }

    public void Print(string message)
    {
      RhinoApp.Write(message);
    }

    public void SetCommandPrompt(string prompt)
    {
      RhinoApp.SetCommandPrompt(prompt);
    }

    /// <summary>Lets the host run its idle work for a while (milliseconds).</summary>
    public void Wait(uint milliseconds)
    {
      RhinoApp.Wait();
      if (0 != milliseconds)
        System.Threading.Thread.Sleep((int)Math.Min(milliseconds, 50));
    }

    /// <summary>How many commands are running.</summary>
    public int InCommand()
    {
      return Command.GetCommandStack().Length;
    }

    /// <summary>The stand-in's command line cannot be cancelled while a command runs.</summary>
    public bool CommandCanceled()
    {
      return false;
    }

    /// <summary>Runs a script on the host's command line; its words are commands and their answers.</summary>
    public bool RunScript(string script, int echo_mode = 1)
    {
      return RhinoApp.RunScript(script, 0 != echo_mode);
    }

    public bool RunMenuScript(string script)
    {
      return RunScript(script, 1);
    }

    /// <summary>The host has no help file: the topic is printed.</summary>
    public bool DoHelp(string help_topic)
    {
      RhinoApp.WriteLine("Help: " + help_topic);
      return true;
    }

    public bool DoHelp(uint help_context_id)
    {
      return DoHelp(help_context_id.ToString());
    }

    public Guid GetDefaultRenderApp()
    {
      return global::Rhino.Render.Utilities.DefaultRenderPlugInId;
    }

    public bool SetDefaultRenderApp(ref Guid plugin_id)
    {
      return global::Rhino.Render.Utilities.SetDefaultRenderPlugIn(plugin_id);
    }

    /// <summary>The host's own renderer (current while no plug-in renderer is).</summary>
    public Guid RhinoRenderPlugInUUID()
    {
      return Guid.Empty;
    }

    public MRhinoProfileContext GetRhinoProfileContext(IRhinoProfileContext.context_location location)
    {
      return new MRhinoProfileContext(location);
    }

    /// <summary>
    /// Loads the plug-in with the id plugInId if it is not loaded yet, and returns the object that
    /// plug-in hands out for the interface id iid (null when no such plug-in is found).
    /// </summary>
    public object GetPlugInObjectInterface(ref Guid plugInId, ref Guid iid)
    {
      MRhinoPlugIn plugIn = MRhinoPlugIn.Load(plugInId);
      return null == plugIn ? null : plugIn.GetPlugInObjectInterface(ref iid);
    }
  }

  /// <summary>Reads answers to the getters' prompts from the host's command line.</summary>
  internal static class HostInput
  {
    internal static string ReadAnswer(string prompt, string[] options)
    {
      string shown = 0 == options.Length ? prompt : prompt + " ( " + string.Join(" ", options) + " )";
      return RhinoApp.ReadInput(shown);
    }

    /// <summary>Parses "x,y,z" (or "x,y") into point.</summary>
    internal static bool TryParsePoint(string text, On3dPoint point)
    {
      string[] parts = text.Split(',');
      double[] v = new double[3];
      if (parts.Length < 2 || parts.Length > 3)
        return false;
      for (int i = 0; i < parts.Length; i++)
        if (!double.TryParse(parts[i].Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v[i]))
          return false;
      point.Set(v[0], v[1], v[2]);
      return true;
    }
  }
}
