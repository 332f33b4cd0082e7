/*=============================================================================*/
using System;
using System.IO;
using System.Text;
using System.Xml;

using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;

using System.Runtime;


using MIROZO.OpenNURBS;
using MIROZO.Rhino;

using TallaVel;

using FlamingoNXtNet;
/*=============================================================================*/

namespace FlamingoNXtNet
{
  #region class FlamingoNXtAutomateRenderInAutomation

  /// <summary>
  /// Marks a stretch of automation work. Construction sets a static flag that On reports, and
  /// Dispose clears it. The flag is a single shared bool, not a count, so disposing any instance
  /// clears it even while another instance is still alive.
  /// </summary>
  public class FlamingoNXtAutomateRenderInAutomation : System.IDisposable
  {
    private static bool m_bInAutomation = false;

    #region Constructor

    public FlamingoNXtAutomateRenderInAutomation()
    {
      m_bInAutomation = true;
    }
    #endregion Constructor

    #region System.IDisposable Members

    public void Dispose()
    {
      m_bInAutomation = false;
    }
    #endregion

    #region Properties

    public static bool On { get { return m_bInAutomation; } }

    #endregion Properties
  }
  #endregion class FlamingoNXtAutomateRenderInAutomation

  #region class FlamingoNXtAutomateRender
  /// <summary>
  /// Holds the settings of an automated render job. They round-trip through an AutomateRender XML
  /// element that is stored in the document archive as one compressed buffer.
  /// </summary>
  public class FlamingoNXtAutomateRender
  {
    public enum RenderMode { Default, Farm };

    /// <summary>
    /// The default job name comes from the localization table.
    /// </summary>
    private string m_sJobName = UI.Localization.LocalizeString("Animation", 1075);
    private RenderMode m_RenderMode;
    private int m_iPasses;
    private bool m_bSaveAlpha;
    private bool m_bEnabled;
    private bool m_bUseRhinoRenderSettings = true;
    private List<string> m_FileList = new List<string>();

    public string JobName
    {
      get { return m_sJobName; }
      set { m_sJobName = value; }
    }

    public int Passes
    {
      get { return m_iPasses; }
      set { m_iPasses = value; }
    }

    public bool Enabled
    {
      get { return m_bEnabled; }
      set { m_bEnabled = value; }
    }

    public bool SaveAlpha
    {
      get { return m_bSaveAlpha; }
      set { m_bSaveAlpha = value; }
    }

    public bool UseRhinoRenderSettings
    {
      get { return m_bUseRhinoRenderSettings; }
      set { m_bUseRhinoRenderSettings = value; }
    }

    /// <summary>
    /// Uses the custom image size when the render settings have one. Otherwise it measures the
    /// active view if it is a perspective view, else the first perspective view in the document's
    /// view list. The result is 0 by 0 when there is no document or no perspective view.
    /// </summary>
    public Size RhinoRenderResolution
    {
      get
      {
        Size size = new Size(0, 0);
        MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
        if (doc != null)
        {
          IOn3dmRenderSettings renderSettings = doc.Properties().RenderSettings();
          if (renderSettings.m_bCustomImageSize)
          {
            size.Width = renderSettings.m_image_width;
            size.Height = renderSettings.m_image_height;
          }
          else
          {

            MRhinoView referenceView = RhUtil.RhinoApp().ActiveView();
            if (referenceView != null && referenceView.RhinoViewType() != IRhinoView.rhino_view_type.perspective_view)
            {
              // Clearing the reference makes the loop search the view list, and the loop condition
              // stops it at the first perspective view found.
              referenceView = null; // find a perspective view reference for resoltution;
              MRhinoView[] viewlist = null;
              doc.GetViewList(ref viewlist);
              for (int i = 0, count = viewlist.Length; null == referenceView && i < count; ++i)
              {
                if (viewlist[i].RhinoViewType() == IRhinoView.rhino_view_type.perspective_view)
                  referenceView = viewlist[i];
              }

            }

            if (referenceView != null)
              size = Util.RhinoViewportSize(referenceView);



          }
        }

        return size;
      }
    }

    public List<string> FileList
    {
      get { return m_FileList; }
    }

    public RenderMode Mode
    {
      get { return m_RenderMode; }
      set { m_RenderMode = value; }
    }

    public byte[] ToByteArray()
    {
      byte[] bytes = null;
      // Any exception while writing is swallowed, so callers get null instead.
      try
      {
        using (MemoryStream memoryStream = new MemoryStream())
        {
          XmlWriter writer = XmlWriter.Create(memoryStream, SettingsXmlStreamWriter.WriterSettings);
          WriteToXmlWriter(writer);
          // The writer must be closed before ToArray so that its buffered XML reaches the stream;
          // ToArray still works after a MemoryStream is closed.
          writer.Close();
          memoryStream.Close();

          bytes = memoryStream.ToArray();
        }
      }
      catch { }
      return bytes;
    }

    public void WriteToXmlWriter(XmlWriter writer)
    {
      if (writer != null)
      {
        writer.WriteStartElement("AutomateRender");
        // The mode is stored as its integer value and the booleans as the text ToString gives;
        // FromBtyeArray reads back these same element names.
        writer.WriteElementString("RenderMode", ((int)Mode).ToString());
        writer.WriteElementString("JobName", JobName);
        writer.WriteElementString("Passes", Passes.ToString());
        writer.WriteElementString("SaveAlpha", SaveAlpha.ToString());
        writer.WriteElementString("Enabled", Enabled.ToString());
        writer.WriteElementString("UseRhinoRenderSettings", m_bUseRhinoRenderSettings.ToString());
        writer.WriteEndElement();
      }
    }

    public string ToXmlString()
    {
      byte[] bytes = ToByteArray();
      if (bytes != null)
      {
        // Decodes the XML bytes as UTF-8, and returns an empty string when serialization produced
        // nothing.
        System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
        if (encoder != null)
          return encoder.GetString(bytes);
      }
      return string.Empty;
    }


    /// <summary>
    /// Nothing changes unless the bytes are non-empty and contain an AutomateRender element.
    /// </summary>
    public void FromBtyeArray(byte[] bytes)
    {
      SettingsXmlStreamReader reader = null;
      try
      {
        if (bytes != null && bytes.Length > 0)
        {
          reader = new SettingsXmlStreamReader(bytes);
          if (reader != null)
          {
            XmlNode automate = reader.FindElement(reader.Document, "AutomateRender");
            if (automate != null)
            {
              int mode = (int)Mode;
              // The switch only runs when the read reports success, and an integer matching no
              // RenderMode member leaves Mode unchanged.
              if (reader.GetChunkItemValue(automate, "RenderMode", ref mode))
              {
                switch (mode)
                {
                  default:
                    break;
                  case (int)RenderMode.Default:
                    Mode = RenderMode.Default;
                    break;
                  case (int)RenderMode.Farm:
                    Mode = RenderMode.Farm;
                    break;
                }
              }
              // The remaining values go straight into the backing fields and bypass the property
              // setters.
              reader.GetChuunkItemString(automate, "JobName", out m_sJobName);
              reader.GetChunkItemValue(automate, "Passes", ref m_iPasses);
              reader.GetChunkItemValue(automate, "SaveAlpha", ref m_bSaveAlpha);
              reader.GetChunkItemValue(automate, "Enabled", ref m_bEnabled);
              reader.GetChunkItemValue(automate, "UseRhinoRenderSettings", ref m_bUseRhinoRenderSettings);

            }
            reader.Dispose();
            reader = null;
          }
        }
      }
      catch { }
      // Disposes the reader when an exception skipped the dispose inside the try.
      if (reader != null)
        reader.Dispose();
      reader = null;
    }

    public bool WriteDocumentNXt(CFlamingoNXtArDoc doc, OnBinaryArchive archive, IRhinoFileWriteOptions options)
    {
      byte[] bytes = ToByteArray();
      // When serialization fails, a one-byte buffer is written instead so the chunk is still
      // present; bytes is therefore never null here and the result is that of
      // WriteCompressedBuffer.
      if (null == bytes)
        bytes = new byte[1];
      return (null == bytes || archive.WriteCompressedBuffer(bytes));
    }

    /// <summary>
    /// Always returns true, even when reading fails or throws. The buffer is applied only when
    /// bOpening is true; otherwise it is read and discarded.
    /// </summary>
    public bool ReadDocumentNXt(CFlamingoNXtArDoc doc, OnBinaryArchive archive, IRhinoFileReadOptions options, bool bOpening)
    {
      byte[] buffer = null;
      bool bOpenEightBitChunckVersion = false;

      try
      {
        if (archive.ReadCompressedBuffer(out buffer, out bOpenEightBitChunckVersion))
        {
          if (bOpening)
          {
            FromBtyeArray(buffer);
          }
        }
      }
      catch (Exception) { }

      return true;
    }
  }
  #endregion class FlamingoNXtAutomateRender
}
