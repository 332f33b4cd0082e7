using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MIROZO.WinForms;

namespace Flamingo.Windows.Legacy
{
  /// <summary>
  /// The Sky page for the automatic sky: its intensity and light channel, and the sun's cloudiness.
  /// </summary>
  class FlamingoNXtUserControlLightingAutomatic : UserControl
  {
    RMAUINumericUpDown m_sky_intensity;
    ComboBox m_sky_channel;
    RMAUINumericUpDown m_cloudiness;
    bool m_suspend_control_notify;

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    FlamingoNXtSetupFormOrUserControlComponent m_set_up_component;

    public FlamingoNXtUserControlLightingAutomatic(FlamingoNXtDockBarUserControlLighting lightingUserControl)
    {
      LightingUserControl = lightingUserControl;
      InitializeComponent();
      m_set_up_component = new FlamingoNXtSetupFormOrUserControlComponent(new Container()) { AttachedToUserControl = this };
    }

    public FlamingoNXtDockBarUserControlLighting LightingUserControl { get; private set; }

    public void ResetControls(FlamingoDoc doc)
    {
      if (doc == null)
        return;
      m_suspend_control_notify = true;
      Util.InitNumericUpDownControl(m_sky_intensity, 0f, 10000f, doc.Properties.Sky.Intensity);
      m_sky_channel.SelectedIndex = Math.Max(0, Math.Min(7, doc.Properties.Sky.Channel));
      Util.InitNumericUpDownControl(m_cloudiness, 0f, 1f, doc.Sun.Cloudiness);
      m_suspend_control_notify = false;
    }

    FlamingoDoc ChangedDoc()
    {
      return m_suspend_control_notify ? null : LightingUserControl.ActiveDoc;
    }

    static void Modified(FlamingoDoc doc)
    {
      doc.SceneModified.LightingModified = true;
      doc.RhinoDoc.Modified = true;
    }

    void SkyIntensityValueChanged(object sender, EventArgs e)
    {
      var doc = ChangedDoc();
      if (doc == null)
        return;
      doc.Properties.Sky.Intensity = (float) m_sky_intensity.Value;
      Modified(doc);
    }

    void SkyChannelSelectedIndexChanged(object sender, EventArgs e)
    {
      var doc = ChangedDoc();
      // Kept within the eight channel entries, 0 to 7.
      int channel = Math.Max(0, Math.Min(7, m_sky_channel.SelectedIndex));
      if (doc == null || doc.Properties.Sky.Channel == channel)
        return;
      doc.Properties.Sky.Channel = channel;
      Modified(doc);
    }

    void CloudinessValueChanged(object sender, EventArgs e)
    {
      var doc = ChangedDoc();
      if (doc == null)
        return;
      doc.Sun.Cloudiness = (float) m_cloudiness.Value;
      Modified(doc);
    }

    void InitializeComponent()
    {
      SuspendLayout();
      m_sky_intensity = new RMAUINumericUpDown { DecimalPlaces = 3, Increment = 0.01m, Maximum = 10000m, Location = new Point(110, 8), Size = new Size(80, 20) };
      m_sky_intensity.ValueChanged += SkyIntensityValueChanged;
      m_sky_channel = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 36), Size = new Size(80, 21) };
      for (int i = 0; i < 8; i++)
        m_sky_channel.Items.Add(i.ToString());
      m_sky_channel.SelectedIndexChanged += SkyChannelSelectedIndexChanged;
      m_cloudiness = new RMAUINumericUpDown { DecimalPlaces = 2, Increment = 0.01m, Maximum = 1m, Location = new Point(110, 64), Size = new Size(80, 20) };
      m_cloudiness.ValueChanged += CloudinessValueChanged;
      Controls.Add(new Label { Text = "Intensity", Location = new Point(8, 10), AutoSize = true });
      Controls.Add(new Label { Text = "Channel", Location = new Point(8, 39), AutoSize = true });
      Controls.Add(new Label { Text = "Cloudiness", Location = new Point(8, 66), AutoSize = true });
      Controls.Add(m_sky_intensity);
      Controls.Add(m_sky_channel);
      Controls.Add(m_cloudiness);
      Name = "FlamingoNXtUserControlLightingAutomatic";
      Size = new Size(220, 96);
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
