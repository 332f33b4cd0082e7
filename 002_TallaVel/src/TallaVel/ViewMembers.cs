using System;
using System.Runtime.InteropServices;

namespace TallaVel
{
  /// <summary>
  /// The view's resolution and camera, rendering (the toolkit renders the document's scene and reports its
  /// progress to Notify), the rendered image and its disposal.
  /// </summary>
  public partial class MArView
  {
    MArRaytraceNotify m_notify;

    unsafe CArView* Mutable(string name)
    {
      if (null == m_ptr)
      {
        throw new MIROZO.ConstException("MArView", name);
      }
      return m_ptr;
    }

    /// <summary>
    /// Called by the toolkit while it renders (start, progress, each pass, done or stopped). Returning 0 stops the
    /// render.
    /// </summary>
    public virtual int Notify(MArRaytraceNotify pNotify)
    {
      return 1;
    }

    /// <summary>
    /// Renders the document's scene from the view's camera at its resolution, up to the document's MaxPass passes
    /// (one when it has none), reporting to Notify. 1 when the render was done, 0 when stopped, else a negative
    /// error code.
    /// </summary>
    public virtual unsafe int StartRaytracing(bool inScriptMode)
    {
      CArView* ptr = Mutable("StartRaytracing");
      Module1.EnsureCallbacks();
      StartRaytracingCalled = true;
      StopRaytracingCalled = false;
      if (null == m_notify)
      {
        m_notify = new MArRaytraceNotify();
        ((CNativeArView*)ptr)->m_hNotify = GCHandle.ToIntPtr(GCHandle.Alloc(m_notify, GCHandleType.Weak));
      }
      CArDoc* doc = ArNxtToolkitApi.ArView_Doc(ptr);
      int passes = 1;
      if (null != doc)
      {
        ArNxtToolkitApi.ArView_SetBackground(ptr, doc->m_Settings.m_fBackgroundColor + 4 * 3 * (int)MArDoc.kWhich.kBgVisible);
        passes = Math.Max(1, doc->m_Settings.m_iMaxPass);
      }
      return ArNxtToolkitApi.ArView_StartRaytracing(ptr, m_notify.m_ptr, passes);
    }

    public virtual unsafe int StopRaytracing()
    {
      CArView* ptr = Mutable("StopRaytracing");
      StopRaytracingCalled = true;
      return ArNxtToolkitApi.ArView_StopRaytracing(ptr);
    }

    public unsafe bool IsRaytracing
    {
      get { return 0 != ArNxtToolkitApi.ArView_IsRaytracing(m_cptr); }
    }

    public unsafe uint Elapsed
    {
      get { return Module1.ArViewGetElapsed(m_cptr); }
    }

    public unsafe int Pass
    {
      get { return Module1.ArViewGetPass(m_cptr); }
    }

    public unsafe void Resolution(ref int iWidth, ref int iHeight)
    {
      int width, height;
      ArNxtToolkitApi.ArView_GetResolution(m_cptr, &width, &height);
      iWidth = width;
      iHeight = height;
    }

    public unsafe void SetResolution(int iWidth, int iHeight)
    {
      ArNxtToolkitApi.ArView_SetResolution(Mutable("SetResolution"), iWidth, iHeight);
    }

    /// <summary>
    /// A perspective camera at pLocation looking along pDirection, with up pUp and the full view angle fAngle
    /// (radians) across the image's width; the vertical extent follows the image's aspect.
    /// </summary>
    public unsafe void SetPerspectiveCamera(ArNxt3fPoint pLocation, ArNxt3fVector pDirection, ArNxt3fVector pUp, float fAngle)
    {
      float half = (float)Math.Tan(0.5 * fAngle);
      float halfHeight = half * Aspect();
      float* frustum = stackalloc float[5] { 1f, -half, half, -halfHeight, halfHeight };
      SetCamera((int)kProjectionType.kPerspective, pLocation, pDirection, pUp, frustum);
    }

    /// <summary>
    /// A perspective camera whose frustum at distance fNear runs from fLeft to fRight and fBottom to fTop.
    /// </summary>
    public unsafe void SetGeneralPurposePerspectiveCamera(ArNxt3fPoint pLocation, ArNxt3fVector pDirection, ArNxt3fVector pUp, float fNear, float fLeft, float fRight, float fBottom, float fTop)
    {
      float* frustum = stackalloc float[5] { fNear, fLeft, fRight, fBottom, fTop };
      SetCamera((int)kProjectionType.kGeneralPurposePerspective, pLocation, pDirection, pUp, frustum);
    }

    /// <summary>
    /// A parallel camera centred at pLocation, fWidth wide and as high as the image's aspect gives.
    /// </summary>
    public unsafe void SetOrthographicCamera(ArNxt3fPoint pLocation, ArNxt3fVector pDirection, ArNxt3fVector pUp, float fWidth)
    {
      float halfHeight = 0.5f * fWidth * Aspect();
      float* frustum = stackalloc float[5] { 1f, -0.5f * fWidth, 0.5f * fWidth, -halfHeight, halfHeight };
      SetCamera((int)kProjectionType.kOrthographic, pLocation, pDirection, pUp, frustum);
    }

    /// <summary>
    /// The image's height over its width (1 before a resolution is set).
    /// </summary>
    float Aspect()
    {
      int width = 0, height = 0;
      Resolution(ref width, ref height);
      return width > 0 && height > 0 ? (float)height / width : 1f;
    }

    unsafe void SetCamera(int projection, ArNxt3fPoint eye, ArNxt3fVector dir, ArNxt3fVector up, float* frustum)
    {
      ArNxtToolkitApi.ArView_SetCamera(Mutable("SetCamera"), projection, (float*)&eye, (float*)&dir, (float*)&up, frustum);
    }

    /// <summary>
    /// Copies the rendered image, scaled to iWidth by iHeight, into the bitmap bits pDibBits (bottom-up rows of
    /// iLinelen bytes; iBitmapType 24 or 32 bits), or only its alpha when bAlphaOnly. False when nothing is
    /// rendered yet.
    /// </summary>
    public virtual unsafe bool DisplayRaytracingInDibSection(nint hDibSection, nint pDibBits, int iWidth, int iHeight, int iLinelen, int iBitmapType, bool bAlphaOnly)
    {
      return 0 < ArNxtToolkitApi.ArView_Display(m_cptr, (byte*)pDibBits, iWidth, iHeight, iLinelen, iBitmapType, bAlphaOnly ? 1 : 0);
    }

    /// <summary>
    /// The rendered pixel x, y (from the top left): its alpha, its colour before tone mapping (uRGB) and after
    /// (mRGB, when bToneMapped). False outside the image or before a render.
    /// </summary>
    public unsafe bool RawPixelEx(int x, int y, ref float alpha, ref ArNxtColor uRGB, ref ArNxtColor mRGB, bool bToneMapped)
    {
      float a = 0f;
      ArNxtColor color = default(ArNxtColor);
      if (0 >= ArNxtToolkitApi.ArView_RawPixel(m_cptr, x, y, &a, (float*)&color))
      {
        return false;
      }
      alpha = a;
      uRGB = color;
      mRGB = bToneMapped ? new ArNxtColor(color.m_r / (1f + color.m_r), color.m_g / (1f + color.m_g), color.m_b / (1f + color.m_b), a) : color;
      return true;
    }

    unsafe void DisposeNative()
    {
      FinalizeNative();
      GC.SuppressFinalize(this);
    }

    unsafe void FinalizeNative()
    {
      CArView* ptr = m_ptr;
      if (null != ptr && m_bDoDelete)
      {
        CNativeArView* native = (CNativeArView*)ptr;
        ArNxtToolkitApi.ArView_Destruct(ptr);
        if (IntPtr.Zero != native->m_hOwner)
        {
          GCHandle.FromIntPtr(native->m_hOwner).Free();
        }
        if (IntPtr.Zero != native->m_hNotify)
        {
          GCHandle.FromIntPtr(native->m_hNotify).Free();
        }
        Module1.FreeNative(ptr);
      }
      m_bDoDelete = false;
      m_ptr = null;
      m_cptr = null;
    }

    ~MArView()
    {
      Dispose(false);
    }
  }

  public partial class MArRaytraceNotify
  {
    /// <summary>
    /// A notification this wrapper owns (the toolkit fills it while rendering).
    /// </summary>
    public unsafe MArRaytraceNotify()
    {
      m_bDoDelete = true;
      m_ptr = m_cptr = (CArRaytraceNotify*)MallocHelper.Alloc(sizeof(CArRaytraceNotify));
    }

    ~MArRaytraceNotify()
    {
      Dispose(false);
    }
  }
}
