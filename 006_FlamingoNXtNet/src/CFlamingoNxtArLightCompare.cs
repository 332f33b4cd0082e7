using System;

namespace FlamingoNXtNet
{
    /// <summary>
    /// Holds one selected object's light settings so a selection can be merged field by field; a
    /// value below 0 or an unset float means the field has not been read yet.
    /// </summary>
    class CFlamingoNXtArLightCompare
    {
		/// <summary>
		/// Order must match the slot indexes in Fields; field_count stays last as the slot count.
		/// </summary>
		public enum modify_field : int 
		{
			on_field = 0, 
			visible_field,
			name_field,
			distribution_field,
			beam_angle_field,
			radius_field,
			watts_field,
			brightness_from_file_field,
			color_field,
			use_object_color_filed,
			use_ies_file_field,
			ies_file_field,
            ies_rotate,
            channel_field,
            field_count
		};

		static protected MIROZO.OpenNURBS.OnColor m_UnsetColor = new MIROZO.OpenNURBS.OnColor(MIROZO.OpenNURBS.OnUtil.On_UNSET_COLOR);
		/// <summary>
		/// Zero counts as unset, so a real value of 0 can never be compared or kept.
		/// </summary>
		public static bool UnsetValue(float f)
		{
			return (MIROZO.OpenNURBS.OnUtil.On_UNSET_FLOAT == f || 0.0f == f);
		}
		public static bool UnsetValue(double d)
		{
			// A double is checked against the float unset marker; a double set from On_UNSET_VALUE
			// is not taken as unset here.
			return (MIROZO.OpenNURBS.OnUtil.On_UNSET_FLOAT == d || 0.0 == d);
		}
		public static bool UnsetColor(MIROZO.OpenNURBS.IOnColor c)
		{
			return (0 == m_UnsetColor.Compare(c));
		}

		// light info
		public MIROZO.OpenNURBS.OnLight Light = null; 

		// light info
		public CFlamingoNXtLightUserData LightUserData = null; 

		// light info
		public CFlamingoNXtLightOnUserData LightOnUserData = null; 

		// list of difference fields
		public FlamingoNXtControlFieldStates Fields = new FlamingoNXtControlFieldStates((int)modify_field.field_count); 

		// If true, Light is a Rhino Light. 
		// If false, Light is from Rhino Geometry and Light User Data should contain the something
		public bool IsRhinoLight = true;     

		/// <summary>
		/// Three-state: -1 unset, 0 false, 1 true.
		/// </summary>
		public int On = -1;
		public int Visible = -1;
														
		// Name of light
		public bool HasName = false;
		public string Name = null;                      
														
		// pattern number that controls far the light radiates {LIGHT_DIR_OMNI, LIGHT_DIR_SPOT, LIGHT_DIR_DIFFUSE, LIGHT_DIR_PARALLEL, LIGHT_DIR_FILE, LIGHT_DIR_SKYLIGHT}
		public int Pattern = -1; 

		// spotlight cone angle
		public float BeamAngle = (float)MIROZO.OpenNURBS.OnUtil.On_UNSET_FLOAT;                          
		// spotlight radius
        public float Radius = (float)MIROZO.OpenNURBS.OnUtil.On_UNSET_FLOAT;                          
		// values that indicate how strong a light source is 
		public float Watts = (float)MIROZO.OpenNURBS.OnUtil.On_UNSET_FLOAT;
																	
		/// <summary>
		/// 1 when the renderer light has LIGHT_FLAG_INTENSITY_DEFINED set, else 0; -1 until read.
		/// </summary>
		public int WattsFromFile = -1;       
													
		// color of the light
		public MIROZO.OpenNURBS.OnColor Color = new MIROZO.OpenNURBS.OnColor(MIROZO.OpenNURBS.OnUtil.On_UNSET_COLOR); 

		public int UseObjectColor = -1;

        public int Channel = -1;

		// If true, use the light from the IES file 
		public int UseIESFile = -1;
		// If true, the light has an IES File
		public bool HasIESFile = false;

		// The full path of the IES file to use
		public string IESFile = null; 

		// The degree the IES File light has been rotated from the positive x-axis.
		public double IESRotate = MIROZO.OpenNURBS.OnUtil.On_UNSET_VALUE;

		public CFlamingoNXtArLightCompare()
		{
			ZeroOut();
		}

		/// <summary>
		/// Resets to the unset state.
		/// </summary>
		public  void ZeroOut()
		{
			Fields.SetAllFieldSame(); // All members are the same. No different values have be set

			Light = null;
			LightUserData = null;
			LightOnUserData = null;
			IsRhinoLight = true; // Doesn't matter until Light is set.     
			On = -1; // unset - see above
			Visible = -1;
			HasName = false;
			Name = null;                       // clear name
			Pattern = -1; // unset - see above
			BeamAngle = (float)MIROZO.OpenNURBS.OnUtil.On_UNSET_FLOAT;                           // not set
			Radius = (float)MIROZO.OpenNURBS.OnUtil.On_UNSET_FLOAT;                           // not set
			Watts = (float)MIROZO.OpenNURBS.OnUtil.On_UNSET_FLOAT;                           // not set
			WattsFromFile = -1;        // unset - see above
			Color = new MIROZO.OpenNURBS.OnColor(MIROZO.OpenNURBS.OnUtil.On_UNSET_COLOR);  // not set
			UseObjectColor = -1;       // unset - see above
			Channel = -1;
			UseIESFile = -1;           // unset - see above
			HasIESFile = false;
			IESFile = null;    // not set
			IESRotate = MIROZO.OpenNURBS.OnUtil.On_UNSET_VALUE; // not set
		}

		public void CopyFrom(CFlamingoNXtArLightCompare src)
		{
			if (src != null)
			{
				// The light and user data are copied, so changes to this object do not reach src.
				Light = src.Light == null ? null : new MIROZO.OpenNURBS.OnLight(src.Light);
				LightUserData = src.LightUserData == null ? null : src.LightUserData.Duplicate();

				// LightOnUserData is a shallow copy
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
				// Color is shared by reference, so a later SetRGBA through either object changes
				// both.
				Color = src.Color;            
				UseObjectColor = src.UseObjectColor;
				Channel = src.Channel;	
				UseIESFile = src.UseIESFile;
				HasIESFile = src.HasIESFile;
				IESFile = src.IESFile; 
				IESRotate = src.IESRotate;
			}
		}

		/// <summary>
		/// Fills only the references still null from src and keeps all other values, so the first
		/// light seen sets them.
		/// </summary>
		public void SetFirstOccurance(CFlamingoNXtArLightCompare src)
		{
			if (src != null)
			{
				if (Light == null && src.Light != null)
				{
					Light = new MIROZO.OpenNURBS.OnLight(src.Light);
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
		/// Reads one object's light settings; returns false and resets when the object has neither
		/// a host light nor light user data.
		/// </summary>
		public bool FromRhinoObject(MIROZO.Rhino.MRhinoObject obj)
		{
			ZeroOut();

			if (obj != null)
			{
                LightUserData = Util.GetLightUserData(obj);
                LightOnUserData = FlamingoNXtOnUserData<CFlamingoNXtLightOnUserData>.GetAttributeUserData(obj);

				// Always get IsRhinoLight, even when Light is null. Defaults to true
				IsRhinoLight = (obj.ObjectType() == MIROZO.OpenNURBS.IOn.object_type.light_object);

				// If the object is a light and it has a valid OnLight object, then read it in as a Rhino Light
				// If it isn't a light, then it must be tagged. Allow it to be stored as a RhinoLight on Rhino Object

				MIROZO.Rhino.MRhinoLight rlight = IsRhinoLight ? MIROZO.Rhino.MRhinoLight.Cast(obj) : null; // Will fail for IsRhinoLight == false
				MIROZO.OpenNURBS.IOnLight onLight = (rlight == null) ? null : rlight.Light();

				// We allow incremental storing of light properties. Get whatever was saved first.
				CFlamingoNXtArLight lrlight = (LightUserData == null) ? null : LightUserData.FlamingoNXtArLight;

				// If light is set then get incremental information
				Channel = (lrlight == null) ? (int)LightChannel.LIGHT_CHANNEL_PRIMARY :  lrlight.Channel;

				// Goes on for any tagged object, or for a light object whose host light could be
				// read.
				if ((IsRhinoLight == false) || (rlight != null && onLight != null))
				{
					// A host light may lack user data, but a tagged object needs user data that
					// holds a renderer light, and any user data present must hold one.
					if (((IsRhinoLight == true) || (LightUserData != null)) && ((LightUserData == null) || (lrlight != null))) // Make sure we have one or the other. 
					{
						if (LightUserData != null)
						{
							// Copied so edits on this compare object do not change the data stored
							// on the object.
							LightUserData = LightUserData.Duplicate();
						}

						// LightOnUserData is a shallow copy
						if (LightOnUserData != null)
						{
							CFlamingoNXtLightOnUserData s = LightOnUserData;

							LightOnUserData = new CFlamingoNXtLightOnUserData();
							LightOnUserData.CopyFrom(s);
						}

						Light = (onLight == null) ? null : new MIROZO.OpenNURBS.OnLight(onLight);

						if (IsRhinoLight == true)
						{
							// Light is not null here, since a light object only reaches this point
							// with a host light.
							On = Light.m_bOn ? 1 : 0;
							Name = Light.LightName();

							HasName = true;

							Pattern = Util.DistributionFromOnLight(Light);

							// Saved renderer watts win over host power; zero or negative falls
							// back to the default, so 0 becomes 100.
							Watts = ((LightUserData == null) || (LightUserData.FlamingoNXtArLight == null)) ? (float)Light.PowerWatts() : LightUserData.FlamingoNXtArLight.Watts;
							if (Watts <= 0.0)
							{
								Watts = CFlamingoNXtArLight.DefalultWattsValue;
							}

							Color.SetRGBA(Light.Diffuse().Red(), Light.Diffuse().Green(), Light.Diffuse().Blue(), Light.Diffuse().Alpha());

							HasName = true;

							if (Light.IsSpotLight())
							{
								// Full cone angle from the host half-angle, as in
								// CFlamingoNXtArSpotLight.Initialize.
								BeamAngle = (float)Light.SpotAngleRadians() * 2.0f;

								// Prefer the radius from the light user data, then the one from the 
								// object user data, else estimate it from the light's direction.
								if (LightUserData != null && !UnsetValue(LightUserData.Radius))
								{
									Radius = (float)LightUserData.Radius;
								}
								else if (LightOnUserData != null && !UnsetValue(LightOnUserData.m_radius))
								{
									Radius = (float)LightOnUserData.m_radius;
								}
								else
								{
									Radius = (float)(Light.Direction().Length() * 0.1); // Just a safe guess
								}
							}
						}

						// Get all the RenderMan data
						CFlamingoNXtArLight arlight = null;

						if (LightUserData != null)
						{
							// Each renderer value fills only the fields the host light did not
							// already set.
							if (UseIESFile < 0)
							{
								UseIESFile = LightUserData.UseIESFile ? 1 : 0;
							}

							if (IESRotate == MIROZO.OpenNURBS.OnUtil.On_UNSET_VALUE)
							{
								IESRotate = LightUserData.RotateXAxis;
							}

							arlight = LightUserData.FlamingoNXtArLight;

							if (arlight != null)
							{
								if (IESFile == null)
								{
									IESFile = arlight.FileName;
								}

								if (On < 0)
								{
									On = arlight.On ? 1 : 0;
								}

								if (Visible < 0)
								{
									Visible = arlight.Visible ? 1 : 0;
								}

								if (!HasName)
								{
									Name = arlight.Name;
								}

								HasName = true;

								if (Pattern < 0)
								{
									Pattern = arlight.Distribution;
								}

								if (UnsetValue(BeamAngle))
								{
									if (arlight.Distribution == (int)TallaVel.MArLight.kDistribution.kSpot) // Make sure this is a spot light
									{
										BeamAngle = arlight.Beam;
									}
								}

								if (UnsetValue(Watts))
								{
									Watts = arlight.Watts;
								}

								if (WattsFromFile < 0)
								{
									WattsFromFile = ((LightFlags.LIGHT_FLAG_INTENSITY_DEFINED & arlight.Flags) == 0) ? 0 : 1;
								}

								if ((uint)Color == MIROZO.OpenNURBS.OnUtil.On_UNSET_COLOR)
								{
									Color = Util.ArNxtColorToOnColor(arlight.Color);
								}

								if (UseObjectColor < 0)
								{
									UseObjectColor = arlight.UseObjectColor ? 1 : 0;
								}

								// Marks the IES file as read when the renderer light names one.
								if (!HasIESFile && !string.IsNullOrEmpty(arlight.FileName))
								{
									IESFile = arlight.FileName;
									HasIESFile = true;
								}
							}
						}

						// Lights with no saved visibility count as visible.
						if (Visible < 0)
						{
							Visible = 1;
						}
					}
				}
			}


			// Even a tagged object fails unless user data was found.
			if (Light != null || LightUserData != null)
			{
				return true;
			}
				
			ZeroOut();
			return false;
		}

		// Compares src with this object. Unset values of this object are taken from src,
		// and each field whose value differs from src is marked as varying.
		public void CompareTo(CFlamingoNXtArLightCompare src)
		{
			// Unset fields of src get their defaults first, so the two sides compare on final
			// values; src is changed by this call.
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
				Fields.SetFieldVaries((int)CFlamingoNXtArLightCompare.modify_field.on_field);
			}
			///////////////

			if (src.Visible < 0) // set default visible
			{
				// A host light with no saved visibility counts as hidden here, which is not the
				// value FromRhinoObject uses.
				src.Visible = (src.Light != null) ? 0 : 1;
			}

			if (Visible < 0) // set default visible 
			{
				Visible = src.Visible;
			}

			if (Visible != src.Visible)
			{
					Fields.SetFieldVaries((int)CFlamingoNXtArLightCompare.modify_field.visible_field);
			}
		   
			////////////////

			if (HasName == false)
			{
				Name = src.Name;
			}

			if (string.Compare(Name, src.Name) != 0)
			{
				Fields.SetFieldVaries((int)CFlamingoNXtArLightCompare.modify_field.name_field);
			}

			/////////////////

			if (Pattern < 0)
			{
				Pattern = src.Pattern;
			}

			if (Pattern != src.Pattern)
			{
				Fields.SetFieldVaries((int)CFlamingoNXtArLightCompare.modify_field.distribution_field);
			}

			/////////////////

			if (UnsetValue(BeamAngle))
			{
				BeamAngle = src.BeamAngle;
			}

			// Spot-only values are compared only when both sides are set, so a non-spot light does
			// not mark the field as varying.
			if (UnsetValue(BeamAngle) == false && UnsetValue(src.BeamAngle) == false && BeamAngle != src.BeamAngle)
			{
				Fields.SetFieldVaries((int)CFlamingoNXtArLightCompare.modify_field.beam_angle_field);
			}

			/////////////////

			if (UnsetValue(Radius))
			{
				Radius = src.Radius;
			}

			if (UnsetValue(Radius) == false && UnsetValue(src.Radius) == false && Radius != src.Radius)
			{
				Fields.SetFieldVaries((int)CFlamingoNXtArLightCompare.modify_field.radius_field);
			}

			///////////////

			if (UnsetValue(Watts))
			{
				Watts = src.Watts;
			}

			if (UnsetValue(Watts) == false && UnsetValue(src.Watts) == false && Watts != src.Watts)
			{
				Fields.SetFieldVaries((int)CFlamingoNXtArLightCompare.modify_field.watts_field);
			}

			///////////////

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
				Fields.SetFieldVaries((int)CFlamingoNXtArLightCompare.modify_field.brightness_from_file_field);
			}
			
			/////////////

			if (UnsetColor(Color))
			{
				Color.SetRGBA(src.Color.Red(), src.Color.Green(), src.Color.Blue(), src.Color.Alpha());
			}

			// Runs after the fill, so an unset colour on this side never varies.
			if (Color.Compare(src.Color) != 0)
			{
				Fields.SetFieldVaries((int)CFlamingoNXtArLightCompare.modify_field.color_field);
			}

			/////////////////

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
				Fields.SetFieldVaries((int)CFlamingoNXtArLightCompare.modify_field.use_object_color_filed);
			}

			///////

			if (src.UseIESFile < 0)
			{
				src.UseIESFile = 0;
			}

			if (UseIESFile < 0)
			{
				UseIESFile = src.UseIESFile;
			}

			if (UseIESFile != src.UseIESFile)
			{
				Fields.SetFieldVaries((int)CFlamingoNXtArLightCompare.modify_field.use_ies_file_field);
			}

			///////

			if (src.IESRotate == MIROZO.OpenNURBS.OnUtil.On_UNSET_VALUE)
			{
				src.IESRotate = 0.0;
			}

			if (IESRotate == MIROZO.OpenNURBS.OnUtil.On_UNSET_VALUE)
			{
				IESRotate = src.IESRotate;
			}

			if (IESRotate != src.IESRotate)
			{
				Fields.SetFieldVaries((int)modify_field.ies_rotate);
			}

			///////

			if (HasIESFile == false)
			{
				IESFile = src.IESFile;
			}

			if (string.Compare(IESFile, src.IESFile) != 0)
			{
				Fields.SetFieldVaries((int)CFlamingoNXtArLightCompare.modify_field.ies_file_field);
			}

            ///////

            if (src.Channel < 0)
            {
                // Unset src channels become the fill channel, not the primary channel
                // FromRhinoObject uses.
                src.Channel = (int)LightChannel.LIGHT_CHANNEL_FILL_LIGHT;
            }

            if (Channel < 0)
            {
                Channel = src.Channel;
            }

            if (Channel != src.Channel)
            {
                Fields.SetFieldVaries((int)CFlamingoNXtArLightCompare.modify_field.channel_field);
            }

            ///////
        }
    }
}
