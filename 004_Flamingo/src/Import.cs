/// <summary>
/// Holds the native library name as a constant, and its private constructor blocks instantiation.
/// </summary>
internal class Import
{
  public const string lib = "Flamingo.Nxt.Rhino_c.dll";
  private Import()
  {
  }
}
