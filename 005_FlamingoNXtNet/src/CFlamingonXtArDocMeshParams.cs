/*
 * Holds the render flags and light indices for a mesh. The constructor sets nothing, so every
 * value is 0 or false until SetAllToDefault is called.
 */
namespace FlamingoNXtNet
{
    public class CFlamingonXtArDocMeshParams
    {
        public CFlamingonXtArDocMeshParams()
        {
            
        }
        public void SetAllToDefault()
        {
            LightIndex = -1;
            Luminaire = -1;
            LuminaireGlow = -1;
            Visible = true;
            CastsShadows = true;
            CastsIndirectSunShadows = true;
            DontReflectSunOrSky = false;
        }

        /// <summary>
        /// Changes only the four flags and leaves the three indices as they were, so a light keeps
        /// whatever indices it already has.
        /// </summary>
        public void SetDefaultLightParams()
        {
            Visible = false;
            CastsShadows = false;
            CastsIndirectSunShadows = false;
            DontReflectSunOrSky = false;
        }

        public int LightIndex { get; set; }
        public int Luminaire { get; set; }
        public int LuminaireGlow { get; set; }
        public bool Visible { get; set; }
        public bool CastsShadows { get; set; }
        public bool CastsIndirectSunShadows { get; set; }
        public bool DontReflectSunOrSky { get; set; }
    }
}
