using System;

namespace Flamingo
{
  /// <summary>
  /// Defines the event arguments for Flamingo document property changes.
  /// </summary>
  public class FlamingoDocumentPropertyChangedEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    /// <param name="doc">The document.</param>
    /// <param name="propertyName">Name of the property.</param>
    public FlamingoDocumentPropertyChangedEventArgs(FlamingoDoc doc, string propertyName)
    {
      Doc = doc;
      PropertyName = propertyName;
    }

    /// <summary>
    /// Gets or sets the changed Flamingo document.
    /// </summary>
    public FlamingoDoc Doc { get; protected set; }
    /// <summary>
    /// Gets or sets the name of the changed property.
    /// </summary>
    public string PropertyName { get; protected set; }
  }

  /// <summary>
  /// Carries the values before and after a change, so handlers can compare them without reading the
  /// document again.
  /// </summary>
  public class FlamingoDocumentPropertyChangedEventArgs<T> : FlamingoDocumentPropertyChangedEventArgs
  {
    public FlamingoDocumentPropertyChangedEventArgs(FlamingoDoc doc, string propertyName, T oldValue, T newValue)
      : base(doc, propertyName)
    {
      OldValue = oldValue;
      NewValue = newValue;
    }
    public T OldValue { get; private set; }
    public T NewValue { get; private set; }
  }

  /// <summary>
  /// Adds the background channel whose property changed, on top of the old and new values.
  /// </summary>
  public class FlamingoBackgroundPropertyChangedEventArgs<T> : FlamingoDocumentPropertyChangedEventArgs<T>
  {
    public FlamingoBackgroundPropertyChangedEventArgs(FlamingoDoc doc, FlamingoBackgroundChannel channel, string propertyName, T oldValue, T newValue)
      : base(doc, propertyName, oldValue, newValue)
    {
      Channel = channel;
    }
    public FlamingoBackgroundChannel Channel { get; protected set; }
  }
}
