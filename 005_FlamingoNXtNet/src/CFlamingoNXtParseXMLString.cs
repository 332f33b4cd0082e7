using System;
using System.Xml;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI;

namespace FlamingoNXtNet
{
	//! \brief Encapsulate the CParseXMLString class.
	public class CFlamingoNXtParseXMLString : CFlamingoNXtNetXml
	{
		public XmlDocument Doc;
		private string m_string_to_parse = "";

		public CFlamingoNXtParseXMLString()
		{
			Doc = new XmlDocument();
			// A null resolver stops external entities and DTDs from being fetched while XML is
			// loaded.
			Doc.XmlResolver = null;
		}

		public string StringToParse
		{
			get { return m_string_to_parse; }
		}

		//! \brief A string contains an XML serialization of data.
		//! \param str a string containing an XML serialization
		//! \returns true if the string contained valid XML which was parsed to the internal doc data member
		public bool ParseString(string str)
		{
			m_string_to_parse = str;
			// On an empty string or a failed load, the document is emptied so FirstChild cannot
			// hold stale data.
			if (null != Doc && !string.IsNullOrEmpty(str))
			{
				try
				{
					Doc.LoadXml(str);
				}
				catch (Exception ex)
				{
					Util.PrintExceptionMessage(ex, Localization.LocalizeString("Flamingo user data error parsing xml string general exception", 644));
					return false;
				}
				if (Doc.FirstChild != null)
					return true;
			}
			if (null != Doc)
				Doc.RemoveAll();
			return false;
		}

		//! \brief The named key's value retrieves the object's data
		//! \param onLight a valid Rhino object to parse the xml string from
		//! \param strKey the name of the item in the rhino light's user text string dictionary
		//! \returns true if the string contained valid XML which was parsed to the internal doc data member
		public bool ParseObjectString(Light onLight, string strKey)
		{
			if (string.IsNullOrEmpty(strKey))
				return false;

			if (null == onLight)
				return false;

			// get the user string
			string str = onLight.GetUserString(strKey);
			if (null == Doc || string.IsNullOrEmpty(str))
				return false;

			// stash it in a diagnostic variable, so it can be viewed during analysis
			m_string_to_parse = str;

			// load it into the xml document
			try
			{
				Doc.LoadXml(str);
			}
			catch (Exception ex)
			{
				Util.PrintExceptionMessage(ex, Localization.LocalizeString("Flamingo error parsing object user string general exception", 645));
				return false;
			}

			// loaded
			return null != Doc.FirstChild;
		}

		/// <summary>
		/// The named key's value retrieves the object's data
		/// </summary>
		/// <param name="obj">A valid Rhino object to parse the xml string from</param>
		/// <param name="strKey">The name of the item in the rhino object's user text string dictionary</param>
		/// <returns>true if the string contained valid XML which was parsed to the internal doc data member</returns>
		public bool ParseObjectString(RhinoObject obj, string strKey)
		{
			if (string.IsNullOrEmpty(strKey) || null == obj)
				return false;

			RhinoDoc pRhinoDoc = obj.Document;
			if (null == pRhinoDoc)
				return false;

			string str = obj.Attributes.GetUserString(strKey);
			if (null == Doc || string.IsNullOrEmpty(str))
				return false;

			// A second pass is made if the light user data xml string could be repaired
			for (int k = 0; k < 2; k++)
			{
				// stash it in a diagnostic variable, so it can be viewed during analysis
				m_string_to_parse = str;

				// load it into the xml document
				try
				{
					Doc.LoadXml(str);
					if (k > 0)
						RhinoApp.WriteLine(Localization.LocalizeString("Light user data XML string repaired", this,4));
				}
				catch (Exception ex)
				{
					if (k < 1)
					{
						RhinoApp.Write(string.Format(Localization.LocalizeString("Error parsing user data xml:\n{0}\n", 647), m_string_to_parse));
						// Look for a bad xml string ending - </ArLight> ... </flArLight>
						// and if found, remove what lies between them
						int b = str.IndexOf("<ArLight>", StringComparison.Ordinal);
						int e = str.LastIndexOf("</ArLight>", StringComparison.Ordinal);
						int d = str.LastIndexOf("</flArLight>", StringComparison.Ordinal);
						if (b >= 0 && e > b && d > e)
						{
							RhinoApp.Write(Localization.LocalizeString("Attempting to fix light user data XML string\n", 648));
							// e + 10 is the end of "</ArLight>" (10 chars), so whatever lies
							// before "</flArLight>" is cut out.
							str = str.Substring(0, e + 10) + str.Substring(d);
							RhinoApp.Write(string.Format(Localization.LocalizeString("\tModified XML string: {0}\n", 649), str));
						}
						else
						{
							Util.PrintExceptionMessage(ex, Localization.LocalizeString("Flamingo error parsing user string XML general exception", 650));
							return false;
						}
					}
					else
					{
						Util.PrintExceptionMessage(ex, Localization.LocalizeString("Flamingo parsing user string XML general exception", 651));
						return false;
					}
					continue;
				}
				break;
			}

		  // loaded
			return null != Doc.FirstChild;
		}
		
		public bool ParseObjectString(ObjRef objref, string strKey)
		{
			// objref.Object() may return null; the overload it calls returns false for a null
			// object.
			return ParseObjectString(objref.Object(), strKey);
		}

		public bool ParseUserData(Light onLight, IFlamingoNXtUserData data)
		{
			// The data parses itself only after its user string has been loaded into Doc.
			return ParseObjectString(onLight, data.UserStringKey()) && data.ParseUserData(this);
		}

		public bool ParseUserData(RhinoObject rhobj, IFlamingoNXtUserData data)
		{
		  // if the user string is set and parses successfully, call its function to parse its own data
			return ParseObjectString(rhobj, data.UserStringKey()) && data.ParseUserData(this);
		}
	};
}
