using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace Rhino.UI.Help
{
    /// <summary>
    /// A topmost tool window kept off the taskbar. A user close only hides it so it can be reused.
    /// Only CloseHelpContextForm really closes it.
    /// </summary>
    class HelpContextForm : Form
    {

        /// <summary>
        /// These are cached across all instances once found. If the lookup fails they stay null and
        /// the search repeats on the next call.
        /// </summary>
        private static MethodInfo m_LocalizeMethodInfo = null;
        private static MethodInfo m_LocalizeStringMethodInfo = null;
        private bool m_bOkToClose = false;

//  Type:   Rhino.UI.InitializeFormOrUserControlComponent
//  Purpose:  This component is for UI elements to have some consistency
//            behavior stuff. For example; size and locations of
//            forms/usercontrols be saved and restored on dockbars.
        protected object m_InitializeFormOrUserControlComponent = null;

        private IContainer components = null;
        private WebBrowser webBrowser1;

  // Method:   HelpContextForm
  // Class:    Rhino.UI.Help.HelpContextForm
  // Purpose:  Constructor 
  // Input:    none  
  // Output:   System.Windows.HelpContextForm
        public HelpContextForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // InitializeComponent never assigns components, so this always creates the container
            // that Dispose later releases.
            if (null == components)
            {
                components = new System.ComponentModel.Container();
            }

            // A size saved by any earlier instance on closing applies here. Size.Empty keeps the
            // designer size.
            if (m_DefaultHelpContextSize != Size.Empty)
                this.Size = m_DefaultHelpContextSize;

            // if we don't find the component, this code does not get called 
            Type initComponent = GetInitializeFormOrUserControlComponentType();

            // The host type is looked up by name among loaded assemblies. When it is present it
            // gets this form with location and size saving turned off. When it is absent, OnLoad
            // localizes the form instead.
            if (null != initComponent)
            {
                m_InitializeFormOrUserControlComponent = Activator.CreateInstance(initComponent);
                if (null != m_InitializeFormOrUserControlComponent)
                {
                    PropertyInfo property = initComponent.GetProperty("AttachToForm");
                    if (null != property)
                        property.SetValue(m_InitializeFormOrUserControlComponent, this, null);
                    property = initComponent.GetProperty("SaveFormLocationAndSize");
                    if (null != property)
                        property.SetValue(m_InitializeFormOrUserControlComponent, false, null);
                }
            }
        }

  // Method:   OnLoad
  // Class:    Rhino.UI.Help.HelpContextForm
  // Purpose:  Windows will call this method for this form/usercontrol
  // Input:    EventArgs e  
  // Output:   void
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The form localizes itself only without the host component and outside the designer.
            if ((m_InitializeFormOrUserControlComponent == null) && !DesignMode)
                LocalizeForm();
        }

        private void LocalizeForm()
        {
            try
            {
                if (null == m_LocalizeMethodInfo)
                {
                    Type localize = null;
                    Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                    // Rhino.UI.Localization is searched in every loaded assembly before
                    // MIROZO.Localize is tried. The method must take exactly this form's runtime
                    // type.
                    for (int j = 0; (null == localize && j < assemblies.Length); j++)
                        localize = assemblies[j].GetType("Rhino.UI.Localization");
                    if (localize == null)
                    {
                        for (int j = 0; (null == localize && j < assemblies.Length); j++)
                            localize = assemblies[j].GetType("MIROZO.Localize");
                    }

                    if (localize != null)
                        m_LocalizeMethodInfo = localize.GetMethod("LocalizeForm", new Type[] { this.GetType() });
                }

                // A static method is invoked. Failures are swallowed, so the form still shows
                // unlocalized.
                if (m_LocalizeMethodInfo != null)
                    m_LocalizeMethodInfo.Invoke(null, new object[] { this });
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Returns s unchanged when no localizer is found, it returns null, or it throws. The
        /// method name depends on which type was found. Its parameters must be (string, int).
        /// </summary>
        private string LocalizeString(string s, int id)
        {
            string s1 = s;
            try
            {
                if (null == m_LocalizeStringMethodInfo)
                {
                    Type localize = null;
                    Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                    string method_name = "LocalizeString";

                    for (int i = 0; (null == localize && i < assemblies.Length); i++)
                        localize = assemblies[i].GetType("Rhino.UI.Localization");
                    if (null == localize)
                    {
                        method_name = "MIROZOLocalizeString";
                        for (int i = 0; (null == localize && i < assemblies.Length); i++)
                            localize = assemblies[i].GetType("MIROZO.Localize");
                    }

                    if (localize != null)
                        m_LocalizeStringMethodInfo = localize.GetMethod(method_name, new Type[] { s.GetType(), id.GetType() });
                }

                if (m_LocalizeStringMethodInfo != null)
                    s1 = m_LocalizeStringMethodInfo.Invoke(null, new object[] { s, id }) as string ?? s;
            }
            catch (Exception)
            { }
            return s1;
        }

  // Method:   GetInitializeFormOrUserControlComponentType
  // Class:    Rhino.UI.Help.HelpContextForm
  // Purpose:  Get the InitializeFormOrUserControlComponent Type from dll @init
  // Input:    none  
  // Output:   Type
        private Type GetInitializeFormOrUserControlComponentType()
        {
            Type initComponent = null;

            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            // The first loaded assembly defining the type wins.
            for (int i = 0; ((initComponent == null) && (i < assemblies.Length)); i++)
            {
                initComponent = assemblies[i].GetType("Rhino.UI.InitializeFormOrUserControlComponent");
            }
            return initComponent;
        }

        /// <summary>
        /// Shared by all instances and written on every close.
        /// </summary>
        private static Size m_DefaultHelpContextSize = Size.Empty;

  // Method:   ShowHelp
  // Class:    Rhino.UI.Help.HelpContextForm
  // Purpose:  Show help form and associated help given the screen_point and help ID.
  // Input:    string HelpID
  //           Point screen_point  
  // Output:   bool
        public bool ShowHelp(string sID, Point screen_point)
        {
            string sURL = string.Empty;

            // A null or empty ID leaves the URL empty, and SetURL then shows the
            // undocumented-command topic.
            if (!String.IsNullOrEmpty(sID))
            {
                sURL = HelpDictionary.Dictionary.GetCommandUrl(sID);
            }

            SetURL(sURL);

            // The form is pulled back inside the working area at the bottom and right only. For
            // example, bottom 1040, height 400 and Y 800 give Y = 640.
            Screen screen = Screen.FromPoint(screen_point);
            if (screen_point.Y + Height > screen.WorkingArea.Bottom)
            {
                Rectangle rc = screen.WorkingArea;
                screen_point.Y = rc.Bottom - Height;
            }
            if (screen_point.X + this.Width > screen.WorkingArea.Right)
            {
                screen_point.X = screen.WorkingArea.Right - this.Width;
            }

            Location = screen_point;

            // The form is shown non-modal. It is raised and focused on every call because the same
            // form is reused.
            if (!Visible)
            {
                Show();
            }

            BringToFront();
            Focus();

            return Visible;
        }

  // Method:   SetUrlToUndocumentedCommand
  // Class:    Rhino.UI.Help.HelpContextForm
  // Purpose:  Set the url to an undocumented command help topic.
  // Input:    none  
  // Output:   void
        public void SetUrlToUndocumentedCommand()
        {
            SetURL(string.Empty);
        }

        private void SetURL(string sURL)
        {
            if (String.IsNullOrEmpty(sURL))
            {
                // An empty URL falls back to the topic stored under the undocumented key.
                sURL = HelpDictionary.Dictionary.GetCommandUrl(HelpDictionary.Dictionary.UndocumentedURLKey);
            }

            string sHelpFilePath = HelpDictionary.Dictionary.HelpFilePath;

            // With no help file the browser keeps its previous page, but ShowHelp still shows the
            // form.
            if (string.IsNullOrEmpty(sHelpFilePath)) 
                return;

            if (!File.Exists(sHelpFilePath)) 
                return;

            try
            {
                Uri uri = new Uri("mk:@MSITStore:" + sHelpFilePath + "::" + sURL);
                webBrowser1.Url = uri;
            }
            catch (Exception ex)
            {
                // 74 and 75 are the string IDs passed to the localizer along with the fallback
                // text.
                MessageBox.Show(this, LocalizeString("The web browser control threw the following exception:\n", 74) + ex.Message, LocalizeString("Help Context", 75),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }              
        }

  // Method:   CloseHelpContextForm
  // Class:    Rhino.UI.Help.HelpContextForm
  // Purpose:  Close the help form
  // Input:    none  
  // Output:   void
        public void CloseHelpContextForm()
        {
            // The flag must be set before Close, so OnClosing lets the close go through.
            m_bOkToClose = true;
            Close();
        }

  // Method:   OnClosing
  // Class:    Rhino.UI.Help.HelpContextForm
  // Purpose:  Override of the form close, used to hide the form instead of actually closing it as stuff doesn't work well.
  // Input:    CancelEventArgs e  
  // Output:   void
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // base.OnClosing raises Closing first. Unless the close is forced it is cancelled and
            // the form is hidden. The size is saved either way for the next form created.
            if (m_bOkToClose == false)
            {
                e.Cancel = true;
                Hide();
            }

            // save default size.
            m_DefaultHelpContextSize = Size;
        }

  // Method:   Dispose
  // Class:    Rhino.UI.Help.HelpContextForm
  // Purpose:  Free unmanaged resources
  // Input:    bool disposing  
  // Output:   void
        protected override void
        Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // webBrowser1 is in Controls, so the base Form disposal releases it.
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(HelpContextForm));
            this.webBrowser1 = new WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            resources.ApplyResources(this.webBrowser1, "webBrowser1");
            this.webBrowser1.MinimumSize = new Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            // 
            // HelpContextForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.webBrowser1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HelpContextForm";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
