namespace Rhino.License
{
  // The interfaces of the licence wrappers and the result of MMirozoActivationCode.IsValid, which exist nowhere in
  // the first commit. Nothing calls through the interfaces, so they hold no members.
  public interface IMirozoLicense
  {
  }

  public interface IMirozoCdKey3
  {
  }

  public interface IMirozoActivationCode
  {
  }

  /// <summary>
  /// The native validation result: zero is a valid code, every other value a reason for refusal.
  /// </summary>
  public enum ValidationReturnCodes
  {
    Valid = 0,
    Invalid = 1
  }
}
