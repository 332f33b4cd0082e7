/*
 * A view model for a Flamingo options page. The first time the page is activated, it copies saved
 * settings and the render farm folder into bindable properties, and OnApply writes them back to
 * Settings and the plug-in. OnDefaults runs the same Initialize path with default values. The farm
 * folder works differently: SetFarmFolder commits a new folder through Farm right away, so
 * OnCancel puts back the folder captured by Initialize if the two differ.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Flamingo.Render;
using Flamingo.UI;
using Flamingo.ViewModel;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.Render.DataSources;
using Rhino.UI;

namespace Flamingo.ViewModels.Options
{
  // Here, not at the top: the namespace Flamingo.ViewModels.Farm would otherwise hide this type.
  using Farm = Flamingo.Render.Farm;

  class Options : BaseViewModel
  {
    #region OptionsDialogPage

    public FlamingoOptionsPage OptionsDialogPage { get; set; }

    /// <summary>
    /// With useDefaultValues true, the link style becomes linked-only, DisplayFlamingoLights and
    /// SaveNativeHistoryFiles become true, and the other flags become false. The farm folder is
    /// always read from Farm, whichever way this is called.
    /// </summary>
    private void Initialize(bool useDefaultValues)
    {
      var linked = useDefaultValues || Settings.LinkMaterialImage;
      var embedded = !useDefaultValues && Settings.EmbedMaterialImage;

      // No item in LinkStyleCollection is (false, false), so forcing linked here makes the
      // combination match the linked-only item.
      if (!linked && !embedded)
      {
        linked = true;
      }

      // The three items are distinct combinations, so at most one matches; break takes the first.
      foreach (var linkStyleComboBoxItem in LinkStyleCollection.Where(item => (item.Linked == linked) && (item.Embedded == embedded)))
      {
        SelectedLinkStyle = linkStyleComboBoxItem;
        break;
      }

      using (var rui_farm = new Farm())
      {
        // If Farm fails to initialize, FarmFolder keeps its previous value.
        if (rui_farm.Initialize(false, false))
        {
          FarmFolder = rui_farm.FarmFolder;
        }
      }

      // OnCancel compares against this snapshot. OnDefaults takes a new snapshot too.
      m_original_farm_folder = FarmFolder;

      // Outside defaults, lights display is false when no plug-in instance exists.
      DisplayFlamingoLights = useDefaultValues || ((FlamingonXtPlugIn.Instance != null) && FlamingonXtPlugIn.Instance.LightDisplayConduitEnabled);
      EnablePlantMesh = !useDefaultValues && Settings.PlantCustomMeshProviderEnabled;
      EnableQuickPreview = !useDefaultValues && Settings.QuickPreviewUsingOpenGl;
      SaveNativeHistoryFiles = useDefaultValues || Settings.WriteNativeImageFile;
      ControlPanelAsTabs = !useDefaultValues && Settings.ControlPanelAsTabs;
    }

    /// <summary>
    /// Initialize runs only on the first activation, so later activations keep values the user has
    /// edited. Every path returns true.
    /// </summary>
    public bool OnActivate(bool active)
    {
      if (!active || !m_initialize)
      {
        return true;
      }

      Initialize(false);
      m_initialize = false;
      return true;
    }

    public bool OnApply()
    {
      // A null selection leaves both link settings unchanged. The farm folder is not written here
      // because SetFarmFolder has already committed it.
      var selectedLinkStyle = SelectedLinkStyle;
      if (selectedLinkStyle != null)
      {
        Settings.EmbedMaterialImage = selectedLinkStyle.Embedded;
        Settings.LinkMaterialImage = selectedLinkStyle.Linked;
      }

      if (FlamingonXtPlugIn.Instance != null)
      {
        FlamingonXtPlugIn.Instance.LightDisplayConduitEnabled = DisplayFlamingoLights;
      }

      Settings.PlantCustomMeshProviderEnabled = EnablePlantMesh;
      Settings.QuickPreviewUsingOpenGl = EnableQuickPreview;
      Settings.WriteNativeImageFile = SaveNativeHistoryFiles;
      Settings.ControlPanelAsTabs = ControlPanelAsTabs;

      return true;
    }

    public void OnCancel()
    {
      var farm_folder = FarmFolder;
      // An ordinal match means the folder never changed, so no Farm is created.
      if (String.Equals(m_original_farm_folder, farm_folder, StringComparison.Ordinal))
      {
        return;
      }

      using (var rui_farm = new Farm())
      {
        rui_farm.Initialize(false, false);
        rui_farm.SetFarmFolder(m_original_farm_folder, false, null);
      }
    }

    public void OnDefaults()
    {
      Initialize(true);
    }

    public void OnHelp()
    {
      Flamingo.UI.Help.DisplayHelpForKey("Flamingo.Windows.UserControls.Options.OptionsUserControl", "Options/Flamingo page", this);
    }
    #endregion

    #region RunScript
    /// <summary>
    /// Does nothing and always reports success.
    /// </summary>
    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      return Result.Success;
    }
    #endregion

    #region LinkStyle related properties

    public ObservableCollection<LinkStyleComboBoxItem> LinkStyleCollection
    {
      get
      {
        // Created on first access and holding only the three valid link and embed combinations.
        return m_link_style_collection ?? (m_link_style_collection = new ObservableCollection<LinkStyleComboBoxItem>
                {
                  new LinkStyleComboBoxItem(true, false),
                  new LinkStyleComboBoxItem(false, true),
                  new LinkStyleComboBoxItem(true, true)
                });
      }
    }
    private ObservableCollection<LinkStyleComboBoxItem> m_link_style_collection;

    public LinkStyleComboBoxItem SelectedLinkStyle
    {
      get
      {
        return m_selected_link_style;
      }
      set
      {
        // Reference comparison, so selecting the same item again raises no notification.
        if (value == m_selected_link_style)
        {
          return;
        }

        m_selected_link_style = value;
        RaisePropertyChanged(() => SelectedLinkStyle);
      }
    }
    private LinkStyleComboBoxItem m_selected_link_style;

    public class LinkStyleComboBoxItem : BaseViewModel
    {
      public LinkStyleComboBoxItem(bool linked, bool embedded)
      {
        Linked = linked;
        Embedded = embedded;
      }

      public bool Linked { get; private set; }

      public bool Embedded { get; private set; }

      /// <summary>
      /// (true, true) gives "Linked and embedded", embedded-only gives "Embedded", and any other
      /// combination gives "Linked", each localized.
      /// </summary>
      public string Name
      {
        get
        {
          if (Linked && Embedded)
          {
            return Localization.LocalizeString("Linked and embedded", this, 199);
          }

          return Embedded ? Localization.LocalizeString("Embedded", this, 200) : Localization.LocalizeString("Linked", this, 201);
        }
      }

      /// <summary>
      /// Returns Name so controls that display items by their ToString show the localized label.
      /// </summary>
      public override string ToString()
      {
        return Name;
      }
    }

    #endregion

    #region Farm

    public void SetFarmFolder()
    {
      using (var rui_farm = new Farm())
      {
        rui_farm.Initialize(false, false);
        // A null or empty result leaves FarmFolder unchanged. Any other result updates it, and
        // OnCancel will then restore the original folder.
        var newFolder = rui_farm.ConfigureFarmFolder(rui_farm.FarmFolder, true, null);
        if (String.IsNullOrEmpty(newFolder))
        {
          return;
        }

        FarmFolder = newFolder;
      }
    }

    public string FarmFolder
    {
      // Null is exposed as an empty string, so the snapshot taken from this getter is never null.
      get { return m_farm_folder ?? String.Empty; }
      set { SetProperty(() => FarmFolder, value, ref m_farm_folder); }
    }

    private string m_original_farm_folder = String.Empty;
    private string m_farm_folder;
    /// <summary>
    /// True until the first activation runs Initialize.
    /// </summary>
    private bool m_initialize = true;

    #endregion Farm

    #region Flamingo preferences

    /// <summary>
    /// These flags raise change notifications through SetProperty, but reach Settings only in
    /// OnApply.
    /// </summary>
    public bool DisplayFlamingoLights
    {
      get { return m_display_flamingo_lights; }
      set { SetProperty(() => DisplayFlamingoLights, value, ref m_display_flamingo_lights); }
    }

    public bool EnablePlantMesh
    {
      get { return m_enable_plant_mesh; }
      set { SetProperty(() => EnablePlantMesh, value, ref m_enable_plant_mesh); }
    }

    public bool EnableQuickPreview
    {
      get { return m_enable_quick_preview; }
      set { SetProperty(() => EnableQuickPreview, value, ref m_enable_quick_preview); }
    }

    public bool ControlPanelAsTabs
    {
      get { return m_control_panel_as_tabs; }
      set { SetProperty(() => ControlPanelAsTabs, value, ref m_control_panel_as_tabs); }
    }

    public bool SaveNativeHistoryFiles
    {
      get { return m_save_native_history_files; }
      set { SetProperty(() => SaveNativeHistoryFiles, value, ref m_save_native_history_files); }
    }

    private bool m_display_flamingo_lights;
    private bool m_enable_plant_mesh;
    private bool m_enable_quick_preview;
    private bool m_control_panel_as_tabs;
    private bool m_save_native_history_files;
    #endregion
  }
}
