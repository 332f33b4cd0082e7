/*
 * Wraps a given control in a ToolStripControlHost that becomes the only item of an auto-closing
 * ToolStripDropDown, so the control can be shown as a dropdown. The dropdown's opening, opened,
 * closing and closed events are re-raised as this component's own events. The nested host passes
 * ToolStripControlHost's hooks for subscribing to and unsubscribing from the control's events out
 * through its own events. The component then raises those hooks again as SubscribeToControlEvents
 * and UsubscribeToControlEvents. Both constructors run InitializeComponent and then
 * InitializeDropDownControlComponent, and Dispose releases the dropdown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MIROZO.WinForms
{
  /// <summary>
  /// This component simulates a dropdown. Use it for controls that didn't implement it.
  /// </summary>
  public class DropDownControlComponent : System.ComponentModel.Component
  {
    protected int m_DropDownWidth = 250;
    protected int m_DropDownHeight = 250;
    protected DropDownControlComponent.DropDownControlComponentHost m_DropDownControlComponentHost;
    protected System.Windows.Forms.ToolStripDropDown m_ToolStripDropDown;

    public DropDownControlComponent(System.Windows.Forms.Control control) 
    {
      this.InitializeComponent();
      this.InitializeDropDownControlComponent(control);
    }
    /// <summary>
    /// Registering with the given container lets the container's Dispose also dispose this
    /// component, and through it the dropdown.
    /// </summary>
    public DropDownControlComponent(System.ComponentModel.IContainer container, System.Windows.Forms.Control control)
    {  
      ///
      /// Required for Windows.Forms Class Composition Designer support
      ///
      container.Add(this);
      this.InitializeComponent();
      this.InitializeDropDownControlComponent(control);
    }
    protected void InitializeDropDownControlComponent(System.Windows.Forms.Control control)
    {
      // The component keeps no separate reference to the caller's control, so the hosted control
      // is reached only through this host.
      m_DropDownControlComponentHost = new DropDownControlComponentHost(control);
      m_ToolStripDropDown = new System.Windows.Forms.ToolStripDropDown();
      // The host is the dropdown's only item, so the dropdown shows nothing but the wrapped
      // control.
      m_ToolStripDropDown.Items.Add(m_DropDownControlComponentHost);
      // With AutoClose on, the dropdown closes by itself when the user clicks outside it or it
      // loses focus, which raises the Closing and Closed events forwarded below.
      m_ToolStripDropDown.AutoClose = true;

      m_ToolStripDropDown.Opening += new System.ComponentModel.CancelEventHandler(ToolStripDropDown_Opening);
      m_ToolStripDropDown.Opened += new System.EventHandler(ToolStripDropDown_Opened);
      m_ToolStripDropDown.Closing += new ToolStripDropDownClosingEventHandler(ToolStripDropDown_Closing);
      m_ToolStripDropDown.Closed += new ToolStripDropDownClosedEventHandler(ToolStripDropDown_Closed);

      // For control-event hooks, ToolStripControlHost calls the host's overrides, the host raises
      // its events, and these handlers pass the same control on to the component's public events.
      m_DropDownControlComponentHost.SubscribeToControlEvents
                    += new DropDownControlComponentHost.SubscribeControlEvents(this.DropDownControlComponentHost_SubscribeToControlEvents);
      m_DropDownControlComponentHost.UsubscribeToControlEvents
                    += new DropDownControlComponentHost.SubscribeControlEvents(this.DropDownControlComponentHost_UsubscribeToControlEvents);
      //making sure everything is shut down
      this.DropDownControlComponentHost_UsubscribeToControlEvents(control);
    }

    /// <summary>
    /// Each forwarder passes the dropdown's sender and arguments unchanged, so subscribers see the
    /// ToolStripDropDown as sender, and a handler that sets e.Cancel to true stops the opening.
    /// </summary>
    protected void ToolStripDropDown_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (DropDownOpening != null)  DropDownOpening(sender, e);
    }
    protected void ToolStripDropDown_Opened(object sender, System.EventArgs e)
    {
      if (DropDownOpened != null) DropDownOpened(sender, e);
    }
    /// <summary>
    /// The closing arguments are shared as well, so setting e.Cancel keeps the dropdown open, and
    /// e.CloseReason tells why it is closing.
    /// </summary>
    protected void ToolStripDropDown_Closing(object sender, System.Windows.Forms.ToolStripDropDownClosingEventArgs e)
    {
      if (DropDownClosing != null) DropDownClosing(sender, e);
    }
    protected void ToolStripDropDown_Closed(object sender, System.Windows.Forms.ToolStripDropDownClosedEventArgs e)
    {
      if (DropDownClosed != null) DropDownClosed(sender, e);
    }

    /// <summary>
    /// Raised after the base host has removed its own handlers from the control; this is the point
    /// to detach whatever was attached on SubscribeToControlEvents.
    /// </summary>
    protected void DropDownControlComponentHost_UsubscribeToControlEvents(System.Windows.Forms.Control control)
    {
      if (this.UsubscribeToControlEvents != null) this.UsubscribeToControlEvents(control);
    }
    protected void DropDownControlComponentHost_SubscribeToControlEvents(System.Windows.Forms.Control control)
    {
      if (this.SubscribeToControlEvents != null) this.SubscribeToControlEvents(control);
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
      if( disposing && components != null )
      {
        components.Dispose();
      }
      // Disposing the dropdown disposes its items, so the host and the hosted control with it.
      if( disposing && m_ToolStripDropDown != null )
      {
        m_ToolStripDropDown.Dispose();
      }
      base.Dispose( disposing );
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
    }
    #endregion Component Designer generated code


    // We use a toolstrip control host to host our control
    protected class DropDownControlComponentHost : System.Windows.Forms.ToolStripControlHost
    {
      /// <summary>
      /// The base constructor records the control as the host's Control and takes over its
      /// placement inside the dropdown.
      /// </summary>
      public DropDownControlComponentHost(System.Windows.Forms.Control control) : base(control) { }
      
      /// <summary>
      /// This delegate is nested in the host and is a different type from the component's delegate
      /// of the same name; the component's handlers only need a matching signature to subscribe.
      /// </summary>
      public delegate void SubscribeControlEvents(System.Windows.Forms.Control control);
      public event SubscribeControlEvents SubscribeToControlEvents;
      public event SubscribeControlEvents UsubscribeToControlEvents;
      
      /// <summary>
      /// Calling base first puts ToolStripControlHost's own wiring on the control in place before
      /// outside subscribers are told to add theirs.
      /// </summary>
      protected override void OnSubscribeControlEvents(System.Windows.Forms.Control control)
      {
        base.OnSubscribeControlEvents(control);
        if (this.SubscribeToControlEvents != null) this.SubscribeToControlEvents(control);
      }
      protected override void OnUnsubscribeControlEvents(System.Windows.Forms.Control control)
      {
        base.OnUnsubscribeControlEvents(control);
        if (this.UsubscribeToControlEvents != null) this.UsubscribeToControlEvents(control);
      }
    }

    #region ToolStripDropDown events
    //we're going to mimic the dropdown events
    public delegate void SubscribeControlEvents(System.Windows.Forms.Control control);
    public event System.ComponentModel.CancelEventHandler DropDownOpening;
    public event System.EventHandler DropDownOpened;
    public event System.Windows.Forms.ToolStripDropDownClosingEventHandler DropDownClosing;
    public event System.Windows.Forms.ToolStripDropDownClosedEventHandler DropDownClosed;

    /// <summary>
    /// These let owners attach and detach handlers on the hosted control at the same points where
    /// the host itself subscribes and unsubscribes.
    /// </summary>
    public event SubscribeControlEvents SubscribeToControlEvents;
    public event SubscribeControlEvents UsubscribeToControlEvents;
    #endregion ToolStripDropDown events
  }
}
