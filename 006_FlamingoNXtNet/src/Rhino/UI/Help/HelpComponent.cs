/*
 * Links controls to help topic IDs and answers each control's HelpRequested event. Rhino topics
 * are passed to HelpDictionary.Dictionary.DoHelp. Local topics open in one HelpContextForm, which
 * is created on first use and then reused. New checks its arguments, joins the container and
 * registers a control in one of the two dictionaries. Dispose closes the form and nulls both
 * dictionaries, so no Add or Show call may follow it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System;
using System.Drawing;

namespace Rhino.UI.Help
{
    class HelpComponent : Component
    {
        private HelpContextForm m_HelpContextForm = null;
        private IContainer components = null;
        /// <summary>
        /// Controls whose topics are shown locally in the help form.
        /// </summary>
        private Dictionary<Control, string> m_HelpDictionary = new Dictionary<Control, string>();
        /// <summary>
        /// Controls whose topics go to Rhino help.
        /// </summary>
        private Dictionary<Control, string> m_RhinoHelpDictionary = new Dictionary<Control, string>();

  // Method:   static New
  // Class:    Rhino.UI.Help.HelpComponent
  // Purpose:  Constructor 
  // Input:    Control control
  //           string sHelpTopicID
  //           bool bDoRhinoHelp
  //           IContainer container  
  // Output:   HelpComponent
        public static HelpComponent New(Control control, string sHelpTopicID, bool bDoRhinoHelp, IContainer container)
        {
            // The constructor is private, so every instance comes through here.
            return new HelpComponent(control, sHelpTopicID, bDoRhinoHelp, container);
        }


        private HelpComponent(Control control, string sHelpTopicID, bool bDoRhinoHelp, IContainer container)
        {
            if (control == null)
            {
                throw (new ArgumentNullException("control"));
            }
            if (container == null)
            {
                throw (new ArgumentNullException("container"));
            }

            // Once in the container, this component is disposed when the container is, which also
            // closes the help form.
            container.Add(this);

            InitializeComponent();

            // A null or empty topic ID registers nothing, but the component stays in the
            // container.
            if (bDoRhinoHelp)
            {
                AddRhinoHelpRequest(control, sHelpTopicID);
            }
            else
            {
                AddHelpRequest(control, sHelpTopicID);
            }
        }

  // Method:   Dispose
  // Class:    Rhino.UI.Help.HelpComponent
  // Purpose:  Frees unmanaged resources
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

            base.Dispose(disposing);

            // CloseHelpContextForm sets the flag that lets the form really close; a plain Close
            // would only hide it.
            if (m_HelpContextForm != null)
            {
                m_HelpContextForm.CloseHelpContextForm();
            }
            m_HelpContextForm = null;

            m_HelpDictionary.Clear();
            m_HelpDictionary = null;

            m_RhinoHelpDictionary.Clear();
            m_RhinoHelpDictionary = null;
        }

        public void AddHelpRequest(Control control, string sHelpTopicID)
        {
            if ((control != null) && !String.IsNullOrEmpty(sHelpTopicID))
            {
                // Deal with multi-added ID
                if (m_HelpDictionary.ContainsKey(control))
                {
                    m_HelpDictionary[control] = sHelpTopicID; //forcefully replace the data
                }
                else
                {
                    // Subscribing only on first add means re-adding a control changes its topic
                    // without a second handler call.
                    m_HelpDictionary.Add(control, sHelpTopicID);
                    control.HelpRequested += new HelpEventHandler(OnHelpRequested);
                }
            }
        }


        public void AddRhinoHelpRequest(Control control, string sHelpTopicID)
        {
            if ((control != null) && !String.IsNullOrEmpty(sHelpTopicID))
            {
                // Deal with multi-added ID
                if (m_RhinoHelpDictionary.ContainsKey(control))
                {
                    m_RhinoHelpDictionary[control] = sHelpTopicID; //forcefully replace the data
                }
                else
                {
                    m_RhinoHelpDictionary.Add(control, sHelpTopicID);
                    // A control registered in both dictionaries holds two subscriptions, and
                    // OnHelpRequested runs once for each.
                    control.HelpRequested += new HelpEventHandler(OnHelpRequested);
                }
            }
        }


        public bool ShowHelp(Control control, Point screen_point)
        {
            bool rc = false;
            // Any exception from creating or showing the form yields false, so the caller leaves
            // the event unhandled.
            try
            {
                if (control != null)
                {
                    if (m_HelpDictionary.ContainsKey(control))
                    {
                        // The form's OnClosing hides it instead of closing it, so this one window
                        // serves later requests.
                        if (m_HelpContextForm == null)
                        {
                            m_HelpContextForm = new HelpContextForm();
                        }

                        if (m_HelpContextForm != null)
                        {
                            // The form turns the ID into a page through HelpDictionary and shifts
                            // itself to stay inside the working area. rc tells whether the form
                            // ends up visible.
                            rc = m_HelpContextForm.ShowHelp(m_HelpDictionary[control], screen_point);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return rc;
        }

        public bool ShowRhinoHelp(Control control, Point screen_point)
        {
            bool rc = false;
            if (control != null)
            {
                if (m_RhinoHelpDictionary.ContainsKey(control))
                {
                    // This call has no try block, so an exception from DoHelp reaches the
                    // HelpRequested caller.
                    rc = HelpDictionary.Dictionary.DoHelp(m_RhinoHelpDictionary[control]);
                }
            }

            return rc;
        }

        private void OnHelpRequested(Object sender, HelpEventArgs hlpevent)
        {
            Control myControl = sender as Control;
            // Local help is placed at the current Control.MousePosition, not at hlpevent.MousePos.
            // If both lookups return false, Handled stays false and the event goes on unhandled.
            if (myControl != null)
            {
                // try rhino first, if no help found, go with local
                hlpevent.Handled = ShowRhinoHelp(myControl, hlpevent.MousePos) || ShowHelp(myControl, Control.MousePosition);
            }
        }

        /// <summary>
        /// Dispose(true) disposes this container.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
