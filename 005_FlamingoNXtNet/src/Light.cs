/*
 * Converts between Rhino `Light` geometry and the renderer's `MArLight` light records, and
 * collects light settings from many selected objects to show which settings differ.
 * `CFlamingoNXtArLight` holds the shared state and conversion steps, and one subclass per
 * `LightType` fixes the distribution code and adds its own orientation handling. A Rhino light is
 * read through `NewFlamingoLight(Light)` and `Initialize`, which pulls values from the Rhino
 * geometry and from any Flamingo user data attached to it. `ModifyOnLight` writes the values back
 * onto a Rhino light. `CFlamingoNXtArLightCompare` is filled once per object by `FromRhinoObject`
 * and then merged with `CompareTo` into one accumulator, which marks a field as varying whenever
 * two objects disagree.
 */
using System;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI;
using TallaVel;
using Rhino.Runtime;
namespace FlamingoNXtNet
{
    /// <summary>
    /// Abstract base for every light kind in this file. Subclasses call the protected constructor
    /// with their `LightType`, then set `Geometry` and `Distribution` codes that
    /// `DistributionString` and `GeometryString` turn into localized labels.
    /// </summary>
    public abstract class CFlamingoNXtArLight : MArLight
    {
        public enum LightType
        {
            Spot,
            Point,
            Directional,
            Rect,
            Linear,
            Gon,
            Daylight,
            RhinoObject,    // light is dependent on a Rhino object that references an ies file
            /// <summary>
            /// This is the default for `m_flamingo_light_type`. `NewFlamingoLight(LightType)`
            /// returns null for it.
            /// </summary>
            Unknown = 0x0FFFFFFF
        }
        /// <summary>
        /// Readonly and set only by the two constructors, so a light never changes kind.
        /// `Duplicate(LightType)` reads it to pick the concrete class to create.
        /// </summary>
        private readonly LightType m_flamingo_light_type = LightType.Unknown;
        private float m_multiplier = 1.0f;

        /// <summary>
        /// Shared first step of every subclass `Initialize`. It copies power, enabled state, name,
        /// colour and location from the Rhino light. Then, if the light carries Flamingo user data
        /// with a stored Flamingo light, it also takes `Visible`, `Radius` and `FileName` from that
        /// stored light instead.
        /// </summary>
        protected void _Initialize(Light onLight)
        {
            Flags |= 8;
            float watts = (float)onLight.PowerWatts;
            // Non-positive power falls back to the default. For example, `PowerWatts` 0 gives
            // `Watts` 100, and 60 stays 60.
            Watts = watts > 0.0f ? watts : DefalultWattsValue;
            On = onLight.IsEnabled;
            Name = onLight.Name;
            Color = Util.ColorToArNxtColor(onLight.Diffuse);

            Location = Util.ArNxt3FPointFromPoint3D(onLight.Location);

            // `GetLightUserData` takes `onLight` by `ref`, so it must be a variable and not an
            // expression.
            CFlamingoNXtLightUserData flamingo_light_user_data = Util.GetLightUserData(ref onLight);
            if (flamingo_light_user_data != null)
            {
                CFlamingoNXtArLight flamingo_light = flamingo_light_user_data.FlamingoNXtArLight;
                if (flamingo_light != null)
                {
                    Visible = flamingo_light.Visible;
                    Radius = flamingo_light.Radius;
                    FileName = flamingo_light.FileName;
                }
            }
        }

        /// <summary>
        /// Shared first step of every subclass `ModifyOnLight`. It always returns true, so the
        /// subclass checks on `rc` always pass. Location is written only when `bModifyLocation` is
        /// set, and subclasses use the same flag to decide whether to write their direction data.
        /// </summary>
        protected bool _ModifyOnLight(ref Light onLight, bool bModifyLocation)
        {
            // Writes `Flux` into the lumen power. `_Initialize` reads `PowerWatts` instead, so the
            // two directions go through different power units.
            onLight.PowerLumens = Flux;
            onLight.IsEnabled = On;
            onLight.Name = Name;
            // Alpha is forced to 255 when the colour is written back.
            onLight.Diffuse = Util.ArNxtColorToColor(Color, 255);
            if (bModifyLocation)
            {
                onLight.Location = new Point3d(Location.m_x, Location.m_y, Location.m_z);
            }
            return true;
        }

        /// <summary>
        /// Builds a fresh light of this instance's stored type, copies multiplier, name and zone
        /// directly, then round-trips the rest through this light's XML. If parsing throws, the
        /// exception is printed and the partly filled light is still returned. It returns null only
        /// when the stored type has no factory case.
        /// </summary>
        public CFlamingoNXtArLight Duplicate(LightType iFlamingoLightType)
        {
            // this will create a duplicate of the Flamingo light assoicated with the
            // object
            CFlamingoNXtArLight flamingo_light = NewFlamingoLight(m_flamingo_light_type);
            if (flamingo_light == null) return null;
            flamingo_light.m_multiplier = m_multiplier;
            flamingo_light.Name = Name;
            flamingo_light.Zone = Zone;
            try
            {
                flamingo_light.FromXMLString(ToXMLString(true));
            }
            catch (Exception ex)
            {
                Util.PrintExceptionMessage(ex, Localization.LocalizeString("Duplicating Flamingo light general exception", 208));
            }
            return flamingo_light;
        }

        /// <summary>
        /// Default power used whenever a light reports none or a non-positive value.
        /// </summary>
        public static float DefalultWattsValue { get { return 100.0f; } }

        /// <summary>
        /// Factory from a kind code to its concrete class. `Unknown`, and any value not listed,
        /// yields null.
        /// </summary>
        public static CFlamingoNXtArLight NewFlamingoLight(LightType iFlamingoLightType)
        {
            switch (iFlamingoLightType)
            {
                case LightType.Spot: return new CFlamingoNXtArSpotLight();
                case LightType.Point: return new CFlamingoNXtArPointLight();
                case LightType.Directional: return new CFlamingoNXtArDirectionalLight();
                case LightType.Rect: return new CFlamingoNXtArRectangularLight();
                case LightType.Linear: return new CFlamingoNXtArLinearLight();
                case LightType.Gon: return new CFlamingoNXtArGoniometricLight();
                case LightType.Daylight: return new CFlamingoNXtArDaylightSource();
                case LightType.RhinoObject: return new CFlamingoNXtArLightOnRhinoObject();
                default: return null;
            }
        }
        /// <summary>
        /// Factory from Rhino geometry. Only spot, point, linear and rectangular Rhino lights are
        /// recognised, and anything else returns null. Spot is tested first, so a light that
        /// answers true to several tests becomes a spot light. The user data is fetched before
        /// `Initialize` and then gets `ConvertLightToIES` on the finished light.
        /// </summary>
        public static CFlamingoNXtArLight NewFlamingoLight(Light onlight)
        {
            if (onlight == null) return null;
            CFlamingoNXtArLight flamingo_light = null;
            if (onlight.IsSpotLight)
            {
                flamingo_light = new CFlamingoNXtArSpotLight();
            }
            else if (onlight.IsPointLight)
            {
                flamingo_light = new CFlamingoNXtArPointLight();
            }
            else if (onlight.IsLinearLight)
            {
                flamingo_light = new CFlamingoNXtArLinearLight();
            }
            else if (onlight.IsRectangularLight)
            {
                flamingo_light = new CFlamingoNXtArRectangularLight();
            }
            if (flamingo_light == null)
            {
                return null;
            }
            CFlamingoNXtLightUserData userData = Util.GetLightUserData(ref onlight);
            flamingo_light.Initialize(onlight);
            flamingo_light.Name = onlight.Name;
            if (userData != null)
            {
                userData.ConvertLightToIES(flamingo_light);
            }
            return flamingo_light;
        }

        /// <summary>
        /// Every new light starts with channel 1, geometry code 5 and the default watts, and has
        /// bit 8 set in `Flags`. Subclass constructors then set their own distribution code.
        /// </summary>
        protected CFlamingoNXtArLight(LightType flt)
        {
            m_flamingo_light_type = flt;
            Channel = (1);
            Geometry = (5);
            Flags |= 8;
            Watts = DefalultWattsValue;
        }
        /// <summary>
        /// Copy constructor used by each subclass `Duplicate()`. The base class copies its own
        /// state first, then the kind, name, zone, file name and multiplier are taken from `src`.
        /// </summary>
        protected CFlamingoNXtArLight(CFlamingoNXtArLight src)
          : base(src)
        {
            m_flamingo_light_type = src.m_flamingo_light_type;
            Name = src.Name;
            Zone = src.Zone;
            FileName = src.FileName;
            Multiplier = src.Multiplier;
        }

        public LightType FlamingoLightType { get { return m_flamingo_light_type; } }
        public abstract void Initialize(Light onLight);
        public abstract bool ModifyOnLight(ref Light onLight, bool bModifyLocation);
        public abstract CFlamingoNXtArLight Duplicate();
        public abstract string DefaultLightName();

        public string Name { get; set; }
        public string Zone { get; set; }

        /// <summary>
        /// Kept only in this class. It is carried over by the copy constructor and
        /// `Duplicate(LightType)`, and nothing else in this file reads it.
        /// </summary>
        public float Multiplier { get { return m_multiplier; } set { m_multiplier = value; } }

        /// <summary>
        /// Maps a distribution code to a localized label. Codes 1–5 and 32 are the only ones
        /// recognised, and any other value gives an empty string. The subclass constructors use the
        /// same codes, for example Spot uses 2 and Daylight uses 32.
        /// </summary>
        public static string GetDistributionString(int iDistribution)
        {
            switch (iDistribution)
            {
                case 1: return Localization.LocalizeString("All Directions", 198);
                case 2: return Localization.LocalizeString("Spot", 199);
                case 3: return Localization.LocalizeString("Diffuse", 200);
                case 4: return Localization.LocalizeString("Directional", 201);
                case 5: return Localization.LocalizeString("From file", 202);
                case 32: return Localization.LocalizeString("Daylight", 203);
                default: return "";
            }
        }
        public string DistributionString { get { return GetDistributionString(Distribution); } }
        /// <summary>
        /// Label for the `Geometry` code, where 1, 2, 3 and 5 are recognised. Every constructor in
        /// this file sets 5, so new lights report "General".
        /// </summary>
        public string GeometryString
        {
            get
            {
                switch (Geometry)
                {
                    case 1: return Localization.LocalizeString("Sphere", 204);
                    case 2: return Localization.LocalizeString("Disk", 205);
                    case 3: return Localization.LocalizeString("Rectangle", 206);
                    case 5: return Localization.LocalizeString("General", 207);
                    default: return "";
                }
            }
        }
    }

    /// <summary>
    /// Spot light: distribution code 2, with a direction, an x-axis, a beam angle and a radius
    /// taken from the Rhino spot cone.
    /// </summary>
    public class CFlamingoNXtArSpotLight : CFlamingoNXtArLight
    {
        public CFlamingoNXtArSpotLight() : base(LightType.Spot)
        {
            Geometry = (5);
            Distribution = (2);
        }
        public CFlamingoNXtArSpotLight(CFlamingoNXtArSpotLight src)
          : base(src)
        { }
        /// <summary>
        /// Direction is always read and unitized. The cone data is read only when the Rhino light
        /// really is a spot light, so converting another light kind into this class keeps the
        /// default beam and radius.
        /// </summary>
        public override void Initialize(Light onLight)
        {
            _Initialize(onLight);
            Vector3d dir = onLight.Direction;
            dir.Unitize();
            Direction = Util.ArNxt3FVectorFromVector3D(dir);
            if (onLight.IsSpotLight)
            {
                Circle onCircle = Util.OnCircleFromSpotLight(onLight);
                // The x-axis of the spot circle's plane gives the light's roll. The user data's
                // `RotateXAxis`, in degrees, spins it about the plane normal, so an angle of 90
                // turns the x-axis a quarter turn.
                dir = onCircle.Plane.XAxis;
                CFlamingoNXtLightUserData userData = Util.GetLightUserData(ref onLight);
                if (userData != null && userData.RotateXAxis != 0.0)
                {
                    dir.Rotate(Util.DegreeToRadian(userData.RotateXAxis), onCircle.Plane.Normal);
                }
                dir.Unitize();
                XAxis = Util.ArNxt3FVectorFromVector3D(dir);
                // Rhino stores the half angle and this record stores the full cone. For example,
                // `SpotAngleRadians` 0.4 gives `Beam` 0.8, and `ModifyOnLight` halves it back to
                // 0.4.
                Beam = (float)(onLight.SpotAngleRadians) * 2.0f;
                // With user data present, the `Radius` already copied from it by `_Initialize` is
                // kept. Only lights without user data take the radius of the cone circle.
                if (userData == null)
                {
                    Radius = (float)onCircle.Radius;
                }
            }
        }
        /// <summary>
        /// Direction and half angle are written back only with `bModifyLocation`. A call without it
        /// leaves the Rhino spot cone untouched.
        /// </summary>
        public override bool ModifyOnLight(ref Light onLight, bool bModifyLocation)
        {
            bool rc = _ModifyOnLight(ref onLight, bModifyLocation);
            if (rc && bModifyLocation)
            {
                onLight.Direction = new Vector3d(Direction.m_x, Direction.m_y, Direction.m_z);
                onLight.SpotAngleRadians = Beam * 0.5f;
            }
            return rc;
        }
        public override CFlamingoNXtArLight Duplicate()
        {
            return new CFlamingoNXtArSpotLight(this);
        }
        public override string DefaultLightName()
        {
            return Localization.LocalizeString("Spotlight", 209);
        }
    }

    /// <summary>
    /// Point light: distribution code 1 ("All Directions"). It has no orientation, so only the
    /// shared base steps apply.
    /// </summary>
    public class CFlamingoNXtArPointLight : CFlamingoNXtArLight
    {
        public CFlamingoNXtArPointLight() : base(LightType.Point)
        {
            Geometry = (5);
            Distribution = (1);
        }
        public CFlamingoNXtArPointLight(CFlamingoNXtArPointLight src)
          : base(src)
        { }
        public override void Initialize(Light onLight)
        {
            _Initialize(onLight);
        }
        public override bool ModifyOnLight(ref Light onLight, bool bModifyLocation)
        {
            return _ModifyOnLight(ref onLight, bModifyLocation);
        }
        public override CFlamingoNXtArLight Duplicate()
        {
            return new CFlamingoNXtArPointLight(this);
        }
        public override string DefaultLightName()
        {
            return Localization.LocalizeString("Point", 1280);
        }
    }

    /// <summary>
    /// Directional light with distribution code 4. `NewFlamingoLight(Light)` never produces this
    /// class from Rhino geometry; it comes only from the `LightType` factory or a copy.
    /// </summary>
    public class CFlamingoNXtArDirectionalLight : CFlamingoNXtArLight
    {
        public CFlamingoNXtArDirectionalLight() : base(LightType.Directional)
        {
            Geometry = (5);
            Distribution = (4);
        }
        public CFlamingoNXtArDirectionalLight(CFlamingoNXtArDirectionalLight src)
          : base(src)
        { }
        public override void Initialize(Light onLight)
        {
            _Initialize(onLight);
        }
        public override bool ModifyOnLight(ref Light onLight, bool bModifyLocation)
        {
            return _ModifyOnLight(ref onLight, bModifyLocation);
        }
        public override CFlamingoNXtArLight Duplicate()
        {
            return new CFlamingoNXtArDirectionalLight(this);
        }
        public override string DefaultLightName()
        {
            return Localization.LocalizeString("Directional", 1281);
        }
    }

    /// <summary>
    /// Rectangular light with distribution code 3 ("Diffuse"), sized from the Rhino light's length
    /// and width vectors.
    /// </summary>
    public class CFlamingoNXtArRectangularLight : CFlamingoNXtArLight
    {
        public CFlamingoNXtArRectangularLight() : base(LightType.Rect)
        {
            Geometry = (5);
            Distribution = (3);
        }
        public CFlamingoNXtArRectangularLight(CFlamingoNXtArRectangularLight src)
          : base(src)
        { }
        public override void Initialize(Light onLight)
        {
            _Initialize(onLight);
            // Each extent vector's length is captured before it is unitized. For example, a length
            // vector of (4,0,0) gives `Length` 4 and `XAxis` (1,0,0). The width is handled the
            // same way, but only its size is kept.
            Vector3d length = onLight.Length;
            double dblLength = length.Length;
            length.Unitize();
            Vector3d width = onLight.Width;
            double dblWidth = width.Length;
            width.Unitize();
            Vector3d dir = onLight.Direction;
            dir.Unitize();
            Width = (float)dblWidth;
            Length = (float)dblLength;
            XAxis = Util.ArNxt3FVectorFromVector3D(length);
            Direction = Util.ArNxt3FVectorFromVector3D(dir);
        }
        /// <summary>
        /// Writes back only the shared values. Width, length and axes are not pushed to the Rhino
        /// light.
        /// </summary>
        public override bool ModifyOnLight(ref Light onLight, bool bModifyLocation)
        {
            return _ModifyOnLight(ref onLight, bModifyLocation);
        }
        public override CFlamingoNXtArLight Duplicate()
        {
            return new CFlamingoNXtArRectangularLight(this);
        }
        public override string DefaultLightName()
        {
            return Localization.LocalizeString("Rectangular", 1282);
        }
    }

    /// <summary>
    /// Linear light with distribution code 1. Its axis comes from the Rhino light's length vector.
    /// </summary>
    public class CFlamingoNXtArLinearLight : CFlamingoNXtArLight
    {
        public CFlamingoNXtArLinearLight() : base(LightType.Linear)
        {
            Geometry = (5);
            Distribution = (1);
        }
        public CFlamingoNXtArLinearLight(CFlamingoNXtArLinearLight src)
          : base(src)
        { }
        public override void Initialize(Light onLight)
        {
            _Initialize(onLight);
            // Only the unit axis is stored here, and the length magnitude is not copied into
            // `Length`.
            Vector3d unitAxis = onLight.Length;
            unitAxis.Unitize();

            XAxis = Util.ArNxt3FVectorFromVector3D(unitAxis);
        }
        public override bool ModifyOnLight(ref Light onLight, bool bModifyLocation)
        {
            bool rc = _ModifyOnLight(ref onLight, bModifyLocation);
            if (rc && bModifyLocation)
            {
                // The stored direction is normalised and then scaled by `Length`, so the Rhino
                // vector carries the tube length. For example, `Direction` (0,0,2) with `Length` 3
                // becomes (0,0,3).
                Vector3d vUnit = new Vector3d(Direction.m_x, Direction.m_y, Direction.m_z);
                vUnit.Unitize();
                onLight.Direction = vUnit * Length;
            }
            return rc;
        }
        public override CFlamingoNXtArLight Duplicate()
        {
            return new CFlamingoNXtArLinearLight(this);
        }
        public override string DefaultLightName()
        {
            return Localization.LocalizeString("Linear", 1283);
        }
    }

    /// <summary>
    /// Goniometric light with distribution code 5 ("From file"). It uses only the shared base
    /// steps.
    /// </summary>
    public class CFlamingoNXtArGoniometricLight : CFlamingoNXtArLight
    {
        public CFlamingoNXtArGoniometricLight() : base(LightType.Gon)
        {
            Geometry = (5);
            Distribution = (5);
        }
        public CFlamingoNXtArGoniometricLight(CFlamingoNXtArGoniometricLight src)
          : base(src)
        { }
        public override void Initialize(Light onLight)
        {
            _Initialize(onLight);
        }
        public override bool ModifyOnLight(ref Light onLight, bool bModifyLocation)
        {
            return _ModifyOnLight(ref onLight, bModifyLocation);
        }
        public override CFlamingoNXtArLight Duplicate()
        {
            return new CFlamingoNXtArGoniometricLight(this);
        }
        public override string DefaultLightName()
        {
            return Localization.LocalizeString("Goniometric", 1284);
        }
    }

    /// <summary>
    /// Daylight source with distribution code 32. It uses only the shared base steps.
    /// </summary>
    public class CFlamingoNXtArDaylightSource : CFlamingoNXtArLight
    {
        public CFlamingoNXtArDaylightSource() : base(LightType.Daylight)
        {
            Geometry = (5);
            Distribution = (32);
        }
        public CFlamingoNXtArDaylightSource(CFlamingoNXtArDaylightSource src)
          : base(src)
        { }
        public override void Initialize(Light onLight)
        {
            _Initialize(onLight);
        }
        public override bool ModifyOnLight(ref Light onLight, bool bModifyLocation)
        {
            return _ModifyOnLight(ref onLight, bModifyLocation);
        }
        public override CFlamingoNXtArLight Duplicate()
        {
            return new CFlamingoNXtArDaylightSource(this);
        }
        public override string DefaultLightName()
        {
            return Localization.LocalizeString("Daylight", 1285);
        }
    }

    /// <summary>
    /// Light hosted on an ordinary Rhino object rather than on a Rhino light. It uses distribution
    /// code 1 and adds bit 2 to the `Flags` bit 8 already set by the base constructor.
    /// </summary>
    public class CFlamingoNXtArLightOnRhinoObject : CFlamingoNXtArLight
    {
        public CFlamingoNXtArLightOnRhinoObject() : base(LightType.RhinoObject)
        {
            Flags |= 2;
            Geometry = (5);
            Distribution = (1);
        }
        public CFlamingoNXtArLightOnRhinoObject(CFlamingoNXtArLightOnRhinoObject src)
          : base(src)
        { }
        public override void Initialize(Rhino.Geometry.Light onLight)
        {
            _Initialize(onLight);
        }
        public override bool ModifyOnLight(ref Rhino.Geometry.Light onLight, bool bModifyLocation)
        {
            return _ModifyOnLight(ref onLight, bModifyLocation);
        }
        public override CFlamingoNXtArLight Duplicate()
        {
            return new CFlamingoNXtArLightOnRhinoObject(this);
        }
        public override string DefaultLightName()
        {
            return Localization.LocalizeString("Tagged Object", 1286);
        }
    }

    /// <summary>
    /// Accumulates light settings across a selection. A fresh instance is seeded from the first
    /// object and then merged with one instance per further object through `CompareTo`. Afterwards
    /// each field holds the shared value, and `Fields` marks the fields whose values differed.
    /// Integer fields use -1 for unset and 0 or 1 for false or true, and the float fields use
    /// `ArNxtUtil` sentinels.
    /// </summary>
    class CFlamingoNXtArLightCompare
    {
        public enum ModifyField
        {
            OnField,
            VisibleField,
            NameField,

            DistributionField,
            BeamAngleField,
            RadiusField,
            WattsField,
            BrightnessFromFileField,
            ColorField,

            UseObjectColorFiled,
            UseIesFileField,
            IesFileField,
            IesRotate,
            ChannelField,

            FieldCount
        }
        /// <summary>
        /// Sentinel colour compared against in `UnsetColor`.
        /// </summary>
        private static readonly ArNxtColor g_unset_color = ArNxtUtil.UNSET_COLOR;

        public Light Light;
        public CFlamingoNXtLightUserData LightUserData;
        public CFlamingoNXtLightOnUserData LightOnUserData;
        public bool HasName;
        public string Name;
        public bool HasIesFile;
        public string IesFile;
        /// <summary>
        /// One state per `ModifyField` entry before `FieldCount`, 14 in all. `CompareTo` addresses
        /// them by those positions.
        /// </summary>
        public FlamingoNXtControlFieldStates Fields = new FlamingoNXtControlFieldStates(14);
        public bool IsRhinoLight = true;
        public int On = -1;
        public int Visible = -1;
        public int Pattern = -1;
        public float BeamAngle = ArNxtUtil.UNSET_FLOAT;
        public float Radius = ArNxtUtil.UNSET_FLOAT;
        public float Watts = ArNxtUtil.UNSET_FLOAT;
        public int WattsFromFile = -1;
        public ArNxtColor Color = ArNxtUtil.UNSET_COLOR;
        public int UseObjectColor = -1;
        public int UseIesFile = -1;
        public double IesRotate = ArNxtUtil.UNSET_VALUE;
        public int Channel = -1;

        /// <summary>
        /// Starts in the same cleared state that `FromRhinoObject` and `ZeroOut` produce.
        /// </summary>
        public CFlamingoNXtArLightCompare()
        {
            ZeroOut();
        }
        /// <summary>
        /// Clears every field to its unset marker and marks all fields as the same. It runs at the
        /// start of `FromRhinoObject` and again when that method finds nothing usable.
        /// </summary>
        public void ZeroOut()
        {
            Fields.SetAllFieldSame();
            Light = null;
            LightUserData = null;
            LightOnUserData = null;
            IsRhinoLight = true;
            On = -1 /* unset state */;
            Visible = -1; // unset;
            HasName = false;
            Name = null;

            Pattern = -1 /* Lighting_Pattern.FlamingoLightDistribution.eUnset */ ;
            BeamAngle = ArNxtUtil.UNSET_FLOAT;
            Radius = ArNxtUtil.UNSET_FLOAT;
            Watts = ArNxtUtil.UNSET_FLOAT;
            WattsFromFile = -1 /* unset */ ;
            Color = ArNxtUtil.UNSET_COLOR;
            UseObjectColor = -1 /* unset */ ;
            Channel = -1;

            UseIesFile = -1;
            HasIesFile = false;
            IesFile = null;
            IesRotate = ArNxtUtil.UNSET_VALUE;
        }
        /// <summary>
        /// Copies `src` into this instance. The light and the user data are duplicated rather than
        /// shared, so later edits to either instance do not reach the other. Null `src` leaves this
        /// instance unchanged.
        /// </summary>
        public void CopyFrom(CFlamingoNXtArLightCompare src)
        {
            if (src != null)
            {
                Light = (src.Light == null) ? null : src.Light.Duplicate() as Light;
                LightUserData = (src.LightUserData == null) ? null : src.LightUserData.Duplicate();
                // Reset first, so that when `src` has no on-object user data this instance ends
                // with none, and not with a leftover one.
                LightOnUserData = null;
                if (src.LightOnUserData != null)
                {
                    if (LightOnUserData == null)
                    {
                        LightOnUserData = new CFlamingoNXtLightOnUserData();
                    }
                    if (LightOnUserData != null)
                    {
                        LightOnUserData.CopyFrom(src.LightOnUserData);
                    }
                }
                IsRhinoLight = src.IsRhinoLight;
                On = src.On;
                Visible = src.Visible;
                HasName = src.HasName;
                Name = src.Name;
                Pattern = src.Pattern;
                BeamAngle = src.BeamAngle;
                Radius = src.Radius;
                Watts = src.Watts;
                WattsFromFile = src.WattsFromFile;
                Color = src.Color;
                UseObjectColor = src.UseObjectColor;
                Channel = src.Channel;
                UseIesFile = src.UseIesFile;
                HasIesFile = src.HasIesFile;
                IesFile = src.IesFile;
                IesRotate = src.IesRotate;
            }
        }
        /// <summary>
        /// Fills only the object slots that are still null, using copies from `src`, so the first
        /// object that has each piece wins. Scalar settings are not touched; those are merged by
        /// `CompareTo`.
        /// </summary>
        public void SetFirstOccurance(CFlamingoNXtArLightCompare src)
        {
            if (src != null)
            {
                if (Light == null && src.Light != null)
                {
                    Light = src.Light.Duplicate() as Light;
                }
                if (LightUserData == null && src.LightUserData != null)
                {
                    LightUserData = src.LightUserData.Duplicate();
                }
                if (LightOnUserData == null && src.LightOnUserData != null)
                {
                    LightOnUserData = new CFlamingoNXtLightOnUserData();
                    LightOnUserData.CopyFrom(src.LightOnUserData);
                }
            }
        }
        /// <summary>
        /// Reads one selected object. It records user data and the channel, with channel 1 when no
        /// Flamingo light is stored. It captures settings only when the object either is a Rhino
        /// light with geometry or carries Flamingo user data that holds a light. Rhino geometry
        /// values are taken first, and user data fills whatever is still unset. It returns true
        /// when a light or user data was captured; otherwise it clears everything and returns
        /// false.
        /// </summary>
        public bool FromRhinoObject(RhinoObject obj)
        {
            ZeroOut();
            if (obj != null)
            {
                LightUserData = Util.GetLightUserData(obj);
                LightOnUserData = FlamingoNXtCommonUserData<CFlamingoNXtLightOnUserData>.GetAttributeUserData(obj);
                LightObject lite_obj = obj as LightObject;    // NULL for LightOnRhinoObject
                IsRhinoLight = lite_obj != null;
                CFlamingoNXtArLight flamingo_light = (LightUserData == null) ? null : LightUserData.FlamingoNXtArLight;
                Channel = flamingo_light == null ? 1 : flamingo_light.Channel;
                if (!IsRhinoLight || lite_obj != null)
                {
                    // A Rhino light object without light geometry stops here, so only its user
                    // data and channel remain set.
                    Light lite_geo = (lite_obj == null) ? null : lite_obj.LightGeometry;
                    if (lite_obj == null || lite_geo != null)
                    {
                        if (IsRhinoLight || LightUserData != null)
                        {
                            if (LightUserData == null || flamingo_light != null)
                            {
                                if (LightUserData != null)
                                {
                                    // User data is duplicated so that the stored values are
                                    // detached from the object.
                                    LightUserData = LightUserData.Duplicate();
                                }
                                if (LightOnUserData != null)
                                {
                                    CFlamingoNXtLightOnUserData copy = LightOnUserData;
                                    LightOnUserData = new CFlamingoNXtLightOnUserData();
                                    LightOnUserData.CopyFrom(copy);
                                }
                                // The geometry is copied so that edits to this record do not
                                // change the object's own light.
                                Light = (lite_geo == null) ? null : lite_geo.Duplicate() as Light;
                                if (IsRhinoLight)
                                {
                                    On = Light == null ? 0 : (Light.IsEnabled ? 1 : 0);
                                    Name = (Light == null) ? string.Empty : Light.Name;
                                    HasName = true;
                                    if (Light != null)
                                    {
                                        Pattern = Util.DistributionFromOnLight(Light);
                                    }
                                    // Flamingo watts in the user data take priority over Rhino's
                                    // power. A non-positive result drops to the default, so stored
                                    // watts of 0 become 100.
                                    float watts = (Light == null ? CFlamingoNXtArLight.DefalultWattsValue : (float)Light.PowerWatts);
                                    Watts = (LightUserData == null || LightUserData.FlamingoNXtArLight == null) ? watts : LightUserData.FlamingoNXtArLight.Watts;
                                    if (Watts <= 0.0f)
                                    {
                                        Watts = CFlamingoNXtArLight.DefalultWattsValue;
                                    }
                                    if (Light != null)
                                    {
                                        Color = Util.ColorToArNxtColor(Light.Diffuse);
                                    }
                                    HasName = true;
                                    if (Light.IsSpotLight)
                                    {
                                        // The Rhino half angle is doubled to the full beam, as in
                                        // the spot light's `Initialize`.
                                        BeamAngle = (float)Light.SpotAngleRadians * 2.0f;
                                        // Radius priority is the Flamingo user data first, then
                                        // the on-object user data, then an estimate. `UnsetValue`
                                        // counts zero as unset, so a stored radius of 0 falls
                                        // through to the next source. For a spot direction of
                                        // length 20, the estimate is 2.
                                        if (LightUserData != null && !UnsetValue(LightUserData.Radius))
                                        {
                                            Radius = (float)LightUserData.Radius;
                                        }
                                        else if (LightOnUserData != null && !UnsetValue(LightOnUserData.Radius))
                                        {
                                            Radius = (float)LightOnUserData.Radius;
                                        }
                                        else
                                        {
                                            // give it something that may be close to what it will be
                                            Radius = (float)(Light.Direction.Length * 0.1);
                                        }
                                    }
                                }
                                // Each field is filled from the stored Flamingo light only when
                                // still unset, so values read from the Rhino light above win. For
                                // a light hosted on an object, this block is the only source.
                                if (LightUserData != null)
                                {
                                    if (UseIesFile < 0)
                                    {
                                        UseIesFile = LightUserData.UseIESFile ? 1 : 0;
                                    }
                                    if (IesRotate == ArNxtUtil.UNSET_VALUE)
                                    {
                                        IesRotate = LightUserData.RotateXAxis;
                                    }
                                    CFlamingoNXtArLight light = LightUserData.FlamingoNXtArLight;
                                    if (light != null)
                                    {
                                        if (IesFile == null)
                                        {
                                            IesFile = light.FileName;
                                        }
                                        if (On < 0)
                                        {
                                            On = light.On ? 1 : 0;
                                        }
                                        if (Visible < 0)
                                        {
                                            Visible = light.Visible ? 1 : 0;
                                        }
                                        if (!HasName)
                                        {
                                            Name = light.Name;
                                        }
                                        HasName = true;
                                        if (Pattern < 0)
                                        {
                                            Pattern = light.Distribution;
                                        }
                                        // A beam from the stored light is used only for
                                        // distribution code 2, which is spot.
                                        if (UnsetValue(BeamAngle) && light.Distribution == 2/* eSpot*/)
                                        {
                                            BeamAngle = light.Beam;
                                        }
                                        if (UnsetValue(Watts))
                                        {
                                            Watts = light.Watts;
                                        }
                                        if (WattsFromFile < 0)
                                        {
                                            // `Flags` bit 4 becomes the brightness-from-file flag,
                                            // where set gives 1 and clear gives 0.
                                            WattsFromFile = (0 == (4 & light.Flags)) ? 0 : 1;
                                        }
                                        if (Util.ArNxtColorCompareRgb(Color, ArNxtUtil.UNSET_COLOR))
                                        {
                                            Color = light.Color;
                                        }
                                        if (UseObjectColor < 0)
                                        {
                                            UseObjectColor = light.UseObjectColor ? 1 : 0;
                                        }
                                        // When `HasIesFile` is false, `IesFile` is assigned again
                                        // here, even if it was filled a few lines earlier, and the
                                        // flag is then raised.
                                        if (!HasIesFile)
                                        {
                                            IesFile = light.FileName;
                                            HasIesFile = true;
                                        }
                                    }
                                }
                                // Objects whose visibility was never found are treated as visible.
                                if (Visible < 0)
                                {
                                    Visible = 1;
                                }
                            }
                        }
                    }
                }
            }
            if (Light != null || LightUserData != null)
            {
                return true;
            }
            ZeroOut();
            return false;
        }

        /// <summary>
        /// Merges one more object's record into this accumulator. Unset entries in `src` are first
        /// given defaults: on 1, visible 1 without a light or 0 with one, brightness-from-file 0,
        /// object colour 0, IES use 0, rotation 0 and channel 2. Note that `src` itself is changed.
        /// Unset entries here then take `src`'s value. Any remaining mismatch marks that field as
        /// varying.
        /// </summary>
        public void CompareTo(CFlamingoNXtArLightCompare src)
        {
            if (src.On < 0)
            {
                src.On = 1;
            }
            if (On < 0)
            {
                On = src.On;
            }
            if (On != src.On)
            {
                Fields.SetFieldVaries(0);
            }

            if (src.Visible < 0)
            {
                src.Visible = src.Light == null ? 1 : 0;
            }
            if (Visible < 0)
            {
                Visible = src.Visible;
            }
            if (Visible != src.Visible)
            {
                Fields.SetFieldVaries(1);
            }
            if (!HasName)
            {
                Name = src.Name;
            }
            // Ordinal comparison, so names that differ only in case count as different. A null
            // name and an empty name also differ.
            if (String.Compare(Name, src.Name, StringComparison.Ordinal) != 0)
            {
                Fields.SetFieldVaries(2);
            }

            if (Pattern < 0)
            {
                Pattern = src.Pattern;
            }
            if (Pattern != src.Pattern)
            {
                Fields.SetFieldVaries(3);
            }

            // Zero counts as unset, so with beams of 0 and 0.8 this side adopts 0.8 and no
            // variance is flagged.
            if (UnsetValue(BeamAngle))
            {
                BeamAngle = src.BeamAngle;
            }
            // Both sides must be set before they are compared, so a light without a beam never
            // marks a spot's beam as varying. The comparison is exact, with no tolerance.
            if (!UnsetValue(BeamAngle) && !UnsetValue(src.BeamAngle) && BeamAngle != src.BeamAngle)
            {
                Fields.SetFieldVaries(4);
            }

            if (UnsetValue(Radius))
            {
                Radius = src.Radius;
            }
            if (!UnsetValue(Radius) && !UnsetValue(src.Radius) && Radius != src.Radius)
            {
                Fields.SetFieldVaries(5);
            }

            if (UnsetValue(Watts))
            {
                Watts = src.Watts;
            }
            if (!UnsetValue(Watts) && !UnsetValue(src.Watts) && Watts != src.Watts)
            {
                Fields.SetFieldVaries(6);
            }

            if (src.WattsFromFile < 0)
            {
                src.WattsFromFile = 0;
            }
            if (WattsFromFile < 0)
            {
                WattsFromFile = src.WattsFromFile;
            }
            if (WattsFromFile != src.WattsFromFile)
            {
                Fields.SetFieldVaries(7);
            }

            if (UnsetColor(Color))
            {
                Color = src.Color;
            }
            // Colours go through `Util.ArNxtColorCompareRgb`, the same helper `UnsetColor` uses.
            if (!Util.ArNxtColorCompareRgb(Color, src.Color))
            {
                Fields.SetFieldVaries(8);
            }
            if (src.UseObjectColor < 0)
            {
                src.UseObjectColor = 0;
            }
            if (UseObjectColor < 0)
            {
                UseObjectColor = src.UseObjectColor;
            }
            if (UseObjectColor != src.UseObjectColor)
            {
                Fields.SetFieldVaries(9);
            }

            if (src.UseIesFile < 0)
            {
                src.UseIesFile = 0;
            }
            if (UseIesFile < 0)
            {
                UseIesFile = src.UseIesFile;
            }
            if (UseIesFile != src.UseIesFile)
            {
                Fields.SetFieldVaries(10);
            }
            if (src.IesRotate == ArNxtUtil.UNSET_VALUE)
            {
                src.IesRotate = 0.0;
            }
            if (IesRotate == ArNxtUtil.UNSET_VALUE)
            {
                IesRotate = src.IesRotate;
            }
            // Rotation maps to state 12 and the file name to 11, following the `ModifyField` order
            // and not the order of the code.
            if (IesRotate != src.IesRotate)
            {
                Fields.SetFieldVaries(12);
            }
            if (!HasIesFile)
            {
                IesFile = src.IesFile;
            }
            if (String.Compare(IesFile, src.IesFile, StringComparison.Ordinal) != 0)
            {
                Fields.SetFieldVaries(11);
            }

            // The default here is 2, while `FromRhinoObject` uses 1 for objects without a stored
            // Flamingo light. In practice that method always sets `Channel`, so this branch
            // applies only to records that were never read from an object.
            if (src.Channel < 0)
            {
                src.Channel = 2;
            }
            if (Channel < 0)
            {
                Channel = src.Channel;
            }
            if (Channel != src.Channel)
            {
                Fields.SetFieldVaries(13);
            }
        }

        /// <summary>
        /// Zero is treated as unset as well as the sentinel, so genuine zero values are never
        /// compared or copied as set.
        /// </summary>
        public static bool UnsetValue(float f)
        {
            return ArNxtUtil.UNSET_FLOAT == f || 0.0f == f;
        }
        public static bool UnsetValue(double d)
        {
            return ArNxtUtil.UNSET_FLOAT == d || 0.0 == d;
        }
        /// <summary>
        /// True when `c` matches the unset sentinel according to `Util.ArNxtColorCompareRgb`.
        /// </summary>
        public static bool UnsetColor(ArNxtColor c)
        {
            return Util.ArNxtColorCompareRgb(g_unset_color, c);
        }
    }
}
