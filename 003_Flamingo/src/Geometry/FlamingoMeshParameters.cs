/*
 * Plain holder for per-mesh light and visibility settings. The constructor applies
 * SetAllToDefault, which gives -1 for LightIndex, Luminaire and LuminaireGlow and turns visibility
 * and both shadow flags on.
 */
namespace Flamingo.Geometry
{
	public class FlamingoMeshParameters
	{
		public FlamingoMeshParameters()
		{
			SetAllToDefault();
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
		/// Turns off visibility and both shadow flags but leaves the three -1 index fields as they
		/// are.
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
