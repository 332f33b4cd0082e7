// Stand-in for the host's older .NET SDK: the options, document properties and object properties pages
// a plug-in adds to the host's dialogs.
using System;
using System.Windows.Forms;

namespace MIROZO.Rhino
{
  public class IRhinoOptionsDialogPage
  {
    public const int PAGE_OK = 0;
  }

  public abstract class MRhinoOptionsDialogPage : IRhinoOptionsDialogPage
  {
    public abstract string EnglishPageTitle();

    public virtual string LocalPageTitle()
    {
      return EnglishPageTitle();
    }

    public abstract Control GetPageControl();

    public virtual IRhinoCommand.result RunScript(MRhinoDoc rhino_doc)
    {
      return IRhinoCommand.result.success;
    }

    protected virtual int OnApply()
    {
      return PAGE_OK;
    }

    protected virtual void OnCancel()
    {
    }

    protected virtual void OnDefaults()
    {
    }

    /// <summary>The host's OK button.</summary>
    public int Apply()
    {
      return OnApply();
    }

    /// <summary>The host's Cancel button.</summary>
    public void Cancel()
    {
      OnCancel();
    }

    /// <summary>The host's Defaults button.</summary>
    public void Defaults()
    {
      OnDefaults();
    }
  }

  public abstract class MRhinoObjectPropertiesDialogPage
  {
    internal IRhinoObject[] m_selected = new IRhinoObject[0];

    /// <summary>How many objects are selected while the page shows.</summary>
    public int SelectedObjectCount()
    {
      return m_selected.Length;
    }

    public IRhinoObject GetSelectedObject(int index)
    {
      return index >= 0 && index < m_selected.Length ? m_selected[index] : null;
    }

    public enum page_type
    {
      type_custom,
      type_light
    }

    public abstract string EnglishPageTitle();

    public virtual string LocalPageTitle()
    {
      return EnglishPageTitle();
    }

    public virtual page_type PageType()
    {
      return page_type.type_custom;
    }

    public abstract Control GetPageControl();

    /// <summary>True when the page is shown for this selected object.</summary>
    public virtual bool AddPageToControlBar(IRhinoObject obj)
    {
      return true;
    }

    public virtual void InitControls(IRhinoObject new_obj)
    {
    }

    public virtual IRhinoCommand.result RunScript(IRhinoObject[] objects)
    {
      return IRhinoCommand.result.success;
    }
  }
}
