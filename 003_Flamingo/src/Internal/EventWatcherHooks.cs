/*
 * Provides a one-time initialization guard: the first Initialize call sets the flag, and later
 * calls return at once.
 */
using Rhino;
using Rhino.UI;

namespace Flamingo.Internal
{
  internal static class EventWatcherHooks
  {
    private static bool g_initialized;
    public static void Initialize()
    {
      if( g_initialized )
        return;
      g_initialized = true;
    }
  }
}
