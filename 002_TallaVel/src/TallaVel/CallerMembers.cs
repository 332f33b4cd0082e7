using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace TallaVel
{
  // Members that the plug-ins (005 and 006) call on the wrappers and that no part of the first commit holds.

  public partial struct ArNxtUtil
  {
    /// <summary>
    /// The values that mean "not set" (as the host's own unset values).
    /// </summary>
    public const float UNSET_FLOAT = -1.234321e+38f;
    public const double UNSET_VALUE = -1.23432101234321e+308;
    public static readonly ArNxtColor UNSET_COLOR = new ArNxtColor(UNSET_FLOAT, UNSET_FLOAT, UNSET_FLOAT, UNSET_FLOAT);

    /// <summary>
    /// The toolkit's version: this assembly's.
    /// </summary>
    public static string ToolkitVersionString()
    {
      return typeof(ArNxtUtil).Assembly.GetName().Version.ToString();
    }

    /// <summary>
    /// A thumbnail of the file sFileName: the file's image when it is one, else the toolkit's thumbnail of the
    /// material the file holds (its colour on the preview sphere), else null. clrBackground is left as it is.
    /// </summary>
    public static Bitmap ThumbnailFromFile(string sFileName, ref Color clrBackground)
    {
      try
      {
        using (Image image = Image.FromFile(sFileName))
        {
          return new Bitmap(image);
        }
      }
      catch (Exception e)
      {
        using (MArMaterial material = new MArMaterial())
        {
          if (1 == material.Read(sFileName) && material.GenThumbnail())
          {
            return material.ThumbnailBitmap();
          }
        }
        WriteToThumbnailLogFile(sFileName + ": " + e.Message);
        return null;
      }
    }

    /// <summary>
    /// The host stand-in's windows are not the operating system's: there is no window to bring forward.
    /// </summary>
    public static bool RestoreAndActivateMainApplicationWindow(IntPtr hWnd)
    {
      return false;
    }
  }

  public partial class MArDoc
  {
    /// <summary>
    /// Grows plant in the scene: its meshes become meshes of the document. The number of meshes added.
    /// </summary>
    public unsafe int MakePlant(MArPlant plant)
    {
      CArDoc* ptr = Mutable("MakePlant");
      if (null == plant || null == plant.m_cptr || null == plant.m_cptr->m_pPlantDef)
      {
        return 0;
      }
      CArPlantDef* def = plant.m_cptr->m_pPlantDef;
      float* values = stackalloc float[6] { def->m_fScale, def->m_fTrunkHeight, def->m_fThickness, def->m_fLength, def->m_fFullness, def->m_iNumTrunks };
      return ArNxtToolkitApi.ArDoc_MakePlant(ptr, plant.m_cptr, values, 6);
    }
  }

  public partial class MArToolkit
  {
    /// <summary>
    /// Reloads the images the toolkit uses itself (its preview scenes): the stand-in has none.
    /// </summary>
    public void ReloadAllInternalImages()
    {
    }

    /// <summary>
    /// The material sName of the material library sLibrary (the toolkit's XML of materials), converted to a
    /// material of its own; null when the library has no such material.
    /// </summary>
    public unsafe MArMaterial ConvertOldMaterial(string sLibrary, string sName)
    {
      MArMaterial material = new MArMaterial();
      fixed (char* lib = sLibrary, name = sName)
      {
        if (null == lib || null == name || 1 > Module1.ReadLibraryMaterial(lib, name, material.m_ptr))
        {
          material.Dispose();
          return null;
        }
      }
      return material;
    }

    /// <summary>
    /// Converts the legacy material library sFileName into a material library beside it (the same name, .xml),
    /// reporting to pNotify. bEmbed and bPreview (embedding the images, making previews) are left to the
    /// library's materials. 1 when converted, else 0 or a negative error code.
    /// </summary>
    public int ConvertOldMaterialLib(string sFileName, bool bEmbed, bool bPreview, MConvertMaterialLibNotify pNotify)
    {
      return ConvertMaterialLibrary(sFileName, Path.GetTempFileName(), Path.ChangeExtension(sFileName, ".xml"), pNotify);
    }
  }

  public partial class MArXmlWriter
  {
    IntPtr m_closedText;

    /// <summary>
    /// Closes the text and gives its bytes (UTF-8): a buffer the writer keeps until it is disposed, and their
    /// count in iLength. Zero (and iLength 0) when nothing was written.
    /// </summary>
    public unsafe IntPtr Close(ref int iLength)
    {
      byte[] bytes = CloseToByteArray();
      iLength = null == bytes ? 0 : bytes.Length;
      if (null == bytes)
      {
        return IntPtr.Zero;
      }
      FreeClosedText();
      m_closedText = Marshal.AllocHGlobal(Math.Max(1, bytes.Length));
      Marshal.Copy(bytes, 0, m_closedText, bytes.Length);
      return m_closedText;
    }

    void FreeClosedText()
    {
      if (IntPtr.Zero != m_closedText)
      {
        Marshal.FreeHGlobal(m_closedText);
        m_closedText = IntPtr.Zero;
      }
    }

    ~MArXmlWriter()
    {
      FreeClosedText();
      Dispose(false);
    }
  }

  public partial class MArMapping
  {
    /// <summary>
    /// A mapping of type iType placed at origin on the axes z and x (y completes them), scaled by scale along x,
    /// y and z: its matrix takes the mapping's space to the world. 1 when set.
    /// </summary>
    public unsafe int Init(int iType, ArNxt3fPoint origin, ArNxt3fVector z, ArNxt3fVector x, ArNxt3fVector scale)
    {
      CArMapping* ptr = m_ptr;
      if (null == ptr)
      {
        throw new MIROZO.ConstException("MArMapping", "Init");
      }
      NativeMethods.CArMapping_Init(ptr, iType, 0, 0, 0, 0);
      ArNxt3fVector y = new ArNxt3fVector(z.m_y * x.m_z - z.m_z * x.m_y, z.m_z * x.m_x - z.m_x * x.m_z, z.m_x * x.m_y - z.m_y * x.m_x);
      ptr->m_Origin = origin;
      ptr->m_ZAxis = z;
      ptr->m_XAxis = x;
      ptr->m_YAxis = y;
      float* m = ptr->m_fMatrix;
      ArNxt3fVector[] axes = { x, y, z };
      float[] s = { scale.m_x, scale.m_y, scale.m_z };
      for (int col = 0; col < 3; col++)
      {
        m[col] = axes[col].m_x * s[col];
        m[4 + col] = axes[col].m_y * s[col];
        m[8 + col] = axes[col].m_z * s[col];
      }
      m[3] = origin.m_x;
      m[7] = origin.m_y;
      m[11] = origin.m_z;
      m[15] = 1f;
      ptr->m_bHasMatrix = 1;
      return 1;
    }
  }

  public partial class MCheckV2Registry
  {
    /// <summary>
    /// The value sName, as text (a DWORD as its decimal digits), from the user's keys first, then the machine's
    /// (the language keys when bLanguageKey). False when neither has it.
    /// </summary>
    public unsafe bool FetchString(bool bLanguageKey, string sName, ref string sValue)
    {
      if (string.IsNullOrEmpty(sName) || null == m_cptr)
      {
        return false;
      }
      foreach (RegistryKey key in Keys(bLanguageKey))
      {
        object value = key.GetValue(sName);
        if (value is string || value is int)
        {
          sValue = value.ToString();
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// The paths sPrefix-00, sPrefix-01 ... (as many as the DWORD sCountName says) from the user's and the
    /// machine's keys, each once (case ignored).
    /// </summary>
    public unsafe void BuildPathList(string sCountName, string sPrefix, ref List<string> list)
    {
      if (null == list)
      {
        return;
      }
      list.Clear();
      if (string.IsNullOrEmpty(sCountName) || string.IsNullOrEmpty(sPrefix) || null == m_cptr)
      {
        return;
      }
      CStringArray paths = default(CStringArray);
      foreach (RegistryKey key in Keys(false))
      {
        int count = key.GetValue(sCountName) is int n ? n : 0;
        for (int i = 0; i < count; i++)
        {
          if (key.GetValue(string.Format("{0}-{1:d2}", sPrefix, i)) is string path && 0 < path.Length)
          {
            fixed (char* s = path)
            {
              Module1.AddStringIfMissing(s, &paths);
            }
          }
        }
      }
      for (int i = 0; i < Module1.StringArrayGetSize(&paths); i++)
      {
        list.Add(new string(Module1.CString_GetString((ATL.du*)Module1.StringArrayElementAt(&paths, i))));
      }
      Module1.ClearStringArray(&paths);
      Module1.FreeNative(paths.m_pData);
    }

    unsafe IEnumerable<RegistryKey> Keys(bool bLanguageKey)
    {
      IntPtr user = bLanguageKey ? m_cptr->m_hUserLanguageKey : m_cptr->m_hUserKey;
      IntPtr machine = bLanguageKey ? m_cptr->m_hMachineLanguageKey : m_cptr->m_hMachineKey;
      List<RegistryKey> keys = new List<RegistryKey>();
      foreach (IntPtr h in new[] { user, machine })
      {
        if (IntPtr.Zero != h)
        {
          keys.Add((RegistryKey)GCHandle.FromIntPtr(h).Target);
        }
      }
      return keys;
    }
  }

  public partial class MArView
  {
    /// <summary>
    /// Writes the rendered image (and the view's camera) to the toolkit's native image file sFileName. 1 when
    /// written, 0 before a render, a negative error code when the file cannot be written.
    /// </summary>
    public unsafe int WriteNativeFile(string sFileName)
    {
      fixed (char* name = sFileName)
      {
        return ArNxtToolkitApi.ArView_WriteNativeFile(m_cptr, name);
      }
    }
  }

  public partial class MArPlant
  {
    /// <summary>
    /// A plant of no document.
    /// </summary>
    public MArPlant() : this((MArDoc)null)
    {
    }
  }

  public partial class MArLight
  {
    /// <summary>
    /// Makes the light goniometric, its distribution read from the photometric (IES) file sFileName. True when the
    /// file exists.
    /// </summary>
    public unsafe bool LoadGoniometry(string sFileName)
    {
      CArLight* ptr = Mutable("LoadGoniometry");
      if (string.IsNullOrEmpty(sFileName) || !File.Exists(sFileName))
      {
        return false;
      }
      Module1.SetChars(ptr->m_szFileName, sFileName, 260);
      ptr->m_iDistribution = (int)kDistribution.kGoniometric;
      ptr->_fFlags |= (int)kFlags.kBrightnessFromFile;
      return true;
    }
  }

  public partial class MArMaterialImage
  {
    unsafe CArMaterialImage* MutableImage(string name)
    {
      if (null == m_ptr)
      {
        throw new MIROZO.ConstException("MArMaterialImage", name);
      }
      return m_ptr;
    }

    public unsafe int MapType
    {
      get { return m_cptr->m_iMapType; }
      set { MutableImage("MapType")->m_iMapType = value; }
    }

    public unsafe float TileX
    {
      get { return m_cptr->m_fTileX; }
      set { MutableImage("TileX")->m_fTileX = value; }
    }

    public unsafe float TileY
    {
      get { return m_cptr->m_fTileY; }
      set { MutableImage("TileY")->m_fTileY = value; }
    }

    public unsafe float OffsetX
    {
      get { return m_cptr->m_fOffsetX; }
      set { MutableImage("OffsetX")->m_fOffsetX = value; }
    }

    public unsafe float OffsetY
    {
      get { return m_cptr->m_fOffsetY; }
      set { MutableImage("OffsetY")->m_fOffsetY = value; }
    }

    public unsafe float Rotation
    {
      get { return m_cptr->m_fRotation; }
      set { MutableImage("Rotation")->m_fRotation = value; }
    }

  }
}
