using System;
using System.Globalization;
using System.Xml;
using TallaVel;
using FlamingoNXtNet;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.PlugIns;
using Rhino.UI;

namespace FlamingoNXtNet
{
	/// <summary>
	/// <para>Plug-in that reads and writes legacy Flamingo document data in .3dm file chunks.</para>
	/// <para>BinaryArchiveReader and BinaryArchiveWriter can only read or write primitive data. They do not
	///  handle System.Object storage.</para>
	///  
	/// <para>Rhino PlugIn SDK General rules for reading/writing .3dm document chunks:
	///  The rule is that the number of bytes written and then read for an object 
	///  must be the same. If you can't read it exactly, the reader will not
	///  be able to find the next object in the file and you will leave a number of objects out 
	///  of the model.</para>
	/// </summary>

	public class FlamingoNXtNetPlugIn : PlugIn
	{
		/// <summary>
		/// Stores the plug-in instance
		/// </summary>
        public FlamingoNXtNetPlugIn()
		{
			// The instance is stored when Rhino constructs the plug-in so that static code can
			// reach it.
			Instance = this;
		}

        public static FlamingoNXtNetPlugIn Instance { get; private set; }

		private void PrintLoadingMessage()
		{
			string sLoading = Rhino.UI.Localization.LocalizeString("Loading Flamingo.Legacy file data plug-in version {0}, built {1}-{2}-{3}", this, 5);

			// Display message in the same format as other plug-ins
			RhinoApp.WriteLine(string.Format(sLoading, "5.5.18353.6521", 19, 12, 2018));
		}

        protected override LoadReturnCode OnLoad(ref string errorMessage)
        {
			PrintLoadingMessage();

			// ------------------------------------------------
			// Get CFlamingoNXtNetApp up and running
			// ------------------------------------------------
			int nRet = CFlamingoNXtNetApp.App.OnLoadPlugIn(this);
			// Unloading is hooked to Rhino closing, so OnUnloadPlugIn runs once the application
			// shuts down.
			RhinoApp.Closing += (sender, args) => CFlamingoNXtNetApp.App.OnUnloadPlugIn();

			// Only a return value of 1 from OnLoadPlugIn counts as a successful load.
			return nRet == 1 ? LoadReturnCode.Success : LoadReturnCode.ErrorShowDialog;
        }

		protected override bool ShouldCallWriteDocument(FileWriteOptions options)
		{
			// The document chunk is written only when a Flamingo document exists.
			return Util.ActiveDoc() != null; // write data only if something is there to save
		}
		
		/// <summary>
		/// Set only while WriteDocument runs, so other code can tell a selected-objects save apart
		/// from a full save.
		/// </summary>
		public static bool WritingSelectedObjects { get; private set; }
		internal static System.Collections.Generic.Dictionary<Guid, CFlamingoNXtArMaterials.ICArMaterial> MaterialsToWrite
		{
			get { return g_materials_to_write; }
		}

		private static System.Collections.Generic.Dictionary<Guid, CFlamingoNXtArMaterials.ICArMaterial> g_materials_to_write;
		
		protected override void WriteDocument(RhinoDoc doc, BinaryArchiveWriter archive, FileWriteOptions options)
		{
			try
			{
				CFlamingoNXtArDoc fdoc = Util.ActiveDoc();
				WritingSelectedObjects = options.WriteSelectedObjectsOnly;
				if (WritingSelectedObjects)
				{	// WritingSelectedObjects is true (the command "SaveSelectedAs" was used), so collect the flamingo materials of the selected objects
					// Materials are keyed by ID, so a material shared by several selected objects
					// is collected once.
					g_materials_to_write = new System.Collections.Generic.Dictionary<Guid, CFlamingoNXtArMaterials.ICArMaterial>();
					ObjectEnumeratorSettings oe = new ObjectEnumeratorSettings();
					foreach (RhinoObject rh in doc.Objects.GetObjectList(oe))
					{
						if (rh.IsSelected(false) > 0)
						{
							// look up the flamingo material for the object's material
							Material mat = rh.GetMaterial(true);
							CFlamingoNXtArMaterials.ICArMaterial fmat = fdoc.Materials.MaterialFromOnMaterial(mat);
							if (fmat != null)
							{
								if (g_materials_to_write != null && !g_materials_to_write.ContainsKey(fmat.ID))
									g_materials_to_write.Add(fmat.ID, fmat);
							}
						}
					}
				}
				
				bool bRet;

				// Plugin versioning - if the .3dm file being read/written is > what is expecting, it won't read the chunk.
				// So exceptions are not generated - data is just never read!
				try
				{
					// The header of version 3 plus a spare int must stay in step with
					// ReadDocument, which reads two ints and accepts only version 3.
					archive.WriteInt(3);
					archive.WriteInt(0); // scrap integral data
					bRet = true; // if an int's written here, things are OK
				}
				catch
				{
					bRet = false;
				}

				if (bRet)
				{
					// The outer container chunk (major version 1) wraps an inner data chunk; the
					// reader checks major 1 before it opens the inner chunk.
					bRet = archive.BeginWrite3dmChunk((uint)ChunkTypeCodes.FlTcodeMainChunck, 1, 0);
					if (!bRet)
						return;
					bRet = archive.BeginWrite3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk, 1, 0);
					if (bRet)
					{
						// save whether doc is null so reader can know whether to 
						// read the document data
						archive.WriteBool(null != doc);
						if (fdoc != null)
							bRet = fdoc.WriteDocumentNXt(archive, options);

						if (!archive.EndWrite3dmChunk())
							bRet = false;
					}

					// The outer chunk is closed even when the inner one failed, so that every
					// chunk that was begun is also ended.
					archive.EndWrite3dmChunk();
				}
			}
			catch (System.Exception)
			{
			}

			// Reset the selected objects state regardless
			WritingSelectedObjects = false;
			// The collected materials are cleared after every write, including after an exception,
			// so they never carry over to the next save.
			if (g_materials_to_write != null)
				g_materials_to_write.Clear();
			g_materials_to_write = null;
		}

		/// <summary>
		/// <para>Reads the version header of the plug-in's document chunk and, when it matches,
		///  the document data that follows.</para>
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="archive"></param>
		/// <param name="options"></param>
		protected override void ReadDocument(RhinoDoc doc, BinaryArchiveReader archive, FileReadOptions options)
		{
			CFlamingoNXtArDoc fdoc = Util.ActiveDoc();
			if (null == fdoc)
				return;

			// Read in the version and the scrap integral data
			int nVer = 0, nN2VersionBytes = 0;
			// Any failure to read the two header ints ends reading and leaves the document data
			// unread.
			if (!ArchiveHelper.ReadInt(archive, ref nVer) ||
				 !ArchiveHelper.ReadInt(archive, ref nN2VersionBytes))
				return; // an error occurred - if the reader db is corrupt, some or all data might be lost
			
			// Any version other than 3 is skipped without error, so files from other versions load
			// without this data.
			if (3 != nVer)
				return;

			// Check whether we can read it, then go for it
			ReadDocumentNXt(doc, fdoc, archive, doc.Path, options);
		}

		private void ReadDocumentNXt(RhinoDoc rhinoDoc, CFlamingoNXtArDoc fdoc,
			BinaryArchiveReader archive, string fileName, FileReadOptions options)
		{
			// fetch document 
			int uContainerMajor, uDataMajor;
			int nContainerMinor, nDataMinor; // NOTE: not currently processing minor versions
			bool bRet = archive.BeginRead3dmChunk((uint)ChunkTypeCodes.FlTcodeMainChunck,
						 out uContainerMajor, out nContainerMinor);

			// Need the start chunk at least
			if (!bRet)
				return;

			bool bHasMCapData = false;

			// Only container major version 1 is understood; for any other version the inner chunk
			// is left unread and the outer chunk is still ended.
			if (1 == uContainerMajor)
			{ 
				bRet = archive.BeginRead3dmChunk((uint)ChunkTypeCodes.TcodeAnonymousChunk,
					out uDataMajor, out nDataMinor);

				if (bRet)
				{                    // see if the data includes a native doc
					bRet = ArchiveHelper.ReadBool(archive, ref bHasMCapData);

					if (bRet)
					{
						// Document data is read only when the writer recorded that it was present.
						if (bHasMCapData)
							bRet = fdoc.ReadDocumentNXt(archive, fileName, options);

						// Begin 3dm data chunk must have an EndRead3dmChunk,
						// regardless of whether BeginReadMChunk succeeded or not
						if (!archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg))
							bRet = false;
					}
				}
			}

			// Begin 3dm chunk must have a corresponding EndRead3dmChunk
			archive.EndRead3dmChunk(ArchiveHelper.EndReadChunkArg);

			// The display request is raised only for open or new modes, and only when document
			// data was present; the completed event fires in every case.
			bool bDisplayWhenReady = bHasMCapData && (options.OpenMode || options.NewMode);
			Util.FireFlamingoDocumentReadCompletedEvent(fdoc, bDisplayWhenReady, rhinoDoc, options);
		}
	};

	#region UserData classes
	//! \brief Object user data class
	public class CFlamingoNXtObjectUserData : IFlamingoNXtUserData
	{
		public CFlamingoNXtObjectUserData()
		{
			Construct();
		}

		/// <summary>
		/// Duplicate copy constructor
		/// </summary>
		/// <param name="src"></param>
		public CFlamingoNXtObjectUserData(CFlamingoNXtObjectUserData src)
		{
			// Construct resets every flag first, so a null source gives a copy with all flags
			// false.
			Construct();
			if (null != src)
			{   // Construct sets things as the new class expects
				m_alpha_channel = src.m_alpha_channel;
				m_caustics = src.m_caustics;
				m_thin = src.m_thin;
				m_daylight = src.m_daylight;
				m_faceted = src.m_faceted;
				m_reverse_normals = src.m_reverse_normals;
				m_glow = src.m_glow;
				m_dont_shadow = src.m_dont_shadow;
				m_dont_receive = src.m_dont_receive;
			}
		}

		private void Construct()
		{
			m_alpha_channel = false;
			m_caustics = false;
			m_thin = false;
			m_daylight = false;
			m_faceted = false;
			m_reverse_normals = false;
			m_glow = false;
			m_dont_shadow = false;
			m_dont_receive = false;
		}

		public bool AlphaChannel
		{
			get { return m_alpha_channel; }
			set { m_alpha_channel = value; }
		}

		public bool Caustics
		{
			get { return m_caustics; }
			set { m_caustics = value; }
		}

		public bool Thin
		{
			get { return m_thin; }
			set { m_thin = value; }
		}

		public bool Daylight
		{
			get { return m_daylight; }
			set { m_daylight = value; }
		}

		public bool Faceted
		{
			get { return m_faceted; }
			set { m_faceted = value; }
		}

		public bool ReverseNormals
		{
			get { return m_reverse_normals; }
			set { m_reverse_normals = value; }
		}

		public bool Glow
		{
			get { return m_glow; }
			set { m_glow = value; }
		}

		public bool DontShadow
		{
			get { return m_dont_shadow; }
			set { m_dont_shadow = value; }
		}

		public bool DontReceive
		{
			get { return m_dont_receive; }
			set { m_dont_receive = value; }
		}

		private bool m_alpha_channel;
		private bool m_caustics;
		private bool m_thin;
		private bool m_daylight;
		private bool m_faceted;
		private bool m_reverse_normals;
		private bool m_glow;
		private bool m_dont_shadow;
		private bool m_dont_receive;

		#region Implement interace IFlamingoNXtUserData
		public string UserStringKey()
		{
			// This key names the user text entry; changing it would stop existing files from
			// finding their object settings.
			return "FlamingoNXtObjectUserData_2008-11-06_{42317BBD-BD57-4a8f-92F9-774CF44E7619}";
		}

		public string XMLTag()
		{
			return "object_properties";
		}

		public string XMLString()
		{
			// Flags are written as lowercase true or false; any flag missing when parsed keeps its
			// current value.
			string strRet = string.Format("<{0} AlphaChannel='{1}' Caustics='{2}' Thin='{3}' Daylight='{4}' Faceted='{5}' ReverseNormals='{6}' Glow='{7}' DontShadow='{8}' DontReceive='{9}'/>",
				XMLTag(),
				m_alpha_channel ? "true" : "false",
				m_caustics ? "true" : "false",
				m_thin ? "true" : "false",
				m_daylight ? "true" : "false",
				m_faceted ? "true" : "false",
				m_reverse_normals ? "true" : "false",
				m_glow ? "true" : "false",
				m_dont_shadow ? "true" : "false",
				m_dont_receive ? "true" : "false"
			);
			return strRet;
		}

		public bool ParseUserData(CFlamingoNXtParseXMLString parser)
		{
			if (null != parser)
			{
				XmlNode parentNode = parser.Doc.FirstChild;
				// The root tag is compared without regard to case; any other root is rejected, and
				// the flags stay unchanged.
				if (null != parentNode && 0 == string.Compare(XMLTag(), parentNode.Name, StringComparison.OrdinalIgnoreCase))
				{
					CFlamingoNXtNetXml.GetNodeAttributeBool(ref parentNode, "AlphaChannel", ref m_alpha_channel);
					CFlamingoNXtNetXml.GetNodeAttributeBool(ref parentNode, "Caustics", ref m_caustics);
					CFlamingoNXtNetXml.GetNodeAttributeBool(ref parentNode, "Thin", ref m_thin);
					CFlamingoNXtNetXml.GetNodeAttributeBool(ref parentNode, "Daylight", ref m_daylight);
					CFlamingoNXtNetXml.GetNodeAttributeBool(ref parentNode, "Faceted", ref m_faceted);
					CFlamingoNXtNetXml.GetNodeAttributeBool(ref parentNode, "ReverseNormals", ref m_reverse_normals);
					CFlamingoNXtNetXml.GetNodeAttributeBool(ref parentNode, "Glow", ref m_glow);
					CFlamingoNXtNetXml.GetNodeAttributeBool(ref parentNode, "DontShadow", ref m_dont_shadow);
					CFlamingoNXtNetXml.GetNodeAttributeBool(ref parentNode, "DontReceive", ref m_dont_receive);
					return true;
				}
			}
			return false;
		}
		#endregion
	};

	//! \brief Light user data object class
	public class CFlamingoNXtLightUserData : IFlamingoNXtUserData
	{
		//! \brief Produce a duplicate copy of the object
		//! \returns a valid object
		public CFlamingoNXtLightUserData Duplicate()
		{
			CFlamingoNXtLightUserData pNew = new CFlamingoNXtLightUserData();
			if (null != FlamingoNXtArLight)
			{
				// The inner light is duplicated, not shared; with no light, the copy keeps default
				// values for every other field too.
				pNew.FlamingoNXtArLight = FlamingoNXtArLight.Duplicate();
				pNew.AtttachedToLight = AtttachedToLight;
				pNew.UseIESFile = UseIESFile;
				pNew.RotateXAxis = RotateXAxis;
			}
			return pNew;
		}

		/// <summary>
		/// Switches the light to the IES distribution and loads its goniometry file.
		/// The previous distribution is restored if loading fails.
		/// </summary>
		/// <param name="pGo"></param>
		/// <returns></returns>
		public bool ConvertLightToIES(MArLight pGo)
		{
			if (null == pGo || !UseIESFile)
				return false;

			string sFileName = pGo.FileName;
			if (string.IsNullOrEmpty(sFileName))
				return false;
			
			// always be sure this is an IES light in IES mode
			int nLocalDistribution = pGo.Distribution;
			// The old distribution is saved first so it can be restored if the goniometry file
			// fails to load.
			pGo.Distribution = (int)MArLight.kDistribution.kGoniometric; // IES distribution

			bool bRet = pGo.LoadGoniometry(sFileName);
			if (!bRet)
				pGo.Distribution = nLocalDistribution;
			
			// always check for failure
			return bRet;
		}


		public bool AtttachedToLight
		{
			get { return m_atttached_to_light; }
			set { m_atttached_to_light = value; }
		}


		//! \brief Encapsulate a complete Flamingo light
		public CFlamingoNXtArLight FlamingoNXtArLight
		{
			get { return m_flamingo_ar_light; }
			set 
			{
				m_flamingo_ar_light = value;
				// The radius is taken from the light only while it is still unset, so a radius
				// parsed earlier is kept.
				if (null != m_flamingo_ar_light && ArNxtUtil.UNSET_FLOAT == m_radius)
				{
					// Pipe the light's value to m_radius, because the user string might be rewritten
					m_radius = m_flamingo_ar_light.Radius;
				}
			}
		}

		public bool UseIESFile
		{
			get { return m_use_ies_file; }
			set { m_use_ies_file = value; }
		}

		public double RotateXAxis
		{
			get { return m_rotate_x_axis; }
			set { m_rotate_x_axis = value; }
		}

		//! \brief This overrides the value of the Radius data property
		//! in FlamingoNXtArLight property of the object user data
		public double Radius
		{
			get { return m_radius; }
			set
			{
				m_radius = value;
				// An unset radius is never pushed down to the light.
				if (null != m_flamingo_ar_light && ArNxtUtil.UNSET_FLOAT != m_radius)
					m_flamingo_ar_light.Radius = (float) m_radius;
			}
		}

		/// <summary>
		/// The radius starts unset so the first light assigned supplies it.
		/// </summary>
		private double m_radius = ArNxtUtil.UNSET_FLOAT;
		
		private bool m_atttached_to_light;
		private string m_string_to_parse = "";
		/// <summary>
		/// Stays 0x0FFFFFFF unless FlArLightType is parsed; this value is cast to a light type for
		/// NewFlamingoLight.
		/// </summary>
		private int m_flamingo_light_type = (int)CFlamingoNXtArLight.LightType.Unknown;
		private CFlamingoNXtArLight m_flamingo_ar_light;
		private bool m_use_ies_file;
		private double m_rotate_x_axis;

		#region Implement interace IFlamingoNXtUserData

		public string UserStringKey()
		{
			return "FlamingoNXtLightUserData_2008-11-06_{FAA7CF91-4B1D-4cb1-85BC-7C0AEDD12073}";
		}

		public string XMLTag()
		{
			return "light_user_data";
		}

		public string XMLString()
		{
			// drop anything after the closing tag of the embedded flamingo light xml
			string strEmbeddedXML = m_flamingo_ar_light == null ? "" : m_flamingo_ar_light.ToXMLString(false);
			if (null == strEmbeddedXML)
				strEmbeddedXML = "";
			else
			{
				// Text after the last </ArLight> is dropped so that trailing junk does not make
				// the stored XML invalid.
				int b = strEmbeddedXML.IndexOf("<ArLight>", StringComparison.Ordinal);
				int e = strEmbeddedXML.LastIndexOf("</ArLight>", StringComparison.Ordinal);
				if (b >= 0 && e > b)
					strEmbeddedXML = strEmbeddedXML.Substring(0 , e)+"</ArLight>";
			}

			string lightName = string.Empty;
			// Written when there is no light, matching the default light type used when parsing.
			string strLightType = ((int)CFlamingoNXtArLight.LightType.Unknown).ToString(CultureInfo.InvariantCulture);
			string strZone = "";
			float fXmlMultiplier = 1.0f;
			if (null != m_flamingo_ar_light)
			{
				// embedded strings can be a problem - escape the name and zone
				// to produce valid xml
				XmlDocument doc = new XmlDocument();
				// Setting InnerText and reading InnerXml escapes characters such as < and & in the
				// name and zone.
				doc.LoadXml("<tag/>");
				doc.DocumentElement.InnerText = m_flamingo_ar_light.Name;
				lightName = doc.DocumentElement.InnerXml.Replace("'", "&apos;");
				doc.DocumentElement.InnerText = m_flamingo_ar_light.Zone;
				strZone = doc.DocumentElement.InnerXml.Replace("'", "&apos;");
				strLightType = ((int)(m_flamingo_ar_light.FlamingoLightType)).ToString(CultureInfo.InvariantCulture);
				fXmlMultiplier = m_flamingo_ar_light.Multiplier;
			}

			// Be sure to include the new rotation attribute
			string strRet = string.Format(
				"<{0} AtttachedToLight='{1}' UseIESFile='{2}' FlArLightType='{3}'><flArLight Name='{4}' Zone='{5}' Multiplier='{6}' Radius='{7}' RotateXAxis='{9}' >{8}</flArLight></{0}>",
				XMLTag(),
				m_atttached_to_light ? "true" : "false",
				m_use_ies_file ? "true" : "false",
				strLightType,
				lightName,
				strZone,
				fXmlMultiplier.ToString(CultureInfo.InvariantCulture),
				m_radius.ToString(CultureInfo.InvariantCulture),
				strEmbeddedXML,
				RotateXAxis.ToString(CultureInfo.InvariantCulture)
			);
			return strRet;
		}
		
		private void ParseFlArLightNode(ref XmlNode node)
		{
			try
			{
				if (null == node)
					return;

				if (0 != string.Compare(@"ArLight", node.Name, StringComparison.OrdinalIgnoreCase))
					return;

				if (null == m_flamingo_ar_light)
					return;

				if (null == m_flamingo_ar_light)
					return;

				// pass m_string_to_parse to FromXMLString
				string temp = m_string_to_parse;
				// The whole original user string is parsed here, not just the node's XML;
				// FromXMLString is expected to locate the ArLight itself.
				m_flamingo_ar_light.FromXMLString(temp);
			}
			catch (Exception ex)
			{
				Util.PrintExceptionMessage(ex, Rhino.UI.Localization.LocalizeString("Error reading light XML data, default light used\n", 643));
			}
		}

		private void ParseNode(ref XmlNode node)
		{
			if (null == node)
				return;

			if (0 != string.Compare(@"flArLight", node.Name, StringComparison.OrdinalIgnoreCase))
				return;

			if (null == m_flamingo_ar_light)
				return;

			// transfer data
			string strVal = "";
			if (CFlamingoNXtNetXml.GetNodeAttributeString(ref node, "Name", ref strVal))
				m_flamingo_ar_light.Name = strVal;
			string strZone = "";
			if (CFlamingoNXtNetXml.GetNodeAttributeString(ref node, "Zone", ref strZone))
				m_flamingo_ar_light.Zone = strZone;

			double dVal;
			if (CFlamingoNXtNetXml.GetNodeAttributeDouble(ref node, "Multiplier", out dVal))
				m_flamingo_ar_light.Multiplier = (float) dVal;

			if (CFlamingoNXtNetXml.GetNodeAttributeDouble(ref node, "Radius", out dVal))
			{
				m_flamingo_ar_light.Radius = (float) dVal;
				m_radius = dVal; // keep properties in synch
			}

			if (CFlamingoNXtNetXml.GetNodeAttributeDouble(ref node, "RotateXAxis", out dVal))
				RotateXAxis = dVal;

			// Flamingo light - check for an ArLight node which stores the actual light
			CFlamingoNxtXmlNodeIterator ni = new CFlamingoNxtXmlNodeIterator();
			// Child nodes are walked to find an ArLight element holding the full light definition.
			ni.IterateXmlNode(node.FirstChild, ParseFlArLightNode);
		}

		/// <summary>
		/// Reads the light user data from the parsed xml
		/// </summary>
		/// <param name="parser"></param>
		/// <returns></returns>
		public bool ParseUserData(CFlamingoNXtParseXMLString parser)
		{
			// The raw string is saved first, because ParseFlArLightNode parses it again later.
			m_string_to_parse = parser.StringToParse;
			XmlNode parentNode = parser.Doc.FirstChild;
			if (null == parentNode)
				return false;

			if (0 != string.Compare(XMLTag(), parentNode.Name, StringComparison.OrdinalIgnoreCase))
				return false; // not the record

			CFlamingoNXtNetXml.GetNodeAttributeBool(ref parentNode, "AtttachedToLight", ref m_atttached_to_light);

			CFlamingoNXtNetXml.GetNodeAttributeBool(ref parentNode, "UseIESFile", ref m_use_ies_file);
			
			double dxa;
			if (CFlamingoNXtNetXml.GetNodeAttributeDouble(ref parentNode, "RotateXAxis", out dxa))
				m_rotate_x_axis = dxa;

			// is there an embedded Flamingo light type
			int nFlamingoLightType;
			if (CFlamingoNXtNetXml.GetNodeAttributeInt(ref parentNode, "FlArLightType", out nFlamingoLightType))
				m_flamingo_light_type = nFlamingoLightType;

			// Always get a fresh instance of the light type
			m_flamingo_ar_light = CFlamingoNXtArLight.NewFlamingoLight((CFlamingoNXtArLight.LightType)m_flamingo_light_type);

			CFlamingoNxtXmlNodeIterator ni = new CFlamingoNxtXmlNodeIterator();
			ni.IterateXmlNode(parentNode.FirstChild, ParseNode);
			// Succeeds only when NewFlamingoLight produced a light for the parsed type.
			return null != m_flamingo_ar_light;
		}
		#endregion
	};
	#endregion
}
