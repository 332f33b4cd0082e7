/*
 * Fills its UpdateNotification view model from an update status and shows itself topmost at the
 * bottom-right of the work area. It closes on an image click, when its animation completes unless
 * the mouse is over it, on install, or when Rhino is closing.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Flamingo.ViewModels;

using Rhino;

namespace Flamingo.Windows.Wpf
{
	/// <summary>
	/// Interaction logic for UpdateNotificationWindow.xaml
	/// </summary>
	public partial class UpdateNotificationWindow
	{
		public UpdateNotificationWindow()
		{
			InitializeComponent();
			Localize.Window(this);

			// in case we are left open when Rhino is shutting down
			RhinoApp.Closing += (sender, args) => Close();
		}

		public void ShowNotificationWindow(McNeelUpdateClient.ProductUpdateStatus status)
		{
			if (status == null)
				throw new ArgumentNullException("status");

			var data_context = DataContext as UpdateNotification;
			if (data_context != null)
			{
				data_context.FromStatus(status);
			}
			Topmost = true;
			Show();

			var source = PresentationSource.FromVisual(this);
			if (source == null || source.CompositionTarget == null)
				return;
			var point = SystemParameters.WorkArea.BottomRight;
			// ActualWidth and ActualHeight are only set after Show, so positioning follows it,
			// keeping 25 units from the right edge.
			Left = point.X - ActualWidth - 25;
			Top = point.Y - ActualHeight;
		}

		private void ImageMouseUp(object sender, MouseButtonEventArgs e)
		{
			Close();
		}

		private void DoubleAnimationCompleted(object sender, EventArgs e)
		{
			if (!IsMouseOver)
				Close();
		}

		private void InstallButtonClick(object sender, RoutedEventArgs e)
		{
			var data_context = DataContext as UpdateNotification;
			if (data_context == null)
				return;
			// The window closes before the view model handles the install request.
			Close();

			data_context.InstallButtonClick();
		}
	}
}
