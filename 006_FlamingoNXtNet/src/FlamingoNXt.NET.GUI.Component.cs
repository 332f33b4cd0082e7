using System;                       // for EventArgs     
using System.Collections.Generic;   // for List
using System.ComponentModel;        // for IComponent & IContainer
using System.Windows.Forms;         // for Control & Form
using System.Drawing;               // for Point & Font

using System.Diagnostics;    // for debuging

using System.IO;
using System.Reflection;     // for call get/set properties of an object without knowing property names

using MIROZO.OpenNURBS;        // for class conversions
using MIROZO.Rhino;

using FlamingoNXtNet.UI;        // For localization

namespace FlamingoNXtNet
{
  /// <summary>
  /// Attaches to one Form or one UserControl and hooks its events to apply the add-in icon,
  /// localize text and restore or save the dialog position and size in the Rhino application
  /// profile.
  /// </summary>
  public class FlamingoNXtSetupFormOrUserControlComponent : Component
  {
    #region Members

    protected Form m_Form = null;
    protected UserControl m_UserControl = null;

    protected bool m_bRestoreFromPositionAndSize = true;
    protected string m_sRestoreFromPositionAndSize = string.Empty; 

    #endregion

    #region Constructors

    
    /// <summary>
    /// Constructor
    /// </summary>
    public FlamingoNXtSetupFormOrUserControlComponent()
    {
      // Creates the private components container that Dispose later releases.
      InitializeComponent();
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public FlamingoNXtSetupFormOrUserControlComponent(IContainer container)
    {
      container.Add(this);
      InitializeComponent();
    }
    
    /// <summary>
    /// Constructor that will attach itself to supplied form
    /// </summary>
    public FlamingoNXtSetupFormOrUserControlComponent(IContainer container, Form form)
    {
      // Adding to the container first ties this component's lifetime to the owner's container
      // before any form events are hooked.
      container.Add(this);
      InitializeComponent();
      AttachedToForm = form;
    }

    /// <summary>
    /// Constructor that will attach itself to supplied user control
    /// </summary>     
    public FlamingoNXtSetupFormOrUserControlComponent(IContainer container, UserControl control)
    {
      container.Add(this);
      InitializeComponent();
      AttachedToUserControl = control;
    }

    #endregion

    #region public Properties

    /// <summary>
    /// If not null the component will attach itself to the event the supplied form.
    /// </summary>
    public Form AttachedToForm
    {
      get { return m_Form; }
      set
      {
        // Assigning the same form again does nothing, so handlers are never added twice.
        if ( value != m_Form )
        {
          // Detach from existing form
          if ( m_Form != null )
          {
            // Handlers come off the old form before the field changes, so a form that was replaced
            // no longer calls back into this component.
            m_Form.Load -= new EventHandler(Form_Load); 
            m_Form.FormClosing -= new FormClosingEventHandler(Form_FormClosing);
            m_Form.FormClosed -= new FormClosedEventHandler(Form_FormClosed);
            m_Form.Activated -= new EventHandler(Form_Activated);
          }

          m_Form = value;
          
          // Null only detaches. A new form gets the icon, stays off the taskbar and centres on its
          // parent unless a saved position later sets Manual placement.
          if ( m_Form != null )
          {
            // Set options
            m_Form.Icon = FlamingoNXtNet.Properties.Resources.FlamingoIcon;
            m_Form.ShowInTaskbar = false;
            m_Form.StartPosition = FormStartPosition.CenterParent;
            
            // Attach to destination form            
            m_Form.Load += new EventHandler(Form_Load);
            m_Form.FormClosing += new FormClosingEventHandler(Form_FormClosing);
            m_Form.FormClosed += new FormClosedEventHandler(Form_FormClosed);
            m_Form.Activated += new EventHandler(Form_Activated);
          }
        }
      }
    }

    /// <summary>
    /// DesignMode is protected on Component, so it is read through reflection. Null or a type
    /// without the property gives false.
    /// </summary>
    protected bool GetDesignMode(Control c)
    {
      if (c != null)
      {
        Type t = c.GetType();
        if (null != t)
        {
          System.Reflection.PropertyInfo pi = t.GetProperty("DesignMode", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
          if (null != pi)
          {
            bool bDesignMode = (bool)pi.GetValue(c, null);
            return bDesignMode;
          }
        }
      }

      return  false;
    }             
    

    /// <summary>
    /// Does the attached form have DesignMode == true
    /// </summary>
    public bool AttachedFormDesignMode
    {
      get { return GetDesignMode(AttachedToForm); }
    }

    /// <summary>
    /// Does the attached user control have DesignMode == true
    /// </summary>
    public bool AttachedUserControlDesignMode
    {
      get { return GetDesignMode(AttachedToUserControl); }
    }

    /// <summary>
    /// Does the attached control have DesignMode == true
    /// </summary>
    public bool AttachedToDesignMode
    {
      // The form takes precedence. The user control is only checked when no form is attached.
      get
      {
        if (AttachedToForm != null)
        {
          return AttachedFormDesignMode;
        }
        else
        {
          if ( AttachedToUserControl != null )
          {
            return AttachedUserControlDesignMode;
          }
        }
        return false;
      }
    }

    /// <summary>
    /// Should position and size of attached form be restored / saved
    /// </summary>
    public bool SaveFormPositionAndSize
    {
      get { return m_bRestoreFromPositionAndSize; }
      set { m_bRestoreFromPositionAndSize = value; }
    }
    /// <summary>
    /// Title used to restore and save size and position from profile
    /// </summary>
    public string SaveFormPositionAndRegistryTitle
    {
      get { return m_sRestoreFromPositionAndSize; }
      set { m_sRestoreFromPositionAndSize = value; }
    }
    /// <summary>
    /// If not null the component will attach itself to the event the supplied user control.
    /// </summary>
    public UserControl AttachedToUserControl
    {
      get { return m_UserControl; }
      set
      {
        // The same control assigned again is ignored, and the old control loses its Load handler
        // before the new one gets it.
        if (value != m_UserControl)
        {
          // Detach from existing control
          if (m_UserControl != null)
          {
            m_UserControl.Load -= new EventHandler(UserControl_Load); 
          }

          m_UserControl = value;

          if (m_UserControl != null)
          {            
            // Attach to destination control            
            m_UserControl.Load += new EventHandler(UserControl_Load);
          }
        }
      }
    }
    /// <summary>
    /// Every read asks Rhino for the application-level profile context. Nothing is cached here.
    /// </summary>
    public MRhinoProfileContext ProfileContext
    {
      get { return (RhUtil.RhinoApp().GetRhinoProfileContext(IRhinoProfileContext.context_location.profile_context_application)); }           
    }
    /// <summary>
    /// Creates a unique profile section name for the attached form
    /// </summary>
    public string ProfileContextPositionSection
    {    
      get 
      {
        // The executing assembly is the fallback name source and is replaced by the form type's
        // assembly when a form is attached.
        Assembly ass = Assembly.GetExecutingAssembly();
        // AttachedToForm is dereferenced here before the null check below, so this property needs
        // a form when no title is set.
        string sReg = string.IsNullOrEmpty(SaveFormPositionAndRegistryTitle) ? AttachedToForm.Text : SaveFormPositionAndRegistryTitle;
        if (string.IsNullOrEmpty(sReg))
        {
          sReg = "unnamed";          
        }

        string sClass = string.Empty;
        if (AttachedToForm != null)
        {
          Type t = AttachedToForm.GetType();
          if ( null != t )
          {
            ass = t.Assembly;
            sClass = t.Name;
          }
        }
        if (string.IsNullOrEmpty(sClass))
        {
          sClass = "unknown_type";          
        }

        // Builds a path-like key such as DialogPositions\DotNET\MyPlugIn_OptionsForm_Options.
        // Changing any part changes the key, and earlier saved positions are no longer found.
        string s = "DialogPositions" + Path.DirectorySeparatorChar +
                    "DotNET" + Path.DirectorySeparatorChar +
                    ((ass == null) ? "" : Path.GetFileNameWithoutExtension(ass.Location)) +
                    "_" + sClass + "_" + sReg;

        return (s);       
      }       
    }

    #endregion
    #region public methods

    #region Attached form event handlers

    /// <summary>
    /// Configure form to look and feel like a Rhino dialog
    /// </summary>
    protected void Form_Load(object sender, EventArgs  e)
    {
      // Skipped in the designer so localization and profile reads never run inside the form
      // editor.
      if ( (AttachedToForm != null)  && !AttachedFormDesignMode)
      {
        // Localize the form
        DoLocalize(AttachedToForm);

        if (SaveFormPositionAndSize)
        {
          MRhinoProfileContext pc = ProfileContext;
          if (null != pc)
          {
            string section = ProfileContextPositionSection;
            if (!string.IsNullOrEmpty(section))
            {
              // Get form size & position values
              int X = AttachedToForm.Location.X;
              // Current values are the defaults. LoadProfileInt leaves them as they are when a key
              // is missing.
              int Y = AttachedToForm.Location.Y;
              int width = AttachedToForm.Width;
              int height = AttachedToForm.Height;

              // Restore position 
              if (pc.LoadProfileInt(section, "X", ref X) && pc.LoadProfileInt(section, "Y", ref Y))
              {
                // Set position
                AttachedToForm.StartPosition = FormStartPosition.Manual;
                // Manual placement is needed, or CenterParent would override the restored location
                // when the form is shown.
                AttachedToForm.Location = new Point(X, Y);

                // Set size if font hasn't  changed                
                Font F = AttachedToForm.Font;
                string sFontName = string.Empty;
                int nFontSize = 0;

                // Only restore form size if the font hasn't changed
                if (F == null || (pc.LoadProfileString(section, "Font name", ref sFontName) && pc.LoadProfileInt(section, "Font height", ref nFontSize)) && string.Compare(F.Name, sFontName, true) == 0 && F.Height == nFontSize)
                {
                  // Only sizable frames get the stored size, so fixed dialogs keep their designed
                  // size.
                  if ( FormHasSizableFrame() &&  pc.LoadProfileInt(section, "width", ref width) && pc.LoadProfileInt(section, "height", ref height))
                  {
                    // The size is clamped to MinimumSize, so a stored value below it can never
                    // shrink the form past its limit.
                    AttachedToForm.Width = Math.Max(AttachedToForm.MinimumSize.Width, width);
                    AttachedToForm.Height = Math.Max(AttachedToForm.MinimumSize.Height, height);
                  }
                }
              }

              // Make sure form is at least patially showing on a screen
              ForceFormOnScreen(AttachedToForm);
            }
          }
        }
      }
    }

    protected bool FormHasSizableFrame()
    {
      return (AttachedToForm != null && 
             (AttachedToForm.FormBorderStyle == FormBorderStyle.Sizable || AttachedToForm.FormBorderStyle == FormBorderStyle.SizableToolWindow));
    }

    /// <summary>
    /// If dialog is not showing properly move it 
    /// </summary>
    private void ForceFormOnScreen(Form form)
    {
      // The screen is picked by overlap with the form's bounds. The primary screen is the
      // fallback.
      Screen scn = Screen.FromRectangle(form.Bounds);
      if (scn == null)
      {
        scn = Screen.PrimaryScreen;
      }

      if (scn != null)
      {
        // Only the top-left corner is tested. A form whose corner is visible is left where it is.
        if (!scn.WorkingArea.Contains(form.Location))
        { 
          // Force form to center of this monitor.  Rhino will push it onto the screen. 
          Point pt = scn.WorkingArea.Location;
          // The form is centred on an axis only if it fits on that axis. Otherwise it is aligned
          // to the working-area edge. Example: area 1920 wide and form 800 gives X = area.X + 560.
          if (form.Width < scn.WorkingArea.Width)
          {
            pt.X = scn.WorkingArea.X + (scn.WorkingArea.Width - form.Width) / 2;
          }
          if (form.Height < scn.WorkingArea.Height)
          {
            pt.Y = scn.WorkingArea.Y + (scn.WorkingArea.Height - form.Height) / 2;
          }

          form.Location = pt;
        }
      }
    }

    /// <summary>
    /// Saves position, size and font of the attached form when it closes
    /// </summary>
    private void Form_FormClosing(object sender, FormClosingEventArgs e)
    {   
      // Save the Form's size and position information.
      if (AttachedToForm != null && SaveFormPositionAndSize)
      {
        // Keys written here must match the names read in Form_Load ("X", "Y", "width", "height",
        // "Font name", "Font height").
        MRhinoProfileContext pc = ProfileContext;
        if (null != pc)
        {
          string s = ProfileContextPositionSection;
          if (!string.IsNullOrEmpty(s))
          {
            Rectangle bounds = AttachedToForm.Bounds;

            // Store position & last size
            pc.SaveProfileInt(s, "X", AttachedToForm.Location.X);
            pc.SaveProfileInt(s, "Y", AttachedToForm.Location.Y);
            pc.SaveProfileInt(s, "width", AttachedToForm.Width);
            pc.SaveProfileInt(s, "height", AttachedToForm.Height);

            // Save font name & size
            Font F = AttachedToForm.Font;
            if (F != null)
            {
              pc.SaveProfileString(s, "Font name", F.Name);
              pc.SaveProfileInt(s, "Font height", F.Height);
            }
          }
        }
      }
    }

    /// <summary>
    /// Called when a from has completely closed.  
    /// </summary>
    protected void Form_FormClosed(object sender, FormClosedEventArgs e)
    {    
      // Force garbage collection.  Use for dialogs that have *.Show(this) on shared display objects like points and curves   
      GC.Collect();
      // Collecting and then waiting for finalizers frees display objects from modeless dialogs
      // right after close, not at some later collection.
      GC.WaitForPendingFinalizers();
    }

    /// <summary>
    /// Bring form to front when it gets activated
    /// </summary>
    private void Form_Activated(object sender, EventArgs e)
    {
      if (AttachedToForm != null)
      {
        AttachedToForm.BringToFront();
      }
    }

    #endregion

    #region Attached user control event handlers

    /// <summary>
    /// User controls only get localized. Their position and size are never saved or restored.
    /// </summary>
    protected void UserControl_Load(object sender, EventArgs e)
    {
      if ( (AttachedToUserControl != null) && !(AttachedUserControlDesignMode))
      {
        // Localize the form
        DoLocalize(AttachedToUserControl);       
      }
    }

    #endregion

    /// <summary>
    /// Localize user interface controls
    /// </summary>
    public void DoLocalize(Control control)
    {
      // The design-mode check is repeated here because DoLocalize is public and can be called with
      // any control.
      if ( control != null && ! (GetDesignMode(control)))
      {
        FlamingoNXtNet.UI.Localization.LocalizeForm(control);
      }
    }

    #endregion

    #region Component Designer generated code

    private IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new Container();
    }
    
    #endregion

  }
}
