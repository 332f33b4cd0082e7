using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;

using TallaVel;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using MIROZO.WinForms;

using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
  /// <summary>
  /// The plug-in's shared helpers on the host's older SDK: the application, document and toolkit
  /// singletons, the chunk codes of the document data, conversions between the toolkit's and the
  /// SDK's values, user data look-ups, and the control and dialog helpers of the pages.
  /// </summary>
  public static class Util
  {
    #region Document chunk codes

    /// <summary>Type code of the plug-in's main document chunk.</summary>
    public const uint FL_TCODE_MAIN_CHUNCK = 0x00020000;

    /// <summary>Type code of an anonymous (user) chunk.</summary>
    public const uint TCODE_ANONYMOUS_CHUNK = 0x40008000;

    #endregion

    #region Application, document and toolkit

    public static CFlamingoNXtNetApp FlamingoNXt()
    {
      return CFlamingoNXtNetApp.App;
    }

    public static CFlamingoNXtArDoc ActiveDoc()
    {
      MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
      return doc == null ? null : FlamingoNXt().ActiveDoc(ref doc);
    }

    public static CFlamingoNXtArDoc ActiveDoc(ref MRhinoDoc doc)
    {
      return FlamingoNXt().ActiveDoc(ref doc);
    }

    public static CFlamingoNXtArToolkit Toolkit()
    {
      return FlamingoNXt().Toolkit;
    }

    public static CFlamingoNXtNetSettings AppSettings
    {
      get { return FlamingoNXt().AppSettings; }
    }

    /// <summary>The control panel of the dock bar, null until the dock bar is made.</summary>
    public static FlamingoNXtDockBarUserControl ControlPanel
    {
      get { return CFlamingoNXtNetApp.ControlPanel; }
    }

    public static string FindFile(string sFindFile)
    {
      return Toolkit().FindFile(sFindFile);
    }

    public static void GarbageCollect()
    {
      GC.Collect();
      GC.WaitForPendingFinalizers();
    }

    public static bool IsRunningAs64BitProcess
    {
      get { return IntPtr.Size == 8; }
    }

    public static bool RunningInWin64()
    {
      return Environment.Is64BitOperatingSystem;
    }

    /// <summary>
    /// Raised when a document's data has been read (FlamingoNXtNetPlugIn.ReadDocument).
    /// </summary>
    public delegate void FlamingoDocumentReadCompletedEvent(CFlamingoNXtArDoc doc, bool bOpening, MRhinoDoc rdoc, IRhinoFileReadOptions options);

    public static event FlamingoDocumentReadCompletedEvent FlamingoDocumentReadCompleted = null;

    internal static void FireFlamingoDocumentReadCompletedEvent(CFlamingoNXtArDoc doc, bool bOpening, MRhinoDoc rdoc, IRhinoFileReadOptions options)
    {
      if (FlamingoDocumentReadCompleted != null)
        FlamingoDocumentReadCompleted(doc, bOpening, rdoc, options);
    }

    public static string TemporaryFileFolder(bool createIfDoesNotExist)
    {
      string d = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CFlamingoNxtNetDirectoryManager.TelteraFlamingoVerFolder), "temp");
      if (createIfDoesNotExist && !Directory.Exists(d))
        Directory.CreateDirectory(d);
      return d;
    }

    /// <summary>
    /// A file in the temporary folder named after the whole bitmap path, each character that a
    /// file name cannot hold replaced by '$'.
    /// </summary>
    public static string TempFileNameFromBitmapFileName(string fileName)
    {
      try
      {
        string name = fileName;
        foreach (char c in Path.GetInvalidFileNameChars())
          name = name.Replace(c, '$');
        return Path.Combine(TemporaryFileFolder(true), name);
      }
      catch (Exception exception)
      {
        PrintExceptionMessage(exception);
      }
      return string.Empty;
    }

    public static Stream GetEmbeddedResourceStream(string resourceName)
    {
      Stream resourceStream = null;
      try
      {
        if (!string.IsNullOrEmpty(resourceName))
        {
          string str = resourceName[0] == '.' ? resourceName : "." + resourceName;
          Assembly exeAssembly = Assembly.GetExecutingAssembly();
          foreach (string name in exeAssembly.GetManifestResourceNames())
          {
            if (name.Contains(str))
            {
              resourceStream = exeAssembly.GetManifestResourceStream(name);
              break;
            }
          }
        }
      }
      catch (Exception exception)
      {
        PrintExceptionMessage(exception);
      }
      return resourceStream;
    }

    #endregion

    #region Messages

    public static void DisplayExceptionMessageBox(Exception e)
    {
      DisplayExceptionMessageBox(e, null, null, null);
    }

    public static void DisplayExceptionMessageBox(Exception e, IWin32Window parent, string sMessage)
    {
      DisplayExceptionMessageBox(e, parent, sMessage, null);
    }

    public static void DisplayExceptionMessageBox(Exception e, IWin32Window parent, string sMessage, string sCaption)
    {
      if (parent == null)
        parent = RhUtil.RhinoApp().MainWnd();
      if (string.IsNullOrEmpty(sCaption))
        sCaption = Localization.LocalizeString("Flamingo nXt Exception Caught", 807);
      PrintExceptionMessage(e, sMessage);
      MessageBox.Show(parent, e != null ? BuildExceptionString(e, sMessage) : sMessage, sCaption, MessageBoxButtons.OK, e != null ? MessageBoxIcon.Error : MessageBoxIcon.Warning);
    }

    public static void PrintExceptionMessage(Exception e)
    {
      PrintExceptionMessage(e, null);
    }

    public static void PrintExceptionMessage(Exception e, string message)
    {
      RhUtil.RhinoApp().Print(BuildExceptionString(e, message) + "\n");
    }

    private static string BuildExceptionString(Exception e, string message)
    {
      if (string.IsNullOrEmpty(message))
        message = Localization.LocalizeString("General exception occurred", 809);
      if (e == null)
        return message;
      string s = "\n" + string.Format(Localization.LocalizeString("{0}\n\nException: {1}\n\nStack trace:\n{2}\n", 810), message, e.Message, e.StackTrace);
      int count = 0;
      for (Exception inner = e.InnerException; count < 10 && inner != null; inner = inner.InnerException, count++)
        s += string.Format("Inner exception level {0}, exception: {1}\nStack trace:\n{2}\n", count, inner.Message, inner.StackTrace);
      return s;
    }

    public static string MonthToString(int month, bool mixedCaseMonth)
    {
      switch (month)
      {
        case 0: return "Dbg";
        case 1: return mixedCaseMonth ? Localization.LocalizeString("Jan", 776) : Localization.LocalizeString("JAN", 777);
        case 2: return mixedCaseMonth ? Localization.LocalizeString("Feb", 778) : Localization.LocalizeString("FEB", 779);
        case 3: return mixedCaseMonth ? Localization.LocalizeString("Mar", 780) : Localization.LocalizeString("MAR", 781);
        case 4: return mixedCaseMonth ? Localization.LocalizeString("Apr", 782) : Localization.LocalizeString("APR", 783);
        case 5: return mixedCaseMonth ? Localization.LocalizeString("May", 784) : Localization.LocalizeString("MAY", 785);
        case 6: return mixedCaseMonth ? Localization.LocalizeString("Jun", 786) : Localization.LocalizeString("JUN", 787);
        case 7: return mixedCaseMonth ? Localization.LocalizeString("Jul", 788) : Localization.LocalizeString("JUL", 789);
        case 8: return mixedCaseMonth ? Localization.LocalizeString("Aug", 790) : Localization.LocalizeString("AUG", 791);
        case 9: return mixedCaseMonth ? Localization.LocalizeString("Sep", 792) : Localization.LocalizeString("SEP", 793);
        case 10: return mixedCaseMonth ? Localization.LocalizeString("Oct", 794) : Localization.LocalizeString("OCT", 795);
        case 11: return mixedCaseMonth ? Localization.LocalizeString("Nov", 796) : Localization.LocalizeString("NOV", 797);
        case 12: return mixedCaseMonth ? Localization.LocalizeString("Dec", 798) : Localization.LocalizeString("DEC", 799);
        default: return Localization.LocalizeString("Month error", 800);
      }
    }

    /// <summary>Milliseconds into hours, minutes, seconds and hundredths.</summary>
    public static void FomatElapsedTime(uint nElapsedTime, out uint h, out uint m, out uint s, out uint ss)
    {
      s = nElapsedTime / 1000;
      ss = (nElapsedTime - s * 1000) / 10;
      m = s / 60;
      s -= m * 60;
      h = m / 60;
      m -= h * 60;
    }

    public static string ColorToString(Color color, bool includPrefix)
    {
      return string.Format(includPrefix
        ? Localization.LocalizeString("Color (R:{0:d3},G:{1:d3},B:{2:d3})", 804)
        : Localization.LocalizeString("R:{0:d3},G:{1:d3},B:{2:d3}", 805),
        color.R, color.G, color.B);
    }

    public static string UrlEncode(string s)
    {
      return Uri.EscapeDataString(s ?? string.Empty);
    }

    #endregion

    #region Numbers and angles

    public static double MaxDouble { get { return double.MaxValue; } }
    public static double MinDouble { get { return double.MinValue; } }
    public static float MaxFloat { get { return float.MaxValue; } }
    public static float NonZeroFloat { get { return ArNxtUtil.FloatMin; } }
    public static float MinFloat { get { return float.MinValue; } }
    public static int MaxInt { get { return int.MaxValue; } }

    public static bool IsNearZero(double d)
    {
      return d <= OnUtil.On_SQRT_EPSILON && d >= -OnUtil.On_SQRT_EPSILON;
    }

    public static float RadianToDegree(float f)
    {
      return RMAUI_Util.RadianToDegree(f);
    }

    public static double RadianToDegree(double d)
    {
      return (d * 180.0) / Math.PI;
    }

    public static float DegreeToRadian(float f)
    {
      return RMAUI_Util.DegreeToRadian(f);
    }

    public static double DegreeToRadian(double d)
    {
      return RMAUI_Util.DegreeToRadian(d);
    }

    public static decimal ClampDecimal(int i)
    {
      return RMAUI_Util.ClampDecimal(i);
    }

    public static decimal ClampDecimal(float f)
    {
      return RMAUI_Util.ClampDecimal(f);
    }

    public static decimal ClampDecimal(double d)
    {
      return RMAUI_Util.ClampDecimal(d);
    }

    /// <summary>
    /// The angle from v0 to v1 about the axis up, in radians (-π..π): positive when v1 lies
    /// counter-clockwise of v0 seen from the tip of up.
    /// </summary>
    public static double ComputeAngle(IOn3dVector v0, IOn3dVector v1, IOn3dVector up)
    {
      On3dVector a = new On3dVector(v0);
      On3dVector b = new On3dVector(v1);
      a.Unitize();
      b.Unitize();
      double cos = Math.Max(-1.0, Math.Min(1.0, OnUtil.ON_DotProduct(a, b)));
      double angle = Math.Acos(cos);
      if (OnUtil.ON_DotProduct(OnUtil.ON_CrossProduct(a, b), up) < 0.0)
        angle = -angle;
      return angle;
    }

    public static double LongestSideOfBoundingBox(IOnBoundingBox bbox)
    {
      if (bbox == null || !bbox.IsValid())
        return 0.0;
      On3dVector d = bbox.Diagonal();
      return Math.Max(Math.Abs(d.x), Math.Max(Math.Abs(d.y), Math.Abs(d.z)));
    }

    #endregion

    #region Colours and points

    public static Color ArNxtColorToColor(ArNxtColor c, int iAlpha)
    {
      byte r = 0, g = 0, b = 0, a = 0;
      c.GetRGBA(ref r, ref g, ref b, ref a);
      return Color.FromArgb(iAlpha < 0 ? a : Math.Min(255, iAlpha), r, g, b);
    }

    public static Color ArNxtColorToDrawColor(ArNxtColor color)
    {
      return Color.FromArgb(
        Math.Max(0, Math.Min(255, (int)Math.Round(color.m_r * 255.0f, 0))),
        Math.Max(0, Math.Min(255, (int)Math.Round(color.m_g * 255.0f, 0))),
        Math.Max(0, Math.Min(255, (int)Math.Round(color.m_b * 255.0f, 0))));
    }

    public static bool ArNxtColorCompareRGB(ArNxtColor c1, ArNxtColor c2)
    {
      return c1.m_r == c2.m_r && c1.m_g == c2.m_g && c1.m_b == c2.m_b;
    }

    public static OnColor ArNxtColorToOnColor(ArNxtColor c)
    {
      Color color = ArNxtColorToDrawColor(c);
      return new OnColor(color.R, color.G, color.B);
    }

    public static ArNxtColor OnColorToArNxtColor(IOnColor c)
    {
      return new ArNxtColor((byte)c.Red(), (byte)c.Green(), (byte)c.Blue());
    }

    public static Color IOnColorToColor(IOnColor c)
    {
      return Color.FromArgb(c.Red(), c.Green(), c.Blue());
    }

    /// <summary>True when both colours are the same in red, green and blue (as bytes).</summary>
    public static bool CompareArColorToOnColor(ArNxtColor c1, IOnColor c2)
    {
      Color c = ArNxtColorToDrawColor(c1);
      return c.R == c2.Red() && c.G == c2.Green() && c.B == c2.Blue();
    }

    public static ArNxt3fPoint ArNxt3fPointFromOn3dPoint(IOn3dPoint pt)
    {
      return new ArNxt3fPoint(pt.x, pt.y, pt.z);
    }

    public static ArNxt3fVector ArNxt3fVectorFromOn3dVector(IOn3dVector v)
    {
      return new ArNxt3fVector(v.x, v.y, v.z);
    }

    public static On3dVector On3dVectorFromArNxt3fVector(ArNxt3fVector v)
    {
      return new On3dVector(v.m_x, v.m_y, v.m_z);
    }

    public static Point On2dPointToPoint(IOn2dPoint pt)
    {
      return new Point((int)Math.Round(pt.x), (int)Math.Round(pt.y));
    }

    #endregion

    #region Objects, lights and user data

    /// <summary>True when a render mesh can be made from the object.</summary>
    public static bool ObjectIsRenderable(IRhinoObject rhobject)
    {
      return rhobject != null && rhobject.IsMeshable(IOn.mesh_type.render);
    }

    public static bool ObjectIsLightFixture(IRhinoObject rhobject)
    {
      return null != GetLightUserData(rhobject);
    }

    /// <summary>The object's render meshes (none when it has no render mesh yet).</summary>
    public static int GetObjectRenderMeshes(IRhinoObject rhobject, out IOnMesh[] meshes)
    {
      meshes = null;
      if (rhobject == null)
        return 0;
      return rhobject.GetMeshes(IOn.mesh_type.render, out meshes);
    }

    /// <summary>True when every mesh has texture coordinates.</summary>
    public static bool MeshesHaveTCs(IOnMesh[] meshes)
    {
      if (meshes == null)
        return false;
      foreach (IOnMesh mesh in meshes)
      {
        if (mesh == null || !mesh.HasTextureCoordinates())
          return false;
      }
      return true;
    }

    /// <summary>The plug-in's light data written on the light, or null.</summary>
    public static CFlamingoNXtLightUserData GetLightUserData(ref IOnLight onLight)
    {
      if (onLight == null)
        return null;
      CFlamingoNXtParseXMLString parser = new CFlamingoNXtParseXMLString();
      CFlamingoNXtLightUserData userData = new CFlamingoNXtLightUserData();
      if (!parser.ParseUserData(onLight, userData))
        return null;
      CFlamingoNXtArLight light = userData.FlamingoNXtArLight;
      if (light != null && string.IsNullOrEmpty(light.Name) && !string.IsNullOrEmpty(onLight.LightName()))
        light.Name = onLight.LightName();
      return userData;
    }

    /// <summary>
    /// The plug-in's light data of an object: read from the light of a light object, else from the
    /// object's attributes (an object tagged as a light).
    /// </summary>
    public static CFlamingoNXtLightUserData GetLightUserData(IRhinoObject rhobject)
    {
      if (rhobject == null)
        return null;
      if (IOn.object_type.light_object == rhobject.ObjectType())
      {
        IRhinoLight light = MRhinoLight.ConstCast(rhobject);
        if (light == null)
          return null;
        IOnLight onLight = light.Light();
        return GetLightUserData(ref onLight);
      }
      CFlamingoNXtParseXMLString parser = new CFlamingoNXtParseXMLString();
      CFlamingoNXtLightUserData userData = new CFlamingoNXtLightUserData();
      return parser.ParseUserData(rhobject, userData) ? userData : null;
    }

    public static CFlamingoNXtObjectUserData GetObjectUserData(MRhinoObjRef objref)
    {
      return GetObjectUserData(ref objref);
    }

    public static CFlamingoNXtObjectUserData GetObjectUserData(ref MRhinoObjRef objref)
    {
      if (objref == null || objref.Object() == null)
        return null;
      CFlamingoNXtParseXMLString parser = new CFlamingoNXtParseXMLString();
      CFlamingoNXtObjectUserData userData = new CFlamingoNXtObjectUserData();
      return parser.ParseUserData(objref, userData) ? userData : null;
    }

    public static bool AttachUserData(MRhinoObjRef objref, IFlamingoNXtUserData data)
    {
      return CFlamingoNXtParseXMLString.AttachUserData(objref, data);
    }

    public static bool AttachUserData(IOnLight onLight, IFlamingoNXtUserData data)
    {
      return CFlamingoNXtParseXMLString.AttachUserData(onLight, data);
    }

    /// <summary>
    /// The distribution code of a host light: 1 point or linear, 2 spot, 3 rectangular,
    /// 4 directional, -1 none.
    /// </summary>
    public static int DistributionFromOnLight(IOnLight light)
    {
      if (null == light)
        return -1;
      if (light.IsSpotLight())
        return 2;
      if (light.IsPointLight() || light.IsLinearLight())
        return 1;
      if (light.IsDirectionalLight())
        return 4;
      if (light.IsRectangularLight())
        return 3;
      return -1;
    }

    /// <summary>
    /// The circle a spot light's cone outlines at the tip of its direction; its radius is the
    /// light data's radius when set, else a tenth of the direction's length.
    /// </summary>
    public static OnCircle OnCircleFromSpotLight(IOnLight onLight)
    {
      if (!onLight.IsSpotLight())
        return new OnCircle();
      On3dVector normal = new On3dVector(onLight.Direction());
      double radius = normal.Length() * 0.1;
      IOnLight light = onLight;
      CFlamingoNXtLightUserData userData = GetLightUserData(ref light);
      if (userData != null && userData.Radius > 0.0)
        radius = userData.Radius;
      On3dVector xdir = new On3dVector(onLight.PerpendicularDirection());
      On3dVector ydir = OnUtil.ON_CrossProduct(normal, xdir);
      xdir.Unitize();
      ydir.Unitize();
      return new OnCircle(new OnPlane(onLight.Location() + normal, xdir, ydir), radius);
    }

    /// <summary>
    /// The mesh that stands for a light of area: a rectangle for rectangular lights, a thin strip
    /// for linear lights, null for the others.
    /// </summary>
    public static OnMesh MeshFromOnLight(IOnLight light)
    {
      if (light == null)
        return null;
      On3dPoint p0 = new On3dPoint(light.Location());
      On3dVector length = new On3dVector(light.Length());
      On3dVector width = new On3dVector(light.Width());
      if (light.IsLinearLight())
      {
        On3dVector across = OnUtil.ON_CrossProduct(length, light.Direction());
        if (!across.Unitize())
          return null;
        width = across * (length.Length() * 0.01);
      }
      else if (!light.IsRectangularLight())
        return null;
      On3dVector normal = OnUtil.ON_CrossProduct(length, width);
      normal.Unitize();
      OnMesh mesh = new OnMesh();
      mesh.m_V.Append(p0);
      mesh.m_V.Append(p0 + length);
      mesh.m_V.Append(p0 + length + width);
      mesh.m_V.Append(p0 + width);
      for (int i = 0; i < 4; i++)
        mesh.m_N.Append(normal);
      mesh.m_F.AppendQuad(0, 1, 2, 3);
      return mesh;
    }

    /// <summary>
    /// Moves a light that rides with the camera into world coordinates of the view; other lights
    /// stay as they are (and give true).
    /// </summary>
    public static bool TransformCameraLight(OnLight light, IOn3dmView view)
    {
      if (light == null || view == null)
        return false;
      if (light.CoordinateSystem() != IOn.coordinate_system.camera_cs)
        return true;
      OnXform xform = new OnXform();
      if (view.m_vp.GetXform(IOn.coordinate_system.camera_cs, IOn.coordinate_system.world_cs, ref xform) && xform.IsValid())
        light.Transform(xform);
      return false;
    }

    /// <summary>The material's first texture of the given kind (that is on, with bOnlyIfOn), or null.</summary>
    public static IOnTexture GetTexture(IOnMaterial material, IOnTexture.TYPE type, bool bOnlyIfOn)
    {
      if (material == null)
        return null;
      for (int i = 0, count = material.m_textures.Count(); i < count; i++)
      {
        IOnTexture texture = material.m_textures[i];
        if (texture != null && texture.m_type == type && (!bOnlyIfOn || texture.m_bOn))
          return texture;
      }
      return null;
    }

    /// <summary>The object's first mapping channel (channel 1), or null when it has none.</summary>
    public static IOnMappingChannel GetDefaultMappingChannelFromObject(IRhinoObject obj)
    {
      if (obj == null)
        return null;
      Guid renderApp = RhUtil.RhinoApp().GetDefaultRenderApp();
      IOnMappingRef mappingRef = obj.Attributes().m_rendering_attributes.MappingRef(ref renderApp);
      return mappingRef == null ? null : mappingRef.MappingChannel(1);
    }

    /// <summary>The mapping the document uses where an object has none: a surface (UV) mapping.</summary>
    public static OnTextureMapping NewDefaultTextureMap(CFlamingoNXtArDoc doc)
    {
      OnTextureMapping mapping = new OnTextureMapping();
      mapping.SetSurfaceParameterMapping();
      return mapping;
    }

    /// <summary>
    /// Deletes the bitmaps a converted material added to the document's bitmap table (their names
    /// stand in the material's user string, split by ';').
    /// </summary>
    public static void DeleteTextureBitmapsFromBitmapTable(MRhinoDoc rhinoDoc, IOnMaterial material)
    {
      if (material == null)
        return;
      if (rhinoDoc == null)
        rhinoDoc = RhUtil.RhinoApp().ActiveDoc();
      if (rhinoDoc == null)
        return;
      string names = string.Empty;
      if (!material.GetUserString(TextureBitmapUserStringKey, ref names) || string.IsNullOrEmpty(names))
        return;
      foreach (string name in names.Split(';'))
        rhinoDoc.m_bitmap_table.DeleteBitmap(name);
    }

    /// <summary>Key of the material user string listing the bitmaps a conversion added.</summary>
    public static string TextureBitmapUserStringKey
    {
      get { return "Flamingo nXt texture bitmaps"; }
    }

    /// <summary>Largest shine of a host material.</summary>
    const double MaxShine = 255.0;

    /// <summary>
    /// Fills a host material from a toolkit material: colour, highlight, shine, transparency and
    /// name, and, with setPlugInId, marks it as this renderer's. texturesAdded counts the textures
    /// set (none: image maps stay with the toolkit material).
    /// </summary>
    public static void OnMaterialFromArMaterial(ref OnMaterial onMat, out int texturesAdded, CFlamingoNXtArMaterials.ICArMaterial arMaterial, bool setPlugInId)
    {
      texturesAdded = 0;
      if (onMat == null || arMaterial == null)
        return;
      onMat.m_diffuse = ArNxtColorToOnColor(arMaterial.Color);
      onMat.m_specular = ArNxtColorToOnColor(arMaterial.HighlightColor);
      onMat.m_shine = arMaterial.Shininess * MaxShine;
      onMat.m_transparency = arMaterial.Transparency;
      if (!string.IsNullOrEmpty(arMaterial.Name))
        onMat.m_material_name = arMaterial.Name;
      if (setPlugInId)
        onMat.m_plugin_id = FlamingoNXt().FlamingoNXtID;
    }

    /// <summary>Fills a toolkit material from a host material: colour, highlight, shine, transparency and name.</summary>
    public static void ArMaterialFromIOnMaterial(ref MArMaterial arMaterial, IOnMaterial onMat, CFlamingoNXtArDoc doc)
    {
      if (arMaterial == null || onMat == null)
        return;
      arMaterial.Color = OnColorToArNxtColor(onMat.m_diffuse);
      arMaterial.HighlightColor = OnColorToArNxtColor(onMat.m_specular);
      arMaterial.Shininess = (float)(onMat.m_shine / MaxShine);
      arMaterial.Transparency = (float)onMat.m_transparency;
      if (!string.IsNullOrEmpty(onMat.m_material_name))
        arMaterial.Name = onMat.m_material_name;
    }

    /// <summary>
    /// The toolkit material a version-2 material (the host material's name in its library) stands
    /// for: the document's copy when it has one, else one the toolkit converts (bDispose then
    /// tells the caller to release it).
    /// </summary>
    public static MArMaterial ConvertOldMaterial(IOnMaterial rhinoMaterial, CFlamingoNXtArMaterials materials, out bool bDispose)
    {
      bDispose = false;
      if (rhinoMaterial == null || string.IsNullOrEmpty(rhinoMaterial.m_material_name))
        return null;
      try
      {
        string name = rhinoMaterial.m_material_name;
        MArMaterial retMaterial = null;
        if (materials != null)
          retMaterial = materials.Material(materials.MaterialIndex(name)) as MArMaterial;
        if (retMaterial == null)
        {
          string library = rhinoMaterial.m_flamingo_library;
          retMaterial = Toolkit().ConvertOldMaterial(string.IsNullOrEmpty(library) ? name : library, Path.GetFileName(name));
          bDispose = retMaterial != null;
        }
        return retMaterial;
      }
      catch (Exception exception)
      {
        PrintExceptionMessage(exception);
        return null;
      }
    }

    public static bool ComputeLegacyLibAndName(string libFile, string path, string name, out string loadLibrary, out string loadName)
    {
      loadLibrary = string.Empty;
      loadName = string.Empty;
      if (string.IsNullOrEmpty(libFile) || string.IsNullOrEmpty(name))
        return false;
      string e = Path.GetExtension(libFile);
      if (!string.IsNullOrEmpty(e) && e.Length == 5 && string.Compare(e.Substring(2), "lib", StringComparison.OrdinalIgnoreCase) == 0)
        loadLibrary = libFile.Substring(0, libFile.Length - 5);
      else
        loadLibrary = libFile;
      if (string.IsNullOrEmpty(path))
        loadName = name;
      else
        loadName = path.StartsWith(@"\") ? path.Substring(1) + Path.DirectorySeparatorChar + name : path + Path.DirectorySeparatorChar + name;
      return true;
    }

    #endregion

    #region Views

    /// <summary>The size of the view's active viewport in pixels (empty for no view).</summary>
    public static Size RhinoViewportSize(IRhinoView v)
    {
      if (v == null)
        return Size.Empty;
      return RhinoViewportSize(v.ActiveViewport().View());
    }

    public static Size RhinoViewportSize(IOn3dmView v)
    {
      if (v == null)
        return Size.Empty;
      int left = 0, right = 0, bottom = 0, top = 0, near = 0, far = 0;
      if (!v.m_vp.GetScreenPort(ref left, ref right, ref bottom, ref top, ref near, ref far))
        return Size.Empty;
      return new Size(Math.Abs(right - left), Math.Abs(bottom - top));
    }

    /// <summary>
    /// The camera angles of the document's view to render: its azimuth (from -Y), its altitude
    /// (of the direction from the camera to the origin), and half its width and height angles.
    /// False for no view or a parallel view.
    /// </summary>
    public static bool CalculateViewAngles(bool bFailQuietly, out double azimuth, out double altitude, out double halfWidthAngle, out double halfHeightAngle)
    {
      azimuth = altitude = halfWidthAngle = halfHeightAngle = 0.0;
      CFlamingoNXtArDoc doc = ActiveDoc();
      IOn3dmView view = doc == null ? null : doc.ViewToRender(true);
      string caption = Localization.LocalizeString("Calculate View Angles Error", 14);
      if (view == null)
      {
        if (!bFailQuietly)
          MessageBox.Show(Localization.LocalizeString("Unable to determine view to render", 15), caption);
        return false;
      }
      IOnViewport vp = view.m_vp;
      if (vp.Projection() == IOn.view_projection.parallel_view)
      {
        if (!bFailQuietly)
          MessageBox.Show(Localization.LocalizeString("Viewport is not a perspective projection", 16), caption);
        return false;
      }
      double half_diagonal = 0, half_vertical = 0, half_horizontal = 0;
      vp.GetCameraAngle(ref half_diagonal, ref half_vertical, ref half_horizontal);
      halfWidthAngle = half_horizontal;
      halfHeightAngle = half_vertical;

      On3dVector toOrigin = new On3dVector(-vp.CameraLocation().x, -vp.CameraLocation().y, -vp.CameraLocation().z);
      toOrigin.Unitize();
      altitude = Math.Asin(toOrigin.z);

      On3dVector dir = new On3dVector(vp.CameraDirection());
      dir.Unitize();
      On3dVector ground = new On3dVector(-dir.x, -dir.y, 0.0);
      if (ground.Unitize())
      {
        azimuth = Math.Acos(Math.Max(-1.0, Math.Min(1.0, -ground.y)));
        if (ground.x > 0)
          azimuth = -azimuth;
      }
      return true;
    }

    /// <summary>
    /// The altitudes of the top, middle and bottom of the view to render (the middle is the
    /// camera's altitude). Without a view they are π/2, 0 and -π/2.
    /// </summary>
    public static bool AltitudeAnglesFromView(CFlamingoNXtArDoc doc, bool bFailQuietly, out float top, out float mid, out float bottom)
    {
      double azimuth, altitude, halfWidth, halfHeight;
      if (CalculateViewAngles(bFailQuietly, out azimuth, out altitude, out halfWidth, out halfHeight))
      {
        mid = (float)altitude;
        top = (float)Math.Min(Math.PI / 2, altitude + halfHeight);
        bottom = (float)Math.Max(-Math.PI / 2, altitude - halfHeight);
        return true;
      }
      top = (float)(Math.PI / 2);
      mid = 0.0f;
      bottom = (float)(-Math.PI / 2);
      return false;
    }

    /// <summary>A point of a view window in screen coordinates.</summary>
    public static Point GenricWindowPointToScreen(IWin32Window window, Point p)
    {
      Control control = window == null ? null : Control.FromHandle(window.Handle);
      return control == null ? p : control.PointToScreen(p);
    }

    #endregion

    #region Controls

    public static void InitNumericUpDownControl(NumericUpDown ctrl, float fMin, float fMax, float fValue)
    {
      RMAUI_Util.InitNumericUpDownControl(ctrl, fMin, fMax, fValue);
    }

    public static void InitNumericUpDownControl(NumericUpDown ctrl, double dMin, double dMax, double dValue)
    {
      RMAUI_Util.InitNumericUpDownControl(ctrl, dMin, dMax, dValue);
    }

    public static void InitNumericUpDownControl(NumericUpDown ctrl, int iMin, int iMax, int iValue)
    {
      RMAUI_Util.InitNumericUpDownControl(ctrl, iMin, iMax, iValue);
    }

    public static void InitNumericUpDownControl(NumericUpDown ctrl, double dMin, double dMax, int iDecimalPlaces, double dIncrement, double dValue)
    {
      RMAUI_Util.InitNumericUpDownControl(ctrl, dMin, dMax, iDecimalPlaces, dIncrement, dValue);
    }

    /// <summary>
    /// Sets a track bar's range and value (clamped); ticks and the large step are a tenth of the
    /// range, the small step a hundredth (at least 1).
    /// </summary>
    public static void InitTrackBarControl(TrackBar ctrl, int iMin, int iMax, int iValue)
    {
      try
      {
        ctrl.Minimum = iMin;
        ctrl.Maximum = iMax;
        ctrl.TickFrequency = (iMax - iMin) / 10;
        ctrl.SmallChange = Math.Max(1, (iMax - iMin) / 100);
        ctrl.LargeChange = (iMax - iMin) / 10;
        ctrl.Value = Math.Max(iMin, Math.Min(iMax, iValue));
      }
      catch { }
    }

    public static void RemoveControl(Control userControl, Control controlToRemove)
    {
      if (userControl != null && controlToRemove != null && userControl.Controls.Contains(controlToRemove))
      {
        userControl.Controls.Remove(controlToRemove);
        controlToRemove.Visible = false;
      }
    }

    public static void RemoveControl(Control userControl, TableLayoutPanel layoutPanel, Control controlToRemove)
    {
      RemoveControl(userControl, controlToRemove);
      RemoveControl(layoutPanel, controlToRemove);
    }

    public static void RemoveControls(Control userControl, TableLayoutPanel layoutPanel, Control[] controls)
    {
      foreach (Control control in controls)
        RemoveControl(userControl, layoutPanel, control);
    }

    /// <summary>
    /// Puts a control in a cell of a layout panel; the control already there is taken out and
    /// hidden. A cell outside the panel does nothing.
    /// </summary>
    public static void InsertControlInLayoutPanel(TableLayoutPanel layoutPanel, Control control, int col, int row)
    {
      if (layoutPanel == null || control == null)
        return;
      if (col < 0 || col >= layoutPanel.ColumnCount || row < 0 || row >= layoutPanel.RowCount)
        return;
      control.Visible = true;
      if (layoutPanel.Controls.Contains(control))
        layoutPanel.Controls.Remove(control);
      Control existingControl = layoutPanel.GetControlFromPosition(col, row);
      if (existingControl != null)
      {
        layoutPanel.Controls.Remove(existingControl);
        existingControl.Visible = false;
      }
      layoutPanel.Controls.Add(control, col, row);
    }

    /// <summary>Controls in a row from (col, row), or down a column with incrementRow.</summary>
    public static void InsertControlInLayoutPanel(TableLayoutPanel layoutPanel, Control[] controls, int col, int row, bool incrementRow)
    {
      if (layoutPanel == null || controls == null)
        return;
      for (int i = 0; i < controls.Length; i++)
        InsertControlInLayoutPanel(layoutPanel, controls[i], col + (incrementRow ? 0 : i), row + (incrementRow ? i : 0));
    }

    public static void ShowControls(Control[] controls, bool bVisible)
    {
      foreach (Control c in controls)
        c.Visible = bVisible;
    }

    public static void RefreshControlAndItsParents(Control control)
    {
      for (Control c = control; c != null; c = c.Parent)
        c.Refresh();
    }

    public static void LocalizeToolStripItemCollection(Control owner, ToolStripItemCollection items)
    {
      foreach (ToolStripItem item in items)
      {
        item.Text = Localization.LocalizeString(item.Text, owner, 0);
        ToolStripDropDownItem dropDown = item as ToolStripDropDownItem;
        if (dropDown != null)
          LocalizeToolStripItemCollection(owner, dropDown.DropDownItems);
      }
    }

    /// <summary>The object properties page shows the materials anew.</summary>
    public static void UpdateObjectPropertiesMaterialPane()
    {
      RhUtil.RhinoApp().RunScript("_-NoEcho _FlamingoNXtCausePropertiesToUpdate", 0);
    }

    #endregion

    #region Colour picker, file dialogs and images

    /// <summary>The host's colour dialog; true when a colour was chosen.</summary>
    public static bool ColorPicker(IWin32Window parent, ref Color color)
    {
      using (ColorDialog dlg = new ColorDialog())
      {
        dlg.Color = color;
        dlg.FullOpen = true;
        if (dlg.ShowDialog(parent ?? RhUtil.RhinoApp().MainWnd()) != DialogResult.OK)
          return false;
        color = dlg.Color;
        return true;
      }
    }

    public static bool ColorPicker(IWin32Window parent, ref ArNxtColor color)
    {
      Color c = ArNxtColorToDrawColor(color);
      if (!ColorPicker(parent, ref c))
        return false;
      color = new ArNxtColor(c.R, c.G, c.B);
      return true;
    }

    const string BitmapFilter = "Image files (*.bmp;*.jpg;*.jpeg;*.png;*.tif;*.tiff;*.tga;*.gif;*.hdr;*.exr)|*.bmp;*.jpg;*.jpeg;*.png;*.tif;*.tiff;*.tga;*.gif;*.hdr;*.exr|All files (*.*)|*.*";

    static bool OpenFileDialog(IWin32Window parent, string filter, string initialFile, out string fileName)
    {
      fileName = null;
      using (OpenFileDialog dlg = new OpenFileDialog())
      {
        dlg.Filter = filter;
        if (!string.IsNullOrEmpty(initialFile))
        {
          string dir = Path.GetDirectoryName(initialFile);
          if (!string.IsNullOrEmpty(dir) && Directory.Exists(dir))
            dlg.InitialDirectory = dir;
          dlg.FileName = Path.GetFileName(initialFile);
        }
        if (dlg.ShowDialog(parent ?? RhUtil.RhinoApp().MainWnd()) != DialogResult.OK)
          return false;
        fileName = dlg.FileName;
        return true;
      }
    }

    public static bool GetBitmapOpenFileDialog(IWin32Window parent, ref string sFileName)
    {
      string fileName;
      if (!OpenFileDialog(parent, BitmapFilter, sFileName, out fileName))
        return false;
      sFileName = fileName;
      return true;
    }

    public static bool GetBitmapSaveFileDialog(IWin32Window parent, ref string sFileName)
    {
      using (SaveFileDialog dlg = new SaveFileDialog())
      {
        dlg.Filter = BitmapFilter;
        if (!string.IsNullOrEmpty(sFileName))
          dlg.FileName = Path.GetFileName(sFileName);
        if (dlg.ShowDialog(parent ?? RhUtil.RhinoApp().MainWnd()) != DialogResult.OK)
          return false;
        sFileName = dlg.FileName;
        return true;
      }
    }

    public static bool GetHdrFileNameDialog(IWin32Window parent, bool bBrowse, bool bTryRelative, string sInitialFile, out string sFileName)
    {
      return OpenFileDialog(parent, "HDR images (*.hdr;*.exr)|*.hdr;*.exr|All files (*.*)|*.*", sInitialFile, out sFileName);
    }

    public static bool GetIesFileNameDialog(IWin32Window parent, bool bBrowse, bool bTryRelative, string sInitialFile, out string sFileName)
    {
      return OpenFileDialog(parent, "IES files (*.ies)|*.ies|All files (*.*)|*.*", sInitialFile, out sFileName);
    }

    public static IRhinoCommand.result GetLegacayMaterialFileDialog(IWin32Window parent, bool bBrowse, bool bTryRelative, string sInitialFile, out string sFileName)
    {
      return OpenFileDialog(parent, "Material libraries (*.mlib;*.lib)|*.mlib;*.lib|All files (*.*)|*.*", sInitialFile, out sFileName)
        ? IRhinoCommand.result.success : IRhinoCommand.result.cancel;
    }

    /// <summary>The host's default folder for files of a kind.</summary>
    public static string RhinoGetDefaultDirectory(DirectoryManager.FileTypes fileType)
    {
      return DirectoryManager.DefaultDirectory(fileType);
    }

    /// <summary>Saves an image in the format its file name's extension names (PNG when none fits).</summary>
    public static void SaveBitmap(Image image, string fileName)
    {
      ImageFormat format = ImageFormat.Png;
      switch (Path.GetExtension(fileName).ToLowerInvariant())
      {
        case ".bmp": format = ImageFormat.Bmp; break;
        case ".jpg":
        case ".jpeg": format = ImageFormat.Jpeg; break;
        case ".gif": format = ImageFormat.Gif; break;
        case ".tif":
        case ".tiff": format = ImageFormat.Tiff; break;
      }
      image.Save(fileName, format);
    }

    /// <summary>
    /// Shows an image map on a button (stretched) with its file name as the tip; without a
    /// bitmap the button shows the file name. False when there is nothing to show.
    /// </summary>
    public static bool SetButtonImageFromArImageMap(Button button, int iImage, MArImageMap imageMap, ToolTip toolTip)
    {
      if (button == null)
        return false;
      Bitmap bitmap = imageMap == null ? null : imageMap.GetBitmap(button.ClientRectangle.Width, button.ClientRectangle.Height);
      string name = imageMap == null ? null : imageMap.Name;
      button.BackgroundImageLayout = ImageLayout.Stretch;
      button.BackgroundImage = bitmap;
      button.Text = bitmap == null && !string.IsNullOrEmpty(name) ? Path.GetFileName(name) : string.Empty;
      if (toolTip != null)
        toolTip.SetToolTip(button, name ?? string.Empty);
      return bitmap != null || !string.IsNullOrEmpty(name);
    }

    /// <summary>
    /// Previews an HDR file on a button (the height kept, the width set to the image's aspect);
    /// when it cannot be read the button asks to assign one.
    /// </summary>
    public static void UpdateHdrImageButton(string sFileName, Button button, Control azimuthButton)
    {
      bool bBackgroundImageSet = false;
      if (!string.IsNullOrEmpty(sFileName))
      {
        try
        {
          using (MArHdrImage hdrImage = new MArHdrImage())
          {
            if (hdrImage.Init(sFileName))
            {
              button.Width = (int)(button.Height * (float)hdrImage.Width / hdrImage.Height);
              float sampleRatio = (float)hdrImage.Width / button.Width;
              Bitmap b = new Bitmap(button.Width, button.Height, PixelFormat.Format32bppArgb);
              for (int j = 0; j < b.Height; j++)
              {
                for (int i = 0; i < b.Width; i++)
                {
                  int iX = Math.Max(0, Math.Min(hdrImage.Width - 1, (int)(i * sampleRatio + 0.5f)));
                  int iY = Math.Max(0, Math.Min(hdrImage.Height - 1, (int)((b.Height - j - 1) * sampleRatio + 0.5f)));
                  ArNxtColor c = hdrImage.GetColor(iX, iY);
                  b.SetPixel(i, j, ArNxtColorToDrawColor(c));
                }
              }
              AzDisplayButton az = azimuthButton as AzDisplayButton;
              if (az != null)
                az.DrawHotSpotInPreview(b);
              ImageWidthButton img = azimuthButton as ImageWidthButton;
              if (img != null)
                img.DrawHotSpotInPreview(b);
              button.BackgroundImageLayout = ImageLayout.Stretch;
              button.BackgroundImage = b;
              button.Text = string.Empty;
              bBackgroundImageSet = true;
            }
          }
        }
        catch
        {
          RhUtil.RhinoApp().Print(Localization.LocalizeString("Error creating HDR preview bitmap", 116) + "\n");
        }
      }
      if (!bBackgroundImageSet)
      {
        button.BackgroundImage = null;
        button.Text = !string.IsNullOrEmpty(sFileName)
          ? string.Format(Localization.LocalizeString("Cannot find '{0}', click here to assign", 197), Path.GetFileName(sFileName))
          : Localization.LocalizeString("Click here to assign", 118);
        if (button.Parent != null)
          button.Width = button.Parent.ClientRectangle.Width - button.Left * 2;
      }
    }

    #endregion

    #region External programs

    /// <summary>
    /// Runs the toolkit's image editor (nXtImageEditor[64].exe beside the plug-in) on a file;
    /// false when it is not installed.
    /// </summary>
    public static bool RunNXtImageEditor(bool bWait, string sFileName)
    {
      string exe = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "nXtImageEditor" + (RunningInWin64() ? "64" : "") + ".exe");
      if (!File.Exists(exe))
      {
        RhUtil.RhinoApp().Print(string.Format(Localization.LocalizeString("Unable to find {0}\n", 0), exe));
        return false;
      }
      System.Diagnostics.Process process = System.Diagnostics.Process.Start(exe, string.IsNullOrEmpty(sFileName) ? string.Empty : "\"" + sFileName + "\"");
      if (bWait && process != null)
        process.WaitForExit();
      return true;
    }

    /// <summary>True when the .NET web services (System.Web.Services) can be loaded.</summary>
    public static bool AreDotNetWebServicesInstalled()
    {
      try
      {
        return Assembly.Load("System.Web.Services, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a") != null;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>Tells the user that the update check needs the .NET web services.</summary>
    public static void ShowUpdateDotNETForm(IWin32Window parent)
    {
      MessageBox.Show(parent ?? RhUtil.RhinoApp().MainWnd(),
        Localization.LocalizeString("Checking for updates needs the .NET Framework web services; please update the .NET Framework.", 0),
        Localization.LocalizeString("Flamingo nXt", 0));
    }

    #endregion
  }
}
