// Stand-in for the host CAD program's WPF helpers (RhinoWindows, RhinoWindows.WindowsLocalization):
// the view-model base the plug-in's view models derive from, and window helpers (English text kept,
// window positions kept for the session).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;

namespace RhinoWindows
{
  public abstract class NotificationObject : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void RaisePropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
    {
      RaisePropertyChanged(ExtractPropertyName(propertyExpression));
    }

    public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
    {
      var member = propertyExpression?.Body as MemberExpression;
      if (member == null)
        throw new ArgumentException("The expression is not a property access", nameof(propertyExpression));
      return member.Member.Name;
    }
  }
}

namespace RhinoWindows.WindowsLocalization
{
  public static class WpfExtensions
  {
    static readonly Dictionary<string, Rect> g_positions = new Dictionary<string, Rect>();

    // The text of the windows is English already: nothing to replace.
    public static void Localize(Window window, string context)
    {
    }

    public static void LocalizeContentControl(this Window window, string context)
    {
    }

    // The host has no native main window to own the window.
    public static void MakeRhinoMainWindowTheOwner(this Window window)
    {
    }

    public static void SavePosition(this Window window)
    {
      g_positions[window.GetType().FullName] = new Rect(window.Left, window.Top, window.Width, window.Height);
    }

    public static void RestorePosition(this Window window)
    {
      Rect rect;
      if (!g_positions.TryGetValue(window.GetType().FullName, out rect))
        return;
      window.Left = rect.Left;
      window.Top = rect.Top;
      window.Width = rect.Width;
      window.Height = rect.Height;
    }
  }
}
