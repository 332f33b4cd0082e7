/*
 * Wraps a handle to a native mesh object that this class attaches to rather than creates, and
 * forwards every call through UnsafeNativeMethods with that handle. Mesh data goes in through
 * Begin, the per-vertex and per-face calls, and End, each returning the native int result
 * unchanged. Material, ground cover, decal and mapping setters attach other native objects by
 * handle. The bool properties convert between C# bools and native ints, sending 1 or 0 and
 * treating any positive return as true.
 */
using System;
using System.Linq;

namespace Flamingo.Geometry
{
	public sealed class FlamingoMesh : IDisposable
	{
		/// <summary>
		/// Set once at construction and never changed; ConstPointer and NonConstPointer both return
		/// it.
		/// </summary>
		readonly IntPtr m_pointer;

		FlamingoMesh(IntPtr pointToAttachTo)
		{
			m_pointer = pointToAttachTo;
		}

		internal static FlamingoMesh NewMesh(IntPtr pointToAttachTo)
		{
			// A zero handle yields null instead of a wrapper, so callers must check the result
			// before using it.
			if (pointToAttachTo == IntPtr.Zero)
				return null;
			return new FlamingoMesh(pointToAttachTo);
		}

		public static bool MeshesHaveTCs(Rhino.Geometry.Mesh[] meshes)
		{
			if (meshes == null)
				return false;

			// Counts the meshes with at least one texture coordinate, and the answer is true only
			// when that count equals the array length: three meshes with two textured give 2 != 3
			// and false, while an empty array gives 0 == 0 and true.
			var hastc = meshes.Count(mesh => mesh.TextureCoordinates.Count > 0);
			return meshes.Length == hastc;
		}

		public void Dispose()
		{

		}

		public int Begin(int numberOfVerticies)
		{
			// Short form with no UV coordinates, the transverse flag off and group id 0, the same
			// values the long overload sends for 0, false and 0.
			return UnsafeNativeMethods.CArMesh_Begin(NonConstPointer, numberOfVerticies, 0, 0, 0);
		}

		public int Begin(int numberOfVerticies, int numberOfUvCoords, bool hasTransverseFalseDefault, int groupIdZeroDefault)
		{
			return UnsafeNativeMethods.CArMesh_Begin(NonConstPointer, numberOfVerticies, numberOfUvCoords, hasTransverseFalseDefault ? 1 : 0, groupIdZeroDefault);
		}

		public int End()
		{
			return UnsafeNativeMethods.CArMesh_End(NonConstPointer);
		}

		public int AddVertex(int index, ref Rhino.Geometry.Point3f point, ref Rhino.Geometry.Vector3f normal, ref Rhino.Geometry.Point2f uva, ref Rhino.Geometry.Point2f uvb, ref Rhino.Geometry.Point3f t)
		{
			return UnsafeNativeMethods.CArMesh_AddVertexF(NonConstPointer, index, point, ref normal, ref uva, ref uvb, ref t);
		}

		public int AddVertexTc(int index, int idChannel, float u, float v)
		{
			return UnsafeNativeMethods.CArMesh_AddVertexTC(NonConstPointer, index, idChannel, u, v);
		}

		public int SetMappingChannelId(int index, int idChannel)
		{
			return UnsafeNativeMethods.CArMesh_SetMappingChannelId(NonConstPointer, index, idChannel);
		}

		public int AddFace(ref Rhino.Geometry.MeshFace face)
		{
			return UnsafeNativeMethods.CArMesh_AddFace(NonConstPointer, face);
		}

		public void SetMaterial(int materialIndex)
		{
			// Passes the index with FlamingoGeometry.UnsetColor, whereas SetMaterialColor passes
			// -1 as the index together with a real color.
			UnsafeNativeMethods.CArMesh_SetMaterial(NonConstPointer, materialIndex, FlamingoGeometry.UnsetColor);
		}
		public void SetMaterialColor(Rhino.Display.Color4f color)
		{
			UnsafeNativeMethods.CArMesh_SetMaterial(NonConstPointer, -1, color);
		}
		public void SetMaterialColor(FlamingoMaterialIndex parent, Rhino.Display.Color4f color)
		{
			UnsafeNativeMethods.CArMesh_SetMaterial(NonConstPointer, (int)parent, color);
		}
		public void SetGroundCover(Plant plant)
		{
			IntPtr pPlant = IntPtr.Zero;
			// A null plant becomes a zero handle for the native call.
			if (plant != null)
				pPlant = plant.ConstPointer;
			UnsafeNativeMethods.CArMesh_SetGroundCover(NonConstPointer, pPlant);
		}

		public void AddDecal(FlamingoDecal d)
		{
			UnsafeNativeMethods.CArMesh_AddDecal(NonConstPointer, d.NonConstPointer);
		}

		internal IntPtr ConstPointer { get { return NonConstPointer; } }
		internal IntPtr NonConstPointer { get { return m_pointer; } }

		public bool AlphaChannelOn
		{
			// Any positive native result counts as true, and zero or negative reads as false;
			// every bool getter below follows this rule.
			get { return 0 < UnsafeNativeMethods.CArMesh_AlphaChannelOn(ConstPointer); }
			set { UnsafeNativeMethods.CArMesh_SetAlphaChannelOn(ConstPointer, value ? 1 : 0); }
		}
		public bool Caustics
		{
			get { return 0 < UnsafeNativeMethods.CArMesh_Caustics(ConstPointer); }
			set { UnsafeNativeMethods.CArMesh_SetCaustics(ConstPointer, value ? 1 : 0); }
		}
		public bool Thin
		{
			get { return 0 < UnsafeNativeMethods.CArMesh_Thin(ConstPointer); }
			set { UnsafeNativeMethods.CArMesh_SetThin(ConstPointer, value ? 1 : 0); }
		}
		/// <summary>
		/// Daylight, LightSource and LuminaireGlow are write-only, so their values cannot be read
		/// back through this class.
		/// </summary>
		public int Daylight
		{
			set { UnsafeNativeMethods.CArMesh_SetDaylight(ConstPointer, value); }
		}
		public int FaceCount
		{
			get { return UnsafeNativeMethods.CArMesh_FaceCount(ConstPointer); }
		}
		public int LightSource
		{
			set { UnsafeNativeMethods.CArMesh_SetLightSource(NonConstPointer, value); }
		}
		public int Luminaire
		{
			get { return UnsafeNativeMethods.CArLight_Luminaire(NonConstPointer); }
			set { UnsafeNativeMethods.CArMesh_SetLuminaire(NonConstPointer, value); }
		}
		public bool LuminaireGlow
		{
			set { UnsafeNativeMethods.CArMesh_SetLuminaireGlow(NonConstPointer, value ? 1 : 0); }
		}
		public bool Visible
		{
			get { return 0 < UnsafeNativeMethods.CArMesh_Visible(NonConstPointer); }
			set { UnsafeNativeMethods.CArMesh_SetVisible(NonConstPointer, value ? 1 : 0); }
		}
		public bool CastsShadows
		{
			get { return 0 < UnsafeNativeMethods.CArMesh_CastsShadows(NonConstPointer); }
			set { UnsafeNativeMethods.CArMesh_SetCastsShadows(NonConstPointer, value ? 1 : 0); }
		}
		public bool CastsIndirectSunShadows
		{
			get { return 0 < UnsafeNativeMethods.CArMesh_CastsIndirectSunShadows(NonConstPointer); }
			set { UnsafeNativeMethods.CArMesh_SetCastsIndirectSunShadows(NonConstPointer, value ? 1 : 0); }
		}
		public bool DontReflectSunOrSky
		{
			get { return 0 < UnsafeNativeMethods.CArMesh_DontReflectSunOrSky(NonConstPointer); }
			set { UnsafeNativeMethods.CArMesh_SetDontReflectSunOrSky(NonConstPointer, value ? 1 : 0); }
		}

		public MaterialMapping MaterialMapping
		{
			set
			{
   				// Assigning null sends a zero handle to the native setter.
   				UnsafeNativeMethods.CArMesh_SetMapping(NonConstPointer, value == null ? IntPtr.Zero : value.NonConstPointer);
			}
		}
	}
}
