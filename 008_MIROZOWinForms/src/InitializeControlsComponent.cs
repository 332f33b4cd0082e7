/*
 * Localizes controls by calling LocalizeForm. An attached Form or UserControl is localized when
 * its Load event fires and the component is not in design mode. A plain attached Control is
 * localized as soon as it is assigned. The Form and UserControl setters move their handlers from
 * the old target to the new one, so only the current target is hooked. When an attached form
 * closes, a full garbage collection runs and waits for pending finalizers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MIROZO.WinForms
{
  /// <summary>
  /// This component localizes all child controls on Load() the attached form or usercontrol or
  /// on localizing any control set to AttachedToControl. The AttachedToForm and AttachedToUserControl
  /// are getting obsolete with this widget
  /// </summary>
  public class InitializeControlsComponent : System.ComponentModel.Component
  {
    protected System.Windows.Forms.Form m_Form = null;
    protected System.Windows.Forms.UserControl m_UserControl = null;
    protected System.Windows.Forms.Control m_Control = null;
    
    public InitializeControlsComponent()
    {
      //This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }
    public InitializeControlsComponent(System.ComponentModel.IContainer container)
    {  
      ///
      /// Required for Windows.Forms Class Composition Designer support
      ///
      container.Add(this);

      InitializeComponent();
    }

    public System.Windows.Forms.Form AttachedToForm
    {
      get
      {
        return m_Form;
      }
      set
      {
        // The reference check makes reassigning the same form a no-op, so its handlers are never
        // added twice.
        if (object.ReferenceEquals(value, this.m_Form) == false)
        {
          if (m_Form != null)
          {
            // Removing with a new delegate works because delegates compare equal by target and
            // method, so this detaches the handlers added when the old form was attached.
            m_Form.Load -= new EventHandler(Form_Load);
            m_Form.FormClosed -= new FormClosedEventHandler(Form_FormClosed);
          }
          m_Form = value;
          if (m_Form != null)
          {
            m_Form.Load += new EventHandler(Form_Load);
            m_Form.FormClosed += new FormClosedEventHandler(Form_FormClosed);
          }
        }
      }
    }

    public System.Windows.Forms.UserControl AttachedToUserControl
    {
      get
      {
        return m_UserControl;
      }
      set
      {
        if (object.ReferenceEquals(value, m_UserControl) == false)
        {
          if (m_UserControl != null)
          {
            m_UserControl.Load -= new EventHandler(UserControl_Load);
          }
          m_UserControl = value;
          if (m_UserControl != null)
          {
            m_UserControl.Load += new EventHandler(UserControl_Load);
          }
        }
      }
    }

    /// <summary>
    /// Unlike the form and user control, this control is localized right away on assignment, with
    /// no Load hook and no design-mode check; assigning the same control again does nothing, and
    /// null just clears it.
    /// </summary>
    public System.Windows.Forms.Control AttachedToControl
    {
      get
      {
        return m_Control;
      }
      set
      {
        if (object.ReferenceEquals(value, m_Control) == false)
        {
          m_Control = value;
          if (m_Control != null)
          {
            Rhino.UI.Localization.LocalizeForm(m_Control);
          }
        }
      }
    }
    
    protected void Form_Load(object sender, EventArgs e)
    {
      // The DesignMode check keeps LocalizeForm from running while the designer loads the form.
      if (AttachedToForm != null && (this.DesignMode == false))
        DoLocalize(AttachedToForm);
    }

    protected void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
      // Collect runs a full collection, and WaitForPendingFinalizers blocks until the finalizers
      // it queued have finished before the handler returns.
      System.GC.Collect();
      System.GC.WaitForPendingFinalizers();
    }
    
    protected void UserControl_Load(object sender, EventArgs e)
    {
      if (AttachedToUserControl != null && (this.DesignMode == false))
        DoLocalize(AttachedToUserControl);
    }
    
    /// <summary>
    /// Shared by both Load handlers; it repeats the design-mode and null checks, so any control can
    /// be passed.
    /// </summary>
    protected void DoLocalize(System.Windows.Forms.Control control)
    {
      if (this.DesignMode == false && control != null)
      {
        Rhino.UI.Localization.LocalizeForm(control);
      }
    }
    
    #region Component Designer generated code
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
    }
    #endregion Component Designer generated code
  }
}
