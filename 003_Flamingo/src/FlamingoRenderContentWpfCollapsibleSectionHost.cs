/*
 * Wraps a WPF element as a collapsible section for render-content editors. The constructor sizes
 * the element to its content, sets the caption and subscribes to data changes. On each change the
 * current selection is passed to the element's view model, if that view model is a
 * BaseContentViewModel. Visibility comes from the view model, and the reported height only ever
 * grows.
 */
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using Flamingo.ViewModel;
using Rhino.Render;
using RhinoWindows.Controls;
using Rhino.UI;
using Rhino.UI.Controls;

namespace Flamingo
{
	#region WpfCollapsibleSectionHost

	public abstract class FlamingoRenderContentWpfCollapsibleSectionHost : RenderContentWpfCollapsibleSectionHost
	{
		protected FlamingoRenderContentWpfCollapsibleSectionHost(string englishCaption, string localCaption, FrameworkElement element, INotifyPropertyChanged notify)
			: base(element, notify)
		{
			// NaN makes WPF size the element from its content rather than from a fixed value.
			element.Width = double.NaN;
			element.Height = double.NaN;

			Caption = new LocalizeStringPair(englishCaption, localCaption);

			base.DataChanged += WpfCollapsibleSectionHostDataChanged;
		}

		/// <summary>
		/// Returns an empty array rather than null when nothing is selected, so callers can always
		/// iterate the result.
		/// </summary>
		public RenderContent[] Selection
		{
			get
			{
				var a = SelectedRenderContent;
				return (a == null) ? new RenderContent[0] : a.Cast<RenderContent>().ToArray() ?? new RenderContent[0];
			}
		}

		public override bool Hidden
		{
			get
			{
				// Shown by default when the data context is missing or is not a BaseViewModel.
				return (FrameworkElement?.DataContext as BaseViewModel)?.Hidden ?? false;
			}
		}

		public override LocalizeStringPair Caption { get; }

		int m_actual_height = 0;
		/// <summary>
		/// The height only ratchets upward and ignores readings of 10 pixels or less. For example,
		/// a reading of 8 returns 0. A reading of 120 with MinHeight 150 stores 150, and a later
		/// reading of 140 still returns 150.
		/// </summary>
		public override int SectionHeight
		{
			get
			{
				var p = WpfElementHostBase.GetElementPixelSize(FrameworkElement);
				int h = (int)Math.Round(p.Height);

				int fh = (int)FrameworkElement.MinHeight;
				if(h > 10 && h > m_actual_height)
				{
					m_actual_height = Math.Max(fh, h);
				}

				return m_actual_height;
			}
		}

		void WpfCollapsibleSectionHostDataChanged(object sender, Rhino.UI.Controls.DataSource.EventArgs e)
		{
			(FrameworkElement?.DataContext as BaseContentViewModel)?.OnUserInterfaceDisplayData(this, Selection);
		}

	}

	/// <summary>
	/// Creates a new T as the hosted element, with no change-notification source.
	/// </summary>
	public abstract class FlamingoRenderContentWpfCollapsibleSectionHostT<T> : FlamingoRenderContentWpfCollapsibleSectionHost where T : new()
	{
		protected FlamingoRenderContentWpfCollapsibleSectionHostT(string englishCaption, string localCaption)
			: base(englishCaption, localCaption, new T() as FrameworkElement, null)
		{
		}
	}

	#endregion
}
