/*
 * Keeps the settings of an automated render job and stores them as one "AutomateRender" XML
 * element, itself saved in the document archive as a compressed byte buffer. Saving runs
 * WriteDocumentNXt, then ToByteArray, then WriteToXmlWriter; loading runs ReadDocumentNXt, then
 * FromBtyeArray, and applies values only while a document is being opened. A separate disposable
 * class turns a static flag on for as long as one of its instances is alive.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Drawing;
using Rhino;
using Rhino.Render;
using System.IO;
using Rhino.Display;

namespace FlamingoNXtNet
{
  /// <summary>
  /// On is a single static bool, not a counter: with two nested instances, disposing the inner one
  /// sets On to false while the outer one still exists.
  /// </summary>
  public class FlamingoNXtAutomateRenderInAutomation:IDisposable
  {
    public FlamingoNXtAutomateRenderInAutomation()
    {
      On = true;
    }
    public void Dispose()

    {
      On = false;
    }
    public static bool On { get; private set; }
  }

  public class FlamingoNXtAutomateRender
  {
    public string JobName { get { return m_job_name; } set { m_job_name = value; } }
    public int Passes { get { return m_passes; } set { m_passes = value; } }
    public bool Enabled { get { return m_enabled; } set { m_enabled = value; } }
    public bool SaveAlpha { get { return m_save_alpha; } set { m_save_alpha = value; } }
    public bool UseRhinoRenderSettings { get { return m_use_rhino_render_settings; } set { m_use_rhino_render_settings = value; } }
    /// <summary>
    /// Returns 0 x 0 when there is no active document, or when the viewport size is used and no
    /// standard modeling view is found.
    /// </summary>
    public Size RhinoRenderResolution
    {
      get
      {
        Size s=new Size(0,0);
        var doc = RhinoDoc.ActiveDoc;
        if (doc == null)
          return s;
        var set = doc.RenderSettings;
        // When UseViewportSize is false the stored image size is taken; otherwise the size comes
        // from a view.
        if(!set.UseViewportSize)
        {
          s.Width = set.ImageSize.Width;
          s.Height = set.ImageSize.Height;
        }
        else
        {
          var doc1 = RhinoDoc.ActiveDoc;
          var view = doc1.Views.ActiveView;
          // If the active view shows some other viewport type, the first standard modeling view in
          // the document's views is used instead.
          if (view != null && view.ActiveViewport.ViewportType != ViewportType.StandardModelingViewport)
          {
            view = null;
            foreach(var v in doc1.Views)
            {
              if(v.ActiveViewport.ViewportType==ViewportType.StandardModelingViewport)
              {
                view = v;
                break;
              }
            }
          }
          if(view!=null)
            s = Util.RhinoViewportSize(view);
        }
        return s;
        
      }
    }

    public List<string> FileList
    {
      get
      {
        return m_file_list;
      }

    }
    public enum RenderMode { Default, Farm };
    RenderMode m_render_mode;
    public RenderMode Mode { get { return m_render_mode; } set { m_render_mode = value; } }

    int m_passes;
    bool m_save_alpha;
    bool m_enabled;
    string m_job_name = Rhino.UI.Localization.LocalizeString("Animation", 1075);
    bool m_use_rhino_render_settings = true;
    readonly List<string> m_file_list = new List<string>();
    /// <summary>
    /// Returns null on any failure; ToXmlString turns that into an empty string and
    /// WriteDocumentNXt into a single zero byte.
    /// </summary>
    public byte[] ToByteArray()
    {
      byte[] rs=null;
      try
      {
        using (var ms = new MemoryStream())
        {
          var w = System.Xml.XmlWriter.Create(ms, SettingsXmlStreamWriter.WriterSettings);
          WriteToXmlWriter(w);
          // The writer is closed before ToArray so that its buffered output reaches the stream;
          // ToArray still works on a closed MemoryStream.
          w.Close();
          ms.Close();
          rs = ms.ToArray();
        }
      }
      catch(Exception doh)
      {
        Util.DebugWriteException(doh);
      }
    return rs;

    }
    public void WriteToXmlWriter(XmlWriter writer)
    {
      if (writer == null)
        return;
      writer.WriteStartElement("AutomateRender");
      // Mode is written as its number (Default 0, Farm 1), and every value is formatted with the
      // invariant culture so the text does not depend on the user's locale; bools come out as
      // "True" or "False".
      writer.WriteElementString("RenderMode", ((int)Mode).ToString(global::System.Globalization.CultureInfo.InvariantCulture));
      writer.WriteElementString("JobName", JobName);
      writer.WriteElementString("Passes", Passes.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
      writer.WriteElementString("SaveAlpha", SaveAlpha.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
      writer.WriteElementString("Enabled", Enabled.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteElementString("UseRhinoRenderSettings", m_use_rhino_render_settings.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteEndElement();
    }
    public string ToXmlString()
    {
      var bytes = ToByteArray();
      if(bytes==null)
        return string.Empty;
      var encoding = new System.Text.UTF8Encoding();
      return encoding.GetString(bytes);
   }
    /// <summary>
    /// Any failure is only logged. The reader is disposed inside the try and then set to null, so
    /// the check after the catch disposes it only when an exception came first.
    /// </summary>
    public void FromBtyeArray(byte[] bytes)
    {
      SettingsXmlStreamReader rd = null;
      try
      {
        if (bytes != null && bytes.Length > 0)
        {
          rd = new SettingsXmlStreamReader(bytes);
          var n = rd.FindElement(rd.Document, "AutomateRender");
          if (n != null)
          {
						int iMode = (int)Mode;
						if (rd.GetChunkItemValue(n, "RenderMode", ref iMode))
						{
							// A stored RenderMode other than 0 or 1 leaves Mode unchanged.
							switch (iMode)
							{
								case 0:
									Mode = FlamingoNXtAutomateRender.RenderMode.Default;
									break;
								case 1:
									Mode = FlamingoNXtAutomateRender.RenderMode.Farm;
									break;
							}
						}
						rd.GetChuunkItemString(n, "JobName", out m_job_name);
            rd.GetChunkItemValue(n, "Passes", ref m_passes);
            rd.GetChunkItemValue(n, "SaveAlpha",ref  m_save_alpha);
            rd.GetChunkItemValue(n, "Enabled", ref  m_enabled);
						rd.GetChunkItemValue(n, "UseRhinoRenderSettings",  ref m_use_rhino_render_settings);
					}
          rd.Dispose();
          rd = null;
        }
      }
      catch(Exception doh)
      {
        Util.DebugWriteException(doh);
      }
      if (rd != null)
        rd.Dispose();
    }


    public bool WriteDocumentNXt(CFlamingoNXtArDoc doc, Rhino.FileIO.BinaryArchiveWriter archive, Rhino.FileIO.FileWriteOptions options)
    {
      var bytes = ToByteArray();
      // A missing buffer is replaced by one zero byte so that a buffer is written in every case.
      if (bytes == null)
        bytes = new byte[1];
      return ArchiveHelper.WriteCompressedBuffer(archive, bytes);

    }
    /// <summary>
    /// Returns true in every case, even when the read fails or throws. When bOpening is false the
    /// buffer is read but not applied.
    /// </summary>
    public bool ReadDocumentNXt(CFlamingoNXtArDoc doc, Rhino.FileIO.BinaryArchiveReader archive, Rhino.FileIO.FileReadOptions options, bool bOpening)
    {
      try
      {
        byte[] bytes;
        if (ArchiveHelper.ReadCompressedBuffer(archive, out bytes))
        {
          if (bOpening)
          {
            FromBtyeArray(bytes);
          }
        }

      }
      catch (Exception ootherwise)
      {
      }
      return true;
    }



  }
}
