/*
 * Provides static events for document creation, disposal and engine changes. Each internal method
 * raises its event with the document as sender. When there are no subscribers, each method does
 * nothing.
 */
using System;

namespace FlamingoNXtNet.EventWatchers
{
  internal static class Document
  {
    internal static void SendNewDocument(CFlamingoNXtArDoc doc)
    {
      if (NewDocument != null)
        NewDocument(doc, EventArgs.Empty);
    }

    public static event EventHandler NewDocument;

    internal static void SendDisposing(CFlamingoNXtArDoc doc)
    {
      if (Disposing != null)
        Disposing(doc, EventArgs.Empty);
    }

    public static event EventHandler Disposing;

    /// <summary>
    /// The engine has changed
    /// </summary>
    internal static void FireEngineChangedEvent(CFlamingoNXtArDoc doc, int oldValue, int newValue)
    {
      // Returning early when there are no subscribers also avoids allocating the argument object.
      if (EngineChanged == null)
        return;

      // Handlers receive oldValue as CurrentValue and newValue as NewValue.
      EngineChanged(doc, new EventWatcherArgs<int>(oldValue, newValue));
    }

    public static event EventHandler<EventWatcherArgs<int>> EngineChanged;
  }
}
