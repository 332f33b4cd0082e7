// Stand-in for the host CAD program's API (Rhino.UI panels, pages, dialogs and menu updates): panels
// and pages registered by plug-ins are shown in WinForms windows; dialogs that ask the user take the
// answer from the host's command input.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.PlugIns;

namespace Rhino.UI
{
  public static class PanelIds
  {
    public static Guid Materials => new Guid("6df2a95d-9d0d-4a7d-b5b7-8b3a1f6a8b01");
    public static Guid Environment => new Guid("0a8cc9b1-7f2b-4d3e-a0e0-2f4a5b8f3c02");
    public static Guid Libraries => new Guid("3f1c5e0a-6b2d-4c0e-9e7b-1a2b3c4d5e03");
    public static Guid GroundPlane => new Guid("987c4a1e-5f3b-4a2d-8c6e-7b8a9c0d1e04");
  }

  // Registered panels; an open panel is a WinForms window holding the panel's control. Each
  // window is a dock bar of its own, with its id.
  public static class Panels
  {
    class PanelInfo
    {
      public Type Type;
      public string Caption;
      public PlugIn PlugIn;
      public Form Window;
      public object Instance;
      public Action Open;
    }

    static readonly Dictionary<Guid, PanelInfo> g_panels = new Dictionary<Guid, PanelInfo>();

    public static void RegisterPanel(PlugIn plugin, Type panelType, string caption, Icon icon)
    {
      g_panels[panelType.GUID] = new PanelInfo { Type = panelType, Caption = caption, PlugIn = plugin };
    }

    // A window the caller shows itself (an older-SDK dock bar), opened by its caption like a panel.
    internal static void RegisterPanel(Guid id, string caption, Action open)
    {
      g_panels[id] = new PanelInfo { Caption = caption, Open = open };
    }

    internal static IEnumerable<Guid> RegisteredPanelIds => g_panels.Keys.ToArray();

    internal static string PanelCaption(Guid panelId)
    {
      PanelInfo info;
      return g_panels.TryGetValue(panelId, out info) ? info.Caption : null;
    }

    public static Guid[] GetOpenPanelIds()
    {
      return g_panels.Where(p => p.Value.Window != null && p.Value.Window.Visible).Select(p => p.Key).ToArray();
    }

    public static Guid PanelDockBar(Guid panelId)
    {
      return GetOpenPanelIds().Contains(panelId) ? panelId : Guid.Empty;
    }

    public static void OpenPanel(Guid panelId)
    {
      OpenPanel(Guid.Empty, panelId);
    }

    // Shows a registered panel in its window; the window's id is returned (empty when the panel is
    // not registered or its control could not be made).
    public static Guid OpenPanel(Guid dockBarId, Guid panelId)
    {
      PanelInfo info;
      if (!g_panels.TryGetValue(panelId, out info))
        return Guid.Empty;
      if (info.Open != null)
      {
        info.Open();
        return panelId;
      }
      if (info.Window == null || info.Window.IsDisposed)
      {
        object instance;
        try
        {
          instance = Activator.CreateInstance(info.Type);
        }
        catch (Exception e)
        {
          RhinoApp.WriteLine("Panel {0} could not be created: {1}", info.Caption, (e.InnerException ?? e).Message);
          return Guid.Empty;
        }
        var control = instance as Control;
        if (control == null)
        {
          RhinoApp.WriteLine("Panel {0} is not a WinForms control.", info.Caption);
          return Guid.Empty;
        }
        var form = new Form { Text = info.Caption, ShowInTaskbar = false, ClientSize = new Size(Math.Max(300, control.Width), Math.Max(400, control.Height)) };
        control.Dock = DockStyle.Fill;
        form.Controls.Add(control);
        info.Window = form;
        info.Instance = instance;
      }
      info.Window.Show();
      return panelId;
    }

    public static void ClosePanel(Guid panelId)
    {
      PanelInfo info;
      if (!g_panels.TryGetValue(panelId, out info) || info.Window == null)
        return;
      info.Window.Hide();
    }

    public static void ClosePanel(Type panelType)
    {
      ClosePanel(panelType.GUID);
    }

    public static object GetPanel(Guid panelId, uint documentSerialNumber)
    {
      PanelInfo info;
      return g_panels.TryGetValue(panelId, out info) && info.Window != null && !info.Window.IsDisposed ? info.Instance : null;
    }
  }

  // A page of the host's options or document properties dialog.
  public abstract class OptionsDialogPage
  {
    protected OptionsDialogPage(string englishPageTitle)
    {
      EnglishPageTitle = englishPageTitle;
    }

    public string EnglishPageTitle { get; }

    public virtual string LocalPageTitle => EnglishPageTitle;

    public abstract object PageControlAsObject { get; }

    public virtual bool OnActivate(bool active) => true;

    public virtual bool OnApply() => true;

    public virtual void OnCancel()
    {
    }

    public virtual void OnDefaults()
    {
    }

    public virtual void OnHelp()
    {
    }

    public virtual Result RunScript(RhinoDoc doc, RunMode mode) => Result.Nothing;
  }

  public class ObjectPropertiesPageEventArgs : EventArgs
  {
    public ObjectPropertiesPageEventArgs(RhinoDoc document, RhinoObject[] objects)
    {
      Document = document;
      Objects = objects;
    }

    public RhinoDoc Document { get; }
    public RhinoObject[] Objects { get; }
    public int ObjectCount => Objects.Length;
  }

  // A page of the host's object properties panel, shown for the selected objects.
  public abstract class ObjectPropertiesPage
  {
    public abstract string EnglishPageTitle { get; }

    public virtual string LocalPageTitle => EnglishPageTitle;

    public abstract object PageControl { get; }

    public virtual bool ShouldDisplay(ObjectPropertiesPageEventArgs e) => true;

    public virtual void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
    }

    // Runs a change on the page's objects: the selected objects of the active document.
    public static void ModifyPage(Action<ObjectPropertiesPageEventArgs> callbackAction)
    {
      RhinoDoc doc = RhinoDoc.ActiveDoc;
      if (doc == null || callbackAction == null)
        return;
      var objects = doc.Objects.GetSelectedObjects(true, false).ToArray();
      callbackAction(new ObjectPropertiesPageEventArgs(doc, objects));
    }
  }

  public enum ShowMessageButton
  {
    OK = 0,
    OKCancel = 1,
    AbortRetryIgnore = 2,
    YesNoCancel = 3,
    YesNo = 4,
    RetryCancel = 5
  }

  public enum ShowMessageIcon
  {
    None = 0,
    Error = 0x10,
    Question = 0x20,
    Warning = 0x30,
    Information = 0x40
  }

  public enum ShowMessageResult
  {
    None = 0,
    OK = 1,
    Cancel = 2,
    Abort = 3,
    Retry = 4,
    Ignore = 5,
    Yes = 6,
    No = 7
  }

  public enum ShowMessageDefaultButton
  {
    Button1 = 0
  }

  [Flags]
  public enum ShowMessageOptions
  {
    None = 0
  }

  public enum ShowMessageMode
  {
    TaskModal = 0x2000
  }

  public static class Dialogs
  {
    static readonly Dictionary<ShowMessageButton, ShowMessageResult[]> g_answers = new Dictionary<ShowMessageButton, ShowMessageResult[]>
    {
      { ShowMessageButton.OK, new[] { ShowMessageResult.OK } },
      { ShowMessageButton.OKCancel, new[] { ShowMessageResult.OK, ShowMessageResult.Cancel } },
      { ShowMessageButton.AbortRetryIgnore, new[] { ShowMessageResult.Abort, ShowMessageResult.Retry, ShowMessageResult.Ignore } },
      { ShowMessageButton.YesNoCancel, new[] { ShowMessageResult.Yes, ShowMessageResult.No, ShowMessageResult.Cancel } },
      { ShowMessageButton.YesNo, new[] { ShowMessageResult.Yes, ShowMessageResult.No } },
      { ShowMessageButton.RetryCancel, new[] { ShowMessageResult.Retry, ShowMessageResult.Cancel } }
    };

    // The message is printed; with one button it needs no answer, else the answer is read from the
    // command input (an empty answer takes the first button, the end of input cancels).
    public static ShowMessageResult ShowMessage(object parent, string message, string title, ShowMessageButton buttons, ShowMessageIcon icon)
    {
      return ShowMessage(parent, message, title, buttons, icon, 0);
    }

    static ShowMessageResult ShowMessage(object parent, string message, string title, ShowMessageButton buttons, ShowMessageIcon icon, int defaultIndex)
    {
      RhinoApp.WriteLine("[{0}] {1}", title, message);
      ShowMessageResult[] answers = g_answers[buttons];
      if (answers.Length == 1)
        return answers[0];
      ShowMessageResult preset = answers[Math.Min(defaultIndex, answers.Length - 1)];
      while (true)
      {
        string text = RhinoApp.ReadInput(string.Join("/", answers), preset.ToString());
        if (text == null)
          return answers.Contains(ShowMessageResult.Cancel) ? ShowMessageResult.Cancel : answers[answers.Length - 1];
        if (text.Length == 0)
          return preset;
        foreach (ShowMessageResult answer in answers)
          if (string.Equals(text, answer.ToString(), StringComparison.OrdinalIgnoreCase))
            return answer;
      }
    }

    // The default button is the answer an empty line gives.
    public static ShowMessageResult ShowMessage(object parent, string message, string title, ShowMessageButton buttons, ShowMessageIcon icon, ShowMessageDefaultButton defaultButton, ShowMessageOptions options, ShowMessageMode mode)
    {
      return ShowMessage(parent, message, title, buttons, icon, (int)defaultButton >> 8);
    }

    // A color typed as R,G,B or A,R,G,B (0-255) or a color name.
    public static bool ShowColorDialog(IWin32Window parent, ref Color color, bool allowAlpha)
    {
      string text = RhinoApp.ReadInput("Color", string.Format("{0},{1},{2}", color.R, color.G, color.B));
      if (string.IsNullOrEmpty(text))
        return false;
      string[] parts = text.Split(',');
      int[] values = new int[parts.Length];
      bool numbers = parts.Length >= 3 && parts.Length <= 4;
      for (int i = 0; numbers && i < parts.Length; i++)
        numbers = int.TryParse(parts[i].Trim(), out values[i]) && values[i] >= 0 && values[i] <= 255;
      if (numbers)
      {
        color = parts.Length == 4 && allowAlpha ? Color.FromArgb(values[0], values[1], values[2], values[3]) : Color.FromArgb(values[parts.Length - 3], values[parts.Length - 2], values[parts.Length - 1]);
        return true;
      }
      Color named = Color.FromName(text);
      if (!named.IsKnownColor)
        return false;
      color = named;
      return true;
    }

    public static bool ShowColorDialog(IWin32Window parent, ref Rhino.Display.Color4f color, bool allowAlpha)
    {
      Color c = color.AsSystemColor();
      if (!ShowColorDialog(parent, ref c, allowAlpha))
        return false;
      color = new Rhino.Display.Color4f(c);
      return true;
    }
  }

  // Menu items whose state a plug-in keeps up to date.
  public class RuiUpdateUi : EventArgs
  {
    public delegate void UpdateMenuItemEventHandler(object sender, RuiUpdateUi cmdui);

    public Guid MenuId { get; }
    public Guid MenuItemId { get; }
    public bool Enabled { get; set; } = true;
    public bool Checked { get; set; }
    public string Text { get; set; }

    // The host here has no menus to keep up to date, so the callback is never called.
    public static bool RegisterMenuItem(Guid fileId, Guid menuId, Guid menuItemId, UpdateMenuItemEventHandler callBack)
    {
      return callBack != null;
    }
  }

  public class WaitCursor : IDisposable
  {
    public void Set()
    {
    }

    public void Dispose()
    {
    }
  }
}
