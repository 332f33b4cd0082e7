namespace Flamingo
{
  /// <summary>
  /// Carries only a Cancel flag that handlers set to stop a render event.
  /// </summary>
  public class FlamingoViewRaytracingEventArgs
  {
    /// <summary>
    /// Gets or sets a value indicating whether the render event should be cancelled
    /// </summary>
    /// <value><c>true</c> if cancel; otherwise, <c>false</c>.</value>
    public bool Cancel { get; set; }

    /// <summary>
    /// The empty
    /// </summary>
    public static readonly FlamingoViewRaytracingEventArgs Empty = new FlamingoViewRaytracingEventArgs();
  }
}
