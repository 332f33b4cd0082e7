using System.Windows;

// ReSharper disable once CheckNamespace
namespace Flamingo.Windows {
	/// <summary>
	/// Interaction logic for EvalMessageWindow.xaml
	/// </summary>
	public partial class EvalMessageWindow : Window
	{
		public EvalMessageWindow()
		{
			InitializeComponent();
		}

		private void BuyButtonClick(object sender, RoutedEventArgs e)
		{
			var viewModel = DataContext as ViewModel.EvalMessage;
			// Buying does not close this window.
			viewModel?.OnBuy(this);
		}

		private void ContinueButtonClick(object sender, RoutedEventArgs e)
		{
			// Continue closes the window with a null result, leaving the licence as it is.
			DialogResult = null;
			Close();
		}

		private void ChangeButtonClick(object sender, RoutedEventArgs e)
		{
			var viewModel = DataContext as ViewModel.EvalMessage;
			viewModel?.OnChange(this);
			// if the user has changed the license then close the window
			// if not then do not close the window
			if (!(viewModel?.LicenseChanged ?? false)) return;
			Close();
		}

		private void ContinueWithourButtonClick(object sender, RoutedEventArgs e)
		{
			var viewModel = DataContext as ViewModel.EvalMessage;
			// The flag is set before closing so that the caller can read it from the view model
			// afterwards.
			if (viewModel != null) viewModel.ContinueWithout = true;
			Close();
		}
	}
}
