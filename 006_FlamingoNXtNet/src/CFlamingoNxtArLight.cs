/*
 * Wraps renderer light records (the TallaVel MArLight base) for each supported light kind and
 * converts them to and from OpenNURBS lights. An abstract base holds the shared name, zone and
 * multiplier state and sets renderer defaults in its constructor. Its protected helpers do the
 * shared conversion: _Initialize pulls power, on state, name, color, location and stored user-data
 * values from a host light, and _ModifyOnLight pushes flux, enable, name, color and optionally
 * location back. Each subclass fixes its type tag and distribution in its constructor and adds
 * geometry-specific reading and writing (direction, axis, beam, size) on top of these helpers. Two
 * static factories build a subclass either from a type tag or by probing an OpenNURBS light, and
 * Duplicate copies a light either through the copy constructors or through an XML round trip.
 */
using System;

namespace FlamingoNXtNet
{
	/// <summary>
	/// This class is the managed version of the ARLIGHT struct from ArTypes.h
	/// 
	/// NOTE: See the derived spot, point, directional, rectangular, linear, goniometric, 
	/// daylight and tagged object lights for the different types of lights supported by Flamingo
	/// </summary>
    public abstract class CFlamingoNXtArLight : TallaVel.MArLight
    {
        /// <summary>
        /// Type tag stored per instance. NewFlamingoLight maps each value except kUnknown to one
        /// subclass; kUnknown, or any value not listed, yields null there.
        /// </summary>
        public enum kFlamingoLightType
        {
            kSpot = 0,
            kPoint = 1,
            kDirectional = 2,
            kRect = 3,
            kLinear = 4,
            kGon = 5,
            kDaylight = 6,
            kRhinoObject = 7,
            /// <summary>
            /// Default held by m_FlamingoLightType until a constructor assigns a real tag.
            /// </summary>
            kUnknown = 0x0fffffff
        };

        /// <summary>
        /// Subclasses read the host light here, each calling _Initialize first and some then adding
        /// type-specific geometry.
        /// </summary>
        public abstract void Initialize(MIROZO.OpenNURBS.IOnLight onLight);
        /// <summary>
        /// Writes this light back into onLight. bModifyLocation gates position and, for spot and
        /// linear lights, direction and beam data as well.
        /// </summary>
        public abstract bool ModifyOnLight(ref MIROZO.OpenNURBS.OnLight onLight, bool bModifyLocation);
        /// <summary>
        /// Each subclass returns a new instance through its copy constructor, so only what
        /// base(src) and the base copy constructor copy carries over.
        /// </summary>
        public abstract CFlamingoNXtArLight Duplicate();
        // Return part of the name that is the same for all instances of this class
        // For example: For spot lights, the name returned will be "Spotlight"
        public abstract string DefaultLightName();

        /// <summary>
        /// Assigned only by the constructors; FlamingoLightType exposes it read-only, so a light's
        /// kind never changes after construction.
        /// </summary>
        protected kFlamingoLightType m_FlamingoLightType = kFlamingoLightType.kUnknown;
        protected string m_sName = "";
        protected string m_sZone = "";
        /// <summary>
        /// Starts at 1.0 and is copied by both the copy constructor and
        /// Duplicate(kFlamingoLightType).
        /// </summary>
        protected float m_fMultiplier = 1.0f;

        /// <summary>
        /// Sets renderer defaults shared by every type: primary channel, general geometry,
        /// brightness measured in watts and the default wattage. Subclass constructors then set
        /// geometry and distribution again.
        /// </summary>
        public CFlamingoNXtArLight(kFlamingoLightType flt)
        {
            m_FlamingoLightType = flt;

			Channel = (int)LightChannel.LIGHT_CHANNEL_PRIMARY;
			Geometry = (int)TallaVel.MArLight.kGeometry.kGeneral;
            // The OR keeps any flags already set by the base rather than replacing them.
            Flags |= (int)TallaVel.MArLight.kFlags.kBrightnessInWatts;
			Watts = DefalultWattsValue;
        }

        /// <summary>
        /// The base copy runs first via base(src), then the Flamingo-specific type tag, name, zone,
        /// file name and multiplier are copied on top.
        /// </summary>
        public CFlamingoNXtArLight(CFlamingoNXtArLight src) : base(src) // Copy Constructor
        {
            m_FlamingoLightType = src.m_FlamingoLightType;
            Name = src.Name;
            Zone = src.Zone;
            FileName = src.FileName;
            Multiplier = src.Multiplier;
        }

        public kFlamingoLightType FlamingoLightType
        {
            get { return m_FlamingoLightType; }
        }

        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }
        
        public string Zone
        {
            get { return m_sZone; }
            set { m_sZone = value; }
        }

        public float Multiplier
        {
            get { return m_fMultiplier; }
			set { m_fMultiplier = value; }
        }

		/// <summary>
		/// Fallback power of 100 W, used by the constructor and whenever the host light reports
		/// zero or negative power.
		/// </summary>
		public static float DefalultWattsValue
		{
			get {return 100.0f;}
		}

		/// <summary>
		/// Maps a renderer distribution code to a localized label for display.
		/// </summary>
		public static string GetDistributionString(int iDistribution)
		{
			switch(iDistribution)
			{
				case (int)TallaVel.MArLight.kDistribution.kIsotropic:
					return UI.Localization.LocalizeString("All Directions", 198);

				case (int)TallaVel.MArLight.kDistribution.kSpot:
					return UI.Localization.LocalizeString("Spot", 199);

				case (int)TallaVel.MArLight.kDistribution.kDiffuse:
					return UI.Localization.LocalizeString("Diffuse", 200);

				case (int)TallaVel.MArLight.kDistribution.kDirectional:
					return UI.Localization.LocalizeString("Directional", 201);

				case (int)TallaVel.MArLight.kDistribution.kGoniometric:
					return UI.Localization.LocalizeString("From file", 202);

				case (int)TallaVel.MArLight.kDistribution.kDaylight:
					return UI.Localization.LocalizeString("Daylight", 203);

				// Codes outside the six handled distributions return an empty label rather than
				// throwing.
				default:
					return "";
			}
		}

        public string DistributionString
        {
            // Uses the base Distribution code, so the label follows whatever distribution the
            // subclass constructor or later edits set.
            get { return GetDistributionString(Distribution); }
        }

		/// <summary>
		/// Same mapping for the geometry code; any geometry other than the four listed yields an
		/// empty string.
		/// </summary>
		public string GeometryString
		{
			get
			{
				switch(Geometry)
				{
					case (int)TallaVel.MArLight.kGeometry.kSphere:
						return UI.Localization.LocalizeString("Sphere", 204);

					case (int)TallaVel.MArLight.kGeometry.kDisk:
						return UI.Localization.LocalizeString("Disk", 205);

					case (int)TallaVel.MArLight.kGeometry.kRectangle:
						return UI.Localization.LocalizeString("Rectangle", 206);

					case (int)TallaVel.MArLight.kGeometry.kGeneral:
						return UI.Localization.LocalizeString("General", 207);

					default:
						return "";
				}
			}
		}

        /// <summary>
        /// Common import step used by every subclass Initialize. It reads basic properties from the
        /// host light, then replaces Visible, Radius and FileName with the values of the renderer
        /// light saved in the host's user data whenever one exists.
        /// </summary>
        protected void _Initialize(MIROZO.OpenNURBS.IOnLight onLight)
         {
			Flags |= (int)TallaVel.MArLight.kFlags.kBrightnessInWatts;	// Is still needed for RhinoLights
			float f = (float)onLight.PowerWatts();
			// Non-positive host power falls back to the default: PowerWatts() of 0 gives Watts =
			// 100, while 60 stays 60.
			Watts = ((f > 0.0) ? f : DefalultWattsValue);
            On = onLight.m_bOn;
            Name = onLight.LightName();
            Color = Util.OnColorToArNxtColor(onLight.Diffuse());
            Location = Util.ArNxt3fPointFromOn3dPoint(onLight.Location());


            // get user data and anything that was saved
            CFlamingoNXtLightUserData lightUserData = Util.GetLightUserData(ref onLight);

            // Either the user data or its stored renderer light can be absent; in both cases the
            // values read above stand.
            if (lightUserData != null)
            {
                CFlamingoNXtArLight theLight = lightUserData.FlamingoNXtArLight;

                if (theLight != null)
                {
                    Visible = theLight.Visible;
                    Radius = theLight.Radius;
					FileName = theLight.FileName;
                }
            }
        }

        /// <summary>
        /// Shared export step. Brightness is written as lumens taken from Flux, not as watts. It
        /// always returns true, so the subclasses' success checks never skip their extra writes.
        /// </summary>
        protected bool _ModifyOnLight(ref MIROZO.OpenNURBS.OnLight onLight, bool bModifyLocation)
        {
            onLight.SetPowerLumens(Flux);												// Set flux
            onLight.Enable(On);															// Enable
            onLight.SetLightName(Name);													// Set Name
            onLight.SetDiffuse(Util.ArNxtColorToOnColor(Color) as MIROZO.OpenNURBS.IOnColor);      // Set Color

            // When false the host light keeps its current location, so callers can update its
            // appearance without moving it.
            if (bModifyLocation == true)
            {
                onLight.SetLocation(new MIROZO.OpenNURBS.On3dPoint(Location.m_x, Location.m_y, Location.m_z) as MIROZO.OpenNURBS.IOn3dPoint);
            }

            return true;
        }
		
        /// <summary>
        /// Creates a fresh light of this light's own type via NewFlamingoLight(m_FlamingoLightType)
        /// and copies multiplier, name and zone directly. It then copies the remaining renderer
        /// state by serializing this light to XML and loading that into the new one.
        /// </summary>
        public CFlamingoNXtArLight Duplicate(kFlamingoLightType iFlamingoLightType)
        {
            CFlamingoNXtArLight newFlamingoLight = NewFlamingoLight(m_FlamingoLightType);

            // Null when the type tag has no matching subclass, for example kUnknown; null is then
            // returned unchanged.
            if (newFlamingoLight != null)
            {
                newFlamingoLight.m_fMultiplier = m_fMultiplier;
                newFlamingoLight.m_sName = m_sName;
                newFlamingoLight.m_sZone = m_sZone;

                // A failed XML load is reported and swallowed; the caller still gets the new light
                // with the three fields copied above.
                try
                {
                    newFlamingoLight.FromXMLString(ToXMLString(true));
                }
                catch (System.Exception excep)
                {
                    Util.PrintExceptionMessage(excep, UI.Localization.LocalizeString("Duplicating Flamingo light general exception", 208));
                }
            }

            return newFlamingoLight;
        }
      
        /// <summary>
        /// Factory from a type tag. It returns a newly constructed subclass carrying only its
        /// constructor defaults.
        /// </summary>
        public static CFlamingoNXtArLight NewFlamingoLight(kFlamingoLightType iFlamingoLightType)
        {
            switch (iFlamingoLightType)
            {
                case CFlamingoNXtArLight.kFlamingoLightType.kSpot:	
					return new CFlamingoNXtArSpotLight();

                case CFlamingoNXtArLight.kFlamingoLightType.kPoint:	
					return new CFlamingoNXtArPointLight();

                case CFlamingoNXtArLight.kFlamingoLightType.kDirectional:	
					return new CFlamingoNXtArDirectionalLight();

                case CFlamingoNXtArLight.kFlamingoLightType.kRect:
					return new CFlamingoNXtArRectangularLight();

                case CFlamingoNXtArLight.kFlamingoLightType.kLinear:	
					return new CFlamingoNXtArLinearLight();

                case CFlamingoNXtArLight.kFlamingoLightType.kGon:	
					return new CFlamingoNXtArGoniometricLight();

                case CFlamingoNXtArLight.kFlamingoLightType.kDaylight:	
					return new CFlamingoNXtArDaylightSource();

                case CFlamingoNXtArLight.kFlamingoLightType.kRhinoObject:	
					return new CFlamingoNXtArLightOnRhinoObject();

                default:	
					return null;
            }
        }

        /// <summary>
        /// Factory from a host light. It probes the light kind in the order spot, point, linear,
        /// rectangular and builds the first match; any other kind, or a null light, gives null.
        /// </summary>
        public static CFlamingoNXtArLight NewFlamingoLight(MIROZO.OpenNURBS.IOnLight onlight)
        {
            if (onlight == null)
            {
                return null;
            }

            // Stays null when no probe matches, which skips initialization entirely.
            CFlamingoNXtArLight retval = null;

            // is the light a spot light
            if (onlight.IsSpotLight())
            {
                retval = new CFlamingoNXtArSpotLight();
            }
            // is the light a point light
            else if (onlight.IsPointLight())
            {
                retval = new CFlamingoNXtArPointLight();
            }
            // is the light a linear light
            else if (onlight.IsLinearLight())
            {
                retval = new CFlamingoNXtArLinearLight();
            }

            // is the light a rectangular light
            else if (onlight.IsRectangularLight())
            {
                retval = new CFlamingoNXtArRectangularLight();
            }

            // initialize light
            if (retval != null)
            {
                // Fetched before Initialize, which looks up the same user data on its own; this
                // copy is used afterwards for the IES conversion.
                CFlamingoNXtLightUserData lightUserData = Util.GetLightUserData(ref onlight);

                retval.Initialize(onlight);
                // Name is assigned again after Initialize, so whatever a subclass Initialize
                // leaves, the light ends up with the host light's name.
                retval.Name = onlight.LightName();

                if (lightUserData != null)
                {
                    // Runs last, after geometry and stored values are in place, so the conversion
                    // works on the fully initialized light.
                    lightUserData.ConvertLightToIES(retval);
                }
            }

            return retval;
        }
    }

    // SPOT LIGHT

    public class CFlamingoNXtArSpotLight : CFlamingoNXtArLight
    {
        /// <summary>
        /// Spot lights use a spot distribution over general geometry.
        /// </summary>
        public CFlamingoNXtArSpotLight() : base(CFlamingoNXtArLight.kFlamingoLightType.kSpot)
        {
			Geometry = (int)TallaVel.MArLight.kGeometry.kGeneral; 
			Distribution = (int)TallaVel.MArLight.kDistribution.kSpot;
        }
        public CFlamingoNXtArSpotLight(CFlamingoNXtArSpotLight src) : base(src) {}

        /// <summary>
        /// After the common import, reads direction, cone x-axis, beam and, when no user data
        /// exists, radius from the host spot light.
        /// </summary>
        public override void Initialize(MIROZO.OpenNURBS.IOnLight onLight)
        {
            _Initialize(onLight);

            // Direction
            MIROZO.OpenNURBS.On3dVector _direction = onLight.Direction();
            // The renderer direction is stored as a unit vector, whatever the length of the host
            // direction.
            _direction.Unitize();
            Direction = Util.ArNxt3fVectorFromOn3dVector(_direction);

            // X Axis

            MIROZO.OpenNURBS.OnCircle onCircle = Util.OnCircleFromSpotLight(onLight);

            // If no cone circle is returned, XAxis, Beam and Radius keep their previous values.
            if (onCircle != null)
            {
                // Get the Cone x-axis vector
                _direction = onCircle.plane.xaxis;

                // Get any user data
                CFlamingoNXtLightUserData lightUserData = Util.GetLightUserData(ref onLight);

                // Rotate the x-axis by any angle the user wants
                if (lightUserData != null && lightUserData.RotateXAxis != 0.0)
                {
                    // RotateXAxis is in degrees and is converted to radians; the axis turns about
                    // the cone plane's normal.
                    _direction.Rotate(Util.DegreeToRadian(lightUserData.RotateXAxis), onCircle.plane.Normal());
                }

				// Unitized again after the rotation so that XAxis is stored as a unit vector.
				_direction.Unitize();
				XAxis = Util.ArNxt3fVectorFromOn3dVector(_direction);
				// The host stores the half-angle from the cone axis and Beam holds the full cone
				// angle, so a host spot angle of 0.5 radians gives a Beam of 1.0 radian.
				Beam = (float)onLight.SpotAngleRadians() * 2.0f;

                // If we don't have any on user data then the radius hasn't been set
                // So take the spot's radius from its cone circle
                if (lightUserData == null)
                {
					Radius = (float)onCircle.radius;
				}
			}
		}

        /// <summary>
        /// Adds direction and beam to the common export, but only when location is being modified.
        /// </summary>
        public override bool ModifyOnLight(ref MIROZO.OpenNURBS.OnLight onLight, bool bModifyLocation)
        {
            bool bRetVal = _ModifyOnLight(ref onLight, bModifyLocation);

            if (bRetVal == true)
            {
                if (bModifyLocation == true)
                {
                    onLight.SetDirection(new MIROZO.OpenNURBS.On3dVector(Direction.m_x, Direction.m_y, Direction.m_z));
                    // Inverse of Initialize: a Beam of 1.0 radian writes a spot angle of 0.5
                    // radians.
                    onLight.SetSpotAngleRadians(Beam * 0.5f);
                }               
            }

            return bRetVal;
        }

        public override CFlamingoNXtArLight Duplicate()
        {
            return new CFlamingoNXtArSpotLight(this);
        }

        public override string DefaultLightName()
        {
            return UI.Localization.LocalizeString("Spotlight", 209);
        }

    } // CFlamingoNXtArSpotLight Class

    // POINT LIGHT

    public class CFlamingoNXtArPointLight : CFlamingoNXtArLight
    {
        /// <summary>
        /// Point lights radiate isotropically and need nothing beyond the common import and export.
        /// </summary>
        public CFlamingoNXtArPointLight() : base(CFlamingoNXtArLight.kFlamingoLightType.kPoint)
        {
            Geometry = (int)TallaVel.MArLight.kGeometry.kGeneral; 
			Distribution = (int)TallaVel.MArLight.kDistribution.kIsotropic;
        }

        public CFlamingoNXtArPointLight(CFlamingoNXtArPointLight src) : base(src) {}

        public override void Initialize(MIROZO.OpenNURBS.IOnLight onLight)
        {
            _Initialize(onLight);
        }

        public override bool ModifyOnLight(ref MIROZO.OpenNURBS.OnLight onLight, bool bModifyLocation)
        {
            return _ModifyOnLight(ref onLight, bModifyLocation);            
        }

        public override CFlamingoNXtArLight Duplicate()
        {
            return new CFlamingoNXtArPointLight(this);
        }

        public override string DefaultLightName()
        {
            return UI.Localization.LocalizeString("Point", 1280);
        }
        
    } // CFlamingoNXtArPointLight Class

    // DIRECTIONAL LIGHT

    public class CFlamingoNXtArDirectionalLight : CFlamingoNXtArLight
    {
        /// <summary>
        /// Directional lights use a directional distribution; only the common properties are read
        /// and written.
        /// </summary>
        public CFlamingoNXtArDirectionalLight() : base(CFlamingoNXtArLight.kFlamingoLightType.kDirectional)
        {
			Geometry = (int)TallaVel.MArLight.kGeometry.kGeneral; 
			Distribution = (int)TallaVel.MArLight.kDistribution.kDirectional;
        }

        public CFlamingoNXtArDirectionalLight(CFlamingoNXtArDirectionalLight src) : base(src) {}

        public override void Initialize(MIROZO.OpenNURBS.IOnLight onLight)
        {
            _Initialize(onLight);
        }

        public override bool ModifyOnLight(ref MIROZO.OpenNURBS.OnLight onLight, bool bModifyLocation)
        {
            return _ModifyOnLight(ref onLight, bModifyLocation);
        }

        public override CFlamingoNXtArLight Duplicate()
        {
            return new CFlamingoNXtArDirectionalLight(this);
        }

        public override string DefaultLightName()
        {
            return UI.Localization.LocalizeString("Directional", 1281);
        }

    } // CFlamingoNXtArDirectionalLight Class

    // RECTANGULAR LIGHT

    public class CFlamingoNXtArRectangularLight : CFlamingoNXtArLight
    {
        /// <summary>
        /// Rectangular lights radiate diffusely over general geometry.
        /// </summary>
        public CFlamingoNXtArRectangularLight() : base(CFlamingoNXtArLight.kFlamingoLightType.kRect)
        {
			Geometry = (int)TallaVel.MArLight.kGeometry.kGeneral; 
			Distribution = (int)TallaVel.MArLight.kDistribution.kDiffuse;
        }

        public CFlamingoNXtArRectangularLight(CFlamingoNXtArRectangularLight src) : base(src) {}

        /// <summary>
        /// Splits the host length and width vectors into magnitudes and unit directions: a length
        /// vector of (3,0,0) gives Length 3 and XAxis (1,0,0).
        /// </summary>
        public override void Initialize(MIROZO.OpenNURBS.IOnLight onLight)
        {
            _Initialize(onLight);

            // Need unitized length and width of rectangle

			MIROZO.OpenNURBS.On3dVector lengthVector = onLight.Length();
			// The magnitude is taken before Unitize, which would otherwise reduce it to 1.
			double length = lengthVector.Length();
			lengthVector.Unitize();

			MIROZO.OpenNURBS.On3dVector widthVector = onLight.Width();
			double width = widthVector.Length();
            widthVector.Unitize();

			MIROZO.OpenNURBS.On3dVector direction = onLight.Direction();
			// Here the direction only supplies orientation; unlike the linear light, its magnitude
			// is not kept.
			direction.Unitize();


			Width = (float)width;
			Length = (float)length;

			XAxis = Util.ArNxt3fVectorFromOn3dVector(lengthVector);
			Direction = Util.ArNxt3fVectorFromOn3dVector(direction);
        }

        /// <summary>
        /// Only the common properties are written back; rectangle size, axis and direction are not
        /// sent to the host light.
        /// </summary>
        public override bool ModifyOnLight(ref MIROZO.OpenNURBS.OnLight onLight, bool bModifyLocation)
        {
            return _ModifyOnLight(ref onLight, bModifyLocation);            
        }

        public override CFlamingoNXtArLight Duplicate()
        {
            return new CFlamingoNXtArRectangularLight(this);
        }

        public override string DefaultLightName()
        {
            return UI.Localization.LocalizeString("Rectangular", 1282);
        }
    } // 	CFlamingoNXtArRectangularLight Class

    // LINEAR LIGHT

    public class CFlamingoNXtArLinearLight : CFlamingoNXtArLight
    {
        /// <summary>
        /// Linear lights use an isotropic distribution over general geometry.
        /// </summary>
        public CFlamingoNXtArLinearLight() : base(CFlamingoNXtArLight.kFlamingoLightType.kLinear)
        {
			Geometry = (int)TallaVel.MArLight.kGeometry.kGeneral; 
			Distribution = (int)TallaVel.MArLight.kDistribution.kIsotropic;
        }
        public CFlamingoNXtArLinearLight(CFlamingoNXtArLinearLight src) : base(src) {}

        /// <summary>
        /// After the common import, sets XAxis from the host length vector and reads the line's
        /// length from the magnitude of the host direction.
        /// </summary>
        public override void Initialize(MIROZO.OpenNURBS.IOnLight onLight)
        {
            _Initialize(onLight);

			// The axis is taken from the host length vector.
			MIROZO.OpenNURBS.On3dVector length = onLight.Length();
			length.Unitize();

			XAxis = Util.ArNxt3fVectorFromOn3dVector(length);

			// The host direction carries the line's length, as ModifyOnLight writes it back.
			MIROZO.OpenNURBS.On3dVector direction = onLight.Direction();
			// Read before Unitize; afterwards direction has length 1.
			Length = (float)direction.Length();
			direction.Unitize();
			Direction = Util.ArNxt3fVectorFromOn3dVector(direction);
        }


        /// <summary>
        /// Writes the direction back scaled by Length, the inverse of Initialize: Direction (0,0,2)
        /// with Length 5 becomes (0,0,5).
        /// </summary>
        public override bool ModifyOnLight(ref MIROZO.OpenNURBS.OnLight onLight, bool bModifyLocation)
        {
			bool bRetVal = _ModifyOnLight(ref onLight, bModifyLocation);
			if (bRetVal == true)
			{
				if (bModifyLocation == true)
				{
					MIROZO.OpenNURBS.On3dVector onDir = new MIROZO.OpenNURBS.On3dVector(Direction.m_x, Direction.m_y, Direction.m_z);
					// Unitizing first makes the written magnitude exactly Length, however long
					// Direction was.
					onDir.Unitize();
					onLight.SetDirection(onDir * Length);
				}
			}

			return bRetVal;
        }

        public override CFlamingoNXtArLight Duplicate()
        {
            return new CFlamingoNXtArLinearLight(this);
        }

        public override string DefaultLightName()
        {
            return UI.Localization.LocalizeString("Linear", 1283);
        }
    } // CFlamingoNXtArLinearLight Class

    // GONIOMETRIC LIGHT

    public class CFlamingoNXtArGoniometricLight : CFlamingoNXtArLight
    {
        /// <summary>
        /// Goniometric lights use the file-based distribution; only the common properties are read
        /// and written, with FileName taken by _Initialize from the stored user data.
        /// </summary>
        public CFlamingoNXtArGoniometricLight() : base(CFlamingoNXtArLight.kFlamingoLightType.kGon)
        {
			Geometry = (int)TallaVel.MArLight.kGeometry.kGeneral; 
			Distribution = (int)TallaVel.MArLight.kDistribution.kGoniometric;
        }
        public CFlamingoNXtArGoniometricLight(CFlamingoNXtArGoniometricLight src) : base(src) {}

        public override void Initialize(MIROZO.OpenNURBS.IOnLight onLight)
        {
            _Initialize(onLight);
        }

        public override bool ModifyOnLight(ref MIROZO.OpenNURBS.OnLight onLight, bool bModifyLocation)
        {
            return _ModifyOnLight(ref onLight, bModifyLocation);            
        }

       public override CFlamingoNXtArLight Duplicate()
        {
            return new CFlamingoNXtArGoniometricLight(this);
        }

        public override string DefaultLightName()
        {
            return UI.Localization.LocalizeString("Goniometric", 1284);
        }
    } // CFlamingoNXtArGoniometricLight Class

    // DAYLIGHT

    public class CFlamingoNXtArDaylightSource : CFlamingoNXtArLight
    {
        /// <summary>
        /// Daylight sources use the daylight distribution and only the common import and export.
        /// </summary>
        public CFlamingoNXtArDaylightSource() : base(CFlamingoNXtArLight.kFlamingoLightType.kDaylight)
        {
			Geometry = (int)TallaVel.MArLight.kGeometry.kGeneral;
			Distribution = (int)TallaVel.MArLight.kDistribution.kDaylight;
        }
        public CFlamingoNXtArDaylightSource(CFlamingoNXtArDaylightSource src) : base(src) { }

        public override void Initialize(MIROZO.OpenNURBS.IOnLight onLight)
        {
            _Initialize(onLight);
        }

        public override bool ModifyOnLight(ref MIROZO.OpenNURBS.OnLight onLight, bool bModifyLocation)
        {
            return _ModifyOnLight(ref onLight, bModifyLocation);
        }

        public override CFlamingoNXtArLight Duplicate()
        {
            return new CFlamingoNXtArDaylightSource(this);
        }

        public override string DefaultLightName()
        {
           return UI.Localization.LocalizeString("Daylight", 1285);
        }
	
    } // CFlamingoNXtArDaylightSource Class

    /// <summary>
    /// Type used for lights tagged on scene objects; its constructor additionally marks the
    /// geometry as set.
    /// </summary>
    public class CFlamingoNXtArLightOnRhinoObject : CFlamingoNXtArLight
    {
        public CFlamingoNXtArLightOnRhinoObject() : base(CFlamingoNXtArLight.kFlamingoLightType.kRhinoObject)
        {
            // The flag is ORed in, keeping the flags set by the base constructor.
            Flags |= LightFlags.LIGHT_FLAG_GEOMETRY_SET;
			Geometry = (int)TallaVel.MArLight.kGeometry.kGeneral; 
			Distribution = (int)TallaVel.MArLight.kDistribution.kIsotropic;
        }
        public CFlamingoNXtArLightOnRhinoObject(CFlamingoNXtArLightOnRhinoObject src) : base(src) { }

        public override void Initialize(MIROZO.OpenNURBS.IOnLight onLight)
        {
            _Initialize(onLight);
        }

        public override bool ModifyOnLight(ref MIROZO.OpenNURBS.OnLight onLight, bool bModifyLocation)
        {
            return _ModifyOnLight(ref onLight, bModifyLocation);
        }

        public override CFlamingoNXtArLight Duplicate()
        {
            return new CFlamingoNXtArLightOnRhinoObject(this);
        }

        public override string DefaultLightName()
        {
            return UI.Localization.LocalizeString("Tagged Object", 1286);
        }
    } // CFlamingoNXtArLightOnRhinoObject Class
}// end of namespace
