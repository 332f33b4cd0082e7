/*
 * Keeps at most one splash window, held in a static field and owned by the Rhino main window, and
 * shows it only after its embedded browser has navigated. ShowSplash creates the window without
 * showing it. WebBrowserNavigated then hooks the browser's messages, grows the window to fit the
 * page body and shows it. Close requests from the page or the close button go through a 200 ms
 * timer, and OnClosing clears the static field and stops that timer.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Threading;

namespace Flamingo.Windows.Wpf
{
	/// <summary>
	/// Interaction logic for Splash.xaml
	/// </summary>
	public partial class Splash:Window
	{
		/// <summary>
		/// OnClosing clears this field when its instance closes, so the next ShowSplash builds a
		/// fresh window.
		/// </summary>
		private static Splash g_the_splash_screen;
		public static void ShowSplash()
		{
			try
			{
				// A hidden earlier window, such as one still waiting on navigation, is closed and
				// replaced, while a visible one is kept.
				if (g_the_splash_screen != null)
				{
					if (g_the_splash_screen.Visibility==Visibility.Visible)
						return; // we are already visible

					// Close the old splash screen
					g_the_splash_screen.Close();
					g_the_splash_screen = null;
				}

				g_the_splash_screen = new Splash();
				var helper = new WindowInteropHelper(g_the_splash_screen);
				// Sets only the native owner; the window stays hidden until the browser navigates.
				helper.Owner = Rhino.RhinoApp.MainWindowHandle();
			}
			catch (System.Exception ex)
			{
				// Errors are logged and not rethrown, so a failed splash does not stop the caller.
				Log.WriteLine(ex.Message);
				Log.WriteLine(ex.StackTrace);
			}
		}

		private Splash()
		{
			InitializeComponent();
			Localize.Window(this);
			// ContextIdle defers the resize until pending layout and rendering work has run.
			Loaded += (sender, args) => Dispatcher.BeginInvoke(new System.Action(AdjustBrowserHeight), DispatcherPriority.ContextIdle);

		}

		bool m_height_adjusted;
		DispatcherTimer m_close_timer;

		protected override void OnClosing(CancelEventArgs e)
		{
			if (Equals(g_the_splash_screen))
				g_the_splash_screen = null;
			if (m_close_timer != null && m_close_timer.IsEnabled)
				m_close_timer.Stop();

			base.OnClosing(e);
		}

		/// <summary>
		/// Lets the navigation handler add the message hook and show the window just once.
		/// </summary>
		bool m_need_to_show = true;

		void WebBrowserNavigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
		{
			if (Visibility == Visibility.Visible || !m_need_to_show)
				return;
			
			m_need_to_show = false;
			Browser.MessageHook += WebBrowserMessageHook;
			AdjustBrowserHeight();
			Show();
		}

		void AdjustBrowserHeight()
		{
			if (m_height_adjusted)
				return;
			try
			{
				// Late-bound access to the document body; on null or an exception the flag stays
				// false, so a later call retries.
				dynamic browser_body = ((dynamic)Browser.Document).body;
				if (browser_body == null)
					return;

				var body_height = browser_body.ScrollHeight;
				var size = RhinoWindows.Controls.WpfElementHostBase.GetElementPixelSize(Browser);
				// Example: a 500 px body in a 400 px browser gives 100 px, which is converted to
				// WPF units and added to Height; a shorter body leaves Height unchanged.
				var adjustment = body_height - size.Height;
				if (adjustment > 0)
				{
					Height += PixelsToWpf(Browser, adjustment);
				}

				m_height_adjusted = true;
			}
			catch (System.Exception)
			{
			}
		}
		
		/// <summary>
		/// Scales device pixels by the element's TransformFromDevice, or by a temporary
		/// HwndSource's when the element has no presentation source; at 144 DPI, 150 px becomes
		/// 100.
		/// </summary>
		static double PixelsToWpf(FrameworkElement element, double size)
		{
			var transform_matrix = System.Windows.Media.Matrix.Identity;
			var source = PresentationSource.FromVisual(element);
			if (source != null && source.CompositionTarget != null)
			{
				transform_matrix = source.CompositionTarget.TransformFromDevice;
			}
			else
			{
				using (var hwnd_source = new System.Windows.Interop.HwndSource(new HwndSourceParameters()))
				{
					if (hwnd_source.CompositionTarget != null)
						transform_matrix = hwnd_source.CompositionTarget.TransformFromDevice;
				} 
			}

			var point = new Vector(size, size);
			return ((Size)transform_matrix.Transform(point)).Height;
		}


		IntPtr WebBrowserMessageHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			switch (msg)
			{
				case 0x0010://WM_CLOSE:
					// Marking WM_CLOSE handled stops the page closing the browser itself; the
					// timer closes the window instead.
					handled = true;
					StartCloseTimer();
					break;
			}
			return IntPtr.Zero;
		}

		void StartCloseTimer()
		{
			if (m_close_timer == null)
			{
				m_close_timer = new DispatcherTimer
				{
					Interval = new System.TimeSpan(0, 0, 0, 0, 200),
				};
				m_close_timer.Tick += (a, b) =>
				{
					// The timer is stopped and dropped before Close, so OnClosing finds nothing
					// running.
					m_close_timer.Stop();
					m_close_timer = null;

					Close();
				};

			}

			if (!m_close_timer.IsEnabled)
				m_close_timer.Start();
		}

		void CloseButtonClick(object sender, RoutedEventArgs e)
		{
			StartCloseTimer();
		}
	}
}
