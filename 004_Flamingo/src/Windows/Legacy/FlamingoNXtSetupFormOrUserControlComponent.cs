/*
 * Attaches to a WinForms Form or UserControl by subscribing to its events, wiring Flamingo help
 * and localizing the control when it loads outside design mode. For forms it also sets the icon,
 * hides the taskbar button and centres on the parent; Load restores the saved location, and the
 * size when the frame is sizable and the saved font matches, from plug-in settings under a key
 * built by ProfileContextPositionSection, and FormClosing writes them back. Reassigning either
 * attachment first unhooks the previous target, so only the current one stays wired. The container
 * constructors add the component to the container, which disposes it along with the container.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Rhino;
using Path = System.IO.Path;

namespace Flamingo.Windows.Legacy
{
  /// <summary>
  /// A version of the Rhino WinFormsComponentBaseForm templated to allow for .NET framework applications...
  /// ...as well as add support for an embedded User Control.
  ///
  /// - Attach it to an inherited parent Form - via AttachedToForm.
  /// - Attach it to an inherited parent UserControl - via AttachedToUserControl.
  /// - Use the settings and styling of the form - as given by the parent Form.
  /// </summary>
  internal class FlamingoNXtSetupFormOrUserControlComponent : Component
  {
    private System.Windows.Forms.Form m_form;
    private System.Windows.Forms.UserControl m_user_control;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Position and size persistence is on unless a caller turns it off.
    /// </summary>
    bool m_restore_from_position_and_size = true;
    string m_string_restore_from_position_and_size = string.Empty;

    public FlamingoNXtSetupFormOrUserControlComponent()
    {
      // This call is required by the Windows.Forms Component Designer.
      InitializeComponent();
    }

    public FlamingoNXtSetupFormOrUserControlComponent(System.ComponentModel.IContainer container)
    {
      // Required for Windows.Forms Class Composition Designer support
      container.Add(this);

      InitializeComponent();
    }

    public FlamingoNXtSetupFormOrUserControlComponent(IContainer container, Form form)
    {
      // Required for Windows.Forms Class Composition Designer support
      container.Add(this);

      InitializeComponent();

      AttachedToForm = form;
    }

    public FlamingoNXtSetupFormOrUserControlComponent(IContainer container, UserControl control)
    {
      // Required for Windows.Forms Class Composition Designer support
      container.Add(this);

      InitializeComponent();

      AttachedToUserControl = control;
    }

    public Form AttachedToForm
    {
      get => m_form;
      set
      {
        // Reassigning the same form does nothing; a different form is unhooked before the new one
        // is hooked, so handlers never pile up.
        if (value != m_form)
        {
          if (null != m_form)
          {
            m_form.Load -= Form_Load;
            m_form.FormClosing -= Form_FormClosing;
            m_form.FormClosed -= Form_FormClosed;
            m_form.Activated -= Form_Activated;

            m_form.HelpRequested -= Flamingo.UI.FlamingoHelp.FormHelpRequested;
          }

          m_form = value;

          if (null != m_form)
          {
            m_form.Icon = Properties.Resources.Flamingo_PlugIn;
            m_form.ShowInTaskbar = false;
            // Applied on attach, before Load; a restored location later switches StartPosition to
            // Manual.
            m_form.StartPosition = FormStartPosition.CenterParent;

            m_form.Load += Form_Load;
            m_form.FormClosing += Form_FormClosing;
            m_form.FormClosed += Form_FormClosed;
            m_form.Activated += Form_Activated;

            m_form.HelpRequested += Flamingo.UI.FlamingoHelp.FormHelpRequested;
          }
        }
      }
    }

    protected bool GetDesignMode(Control c)
    {
      if (null == c)
        return false;

      // NonPublic is included because Control.DesignMode is protected and can only be read through
      // reflection.
      const BindingFlags public_instance = BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic;
      PropertyInfo prop_DesignMode = c.GetType().GetProperty("DesignMode", public_instance);

      // A type without such a property counts as not in design mode.
      return null != prop_DesignMode && (bool)prop_DesignMode.GetValue(c, null);
    }

    public bool AttachedFormDesignMode => GetDesignMode(AttachedToForm);

    public bool AttachedUserControlDesignMode => GetDesignMode(AttachedToUserControl);

    public bool AttachedToDesignMode {
      get
      {
        if (null != AttachedToForm)
          return AttachedFormDesignMode;

        // A form takes precedence; the user control is checked only when no form is attached.
        return null != AttachedToUserControl && AttachedUserControlDesignMode;
      }
    }

    /// <summary>
    /// Should the Rhino window state, position and size be remembered and recalled from the last open session
    /// </summary>
    /// <remarks>
    /// Default is true
    /// </remarks>
    public bool SaveFormPositionAndSize
    {
      get => m_restore_from_position_and_size;
      set => m_restore_from_position_and_size = value;
    }

    /// <summary>
    /// Saves the Rhino window state, position and size in a position registry value of this string
    /// </summary>
    /// <remarks>Default is an empty string</remarks>
    public string SaveFormPositionAndRegistryTitle
    {
      get => m_string_restore_from_position_and_size;
      set => m_string_restore_from_position_and_size = value;
    }

    public UserControl AttachedToUserControl
    {
      get => m_user_control;
      set
      {
        if (value == m_user_control)
          return;

        if (null != m_user_control)
        {
          m_user_control.Load -= UserControlLoad;
          m_user_control.HelpRequested -= Flamingo.UI.FlamingoHelp.WinFormUserControlHelpRequested;
        }
        m_user_control = value;
        if (null != m_user_control)
        {
          m_user_control.Load += UserControlLoad;
          m_user_control.HelpRequested += Flamingo.UI.FlamingoHelp.WinFormUserControlHelpRequested;
        }
      }
    }

    public string ProfileContextPositionSection
    {
      get
      {
        // Starts from the executing assembly and switches to the form type's assembly when a form
        // is attached. A form of type SetupForm titled Options loaded from Plug.rhp gives
        // DialogPositions.DotNET.Plug_SetupForm_Options.
        Assembly asm = Assembly.GetExecutingAssembly();

        string strFormText = string.IsNullOrEmpty(SaveFormPositionAndRegistryTitle)
                               ? AttachedToForm.Text
                               : SaveFormPositionAndRegistryTitle;
        if (string.IsNullOrEmpty(strFormText))
          strFormText = "unnamed";

        string strFormType = string.Empty;
        if (null != AttachedToForm)
        {
          asm = AttachedToForm.GetType().Assembly;
          strFormType = AttachedToForm.GetType().Name;
        }

        if (string.IsNullOrEmpty(strFormType))
          strFormType = "unknown_type";

        return
          "DialogPositions.DotNET." + Path.GetFileNameWithoutExtension(asm.Location) + "_" +
          strFormType + "_" + strFormText;
      }
    }

    protected void Form_Load(object sender, EventArgs e)
    {
      if (null != AttachedToForm && !AttachedFormDesignMode)
      {
        DoLocalize(AttachedToForm);

        if (!SaveFormPositionAndSize)
          return;

        PersistentSettings profile = ((Rhino.PlugIns.PlugIn)FlamingonXtPlugIn.Instance).Settings;
        string strContext = ProfileContextPositionSection;
        if (string.IsNullOrEmpty(strContext))
          return;

        int left;
        int top;
        // Both X and Y must be stored; otherwise the form keeps CenterParent.
        if (profile.TryGetInteger(strContext + ".X", out left) && profile.TryGetInteger(strContext + ".Y", out top))
        {
          AttachedToForm.StartPosition = FormStartPosition.Manual;
          AttachedToForm.Location = new Point(left, top);

          Font defaultFont = AttachedToForm.Font;
          string fontName;
          int fontHeight;
          // A size saved under another font name (compared case-insensitively) or another font
          // height is ignored and only the location is restored.
          if (profile.TryGetString(strContext + ".Font name", out fontName) &&
              profile.TryGetInteger(strContext + ".Font height", out fontHeight) &&
              string.Compare(defaultFont.Name, fontName, StringComparison.OrdinalIgnoreCase) == 0 &&
              defaultFont.Height == fontHeight)
          {
            if (FormHasSizableFrame())
            {
              int width;
              int height;
              if (profile.TryGetInteger(strContext + ".width", out width) && profile.TryGetInteger(strContext + ".height", out height))
              {
                // Saved sizes are clamped to MinimumSize, so a saved width of 200 with a minimum
                // of 300 gives 300.
                AttachedToForm.Width = Math.Max(AttachedToForm.MinimumSize.Width, width);
                AttachedToForm.Height = Math.Max(AttachedToForm.MinimumSize.Height, height);
              }
            }
          }
        }
        // Runs whether or not a location was restored.
        ForceFormOnScreen(AttachedToForm);
      }
    }

    protected bool FormHasSizableFrame()
    {
      return (null != AttachedToForm &&
              (AttachedToForm.FormBorderStyle == FormBorderStyle.Sizable ||
               AttachedToForm.FormBorderStyle == FormBorderStyle.SizableToolWindow));
    }

    // if form is offscreen, do a quick check near (0, 0)
    void ForceFormOnScreen(Form form)
    {
      // Only the top-left corner is tested against the screen's working area.
      Screen screen = Screen.FromRectangle(form.Bounds);
      if (screen.WorkingArea.Contains(form.Location))
        return;

      // form is offscreen
      Point temp_position = screen.WorkingArea.Location;
      // With a 1920×1040 working area and an 800×600 form this gives 560, 220; a dimension too
      // large for the area keeps the working area's origin for that axis.
      if (form.Width < screen.WorkingArea.Width)
        temp_position.X = (screen.WorkingArea.Width - form.Width) / 2;
      if (form.Height < screen.WorkingArea.Height)
        temp_position.Y = (screen.WorkingArea.Height - form.Height) / 2;
      form.Location = temp_position;
    }

    void Form_FormClosing(object sender, FormClosingEventArgs e)
    {
      if (null != AttachedToForm && SaveFormPositionAndSize)
      {
        PersistentSettings profile = ((Rhino.PlugIns.PlugIn)FlamingonXtPlugIn.Instance).Settings;
        string strContext = ProfileContextPositionSection;
        if (string.IsNullOrEmpty(strContext))
          return;

        // All six values are written even for fixed-border forms; Load ignores the saved size
        // unless the frame is sizable.
        profile.SetInteger(strContext + ".X", AttachedToForm.Location.X);
        profile.SetInteger(strContext + ".Y", AttachedToForm.Location.Y);
        profile.SetInteger(strContext + ".width", AttachedToForm.Width);
        profile.SetInteger(strContext + ".height", AttachedToForm.Height);

        Font defaultFont = AttachedToForm.Font;
        profile.SetString(strContext + ".Font name", defaultFont.Name);
        profile.SetInteger(strContext + ".Font height", defaultFont.Height);
      }
    }

    protected void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
      // Every close of an attached form triggers a full blocking collection followed by a
      // finalizer wait.
      GC.Collect();
      GC.WaitForPendingFinalizers();
    }

    private void Form_Activated(object sender, EventArgs e)
    {
      if (null != AttachedToForm)
      {
        AttachedToForm.BringToFront();
      }
    }

    protected void UserControlLoad(object sender, EventArgs e)
    {
      // User controls are only localized; no position or size is stored for them.
      if (null != AttachedToUserControl && !AttachedUserControlDesignMode)
        DoLocalize(AttachedToUserControl);
    }

    // So that sub classes can localize controls (or form) at the appropriate time
    public void DoLocalize(Control control)
    {
      if (null != control && !GetDesignMode(control)) Rhino.UI.Localization.LocalizeForm(control);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The container is disposed only on an explicit Dispose call, not when called from a
      // finalizer.
      if (disposing)
      {
        if (null != components)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      components = new Container();
    }
    #endregion
  }
}
