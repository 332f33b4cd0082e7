/*
 * Event arguments with a Cancel flag that starts false. The generic form adds a settable current
 * value and a read-only new value.
 */
using System;

namespace FlamingoNXtNet.EventWatchers
{
  class EventWatcherArgs : EventArgs
  {
    public EventWatcherArgs()
    {
      Cancel = false;
    }

    public bool Cancel { get; set; }
  }

  class EventWatcherArgs<T> : EventWatcherArgs
  {
    private readonly T m_new_value;

    public EventWatcherArgs(T currentValue, T newValue)
    {
      CurrentValue = currentValue;
      // The new value is stored in a readonly field, so handlers cannot change it, while
      // CurrentValue has a public setter.
      m_new_value = newValue;
    }

    public T CurrentValue { get; set; }

    public T NewValue => m_new_value;
  }
}
