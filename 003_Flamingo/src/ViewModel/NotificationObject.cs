using System;
using System.Linq.Expressions;

namespace Flamingo.ViewModel
{
  /// <summary>
  /// The change-notifying base of the view models (and the place ExtractPropertyName is reached
  /// from), as the host's WPF helpers give it.
  /// </summary>
  public abstract class NotificationObject : RhinoWindows.NotificationObject
  {
    /// <summary>
    /// Announces a property whose value follows from others and changed with them.
    /// </summary>
    protected void RaiseInvalidPropertyValue<T>(Expression<Func<T>> property)
    {
      RaisePropertyChanged(property);
    }
  }
}
