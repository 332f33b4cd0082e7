/*
 * Exposes one procedural bump pattern of a parent material as a typed view over that material's
 * native data. The object holds only the parent and the pattern kind, and every property reads or
 * writes the parent's native material through a switch on that kind. Getters take the parent's
 * ConstPointer and setters its NonConstPointer, so no pattern value is cached here apart from the
 * aspect-ratio lock. Each switch handles Sandpaper, Rubble, Pyramid, Wrinkled and Marbled and
 * throws for any other kind. Rotation exists natively only for Pyramid, and Pyramid also keeps
 * just two scale components, so those two properties behave differently for that kind.
 */
using System;

namespace Flamingo.DocObjects
{
    /// <summary>
    /// Instances are created only inside this assembly because the constructor is internal, and the
    /// pattern kind stays fixed for the object's life because Type has a private setter.
    /// </summary>
    public class FlamingoMaterialBumpPattern
    {
        /// <summary>
        /// Material whose native pointers every property dereferences on each access; it has to
        /// stay alive and valid for as long as this view is used.
        /// </summary>
        private readonly FlamingoMaterial m_parent;

        /// <summary>
        /// Kept only in this managed object and defaulting to true; no native call in this class
        /// reads or writes it, so each new instance starts at true again.
        /// </summary>
        private bool m_lock_scale_aspect_ratio = true;

        internal FlamingoMaterialBumpPattern(FlamingoMaterial parent, FlamingoMaterialBumpPatternType type)
        {
            m_parent = parent;
            Type = type;
        }

        public FlamingoMaterialBumpPatternType Type { get; private set; }

        /// <summary>
        /// Native getters return an int flag, and only a value above zero reads as enabled, so 0
        /// and negative values both read as off.
        /// </summary>
        public bool On
        {
            get
            {
                var const_ptr = m_parent.ConstPointer;
                switch (Type)
                {
                    case FlamingoMaterialBumpPatternType.Sandpaper:
                        // Each kind has its own native accessor; no shared call takes the kind as
                        // an argument, so adding a kind means adding a case to every switch in
                        // this class.
                        return UnsafeNativeMethods.CArMaterial_SandpaperOn(const_ptr) > 0;
                    case FlamingoMaterialBumpPatternType.Rubble:
                        return UnsafeNativeMethods.CArMaterial_RubbleOn(const_ptr) > 0;
                    case FlamingoMaterialBumpPatternType.Pyramid:
                        return UnsafeNativeMethods.CArMaterial_PyramidOn(const_ptr) > 0;
                    case FlamingoMaterialBumpPatternType.Wrinkled:
                        return UnsafeNativeMethods.CArMaterial_WrinkledOn(const_ptr) > 0;
                    case FlamingoMaterialBumpPatternType.Marbled:
                        return UnsafeNativeMethods.CArMaterial_MarbledOn(const_ptr) > 0;
                    default:
                        // Reached only by a Type outside the five named kinds, for example an
                        // integer cast to the enum.
                        throw new Exception("Unknown FlamingoMaterialBumpPatternType");
                }
            }
            set
            {
                // Writes need the non-const pointer, while every getter here uses the const one.
                var non_const_ptr = m_parent.NonConstPointer;
                switch (Type)
                {
                    case FlamingoMaterialBumpPatternType.Sandpaper:
                        // True is sent to native code as 1 and false as 0.
                        UnsafeNativeMethods.CArMaterial_SetSandpaperOn(non_const_ptr, value ? 1 : 0);
                        break;
                    case FlamingoMaterialBumpPatternType.Rubble:
                        UnsafeNativeMethods.CArMaterial_SetRubbleOn(non_const_ptr, value ? 1 : 0);
                        break;
                    case FlamingoMaterialBumpPatternType.Pyramid:
                        UnsafeNativeMethods.CArMaterial_SetPyramidOn(non_const_ptr, value ? 1 : 0);
                        break;
                    case FlamingoMaterialBumpPatternType.Wrinkled:
                        UnsafeNativeMethods.CArMaterial_SetWrinkledOn(non_const_ptr, value ? 1 : 0);
                        break;
                    case FlamingoMaterialBumpPatternType.Marbled:
                        UnsafeNativeMethods.CArMaterial_SetMarbledOn(non_const_ptr, value ? 1 : 0);
                        break;
                    default:
                        throw new Exception("Unknown FlamingoMaterialBumpPatternType");
                }
            }
        }

        /// <summary>
        /// The float passes through unchanged in both directions; this wrapper does no range check
        /// or clamping.
        /// </summary>
        public float Strength
        {
            get
            {
                var const_ptr = m_parent.ConstPointer;
                switch (Type)
                {
                    case FlamingoMaterialBumpPatternType.Sandpaper:
                        return UnsafeNativeMethods.CArMaterial_SandpaperStrength(const_ptr);
                    case FlamingoMaterialBumpPatternType.Rubble:
                        return UnsafeNativeMethods.CArMaterial_RubbleStrength(const_ptr);
                    case FlamingoMaterialBumpPatternType.Pyramid:
                        return UnsafeNativeMethods.CArMaterial_PyramidStrength(const_ptr);
                    case FlamingoMaterialBumpPatternType.Wrinkled:
                        return UnsafeNativeMethods.CArMaterial_WrinkledStrength(const_ptr);
                    case FlamingoMaterialBumpPatternType.Marbled:
                        return UnsafeNativeMethods.CArMaterial_MarbledStrength(const_ptr);
                    default:
                        throw new Exception("Unknown FlamingoMaterialBumpPatternType");
                }
            }
            set
            {
                var non_const_ptr = m_parent.NonConstPointer;
                switch (Type)
                {
                    case FlamingoMaterialBumpPatternType.Sandpaper:
                        UnsafeNativeMethods.CArMaterial_SetSandpaperStrength(non_const_ptr, value);
                        break;
                    case FlamingoMaterialBumpPatternType.Rubble:
                        UnsafeNativeMethods.CArMaterial_SetRubbleStrength(non_const_ptr, value);
                        break;
                    case FlamingoMaterialBumpPatternType.Pyramid:
                        UnsafeNativeMethods.CArMaterial_SetPyramidStrength(non_const_ptr, value);
                        break;
                    case FlamingoMaterialBumpPatternType.Wrinkled:
                        UnsafeNativeMethods.CArMaterial_SetWrinkledStrength(non_const_ptr, value);
                        break;
                    case FlamingoMaterialBumpPatternType.Marbled:
                        UnsafeNativeMethods.CArMaterial_SetMarbledStrength(non_const_ptr, value);
                        break;
                    default:
                        throw new Exception("Unknown FlamingoMaterialBumpPatternType");
                }
            }
        }

        /// <summary>
        /// Only Pyramid has a native rotation. For the other four kinds the getter always returns 0
        /// and the setter discards the value, so reading back after a write gives 0 rather than
        /// what was written.
        /// </summary>
        public float Rotation
        {
            get
            {
                var const_ptr = m_parent.ConstPointer;
                switch (Type)
                {
                    case FlamingoMaterialBumpPatternType.Sandpaper:
                    case FlamingoMaterialBumpPatternType.Rubble:
                    case FlamingoMaterialBumpPatternType.Wrinkled:
                    case FlamingoMaterialBumpPatternType.Marbled:
                        return 0;
                    case FlamingoMaterialBumpPatternType.Pyramid:
                        return UnsafeNativeMethods.CArMaterial_PyramidRotation(const_ptr);
                    default:
                        throw new Exception("Unknown FlamingoMaterialBumpPatternType");
                }
            }
            set
            {
                var non_const_ptr = m_parent.NonConstPointer;
                switch (Type)
                {
                    case FlamingoMaterialBumpPatternType.Sandpaper:
                    case FlamingoMaterialBumpPatternType.Rubble:
                    case FlamingoMaterialBumpPatternType.Wrinkled:
                    case FlamingoMaterialBumpPatternType.Marbled:
                        break;
                    case FlamingoMaterialBumpPatternType.Pyramid:
                        UnsafeNativeMethods.CArMaterial_SetPyramidRotation(non_const_ptr, value);
                        break;
                    default:
                        throw new Exception("Unknown FlamingoMaterialBumpPatternType");
                }
            }
        }

        /// <summary>
        /// Plain flag that the Scale setter never consults, so keeping X, Y and Z in proportion is
        /// left to whoever changes Scale.
        /// </summary>
        public bool LockScaleAspectRatio { get { return m_lock_scale_aspect_ratio; } set { m_lock_scale_aspect_ratio = value; } }

        public Rhino.Geometry.Point3f Scale
        {
            get
            {
                // The result starts as (1, 1, 1) before the native call fills it.
                var val = new Rhino.Geometry.Point3f(1f, 1f, 1f);
                var const_ptr = m_parent.ConstPointer;
                switch (Type)
                {
                    case FlamingoMaterialBumpPatternType.Sandpaper:
                        // The XYZ kinds fill all three components through the ref argument in one
                        // native call.
                        UnsafeNativeMethods.CArMaterial_SandpaperScaleXYZ(const_ptr, ref val);
                        break;
                    case FlamingoMaterialBumpPatternType.Rubble:
                        UnsafeNativeMethods.CArMaterial_RubbleScaleXYZ(const_ptr, ref val);
                        break;
                    case FlamingoMaterialBumpPatternType.Pyramid:
                        // Pyramid stores only X and Y natively; Z is mirrored from Y so the result
                        // is still a full point. Example: stored X 2 and Y 3 read back as (2, 3,
                        // 3).
                        val.X = UnsafeNativeMethods.CArMaterial_PyramidScaleX(const_ptr);
                        val.Y = UnsafeNativeMethods.CArMaterial_PyramidScaleY(const_ptr);
                        val.Z = val.Y;
                        break;
                    case FlamingoMaterialBumpPatternType.Wrinkled:
                        UnsafeNativeMethods.CArMaterial_WrinkledScaleXYZ(const_ptr, ref val);
                        break;
                    case FlamingoMaterialBumpPatternType.Marbled:
                        UnsafeNativeMethods.CArMaterial_MarbledScaleXYZ(const_ptr, ref val);
                        break;
                    default:
                        throw new Exception("Unknown FlamingoMaterialBumpPatternType");
                }
                // Returns the point as filled by the native call for the chosen kind.
                return val;
            }
            set
            {
                var non_const_ptr = m_parent.NonConstPointer;
                switch (Type)
                {
                    case FlamingoMaterialBumpPatternType.Sandpaper:
                        UnsafeNativeMethods.CArMaterial_SetSandpaperScaleXYZ(non_const_ptr, value.X, value.Y, value.Z);
                        break;
                    case FlamingoMaterialBumpPatternType.Rubble:
                        UnsafeNativeMethods.CArMaterial_SetRubbleScaleXYZ(non_const_ptr, value.X, value.Y, value.Z);
                        break;
                    case FlamingoMaterialBumpPatternType.Pyramid:
                        // Only two components are written, so value.Z is dropped; after setting
                        // (2, 3, 5) the getter returns (2, 3, 3).
                        UnsafeNativeMethods.CArMaterial_SetPyramidScaleX(non_const_ptr, value.X);
                        UnsafeNativeMethods.CArMaterial_SetPyramidScaleY(non_const_ptr, value.Y);
                        break;
                    case FlamingoMaterialBumpPatternType.Wrinkled:
                        UnsafeNativeMethods.CArMaterial_SetWrinkledScaleXYZ(non_const_ptr, value.X, value.Y, value.Z);
                        break;
                    case FlamingoMaterialBumpPatternType.Marbled:
                        // Marbled hands the whole point to its native setter, while the other XYZ
                        // kinds pass three separate floats.
                        UnsafeNativeMethods.CArMaterial_SetMarbledScaleXYZ(non_const_ptr, value);
                        break;
                    default:
                        throw new Exception("Unknown FlamingoMaterialBumpPatternType");
                }
            }
        }
        }
}
