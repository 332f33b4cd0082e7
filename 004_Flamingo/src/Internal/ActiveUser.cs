using System.Security.Principal;

namespace Flamingo.Internal
{
  /// <summary>The rights of the user who runs the host.</summary>
  static class ActiveUser
  {
    /// <summary>True when the process runs with administrator rights.</summary>
    public static bool IsAdministrator
    {
      get
      {
        using (var identity = WindowsIdentity.GetCurrent())
          return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
      }
    }

    /// <summary>
    /// True when the user may install for the machine: with no elevation prompt here, only an
    /// administrator can.
    /// </summary>
    public static bool CanInstall
    {
      get { return IsAdministrator; }
    }
  }
}
