// Stand-in for the host CAD program's API (Rhino.UI.Controls and Rhino.Render.UI): the sections of the
// host's content editor, the selection they edit, and their data sources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Rhino.Render;

namespace Rhino.UI.Controls
{
  public interface ICollapsibleSection
  {
    bool Hidden { get; }

    bool Shown { get; set; }

    Guid Id { get; }
  }

  public static class DataSource
  {
    public static class ProviderIds
    {
      public static Guid ContentSelection => new Guid("f2c7b9a1-3c8e-4d5f-9a0b-7e6d5c4b3a21");
    }

    public class EventArgs : System.EventArgs
    {
    }
  }

  // What the content editor hands its sections: the contents being edited.
  public class CollapsibleSectionViewModel : INotifyPropertyChanged
  {
    RenderContentCollection m_selection = new RenderContentCollection(new RenderContent[0]);

    public event PropertyChangedEventHandler PropertyChanged;

    public object GetData(Guid providerId, bool forWrite, bool fromUi)
    {
      return providerId == DataSource.ProviderIds.ContentSelection ? m_selection : null;
    }
  }

  // The sections shown together in one editor: those the same render content added.
  public static class CollapsibleSectionImpl
  {
    public static ICollapsibleSection[] GetSiblings(ICollapsibleSection section)
    {
      RenderContent owner = RenderContent.OwnerOfSection(section);
      return owner == null ? new ICollapsibleSection[0] : owner.UserInterfaceSections.Where(s => s != section).ToArray();
    }

    public static ICollapsibleSection GetSibling(ICollapsibleSection section, Guid id)
    {
      return GetSiblings(section).FirstOrDefault(s => s.Id == id);
    }
  }
}

namespace Rhino.Render
{
  public class RenderContentCollection : IEnumerable<RenderContent>
  {
    readonly List<RenderContent> m_contents;

    public RenderContentCollection(IEnumerable<RenderContent> contents)
    {
      m_contents = contents.ToList();
    }

    public IEnumerator<RenderContent> GetEnumerator()
    {
      return m_contents.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_contents.GetEnumerator();
    }
  }
}

// Namespaces the plug-in imports (using lines) but takes nothing from: each holds one empty class so that
// the namespace exists.
namespace Rhino.Render.DataSources
{
  public static class ContentFactories
  {
  }
}

namespace Rhino.Render.ChangeQueue
{
  public static class ChangeQueueInfo
  {
  }
}

namespace Rhino.Render.UI
{
  // A section of the content editor that a render content added (the host has no content editor
  // here, so it hands none to a content).
  public class UserInterfaceSection : Rhino.UI.Controls.ICollapsibleSection
  {
    public Guid Id { get; }

    public bool Hidden => !Shown;

    public bool Shown { get; set; } = true;
  }

  public interface IUserInterfaceSection
  {
    void UserInterfaceDisplayData(UserInterfaceSection userInterfaceSection, RenderContent[] renderContentList);

    void OnUserInterfaceSectionExpanding(UserInterfaceSection userInterfaceSection, bool expanding);

    bool Hidden { get; }
  }
}
