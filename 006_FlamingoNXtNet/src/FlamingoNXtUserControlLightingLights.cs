using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using MIROZO.Rhino;
using MIROZO.OpenNURBS;
using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
  /// <summary>
  /// The Lights page of the lighting panel: the document's lights and the objects tagged as lights,
  /// each with whether it is on, its name and its watts. A row's check box turns its light on or
  /// off; Properties (or a double click) edits the selected lights in the light edit form.
  /// </summary>
  public class FlamingoNXtUserControlLightingLights : UserControl
  {
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected bool m_bSuspendControlNotify;

    public FlamingoNXtUserControlLightingLights()
    {
      InitializeComponent();
      // The list follows the light table: lights added, deleted or changed.
      MRhinoEventWatcher.LightTableChange += (event_type, light_table, light_index, old_settings) =>
      {
        if (!m_bSuspendControlNotify)
        {
          CFlamingoNXtArDoc doc = Util.ActiveDoc();
          ResetControls(ref doc);
        }
      };
      // And the host's new document, active by then (the plug-in's document, and its new-document
      // event, can be made while the closing document is still the active one).
      MRhinoEventWatcher.NewDocument += (rhinoDoc) =>
      {
        CFlamingoNXtArDoc doc = Util.ActiveDoc();
        ResetControls(ref doc);
      };
    }

    /// <summary>A row for each light and each object tagged as a light, read as the light edit form reads them.</summary>
    public void ResetControls(ref CFlamingoNXtArDoc doc)
    {
      MRhinoDoc rhinoDoc = (doc == null) ? null : doc.RhinoDoc;
      if (rhinoDoc == null)
        return;
      m_bSuspendControlNotify = true;
      LightList.Items.Clear();
      foreach (MRhinoObject obj in new MRhinoObjectIterator(rhinoDoc, IRhinoObjectIterator.object_state.normal_objects))
      {
        CFlamingoNXtArLightCompare light = new CFlamingoNXtArLightCompare();
        if (!light.FromRhinoObject(obj))
          continue;
        ListViewItem item = LightList.Items.Add(string.IsNullOrEmpty(light.Name) ? Localization.LocalizeString("Unnamed", 583) : light.Name);
        item.Checked = light.On > 0;
        item.Tag = obj.ModelObjectId();
        item.SubItems.Add(string.Format("{0:G}", light.Watts));
      }
      buttonProperties.Enabled = false;
      m_bSuspendControlNotify = false;
    }

    /// <summary>A light is turned on or off in the light table; a tagged object in its light data.</summary>
    private void LightList_ItemChecked(object sender, ItemCheckedEventArgs e)
    {
      MRhinoDoc doc = m_bSuspendControlNotify ? null : RhUtil.RhinoApp().ActiveDoc();
      MRhinoObject obj = (doc == null) ? null : doc.LookupObject((Guid)e.Item.Tag);
      if (obj == null)
        return;
      m_bSuspendControlNotify = true;
      MRhinoLight rhinoLight = MRhinoLight.Cast(obj);
      CFlamingoNXtLightUserData data = Util.GetLightUserData(obj);
      if (rhinoLight != null)
      {
        OnLight light = new OnLight(rhinoLight.Light());
        light.m_bOn = e.Item.Checked;
        doc.m_light_table.ModifyLight(light, light.LightIndex());
      }
      else if (data != null && data.FlamingoNXtArLight != null)
      {
        // The object's light data is duplicated, changed and attached again, never edited in place.
        data = data.Duplicate();
        data.FlamingoNXtArLight.On = e.Item.Checked;
        Util.AttachUserData(new MRhinoObjRef(obj), data);
      }
      CFlamingoNXtArDoc arDoc = Util.ActiveDoc();
      if (arDoc != null)
        arDoc.ModifiedFlags.SetLightFlags(true);
      m_bSuspendControlNotify = false;
    }

    private void LightList_SelectedIndexChanged(object sender, EventArgs e)
    {
      buttonProperties.Enabled = LightList.SelectedItems.Count > 0;
    }

    /// <summary>The selected lights in the light edit form; the rows show what its OK wrote.</summary>
    private void buttonProperties_Click(object sender, EventArgs e)
    {
      MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
      List<Guid> ids = new List<Guid>();
      foreach (ListViewItem item in LightList.SelectedItems)
        ids.Add((Guid)item.Tag);
      // The form takes a document and at least one light.
      if (doc == null || ids.Count < 1)
        return;
      using (FlamingoNXtLightEditForm form = new FlamingoNXtLightEditForm(doc, ids))
      {
        if (DialogResult.OK == form.ShowDialog(this))
        {
          CFlamingoNXtArDoc arDoc = Util.ActiveDoc();
          ResetControls(ref arDoc);
        }
      }
    }

    #region Designer

    private ListView LightList;
    private ColumnHeader columnHeaderName;
    private ColumnHeader columnHeaderWatts;
    private Button buttonProperties;

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtUserControlLightingLights));
      this.LightList = new System.Windows.Forms.ListView();
      this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderWatts = new System.Windows.Forms.ColumnHeader();
      this.buttonProperties = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // LightList
      // 
      resources.ApplyResources(this.LightList, "LightList");
      this.LightList.CheckBoxes = true;
      this.LightList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderWatts});
      this.LightList.FullRowSelect = true;
      this.LightList.HideSelection = false;
      this.LightList.Name = "LightList";
      this.LightList.View = System.Windows.Forms.View.Details;
      this.LightList.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.LightList_ItemChecked);
      this.LightList.SelectedIndexChanged += new System.EventHandler(this.LightList_SelectedIndexChanged);
      this.LightList.DoubleClick += new System.EventHandler(this.buttonProperties_Click);
      // 
      // columnHeaderName
      // 
      resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
      // 
      // columnHeaderWatts
      // 
      resources.ApplyResources(this.columnHeaderWatts, "columnHeaderWatts");
      // 
      // buttonProperties
      // 
      resources.ApplyResources(this.buttonProperties, "buttonProperties");
      this.buttonProperties.Name = "buttonProperties";
      this.buttonProperties.Click += new System.EventHandler(this.buttonProperties_Click);
      // 
      // FlamingoNXtUserControlLightingLights
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.LightList);
      this.Controls.Add(this.buttonProperties);
      this.Name = "FlamingoNXtUserControlLightingLights";
      this.ResumeLayout(false);
    }

    #endregion Designer
  }
}
