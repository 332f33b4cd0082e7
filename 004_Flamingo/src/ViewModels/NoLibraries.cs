/*
 * Exposes a help page address for a view shown when no libraries are present.
 */
using Flamingo.ViewModel;
using Flamingo.UI;

namespace Flamingo.ViewModels
{
  internal class NoLibraries : BaseViewModel
  {
    /// <summary>
    /// Built from the shared help link prefix plus the libraries page name.
    /// </summary>
    private string m_url = FlamingoHelp.WebLinksPrefix + "libraries.html";

    public string Url
    {
      get { return m_url ?? string.Empty; }
      set { SetProperty(() => Url, value, ref m_url); }
    }
  }
}
