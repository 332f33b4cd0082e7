/*
 * Backs a light properties panel that shows and edits Flamingo light settings for a selection that
 * mixes Rhino light objects with ordinary objects carrying FlamingoLightUserData.
 * InitializeControls walks the selection and filters it through ShouldDisplayObject. The first
 * accepted object seeds each field, and a field is marked as varying once a later object differs.
 * Every bound property is then re-raised. ModifyObjects applies one changed field to every
 * displayed object, via ModifyTaggedObject for tagged objects or ModifyLightObject for Rhino
 * lights, and all changes share a single undo record. Angles are kept in radians and shown in
 * degrees.
 */
using Flamingo.Commands;
using Flamingo.Geometry;
using Flamingo.UI;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI;
using Rhino.UI.Controls;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace Flamingo.ViewModels.ObjectProperties
{
	class Lights : ViewModelBase
	{
		/// <summary>
		/// Reserves one varies flag per Field value.
		/// </summary>
		public Lights()
			: base((int)Field.Count)
		{
		}

		public override void OnHelp()
		{
		}

		/// <summary>
		/// When done is false, zeroes the per-type counters so the counts that ShouldDisplayObject
		/// accumulates start from nothing; a call with done true leaves them as they are.
		/// </summary>
		protected override void OnShouldDisplay(bool done)
		{
			if (done)
				return;
			for (int i = 0; i < m_counts.Length; i++)
				m_counts[i] = 0;
		}

		/// <summary>
		/// Accepts a Rhino light with geometry that is not directional, or an object whose Flamingo
		/// user data yields a light with one of the five known distributions, and bumps the
		/// matching m_counts slot as a side effect. A Rhino light of a kind not tested here is
		/// accepted without being counted. InitializeControls and ModifyObjects also call this
		/// method, so each of their passes adds to the counters too.
		/// </summary>
		protected override bool ShouldDisplayObject(RhinoObject obj)
		{
			if (obj == null)
				return false;
			LightObject lightObject = obj as LightObject;
			if (lightObject != null)
			{
				var light = lightObject.LightGeometry;
				if (light == null)
					return false;
				if (light.IsSpotLight)
					++m_counts[(int)LightTypeCount.Spot];
				else if (light.IsPointLight)
					++m_counts[(int)LightTypeCount.Point];
				else if (light.IsRectangularLight)
					++m_counts[(int)LightTypeCount.Rectangular];
				else if (light.IsLinearLight)
					++m_counts[(int)LightTypeCount.Linear];
				else if (light.IsDirectionalLight)
				{
					// Directional Rhino lights are counted but still rejected, so this panel never
					// shows or edits them.
					++m_counts[(int)LightTypeCount.Directional];
					return false;
				}
			}
			else
			{
				// A non-light object qualifies only through attached Flamingo user data that
				// yields a light.
				var userData = FlamingoLightUserData.GetFlamingoUserData(obj);
				if (userData == null)
					return false;
				var flamingoLight = userData.GetFlamingoLight();
				if (flamingoLight == null)
					return false;
				switch (flamingoLight.Distribution)
				{
				case FlamingoLightDistribution.Directional:
					++m_counts[(int)LightTypeCount.Directional];
					break;
				case FlamingoLightDistribution.Spot:
					// Tagged spot lights have their own counter, separate from Rhino spot lights.
					++m_counts[(int)LightTypeCount.SpotTagged];
					break;
				case FlamingoLightDistribution.Isotropic:
					++m_counts[(int)LightTypeCount.Point];
					break;
				case FlamingoLightDistribution.Daylight:
					++m_counts[(int)LightTypeCount.Daylight];
					break;
				case FlamingoLightDistribution.Goniometric:
					++m_counts[(int)LightTypeCount.Goniometric];
					break;
				default:
					// unknown type of light
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Rebuilds every displayed value from the current selection. The flag light turns true
		/// after the first object that is not a LightObject, and tagged turns true after the first
		/// LightObject. So initialized is false only for the first accepted object, whose values
		/// are copied; each later object is compared and flips a field to varies on a mismatch.
		/// </summary>
		public override void InitializeControls(ObjectPropertiesPageEventArgs args)
		{
			ClearVaries();
			ClearValues();

			// Supplies the IES flag, the rotation and a fallback light for Rhino lights that carry
			// no Flamingo user data.
			var defaultUserData = new FlamingoLightUserData();
			bool tagged = false;
			bool light = false;
			bool spotLightTagged = false;
			// Gathers the shared distribution of tagged objects whose distribution appears in the
			// combo box; it starts as Spot and keeps its earlier value when objects differ.
			var distribution = FlamingoLightDistribution.Spot;
			foreach (RhinoObject obj in args.Objects)
			{
				if (obj == null)
					continue;
				if (!ShouldDisplayObject(obj))
					continue;

				LightObject lightObject = obj as LightObject;
				// Rhino lights whose geometry is not a Light are skipped; sdkLight stays null for
				// every other object.
				Rhino.Geometry.Light sdkLight = lightObject == null ? null : lightObject.Geometry as Rhino.Geometry.Light;
				if (lightObject != null && sdkLight == null)
					continue;

				// User data is read from the light geometry for Rhino lights and from the object
				// itself otherwise.
				FlamingoLightUserData userData = sdkLight == null ? FlamingoLightUserData.FromObject<FlamingoLightUserData>(obj) : FlamingoLightUserData.FromObject<FlamingoLightUserData>(sdkLight);
				if (lightObject == null && userData == null)
					continue;
				bool initialized = tagged || light;
				// The Flamingo light comes from the user data, or else the defaults, or else is
				// built from the Rhino light; it is disposed once this object's fields are read.
				using (var flamingoLight = GetFlamingoLight(userData, defaultUserData, sdkLight))
				{
					// True when the object is not a LightObject, so its values come from the
					// Flamingo light rather than from the Rhino light.
					bool sdkLightObject = lightObject == null;
					CheckStringField(Field.Name, initialized, sdkLightObject ? flamingoLight.Name : sdkLight.Name, ref m_name);
					CheckFieldValue(Field.Enabled, initialized, (bool?)(sdkLightObject ? flamingoLight.On : sdkLight.IsEnabled), ref m_enabled, null);
					CheckFieldValue(Field.Visible, initialized, (bool?)(flamingoLight.Visible), ref m_visible, null);
					if (sdkLightObject)
						CheckFieldValue(Field.Distribution, light, (int)flamingoLight.Distribution, ref m_distribution, -1);
					float watts = sdkLightObject ? flamingoLight.Watts : (float)sdkLight.PowerWatts;
					// A zero or negative power is shown as the default wattage, so a light with no
					// power set never seeds the field with 0.
					if (watts <= 0.0)
						watts = FlamingoLight.DefalultValueInWatts;
					// Passing m_watts as the varies value keeps the first object's wattage when
					// objects differ, and WattsVariesString tells the UI it varies. Beam, radius,
					// color and rotation below follow the same pattern.
					CheckFieldValue(Field.Watts, initialized, watts, ref m_watts, m_watts);
					if (sdkLightObject)
					{
						// Only objects that are not LightObjects count as aimable; the last one
						// seen is remembered by id and document serial number for AimLight.
						++m_aimable_lights;
						m_aim_light = obj.Id;
						m_aim_doc = obj.Document.RuntimeSerialNumber;
						// aimable light - Light
						CheckFieldValue(Field.BeamAngle, light, flamingoLight.Beam, ref m_beam_angle, m_beam_angle);
						CheckFieldValue(Field.Radius, light, flamingoLight.Radius, ref m_radius, m_radius);
						var lightSettingsDistribution = flamingoLight.Distribution;
						// Only the three distributions listed in DistributionCollection feed the
						// distribution value.
						if (lightSettingsDistribution == FlamingoLightDistribution.Isotropic || lightSettingsDistribution == FlamingoLightDistribution.Directional || lightSettingsDistribution == FlamingoLightDistribution.Spot)
						{
							CheckFieldValue(Field.Distribution, light, flamingoLight.Distribution, ref distribution, distribution);
							DistributionIsEnabled = true;
						}
						// Lets any later Rhino spot light compare its beam and radius instead of
						// overwriting them.
						spotLightTagged = true;
					}
					else
					{
						// aimable light - SpotLight
						if (sdkLight.IsSpotLight)
						{
							// The Rhino spot angle is doubled to get the full beam angle: a half
							// angle of 0.5 rad is stored as 1.0 rad and shown as about 57.3
							// degrees.
							double angleRadians = sdkLight.SpotAngleRadians * 2.0;
							CheckFieldValue(Field.BeamAngle, spotLightTagged, (float)angleRadians, ref m_beam_angle, m_beam_angle);
							// Without user data the radius is a tenth of the spot direction's
							// length, so a length of 10 gives 1.
							float radius = userData == null ? (float)sdkLight.Direction.Length * 0.1f : flamingoLight.Radius;
							CheckFieldValue(Field.Radius, spotLightTagged, radius, ref m_radius, m_radius);
							spotLightTagged = true;
						}
					}
					CheckFieldValue(Field.Color, initialized, sdkLightObject ? flamingoLight.Color : sdkLight.Diffuse, ref m_color, m_color);
					CheckFieldValue(Field.UseMaterialColor, initialized, (bool?)(flamingoLight.UseObjectColor), ref m_use_material_color, null);
					CheckFieldValue(Field.Channel, initialized, flamingoLight.Channel, ref m_channel, -1);
					// The IES flag and rotation are read from the user data directly, falling back
					// to the defaults object.
					CheckFieldValue(Field.UseIesFile, initialized, (bool?)((userData ?? defaultUserData).UseIesFile), ref m_use_ies_file, null);
					CheckFieldValue(Field.BrightnessFromFile, initialized, (bool?)(flamingoLight.BrightnessFromFile), ref m_brightness_from_file, null);
					CheckFieldValue(Field.IesRotation, initialized, userData == null ? defaultUserData.RotateXAxis : userData.RotateXAxis, ref m_ies_rotation, m_ies_rotation);
					CheckStringField(Field.IesFile, initialized, flamingoLight.FileName, ref m_ies_file);
					if (sdkLightObject)
						light = true;
					if (!sdkLightObject)
						tagged = true;
				}
			}
			// After the loop every bound property is re-raised, and each varies string is
			// recomputed from the flags set above.
			RaisePropertyChanged(() => Name);
			NameVariesString = VariesString(Field.Name);
			RaisePropertyChanged(() => Enabled);
			RaisePropertyChanged(() => EnabledVaries);
			RaisePropertyChanged(() => Visible);
			RaisePropertyChanged(() => VisibleVaries);
			// The distribution combo is enabled only if at least one object that is not a
			// LightObject was accepted; its value is then turned into a combo index.
			DistributionIsEnabled = light;
			if (DistributionIsEnabled)
				SetDistributionIndex(distribution);
			else
				m_distribution = -1;
			RaisePropertyChanged(() => Distribution);
			// Aiming requires exactly one aimable object with a Spot or Directional distribution.
			AimLightIsEnabled = m_aimable_lights == 1 && (distribution == FlamingoLightDistribution.Spot || distribution == FlamingoLightDistribution.Directional);
			RaisePropertyChanged(() => Watts);
			WattsVariesString = VariesString(Field.Watts);
			RaisePropertyChanged(() => BeamAngle);
			BeamAngleVariesString = VariesString(Field.BeamAngle);
			// Beam angle is editable once a tagged object or a Rhino spot light has been seen.
			BeamAngleIsEnabled = spotLightTagged;
			RaisePropertyChanged(() => Radius);
			RadiusVariesString = VariesString(Field.Radius);
			RaisePropertyChanged(() => Color);
			ColorVariesString = VariesString(Field.Color);
			RaisePropertyChanged(() => Channel);
			ChannelVariesString = VariesString(Field.Channel);
			RaisePropertyChanged(() => UseIesFile);
			RaisePropertyChanged(() => UseIesFileVaries);
			RaisePropertyChanged(() => BrightnessFromFile);
			RaisePropertyChanged(() => BrightnessFromFileVaries);
			RaisePropertyChanged(() => IesRotation);
			IesRotationVariesString = VariesString(Field.IesRotation);
			RaisePropertyChanged(() => IesFile);
			IesFileVariesString = VariesString(Field.IesFile);
		}

		/// <summary>
		/// Returns the light stored in userData, or in the defaults when userData is null. If that
		/// yields nothing and a Rhino light is given, one is built from it; otherwise the result is
		/// null. The caller disposes the result.
		/// </summary>
		private FlamingoLight GetFlamingoLight(FlamingoLightUserData userData, FlamingoLightUserData defaultUserData, Rhino.Geometry.Light light)
		{
			var flamingoLight = (userData ?? defaultUserData).GetFlamingoLight();
			if (flamingoLight != null)
				return flamingoLight;
			if(light != null)
				return FlamingoLight.CreateFlamingoLight(light);
			return null;
		}

		/// <summary>
		/// Each value indexes both the base class's varies flags and the field argument of
		/// ModifyObjects; Count sizes those flags in the constructor.
		/// </summary>
		private enum Field
		{
			Name = 0,
			Enabled = 1,
			Visible = 2,
			Distribution = 3,
			Watts = 4,
			BeamAngle = 5,
			Radius = 6,
			Color = 7,
			UseMaterialColor = 8,
			Channel = 9,
			UseIesFile = 10,
			BrightnessFromFile = 11,
			IesFile = 12,
			IesRotation = 13,
			Count = 14
		};

		/// <summary>
		/// Slots of m_counts, one for each light kind that ShouldDisplayObject recognises.
		/// </summary>
		enum LightTypeCount
		{
			Spot = 0,
			SpotTagged = 1,
			Point = 2,
			Directional = 3,
			Rectangular = 4,
			Linear = 5,
			Daylight = 6,
			Goniometric = 7,
			Count = 8
		};
		readonly int[] m_counts = new int[(int)LightTypeCount.Count];

		#region Variables

		/// <summary>
		/// Localized varies text, shared by all instances and filled on first use by VariesString.
		/// </summary>
		private static string g_varies_string;

		/// <summary>
		/// Together with the next two fields, identifies the target for AimLight: the object id,
		/// the number of aimable objects in the selection, and its document's runtime serial
		/// number.
		/// </summary>
		private Guid m_aim_light = Guid.Empty;
		private int m_aimable_lights;
		private uint m_aim_doc;
		string m_name = string.Empty;
		private string m_name_varies;
		private bool? m_enabled = false;
		private bool? m_visible = false;
		/// <summary>
		/// Combo-box index into DistributionCollection once initialization finishes; -1 means
		/// nothing is selected.
		/// </summary>
		int m_distribution = -1;
		bool m_distribution_is_enabled;
		private bool m_aim_light_is_enabled;
		float m_watts;
		private string m_watts_varies;
		/// <summary>
		/// Stored in radians; BeamAngle converts to and from degrees.
		/// </summary>
		float m_beam_angle;
		private string m_beam_angle_varies_string;
		bool? m_beam_angle_is_enabled;
		float m_radius;
		private string m_radius_varies;
		Color m_color = Color.White;
		private string m_color_varies;
		bool? m_use_material_color = false;
		int m_channel;
		private string m_channel_varies_string;
		bool? m_use_ies_file = false;
		bool? m_brightness_from_file = false;
		string m_ies_file = string.Empty;
		/// <summary>
		/// Stored in radians; IesRotation converts to and from degrees.
		/// </summary>
		double m_ies_rotation;
		private string m_ies_rotation_varies_string;
		private string m_ies_file_varies = string.Empty;

		#endregion

		#region Methods

		/// <summary>
		/// Finds the position of distribution in DistributionCollection, so Directional gives 1; a
		/// value that is not listed gives -1.
		/// </summary>
		private void SetDistributionIndex(FlamingoLightDistribution distribution)
		{
			int index = 0;
			foreach (var d in DistributionCollection)
			{
				if (d.Distribution == distribution)
				{
					m_distribution = index;
					return;
				}
				++index;
			}
			m_distribution = -1;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Returns the localized varies text when the field's varies flag is set, and an empty
		/// string otherwise.
		/// </summary>
		private string VariesString(Field field)
		{
			if (string.IsNullOrEmpty(g_varies_string))
				g_varies_string = Localization.LocalizeString("varies", 193);
			if (false == GetVaries((int)field))
				return string.Empty;
			return g_varies_string;
		}

		/// <summary>
		/// Same merge rule as CheckFieldValue, but compares strings ordinally and uses an empty
		/// string as the varies value.
		/// </summary>
		private void CheckStringField(Field field, bool initialized, string value, ref string property)
		{
			if (false == initialized)
			{
				property = value;
				return;
			}
			if (GetVaries((int)field))
				return;
			if (property.Equals(value, StringComparison.Ordinal))
				return;
			property = string.Empty;
			SetVaries((int)field);
		}

		/// <summary>
		/// Merges one object's value into property. The first object (initialized false) just
		/// copies its value. A field already marked as varying is left alone, and an equal value
		/// keeps it. A different value replaces it with variesValue and sets the flag, so watts of
		/// 100 then 60 leaves 100 with the varies flag set.
		/// </summary>
		private void CheckFieldValue<T>(Field field, bool initialized, T value, ref T property, T variesValue)
		{
			if (false == initialized)
			{
				property = value;
				return;
			}
			if (GetVaries((int)field))
				return;
			if (property.Equals(value))
				return;
			property = variesValue;
			SetVaries((int)field);
		}

		/// <summary>
		/// Resets every backing value and the aim target before a new pass; the varies strings are
		/// left here because InitializeControls reassigns them afterwards.
		/// </summary>
		void ClearValues()
		{
			m_name = string.Empty;
			m_enabled = false;
			m_visible = false;
			m_distribution = -1;
			m_distribution_is_enabled = false;
			m_watts = 0;
			m_beam_angle = 0;
			m_radius = 0;
			m_color = Color.White;
			m_use_material_color = false;
			m_channel = 0;
			m_use_ies_file = false;
			m_brightness_from_file = false;
			m_ies_file = string.Empty;
			m_ies_rotation = 0;
			m_aimable_lights = 0;
			m_aim_doc = 0;
			m_aim_light = Guid.Empty;
		}

		#endregion

		#region Commands

		/// <summary>
		/// Opens the IES dialog at the location Toolkit.FindFile returns for the current file. A
		/// cancelled dialog or a pick equal to that start value changes nothing; any other pick
		/// goes through the IesFile setter.
		/// </summary>
		public void GetIesFileName()
		{
			var initialFolder = Toolkit.FindFile(m_ies_file);
			string iesFileName;
			Flamingo.UI.FileDialog.GetIesFileNameDialog(null, true, true, initialFolder, out iesFileName);
			if (string.IsNullOrEmpty(iesFileName) || 0 == string.Compare(initialFolder, iesFileName, StringComparison.Ordinal))
				return;
			IesFile = iesFileName;
		}

		/// <summary>
		/// Hands the remembered aimable object to the point-tagged-lights command. The document and
		/// object are looked up again, and nothing happens if either is no longer found. The serial
		/// number must be set before the script starts the command.
		/// </summary>
		public void AimLight()
		{
			var aimLightDoc = FlamingoDoc.RhinoDocFromRuntimeSerialNumber(m_aim_doc);
			if (aimLightDoc == null)
				return;
			var lightObject = aimLightDoc.Objects.Find(m_aim_light);
			if (lightObject == null)
				return;
			FlamingonXtPointTaggedLight.ObjectSerialNumber = lightObject.RuntimeSerialNumber;
			// The ! cancels any running command, and _NoEcho keeps the macro text from being
			// echoed.
			RhinoApp.RunScript("_NoEcho ! _FlamingoPointTaggedLights", false);
		}

		#endregion

		#region Modify

		/// <summary>
		/// Applies one field to an object tagged with Flamingo user data. A duplicate of the user
		/// data is edited and attached to the object, and the object is committed only if that
		/// attach succeeds.
		/// </summary>
		private void ModifyTaggedObject(Field field, RhinoDoc rhinoDoc, Rhino.DocObjects.RhinoObject obj, FlamingoLightUserData userData, ref uint undoRecord)
		{
			if (rhinoDoc == null || userData == null)
				return;
			var newUserData = userData.Duplicate<FlamingoLightUserData>();
			using (FlamingoLight light = newUserData.GetFlamingoLight())
			{
				switch (field)
				{
				case Field.Name:
					light.Name = m_name;
					NameVariesString = string.Empty;
					break;
				case Field.Enabled:
					light.On = true == m_enabled;
					break;
				case Field.Visible:
					light.Visible = true == m_visible;
					break;
				case Field.Distribution:
					// Without a valid combo index there is nothing to apply, and no undo record is
					// opened.
					if (m_distribution < 0)
						return;
					light.Distribution = DistributionCollection[m_distribution].Distribution;
					break;
				case Field.Watts:
					light.Watts = m_watts;
					break;
				case Field.BeamAngle:
					light.Beam = m_beam_angle;
					break;
				case Field.Radius:
					light.Radius = m_radius;
					break;
				case Field.Color:
					light.Color = m_color;
					break;
				case Field.UseMaterialColor:
					light.UseObjectColor = true == m_use_material_color;
					break;
				case Field.Channel:
					light.Channel = m_channel;
					break;
				case Field.UseIesFile:
					newUserData.UseIesFile = true == m_use_ies_file;
					break;
				case Field.BrightnessFromFile:
					light.BrightnessFromFile = true == m_brightness_from_file;
					break;
				case Field.IesRotation:
					newUserData.RotateXAxis = m_ies_rotation;
					break;
				case Field.IesFile:
					light.FileName = m_ies_file;
					break;
				default:
					return;
				}
				// The first object actually changed opens the undo record and shares it through
				// the ref parameter, so a batch produces one record and an untouched selection
				// produces none.
				if (undoRecord < 1)
					undoRecord = rhinoDoc.BeginUndoRecord(Localization.LocalizeString("Flamingo Light Object Properties", this, 194));
				switch (field)
				{
				case Field.UseIesFile:
				case Field.IesRotation:
					// changing IES rotation or using IES file don't need to be tagged, since the actual parameters are already kept in FlamingoLightUserData
					break;
				default:
					newUserData.SetFlamingoLight(light);
					break;
				}
				if (!newUserData.AttachTo(obj))
					return;
				// Changing the distribution of the single aimable object re-evaluates whether
				// aiming is possible, using the same rule as InitializeControls.
				if (field == Field.Distribution && m_aimable_lights == 1)
					AimLightIsEnabled = light.Distribution == FlamingoLightDistribution.Spot || light.Distribution == FlamingoLightDistribution.Directional;
				obj.CommitChanges();
			}
		}

		/// <summary>
		/// Applies one field to a Rhino light. Name, enabled state, power, beam and color are
		/// written straight onto the light geometry. The other fields live in Flamingo user data,
		/// which is duplicated or created and attached to the geometry. Distribution is never
		/// applied to Rhino lights.
		/// </summary>
		private void ModifyLightObject(Field field, RhinoDoc rhinoDoc, LightObject lightObject, FlamingoLightUserData userData, ref uint undoRecord)
		{
			if (rhinoDoc == null || lightObject == null)
				return;
			var light = lightObject.Geometry as Rhino.Geometry.Light;
			if (light == null)
				return;
			FlamingoLight flamingoLight = null;
			FlamingoLightUserData newUserData = null;
			switch (field)
			{
			case Field.Visible:
			case Field.Radius:
			case Field.UseMaterialColor:
			case Field.Channel:
			case Field.UseIesFile:
			case Field.BrightnessFromFile:
			case Field.IesFile:
			case Field.IesRotation:
				// Fields stored only in Flamingo settings need user data. A light without any gets
				// fresh data, and its Flamingo light is built from the Rhino light when the data
				// holds none.
				newUserData = userData == null ? new FlamingoLightUserData() : userData.Duplicate<FlamingoLightUserData>();
				flamingoLight = newUserData.GetFlamingoLight() ?? FlamingoLight.CreateFlamingoLight(light);
				break;
			case Field.Name:
			case Field.Enabled:
			case Field.Watts:
			case Field.BeamAngle:
			case Field.Color:
				break;
			case Field.Distribution:
				return;
			default:
				return;
			}
			switch (field)
			{
			case Field.BeamAngle:
				// Checked before the undo record opens, so a beam change on a non-spot light never
				// starts one.
				if (!light.IsSpotLight)
					return;
				break;
			}
			if (undoRecord < 1)
				undoRecord = rhinoDoc.BeginUndoRecord(Localization.LocalizeString("Flamingo Light Object Properties", this, 195));
			switch(field)
			{
			case Field.Name:
				light.Name = m_name;
				break;
			case Field.Enabled:
				light.IsEnabled = true == m_enabled;
				break;
			case Field.Watts:
				light.PowerWatts = m_watts;
				break;
			case Field.BeamAngle:
				// Halved back to the Rhino half angle, the inverse of the doubling in
				// InitializeControls.
				light.SpotAngleRadians = m_beam_angle / 2;
				break;
			case Field.Color:
				light.Diffuse = m_color;
				break;
			case Field.Visible:
				if (flamingoLight == null)
					return;
				flamingoLight.Visible = true == m_visible;
				break;
			case Field.Radius:
				if (flamingoLight == null || newUserData == null)
					return;
				flamingoLight.Radius = m_radius;
				// Radius is also written to the user data itself, not only to the Flamingo light.
				newUserData.Radius = m_radius;
				break;
			case Field.UseMaterialColor:
				if (flamingoLight == null)
					return;
				flamingoLight.UseObjectColor = true == m_use_material_color;
				break;
			case Field.Channel:
				if (flamingoLight == null)
					return;
				flamingoLight.Channel = m_channel;
				break;
			case Field.UseIesFile:
				if (newUserData == null)
					return;
				newUserData.UseIesFile = true == m_use_ies_file;
				break;
			case Field.BrightnessFromFile:
				if (flamingoLight == null)
					return;
				flamingoLight.BrightnessFromFile = true == m_brightness_from_file;
				break;
			case Field.IesRotation:
				if (newUserData == null)
					return;
				newUserData.RotateXAxis = m_ies_rotation;
				break;
			case Field.IesFile:
				if (flamingoLight == null)
					return;
				flamingoLight.FileName = m_ies_file;
				break;
			}
			switch (field)
			{
			case Field.Visible:
			case Field.BeamAngle:
			case Field.Radius:
			case Field.UseMaterialColor:
			case Field.Channel:
			case Field.UseIesFile:
			case Field.BrightnessFromFile:
			case Field.IesFile:
			case Field.IesRotation:
				// BeamAngle reaches this point with no user data and attaches nothing.
				if (newUserData == null)
					break;
				newUserData.SetFlamingoLight(flamingoLight);
				// Attached to the light geometry, where ModifyObjects and InitializeControls look
				// it up.
				newUserData.AttachTo(light);
				break;
			}
			if (flamingoLight != null)
				flamingoLight.Dispose();
			lightObject.CommitChanges();
		}

		/// <summary>
		/// Runs inside ModifyPage for the current selection: each object that ShouldDisplayObject
		/// accepts gets the change through the matching modifier, and all share one undo record. If
		/// any change was made, the record is closed, the views are redrawn and the Flamingo scene
		/// is told that meshes changed. Either way, the field's varies flag is cleared and the
		/// property is re-raised.
		/// </summary>
		protected override void ModifyObjects<T>(Expression<Func<T>> property, int field)
		{
			if (ObjectPropertiesPage == null)
				return;
			ObjectPropertiesPage.ModifyPage(
				(ObjectPropertiesPageEventArgs e) =>
				{
					RhinoDoc rhinoDoc = e.Document;
					uint undoRecord = 0;
					foreach(RhinoObject obj in e.Objects)
					{
						if (obj == null)
							continue;
						if (!ShouldDisplayObject(obj))
							continue;
						LightObject lightObject = obj as LightObject;
						// User data is looked up as in InitializeControls: on the object for
						// tagged objects and on the light geometry for Rhino lights.
						var userData = lightObject == null ? FlamingoLightUserData.FromObject<FlamingoLightUserData>(obj) : FlamingoLightUserData.FromObject<FlamingoLightUserData>(lightObject.LightGeometry);
						if (lightObject == null)
							ModifyTaggedObject((Field)field, rhinoDoc, obj, userData, ref undoRecord);
						else
							ModifyLightObject((Field)field, rhinoDoc, lightObject, userData, ref undoRecord);
					}
					if (undoRecord > 0 && rhinoDoc != null)
					{
						rhinoDoc.EndUndoRecord(undoRecord);
						rhinoDoc.Views.Redraw();
						FlamingoDoc.FromRhinoDoc(rhinoDoc).SceneModified.MeshesModified = true;
					}
					SetVaries(field, false);
					RaisePropertyChanged(property);
				});
		}
		#endregion

		#region BindingPoperties

		/// <summary>
		/// Setters for fields that have a varies string clear it first, so the typed value replaces
		/// the varies text before SetFieldValue receives it with the field's index.
		/// </summary>
		public string Name
		{
			get
			{
				return m_name ?? string.Empty;
			}
			set
			{
				NameVariesString = string.Empty;
				SetFieldValue(() => Name, value, ref m_name, (int)Field.Name);
			}
		}

		public string NameVariesString
		{
			get
			{
				return m_name_varies ?? string.Empty;
			}
			set
			{
				SetProperty(() => NameVariesString, value, ref m_name_varies);
			}
		}

		public bool? Enabled
		{
			get
			{
				return m_enabled;
			}
			set
			{
				SetFieldValue(() => Enabled, value, ref m_enabled, (int)Field.Enabled);
			}
		}

		/// <summary>
		/// Tri-state companions for check-box fields, read straight from the base class's varies
		/// flags.
		/// </summary>
		public bool EnabledVaries
		{
			get
			{
				return GetVaries((int)Field.Enabled);
			}
			set
			{
				SetVaries(() => EnabledVaries, value, (int)Field.Enabled);
			}
		}

		public bool? Visible
		{
			get
			{
				return m_visible;
			}
			set
			{
				SetFieldValue(() => Visible, value, ref m_visible, (int)Field.Visible);
			}
		}

		public bool VisibleVaries
		{
			get
			{
				return GetVaries((int)Field.Visible);
			}
			set
			{
				SetVaries(() => VisibleVaries, value, (int)Field.Visible);
			}
		}

		/// <summary>
		/// Index into DistributionCollection, not a FlamingoLightDistribution value.
		/// </summary>
		public int Distribution
		{
			get
			{
				return m_distribution;
			}
			set
			{
				SetFieldValue(() => Distribution, value, ref m_distribution, (int)Field.Distribution);
			}
		}

		public bool DistributionIsEnabled
		{
			get
			{
				return m_distribution_is_enabled;
			}
			set
			{
				SetProperty(() => DistributionIsEnabled, value, ref m_distribution_is_enabled);
			}
		}

		public bool AimLightIsEnabled
		{
			get
			{
				return m_aim_light_is_enabled;
			}
			set
			{
				SetProperty(() => AimLightIsEnabled, value, ref m_aim_light_is_enabled);
			}
		}

		public float Watts
		{
			get
			{
				return m_watts;
			}
			set
			{
				WattsVariesString = string.Empty;
				SetFieldValue(() => Watts, value, ref m_watts, (int)Field.Watts);
			}
		}

		public string WattsVariesString
		{
			get
			{
				return m_watts_varies ?? string.Empty;
			}
			set
			{
				SetProperty(() => WattsVariesString, value, ref m_watts_varies);
			}
		}

		/// <summary>
		/// Shown in degrees and stored in radians: setting 90 stores about 1.571.
		/// </summary>
		public float BeamAngle
		{
			get
			{
				return Convert.RadianToDegree(m_beam_angle);
			}
			set
			{
				var beamAngle = Convert.DegreeToRadian(value);
				BeamAngleVariesString = string.Empty;
				SetFieldValue(() => BeamAngle, beamAngle, ref m_beam_angle, (int)Field.BeamAngle);
			}
		}

		public string BeamAngleVariesString
		{
			get
			{
				return m_beam_angle_varies_string ?? string.Empty;
			}
			set
			{
				SetProperty(() => BeamAngleVariesString, value, ref m_beam_angle_varies_string);
			}
		}

		public bool? BeamAngleIsEnabled
		{
			get
			{
				return m_beam_angle_is_enabled;
			}
			set
			{
				SetProperty(() => BeamAngleIsEnabled, value, ref m_beam_angle_is_enabled);
			}
		}

		public float Radius
		{
			get
			{
				return m_radius;
			}
			set
			{
				RadiusVariesString = string.Empty;
				SetFieldValue(() => Radius, value, ref m_radius, (int)Field.Radius);
			}
		}

		public string RadiusVariesString
		{
			get
			{
				return m_radius_varies ?? string.Empty;
			}
			set
			{
				SetProperty(() => RadiusVariesString, value, ref m_radius_varies);
			}
		}

		public Color Color
		{
			get
			{
				return m_color;
			}
			set
			{
				ColorVariesString = string.Empty;
				SetFieldValue(() => Color, value, ref m_color, (int)Field.Color);
			}
		}

		public string ColorVariesString
		{
			get
			{
				return m_color_varies ?? string.Empty;
			}
			set
			{
				SetProperty(() => ColorVariesString, value, ref m_color_varies);
			}
		}

		public bool? UseMaterialColor
		{
			get
			{
				return m_use_material_color;
			}
			set
			{
				SetFieldValue(() => UseMaterialColor, value, ref m_use_material_color, (int)Field.UseMaterialColor);
			}
		}

		public bool UseMaterialColorVaries
		{
			get
			{
				return GetVaries((int)Field.UseMaterialColor);
			}
			set
			{
				SetVaries(() => UseMaterialColorVaries, value, (int)Field.UseMaterialColor);
			}
		}

		public int Channel
		{
			get
			{
				return m_channel;
			}
			set
			{
				ChannelVariesString = string.Empty;
				SetFieldValue(() => Channel, value, ref m_channel, (int)Field.Channel);
			}
		}

		public string ChannelVariesString
		{
			get
			{
				return m_channel_varies_string ?? string.Empty;
			}
			set
			{
				SetProperty(() => ChannelVariesString, value, ref m_channel_varies_string);
			}
		}

		public bool? UseIesFile
		{
			get
			{
				return m_use_ies_file;
			}
			set
			{
				SetFieldValue(() => UseIesFile, value, ref m_use_ies_file, (int)Field.UseIesFile);
			}
		}

		public bool UseIesFileVaries
		{
			get
			{
				return GetVaries((int)Field.UseIesFile);
			}
			set
			{
				SetVaries(() => UseIesFileVaries, value, (int)Field.UseIesFile);
			}
		}

		/// <summary>
		/// Uses the same degree-to-radian conversion as BeamAngle.
		/// </summary>
		public double IesRotation
		{
			get
			{
				return Convert.RadianToDegree(m_ies_rotation);
			}
			set
			{
				var iesRotation = Convert.DegreeToRadian(value);
				IesRotationVariesString = string.Empty;
				SetFieldValue(() => IesRotation, iesRotation, ref m_ies_rotation, (int)Field.IesRotation);
			}
		}

		public string IesRotationVariesString
		{
			get
			{
				return m_ies_rotation_varies_string ?? string.Empty;
			}
			set
			{
				SetProperty(() => IesRotationVariesString, value, ref m_ies_rotation_varies_string);
			}
		}

		public bool? BrightnessFromFile
		{
			get
			{
				return m_brightness_from_file;
			}
			set
			{
				SetFieldValue(() => BrightnessFromFile, value, ref m_brightness_from_file, (int)Field.BrightnessFromFile);
			}
		}

		public bool BrightnessFromFileVaries
		{
			get
			{
				return GetVaries((int)Field.BrightnessFromFile);
			}
			set
			{
				SetVaries(() => BrightnessFromFileVaries, value, (int)Field.BrightnessFromFile);
			}
		}

		public string IesFile
		{
			get
			{
				return m_ies_file ?? string.Empty;
			}
			set
			{
				IesFileVariesString = string.Empty;
				SetFieldValue(() => IesFile, value, ref m_ies_file, (int)Field.IesFile);
			}
		}

		public string IesFileVariesString
		{
			get
			{
				return m_ies_file_varies ?? string.Empty;
			}
			set
			{
				SetProperty(() => IesFileVariesString, value, ref m_ies_file_varies);
			}
		}

		/// <summary>
		/// Built once, on first access, with the three distributions a tagged light can be switched
		/// to.
		/// </summary>
		public ObservableCollection<DistributionComboBoxItem> DistributionCollection
		{
			get
			{
				if (m_distribution_collection != null)
					return m_distribution_collection;
				// Don't change order of distribution, since items are stored by indexes
				m_distribution_collection = new ObservableCollection<DistributionComboBoxItem>()
				{
					new DistributionComboBoxItem(FlamingoLightDistribution.Isotropic),
					new DistributionComboBoxItem(FlamingoLightDistribution.Directional),
					new DistributionComboBoxItem(FlamingoLightDistribution.Spot)
				};
				return m_distribution_collection;
			}
		}

		ObservableCollection<DistributionComboBoxItem> m_distribution_collection;

		/// <summary>
		/// Combo-box entry that pairs a distribution with its display name from
		/// FlamingoLight.DistributionToString.
		/// </summary>
		public class DistributionComboBoxItem : Flamingo.ViewModel.BaseViewModel
		{
			public DistributionComboBoxItem(FlamingoLightDistribution distribution)
			{
				Distribution = distribution;
			}

			public FlamingoLightDistribution Distribution
			{
				get;
				private set;
			}

			public string Name
			{
				get
				{
					return FlamingoLight.DistributionToString(Distribution);
				}
			}
		}

		#endregion
	}
}
