// Stand-in for the workgroup licence server's COM interop (RhinoLicenseManager), written from the
// calls in 006_FlamingoNXtNet/src/CRhinoLicenseManagerClient.cs and FlamingoLicenseManager.cs. It
// holds the interface alone: no class implements it and no COM server is registered, so the
// plug-in's Type.GetTypeFromProgID("RhinoLicenseManager.RhinoLicense.1") finds nothing and every
// licence request to the server is refused.
using System.Runtime.InteropServices;

namespace RhinoLicenseManager
{
  [ComImport, Guid("7526594C-313A-4E0E-9309-E7A5D17BA301"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IRhinoLicense
  {
    void InitializeManager();

    void SetMainWindow(ref long hwnd);

    int IsInitialized { get; }

    string Transport { get; set; }

    void RequestLicenseFromZoo(string request);

    void RequestLicenseCheckOut();

    void RequestLicenseCheckIn();

    int LicenseId { get; }

    string DieMsgComputerName { get; }

    string DieMsgUserName { get; }

    string DieMsgSerialNumber { get; }

    void FlushMessageQueue();
  }
}
