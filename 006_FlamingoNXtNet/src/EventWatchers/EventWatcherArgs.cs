namespace FlamingoNXtNet.EventWatchers
{
  /// <summary>
  /// EventWatcher event args a handler can cancel; Cancel starts false.
  /// </summary>
  public class EventWatcherArgs : System.EventArgs
  {
    public bool Cancel { get; set; }
  }

  /// <summary>
  /// EventWatcher event args for event with an old and new value.
  /// </summary>
  public class EventWatcherArgs<T> : EventWatcherArgs
  {
    /// <summary>
    /// The current value can be changed by handlers; the new value is read-only.
    /// </summary>
    private T m_current_value;
    private T m_new_value;

    public EventWatcherArgs(T currentValue, T newValue)
    {
      m_current_value = currentValue;
      m_new_value = newValue;
    }

    public T CurrentValue
    {
      get { return m_current_value; }
      set { m_current_value = value; }
    }

    public T NewValue
    {
      get { return m_new_value; }
    }
  }
}
