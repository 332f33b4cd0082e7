/*
 * A license-key window whose button and hyperlink handlers pass the work to the view model set as
 * the DataContext.
 */
using System.Windows;

namespace Flamingo.Windows {
	/// <summary>
	/// Interaction logic for BetaToCommercialLicenseKey.xaml
	/// </summary>
	public partial class BetaToCommercialLicenseKey : Window
	{
		public BetaToCommercialLicenseKey()
		{
			InitializeComponent();
		}

		private void HyperlinkOnRequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
		{
			var viewModel = DataContext as ViewModel.BetaToCommercialLicenseKey;
			viewModel?.NavigateToUrl();
		}

		private void EnterLicenseKeyClick(object sender, RoutedEventArgs e)
		{
			var viewModel = DataContext as ViewModel.BetaToCommercialLicenseKey;
			if( viewModel==null )
			{
				// With no view model there is nothing to act on, so the window just closes.
				// Otherwise the view model decides whether it closes.
				Close();
				return;
			}
			viewModel.OkButtonClicked();
		}
	}
}
