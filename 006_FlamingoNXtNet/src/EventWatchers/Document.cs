using System;

namespace FlamingoNXtNet.EventWatchers
{
  /// <summary>
  /// Defines the object that provides event notification for Flamingo nXt document events.
  /// Subscribe to these events to perform custom customization tasks when one of these events occurs.
  /// </summary>
  internal static class Document
  {
    /// <summary>
    /// Fired when a new document is created.
    /// </summary>
    public static event EventHandler NewDocument; // NewDocument
    /// <summary>
    /// The document is passed as the sender; handlers receive empty event arguments.
    /// </summary>
    internal static void SendNewDocument(CFlamingoNXtArDoc doc)
    {
      if (NewDocument != null) NewDocument(doc, EventArgs.Empty);
    }

    /// <summary>
    /// Fired when a document is about to be closed.
    /// </summary>
    public static event EventHandler Disposing; // Disposing
    internal static void SendDisposing(CFlamingoNXtArDoc doc)
    {
      if (Disposing != null) Disposing(doc, EventArgs.Empty);
    }


    /// <summary>
    /// Fired when the engine value changes.
    /// </summary>
    public static event EventHandler<EventWatcherArgs<int>> EngineChanged;// EngineChanged
    /// <summary>
    /// Raises EngineChanged with the old and new engine values as event arguments; does nothing
    /// when there are no subscribers.
    /// </summary>
    internal static void FireEngineChangedEvent(CFlamingoNXtArDoc doc, int oldValue, int newValue)
    {
      if (null == EngineChanged)
        return;

      EngineChanged(doc, new EventWatcherArgs<int>(oldValue, newValue));
    }

  }
}
