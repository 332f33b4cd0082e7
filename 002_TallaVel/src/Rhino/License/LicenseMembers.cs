using System;
using MIROZO;

namespace Rhino.License
{
  // The licence and CD key members the older plug-in (006) calls. What a licence allows is the toolkit's validation,
  // which refuses (no licence server or key is here); the records' own values are read and set as they are.

  public partial class MMirozoLicense
  {
    unsafe TelriRioLicense* Mutable(string name)
    {
      if (null == m_ptr)
      {
        throw new ConstException("MMirozoLicense", name);
      }
      return m_ptr;
    }

    public unsafe bool IsValid(bool bCheckExpiration)
    {
      return ArNxtToolkitApi.ArLicense_Validate(12, Mutable("IsValid")) > 0;
    }

    public unsafe void GetNodeType(ref NodeType nodeType)
    {
      nodeType = (NodeType)Mutable("GetNodeType")->m_node_type;
    }

    public unsafe bool GetTransportFormat(ref string sTransport)
    {
      return ArNxtToolkitApi.ArLicense_Validate(13, Mutable("GetTransportFormat")) > 0;
    }

    public unsafe bool ParseTransportFormat(string sTransport)
    {
      return ArNxtToolkitApi.ArLicense_Validate(14, Mutable("ParseTransportFormat")) > 0;
    }

    public unsafe bool InstallNewLicense(NodeType nodeType, string sCDKey, int iDays, bool bWrite)
    {
      return ArNxtToolkitApi.ArLicense_Validate(15, Mutable("InstallNewLicense")) > 0;
    }

    /// <summary>
    /// Takes the CD key sCDKey; false (and no key) when the toolkit does not accept it.
    /// </summary>
    public unsafe bool SetCDKey(string sCDKey)
    {
      return ArNxtToolkitApi.ArLicense_Validate(16, Mutable("SetCDKey")) > 0;
    }

    public unsafe void SetLicenseFilePath(string sPath)
    {
      TelriRioLicense* ptr = Mutable("SetLicenseFilePath");
      Utilities.SetString(&ptr->m_sLicenseFilePath, sPath);
    }
  }

  public partial class MMirozoCdKey3
  {
    /// <summary>
    /// The CD key sKey: kept as given; what it encodes is known only once the toolkit validates it.
    /// </summary>
    public unsafe MMirozoCdKey3(string sKey) : this()
    {
      // this() sees this assembly as its caller; the caller of this constructor is checked here.
      Module1.CheckCallingAssembly(System.Reflection.Assembly.GetCallingAssembly());
      Module1.SetChars(m_ptr->m_szKey, sKey, 64);
    }

    unsafe FenbeVo3* Key(string name)
    {
      if (null == m_cptr)
      {
        throw new ConstException("MMirozoCdKey3", name);
      }
      return m_cptr;
    }

    public unsafe bool GetCDKey(ref string sKey)
    {
      FenbeVo3* key = Key("GetCDKey");
      if (0 == key->m_bInitialized)
      {
        return false;
      }
      sKey = new string(key->m_szKey);
      return true;
    }

    public unsafe bool GetSerialNumber(ref string sSerial)
    {
      FenbeVo3* key = Key("GetSerialNumber");
      sSerial = key->m_iSerialNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
      return 0 != key->m_bInitialized;
    }

    public unsafe bool GetLanguageName(ref string sLanguage)
    {
      FenbeVo3* key = Key("GetLanguageName");
      sLanguage = ((Language)key->m_iLanguage).ToString();
      return 0 != key->m_bInitialized;
    }

    public unsafe bool GetInstallationTypeName(ref string sType)
    {
      FenbeVo3* key = Key("GetInstallationTypeName");
      sType = ((InstallationType)key->m_iInstallationType).ToString();
      return 0 != key->m_bInitialized;
    }

    public unsafe bool GetInstallationTypeNumber(ref InstallationType type)
    {
      FenbeVo3* key = Key("GetInstallationTypeNumber");
      type = (InstallationType)key->m_iInstallationType;
      return 0 != key->m_bInitialized;
    }

    public unsafe bool GetProductNumber(ref Product product)
    {
      FenbeVo3* key = Key("GetProductNumber");
      product = (Product)key->m_iProduct;
      return 0 != key->m_bInitialized;
    }

    public unsafe bool GetMajorVersion(ref ushort version)
    {
      FenbeVo3* key = Key("GetMajorVersion");
      version = (ushort)key->m_iMajorVersion;
      return 0 != key->m_bInitialized;
    }

    public unsafe bool GetMinorVersion(ref ushort version)
    {
      FenbeVo3* key = Key("GetMinorVersion");
      version = (ushort)key->m_iMinorVersion;
      return 0 != key->m_bInitialized;
    }

    public unsafe bool GetVersion(ref double version)
    {
      FenbeVo3* key = Key("GetVersion");
      version = key->m_iMajorVersion + key->m_iMinorVersion / 10.0;
      return 0 != key->m_bInitialized;
    }
  }
}
