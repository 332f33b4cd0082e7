/*
 * Holds per-mesh render flags, with defaults of visible and shadow-casting, and -1 meaning no
 * light or luminaire is assigned. One reset method restores every default; the other turns a mesh
 * into hidden, non-shadowing light geometry.
 */
namespace FlamingoNXtNet
{
    public class CFlamingonXtArDocMeshParams
    {
      public bool m_bDontReflectSunOrSky = false;
      public int m_iLightIndex = -1; // (distant or spot)
      public int m_iLuminaire = -1;
      public int m_iLuminaireGlow = -1;
      public bool m_bVisible = true;
      public bool m_bCastsShadows = true;
      public bool m_bCastsIndirectSunShadows = true;
      public CFlamingonXtArDocMeshParams()
      {
      }

      public void SetAllToDefault()
      {
        m_iLightIndex = -1;
        m_iLuminaire = -1;
        m_iLuminaireGlow = -1;
        m_bVisible = true;
        m_bCastsShadows = true;
        m_bCastsIndirectSunShadows = true;
        m_bDontReflectSunOrSky = false;
      }

      /// <summary>
      /// Unlike SetAllToDefault, this leaves the three indices as they are.
      /// </summary>
      public void SetDefaultLightParams()
      {
        m_bVisible = false;
        m_bCastsShadows = false;
        m_bCastsIndirectSunShadows = false;
        m_bDontReflectSunOrSky = false;
      }
    }
}
