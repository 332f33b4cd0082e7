/*
 * Owns a native mapping object whose creation and deletion the FlamingoCommonObject base drives
 * through the NativeNew and NativeDelete overrides, with the finalizer calling Dispose.
 * NativeNewWithDoc throws NotSupportedException, so a mapping cannot be created tied to a
 * document. Initialize sets type, origin, axes and scale in one native call. The read-only
 * properties fetch those values back, and HasTransform decides whether Transform reads a matrix.
 */
using System;

namespace Flamingo.Geometry
{
	public sealed class MaterialMapping : FlamingoCommonObject
	{
		public MaterialMapping()
			: base(IntPtr.Zero, IntPtr.Zero, IntPtr.Zero)
		{
		}

		public MaterialMapping(IntPtr copyFrom)
			: base(copyFrom, IntPtr.Zero, IntPtr.Zero)
		{
		}

		~MaterialMapping()
		{
			Dispose();
		}

		internal override IntPtr NativeNew(IntPtr copyFrom)
		{
			return UnsafeNativeMethods.CArMapping_New(copyFrom);
		}

		internal override IntPtr NativeNewWithDoc(IntPtr pointerToDoc)
		{
			throw new NotSupportedException();
		}

		internal override void NativeDelete(IntPtr pointer)
		{
			UnsafeNativeMethods.CArMapping_Delete(pointer);
		}

		public bool Initialize(FlamingoMappingType mappingType)
		{
			// Defaults are the world origin, both axes set to FlamingoGeometry.UnsetVector3F, unit
			// scale (1,1,1) and an ignore-tile-size flag of 0; only a positive native result gives
			// true.
			return 0 < UnsafeNativeMethods.CArMapping_Init(NonConstPointer, (int) mappingType, Rhino.Geometry.Point3f.Origin, FlamingoGeometry.UnsetVector3F, FlamingoGeometry.UnsetVector3F, new Rhino.Geometry.Point3f(1, 1, 1), 0);
		}
		public bool Initialize(FlamingoMappingType mappingType, Rhino.Geometry.Point3f origin, Rhino.Geometry.Vector3f zAxis, Rhino.Geometry.Vector3f xAxis, Rhino.Geometry.Point3f scale )
		{
			return 0 < UnsafeNativeMethods.CArMapping_Init(NonConstPointer, (int)mappingType, origin, zAxis, xAxis, scale, 0);
		}
		public bool Initialize(FlamingoMappingType mappingType, Rhino.Geometry.Point3f origin, Rhino.Geometry.Vector3f zAxis, Rhino.Geometry.Vector3f xAxis, Rhino.Geometry.Point3f scale, bool ignoreMaterialTileSize)
		{
			return 0 < UnsafeNativeMethods.CArMapping_Init(NonConstPointer, (int) mappingType, origin, zAxis, xAxis, scale, ignoreMaterialTileSize ? 1 : 0);
		}

		public FlamingoMappingType MappingType
		{
			get 
            {
                int i = UnsafeNativeMethods.CArMapping_Type(ConstPointer);

                // Native values 0 through 8 cast straight to the enum; anything else, such as -1
                // or 9, becomes Unknown.
                if (i >= 0 && i <= 8)
                {
                    return (FlamingoMappingType)i;
                }
                return FlamingoMappingType.Unknown;
            }
		}

		public Rhino.Geometry.Point3f Origin
		{
			get
            {
                var point = Rhino.Geometry.Point3f.Origin;
                UnsafeNativeMethods.CArMapping_Origin(ConstPointer, ref point);
                return point;
            }
		}

		public Rhino.Geometry.Vector3f XAxis
		{
			get
            {
                // Seeded with (0,1,0) and passed by ref so the native call can overwrite it; ZAxis
                // below uses the same seed.
                var vector = new Rhino.Geometry.Vector3f(0, 1, 0);
                UnsafeNativeMethods.CArMapping_XAxis(ConstPointer, ref vector);
                return vector;
            }
		}
		
		public Rhino.Geometry.Vector3f ZAxis
		{
			get
            {
                var vector = new Rhino.Geometry.Vector3f(0, 1, 0);
                UnsafeNativeMethods.CArMapping_ZAxis(ConstPointer, ref vector);
                return vector;
            }
		}

		public bool HasTransform
		{
			get { return 0 < UnsafeNativeMethods.CArMapping_HasMatrix(ConstPointer); }
		}
		public Rhino.Geometry.Transform Transform
		{
			get
			{
				var xf = Rhino.Geometry.Transform.Identity;
				// Without a stored matrix, the identity is returned as is.
				if( HasTransform )
					UnsafeNativeMethods.CArMapping_Matrix(NonConstPointer, ref xf);
				return xf;
			}
		}
	}
}
