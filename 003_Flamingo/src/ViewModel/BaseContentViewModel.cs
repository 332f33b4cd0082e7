using System;
using Rhino.Render;
using Rhino.UI.Controls;

namespace Flamingo.ViewModel {
  abstract class BaseContentViewModel : BaseViewModel {
    public Guid ChildNodeId { set; get; }

    public abstract void OnUserInterfaceDisplayData(ICollapsibleSection collapsibleSection, RenderContent[] renderContentList);

    protected BaseContentViewModel() {
      DebugMessage("");
    }

    /// <summary>
    /// The method body is empty, so DebugMessage calls have no effect.
    /// </summary>
    protected void DebugMessage(string message) {
    }
  }
}
