using System.Collections.Generic;

namespace Flamingo.ViewModel {
  // This class stacks the "disabled" state
  public class DisableEvent {
    /// <summary>
    /// Stack of the Disabled values saved by Push, restored in reverse order by Pop.
    /// </summary>
    private readonly List<bool> m_state_list = new List<bool>();
    public bool Disabled { get; private set; }

    // Push current disabled state.
    // And set disabled
    public void Push() {
      m_state_list.Add(Disabled);
      Disabled = true;
    }

    // Pop the disabled state
    public void Pop() {
      // A Pop with no matching Push clears Disabled instead of throwing.
      if (m_state_list.Count < 1) {
        Disabled = false;
        return;
      }

      Disabled = m_state_list[m_state_list.Count - 1];
      m_state_list.RemoveAt(m_state_list.Count - 1);
    }
  }
}
