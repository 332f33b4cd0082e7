using System;
using System.Runtime.InteropServices;
using TallaVel;
using MIROZO.OpenNURBS;
using MIROZO.OpenNURBS.ValueTypes;
using kPlantSeason = TallaVel.MArDoc.kPlantSeason;

namespace FlamingoNXtNet
{
    /// <summary>
    /// Per-object user data for a plant or ground cover, with a location, axes and scale in world
    /// space, plus either a linked plant file, an embedded definition or legacy library data.
    /// </summary>
    [Guid("A08B1872-A754-40d3-8BE6-878592114A81")]
    public class CFlamingoNXtPlantOnUserData : FlamingoNXtOnUserDataArchive<CFlamingoNXtPlantOnUserData>
    {
        public string m_PlantFileName;
        public string m_sPlantLegacyLib;
        public string m_sPlantLegacyPath;
        public string m_sPlantLegacyName;
        public byte[] m_PlantDefinition;
        public bool m_bObjectTaggedAsPlant;
        public On3dPoint m_Location = new On3dPoint(OnUtil.On_origin);
        public On3dVector m_Xaxis = new On3dVector(OnUtil.On_xaxis);
        public On3dVector m_Normal = new On3dVector(OnUtil.On_zaxis);
        public float m_PlantDefScale = 1.0f;
        public bool m_bGlobalSeason = true;
        public kPlantSeason m_Season;
        /// <summary>
        /// Prune and both densities start as the unset sentinel so that plant creation can leave
        /// the plant's own defaults alone until a value is stored.
        /// </summary>
        float m_Prune = (float)OnUtil.On_UNSET_FLOAT;
        public int m_Seed;
        float m_FoliageDensity = (float)OnUtil.On_UNSET_FLOAT;
        float m_BranchDensity = (float)OnUtil.On_UNSET_FLOAT;
        public bool m_bModifiedPlantDefinition;
        public bool m_bTopiary;
        /// <summary>
        /// Checksum of the linked plant file, used to tell when the file on disk has changed since
        /// it was recorded. It may be null.
        /// </summary>
        public OnCheckSum m_OnCheckSum;

        public float Prune
        {
            get { return m_Prune; }
        }

        public float BranchDensity
        {
            get { return m_BranchDensity; }
        }

        public bool IsLegacyPlant
        {
            // A plant counts as legacy only when it has no plant file name and both the library
            // and the name are set. Any plant file name makes it non-legacy.
            get { return string.IsNullOrEmpty(m_PlantFileName) && !string.IsNullOrEmpty(m_sPlantLegacyLib) && !string.IsNullOrEmpty(m_sPlantLegacyName); }
        }

        public bool IsGroundCover
        {
            get { return PlantFileNameIsGroundcover(m_PlantFileName); }
        }

        /// <summary>
        /// Matches on the file extension, ignoring case. The name must be longer than the extension
        /// itself, so a bare ".ArGroundCover" is rejected, while "a.ArGroundCover" is accepted.
        /// </summary>
        public static bool PlantFileNameIsGroundcover(string fileName)
        {
            string sExt = ".ArGroundCover";
            return !string.IsNullOrEmpty(fileName) && fileName.Length > sExt.Length && 0 == string.Compare(sExt, fileName.Substring(fileName.Length - sExt.Length), StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Object description to be displayed in the Rhino.UI.DialogBar object
        /// </summary>
        public override string Description
        {
            get
            {
                if (IsLegacyPlant)
                {
                    return string.Format(UI.Localization.LocalizeString("Flamingo nXt Plant user data\nLegacy plant lib:{0}\nLegacy plant folder:{1}\nLegacy plant name:{2}\nLocation:{2}\nTopiary:{3}\nEmbedded:{4}", 688),
                                              m_sPlantLegacyLib,
                                              m_sPlantLegacyPath,
                                              m_sPlantLegacyName,
                                              m_Location,
                                              m_bTopiary ? UI.Localization.LocalizeString("Yes", 1252) : UI.Localization.LocalizeString("No", 1253),
                                              (null != m_PlantDefinition && 0 < m_PlantDefinition.Length) ? UI.Localization.LocalizeString("Yes", 1165) : UI.Localization.LocalizeString("No", 1166));
                }
                else
                {
                    return string.Format(UI.Localization.LocalizeString("Flamingo nXt Plant user data\nPlant file:{0}\nLocation:{1}\nTopiary:{2}\nEmbedded:{3}", 1167),
                                              m_PlantFileName, m_Location,
                                              m_bTopiary ? UI.Localization.LocalizeString("Yes", 689) : UI.Localization.LocalizeString("No", 690),
                                              (null != m_PlantDefinition && 0 < m_PlantDefinition.Length) ? UI.Localization.LocalizeString("Yes", 1168) : UI.Localization.LocalizeString("No", 1169));
                }
            }
        }

        public override string ToString()
        {
            // Use the same description as Description
            return Description;
        }

        /// <summary>
        /// Returns "From document" when the plant follows the document season; otherwise it returns
        /// the plant's own season name.
        /// </summary>
        public string SeasonString()
        {
            if (m_bGlobalSeason)
                return UI.Localization.LocalizeString("From document", 691);
            return FlamingoNXtPlants.SeasonString((int)m_Season);
        }

        /// <summary>
        /// Transforms the user data.
        /// This can change the objects space location so if you store 
        /// object space informantion in your user data, then it shoud 
        /// update it during calls to ModifyUserData()
        /// </summary>
        public override bool Transform(Xform transform)
        {
            // We don't transform the plant definition,
            // we just change its location, axes and scale
            OnXform xform = new OnXform(transform);
            // Only the placement changes; the definition bytes are left as they are. The axes are
            // unitized afterwards so that scale never builds up in them and lands in
            // m_PlantDefScale instead.
            m_Location = xform * (IOn3dPoint)m_Location;
            m_Xaxis = xform * (IOn3dVector)m_Xaxis;
            m_Xaxis.Unitize();
            m_Normal = xform * (IOn3dVector)m_Normal;
            m_Normal.Unitize();
            // Resets the base-class transform after applying it here, so the same transform is not
            // applied again when the data is read back.
            UserdataXform = Xform.Identity;
            // Scale is taken from the length of the transformed Z axis. For example, a uniform
            // scale of 2 turns a plant scale of 1.5 into 3.0. Under non-uniform scaling only the Z
            // factor counts.
            float fScale = (float)(xform * OnUtil.On_zaxis).Length();
            if (fScale != 1.0f)
                m_PlantDefScale *= fScale;
            return true;
        }

        public override void CopyFrom(CFlamingoNXtPlantOnUserData other)
        {
            if (other != null)
            {
                m_PlantFileName = other.m_PlantFileName;
                m_sPlantLegacyLib = other.m_sPlantLegacyLib;
                m_sPlantLegacyPath = other.m_sPlantLegacyPath;
                m_sPlantLegacyName = other.m_sPlantLegacyName;
                // The definition and checksum are cleared first so that a null in the source
                // leaves null here, rather than a reference to earlier data.
                m_PlantDefinition = null;
                m_bModifiedPlantDefinition = other.m_bModifiedPlantDefinition;
                m_OnCheckSum = null;
                m_bTopiary = other.m_bTopiary;
                if (null != other.m_OnCheckSum)
                    m_OnCheckSum = new OnCheckSum(other.m_OnCheckSum);
                if (other.m_PlantDefinition != null)
                {
                    // The source bytes are copied deeply, so the two copies never share a buffer.
                    m_PlantDefinition = new byte[other.m_PlantDefinition.Length];
                    if (m_PlantDefinition != null)
                        other.m_PlantDefinition.CopyTo(m_PlantDefinition, 0);
                }
                // Point and vector fields are assigned by reference, with no clone.
                m_Location = other.m_Location;
                m_Xaxis = other.m_Xaxis;
                m_Normal = other.m_Normal;
                m_PlantDefScale = other.m_PlantDefScale;
                m_bObjectTaggedAsPlant = other.m_bObjectTaggedAsPlant;
                m_bGlobalSeason = other.m_bGlobalSeason;
                m_Season = other.m_Season;
                m_Prune = other.m_Prune;
                m_Seed = other.m_Seed;
                m_FoliageDensity = other.m_FoliageDensity;
                m_BranchDensity = other.m_BranchDensity;
            }
        }

        /// <summary>
        /// Override of OnUserData::Write()
        /// </summary>
        /// <param name="archive"></param>
        /// <returns></returns>
        public override bool Write(OnBinaryArchive archive)
        {
            // The nXt plant user data is saved in the following nested chunks - 
            // see the comment in Read() below for more information
            //
            // - nXt plant user data chunk (major=1, minor=6)
            //   - anonymous chunk (major=1, minor=5)
            //     - short description string (The path to the ArPlant file for linked plants.)
            //     - plant location point
            //     - plant x axis vector
            //     - plant normal vector
            //     - default scale (an obsolete parameter no longer used)
            //     - object tagged as plant flag
            //     - global season flag
            //     - plant season
            //     - pruning
            //     - plant seed
            //     - foliage density
            //     - branch density
            //     - ArPlant file embedded definition (possibly modified)
            //     - modified plant definition flag
            //   - ArPlant file checksum (if any)
            //   - topiary flag
            //   - old-style legacy plant data
            //     - plant library path
            //     - plant path
            //     - plant name
            //   - updated scale (version 1.0.16251.1002 and higher)
            if (true)
            {
                // Read() checks each field against the minor version, so the write order below
                // must stay the same as the read order, and the minor version must be bumped
                // whenever a field is added at the end.
                bool bStepOK = archive.BeginWrite3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, 1, 5);
                if (bStepOK)
                {
                    // A null definition is saved as a single zero byte, so the compressed buffer
                    // is never null.
                    byte[] defSave = (null == m_PlantDefinition) ? new byte[1] : m_PlantDefinition;
                    bStepOK = archive.WriteString(string.IsNullOrEmpty(m_PlantFileName) ? "" : m_PlantFileName) &&
                              archive.WritePoint(m_Location) && archive.WriteVector(m_Xaxis) &&
                              archive.WriteVector(m_Normal) &&
                              archive.WriteFloat((float)OnUtil.On_UNSET_FLOAT) && // Needed so we can use versions 1.0 for both legacy and ArPlant saved data
                              archive.WriteBool(m_bObjectTaggedAsPlant) &&
                              archive.WriteBool(m_bGlobalSeason) &&
                              archive.WriteInt((int)m_Season) &&
                              archive.WriteFloat(m_Prune) &&
                              archive.WriteInt(m_Seed) &&
                              archive.WriteFloat(m_FoliageDensity) &&
                              archive.WriteFloat(m_BranchDensity) &&
                              archive.WriteCompressedBuffer(defSave) &&
                              archive.WriteBool(m_bModifiedPlantDefinition) &&
                              archive.WriteBool(null != m_OnCheckSum);
                    // Without the checksum flag, Read() cannot tell whether a checksum follows.
                    defSave = null;
                }
                if (bStepOK && null != m_OnCheckSum)
                {
                    bStepOK = m_OnCheckSum.Write(ref archive);
                }
                if (bStepOK)
                {
                    bStepOK = archive.WriteBool(m_bTopiary);
                }
                // Legacy strings and the updated scale are minor 4 and 5 fields, written after the
                // topiary flag. Null strings are written as empty strings.
                if (bStepOK && archive.WriteString(string.IsNullOrEmpty(m_sPlantLegacyLib) ? "" : m_sPlantLegacyLib) &&
                              archive.WriteString(string.IsNullOrEmpty(m_sPlantLegacyPath) ? "" : m_sPlantLegacyPath) &&
                              archive.WriteString(string.IsNullOrEmpty(m_sPlantLegacyName) ? "" : m_sPlantLegacyName) &&
                              archive.WriteFloat(m_PlantDefScale) //  Write the updated default scale, can't use the obsolete inline scale
                    )
                {
                }
                else
                    bStepOK = false;
                // The chunk is always closed, even after a failed write, so the archive stays
                // balanced. A close failure also fails the result.
                if (!archive.EndWrite3dmChunk())
                    bStepOK = false;
                return bStepOK;
            }
        }

        /// <summary>
        /// Override of OnUserData::Read()
        /// </summary>
        /// <param name="archive"></param>
        /// <returns></returns>
        public override bool Read(OnBinaryArchive archive)
        { // must match method of Write::().
            // The nXt plant user data is saved in the following nested chunks:
            //
            // - nXt plant user data chunk(version 1.0.3271.15135) (major=1, minor=6)
            //   - anonymous chunk (version 1.0.3271.15135) (major=1, minor=5)
            //     - short description string (The path to the ArPlant file for linked plants.)
            //     - plant location point(version 1.0.3271.15135)
            //     - plant x axis vector(version 1.0.3271.15135)
            //     - plant normal vector(version 1.0.3271.15135)
            //     - default scale(version 1.0.3271.15135) (read but ignore this obsolete parameter)
            //     - object tagged as plant flag(version 1.0.3271.15135)
            //     - global season flag(version 1.0.3271.15135)
            //     - plant season(version 1.0.3271.15135)
            //     - pruning(version 1.0.16251.1002)
            //     - plant seed(version 1.0.16251.1002)
            //     - foliage density(version 1.0.16251.1002)
            //     - branch density(version 1.0.16251.1002)
            //     - ArPlant file embedded definition(possibly modified) (version 1.0.16251.1002)
            //     - modified plant definition: User has pressed embed button in document properties to embed current or modified plant definition, read only if plant def is null or zero length.(optional - version 1.0.16251.1002)
            //     - checksum flag(old - style legacy, minor ver=2) (version 1.0.16251.1002)
            //   - ArPlant file checksum(if any) (optional - version 1.0.16251.1002)
            //   - topiary flag(now non-legacy but the flag must be read) (optional - version 1.0.16251.1002)
            //   - old-style legacy plant data
            //     - plant library path(version 1.0.16251.1002)
            //     - plant path(version 1.0.16251.1002)
            //     - plant name(version 1.0.16251.1002)
            //   - updated scale(version 1.0.16251.1002)
            int major_version = 0;
            int minor_version = 0;
            // The minor version decides which trailing fields exist. Data written with minor 0
            // stops after branch density, and every later block is read only when its minor number
            // is reached.
            bool bStepOK = archive.BeginRead3dmChunk(Util.TCODE_ANONYMOUS_CHUNK, ref major_version, ref minor_version);
            // Any major version other than 1 is skipped: fields keep their current values and the
            // chunk is still closed below.
            if (bStepOK && major_version == 1)
            {
                //    This is the user data read IO code for the old-style legacy plant library.
                //    PLEASE DO NOT ADD NEW PARAMETERS HERE UNLESS YOU ADDED THEM IN MADE XML
                //    AND YOU FEEL PRESSURE TO HAVE THEM PERSIST THROUGH 3DM READ/WRITE IO.
                //    This is high quality but very specialized legacy code, and it it not
                //    something people should copy for their writing chunk IO code.
                int seasonTemp = (int)m_Season;
                // The obsolete inline scale is read into a throwaway variable, so it never
                // overrides m_PlantDefScale.
                float fVersion = (float)OnUtil.On_UNSET_FLOAT; // Will probably be zero if anything was saved
                bStepOK = archive.ReadString(ref m_PlantFileName) &&
                          archive.ReadPoint(ref m_Location) && archive.ReadVector(ref m_Xaxis) &&
                          archive.ReadVector(ref m_Normal) &&
                          archive.ReadFloat(ref fVersion) && // versions 1.0 saved here
                          archive.ReadBool(ref m_bObjectTaggedAsPlant) &&
                          archive.ReadBool(ref m_bGlobalSeason) &&
                          archive.ReadInt(ref seasonTemp) &&
                          archive.ReadFloat(ref m_Prune) &&
                          archive.ReadInt(ref m_Seed) &&
                          archive.ReadFloat(ref m_FoliageDensity) &&
                          archive.ReadFloat(ref m_BranchDensity);
                if (bStepOK && minor_version >= 1)
                {
                    bool btemp = false;
                    bStepOK = archive.ReadCompressedBuffer(out m_PlantDefinition, out btemp) &&
                              archive.ReadBool(ref m_bModifiedPlantDefinition);
                }
                // The checksum is cleared before the optional block, so a stale checksum never
                // survives reading data that has none.
                m_OnCheckSum = null;
                if (bStepOK && minor_version >= 2)
                {
                    bool bHasCheckSum = false;
                    bStepOK = archive.ReadBool(ref bHasCheckSum);
                    if (bStepOK && bHasCheckSum)
                    {
                        m_OnCheckSum = new OnCheckSum();
                        bStepOK = m_OnCheckSum.Read(ref archive);
                    }
                }
                if (bStepOK && minor_version >= 3)
                {
                    // OBSOLETE Dec. 14, 2012
                    bStepOK = archive.ReadBool(ref m_bTopiary);
                }
                if (bStepOK && minor_version >= 4)
                {
                    bStepOK = archive.ReadString(ref m_sPlantLegacyLib) &&
                              archive.ReadString(ref m_sPlantLegacyPath) &&
                              archive.ReadString(ref m_sPlantLegacyName);
                }
                if (bStepOK && minor_version >= 5)
                {
                    //  Read the updated default scale, can't use the obsolete inline scale
                    bStepOK = archive.ReadFloat(ref m_PlantDefScale);
                }
                // Only known season values are accepted. Any other stored integer leaves m_Season
                // unchanged.
                switch (seasonTemp)
                {
                    case (int)kPlantSeason.kAutumn: // Early autumn = middle of yellow zone
                    case (int)kPlantSeason.kEarlySpring: // Late winter == early spring
                    case (int)kPlantSeason.kLateSpring: // Early spring = middle of green zone
                    case (int)kPlantSeason.kLateSummer: // Late summer = middle of brown zone
                    case (int)kPlantSeason.kSpring: // Obsolete spring = middle of green zone (use now kPlantSeason_LateSpring
                    case (int)kPlantSeason.kSummer: // Obsolete summer = middle of brown zone use now kPlantSeason_LateSummer
                    case (int)kPlantSeason.kWinter:
                        m_Season = (kPlantSeason)seasonTemp;
                        break;
                }
                // Older files may carry a pending base-class transform. It is folded into the
                // location, axes and scale here, then reset.
                if (!UserdataXform.IsIdentity)
                {   // Apply the old-style user data transformation to the non-legacy data
                    Transform(UserdataXform);
                }
                UserdataXform = Xform.Identity;
            }
            if (!archive.EndRead3dmChunk())
                bStepOK = false;
            // When no checksum was stored but the linked file can be found, a checksum is taken
            // from the current file. Later changes to that file can then be detected.
            if (bStepOK && null == m_OnCheckSum && !string.IsNullOrEmpty(m_PlantFileName))
            {
                // Plant def file is on disk, make a check sum from it
                string sDefFile = Util.FindFile(m_PlantFileName);
                if (!string.IsNullOrEmpty(sDefFile))
                {
                    m_OnCheckSum = new OnCheckSum();
                    if (null != m_OnCheckSum)
                    {
                        m_OnCheckSum.SetFileCheckSum(sDefFile);
                    }
                }
            }
            return bStepOK;
        }

        /// <summary>
        /// Called to notify to check if the plant file checksum has changed
        /// </summary>
        /// <returns></returns>
        public bool PlantFileCheckSumChanged()
        {
            return PlantFileCheckSumChanged(Util.FindFile(m_PlantFileName));
        }

        /// <summary>
        /// Returns false when there is no path, no checksum or no file on disk. It returns true
        /// only when an existing file fails the stored checksum.
        /// </summary>
        public bool PlantFileCheckSumChanged(string sPlantFile)
        {
            return !string.IsNullOrEmpty(sPlantFile) && null != m_OnCheckSum
                && System.IO.File.Exists(sPlantFile) && !m_OnCheckSum.CheckFile(sPlantFile);
        }

        /// <summary>
        /// Builds a plant with placement, season, prune, branch density and seed set, but not yet
        /// initialized from any definition. A null doc falls back to the active document. It
        /// returns null on failure, and a partly built plant is disposed of.
        /// </summary>
        public MArPlant NewPlantFromUserData(CFlamingoNXtArDoc doc)
        {
            MArPlant plant = null;
            if (null == doc)
                doc = Util.ActiveDoc();
            if (null != doc)
            {
                bool bSuccess = false;
                try
                {
                    bool bLegacyPlant = IsLegacyPlant;
                    // A legacy plant whose library file is missing gives no plant at all, so the
                    // result is null.
                    if (bLegacyPlant && System.IO.File.Exists(m_sPlantLegacyLib))
                    {
                        plant = new MArPlant(doc);
                    }
                    else if (!bLegacyPlant)
                    {
                        plant = new MArPlant();
                    }
                    if (null != plant)
                    {
                        if (bLegacyPlant)
                        {
                            string lib = string.Empty;
                            string plantName = string.Empty;
                            Util.ComputeLegacyLibAndName(m_sPlantLegacyLib, m_sPlantLegacyPath, m_sPlantLegacyName, out lib, out plantName);
                            plant.Lib = lib;
                            plant.Name = plantName;
                        }

                        double dUniformScale = 1.0;
                        OnXform xform = new OnXform(Xform.Identity);
                        // When the document has a model transform, it is applied to the location
                        // only. The axes are passed through untransformed.
                        bool bTransformed = doc.GetFlamingoModelTransform(ref xform, ref dUniformScale);
                        if (bTransformed)
                        {
                            plant.Location = Util.ArNxt3fPointFromOn3dPoint(xform * (IOn3dPoint)m_Location);
                        }
                        else
                        {
                            plant.Location = Util.ArNxt3fPointFromOn3dPoint(m_Location);
                        }
                        plant.SetAxes(Util.ArNxt3fVectorFromOn3dVector(m_Normal), Util.ArNxt3fVectorFromOn3dVector(m_Xaxis));
                        plant.Season = (m_bGlobalSeason) ? (int)doc.Season : (int)m_Season;
                        if (OnUtil.On_UNSET_FLOAT != m_BranchDensity)
                            plant.BranchDensity = m_BranchDensity;
                        if (OnUtil.On_UNSET_FLOAT != m_Prune)
                            plant.Prune = m_Prune;
                        // A zero seed is treated as unset. A random seed is chosen and written
                        // back into the user data, so the same plant gets the same seed
                        // afterwards.
                        if (0 == m_Seed)
                        {   // We used to store seed in userdata only if it was random, but we store in userdata regardless of how seeded, 
                            // so arriving here we can conduct conventional method of leading to seeding if necessary
                            System.Random rnd = new System.Random();
                            m_Seed = rnd.Next();
                        }
                        plant.Seed = m_Seed;
                        bSuccess = true;
                    }
                }
                catch (Exception e)
                {
                    Util.PrintExceptionMessage(e, UI.Localization.LocalizeString("Flamingo plant from user data general exception", 692));
                }
                if (!bSuccess)
                {
                    if (null != plant)
                        plant.Dispose();
                    plant = null;
                }
            }
            return plant;
        }


        /// <summary>
        /// A non-legacy plant is initialized from its linked file first, unless it was marked as
        /// modified. If that fails or is skipped, the embedded definition is used. If both fail,
        /// the result is null.
        /// </summary>
        public MArPlant PlantFromUserData(CFlamingoNXtArDoc doc)
        {
            MArPlant plant = NewPlantFromUserData(doc);
            if (null != plant && !IsLegacyPlant)
            {   // Initialize from def file or embedded def
                bool bSuccess = false;
                try
                {
                    if (!m_bModifiedPlantDefinition && !string.IsNullOrEmpty(m_PlantFileName))
                    {
                        bSuccess = plant.Init(m_PlantFileName) > 0;
                    }
                    if (!bSuccess && m_PlantDefinition != null && m_PlantDefinition.Length > 0)
                    {
                        using (MArXmlReader xmlReader = new MArXmlReader())
                        {
                            bSuccess = xmlReader.Init(m_PlantDefinition) && plant.Init(xmlReader) > 0;
                        }
                    }
                }
                catch (Exception e)
                {
                    Util.PrintExceptionMessage(e);
                }
                if (!bSuccess)
                {
                    if (null != plant)
                        plant.Dispose();
                    plant = null;
                }
            }
            return plant;
        }

        public bool AddPlantToDocument(CFlamingoNXtArDoc doc)
        {
            bool bSuccess = false;
            if (null != doc)
            {
                MArPlant arPlant = null;
                try
                {
                    arPlant = PlantFromUserData(doc);
                    if (null != arPlant)
                    {
                        if (IsLegacyPlant)
                        {
                            bSuccess = arPlant.Generate() > 0;
                        }
                        else
                        {   // We improve fidelity to legacy version plants this way.
                            // The saved scale multiplies the definition's own scale. A scale that
                            // is zero or negative is ignored.
                            if (m_PlantDefScale > 0 && arPlant.PlantDef != null)
                                arPlant.PlantDef.Scale = arPlant.PlantDef.Scale * m_PlantDefScale;
                            bSuccess = doc.MakePlant(arPlant) > 0;
                        }
                    }
                }
                catch (Exception e)
                {
                    Util.PrintExceptionMessage(e, UI.Localization.LocalizeString("Flamingo plant user data add plant to document general exception", 693));
                }
                // The plant is disposed of in every case, whether it succeeded or not. Only the
                // document keeps the result of MakePlant or Generate.
                if (null != arPlant)
                    arPlant.Dispose();
                arPlant = null;
            }
            return bSuccess;
        }

        /// <summary>
        /// Returns null unless this data is ground cover and both doc and mesh are given. When it
        /// succeeds, the returned plant belongs to the mesh, and the caller must not dispose of it.
        /// </summary>
        public MArPlant AttachGroundCoverToArMesh(CFlamingoNXtArDoc doc, ref MArMesh armesh)
        {
            if (null == doc || null == armesh || !IsGroundCover)
                return null;
            MArPlant arPlant = null; // Not controlled by this function, owned by armesh or exporter, attached to the armesh
            try
            {
                MArPlant pln = new MArPlant(doc);
                if (null != pln)
                {
                    pln.Season = (m_bGlobalSeason) ? (int)doc.Season : (int)m_Season;
                    System.Random Rand = new System.Random();
                    // Loops because Random.Next can return 0, which would still mean "unset". The
                    // seed found is stored back into the user data.
                    while (0 == m_Seed)
                    {
                        m_Seed = Rand.Next();
                    }
                    pln.Seed = m_Seed;
                    pln.Topiary = m_bTopiary;

                    // Initialize the plant from either:
                    // - the plant file name embedded in the userdata, or 
                    // - the plant definition embedded in the userdata, read through a MArXmlReader
                    bool bInitMArPlant = false;
                    if (!m_bModifiedPlantDefinition && !string.IsNullOrEmpty(m_PlantFileName))
                    {
                        bInitMArPlant = pln.Init(m_PlantFileName) > 0;
                    }
                    if (!bInitMArPlant && null != m_PlantDefinition && 0 < m_PlantDefinition.Length)
                    {
                        MArXmlReader xmlReader = new MArXmlReader();
                        if (xmlReader.Init(m_PlantDefinition))
                        {
                            bInitMArPlant = pln.Init(xmlReader) > 0;
                        }
                    }
                    // A plant is handed to the mesh only after it initializes successfully.
                    if (bInitMArPlant)
                    {
                        armesh.SetGroundCover(pln); // The ArMesh owns the plant
                        arPlant = pln;
                    }
                }
            }
            catch (Exception e)
            {
                Util.PrintExceptionMessage(e, UI.Localization.LocalizeString("Flamingo plant add ground cover to mesh general exception", 694));
                arPlant = null;
            }
            return arPlant;
        }
    }
}
