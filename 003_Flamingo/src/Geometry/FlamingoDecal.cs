/*
 * Wraps a native decal object and adds placement, axes, projection direction and mapping settings
 * to the image-map wrapper it extends. Every property reads or writes the native object directly
 * through ConstPointer or NonConstPointer, so no decal state is cached on the managed side.
 * SetPlanar and SetCylidrical store the projection type, origin and unitized axes together.
 * ToDecalCreateParams reads those stored values back to build render-side decal parameters. The
 * projection direction lives in one native flag word, and the direction setters turn the other
 * direction on whenever they clear one.
 */
using System;
using Rhino.Geometry;

namespace Flamingo.Geometry
{
    public class FlamingoDecal : ImageMap
    {
        /// <summary>
        /// Chains to the parameterless ImageMap constructor, which passes zero in every base
        /// pointer slot.
        /// </summary>
        public FlamingoDecal()
        {

        }

        /// <summary>
        /// Forwards copyFrom to the image-map copy constructor, which reads its const pointer while
        /// the base arguments are evaluated, so a null copyFrom throws there.
        /// </summary>
        public FlamingoDecal(FlamingoDecal copyFrom)
            : base(copyFrom)
        {
        }

        /// <summary>
        /// Puts the pointer in the attach slot of the base constructor rather than the copy slot.
        /// Outside code reaches this constructor only through AttachToLegacyPointer.
        /// </summary>
        FlamingoDecal(IntPtr attchToPointer)
            : base(attchToPointer)
        {
        }

        /// <summary>
        /// Hides the base method so the returned wrapper is typed as a decal. A zero pointer
        /// returns null instead of a wrapper, so callers must check the result.
        /// </summary>
        internal new static FlamingoDecal AttachToLegacyPointer(IntPtr attachToPointer)
        {
            FlamingoDecal returnValue = null;
            if (attachToPointer != IntPtr.Zero)
                returnValue = new FlamingoDecal(attachToPointer);

            return returnValue;
        }

        #region native stuff

        /// <summary>
        /// These overrides send the base class's create, delete and serialization hooks to the
        /// decal exports instead of the image-map ones.
        /// </summary>
        internal override IntPtr NativeNew(IntPtr source)
        {
            return UnsafeNativeMethods.CArDecal_New(source);
        }

        internal override IntPtr NativeNewWithDoc(IntPtr pointerToDoc)
        {
            throw new NotImplementedException();
        }

        internal override void NativeDelete(IntPtr pointer)
        {
            UnsafeNativeMethods.CArDecal_Delete(pointer);
        }

        internal override bool NativeFromBytes(IntPtr pointer, byte[] bytes, int lenght)
        {
            return UnsafeNativeMethods.CArDecal_FromBytes(pointer, bytes, lenght);
        }

        internal override bool NativeFromXmlString(IntPtr pointer, string xmlString)
        {
            return UnsafeNativeMethods.CArDecal_FromXmlString(pointer, xmlString);
        }

        internal override void NativeToXmlString(IntPtr constPointer, bool includeHeader, IntPtr outputString)
        {
            UnsafeNativeMethods.CArDecal_ToXmlString(constPointer, includeHeader, outputString);
        }

        internal override IntPtr NativeToXmlWriter(IntPtr doc, bool compress)
        {
            return UnsafeNativeMethods.CArDecal_ToXmlWriter(doc, compress);
        }

        /// <summary>
        /// Reads all three stored axes in one native call and returns them through the ref
        /// arguments.
        /// </summary>
        public void GetAxes(ref Vector3f x, ref Vector3f y, ref Vector3f z)
        {
            UnsafeNativeMethods.CArDecal_Axes(ConstPointer, ref x, ref y, ref z);
        }

        /// <summary>
        /// Sets the projection to planar and the origin first, then stores unit-length width and
        /// height directions as X and Y, with the unset vector in the Z slot. The parameters are
        /// struct copies, so unitizing them leaves the caller's vectors unchanged. A width
        /// direction of (3,0,0) is stored as (1,0,0), so the planar size must be set through
        /// PlaneWidth and PlaneHeight.
        /// </summary>
        public void SetPlanar(Point3f location, Vector3f normalizedWidth, Vector3f normalizedHeight)
        {
            Projection = FlamingoDecalProjection.Planar;
            Location = location;

            normalizedWidth.Unitize();
            normalizedHeight.Unitize();

            UnsafeNativeMethods.CArDecal_SetAxes(NonConstPointer, normalizedWidth, normalizedHeight, FlamingoGeometry.UnsetVector3F);
        }

        /// <summary>
        /// Follows the same order as SetPlanar, but all three vectors are unitized and stored as
        /// the X, Y and Z axes in argument order.
        /// </summary>
        public void SetCylidrical(Point3f location, Vector3f bottomLeft, Vector3f bottomRight, Vector3f up)
        {
            Projection = FlamingoDecalProjection.Cylindrical;

            Location = location;

            bottomLeft.Unitize();
            bottomRight.Unitize();
            up.Unitize();

            UnsafeNativeMethods.CArDecal_SetAxes(NonConstPointer, bottomLeft, bottomRight, up);
        }

        /// <summary>
        /// Forwards the four bounds in uMin, uMax, vMin, vMax order, with no check on this side
        /// that a minimum is below its maximum.
        /// </summary>
        public void SetUvConstraints(float uMin, float uMax, float vMin, float vMax)
        {
            UnsafeNativeMethods.CArDecal_SetUVConstraints(NonConstPointer, uMin, uMax, vMin, vMax);
        }

        /// <summary>
        /// The axes are read again and unitized locally, so size comes only from PlaneWidth,
        /// PlaneHeight, CylinderHeight and Radius. Returns null when the projection reads as
        /// Invalid, and callers must handle that.
        /// </summary>
        public Rhino.Render.DecalCreateParams ToDecalCreateParams()
        {
            var across = XAxis;
            across.Unitize();

            var up = YAxis;
            up.Unitize();

            var vUp = ZAxis;
            vUp.Unitize();

            var returnValue = new Rhino.Render.DecalCreateParams
            {
                Origin = Location,
                DecalProjection = ProjectForward ? Rhino.Render.DecalProjection.Forward : Rhino.Render.DecalProjection.Both,
            };

            returnValue.VectorAcross.Unitize();
            returnValue.VectorUp.Unitize();
            // Maps the two direction flags to the render enum and replaces the value set in the
            // initializer. Both flags give Both, backward only gives Backward, forward only gives
            // Forward, and neither flag falls back to Both.
            if (ProjectForward && ProjectBackward)
            {
                returnValue.DecalProjection = Rhino.Render.DecalProjection.Both;
            }
            else if (ProjectBackward)
            {
                returnValue.DecalProjection = Rhino.Render.DecalProjection.Backward;
            }
            else
            {
                returnValue.DecalProjection = ProjectForward ? Rhino.Render.DecalProjection.Forward : Rhino.Render.DecalProjection.Both;
            }

            switch (Projection)
            {
                case FlamingoDecalProjection.Cylindrical:
                    returnValue.DecalMapping = Rhino.Render.DecalMapping.Cylindrical;
                    returnValue.Height = CylinderHeight;
                    returnValue.VectorUp = vUp;
                    returnValue.VectorAcross = across;

                    // Shifts the origin half the height along the unit up axis. With
                    // CylinderHeight 2 and up (0,0,1), an origin at (0,0,0) becomes (0,0,1).
                    returnValue.Origin += returnValue.VectorUp * returnValue.Height * 0.5;
                    returnValue.Radius = Radius;
                    // The sweep comes from the angle in radians between the unit X and Y axes. A
                    // right angle (about 1.571) gives a StartLongitude of about -0.785 and an
                    // EndLatitude of 1.571.
                    var angle = Rhino.Geometry.Vector3d.VectorAngle(across, up);
                    returnValue.StartLongitude = -(angle * 0.5);
                    returnValue.EndLatitude = angle;
                    break;
                case FlamingoDecalProjection.Spherical:
                    returnValue.DecalMapping = Rhino.Render.DecalMapping.Spherical;

                    returnValue.Radius = Radius;
                    // Uses the same angle rule as the cylindrical case, but leaves the origin
                    // unmoved and sets no height or axis vectors.
                    var radialWidth = Rhino.Geometry.Vector3d.VectorAngle(across, up);
                    returnValue.StartLongitude = -(radialWidth * 0.5);
                    returnValue.EndLatitude = radialWidth;
                    break;
                case FlamingoDecalProjection.UV:
                    returnValue.DecalMapping = Rhino.Render.DecalMapping.UV;
                    break;
                case FlamingoDecalProjection.Planar:
                    // Planar size comes only from the scales here: with PlaneWidth 3 and a unit X
                    // axis of (1,0,0), VectorAcross becomes (3,0,0).
                    returnValue.VectorAcross = across * PlaneWidth;
                    returnValue.VectorUp = up * PlaneHeight;
                    returnValue.DecalMapping = Rhino.Render.DecalMapping.Planar;
                    break;
                case FlamingoDecalProjection.Invalid:
                default:
                    return null;
            }

            return returnValue;
        }

        /// <summary>
        /// Bit values of the native flag word. ProjectBoth is 4 | 8 = 12.
        /// </summary>
        [Flags]
        enum DecalFlags
        {
            DoubleSided = 1,
            XAxisReversed = 2,
            ProjectBackward = 4,
            ProjectForward = 8,
            ProjectBoth = ProjectBackward | ProjectForward
        };

        /// <summary>
        /// The whole native flag word. Writing it replaces every bit at once, so the direction
        /// setters read it, edit it and write it back.
        /// </summary>
        int Flags
        {
            get { return UnsafeNativeMethods.CArDecal_Flags(ConstPointer); }
            set { UnsafeNativeMethods.CArDecal_SetFlags(NonConstPointer, value); }
        }

        public bool DoubleSided
        {
            // Tests only this bit. The setter passes only this bit, with 1 or 0 as the switch.
            get { return (DecalFlags.DoubleSided & (DecalFlags)Flags) != 0; }
            set { UnsafeNativeMethods.CArDecal_SetFlagsOn(NonConstPointer, (int)DecalFlags.DoubleSided, value ? 1 : 0); }
        }

        public bool XAxisReversed
        {
            get { return (DecalFlags.XAxisReversed & (DecalFlags)Flags) != 0; }
            set { UnsafeNativeMethods.CArDecal_SetFlagsOn(NonConstPointer, (int)DecalFlags.XAxisReversed, value ? 1 : 0); }
        }
        public bool ProjectBackward
        {
            get { return (DecalFlags.ProjectBackward & (DecalFlags)Flags) != 0; }
            set
            {
                // Turning backward on only adds its bit. Turning it off clears backward and sets
                // forward in one write, so flags of 12 end at 8, and flags of 4 also end at 8.
                if (value)
                    UnsafeNativeMethods.CArDecal_SetFlagsOn(NonConstPointer, (int)DecalFlags.ProjectBackward, 1);
                else
                {
                    var flags = Flags;
                    flags &= ~(int)DecalFlags.ProjectBackward;
                    flags |= (int)DecalFlags.ProjectForward;
                    Flags = flags;
                }
            }
        }

        public bool ProjectForward
        {
            get { return (DecalFlags.ProjectForward & (DecalFlags)Flags) != 0; }
            set
            {
                // Mirrors ProjectBackward: clearing forward sets backward in the same write, so
                // flags of 8 or 12 both end at 4.
                if (value)
                    UnsafeNativeMethods.CArDecal_SetFlagsOn(NonConstPointer, (int)DecalFlags.ProjectForward, 1);
                else
                {
                    var flags = Flags;
                    flags &= ~(int)DecalFlags.ProjectForward;
                    flags |= (int)DecalFlags.ProjectBackward;
                    Flags = flags;
                }
            }
        }

        public FlamingoDecalProjection Projection
        {
            get
            {
                // Only the four known projection values pass through. Any other native int reads
                // as Invalid, which makes ToDecalCreateParams return null.
                var value = UnsafeNativeMethods.CArDecal_Projection(ConstPointer);
                if ((int)FlamingoDecalProjection.Spherical == value ||
                    (int)FlamingoDecalProjection.UV == value ||
                    (int)FlamingoDecalProjection.Planar == value ||
                    (int)FlamingoDecalProjection.Cylindrical == value)
                    return (FlamingoDecalProjection)value;
                return FlamingoDecalProjection.Invalid;
            }
            set
            {
                // Invalid is ignored rather than written, so the stored projection stays as it
                // was.
                if (value != FlamingoDecalProjection.Invalid)
                    UnsafeNativeMethods.CArDecal_SetProjection(NonConstPointer, (int)value);
            }
        }

        public Point3f Location
        {
            get
            {
                // Starts from the unset point and lets the native call fill it by ref.
                Point3f returnValue = FlamingoGeometry.UnsetPoint3F; 
                UnsafeNativeMethods.CArDecal_Location(ConstPointer, ref returnValue);
                return returnValue;
            }
            set { UnsafeNativeMethods.CArDecal_SetLocation(NonConstPointer, value); }
        }

        public Vector3f XAxis
        {
            get
            {
                Vector3f returnValue = FlamingoGeometry.UnsetVector3F;
                UnsafeNativeMethods.CArDecal_XAxis(ConstPointer, ref returnValue);
                return returnValue;
            }
            // Stores the new X with the current Y, and a Z rebuilt as X cross Y. With X (1,0,0)
            // and Y (0,1,0), the stored Z is (0,0,1). YAxis is read twice here, costing two native
            // reads.
            set { UnsafeNativeMethods.CArDecal_SetAxes(NonConstPointer, value, YAxis, Vector3f.CrossProduct(value, YAxis)); }
        }

        public Vector3f YAxis
        {
            get
            {
                Vector3f returnValue = FlamingoGeometry.UnsetVector3F;
                UnsafeNativeMethods.CArDecal_YAxis(ConstPointer, ref returnValue);
                return returnValue;
            }
            // Follows the same rule for Y: Z becomes the current X cross the new Y, so Z follows
            // the X and Y pair after this setter.
            set { UnsafeNativeMethods.CArDecal_SetAxes(NonConstPointer, XAxis, value, Vector3f.CrossProduct(XAxis, value)); }
        }

        public Vector3f ZAxis
        {
            get
            {
                var returnValue = FlamingoGeometry.UnsetVector3F;
                UnsafeNativeMethods.CArDecal_ZAxis(ConstPointer, ref returnValue);
                return returnValue;
            }
            // Rebuilds y from the new z and the current x, then stores the new z.
            set { UnsafeNativeMethods.CArDecal_SetAxes(NonConstPointer, XAxis, Vector3f.CrossProduct(value, XAxis), value); }
        }

        /// <summary>
        /// PlaneWidth and PlaneHeight are the native X and Y scales, which ToDecalCreateParams
        /// multiplies into the planar vectors.
        /// </summary>
        public float PlaneWidth
        {
            get { return UnsafeNativeMethods.CArDecal_XScale(ConstPointer); }
            set { UnsafeNativeMethods.CArDecal_SetXScale(NonConstPointer, value); }
        }

        public float PlaneHeight
        {
            get { return UnsafeNativeMethods.CArDecal_YScale(ConstPointer); }
            set { UnsafeNativeMethods.CArDecal_SetYScale(NonConstPointer, value); }
        }

        /// <summary>
        /// ToDecalCreateParams uses this value both as the cylinder height and to shift the origin
        /// by half of it.
        /// </summary>
        public float CylinderHeight
        {
            get { return UnsafeNativeMethods.CArDecal_CylHeight(ConstPointer); }
            set { UnsafeNativeMethods.CArDecal_SetCylHeight(NonConstPointer, value); }
        }

        public float Strength
        {
            get { return UnsafeNativeMethods.CArDecal_Strength(ConstPointer); }
            set { UnsafeNativeMethods.CArDecal_SetStrength(NonConstPointer, value); }
        }

        public float Bump
        {
            get { return UnsafeNativeMethods.CArDecal_Bump(ConstPointer); }
            set { UnsafeNativeMethods.CArDecal_SetBump(NonConstPointer, value); }
        }

        /// <summary>
        /// The cylindrical and spherical cases of ToDecalCreateParams both use this radius.
        /// </summary>
        public float Radius
        {
            get { return UnsafeNativeMethods.CArDecal_Radius(ConstPointer); }
            set { UnsafeNativeMethods.CArDecal_SetRadius(NonConstPointer, value); }
        }
        #endregion
    }
}
