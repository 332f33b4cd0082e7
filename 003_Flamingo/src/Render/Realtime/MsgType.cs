namespace Flamingo.Render.Realtime
{
  /// <summary>
  /// The messages the live preview's worker thread takes from its queue.
  /// </summary>
  public enum MsgType
  {
    kRender,
    kStop,
    kPause,
    kResume,
    kKill,
    kChangeMaterial
  }
}
