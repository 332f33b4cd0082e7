/*
 * Exposes the Flamingo document and the host objects it tags through the abstract SDK.
 * Object-level calls resolve a Guid with ObjectFromID and then read or replace the mapping or
 * plant user data on the object's attributes. A write copies the old user data into a fresh
 * instance, changes some fields and re-attaches it, and on success SetObjectModifiedFlag marks the
 * host document modified and sets the Flamingo render-mesh flags. Sun, lighting scheme, material
 * and render-resolution calls work on document state reached through FlamingoDoc or
 * Util.ActiveDoc, and return false, null or a fixed default when no document is active. Plant
 * definitions given as XML text are written to temp files, because the plant readers here only
 * load from a file.
 */
using System;
using System.Collections.Generic;
using MIROZO.Rhino;
using MIROZO.OpenNURBS;
using FlamingoNXtSDK;
using System.IO;
using TallaVel;
using System.Drawing;
using System.Xml;
using MIROZO.WinForms;
using System.Windows.Forms;
using FlamingoNXtNet.WinForms;

namespace FlamingoNXtNet
{
    /// <summary>
    /// Every public member reads the active document again on each call, so an instance keeps no
    /// document state of its own and can outlive any one document.
    /// </summary>
    class InternalSDK : SDK
    {
        /// <summary>
        /// SetSun raises this only after it has written a changed sun, passing the Flamingo
        /// document as sender and EventArgs.Empty. It is not raised when SetSun finds nothing to
        /// change, and not by SetIsSunOn. As a public static field it is shared by all code and can
        /// be replaced or cleared from outside.
        /// </summary>
        public static EventHandler OnSunChanged;

        /// <summary>
        /// Registers this object as the SDK instance in the inherited m_sdk field. While m_sdk
        /// holds an instance, a second construction throws, so setup code must create exactly one.
        /// </summary>
        public InternalSDK() 
        {
            if (m_sdk != null)
                throw new Exception("The Flamingo nXt SDK must only be initialized once");
            else
                m_sdk = this;
        }

        /// <summary>
        /// Evaluated on every access, so two reads can give different documents if the active one
        /// changes in between. Methods copy it into a local once and null-check that local.
        /// </summary>
        internal CFlamingoNXtArDoc FlamingoDoc
        {
            get
            {
                return Util.ActiveDoc();
            }
        }

        /// <summary>
        /// The host document behind the active Flamingo document, or null when there is no active
        /// Flamingo document.
        /// </summary>
        internal MRhinoDoc RhinoDoc
        {
            get
            {
                var doc = Util.ActiveDoc();
                if (doc != null)
                    return doc.RhinoDoc;
                return null;
            }
        }

        /// <summary>
        /// Searches only the host document of the active Flamingo document. Callers treat a null
        /// result as an unknown id or no active document, and then return false or null.
        /// </summary>
        internal MRhinoObject ObjectFromID(Guid objectId)
        {
            var doc = RhinoDoc;
            if (doc != null)
                return doc.LookupObject(objectId);
            return null;
        }

        #region Material Sub-SDK

        // material sub-sdk
        public override bool GetMaterialId(Guid objectId, out Guid materialId)
        {
            // The out value is cleared first, so every failure path reports Guid.Empty as well as
            // returning false.
            materialId = Guid.Empty;

            var rhinoObject = ObjectFromID(objectId);
            // Only objects whose material source is set to the object itself qualify. If the
            // material comes from the layer or from a parent, the method returns false even when a
            // material is in effect.
            if (rhinoObject != null && rhinoObject.Attributes().MaterialSource() == MIROZO.OpenNURBS.IOn.object_material_source.material_from_object)
            {
                var mat = rhinoObject.ObjectMaterial();
                // MaterialGuidFromOnMaterial maps the object's host material to its Flamingo
                // material id. The boolean result is simply whether that id came back non-empty.
                if (mat != null)
                    materialId = Util.ActiveDoc().Materials.MaterialGuidFromOnMaterial(mat);
            }

            return materialId != Guid.Empty;
        }

        public override bool SetMaterialId(Guid objectId, Guid materialId)
        {
            bool success = false;

            var mrhinoObject = ObjectFromID(objectId);
            // The assignment goes through the Flamingo material table, so the object's material
            // source is whatever AssignFlamingonXtMaterialToObject sets.
            if (mrhinoObject != null)
                success = FlamingoDoc.Materials.AssignFlamingonXtMaterialToObject(materialId, mrhinoObject, false, false);

            // The modified flags are set only after a successful assignment, so a failed call
            // leaves the document's modified state untouched.
            if (success) SetObjectModifiedFlag(mrhinoObject);

            return success;
        }

        /// <summary>
        /// Marks the object's own host document modified, then sets render-mesh flags on the
        /// Flamingo document found from it. A null object does nothing. Every successful Set* call
        /// on an object ends here.
        /// </summary>
        void SetObjectModifiedFlag(MRhinoObject rhinoObject)
        {
            if (rhinoObject != null)
            {
                var doc = rhinoObject.Document();
                if (doc != null)
                    doc.SetModifiedFlag(true);
                // The Flamingo document is looked up through the ref overload using the object's
                // host document, even when that document was null. A null result just skips the
                // render-mesh flag.
                var flamingoDoc = Util.ActiveDoc(ref doc);
                if (flamingoDoc != null)
                    flamingoDoc.ModifiedFlags.SetRenderMeshFlags(true);
            }
        }

        // flamingo materials
        public override Material[] GetMaterials()
        {
            // Returns an empty array, not null, when no document is active. Each entry carries the
            // material's name, ID and full XML text, in document index order.
            var list = new List<Material>();

            var flamingoDoc = Util.ActiveDoc();
            if (flamingoDoc != null)
            {
                // Count is read once before the loop, so the loop walks indexes 0 to Count-1 as
                // they stood when it started.
                for (int i = 0, count = flamingoDoc.Materials.Count; i < count; i++)
                {
                    var arMat = flamingoDoc.Materials.Material(i);
                    var mat = new Material(arMat.Name, arMat.ID, arMat.ToXMLString());
                    list.Add(mat);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Returns true only when a material was added, or an existing one was overwritten.
        /// materialId then holds the id the document uses, not the id read from the file.
        /// </summary>
        public override bool ImportMaterial(string materialFileName, bool overwriteExisting, out Guid materialId)
        {
            bool success = false;

            materialId = Guid.Empty;
            // A null, empty or missing path returns false, with materialId left as Guid.Empty.
            if (!string.IsNullOrEmpty(materialFileName) && File.Exists(materialFileName))
            {
                var doc = FlamingoDoc;
                if (doc != null)
                {
                    // The file is loaded into a detached material first. Nothing touches the
                    // document until the name check below has chosen to add, overwrite or skip.
                    var arMat = new CFlamingoNXtArMaterials.CArMaterial();
                    Guid importedId;
                    // importedId is not used further. The reported id always comes from the
                    // document's material table.
                    if (arMat.Import(materialFileName, false, null, out importedId))
                    {
                        // The file name without its extension is the duplicate key. A file named
                        // Brick with any extension matches an existing material named Brick.
                        string name = System.IO.Path.GetFileNameWithoutExtension(materialFileName);
                        // A null existingMat is taken to mean that no material carries that name,
                        // and sends the import down the add path.
                        var existingMat = doc.Materials.Material(doc.Materials.MaterialIndex(name));
                        if (existingMat == null)
                        {
                            // The count before the add is kept so that the new id is read from the
                            // last slot only when Count actually grew. With Count 5 before and 6
                            // after, the id comes from Material(5).
                            int count = doc.Materials.Count;
                            var mat = doc.Materials.AddMaterial(arMat);
                            if (mat != null)
                            {
                                if (doc.Materials.Count > count)
                                    materialId = doc.Materials.Material(doc.Materials.Count - 1).ID;
                            }
                        }
                        else if (overwriteExisting)
                        {
                            // Overwriting keeps the existing material's ID and replaces its
                            // contents with the imported ones. When a name matches and
                            // overwriteExisting is false, materialId stays empty and the method
                            // returns false.
                            if (doc.Materials.ModifyMaterial(arMat, existingMat.ID))
                                materialId = existingMat.ID;
                        }
                        success = materialId != Guid.Empty;
                    }
                    // The material modified flags are raised only on success, so a skipped
                    // duplicate leaves the document unmarked.
                    if (success)
                        doc.ModifiedFlags.SetMaterialFlags(true);
                }
            }

            return success;
        }

        #endregion

        #region Lighting sub-SDK

        /// <summary>
        /// Builds an SDK Sun from the document sun. Returns null with no active document or no sun.
        /// Azimuth, altitude and north are stored in radians and returned in degrees, while
        /// latitude, longitude, time zone and the 0..1 values pass through unchanged.
        /// </summary>
        public override Sun GetSun()
        {
            var doc = FlamingoDoc;
            if (doc == null) return null;

            var sun = doc.Sun;
            if (sun == null) return null;

            // Time holds minutes since midnight. For example, 870 gives hour 870/60 = 14 and
            // minute 870%60 = 30, which is 14:30.
            int minute = sun.Time % 60;
            int hour = sun.Time / 60;
            // Date is stored zero-based, so 1 is added to get the one-based day of year that
            // DayOfYear_To_MMDD expects.
            int day = sun.Date + 1;

            int month;
            int monthday;

            FlamingoNXtDockBarUserControlLighting.DayOfYear_To_MMDD(day, out month, out monthday);

            // The stored sun keeps only a day of year, so the current calendar year is supplied to
            // build a DateTime. Seconds are always zero.
            var dateTime = new System.DateTime(DateTime.Now.Year, month, monthday, hour, minute, 0);


            // Bit 0x1 of Flags becomes the first Sun argument. SetSun reads it back from
            // SpecifyAzimuthAndAltitiude, so the bit round-trips.
            return new Sun(
                (sun.Flags & 0x1) == 0x1,
                Util.RadianToDegree(sun.Azimuth),
                Util.RadianToDegree(sun.Altitude),
                sun.Latitude,
                sun.Longitude,
                Util.RadianToDegree(sun.North),
                dateTime,
                sun.TimeZone,
                sun.DaylightTime,
                sun.Intensity, 
                sun.Highlight, 
                sun.Cloudiness, 
                sun.Channel);
        }

        /// <summary>
        /// Clamps and converts the incoming values into the document's units. If nothing differs
        /// from the stored sun it returns true without side effects. Otherwise it writes every
        /// field, calls Init, marks the document and its light flags modified, and raises
        /// OnSunChanged. Returns false only when there is no active document or no document sun.
        /// </summary>
        public override bool SetSun(FlamingoNXtSDK.Sun sun)
        {
            var doc = FlamingoDoc;
            if (doc == null) return false;

            var docSun = doc.Sun;
            if (docSun == null) return false;


            // Only bit 0x1 is changed. All other flag bits keep their stored values.
            int flags = docSun.Flags;
            if (sun.SpecifyAzimuthAndAltitiude)
                flags |= 0x1;
            else
                flags &= ~0x1;

            // Altitude is clamped in degrees before conversion, so 100 becomes 90 and is stored as
            // π/2.
            float altitude = Util.DegreeToRadian(Math.Max(-90.0f, Math.Min(90.0f, sun.Altitude)));
            // Azimuth is clamped to -180..180 degrees, so 200 is stored as π, not wrapped round to
            // -160.
            float azimuth = Util.DegreeToRadian(Math.Max(-180.0f, Math.Min(180.0f, sun.Azimuth)));

            // Latitude, longitude and time zone are not range-checked and are stored exactly as
            // given.
            float longitude = sun.Longitude;
            float latitude = sun.Latitude;
            // North is converted first and then clamped to 0..2π, without wrapping. For example,
            // -30 degrees is about -0.52 rad and is stored as 0, not as 330 degrees.
            float rotation = Math.Max(0.0f, Math.Min(2.0f * (float)Math.PI, Util.DegreeToRadian(sun.North)));

            float timeZone = sun.TimeZone;
            bool daylightTime = sun.DaylightTime;

            // Seconds are dropped by the int cast. A time of 14:30:45 gives 870.5 minutes, which
            // is stored as 870.
            int minutesIntoTheDay = (int)sun.DateTime.TimeOfDay.TotalMinutes;
            int const_startDayOfYear = 365;
            // The day of year is capped at 365 and then made zero-based. 1 January gives 0. In a
            // leap year, 31 December (day 366) is capped to 365 and stored as 364.
            int dayOfYear = Math.Min(const_startDayOfYear, sun.DateTime.DayOfYear) - 1;   // start counting days at zero

            // Cloudiness, intensity and highlight are each limited to 0..1, and the channel to
            // 0..7.
            float cloudiness = Math.Max(0.0f, Math.Min(1.0f, sun.Cloudiness));
            float intensity = Math.Max(0.0f, Math.Min(1.0f, sun.Intensity));
            float highlight = Math.Max(0.0f, Math.Min(1.0f, sun.Highlight));
            int channel = Math.Max(0, Math.Min(7, sun.Channel));


            // The comparison uses the clamped and converted values with exact equality. A sun read
            // with GetSun and passed back unchanged skips the update only when the float round
            // trip reproduces the stored numbers.
            if (flags == docSun.Flags &&
                altitude == docSun.Altitude &&
                azimuth == docSun.Azimuth &&
                longitude == docSun.Longitude &&
                latitude == docSun.Latitude &&
                rotation == docSun.North &&
                timeZone == docSun.TimeZone &&
                daylightTime == docSun.DaylightTime &&
                minutesIntoTheDay == docSun.Time &&
                dayOfYear == docSun.Date &&
                cloudiness == docSun.Cloudiness &&
                intensity == docSun.Intensity &&
                highlight == docSun.Highlight &&
                channel == docSun.Channel)
            {
                // there's no change between what's in the document and this sun structure
                return true;
            }


            // update document
            docSun.Flags = flags;
            // The fields are written one at a time and only then is Init called, so Init sees the
            // complete new sun, including its channel.
            docSun.Longitude = longitude;
            docSun.Latitude = latitude;
            docSun.North = rotation;
            docSun.TimeZone = timeZone;
            docSun.North = rotation;
            docSun.DaylightTime = daylightTime;
            docSun.Time = minutesIntoTheDay;
            docSun.Date = dayOfYear;
            docSun.Altitude = altitude;
            docSun.Azimuth = azimuth;
            docSun.Cloudiness = cloudiness;
            docSun.Intensity = intensity;
            docSun.Highlight = highlight;
            docSun.Channel = channel;
            docSun.Init();  // this updates the channel settings in the document based upon which channel we've setup for the sun

            // The host document is marked modified as well as the Flamingo light flags, so the
            // change can be saved and the lighting refreshed.
            doc.SetRhinoDocModifiedFlag(true);
            doc.ModifiedFlags.SetLightFlags(true);

            // The event fires last, after Init and the flag updates, so handlers read the finished
            // state from the sender.
            if (OnSunChanged != null)
                OnSunChanged(doc, EventArgs.Empty);

            return true;
        }

        /// <summary>
        /// Returns false when no document is active, so callers cannot tell "no document" from "sun
        /// off".
        /// </summary>
        public override bool IsSunOn()
        {
            var flamingoDoc = FlamingoDoc;
            return flamingoDoc != null && flamingoDoc.SunOn;
        }

        /// <summary>
        /// Writing the value it already holds returns early, leaving the modified flags alone. A
        /// real change marks the host document modified and sets the light flags.
        /// </summary>
        public override void SetIsSunOn(bool on)
        {
            var flamingoDoc = FlamingoDoc;
            if (flamingoDoc == null)
                return;

            if (flamingoDoc.SunOn == on) return;

            flamingoDoc.SunOn = on;
            flamingoDoc.SetRhinoDocModifiedFlag(true);
            flamingoDoc.ModifiedFlags.SetLightFlags(true);
        }

        /// <summary>
        /// Returns false for an empty name, for no active document, when the writer cannot be
        /// initialised, or when writing throws. The exception is printed rather than propagated.
        /// </summary>
        public override bool ExportLightingScheme(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return false;

            var doc = FlamingoDoc;
            if (doc == null) return false;

            try
            {
                MArXmlWriter xmlWriter = new MArXmlWriter();
                // A positive result from Init means the writer opened the file. Any other result
                // falls through to return false.
                if (xmlWriter.Init(fileName) > 0)
                {
                    // The scheme is written from the current document. On success the writer is
                    // closed before it is disposed.
                    doc.WriteLightingScheme(xmlWriter);
                    xmlWriter.Close();
                    xmlWriter.Dispose();
                    return true;
                }
            }
            catch (Exception ex)
            {
                Util.PrintExceptionMessage(ex);
            }
            return false;
        }

        /// <summary>
        /// Returns true once the reader opens the file and the scheme has been read. Any earlier
        /// failure returns false without touching the document.
        /// </summary>
        public override bool ImportLightingScheme(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return false;
            if (!File.Exists(fileName)) return false;

            var flamingoDoc = FlamingoDoc;
            if (flamingoDoc == null) return false;

            MArXmlReader xmlReader = new MArXmlReader();
            if (xmlReader != null && xmlReader.InitFromFile(fileName))
            {
                // After reading, both the light and the material modified flags are raised.
                flamingoDoc.ReadLightingScheme(xmlReader);
                flamingoDoc.ModifiedFlags.SetLightFlags(true);
                flamingoDoc.ModifiedFlags.SetMaterialFlags(true);
                xmlReader.Dispose();
                return true;
            }
            return false;
        }

        #endregion

        #region Mapping Sub-SDK

        /// <summary>
        /// Maps the SDK enum to the toolkit's mapping type and attaches it to the object's mapping
        /// user data. It creates that data if the object has none, and keeps all other mapping
        /// fields from the old data.
        /// </summary>
        public override bool SetMappingType(Guid objectId, MaterialMappingType mappingType)
        {
            bool success = false;

            MRhinoObject rhinoObject = ObjectFromID(objectId);
            if (rhinoObject != null)
            {
                // Any mappingType without a case here, None included, leaves kUnknown. In that
                // case nothing is attached and the method returns false.
                MArMapping.kType type = MArMapping.kType.kUnknown;
                // Spherical is stored as kAzimuthal. GetMappingType reads both kAzimuthal and
                // kTiledSpherical back as Spherical.
                switch (mappingType)
                {
                    case MaterialMappingType.Default:
                        type = MArMapping.kType.kDefault;
                        break;
                    case MaterialMappingType.Box:
                        type = MArMapping.kType.kBox;
                        break;
                    case MaterialMappingType.Cylindrical:
                        type = MArMapping.kType.kCylindrical;
                        break;
                    case MaterialMappingType.Spherical:
                        type = MArMapping.kType.kAzimuthal;
                        break;
                    case MaterialMappingType.Planar:
                        type = MArMapping.kType.kPlanar;
                        break;
                    case MaterialMappingType.UV:
                        type = MArMapping.kType.kUV;
                        break;
                    case MaterialMappingType.Equirectangular:
                        type = MArMapping.kType.kEquirectangular;
                        break;
                }
                if (type != MArMapping.kType.kUnknown)
                {
                    // A fresh user-data object is filled from the old one, so axes, origin and
                    // scale survive. The type is the only field changed here.
                    CFlamingoNXtMappingOnUserData newUserData = new CFlamingoNXtMappingOnUserData();
                    CFlamingoNXtMappingOnUserData old = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.GetAttributeUserData(rhinoObject);
                    if (old != null)
                        newUserData.CopyFrom(old);
                    newUserData.m_iType = (int)type;
                    // The new user data is attached in place of the old, so the copy above must
                    // already hold every field that has to be kept.
                    success = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.AttachAttributeUserData(rhinoObject, newUserData);

                    // mark object as modified if mapping changed
                    if (success && (old == null || 
                        old.m_iType != newUserData.m_iType))
                        SetObjectModifiedFlag(rhinoObject);
                }
            }

            return success;
        }

        /// <summary>
        /// Returns false, with mappingType None, when the object is missing or has no mapping user
        /// data.
        /// </summary>
        public override bool GetMappingType(Guid objectId, out MaterialMappingType mappingType)
        {
            bool success = false;
            mappingType = MaterialMappingType.None;

            MRhinoObject rhinoObject = ObjectFromID(objectId);
            if (rhinoObject != null)
            {
                CFlamingoNXtMappingOnUserData mappingUserData = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.GetAttributeUserData(rhinoObject);
                if (mappingUserData != null)
                {
                    success = true;

                    // The stored type code (the toolkit's mapping type) is translated back to the
                    // SDK enum. Both spherical codes read as Spherical. Any other code leaves
                    // mappingType as None while still returning true, because mapping user data
                    // exists.
                    switch ((MArMapping.kType)mappingUserData.m_iType)
                    {
                        case MArMapping.kType.kDefault:
                            mappingType = MaterialMappingType.Default;
                            break;
                        case MArMapping.kType.kBox:
                            mappingType = MaterialMappingType.Box;
                            break;
                        case MArMapping.kType.kPlanar:
                            mappingType = MaterialMappingType.Planar;
                            break;
                        case MArMapping.kType.kCylindrical:
                            mappingType = MaterialMappingType.Cylindrical;
                            break;
                        case MArMapping.kType.kAzimuthal:
                        case MArMapping.kType.kTiledSpherical:
                            mappingType = MaterialMappingType.Spherical;
                            break;
                        case MArMapping.kType.kEquirectangular:
                            mappingType = MaterialMappingType.Equirectangular;
                            break;
                        case MArMapping.kType.kUV:
                            mappingType = MaterialMappingType.UV;
                            break;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Reports the stored X axis whenever mapping user data exists, whatever the mapping type.
        /// On failure axis stays Point3D.Empty.
        /// </summary>
        public override bool GetMappingXAxis(Guid objectId, out FlamingoNXtSDK.Point3D axis)
        {
            bool success = false;

            axis = FlamingoNXtSDK.Point3D.Empty;
            MRhinoObject rhinoObject = ObjectFromID(objectId);
            if (rhinoObject != null)
            {
                CFlamingoNXtMappingOnUserData mappingUserData = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.GetAttributeUserData(rhinoObject);
                if (mappingUserData != null)
                {
                    success = true;
                    axis.Set(mappingUserData.m_XAxis.x, mappingUserData.m_XAxis.y, mappingUserData.m_XAxis.z);
                }
            }

            return success;
        }

        /// <summary>
        /// Creates mapping user data from defaults if none exists, then replaces only the X axis.
        /// Any successful attach marks the object modified, even if the axis was already the same.
        /// </summary>
        public override bool SetMappingXAxis(Guid objectId, double x, double y, double z)
        {
            bool success = false;

            MRhinoObject rhinoObject = ObjectFromID(objectId);
            if (rhinoObject != null)
            {
                CFlamingoNXtMappingOnUserData newUserData = new CFlamingoNXtMappingOnUserData();
                CFlamingoNXtMappingOnUserData old = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.GetAttributeUserData(rhinoObject);
                if (old != null)
                    newUserData.CopyFrom(old);
                newUserData.m_XAxis.x = x;
                newUserData.m_XAxis.y = y;
                newUserData.m_XAxis.z = z;
                // The axis is normalised before storage. Passing (3, 0, 4) stores (0.6, 0, 0.8),
                // so only the direction of the input matters.
                newUserData.m_XAxis.Unitize();

                success = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.AttachAttributeUserData(rhinoObject, newUserData);
                if (success)
                    SetObjectModifiedFlag(rhinoObject);
            }

            return success;
        }

        /// <summary>
        /// Same contract as GetMappingXAxis, reading the stored Z axis instead.
        /// </summary>
        public override bool GetMappingZAxis(Guid objectId, out FlamingoNXtSDK.Point3D axis)
        {
            bool success = false;

            axis = FlamingoNXtSDK.Point3D.Empty;
            MRhinoObject rhinoObject = ObjectFromID(objectId);
            if (rhinoObject != null)
            {
                CFlamingoNXtMappingOnUserData mappingUserData = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.GetAttributeUserData(rhinoObject);
                if (mappingUserData != null)
                {
                    success = true;
                    axis.Set(mappingUserData.m_ZAxis.x, mappingUserData.m_ZAxis.y, mappingUserData.m_ZAxis.z);
                }
            }

            return success;
        }

        /// <summary>
        /// Like SetMappingXAxis: copies the old data, replaces the Z axis, normalises it and
        /// re-attaches. Passing (0, 0, 5) stores (0, 0, 1).
        /// </summary>
        public override bool SetMappingZAxis(Guid objectId, double x, double y, double z)
        {
            bool success = false;

            MRhinoObject rhinoObject = ObjectFromID(objectId);
            if (rhinoObject != null)
            {
                CFlamingoNXtMappingOnUserData newUserData = new CFlamingoNXtMappingOnUserData();
                CFlamingoNXtMappingOnUserData old = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.GetAttributeUserData(rhinoObject);
                if (old != null)
                    newUserData.CopyFrom(old);
                newUserData.m_ZAxis.x = x;
                newUserData.m_ZAxis.y = y;
                newUserData.m_ZAxis.z = z;
                newUserData.m_ZAxis.Unitize();

                success = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.AttachAttributeUserData(rhinoObject, newUserData);
                if (success)
                    SetObjectModifiedFlag(rhinoObject);
            }

            return success;
        }

        /// <summary>
        /// Reports the stored origin when mapping user data exists. On failure origin stays
        /// Point3D.Empty and false is returned.
        /// </summary>
        public override bool GetMappingOrigin(Guid objectId, out FlamingoNXtSDK.Point3D origin)
        {
            var success = false;

            origin = FlamingoNXtSDK.Point3D.Empty;
            MRhinoObject rhinoObject = ObjectFromID(objectId);
            if (rhinoObject != null)
            {
                CFlamingoNXtMappingOnUserData mappingUserData = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.GetAttributeUserData(rhinoObject);
                if (mappingUserData != null)
                {
                    success = true;
                    origin.Set(mappingUserData.m_ptOrigin.x, mappingUserData.m_ptOrigin.y, mappingUserData.m_ptOrigin.z);
                }
            }

            return success;
        }

        /// <summary>
        /// The origin is stored exactly as given, with no normalising or transform. The other
        /// mapping fields are copied from the old data.
        /// </summary>
        public override bool SetMappingOrigin(Guid objectId, double x, double y, double z)
        {
            bool success = false;

            MRhinoObject rhinoObject = ObjectFromID(objectId);
            if (rhinoObject != null)
            {
                CFlamingoNXtMappingOnUserData newUserData = new CFlamingoNXtMappingOnUserData();
                CFlamingoNXtMappingOnUserData old = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.GetAttributeUserData(rhinoObject);
                if (old != null)
                    newUserData.CopyFrom(old);
                newUserData.m_ptOrigin.x = x;
                newUserData.m_ptOrigin.y = y;
                newUserData.m_ptOrigin.z = z;

                success = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.AttachAttributeUserData(rhinoObject, newUserData);
                if (success)
                    SetObjectModifiedFlag(rhinoObject);
            }

            return success;
        }

        /// <summary>
        /// All three scales are set to 0 first, so a false return always comes with zeros.
        /// </summary>
        public override bool GetMappingScale(Guid objectId, out float scaleX, out float scaleY, out float scaleZ)
        {
            var success = false;

            scaleX = scaleY = scaleZ = 0.0f;
            MRhinoObject rhinoObject = ObjectFromID(objectId);
            if (rhinoObject != null)
            {
                CFlamingoNXtMappingOnUserData mappingUserData = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.GetAttributeUserData(rhinoObject);
                if (mappingUserData != null)
                {
                    success = true;
                    scaleX = mappingUserData.m_Scale.m_x;
                    scaleY = mappingUserData.m_Scale.m_y;
                    scaleZ = mappingUserData.m_Scale.m_z;
                }
            }

            return success;
        }

        /// <summary>
        /// Scale values are stored unchecked, so zero or negative factors are kept as passed. The
        /// other mapping fields are copied from the old data.
        /// </summary>
        public override bool SetMappingScale(Guid objectId, float xScale, float yScale, float zScale)
        {
            bool success = false;

            MRhinoObject rhinoObject = ObjectFromID(objectId);
            if (rhinoObject != null)
            {
                CFlamingoNXtMappingOnUserData newUserData = new CFlamingoNXtMappingOnUserData();
                CFlamingoNXtMappingOnUserData old = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.GetAttributeUserData(rhinoObject);
                if (old != null)
                    newUserData.CopyFrom(old);
                newUserData.m_Scale.m_x = xScale;
                newUserData.m_Scale.m_y = yScale;
                newUserData.m_Scale.m_z = zScale;

                success = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.AttachAttributeUserData(rhinoObject, newUserData);
                if (success)
                    SetObjectModifiedFlag(rhinoObject);
            }

            return success;
        }

        #endregion

        #region Modal dialogs sub-SDK
        
        /// <summary>
        /// Shows the material browser modally and reports the chosen material's name and ID.
        /// Returns false with no active document, when the dialog is not confirmed with OK, or when
        /// the selection does not resolve to a document material.
        /// </summary>
        public override bool ModalMaterialBrowser(IWin32Window parent, out string materialName, out Guid materialId)
        {
            var success = false;

            materialName = string.Empty;
            materialId = Guid.Empty;

            var doc = FlamingoDoc;
            if (doc != null)
            {
                // The using block disposes the form after the dialog closes, on every path out of
                // the block.
                using (FlamingoNXtMaterialBrowserForm flamingoMat = new FlamingoNXtMaterialBrowserForm())
                {
                    // A null owner is replaced with the application's main window, so the dialog
                    // always has a parent.
                    if (parent == null)
                    {
                        // don't think this is needed, but just in case
                        parent = MIROZO.Rhino.RhUtil.RhinoApp().MainWnd();
                    }
                    flamingoMat.ShowDialog(parent);
                    // The dialog's result is read from the form after ShowDialog returns, and only
                    // OK goes on to resolve the selection.
                    if (DialogResult.OK == flamingoMat.DialogResult)
                    {
                        var selected = flamingoMat.SelectedMaterial;
                        // The selection is looked up in the active document's material table. A
                        // null result counts as cancelled.
                        var mat = doc.Materials.Material(flamingoMat.SelectedMaterial);
                        if (mat != null)
                        {
                            success = true;
                            materialName = mat.Name;
                            materialId = mat.ID;
                        }
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// library, folder and plant go in as the starting selection and come back holding whatever
        /// GetPlant leaves in them. The return value is true only for a success result.
        /// </summary>
        public override bool ModalFlamingo2PlantBrowser(IWin32Window parent, ref string library, ref string folder, ref string plant)
        {
            return LegacyPlantForm.GetPlant(parent, null, ref library, ref folder, ref plant) == MIROZO.Rhino.IRhinoCommand.result.success;
        }

        /// <summary>
        /// Builds the legacy plant and copies each of its wireframe lines into a Line3D. If the
        /// plant cannot be created or has no lines, the result is an empty array, never null.
        /// </summary>
        public override Line3D[] GetFlamingo2PlantWireframe(string library, string folder, string plant)
        {
            var lines = new List<Line3D>();

            FlamingoNXtCreatePlant creator = new FlamingoNXtCreatePlant();
            if (creator.CreateLegacyPlant(library, folder, plant, false) != null)
            {
                if (creator.PlantGen != null && creator.PlantGen.LegacyLines != null)
                {
                    foreach (OnLine line in creator.PlantGen.LegacyLines)
                        lines.Add(new Line3D(new Point3D(line.from.x, line.from.y, line.from.z), new Point3D(line.to.x, line.to.y, line.to.z)));
                }
            }

            return lines.ToArray();
        }

        /// <summary>
        /// Returns true only when the file dialog hands back a non-empty name.
        /// </summary>
        public override bool GetPlantFileName(IWin32Window parent, ref string plantFile)
        {
            var newFile = FlamingoNXtPlants.OpenFileDialog(parent, plantFile);
            // A null or empty name from the dialog is read as Cancel.
            var result = string.IsNullOrEmpty(newFile) ? DialogResult.Cancel : DialogResult.OK;

            plantFile = newFile;    // the file name always goes back in - regardless of whether or not the user hit OK or cancel.  The original may be the same as the new.  
                                    // But if the user hit cancel, then Xfrog didn't spit out a new file and we should pass back the original

            return DialogResult.OK == result;
        }

        /// <summary>
        /// Uses the generated point cloud when there is one. Otherwise it falls back to the
        /// vertices of the plant mesh, widened from float to double. If neither exists, or creation
        /// fails, the result is an empty array.
        /// </summary>
        public override Point3D[] GetPlantPointCloud(string plantFile)
        {
            var cloud = new List<Point3D>();

            FlamingoNXtCreatePlant creator = new FlamingoNXtCreatePlant();
            if (creator.CreatePlant(plantFile, false) != null && creator.PlantGen != null)
            {
                if (creator.PlantGen.PointCloud != null)
                {
                    foreach (On3dPoint p in creator.PlantGen.PointCloud)
                        cloud.Add(new Point3D(p.x, p.y, p.z));
                }
                else if (creator.PlantGen.PlantOnMesh != null)
                {
                    foreach (On3fPoint p in creator.PlantGen.PlantOnMesh.m_V)
                        cloud.Add(new Point3D(p.x, p.y, p.z));
                }
            }

            return cloud.ToArray();
        }

        #endregion


        #region XfrogPlant Sub-SDK

        /// <summary>
        /// True when FindFile locates the plant file. Otherwise true only when the legacy library
        /// can be found, with ".plib" appended if it is missing. For example, "Trees" is searched
        /// as "Trees.plib", while "trees.PLIB" is kept as it is, because the suffix test
        /// lowercases. False when both names are empty.
        /// </summary>
        bool PlantFileOrLibIsValid(Plant plant)
        {
            // do some basic sanity checking on the file
            if (string.IsNullOrEmpty(plant.FileName) && string.IsNullOrEmpty(plant.LegacyLibrary))
                return false;

            if (!string.IsNullOrEmpty(Util.FindFile(plant.FileName)))
                return true;

            string library = plant.LegacyLibrary;

            // sanity check the library
            if (string.IsNullOrEmpty(library))
                return false;

            const string plib = ".plib";

            if (!library.ToLower().EndsWith(plib))
                library += plib;

            if (string.IsNullOrEmpty(Util.FindFile(library)))
                return false;

            return true;
        }


        /// <summary>
        /// Removes the plant user data. On success it sets m_bRenderMeshAdded on the Flamingo
        /// document of the object's host document and marks that host document modified. Returns
        /// false when the object is missing or carried no plant data.
        /// </summary>
        public override bool UnTagObjectAsPlant(Guid objectId)
        {
            var success = false;

            var rhinoObject = ObjectFromID(objectId);
            if (rhinoObject != null)
            {
                success = FlamingoNXtOnUserData<CFlamingoNXtPlantOnUserData>.RemoveAttributeUserData(rhinoObject);
                if (success == true)
                {
                    var rhinoDoc = rhinoObject.Document();
                    if (rhinoDoc != null)
                    {
                        CFlamingoNXtArDoc doc = Util.ActiveDoc(ref rhinoDoc);
                        if (doc != null)
                            doc.ModifiedFlags.m_bRenderMeshAdded = true;
                        rhinoObject.Document().SetModifiedFlag(true);
                    }
                }
            }


            return success;
        }

        /// <summary>
        /// Validates the plant source, builds an MArPlant to check the definition, then attaches
        /// plant user data holding file, legacy names, checksum, placement, seed and season. Ground
        /// cover is only detected for non-legacy files. Ground cover needs a render-meshable object
        /// and gets no placement, and plants that are not ground cover store location and axes.
        /// </summary>
        public override bool TagObjectAsPlant(Guid objectId, Plant plantIn)
        {
            bool success = false;

            MRhinoObject rhinoObject = ObjectFromID(objectId);
            if (rhinoObject != null)
            {
                if (PlantFileOrLibIsValid(plantIn))
                {
                    bool isGroundCover = plantIn.IsLegacyPlant == false && CFlamingoNXtPlantOnUserData.PlantFileNameIsGroundcover(plantIn.FileName);

                    // we can only tag meshable objects
                    if (isGroundCover == false || rhinoObject.IsMeshable(MIROZO.OpenNURBS.IOn.mesh_type.render))
                    {
                        // The working location is moved by the document's model transform when
                        // GetFlamingoModelTransform succeeds. The transformed point is used only
                        // for the MArPlant here.
                        var location = new On3dPoint(plantIn.Location.X, plantIn.Location.Y, plantIn.Location.Z);
                        CFlamingoNXtArDoc doc = Util.ActiveDoc();
                        if (doc != null)
                        {
                            var xform = new OnXform();
                            if (doc.GetFlamingoModelTransform(ref xform))
                                location.Transform(xform);
                        }

                        using (MArPlant plant = new MArPlant())
                        {
                            if (isGroundCover == false)
                            {
                                plant.Location = Util.ArNxt3fPointFromOn3dPoint(location);
                                plant.SetAxes(new ArNxt3fVector(plantIn.ZAxis.X, plantIn.ZAxis.Y, plantIn.ZAxis.Z), new ArNxt3fVector(plantIn.XAxis.X, plantIn.XAxis.Y, plantIn.XAxis.Z));
                            }
                            
                            // The definition is loaded and checked only for non-legacy plants that
                            // ask to be validated. Init must return a positive value, and for
                            // legacy plants or ValidateWhenTaggingObject false this check is
                            // skipped.
                            if (plantIn.IsLegacyPlant || plantIn.ValidateWhenTaggingObject == false || plant.Init(plantIn.FileName) > 0)
                            {
                                CFlamingoNXtPlantOnUserData ud = new CFlamingoNXtPlantOnUserData();
                                ud.m_PlantFileName = plantIn.FileName;
                                ud.m_sPlantLegacyLib = plantIn.LegacyLibrary;
                                ud.m_sPlantLegacyPath = plantIn.LegacyPath;
                                ud.m_sPlantLegacyName = plantIn.LegacyName;
                                ud.m_bTopiary = plantIn.Topiary;
                                // A checksum of the plant file is recorded only for non-legacy
                                // plants with a file name. Otherwise it stays a default
                                // OnCheckSum.
                                ud.m_OnCheckSum = new OnCheckSum();
                                if (plantIn.IsLegacyPlant == false && !string.IsNullOrEmpty(ud.m_PlantFileName))
                                {
                                    ud.m_OnCheckSum.SetFileCheckSum(ud.m_PlantFileName);

                                    // When embedding is asked for, the plant definition is
                                    // serialised into bytes with a writer initialised with an
                                    // empty name. The bytes are stored only if Write reports
                                    // success.
                                    if (plantIn.EmbedPlantFile)
                                    {
                                        MArXmlWriter xml = new MArXmlWriter();
                                        var writer = new MArXmlWriter();
                                        if (writer != null)
                                        {
                                            if (writer.Init("") > 0)
                                            {
                                                if (plant.PlantDef.Write(writer) > 0)
                                                    ud.m_PlantDefinition = writer.CloseToByteArray();
                                            }
                                        }
                                    }
                                }
                                // The user data keeps the caller's untransformed location and
                                // axes, not the transformed working point above.
                                if (isGroundCover == false)
                                {
                                    ud.m_Location.Set(plantIn.Location.X, plantIn.Location.Y, plantIn.Location.Z);
                                    ud.m_Xaxis.Set(plantIn.XAxis.X, plantIn.XAxis.Y, plantIn.XAxis.Z);
                                    ud.m_Normal.Set(plantIn.ZAxis.X, plantIn.ZAxis.Y, plantIn.ZAxis.Z);
                                }
                                ud.m_bObjectTaggedAsPlant = true;
                                // A seed of 0 is replaced by a random one. Random.Next returns
                                // values from 0 up to int.MaxValue - 1, so the loop repeats only
                                // on another 0.
                                int seed = plantIn.Seed;
                                if (seed == 0)
                                {
                                    // seed must not be zero; use a random number
                                    var rand = new System.Random();
                                    while (seed == 0)
                                        seed = rand.Next();
                                }
                                ud.m_Seed = seed;
                                // FromDocument is stored as a flag rather than as a season.
                                // m_Season is written only for an explicit season, so with the
                                // flag set it keeps its default.
                                ud.m_bGlobalSeason = plantIn.Season == PlantSeason.FromDocument;
                                if (!ud.m_bGlobalSeason)
                                    ud.m_Season = (TallaVel.MArDoc.kPlantSeason)plantIn.Season;
                                success = FlamingoNXtOnUserData<CFlamingoNXtPlantOnUserData>.AttachAttributeUserData(rhinoObject, ud);
                                if (success)
                                {
                                    doc.ModifiedFlags.m_bRenderMeshAdded = true;
                                    rhinoObject.Document().SetModifiedFlag(true);
                                }
                            }
                        }
                    }
                }
            }

            // Beyond the flags set just above, this also sets the render-mesh flags through the
            // object's own document.
            if (success)
                SetObjectModifiedFlag(rhinoObject);

            return success;
        }

        /// <summary>
        /// Returns null when the object is missing or has no plant user data. Otherwise it builds a
        /// Plant from the stored fields, with Location and axes exactly as they were saved.
        /// </summary>
        public override Plant PlantFromObject(Guid objectId)
        {
            Plant plant = null;

            MRhinoObject rhinoObject = ObjectFromID(objectId);
            if (rhinoObject != null)
            {
                CFlamingoNXtPlantOnUserData ud = FlamingoNXtOnUserData<CFlamingoNXtPlantOnUserData>.GetAttributeUserData(rhinoObject);
                if (ud != null)
                {
                    plant = new Plant();

                    plant.FileName = ud.m_PlantFileName;
                    plant.Location = new Point3D(ud.m_Location.x, ud.m_Location.y, ud.m_Location.z);
                    plant.XAxis = new Point3D(ud.m_Xaxis.x, ud.m_Xaxis.y, ud.m_Xaxis.z);
                    plant.ZAxis = new Point3D(ud.m_Normal.x, ud.m_Normal.y, ud.m_Normal.z);
                    plant.Seed = ud.m_Seed;
                    // This is the inverse of tagging. The global-season flag reads back as
                    // FromDocument, and any other stored season is cast back to the SDK enum.
                    plant.Season = ud.m_bGlobalSeason ? PlantSeason.FromDocument : (PlantSeason)ud.m_Season;
                    plant.LegacyLibrary = ud.m_sPlantLegacyLib;
                    plant.LegacyPath = ud.m_sPlantLegacyPath;
                    plant.LegacyName = ud.m_sPlantLegacyName;
                    // Topiary and the definition XML are filled only for non-legacy plants. For
                    // legacy plants both keep the Plant defaults.
                    if (ud.IsLegacyPlant == false)
                    {
                        plant.Topiary = ud.m_bTopiary;
                        MArPlant sdkPlant = ud.PlantFromUserData(null);
                        if (sdkPlant != null && sdkPlant.PlantDef != null)
                            plant.Xml = sdkPlant.PlantDef.ToXMLString(true);
                    }
                }
            }

            return plant;
        }


        /// <summary>
        /// Turns definition XML into an MArPlant by writing it to a temp file and loading that
        /// file. Any exception is swallowed and gives null.
        /// </summary>
        public MArPlant PlantFromXmlString(string xml)
        {
            MArPlant sdkPlant = null;

            string filename = string.Empty;
            try
            {
                // The text is parsed and re-serialised into the temp file first, because
                // GetPlantFromFile reads only from a path.
                if (XmlContentToTempFile(xml, out filename))
                    sdkPlant = GetPlantFromFile(filename);
            }
            catch
            {
            }

            // cleanup - don't leave temp file around
            try
            {
                if (sdkPlant != null && File.Exists(filename))
                    File.Delete(filename);
            }
            catch
            {
            }

            return sdkPlant;
        }

        /// <summary>
        /// Path.GetTempFileName creates an empty uniquely named file, which is then overwritten.
        /// filename is set even when writing fails, so callers can still clean it up.
        /// </summary>
        public bool XmlContentToTempFile(string xml, out string filename)
        {
            filename = Path.GetTempFileName();
            return XmlContentToFile(xml, filename);
        }

        /// <summary>
        /// Parses the XML to check it is well formed, then rewrites it indented as UTF-16 with a
        /// declaration. Returns false on malformed XML or any I/O error, because every exception is
        /// swallowed.
        /// </summary>
        public bool XmlContentToFile(string xml, string filename)
        {
            bool success = false;

            try
            {

                var doc = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while parsing.
                doc.XmlResolver = null;
                doc.LoadXml(xml);

                // A StringWriter's encoding is UTF-16, so the declaration says utf-16, which
                // matches the Encoding.Unicode used when writing the file.
                using (var sw = new StringWriter())
                {
                    var settings = new XmlWriterSettings();
                    settings.Encoding = System.Text.Encoding.Unicode;
                    settings.Indent = true;
                    settings.IndentChars = "  ";
                    settings.NewLineChars = System.Environment.NewLine;
                    settings.OmitXmlDeclaration = false;
                    settings.ConformanceLevel = ConformanceLevel.Document;
                    settings.NewLineOnAttributes = false;
                    settings.CloseOutput = false;

                    using (XmlWriter writer = XmlWriter.Create(sw, settings))
                    {
                        doc.WriteTo(writer);
                        writer.Flush();
                        writer.Close();

                        var s = sw.ToString();
                        File.WriteAllText(filename, s, System.Text.Encoding.Unicode);

                        // Success means the file exists after the write.
                        success = File.Exists(filename);
                    }
                }
            }
            catch
            {
            }

            return success;
        }

        /// <summary>
        /// Opens the file and checks that it holds a readable plant definition by reading it into a
        /// throwaway MArPlantDef. On success the open reader is returned, and the caller then owns
        /// it and must dispose it. On failure the reader is disposed and null is returned.
        /// </summary>
        public MArXmlReader GetPlantDefFromFile(string filename)
        {
            MArXmlReader reader = new MArXmlReader();
            if (reader.InitFromFile(filename))
            {
                using (var def = new MArPlantDef())
                {
                    if (def.Read(reader) > 0)
                    {
                        return reader;
                    }
                }
            }

            reader.Dispose();
            return null;
        }

        /// <summary>
        /// The using statement disposes the reader from GetPlantDefFromFile, and also accepts its
        /// null. An Init result below 1 counts as failure, and the half-built plant is disposed
        /// before null is returned.
        /// </summary>
        public MArPlant GetPlantFromFile(string filename)
        {
            MArPlant sdkPlant = null;

            using (var reader = GetPlantDefFromFile(filename))
            {
                if (reader != null)
                {
                    sdkPlant = new MArPlant();
                    if (sdkPlant.Init(reader) < 1)
                    {
                        sdkPlant.Dispose();
                        sdkPlant = null;
                    }
                }
            }

            return sdkPlant;
        }

        /// <summary>
        /// Starts from a plant made from the object's user data, then initialises it from the new
        /// definition XML. Returns null on null user data, empty XML, invalid XML, a failed Init or
        /// any exception.
        /// </summary>
        public MArPlant PlantFromUserDataAndXmlString(CFlamingoNXtPlantOnUserData ud, string plantDefinitionXml)
        {
            MArPlant sdkPlant = null;
            string filename = string.Empty;

            try
            {
                if (ud != null && !string.IsNullOrEmpty(plantDefinitionXml))
                {
                    if (XmlContentToTempFile(plantDefinitionXml, out filename))
                    {
                        using (var m = GetPlantDefFromFile(filename))
                        {
                            if (m != null)
                            {
                                sdkPlant = ud.NewPlantFromUserData(null);
                                if (sdkPlant != null)
                                {
                                    if (sdkPlant.Init(m) < 1)
                                    {
                                        sdkPlant.Dispose();
                                        sdkPlant = null;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return sdkPlant;
        }

        /// <summary>
        /// Replaces the plant definition of a non-legacy plant object and returns false for legacy
        /// plants. An object tagged as a plant gets new user data on the same object. An object
        /// without that flag is rebuilt as a new plant at its stored location, axes and seed, and
        /// the altered user data goes onto the new object. Every exception is swallowed and gives
        /// false.
        /// </summary>
        public override bool ModifyPlantObject(Guid objectId, string plantDefinitionXml)
        {
            bool success = false;

            MArPlant plant = null;

            try
            {
                var rhinoObject = ObjectFromID(objectId);
                if (rhinoObject != null)
                {
                    CFlamingoNXtPlantOnUserData ud = FlamingoNXtOnUserData<CFlamingoNXtPlantOnUserData>.GetAttributeUserData(rhinoObject);
                    if (ud != null)
                    {
                        if (ud.IsLegacyPlant == false)
                        {
                            if (ud.m_bObjectTaggedAsPlant == true)
                            {
                                plant = PlantFromUserDataAndXmlString(ud, plantDefinitionXml);

                                if (plant != null)
                                {
                                    // alter object userdata
                                    CFlamingoNXtPlantOnUserData newUserData = new CFlamingoNXtPlantOnUserData();

                                    // Copying keeps file name, placement, seed and season. Only
                                    // the modified-definition flag and the serialised definition
                                    // change.
                                    newUserData.CopyFrom(ud);
                                    newUserData.m_bModifiedPlantDefinition = true;


                                    var loc = new MIROZO.OpenNURBS.On3dPoint(ud.m_Location);

                                    using (var writer = new MArXmlWriter())
                                    {
                                        if (writer != null)
                                        {
                                            if (writer.Init("") > 0)
                                            {
                                                // If serialising fails, the copied m_PlantDefinition
                                                // stays as it was, but the data is still re-attached
                                                // with the modified flag set.
                                                if (plant.PlantDef.Write(writer) > 0)
                                                    newUserData.m_PlantDefinition = writer.CloseToByteArray();
                                            }
                                        }
                                    }

                                    success = FlamingoNXtOnUserData<CFlamingoNXtPlantOnUserData>.AttachAttributeUserData(rhinoObject, newUserData);
                                }
                            }
                            else
                            {
                                string filename = string.Empty;
                                try
                                {
                                    if (XmlContentToTempFile(plantDefinitionXml, out filename))
                                    {
                                        // have to delete the existing mesh and create a new mesh after tagging the new plant
                                        FlamingoNXtCreatePlant flamingoPlant = new FlamingoNXtCreatePlant();

                                        // Setting ReplaceObject makes CreatePlant swap out the
                                        // existing object rather than add a second plant.
                                        flamingoPlant.ReplaceObject = new MIROZO.Rhino.MRhinoObjRef(objectId);

                                        // The rebuilt plant reuses the stored location, X axis,
                                        // normal and seed from the old user data.
                                        var newPlant = flamingoPlant.CreatePlant(filename, ud.m_Location, ud.m_Xaxis, ud.m_Normal, ud.m_Seed, true);
                                        if (newPlant != null)
                                        {
                                            // The new object is looked up in the original object's
                                            // document. Its user data is attached only if the new
                                            // object already carries plant data.
                                            var obj = rhinoObject.Document().LookupObject(flamingoPlant.RhinoMeshObject);
                                            if (obj != null)
                                            {
                                                CFlamingoNXtPlantOnUserData newUserData = FlamingoNXtOnUserData<CFlamingoNXtPlantOnUserData>.GetAttributeUserData(obj);
                                                if (newUserData != null)
                                                {
                                                    var alteredUserData = new CFlamingoNXtPlantOnUserData();
                                                    // The altered data is copied from the old object's
                                                    // user data, not from the new object's, and then
                                                    // gets the new definition bytes.
                                                    alteredUserData.CopyFrom(ud);
                                                    alteredUserData.m_bModifiedPlantDefinition = true;

                                                    using (var writer = new MArXmlWriter())
                                                    {
                                                        if (writer != null)
                                                        {
                                                            if (writer.Init("") > 0)
                                                            {
                                                                if (flamingoPlant.Plant.PlantDef.Write(writer) > 0)
                                                                    alteredUserData.m_PlantDefinition = writer.CloseToByteArray();
                                                            }
                                                        }
                                                    }

                                                    // alter object userdata
                                                    success = FlamingoNXtOnUserData<CFlamingoNXtPlantOnUserData>.AttachAttributeUserData(obj, alteredUserData);
                                                }
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                }

                                // The temp file is removed on every path through this branch. A
                                // failed delete is ignored.
                                if (File.Exists(filename))
                                {
                                    try
                                    {
                                        File.Delete(filename);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                    // The modified flags go to the original object's document, the one the
                    // replacement was made in.
                    if (success)
                        SetObjectModifiedFlag(rhinoObject) ;
                }
            }
            catch
            {
            }

            return success;
        }

        /// <summary>
        /// Changes only the season fields of existing plant user data. Returns false when the
        /// object is missing or not tagged with plant data.
        /// </summary>
        public override bool SetPlantSeason(Guid objectId, PlantSeason season)
        {
            bool success = false;

            MRhinoObject rhinoObject = ObjectFromID(objectId);
            if (rhinoObject != null)
            {
                CFlamingoNXtPlantOnUserData plantUserData = FlamingoNXtOnUserData<CFlamingoNXtPlantOnUserData>.GetAttributeUserData(rhinoObject);
                if (plantUserData != null)
                {
                    // new user data to add
                    CFlamingoNXtPlantOnUserData newUserData = new CFlamingoNXtPlantOnUserData();

                    newUserData.CopyFrom(plantUserData);
                    // FromDocument is stored as a flag, and m_Season is left as it was in that
                    // case.
                    newUserData.m_bGlobalSeason = season == PlantSeason.FromDocument;
                    if (!newUserData.m_bGlobalSeason)
                        newUserData.m_Season = (TallaVel.MArDoc.kPlantSeason)season;

                    // alter object userdata
                    success = FlamingoNXtOnUserData<CFlamingoNXtPlantOnUserData>.AttachAttributeUserData(rhinoObject, newUserData);
                }
            }

            if (success)
                SetObjectModifiedFlag(rhinoObject);

            return success;
        }

        /// <summary>
        /// Delegates to the plant user-data rule, so the SDK and the tagging code classify ground
        /// cover the same way.
        /// </summary>
        public override bool PlantFileNameIsGroundcover(string fileName)
        {
            return CFlamingoNXtPlantOnUserData.PlantFileNameIsGroundcover(fileName);
        }

        /// <summary>
        /// Delegates to Util.FindFile, the same search PlantFileOrLibIsValid uses.
        /// </summary>
        public override string FindFile(string fileName)
        {
            return Util.FindFile(fileName);
        }
        #endregion

        #region RenderControl Interface

        /// <summary>
        /// Stored in the application settings, not per document, so it applies whichever document
        /// is active.
        /// </summary>
        public override bool DisplayConduitEnabled
        {
            get
            {
                return Util.AppSettings.DisplayConduitEnabled;
            }
            set
            {
                Util.AppSettings.DisplayConduitEnabled = value;
            }
        }

        /// <summary>
        /// Null when no document is active. Every render-resolution property below then falls back
        /// to a fixed default on read and ignores writes.
        /// </summary>
        FlamingoNXtRenderResolutionSettings RenderResolutionSettings
        {
            get
            {
                var doc = Util.ActiveDoc();
                if (doc != null)
                    return doc.RenderResolutionSettings;
                return null;
            }
        }

        /// <summary>
        /// Reading maps image size and viewport resolution across, and gives Pixels for every other
        /// mode or when no document is active. Writing ignores values without a case here.
        /// </summary>
        public override FlamingoNXtSDK.RenderResolutionMode RenderResolutionType
        {
            get
            {
                var settings = RenderResolutionSettings;
                if (settings == null) return FlamingoNXtSDK.RenderResolutionMode.Pixels;

                switch (settings.RenderResolutionMode)
                {
                    case FlamingoNXtRenderResolutionSettings.kRenderResolutionMode.kImageSize:
                        return FlamingoNXtSDK.RenderResolutionMode.ImageSize;
                    case FlamingoNXtRenderResolutionSettings.kRenderResolutionMode.kViewportResolution:
                        return FlamingoNXtSDK.RenderResolutionMode.ViewportResolution;
                    default:
                        return FlamingoNXtSDK.RenderResolutionMode.Pixels;
                }
            }
            set
            {
                var settings = RenderResolutionSettings;
                if (settings == null) return;

                switch (value)
                {
                    case FlamingoNXtSDK.RenderResolutionMode.Pixels:
                        settings.RenderResolutionMode = FlamingoNXtRenderResolutionSettings.kRenderResolutionMode.kPixels;
                        break;
                    case FlamingoNXtSDK.RenderResolutionMode.ImageSize:
                        settings.RenderResolutionMode = FlamingoNXtRenderResolutionSettings.kRenderResolutionMode.kImageSize;
                        break;
                    case FlamingoNXtSDK.RenderResolutionMode.ViewportResolution:
                        settings.RenderResolutionMode = FlamingoNXtRenderResolutionSettings.kRenderResolutionMode.kViewportResolution;
                        break;
                }
            }
        }

        /// <summary>
        /// Reading maps inches and millimetres across, and gives Pixels for anything else or when
        /// no document is active.
        /// </summary>
        public override FlamingoNXtSDK.RenderResolutionUnitMode RenderResolutionUnits
        {
            get
            {
                var settings = RenderResolutionSettings;
                if (settings == null) return FlamingoNXtSDK.RenderResolutionUnitMode.Pixels;

                switch (settings.ImageSizeMode)
                {
                    case FlamingoNXtRenderResolutionSettings.kImageSizeMode.kInches:
                        return FlamingoNXtSDK.RenderResolutionUnitMode.Inches;
                    case FlamingoNXtRenderResolutionSettings.kImageSizeMode.kMillimeters:
                        return FlamingoNXtSDK.RenderResolutionUnitMode.Millimeters;
                    default:
                        return FlamingoNXtSDK.RenderResolutionUnitMode.Pixels;
                }
            }
            set
            {
                var settings = RenderResolutionSettings;
                if (settings == null) return;

                switch (value)
                {
                    case FlamingoNXtSDK.RenderResolutionUnitMode.Pixels:
                        settings.ImageSizeMode = FlamingoNXtRenderResolutionSettings.kImageSizeMode.kPixels;
                        break;
                    case FlamingoNXtSDK.RenderResolutionUnitMode.Inches:
                        settings.ImageSizeMode = FlamingoNXtRenderResolutionSettings.kImageSizeMode.kInches;
                        break;
                    case FlamingoNXtSDK.RenderResolutionUnitMode.Millimeters:
                        settings.ImageSizeMode = FlamingoNXtRenderResolutionSettings.kImageSizeMode.kMillimeters;
                        break;
                }
            }
        }

        /// <summary>
        /// Reading gives Display both when no document is active and when the stored mode has no
        /// case here. Writing maps all five SDK values.
        /// </summary>
        public override FlamingoNXtSDK.RenderResolutionDpiMode RenderResolutionDpiMode
        {
            get
            {
                var settings = RenderResolutionSettings;
                if (settings != null)
                {
                    switch (settings.ResolutionDPIMode)
                    {
                        case FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kCustom:
                            return FlamingoNXtSDK.RenderResolutionDpiMode.Custom;
                        case FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kDraft:
                            return FlamingoNXtSDK.RenderResolutionDpiMode.Draft;
                        case FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kHigh:
                            return FlamingoNXtSDK.RenderResolutionDpiMode.High;
                        case FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kNormal:
                            return FlamingoNXtSDK.RenderResolutionDpiMode.Normal;
                    }
                }
                return FlamingoNXtSDK.RenderResolutionDpiMode.Display;
            }
            set
            {
                var settings = RenderResolutionSettings;
                if (settings == null)
                    return;
                switch (value)
                {
                    case FlamingoNXtSDK.RenderResolutionDpiMode.Custom:
                        settings.ResolutionDPIMode = FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kCustom;
                        break;
                    case FlamingoNXtSDK.RenderResolutionDpiMode.Draft:
                        settings.ResolutionDPIMode = FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kDraft;
                        break;
                    case FlamingoNXtSDK.RenderResolutionDpiMode.High:
                        settings.ResolutionDPIMode = FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kHigh;
                        break;
                    case FlamingoNXtSDK.RenderResolutionDpiMode.Normal:
                        settings.ResolutionDPIMode = FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kNormal;
                        break;
                    case FlamingoNXtSDK.RenderResolutionDpiMode.Display:
                        settings.ResolutionDPIMode = FlamingoNXtRenderResolutionSettings.kResolutionDPIMode.kDisplay;
                        break;
                }
            }
        }

        /// <summary>
        /// Read-only here. Gives 72 DPI when no document is active.
        /// </summary>
        public override double RenderResolutionDpi
        {
            get
            {
                var settings = RenderResolutionSettings;
                if (settings != null)
                    return settings.ResolutionDPI;

                return 72.0;
            }
        }

        /// <summary>
        /// Gives 72 DPI on read without an active document. A write is dropped when no document is
        /// active.
        /// </summary>
        public override double RenderResolutionCusomtDpi
        {
            get
            {
                var settings = RenderResolutionSettings;
                if (settings != null)
                    return settings.CustomResolutionDPI;
                return 72.0;
            }
            set
            {
                var settings = RenderResolutionSettings;
                if (settings != null)
                    settings.CustomResolutionDPI = value;
            }
        }

        /// <summary>
        /// Reads as false without an active document, so "unlocked" and "no document" look the
        /// same.
        /// </summary>
        public override bool RenderResolutionLockAspectRatio
        {
            get
            {
                var settings = RenderResolutionSettings;
                return settings != null && settings.LockAspectRatio;
            }
            set
            {
                var settings = RenderResolutionSettings;
                if (settings != null)
                    settings.LockAspectRatio = value;
            }
        }

        /// <summary>
        /// Gives 100 on read without an active document. The stored value is passed through
        /// unchanged in both directions.
        /// </summary>
        public override int RenderResolutionTotalPixels
        {
            get
            {
                var settings = RenderResolutionSettings;
                if (settings != null)
                    return settings.RenderResolutionTotalPixels;
                return 100;
            }
            set
            {
                var settings = RenderResolutionSettings;
                if (settings != null)
                    settings.RenderResolutionTotalPixels = value;
            }
        }

        /// <summary>
        /// Gives Size.Empty, which is 0 by 0, without an active document.
        /// </summary>
        public override Size RenderResolution
        {
            get
            {
                var settings = RenderResolutionSettings;
                if (settings != null)
                    return settings.RenderResolution;
                return Size.Empty;
            }
        }

        #endregion

    }
}
