/*
 * Builds a summary of one Flamingo or Rhino light and merges summaries so a multi-light editor can
 * tell which fields differ. Every field starts at a sentinel: -1 for the integer flags, which
 * otherwise hold 0 or 1; UNSET_VALUE for the floats; INVALID_IES_ROATE_VALUE for the IES rotation;
 * Color4f.Empty; and null or false for names and files. FromRhinoObject fills fields from the
 * Rhino light geometry first, then fills whatever is still unset from the Flamingo light that the
 * object's user data refers to. CompareTo folds another record into this one: it gives the other
 * record defaults, fills this record's unset fields from it, and marks a field as varying in
 * Fields when the two values still differ.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using Flamingo.Geometry;
using Flamingo.UI;
using Rhino;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.UI;

namespace Flamingo.Windows.Legacy
{
    internal class CFlamingoNXtArLightCompare
    {
        /// <summary>
        /// Each entry is an index into Fields, and FieldCount sets the number of states, so it must
        /// stay last.
        /// </summary>
        public enum ModifyField
        {
            On,
            Visible,
            Name,
            Distribution,
            BeamAngle,
            Radius,
            Watts,
            BrightnessFromFile,
            Color,
            UseObjectColor,
            UseIesFile,
            IesFile,
            IesRotate,
            Channel,

            FieldCount
        }

        public Light Light;
        public FlamingoLightUserData LightUserData;

        public FlamingoNXtControlFieldStates Fields = new FlamingoNXtControlFieldStates((int)ModifyField.FieldCount);
        public bool IsRhinoLight = true;
        /// <summary>
        /// The integer flags use -1 for unset, 0 for false and 1 for true.
        /// </summary>
        public int On = -1;
        public int Visible = -1;
        public bool HasName = false;
        public string Name;
        public int Pattern = -1;
        /// <summary>
        /// UnsetValue also treats 0 as unset, so a real beam angle, radius or wattage of 0 behaves
        /// like a missing value.
        /// </summary>
        public float BeamAngle = UNSET_VALUE;
        public float Radius = UNSET_VALUE;
        public float Watts = UNSET_VALUE;
        public int WattsFromFile = -1;
        public Color4f Color = UnsertColor4F;
        public int UseObjectColor = -1;
        public int Channel = -1;
        public int UseIesFile = -1;
        public bool HasIesFile = false;
        public string IesFile = null;
        /// <summary>
        /// IesRotate is tested against its sentinel with ==, not through UnsetValue, so a rotation
        /// of 0 counts as a real value.
        /// </summary>
        public double IesRotate = INVALID_IES_ROATE_VALUE;

        protected static readonly Color4f UnsertColor4F = Color4f.Empty;
        /// <summary>
        /// Equal to float.MinValue.
        /// </summary>
        private const float UNSET_VALUE = -3.4028235e38F;
        /// <summary>
        /// Equal to float.MinValue widened to double, which is the value UnsetValue(double) tests
        /// for.
        /// </summary>
        private const double INVALID_IES_ROATE_VALUE = -3.4028234663852886e+38;

        public CFlamingoNXtArLightCompare()
        {
            ZeroOut();
        }

        /// <summary>
        /// Returns every field to its sentinel and resets all the field states in Fields.
        /// </summary>
        public void ZeroOut()
        {
            Fields.SetAllFieldSame();
            Light = null;
            LightUserData = null;
            IsRhinoLight = true;
            On = -1;
            Visible = -1;
            HasName = false;
            Name = null;
            Pattern = -1;
            BeamAngle = UNSET_VALUE;
            Radius = UNSET_VALUE;
            Watts = UNSET_VALUE;
            WattsFromFile = -1;
            Color = UnsertColor4F;
            UseObjectColor = -1;
            Channel = -1;
            UseIesFile = -1;
            HasIesFile = false;
            IesFile = null;
            IesRotate = INVALID_IES_ROATE_VALUE;
        }

        public void CopyFrom(CFlamingoNXtArLightCompare src)
        {
            if (src == null)
            {
                return;
            }

            // The Light and the user data are duplicated so each record holds its own copies,
            // while strings are shared. Fields is not copied.
            Light = (null == src.Light) ? null : src.Light.Duplicate() as Light;
            LightUserData = (null == src.LightUserData) ? null : src.LightUserData.Duplicate<FlamingoLightUserData>();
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

        /// <summary>
        /// Fills Light and LightUserData only while they are still null, so the first source that
        /// has them is kept and later calls do not replace it.
        /// </summary>
        public void SetFirstOccurance(CFlamingoNXtArLightCompare src)
        {
            if (src == null)
            {
                return;
            }

            if (null == Light && null != src.Light) Light = src.Light.Duplicate() as Light;
            if (null == LightUserData && null != src.LightUserData) LightUserData = src.LightUserData.Duplicate<FlamingoLightUserData>();
        }

        /// <summary>
        /// Returns true with fields filled when the object is usable. If an inner check fails, the
        /// method still returns true whenever user data was found, leaving that user data (not
        /// duplicated) with most other fields unset. Otherwise it resets and returns false, which
        /// also happens for a null object.
        /// </summary>
        public bool FromRhinoObject(RhinoObject obj)
        {
            ZeroOut();
            if( null != obj )
            {
                // Pull all the information for the new style light from the rhino object.
                LightUserData = FlamingoLightUserData.GetFlamingoUserData(obj);
                IsRhinoLight = (obj.ObjectType == ObjectType.Light);
                LightObject lo = obj as LightObject;
                using (var fl = (null == LightUserData) ? null : LightUserData.GetFlamingoLight())
                {
                    // Channel is 1 when the object has no Flamingo light.
                    Channel = (null == fl) ? 1 : fl.Channel; //Scene default
                    Light geometry = (lo == null) ? null : lo.LightGeometry;
                    // A light object must be a LightObject that has geometry. For any other object
                    // lo is null, so it passes this check and the next one then requires user
                    // data.
                    if ((!IsRhinoLight || lo != null) && (lo == null || geometry != null))
                    {
                        if (IsRhinoLight || LightUserData != null)
                        {
                            // If there is user data, it must resolve to a Flamingo light.
                            if (LightUserData == null || fl != null)
                            {
                                if( null != LightUserData ) LightUserData = LightUserData.Duplicate<FlamingoLightUserData>();
                                Light = (geometry == null) ? null : geometry.Duplicate() as Light;

                                // Most of the new style light comes from the Rhino light. Start with this.
                                if (IsRhinoLight)
                                {
                                    // On is 0 when the geometry is missing or disabled.
                                    On = (null == Light || !Light.IsEnabled) ? 0 : 1;
                                    Name = (null == Light) ? string.Empty : Light.Name;
                                    HasName = true;
                                    Pattern = FlamingoLight.DistributionFromRhinoLight(Light);
                                    // Uses the Flamingo light's watts when both the user data and
                                    // the Flamingo light exist, otherwise the Rhino light's
                                    // PowerWatts, and otherwise the default. A result of 0 or less
                                    // falls back to the default.
                                    Watts = (null == LightUserData || null == fl) ? ((null == Light) ? FlamingoLight.DefalultValueInWatts : (float)Light.PowerWatts) : fl.Watts;
                                    if (Watts <= 0) Watts = FlamingoLight.DefalultValueInWatts;
                                    if (null != Light) Color = new Color4f(Light.Diffuse);
                                    HasName = true;
                                    if (null != Light && Light.IsSpotLight)
                                    {
                                        // Doubles the Rhino spot angle, for example 0.5 rad gives
                                        // 1.0. When the user data has no usable radius, the radius
                                        // is 10% of the direction length, for example 20 gives 2.
                                        BeamAngle = (float)Light.SpotAngleRadians * 2f;
                                        if (null != LightUserData && !UnsetValue(LightUserData.Radius)) Radius = LightUserData.Radius;
                                        else if (null != LightUserData && !UnsetValue(LightUserData.Radius)) Radius = LightUserData.Radius;
                                        else Radius = (float)(Light.Direction.Length * 0.1); //10% of the length of the vector
                                    }
                                }


                                // Each field from here on is taken only if it is still unset, so
                                // values read from the Rhino light take precedence.
                                if (null != LightUserData)
                                {
                                    // Get the rest from the FlamingoLightUserData
                                    if (UseIesFile < 0) UseIesFile = (LightUserData.UseIesFile) ? 1 : 0;
                                    if (IesRotate == INVALID_IES_ROATE_VALUE) IesRotate = LightUserData.RotateXAxis;

                                    // If the user data has a FlamingoLight reference in, grab some info from
                                    // there.
                                    using (var flamLight = LightUserData.GetFlamingoLight())
                                    {
                                        if (flamLight != null)
                                        {
                                            if (null == IesFile) IesFile = flamLight.FileName;
                                            if (On < 0) On = flamLight.On ? 1 : 0;
                                            if (Visible < 0) Visible = flamLight.Visible ? 1 : 0;
                                            if (!HasName) Name = flamLight.Name;
                                            HasName = true;
                                            if (Pattern < 0) Pattern = (int)flamLight.Distribution;
                                            // The Flamingo beam angle is used only for spot
                                            // distributions.
                                            if (UnsetValue(BeamAngle) && flamLight.Distribution == FlamingoLightDistribution.Spot)
                                            {
                                                BeamAngle = flamLight.Beam;
                                            }
                                            if (UnsetValue(Watts)) Watts = flamLight.Watts;
                                            if (WattsFromFile < 0) WattsFromFile = (flamLight.BrightnessFromFile) ? 1 : 0;
                                            if (Color == UnsertColor4F) Color = new Color4f(flamLight.Color);
                                            if (UseObjectColor < 0) UseObjectColor = flamLight.UseObjectColor ? 1 : 0;

                                            if (!HasIesFile)
                                            {
                                                IesFile = flamLight.FileName;
                                                HasIesFile = true;
                                            }
                                        }
                                    }
                                }

                                // A light whose visibility was never set is treated as visible.
                                if (Visible < 0) Visible = 1;
                            
                                return true;
                            }
                        }
                    }

                }
            }

            // Reached when the object is null or any check above fails.
            if (null != Light || null != LightUserData)
            {
                return true;
            }
            ZeroOut();
            return false;
        }

        /// <summary>
        /// Changes src as well, by giving its unset fields defaults. Nothing here clears a varies
        /// mark; only ZeroOut resets Fields, so marks build up as more records are folded in.
        /// </summary>
        public void CompareTo(CFlamingoNXtArLightCompare src)
        {            
            // Compare the new lights
            if (src.On < 0) src.On = 1;
            if (On < 0) On = src.On;
            if (On != src.On) Fields.SetFieldVaries((int)ModifyField.On);

            // If src still has no visibility, it becomes 1 when src has no light geometry and 0
            // when it has geometry.
            if( src.Visible < 0 ) src.Visible = (null == src.Light) ? 1 : 0;
            if (Visible < 0) Visible = src.Visible;
            if (Visible != src.Visible) Fields.SetFieldVaries((int)ModifyField.Visible);


            // Names are compared ordinally, so two names that differ only in case count as
            // different.
            if (!HasName) Name = src.Name;
            if (String.Compare(Name, src.Name, StringComparison.Ordinal) != 0)
            {
                Fields.SetFieldVaries((int)ModifyField.Name);
            }

            if (Pattern < 0) Pattern = src.Pattern;
            if (Pattern != src.Pattern) Fields.SetFieldVaries((int)ModifyField.Distribution);

            // A float field is marked as varying only when both sides are set. For example, 0.8
            // against an src value of 0 leaves no mark, because 0 counts as unset.
            if (UnsetValue(BeamAngle)) BeamAngle = src.BeamAngle;
            if (!UnsetValue(BeamAngle) && !UnsetValue(src.BeamAngle) && BeamAngle != src.BeamAngle)
            {
                Fields.SetFieldVaries((int)ModifyField.BeamAngle);
            }

            if (UnsetValue(Radius)) Radius = src.Radius;
            if (!UnsetValue(Radius) && !UnsetValue(src.Radius) && Radius != src.Radius)
            {
                Fields.SetFieldVaries((int)ModifyField.Radius);
            }

            if (UnsetValue(Watts)) Watts = src.Watts;
            if (!UnsetValue(Watts) && !UnsetValue(src.Watts) && Watts != src.Watts)
            {
                Fields.SetFieldVaries((int)ModifyField.Watts);
            }

            if (src.WattsFromFile < 0) src.WattsFromFile = 0;
            if (WattsFromFile < 0) WattsFromFile = src.WattsFromFile;
            if (WattsFromFile != src.WattsFromFile)
            {
                Fields.SetFieldVaries((int)ModifyField.BrightnessFromFile);
            }

            // Colors must match exactly, and an Empty color is first filled from src.
            if (UnsetColor(Color)) Color = src.Color;
            if(Color != src.Color)
            {
                Fields.SetFieldVaries((int)ModifyField.Color);
            }

            if (src.UseObjectColor < 0) src.UseObjectColor = 0;
            if (UseObjectColor < 0) UseObjectColor = src.UseObjectColor;
            if (UseObjectColor != src.UseObjectColor)
            {
                Fields.SetFieldVaries((int)ModifyField.UseObjectColor);
            }

            if (src.UseIesFile < 0) src.UseIesFile = 0;
            if (UseIesFile < 0) UseIesFile = src.UseIesFile;
            if (UseIesFile != src.UseIesFile)
            {
                Fields.SetFieldVaries((int)ModifyField.UseIesFile);
            }

            // An unset rotation on src becomes 0 before the exact comparison.
            if (src.IesRotate == INVALID_IES_ROATE_VALUE) src.IesRotate = 0.0;
            if (IesRotate == INVALID_IES_ROATE_VALUE) IesRotate = src.IesRotate;
            if (IesRotate != src.IesRotate)
            {
                Fields.SetFieldVaries((int)ModifyField.IesRotate);
            }

            // The comparison is ordinal, and two null file names count as equal.
            if (!HasIesFile) IesFile = src.IesFile;
            if (String.Compare(IesFile, src.IesFile, StringComparison.Ordinal) != 0)
            {
                Fields.SetFieldVaries((int)ModifyField.IesFile);
            }

            if (src.Channel < 0) src.Channel = 2; //Channel 2 is the default for NXt
            if (Channel < 0) Channel = src.Channel;
            if (Channel != src.Channel)
            {
                Fields.SetFieldVaries((int)ModifyField.Channel);
            }
        }
        /// <summary>
        /// Treats both the sentinel and 0 as unset.
        /// </summary>
        public static bool UnsetValue(float f)
        {
            const float unset = UNSET_VALUE;
            return unset == f || 0f == f;
        }

        /// <summary>
        /// Compares against the float sentinel widened to double, which is the same value as
        /// INVALID_IES_ROATE_VALUE.
        /// </summary>
        public static bool UnsetValue(double d)
        {
            const double unset = (double)UNSET_VALUE;
            return unset == d || 0.0 == d;
        }

        /// <summary>
        /// Any color equal to Color4f.Empty counts as unset, even if it was set on purpose.
        /// </summary>
        public static bool UnsetColor(Color4f c)
        {
            return (c == UnsertColor4F);
        }
    }
}
