using System;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.Render.UI;
using Rhino.Runtime;
using Rhino.UI;
using RhinoWindows.Controls;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Forms;
using Flamingo.ViewModel;
using Rhino.Render.ChangeQueue;

// ReSharper disable once CheckNamespace
namespace Flamingo
{
	/// <summary>
	/// Base class for WPF-based <see cref="IUserInterfaceSection"/>s.
	/// </summary>
	/// <see docref="IUserInterfaceSection" />
	public abstract class RenderContentWpfHost<T> : WpfElementHost, IUserInterfaceSection where T : new() {

		/// <summary>
		/// A convenience handler to set the background of the WPF control element
		/// to the host's back color.
		/// </summary>
		/// <docgen  visible="false" />
		private void RenderContentWpfHostBackColorChanged(object sender, EventArgs e) {
			// Only a WPF Control has a Background, so other element types and a missing element
			// are left untouched.
			var renderControl = FrameworkElement as System.Windows.Controls.Control;
			if (renderControl == null) {
				return;
			}

			var backgroundColor = this.BackColor;
			// A transparent host colour leaves the WPF background as it was instead of painting it
			// transparent.
			if (backgroundColor == System.Drawing.Color.Transparent) {
				return;
			}
			// Alpha is copied along with RGB, so a partly transparent back colour stays partly
			// transparent in WPF.
			renderControl.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(backgroundColor.A, backgroundColor.R, backgroundColor.G, backgroundColor.B));
		}

		/// <summary>
		/// Invoked when the user interface section should display the
		/// provided render content.
		/// </summary>
		/// <remarks><para>The implementation forwards the call to the view model's
		/// <see cref="BaseContentViewModel.OnUserInterfaceDisplayData" /> when the
		/// view model is a <see cref="BaseContentViewModel" />.</para></remarks>
		/// <param name="userInterfaceSection">
		/// The user interface section being drawn.
		/// </param>
		/// <param name="renderContentList">
		/// A set of render content which this ui section should edit.
		/// </param>
		/// <docgen category="RenderContent" />
		public void UserInterfaceDisplayData(UserInterfaceSection userInterfaceSection, RenderContent[] renderContentList) {
			// ReSharper disable once AssignNullToNotNullAttribute
			(ViewModel as BaseContentViewModel)?.OnUserInterfaceDisplayData(userInterfaceSection, renderContentList);
		}

		/// <summary>
		/// This notification is issued just before the UI section expands
		/// or contracts.
		/// </summary>
		/// <param name="userInterfaceSection">
		/// The user interface section being drawn.
		/// </param>
		/// <param name="expanding">
		/// true this render content is expanding.
		/// false this render content is contracting.
		/// </param>
		/// <docgen category="RenderContent" />
		public void OnUserInterfaceSectionExpanding(UserInterfaceSection userInterfaceSection, bool expanding) {
		}

		/// <summary>
		/// Return true to hide this control.
		/// </summary>
		/// <remarks><para>The control is hidden when there is no WPF element, or when
		/// the element's view model reports itself as hidden.</para></remarks>
		public bool Hidden => !(FrameworkElement is System.Windows.FrameworkElement frameworkElement) || frameworkElement.DataContext is BaseViewModel viewModel && viewModel.Hidden;
        /// <summary>
        /// Adds one extended window style bit on top of the base parameters rather than replacing
        /// them.
        /// </summary>
        protected override CreateParams CreateParams {
			get {
				var createParams = base.CreateParams;
				// The OR keeps every extended style the base class already set.
				createParams.ExStyle |= 0x00010000;
				return createParams;
			}
		}
	}
}
