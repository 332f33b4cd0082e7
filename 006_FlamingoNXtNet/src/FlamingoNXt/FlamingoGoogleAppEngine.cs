using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Drawing;
using System.Xml;
using System.Reflection;

namespace FlamingoNXt
{
	class FlamingoGoogleAppEngine
	{
#if (DEBUG)
		private static readonly bool m_UseLocalHost = false;
#else
		private static readonly bool m_UseLocalHost = false;
#endif

		public static string MaterialsURL
		{
			get
			{
				if (m_UseLocalHost)
					return ("http://localhost:8081/api/materials");
				return ("http://materials-service.example/api/materials");
			}
		}

		public static bool RequestMaterialListString(out string stringOut, out string[] nameList)
		{
			bool rc = RequestResponseString(null, out stringOut);
			nameList = null;
			try
			{
				if (!string.IsNullOrEmpty(stringOut))
				{
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(stringOut);
					XmlNode xnMaterials = doc.SelectSingleNode("/materials");
					if (null != xnMaterials)
					{
						List<string> list = new List<string>();
						XmlNodeList xnMatList = xnMaterials.SelectNodes("./material");
						foreach (XmlNode xnMat in xnMatList)
						{
							list.Add(xnMat.Attributes["name"].Value);
						}
						nameList = list.ToArray();
					}
				}
			}
			catch
			{
			}
			return(rc);
		}

		public static bool RequestResponseString(string material, out string stringOut)
		{
			return (RequestResponseString(material, RequestResponseStringVerb.get, out stringOut));
		}

		private static MethodInfo m_UrlPathEncode;

		private static MethodInfo GetUrlPathEncodeMethod()
		{
			if (null != m_UrlPathEncode)
				return (m_UrlPathEncode);
			try
			{
				Assembly assembly = Assembly.LoadWithPartialName("System.Web");
				Type httpUtilityType = assembly.GetType("System.Web.HttpUtility");
				m_UrlPathEncode = httpUtilityType.GetMethod("UrlPathEncode", new Type[] { typeof(string) });
			}
			catch
			{
			}
			try
			{
				if (null == m_UrlPathEncode)
				{
					Type UriType = typeof(Uri);
					m_UrlPathEncode = UriType.GetMethod("EscapeUriString", new Type[] { typeof(string) });
				}
			}
			catch
			{
			}
			return (m_UrlPathEncode);
		}

		public static string UrlPathEncode(string path)
		{
			string rc;
			try 
			{
				MethodInfo method = GetUrlPathEncodeMethod();
				Object[] parameters = { path };
				rc = method.Invoke(null, parameters) as string;
			}
			catch
			{
				throw new Exception(".NET Web Services are not installed");
			}
			return (rc);
		}

		public enum RequestResponseStringVerb
		{
			get,
			put,
			delete,
		}

		public static bool RequestResponseString(string material, RequestResponseStringVerb verb, out string stringOut)
		{
			stringOut = string.Empty;
			bool rc = false;
			try
			{
				string getURL = MaterialsURL;
				if (!string.IsNullOrEmpty(material))
				{
					getURL = getURL + "/" + UrlPathEncode(material);
				}
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(getURL);
				if (null != request)
				{
					// HTTP-Request Protokoll		GET  / HTTP/1.1
					// HTTP-Response Protokoll		HTTP/1.1 200 OK

					switch(verb)
					{
						case RequestResponseStringVerb.delete:
							request.Method = "DELETE";
							break;
						case RequestResponseStringVerb.put:
							request.Method = "PUT";
							break;
						default:
							request.Method = "GET";
							break;
					}

					HttpWebResponse _Response = (HttpWebResponse)request.GetResponse();
					string _Status = _Response.StatusDescription;
					using (Stream _ResponseStream = _Response.GetResponseStream())
					{
						using (StreamReader _StreamReader = new StreamReader(_ResponseStream))
						{
							String _StreamOut = _StreamReader.ReadToEnd();
							stringOut = _StreamOut;
							rc = true;

							_StreamReader.Close();
							_ResponseStream.Close();
						}
					}

					_Response.Close();
				}
			}
			catch (System.Exception ex)
			{
				stringOut = ex.Message;
			}
			return (rc);
		}

		public static bool PostRequest(string requestString, out string msg)
		{
			msg = string.Empty;
			bool rc = false;
			try
			{
				if (string.IsNullOrEmpty(requestString))
					return (false);

				// Request the URI

				WebRequest req = WebRequest.Create(MaterialsURL);
				if (null == req)
					return (false);

				// Request Method - this is case sensitive
				req.Method = "POST";

				byte[] tmp = Encoding.UTF8.GetBytes(requestString);
				if (null == tmp || tmp.Length < 1)
					return (false);

				// Setting content-type and content-length

				req.ContentType = "application/x-www-form-urlencoded";

				req.ContentLength = tmp.Length;

				// Get stream reference
				Stream strmReq = req.GetRequestStream();
				try
				{
					// Now, write the data to the stream
					strmReq.Write(tmp, 0, tmp.Length);
					// Close the stream
					strmReq.Close();
					// Response
					WebResponse resp = req.GetResponse();
					string _Status = ((HttpWebResponse)resp).StatusDescription;

					Stream strmResp = resp.GetResponseStream();
					try
					{
						// Read the data
						StreamReader srdr = new StreamReader(strmResp);
						try
						{
							string _StreamOut = srdr.ReadToEnd();
							msg = _StreamOut;
							srdr.Close();
							strmResp.Close();
						}
						finally
						{
							if (null != srdr)
								((IDisposable)srdr).Dispose();
						}
					}
					finally
					{
						if (null != strmResp)
							((IDisposable)strmResp).Dispose();
					}
					resp.Close();
				}
				finally
				{
					if (null != strmReq)
						(strmReq as IDisposable).Dispose();
				}
				rc = true;
			}
			catch (System.Exception ex)
			{
				msg = ex.Message;
			}
			return (rc);
		}

		public static bool DeleteMaterial(string materialName, out string msg)
		{
			msg = string.Empty;
			if (string.IsNullOrEmpty(materialName))
				return (false);
			return (RequestResponseString(materialName, RequestResponseStringVerb.delete, out msg));
		}

		public static bool UploadMaterial(string material, out string msg)
		{
			string newMaterial = material;

			msg = string.Empty;
			if (string.IsNullOrEmpty(newMaterial))
				return (false);

			// Strip off any prepended XML line
			int startXmlHeader = newMaterial.IndexOf("<?xml version", StringComparison.CurrentCultureIgnoreCase);
			if (startXmlHeader >= 0)
			{
				int endXmlHeader = newMaterial.IndexOf('>', startXmlHeader);
				if (endXmlHeader < startXmlHeader)
					return (false);
				newMaterial = newMaterial.Substring(endXmlHeader + 1);
			}

			return (PostRequest(newMaterial, out msg));
		}



		public static Bitmap ExtractThumbnailBitmapFromMaterialXML(string material)
		{
			return (ThumbnailXmlStringToBitmap(ExtractThumbnailStringFromMaterialXML(material)));
		}

		public static string ExtractThumbnailStringFromMaterialXML(string material)
		{
			if (string.IsNullOrEmpty(material))
				return (null);
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(material);
				XmlNode xnMaterial = doc.SelectSingleNode("ArMaterial");
				if (null != xnMaterial)
				{
					XmlNode xnThumbnail = xnMaterial.SelectSingleNode("Thumbnail");
					if (null != xnThumbnail)
					{
						return (xnThumbnail.InnerText);
					}
				}
			}
			catch
			{
			}
			return (null);
		}

		public static Bitmap ThumbnailXmlStringToBitmap(string thumbnailString)
		{
			byte[] bytes = ThumbnailBytes(thumbnailString);
			if (null == bytes || bytes.Length < 1)
				return (null);
			MemoryStream ms = new MemoryStream();
			ms.Write(bytes, 0, bytes.Length);
			ms.Position = 0;
			Bitmap b = (Bitmap)Bitmap.FromStream(ms);
			return (b);
		}

		public static byte[] ThumbnailBytes(string thumbnailString)
		{
			if (string.IsNullOrEmpty(thumbnailString))
				return (null);
			byte[] bytes = new byte[thumbnailString.Length / 2];
			for (int i = 0; i < thumbnailString.Length / 2; ++i)
			{
				int a = ThumbnailCharToNibble(thumbnailString[i << 1]);
				int b = ThumbnailCharToNibble(thumbnailString[(i << 1) + 1]);
				bytes[i] = (byte)((a << 4) + b);
			}
			return (bytes);
		}

		private static int ThumbnailCharToNibble(char c)
		{
			int rc = 0;
			if (c <= '9')
			{
				rc = c - '0';
			}
			else
			{
				rc = c - 'A' + 10;
			}
			return (Math.Max((int)0, Math.Min((int)15, (int)rc)));
		}

	}
}
