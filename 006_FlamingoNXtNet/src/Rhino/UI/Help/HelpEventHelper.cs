/*
 * Builds two lookup tables from text resources embedded in the executing assembly, one from help
 * keys to numeric topic IDs and one from help keys to link targets, and opens help through them.
 * HelpDictionary is a single instance created on first access. Its constructor loads both tables,
 * and InitializePlugIn switches to other resource names and reloads them. DoHelp and DoHelpURL
 * resolve a key, send unknown keys to the undocumented keys, and then either show the help file or
 * pass a numeric ID to the host. HelpEventHelper stores help topics and tooltip text for each
 * control and subscribes each control's events only when the control is first registered.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Rhino.UI.Help
{
  sealed class HelpDictionary
  {
    #region private constants
    /// <summary>
    /// These names are matched as substrings of manifest resource names, so the assembly's
    /// namespace prefix does not have to be included.
    /// </summary>
    private string m_sHelpIDResource = ".rhinohelp.h";
    private string m_sHelpLinksResource = ".help_links.h";
    private string m_sUndocumentedCommandKey = "IDH_UNDOCUMENTED_COMMAND";
    private string m_sUndocumentedURLKey = "UNDOCUMENTED";
    #endregion

    #region private members
    private string m_sHelpPath;
    /// <summary>
    /// Maps a help key to a numeric topic ID, filled from #define lines.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, uint> m_DictionaryHelpIDs = new System.Collections.Generic.Dictionary<string, uint>();
    /// <summary>
    /// Maps a help key to a link target, filled from RH_HELPCOMMAND_LINK lines.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, string> m_DictionaryHelpLinks = new System.Collections.Generic.Dictionary<string, string>();
    #endregion

    #region singleton
    private static HelpDictionary m_HelpDictionary;
    private HelpDictionary() 
    {
      LoadHelpIDs();
      LoadHelpLinks();
    }

    public static HelpDictionary Dictionary
    {
      // The instance is built on first access, and its constructor loads both tables using the
      // default resource names above.
      get { return m_HelpDictionary ?? (m_HelpDictionary = new HelpDictionary()); }
    }
    #endregion

    public void InitializePlugIn(string help_file_path, string embedded_help_id_resource, string embedded_help_links_resource, string undocumented_command_key, string undocumented_url_key)
    {
      m_sHelpPath = help_file_path;
      m_sHelpIDResource = embedded_help_id_resource;
      m_sHelpLinksResource = embedded_help_links_resource;
      m_sUndocumentedCommandKey = undocumented_command_key;
      m_sUndocumentedURLKey = undocumented_url_key;

      // Both tables are reloaded after every name is replaced, so they reflect only the new
      // resources.
      LoadHelpIDs();
      LoadHelpLinks();
    }

    private void LoadHelpIDs()
    {
      m_DictionaryHelpIDs.Clear();
      if (null != m_DictionaryHelpIDs && m_DictionaryHelpIDs.Count < 1)
      {
        var myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
        string[] resources = myAssembly.GetManifestResourceNames();
        string resource = string.Empty;
        // The first resource whose name contains the configured string is used, and any later
        // matches are ignored.
        for (int i = 0; string.IsNullOrEmpty(resource) && i < resources.Length; i++)
        {
          if (resources[i].Contains(m_sHelpIDResource))
            resource = resources[i];
        }

        if (!string.IsNullOrEmpty(resource))
        {
          var stream = myAssembly.GetManifestResourceStream(resource);
          if (null != stream)
          {
            var reader = new System.IO.StreamReader(stream);
            string file = reader.ReadToEnd();
            if (!string.IsNullOrEmpty(file))
            {
              var lines = file.Split(new char[] { '\n' });
              if (null != lines)
              {
                var sSpaceTabReturn = new char[] { ' ', '\t', '\r' };
                for (int i = 0; i < lines.Length; i++)
                {
                  // Example: "#define IDH_LINE 1234" splits into three terms and maps IDH_LINE to
                  // 1234. Every separator causes a split, so two spaces in a row produce an empty
                  // term and the line is skipped. A trailing \r only adds an empty term at the
                  // end.
                  var terms = lines[i].Split(sSpaceTabReturn);
                  if (terms.Length >= 3)
                  {
                    if (0 == string.Compare("#define", terms[0], false))
                    {
                      if (!string.IsNullOrEmpty(terms[1]) && !string.IsNullOrEmpty(terms[2]))
                      {
                        // A repeated key makes Add throw, and the catch keeps the first value. IDs
                        // that are not numeric, or are negative, fail TryParse and are skipped.
                        try
                        {
                          uint uIDValue;
                          if (uint.TryParse(terms[2], out uIDValue))
                            m_DictionaryHelpIDs.Add(terms[1], uIDValue);
                        }
                        catch { }
                      }
                    }
                  }
                }
              }
            }
            reader.Close();
          }
        }
      }
    }

    private void LoadHelpLinks()
    {
      m_DictionaryHelpLinks.Clear();
      if (null != m_DictionaryHelpIDs && m_DictionaryHelpLinks.Count < 1)
      {
        var myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
        string[] resources = myAssembly.GetManifestResourceNames();
        string resource = string.Empty;
        for (int i = 0; string.IsNullOrEmpty(resource) && i < resources.Length; i++)
        {
          if (resources[i].Contains(m_sHelpLinksResource))
            resource = resources[i];
        }

        if (!string.IsNullOrEmpty(resource))
        {
          var stream = myAssembly.GetManifestResourceStream(resource);
          if (null != stream)
          {
            var reader = new System.IO.StreamReader(stream);
            string file = reader.ReadToEnd();
            if (!string.IsNullOrEmpty(file))
            {
              var lines = file.Split(new char[] { '\n' });
              var sSpaceCommaTabReturn = new char[] { '(', ')', ' ', ',', '\t', '\r' };
              for (int i = 0; i < lines.Length; i++)
              {
                // Example: "RH_HELPCOMMAND_LINK( Key, target.htm )" splits into the name, empty,
                // Key, empty, target.htm and empty, so Key maps to target.htm. The checks require
                // term indexes 1, 3 and 5 to be empty, so only this layout of single delimiters
                // passes. Any other spacing shifts the terms and the line is skipped.
                var terms = lines[i].Split(sSpaceCommaTabReturn);
                if (terms.Length >= 6)
                {
                  // #define RH_HELPCOMMAND_LINK(GroupName,HelpTopicID,HelpFile,LinkWindow,Link) L""
                  if (0 == string.Compare("RH_HELPCOMMAND_LINK", terms[0], false))
                  {
                    if (string.IsNullOrEmpty(terms[1]) && 
                        !string.IsNullOrEmpty(terms[2]) && 
                        string.IsNullOrEmpty(terms[3]) && 
                        !string.IsNullOrEmpty(terms[4]) && 
                        string.IsNullOrEmpty(terms[5]))
                    {
                      try
                      {
                        // If a key is already present, it keeps its first target.
                        if (!m_DictionaryHelpLinks.ContainsKey(terms[2]))
                          m_DictionaryHelpLinks.Add(terms[2], terms[4]);
                      }
                      catch { }
                    }
                  }
                }
              }
            }
            reader.Close();
          }
        }
      }
    }

    /// <summary>
    /// When no path has been set, this falls back to the host's help file path. An empty result is
    /// not cached, so the lookup is repeated on later reads.
    /// </summary>
    public string HelpFilePath
    {
      get
      {
        if (string.IsNullOrEmpty(m_sHelpPath))
          m_sHelpPath = GetRhinoHelpFilePath();
        return m_sHelpPath;
      }
      set { m_sHelpPath = value; }
    }

    /// <summary>
    /// Reads the static HelpFilePath property of Rhino.ApplicationSettings.FileSettings by
    /// reflection, from the first loaded assembly whose full name contains "RhinoCommon". The loop
    /// stops at that assembly even if the type is not in it. An empty string is returned when the
    /// type or the property is not found.
    /// </summary>
    private static string GetRhinoHelpFilePath()
    {
      Type type = null;
      var domainAssemblies = AppDomain.CurrentDomain.GetAssemblies();
      for (int i = 0; null == type && i < domainAssemblies.Length; i++)
      {
        if (domainAssemblies[i].FullName.Contains("RhinoCommon"))
        {
          type = domainAssemblies[i].GetType("Rhino.ApplicationSettings.FileSettings");
          break;
        }
      }

      if (null != type)
      {
        var property_info = type.GetProperty("HelpFilePath");
        if (null != property_info)
          return (string)property_info.GetValue(null, null);
      }

      return string.Empty;
    }

    public string GetCommandUrl(string sID)
    {
      string sReturnMe = string.Empty;

      if (m_DictionaryHelpLinks.ContainsKey(sID))
      {
        string sHelpFilePath = HelpFilePath;
        // If the path matches the host's help file, ignoring case, the bare link is returned. Any
        // other file gets the compiled-help prefix, for example x.chm with cmd.htm gives
        // mk:@MSITStore:x.chm::cmd.htm. Keys not in the links table return an empty string.
        if( 0 != string.Compare(sHelpFilePath, GetRhinoHelpFilePath(), StringComparison.InvariantCultureIgnoreCase))
            sReturnMe = "mk:@MSITStore:" + sHelpFilePath + "::";
        sReturnMe += m_DictionaryHelpLinks[sID];
      }
      return sReturnMe;
    }

    /// <summary>
    /// Brings up the help shown when the user requests help on a topic. Uses the help file
    /// topic requested clicked on.
    /// </summary>
    /// <param name="sHelpTopicID">The topic shown when the user requests help on a topic.</param>
    /// <returns></returns>
    public bool DoHelp(string sHelpTopicID)
    {
      return DoHelp(null, sHelpTopicID);
    }

    public bool DoHelp(Control parent, string sHelpTopicID)
    {
      bool rc = false;
      try
      {
        string sHelpID = sHelpTopicID;
        // A non-empty key that is in neither table is replaced by the undocumented URL key if the
        // links table has it, and otherwise by the undocumented command key. An empty key is left
        // unchanged and opens the table of contents.
        if (!string.IsNullOrEmpty(sHelpID) && !m_DictionaryHelpIDs.ContainsKey(sHelpID) && !m_DictionaryHelpLinks.ContainsKey(sHelpID))
          sHelpID = m_DictionaryHelpLinks.ContainsKey(UndocumentedURLKey) ? UndocumentedURLKey : UndocumentedCommandKey;

        var hn = System.Windows.Forms.HelpNavigator.TableOfContents;
        uint topicID = 0;
        string url = null;
        if (!string.IsNullOrEmpty(sHelpID))
        {
          // When a key is in both tables, the link entry is used instead of the numeric ID.
          if (m_DictionaryHelpLinks.ContainsKey(sHelpID))
          {
            url = m_DictionaryHelpLinks[sHelpID];
            hn = System.Windows.Forms.HelpNavigator.Topic;
          }
          else if (m_DictionaryHelpIDs.ContainsKey(sHelpID))
          {
            uint id = m_DictionaryHelpIDs[sHelpID];
            // This comparison is case-sensitive, unlike the one in GetCommandUrl, so paths that
            // differ only in case take the explicit-file branch.
            if (0 == string.Compare(GetRhinoHelpFilePath(), HelpFilePath, false))
            {
              // the command help file is rhino's help file, so we can call DoHelp directly
              return MIROZO.Rhino.RhUtil.RhinoApp().DoHelp(id);
            }
            else
            {
              // the command help file isn't rhino's help file, so we can call ShowHelp with explicit help file
              topicID = id;
              hn = System.Windows.Forms.HelpNavigator.TopicId;
            }
          }
        }
        // When there is no link, the numeric ID is passed as text. If no key resolved, this is "0"
        // with the table-of-contents navigator.
        object helpObject = string.IsNullOrEmpty(url) ? topicID.ToString() : url;
        string sHelpFile = HelpFilePath;
        System.Windows.Forms.Help.ShowHelp(parent, sHelpFile, hn, helpObject);
        // rc is set only after ShowHelp returns, so any exception from the lookup or the help call
        // makes the method return false.
        rc = true;
      }
      catch (Exception ) { }
      return rc;
    }

    /// <summary>
    /// Displays an item in a documentation viewer such as a Help file.
    /// </summary>
    /// <param name="parent">The control that owns the help window.</param>
    /// <param name="helpLinkID">The help link ID.</param>
    /// <returns>true if successful.</returns>
    public bool DoHelpURL(Control parent, string helpLinkID)
    {
      var rc = false;

      try
      {
        if (!string.IsNullOrEmpty(helpLinkID))
        {
          string helpID = helpLinkID;
          // Only the links table is consulted here. An unknown key falls back to the undocumented
          // URL key, and if that key is missing as well, nothing is shown and false is returned.
          if (!m_DictionaryHelpLinks.ContainsKey(helpID))
            helpID = UndocumentedURLKey;

          if (m_DictionaryHelpLinks.ContainsKey(helpID))
          {
            string sHelpFile = HelpFilePath;
            System.Windows.Forms.Help.ShowHelp(parent, sHelpFile, System.Windows.Forms.HelpNavigator.Topic, m_DictionaryHelpLinks[helpID]);

            rc = true;
          }
        }
      }
      catch (Exception)
      {
      }
      return rc;
    }

    public string FormatCommandNameHelpID(string commandName)
    {
      // Example: "Line" becomes IDH_LINE_COMMAND. A null name throws.
      return ("IDH_" + commandName.ToUpper() + "_COMMAND");
    }

    public string UndocumentedCommandKey
    {
      get { return m_sUndocumentedCommandKey; }
    }

    public string UndocumentedURLKey
    {
      get { return m_sUndocumentedURLKey; }
    }
  }

  /// <summary>
  /// A class to provide quick and easy walkthrough help and tooltips
  /// </summary>
  class HelpEventHelper : System.Windows.Forms.ToolTip
  {
    /// <summary>
    /// Maps a control to its help topic. A control's HelpRequested event is subscribed only once,
    /// when the control is first added.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<Control, string> m_HelpDictionary = new System.Collections.Generic.Dictionary<Control, string>();
    /// <summary>
    /// Maps a control to its most recent tooltip text. MouseLeave is subscribed once per control.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<Control, string> m_ToolTipDictionary = new System.Collections.Generic.Dictionary<Control, string>();

    /// <summary>
    /// A modification of the standard ToolTip class for displaying custom tooltips
    /// and help requests
    /// </summary>
    public HelpEventHelper(IContainer container) : base(container) { }

    /// <summary>
    /// Associates a control with a help request
    /// </summary>
    public void AddHelpRequest(Control control, string sHelpTopicID)
    {
      if (null != control && !string.IsNullOrEmpty(sHelpTopicID))
      {
        // Registering a control again only replaces its topic, so the handler is never attached
        // twice.
        if (m_HelpDictionary.ContainsKey(control))
          m_HelpDictionary[control] = sHelpTopicID;
        else
        {
          m_HelpDictionary.Add(control, sHelpTopicID);
          control.HelpRequested += control_HelpRequested;
        }
      }
    }

    public bool ShowHelp(string sHelpTopicID, Control control, HelpEventArgs hlpevent)
    {
      bool rc = false;
      if (!string.IsNullOrEmpty(sHelpTopicID) && null != control)
      {
        if (!m_HelpDictionary.ContainsKey(control))
          AddHelpRequest(control, sHelpTopicID);
        // hlpevent must not be null here. Marking it handled stops the default WinForms help
        // processing, and help then opens without a parent control.
        hlpevent.Handled = true; //let the standard help requester know that we've handled this one.
        rc = HelpDictionary.Dictionary.DoHelp(sHelpTopicID);
      }
      return rc;
    }

    /// <summary>
    /// A custom HelpRequest handler
    /// </summary>
    private void control_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
      var control = sender as Control;
      // Only controls registered through AddHelpRequest have a topic here. The stored topic is
      // passed back to ShowHelp, which finds the control already registered.
      if (null != control && m_HelpDictionary.ContainsKey(control))
        ShowHelp(m_HelpDictionary[control], control, hlpevent);
    }

    /// <summary>
    /// Displays a tooltip next to the cursor
    /// </summary>
    public bool ShowToolTip(Control control, string sToolTip, int x, int y)
    {
      return ShowToolTip(control, sToolTip, new Point(x, y));
    }

    /// <summary>
    /// Displays a tooltip next to the cursor
    /// </summary>
    public bool ShowToolTip(Control control, string sToolTip, Point point)
    {
      if (!string.IsNullOrEmpty(sToolTip) && null != control)
      {
        if (m_ToolTipDictionary.ContainsKey(control))
          m_ToolTipDictionary[control] = sToolTip;
        else
        {
          m_ToolTipDictionary.Add(control, sToolTip);
          control.MouseLeave += control_MouseLeave;
        }
        // ToolTip.Show treats the point as relative to the control's client area.
        Show(sToolTip, control, point);
      }
      return false;
    }

    /// <summary>
    /// A MouseLeave handler for hiding any active tooltips when the mouse leaves a control.
    /// In general, there's no need to call this yourself.
    /// </summary>
    private void control_MouseLeave(object sender, EventArgs e)
    {
      // Hides whatever this helper is showing for the control the mouse has left. The stored text
      // stays in the dictionary.
      var control = sender as Control;
      if( null != control)
        Hide(control);
    }
  }
}
