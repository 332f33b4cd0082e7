/*
 * Base for dialog view models that create and drive their own WPF window. The constructor wires
 * the OK, Cancel and Help commands to virtual handlers. CreateWindowAndAttach finds a window class
 * by name and creates it, then hands it to ConnectToWindow, which localizes the window, saves and
 * restores its position, binds it to this object and sets its owner. ShowDialog runs the window
 * modally and turns its DialogResult into a Rhino command result. A window must be attached before
 * the button handlers or CommandResult do anything.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Flamingo.UI;
using Rhino.UI;
using RhinoWindows;
using RhinoWindows.Input;
using RhinoWindows.WindowsLocalization;
using System.Windows;

namespace Flamingo.ViewModel 
{
  public abstract class ViewModelBase : NotificationObject
  {
    protected ViewModelBase()
    {
      OK = new DelegateCommand(OkButtonClicked, null);
      Cancel = new DelegateCommand(CancelButtonClicked, null);
      Help = new DelegateCommand(HelpButtonClicked, null);
    }

    public virtual bool OkToClose()
    {
      return true;
    }

    /// <summary>
    /// The position is restored once the window's native handle exists and is saved as the window
    /// closes. When no owner is given, the Rhino main window becomes the owner.
    /// </summary>
    public void ConnectToWindow(Window window, Window owner )
    {
      if( null == window )
        throw new ArgumentNullException("window","You must provide a window to connect to");

      window.LocalizeContentControl(string.Empty);
      window.SourceInitialized += windowSourceInitialized;
      window.Closing += WindowClosing;

      m_window = window;
      // Goes through the Window property, so m_window must be assigned first.
      Window.DataContext = this;

      if (null == owner)
        window.MakeRhinoMainWindowTheOwner();
      else
        window.Owner = owner;
    }

    void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      var window = sender as Window;
      if( null != window )
        window.SavePosition();
    }

    void windowSourceInitialized(object sender, EventArgs e)
    {
      var window = sender as Window;
      if( null != window )
        window.RestorePosition();
    }

    public Window CreateWindowAndAttach( string windowClassName, Window owner )
    {
      // Searches only the public types of the assembly that declares the concrete view model,
      // comparing names without regard to case; the first match wins.
      var type = GetType().Assembly.GetExportedTypes().FirstOrDefault(t => t.Name.Equals(windowClassName, StringComparison.OrdinalIgnoreCase));

      if( null == type )
        throw new Exception( "Unable to find class with name " + windowClassName );

      // A matching type that is not a Window gives null here, and ConnectToWindow then throws
      // ArgumentNullException.
      var window = Activator.CreateInstance(type) as Window;

      ConnectToWindow(window, owner);
      return window;
    }

    public Window CreateWindowAndAttach(string windowClassName)
    {
      return CreateWindowAndAttach(windowClassName, null);
    }

    public Window CreateApplicationWindowAndAttach(string windowClassName)
    {
      return CreateWindowAndAttach(windowClassName);
    }

    public Rhino.Commands.Result ShowDialog(string windowClassName)
    {
      // Each call creates a fresh window and replaces the one stored before.
      CreateWindowAndAttach(windowClassName);
      Window.ShowDialog();
      return CommandResult;
    }

    public Rhino.Commands.Result ShowApplicationDialog(string windowClassName)
    {
      return ShowDialog(windowClassName);
    }

    public Rhino.Commands.Result ShowDialog(string windowClassName, Window owner)
    {
      CreateWindowAndAttach(windowClassName,owner);
      Window.ShowDialog();
      return CommandResult;
    }

    public virtual void OkButtonClicked()
    {
      if (null == Window)
        return;

      // The result is cleared first, so when OkToClose refuses, the window stays open with no
      // result set.
      Window.DialogResult = null;
      if (!OkToClose())
        return;

      Window.DialogResult = true;
      Window.Close();
    }

    public virtual void CancelButtonClicked()
    {
      if (null == Window)
        return;

      Window.DialogResult = false;
      Window.Close();
    }

    public virtual void HelpButtonClicked()
    {
      if (FlamingoHelp.ShowHelpForCurrentFlamingoCommand())
        return;

      UI.MessageBox.Show(Rhino.UI.Localization.LocalizeString("Help not specified for this item yet", 443), Rhino.UI.Localization.LocalizeString("Help Button", 444));
    }
    private Window m_window;
    public virtual Window Window
    {
      get { return m_window; }
    }

    
    public System.Windows.Input.ICommand OK { get; private set; }
    public System.Windows.Input.ICommand Cancel { get; private set; }
    public System.Windows.Input.ICommand Help { get; private set; }
    public bool InDesignMode
    {
      // Asks WPF whether the code is running inside a designer, so constructors can show
      // placeholder text instead of live data.
      get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
    }

    public Rhino.Commands.Result CommandResult
    {
      get
      {
        // With no attached window the result is Failure. A DialogResult of true gives Success,
        // while false or null, as after Cancel or closing the window, gives Cancel.
        if (null == Window)
          return Rhino.Commands.Result.Failure;

        if (true == Window.DialogResult)
          return Rhino.Commands.Result.Success;

        return Rhino.Commands.Result.Cancel;
      }
    }
  }
}
