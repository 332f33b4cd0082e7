using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace FlamingoNXtNet
{
    public partial class SelectViewForm : Form
    {
        #region Instance Fields
        /// <summary>
        /// The SetUp component attached to this instance.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        private FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent = null;
        #endregion

        #region Instance Fields
        /// <summary>
        /// The Help component associated with this instance.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        private Rhino.UI.Help.HelpComponent m_HelpComponent = null;
        #endregion

        #region Instance Fields

        private MIROZO.Rhino.MRhinoDoc m_RhinoDoc = null;
        private Guid m_GuidSelectedView = Guid.Empty;
        private string m_sSelectedView = string.Empty;

        #endregion

        #region Instance Constructor
        /// <summary>
        /// The constructor for this Form class.
        /// </summary>
        public SelectViewForm()
        {
            // initialize the Designer generated code for setting up controls and positioning
            InitializeComponent();

            this.listViewViews.Columns[0].Width = this.ClientRectangle.Width;

            if (components == null)
                components = new System.ComponentModel.Container();
            
            this.m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
            this.m_SetUpComponent.AttachedToForm = this;

            this.m_HelpComponent =
                Rhino.UI.Help.HelpComponent.New(this, "IDH_SELECT_VIEW_TO_RENDER", true, components);
        }
        #endregion

        private void SelectViewForm_Load(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                InitializeOutsideDesigner();
            }
        }

        private void InitializeOutsideDesigner()
        {
            try
            {
                if (!this.DesignMode)
                {
                    this.m_RhinoDoc = MIROZO.Rhino.RhUtil.RhinoApp().ActiveDoc();
                    if (m_RhinoDoc != null)
                    {

                        // load active views
                        MIROZO.Rhino.MRhinoView[] archViews = null;
                        m_RhinoDoc.GetViewList(ref archViews, true, false);

                        if (archViews != null)
                        {
                            SortedList<string, Guid> orderedViews = new SortedList<string, Guid>();
                            for (int i = 0; i < archViews.Length; i++)
                            {
                                MIROZO.Rhino.MRhinoView rhinoView = archViews[i];
                                if (rhinoView.RhinoViewType() == MIROZO.Rhino.IRhinoView.rhino_view_type.view_type_model &&
                                    rhinoView.MainViewport() != null)
                                {
                                    Guid viewportId = rhinoView.MainViewport().ViewportId();
                                    if (viewportId != Guid.Empty)
                                        orderedViews.Add(rhinoView.MainViewport().Name(), viewportId);
                                }
                            }

                            foreach (KeyValuePair<string, Guid> pair in orderedViews)
                            {
                                ListViewItem item = this.listViewViews.Items.Add(pair.Key);
                                if (item != null)
                                    item.Tag = pair.Value;
                            }
                        }

                        // load named views
                        using (MIROZO.Rhino.MRhinoDocProperties properties = m_RhinoDoc.Properties())
                        {
                             if ( properties != null)
                            {
                                SortedList<string, Guid> orderedViews = new SortedList<string, Guid>();
                                int iIndex = 0;
                                MIROZO.OpenNURBS.IOn3dmView rhinoView = null;
                                while ((rhinoView = properties.NamedView(iIndex++)) != null)
                                {
                                    orderedViews.Add(rhinoView.m_name, rhinoView.m_vp.ViewportId());
                                }

                                foreach (KeyValuePair<string, Guid> pair in orderedViews)
                                {
                                    ListViewItem item = this.listViewViews.Items.Add(FlamingoNXtNet.UI.Localization.LocalizeString("Named view: ", 952) + pair.Key);
                                    if (item != null)
                                        item.Tag = pair.Value;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        
        private void listViewViews_SizeChanged(object sender, EventArgs e)
        {
            if (this.listViewViews.Columns.Count > 0)
                this.listViewViews.Columns[0].Width = this.listViewViews.ClientRectangle.Width;
        }

        private void SelectViewForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            bool bConfirmed = (DialogResult == DialogResult.OK);
            DialogResult = DialogResult.Cancel;

            if (bConfirmed && this.listViewViews.SelectedItems.Count > 0)
            {
                Guid guidSelectedView = (Guid)this.listViewViews.SelectedItems[0].Tag;
                m_GuidSelectedView = guidSelectedView;
                m_sSelectedView = this.listViewViews.SelectedItems[0].Text;
                DialogResult = DialogResult.OK;
            }
        }

        private void listViewViews_DoubleClick(object sender, EventArgs e)
        {
            if (this.listViewViews.SelectedItems.Count > 0)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        public string SelectedViewName
        {
            get { return m_sSelectedView; }
        }

        public Guid SelectedViewGuid
        {
            get { return m_GuidSelectedView; }
        }
    }
}
