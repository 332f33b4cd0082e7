/*
 * Mirrors a Flamingo document's ground plane, reading and writing each setting through native
 * calls on the owner's pointers, so the owner reference is its only state. FromRhinoGroundPlane
 * copies a Rhino ground plane into it: the enabled flag, the altitude scaled by the owner's
 * ToRhinoScale, and a planar texture mapping built from Rhino's texture size, offset and rotation.
 * RenderMaterial is looked up in the owner's Rhino document instead.
 */
using System;
using Rhino;
using Rhino.DocObjects;
using Rhino.Render;
using Rhino.Runtime;

namespace Flamingo.DocObjects
{
	public class GroundPlane
	{
		#region Private, Internal, and Protected Members
		private readonly FlamingoDoc m_owner;
		private IntPtr ConstPointer { get { return m_owner.ConstPointer; } }
		private IntPtr NonConstPointer { get { return m_owner.NonConstPointer; } }
		#endregion

		#region Constructors and static factory methods
		/// <summary>
		/// The document is required because every property and method goes through m_owner.
		/// </summary>
		internal GroundPlane(FlamingoDoc doc)
		{
			if (doc == null)
				throw new ArgumentNullException("doc", "A GroundPlane must be associated with a valid Flamingo Document");

			m_owner = doc;
		}
		#endregion

		/// <summary>
		/// Returns false only for null input; otherwise it sets Enabled, Altitude and the mapping,
		/// in that order, and returns true.
		/// </summary>
		public bool FromRhinoGroundPlane(Rhino.Render.GroundPlane groundPlane)
		{
			if(groundPlane == null)
				return false;
      
			Enabled = groundPlane.Enabled;

			var rhinoElevation = (float)groundPlane.Altitude;

			var rhinoScale = m_owner.ToRhinoScale;

			// For example, an altitude of 2 with a scale of 10 is stored as 20.
			Altitude = (float)(rhinoElevation * rhinoScale);

			// The rotation is negated and turned into radians, and the U axis (X) is spun by it
			// about the Z axis.
			double rotation = -groundPlane.TextureRotation;
			var u_vector = Rhino.Geometry.Vector3f.XAxis;
			var v_vector = Rhino.Geometry.Vector3f.ZAxis;
			var size = new Rhino.Geometry.Point3f((float)groundPlane.TextureSize.X * (float)rhinoScale, (float)groundPlane.TextureSize.Y * (float)rhinoScale, 1.0f);

			u_vector.Rotate(Rhino.RhinoMath.ToRadians(rotation), v_vector);

			// The origin is the negated offset times the scaled size, e.g. offset (0.5, 0.25) with
			// size (4, 8) gives (-2, -2, 0).
			var origin = new Rhino.Geometry.Point3f(-(float)groundPlane.TextureOffset.X * size.X, -(float)groundPlane.TextureOffset.Y * size.Y, 0.0f);

			// The mapping object exists only for the SetMapping call and is disposed right after.
			using (var material_mapping = new Flamingo.Geometry.MaterialMapping())
			{
				material_mapping.Initialize(Flamingo.Geometry.FlamingoMappingType.Planar, origin, v_vector, u_vector, size, true);
				SetMapping(material_mapping);
			}

			return true;
		}

		public void SetMapping(Flamingo.Geometry.MaterialMapping m)
		{
			UnsafeNativeMethods.CArDoc_SetGroundPlaneMapping(m_owner.ConstPointer, m.ConstPointer);
		}

		public bool Enabled
		{
			get { return UnsafeNativeMethods.CArDoc_IsGroundPlaneEnabled(ConstPointer); }
			set { UnsafeNativeMethods.CArDoc_EnableGroundPlane(NonConstPointer, value); }
		}

		public float Altitude
		{
			get { return UnsafeNativeMethods.CArDoc_GetGroundPlaneElevation(ConstPointer); }
			set { UnsafeNativeMethods.CArDoc_SetGroundPlaneElevation(NonConstPointer, value); }
		}

		public RenderMaterial RenderMaterial
		{
			get 
      {
        var rhinoDoc = m_owner.RhinoDoc;
        // Yields null when the owner has no Rhino document or the material id does not resolve to
        // a RenderMaterial.
        return null != rhinoDoc ? RenderContent.FromId(rhinoDoc, rhinoDoc.GroundPlane.MaterialInstanceId) as RenderMaterial : null;
      }
    }

		public bool Alpha
		{
			get { return UnsafeNativeMethods.CArDoc_GetGroundPlaneAlpha(ConstPointer); }
			set { UnsafeNativeMethods.CArDoc_SetGroundPlaneAlpha(NonConstPointer, value); }
		}

		internal int RenderTimeMaterialIndex
		{
			// Write-only; the value is passed straight to the native document.
			set { UnsafeNativeMethods.CArDoc_SetGroundPlaneMaterial(NonConstPointer, value); }
		}
	}
}
