using System;
using System.Collections.Generic;
using System.Windows.Forms;

using MIROZO.Rhino;

using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
  /// <summary>
  /// The plug-in's page of the host's Options dialog: the application settings that are on or
  /// off, one check box each. Apply writes them to the settings, Cancel leaves the settings as
  /// they were, Defaults shows the settings a fresh install has.
  /// </summary>
  public class FlamingoNXtOptionsUserControl : UserControl
  {
    /// <summary>
    /// One check box tied to one boolean setting through a getter and a setter. Show reads through
    /// the getter and OnApply writes through the setter.
    /// </summary>
    private class Option
    {
      public CheckBox Box;
      public Func<CFlamingoNXtNetSettings, bool> Get;
      public Action<CFlamingoNXtNetSettings, bool> Set;
    }

    private readonly IWin32Window m_RhinoHWndParent;
    private readonly List<Option> m_Options = new List<Option>();
    private readonly FlowLayoutPanel m_Panel = new FlowLayoutPanel();

    public FlamingoNXtOptionsUserControl(CFlamingoNXtOptionsPage page, IWin32Window hwndParent)
    {
      m_RhinoHWndParent = hwndParent;
      m_Panel.Dock = DockStyle.Fill;
      m_Panel.FlowDirection = FlowDirection.TopDown;
      m_Panel.AutoScroll = true;
      Controls.Add(m_Panel);
      // The boxes stack top to bottom in the order they are added, because the panel flows
      // TopDown.
      Add(Localization.LocalizeString("Render in a modeless window", 0), s => s.ModelessRendering, (s, b) => s.ModelessRendering = b);
      Add(Localization.LocalizeString("Show the render window's tool bar", 0), s => s.ShowRenderWindowToolBar, (s, b) => s.ShowRenderWindowToolBar = b);
      Add(Localization.LocalizeString("Show the control panel when Flamingo nXt is the current renderer", 0), s => s.ShowControlPanelWhenCurrentRenderPlugIn, (s, b) => s.ShowControlPanelWhenCurrentRenderPlugIn = b);
      Add(Localization.LocalizeString("Draw lights when Flamingo nXt is the current renderer", 0), s => s.EnableLightConduitWhenCurrentRenderPlugIn, (s, b) => s.EnableLightConduitWhenCurrentRenderPlugIn = b);
      Add(Localization.LocalizeString("Insert plants as meshes", 0), s => s.InsertPlantsAsMeshes, (s, b) => s.InsertPlantsAsMeshes = b);
      Add(Localization.LocalizeString("Check the material table when a material is added", 0), s => s.AuditMaterialTableOnAddMaterial, (s, b) => s.AuditMaterialTableOnAddMaterial = b);
      Add(Localization.LocalizeString("Render legacy materials", 0), s => s.RenderLegacyMaterials, (s, b) => s.RenderLegacyMaterials = b);
      // The page opens showing the settings currently stored.
      Show(Util.AppSettings);
    }

    private void Add(string text, Func<CFlamingoNXtNetSettings, bool> get, Action<CFlamingoNXtNetSettings, bool> set)
    {
      CheckBox box = new CheckBox();
      box.Text = text;
      box.AutoSize = true;
      m_Panel.Controls.Add(box);
      m_Options.Add(new Option { Box = box, Get = get, Set = set });
    }

    private void Show(CFlamingoNXtNetSettings settings)
    {
      // Only the boxes change here; the settings object is read and never written.
      foreach (Option option in m_Options)
        option.Box.Checked = option.Get(settings);
    }

    public IWin32Window RhinoHWndParent
    {
      get { return m_RhinoHWndParent; }
    }

    /// <summary>Writes the check boxes to the settings and saves them; the dialog may close.</summary>
    public int OnApply()
    {
      // Every box is written before the single save, so the settings are saved as one set.
      foreach (Option option in m_Options)
        option.Set(Util.AppSettings, option.Box.Checked);
      Util.AppSettings.SaveSettings();
      return IRhinoOptionsDialogPage.PAGE_OK;
    }

    public void OnCancel()
    {
      // Nothing is written before OnApply, so showing the stored settings again undoes the edits.
      Show(Util.AppSettings);
    }

    public void OnDefaults()
    {
      // A newly built settings object supplies the values. They reach the stored settings only if
      // Apply follows.
      Show(new CFlamingoNXtNetSettings());
    }
  }
}
