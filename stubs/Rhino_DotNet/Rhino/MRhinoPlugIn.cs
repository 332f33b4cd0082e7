// Stand-in for the host's older .NET SDK: the plug-in base classes (MRhinoPlugIn, MRhinoUtilityPlugIn) and
// their attributes. An older-SDK plug-in is a plug-in of the host stand-in: the host loads it, calls it
// when documents are saved and opened, and asks it for its option and object property pages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MIROZO.OpenNURBS;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.PlugIns;
using Rhino.UI;

namespace MIROZO.Rhino
{
  public abstract class MRhinoPlugIn : PlugIn
  {
    /// <summary>The host knows the plug-in by the id the plug-in gives.</summary>
    protected MRhinoPlugIn()
    {
      Id = PlugInID();
    }

    public abstract Guid PlugInID();

    public abstract string PlugInName();

    public abstract string PlugInVersion();

    public virtual object GetPlugInObjectInterface(ref Guid iid)
    {
      return null;
    }

    /// <summary>1: loaded, 0: do not load, -1: remove.</summary>
    public virtual int OnLoadPlugIn()
    {
      return 1;
    }

    public virtual void OnUnloadPlugIn()
    {
    }

    public virtual void SaveProfile(string lpszSection, ref MRhinoProfileContext pc)
    {
    }

    public virtual bool CallWriteDocument(IRhinoFileWriteOptions options)
    {
      return false;
    }

    public virtual bool WriteDocument(MRhinoDoc doc, OnBinaryArchive archive, IRhinoFileWriteOptions options)
    {
      return true;
    }

    public virtual bool ReadDocument(MRhinoDoc doc, OnBinaryArchive archive, IRhinoFileReadOptions options)
    {
      return true;
    }

    /// <summary>
    /// Nothing in this stub calls this method, so its pages never appear; the SDK's host calls it
    /// when the document properties dialog opens.
    /// </summary>
    public virtual void AddPagesToDocumentPropertiesDialog(MRhinoDoc doc, IWin32Window hwndParent, List<MRhinoOptionsDialogPage> pages)
    {
    }

    public virtual void AddPagesToOptionsDialog(IWin32Window hwndParent, List<MRhinoOptionsDialogPage> pages)
    {
    }

    public virtual void AddPagesToObjectPropertiesDialog(List<MRhinoObjectPropertiesDialogPage> pages)
    {
    }

    protected override LoadReturnCode OnLoad(ref string errorMessage)
    {
      int rc = OnLoadPlugIn();
      return 1 == rc ? LoadReturnCode.Success : 0 == rc ? LoadReturnCode.ErrorShowDialog : LoadReturnCode.ErrorNoDialog;
    }

    /// <summary>On the host's shutdown: the profile is saved, then the plug-in unloads.</summary>
    protected override void OnShutdown()
    {
      MRhinoProfileContext pc = new MRhinoProfileContext();
      SaveProfile(PlugInName(), ref pc);
      OnUnloadPlugIn();
    }

    /// <summary>
    /// Only the selected-objects flag is carried over here, so the SDK's other write modes always
    /// stay unset.
    /// </summary>
    private static IRhinoFileWriteOptions Options(FileWriteOptions options)
    {
      IRhinoFileWriteOptions o = new IRhinoFileWriteOptions();
      if (options.WriteSelectedObjectsOnly)
        o.m_modes.Add(IRhinoFileWriteOptions.ModeFlag.SelectedMode);
      return o;
    }

    protected override bool ShouldCallWriteDocument(FileWriteOptions options)
    {
      return CallWriteDocument(Options(options));
    }

    /// <summary>What the plug-in writes into its archive is its data in the host's document file.</summary>
    protected override void WriteDocument(RhinoDoc doc, BinaryArchiveWriter archive, FileWriteOptions options)
    {
      if (!WriteDocument(MRhinoDoc.Wrap(doc), new OnBinaryArchive(archive), Options(options)))
        RhinoApp.WriteLine("{0} could not write its document data.", PlugInName());
    }

    protected override void ReadDocument(RhinoDoc doc, BinaryArchiveReader archive, FileReadOptions options)
    {
      IRhinoFileReadOptions o = new IRhinoFileReadOptions();
      if (options.NewMode)
        o.m_modes.Add(IRhinoFileReadOptions.ModeFlag.NewMode);
      if (options.OpenMode)
        o.m_modes.Add(IRhinoFileReadOptions.ModeFlag.OpenMode);
      if (options.ImportMode)
        o.m_modes.Add(IRhinoFileReadOptions.ModeFlag.ImportMode);
      if (options.ImportReferenceMode)
        o.m_modes.Add(IRhinoFileReadOptions.ModeFlag.ImportReferenceMode);
      if (options.InsertMode)
        o.m_modes.Add(IRhinoFileReadOptions.ModeFlag.InsertMode);
      if (!ReadDocument(MRhinoDoc.Wrap(doc), new OnBinaryArchive(archive), o))
        RhinoApp.WriteLine("{0} could not read its document data.", PlugInName());
    }

    protected override void OptionsDialogPages(List<OptionsDialogPage> pages)
    {
      List<MRhinoOptionsDialogPage> old = new List<MRhinoOptionsDialogPage>();
      AddPagesToOptionsDialog(RhUtil.RhinoApp().MainWnd(), old);
      pages.AddRange(old.Select(p => (OptionsDialogPage)new OptionsPageBridge(p)));
    }

    protected override void ObjectPropertiesPages(List<ObjectPropertiesPage> pages)
    {
      List<MRhinoObjectPropertiesDialogPage> old = new List<MRhinoObjectPropertiesDialogPage>();
      AddPagesToObjectPropertiesDialog(old);
      pages.AddRange(old.Select(p => (ObjectPropertiesPage)new ObjectPageBridge(p)));
    }

    /// <summary>The loaded older-SDK plug-in with this id, loading it through the host when it is installed.</summary>
    internal static MRhinoPlugIn Load(Guid id)
    {
      MRhinoPlugIn plugin = Find(id) as MRhinoPlugIn;
      if (null == plugin && LoadPlugIn(id))
        plugin = Find(id) as MRhinoPlugIn;
      return plugin;
    }

    internal static MRhinoPlugIn FromAssembly(Assembly assembly)
    {
      return LoadedPlugIns.OfType<MRhinoPlugIn>().FirstOrDefault(p => p.GetType().Assembly == assembly);
    }

    /// <summary>An options page of the older SDK in the host's options dialog.</summary>
    private class OptionsPageBridge : OptionsDialogPage
    {
      private readonly MRhinoOptionsDialogPage m_page;

      internal OptionsPageBridge(MRhinoOptionsDialogPage page)
        : base(page.EnglishPageTitle())
      {
        m_page = page;
      }

      public override string LocalPageTitle
      {
        get { return m_page.LocalPageTitle(); }
      }

      public override object PageControlAsObject
      {
        get { return m_page.GetPageControl(); }
      }

      public override bool OnApply()
      {
        return IRhinoOptionsDialogPage.PAGE_OK == m_page.Apply();
      }

      public override void OnCancel()
      {
        m_page.Cancel();
      }

      public override void OnDefaults()
      {
        m_page.Defaults();
      }
    }

    /// <summary>An object properties page of the older SDK in the host's properties panel.</summary>
    private class ObjectPageBridge : ObjectPropertiesPage
    {
      private readonly MRhinoObjectPropertiesDialogPage m_page;

      internal ObjectPageBridge(MRhinoObjectPropertiesDialogPage page)
      {
        m_page = page;
      }

      public override string EnglishPageTitle
      {
        get { return m_page.EnglishPageTitle(); }
      }

      public override string LocalPageTitle
      {
        get { return m_page.LocalPageTitle(); }
      }

      public override object PageControl
      {
        get { return m_page.GetPageControl(); }
      }

      public override bool ShouldDisplay(ObjectPropertiesPageEventArgs e)
      {
        m_page.m_selected = Array.ConvertAll(e.Objects, o => (IRhinoObject)IRhinoObject.Wrap(o));
        return 0 < e.ObjectCount && m_page.AddPageToControlBar(m_page.m_selected[0]);
      }

      public override void UpdatePage(ObjectPropertiesPageEventArgs e)
      {
        m_page.m_selected = Array.ConvertAll(e.Objects, o => (IRhinoObject)IRhinoObject.Wrap(o));
        if (0 < e.ObjectCount)
          m_page.InitControls(m_page.m_selected[0]);
      }
    }
  }

  public abstract class MRhinoUtilityPlugIn : MRhinoPlugIn
  {
  }

  /// <summary>Contact details the host shows for a plug-in.</summary>
  public abstract class MRhinoPlugInAttributes
  {
    public virtual string Address()
    {
      return string.Empty;
    }

    public virtual string Country()
    {
      return string.Empty;
    }

    public virtual string Email()
    {
      return string.Empty;
    }

    public virtual string Fax()
    {
      return string.Empty;
    }

    public virtual string Organization()
    {
      return string.Empty;
    }

    public virtual string Phone()
    {
      return string.Empty;
    }

    public virtual string UpdateURL()
    {
      return string.Empty;
    }

    public virtual string Website()
    {
      return string.Empty;
    }
  }
}
