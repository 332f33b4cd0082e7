// Stand-in for the host CAD program's WinForms/WPF helpers (RhinoWindows.Controls, .Forms, .Input,
// .Converters, .CommonDialog, .WindowsLocalization): WinForms controls that carry a WPF element and
// its view model, the WPF controls the plug-in's XAML names, and small WPF helpers.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Rhino.Render;
using Rhino.UI;
using Rhino.UI.Controls;

namespace RhinoWindows.Controls
{
  // A WinForms control that carries a WPF element and its view model. The element is kept in a field
  // of type object, so that the control loads where WPF does not (Mono).
  public class WpfElementHostBase : System.Windows.Forms.UserControl
  {
    readonly object m_element;

    public WpfElementHostBase(FrameworkElement element, INotifyPropertyChanged viewModel)
    {
      m_element = element;
      ViewModel = viewModel;
      if (element != null && viewModel != null)
        element.DataContext = viewModel;
    }

    public FrameworkElement FrameworkElement => (FrameworkElement)m_element;

    public INotifyPropertyChanged ViewModel { get; }

    // The element's size in pixels at 96 dots an inch.
    public static System.Windows.Size GetElementPixelSize(FrameworkElement element)
    {
      if (element == null)
        return System.Windows.Size.Empty;
      return new System.Windows.Size(element.ActualWidth, element.ActualHeight);
    }
  }

  public class WpfElementHost : WpfElementHostBase
  {
    public WpfElementHost() : base(null, null)
    {
    }

    public WpfElementHost(FrameworkElement element, INotifyPropertyChanged viewModel) : base(element, viewModel)
    {
    }
  }

  public class ColorButton : Button
  {
  }

  public class DecimalTextBox : TextBox
  {
  }

  public class LabelSeparator : Label
  {
  }
}

// The content editor's section hosts: in the namespace of the sections they are.
namespace Rhino.UI.Controls
{
  using RhinoWindows.Controls;

  public class WpfCollapsibleSectionHost : WpfElementHost, ICollapsibleSection
  {
    readonly CollapsibleSectionViewModel m_view_model;

    public WpfCollapsibleSectionHost(FrameworkElement element, INotifyPropertyChanged notify) : base(element, notify)
    {
      m_view_model = new CollapsibleSectionViewModel();
      Id = Guid.NewGuid();
    }

    public event EventHandler<DataSource.EventArgs> DataChanged;

    public new CollapsibleSectionViewModel ViewModel => m_view_model;

    public virtual LocalizeStringPair Caption => new LocalizeStringPair(GetType().Name, GetType().Name);

    public virtual bool Hidden => false;

    public virtual int SectionHeight => Height;

    public bool Shown { get; set; } = true;

    public Guid Id { get; }
  }

  // A section of the content editor that edits the selected render contents.
  public class RenderContentWpfCollapsibleSectionHost : WpfCollapsibleSectionHost
  {
    public RenderContentWpfCollapsibleSectionHost(FrameworkElement element, INotifyPropertyChanged notify) : base(element, notify)
    {
    }

    public RenderContentCollection SelectedRenderContent => ViewModel.GetData(DataSource.ProviderIds.ContentSelection, false, false) as RenderContentCollection;
  }
}

namespace RhinoWindows.Controls.Render
{
  public class SubNodeControl : UserControl
  {
  }
}

namespace RhinoWindows.Forms
{
  public abstract class OptionsDialogPage : Rhino.UI.OptionsDialogPage
  {
    protected OptionsDialogPage(string englishPageTitle) : base(englishPageTitle)
    {
    }
  }
}

namespace RhinoWindows.Forms.WindowsInterop
{
  // A window handle seen as a WinForms owner.
  public class ProxyHwnd : System.Windows.Forms.IWin32Window
  {
    public ProxyHwnd(IntPtr handle)
    {
      Handle = handle;
    }

    public IntPtr Handle { get; }
  }
}

namespace RhinoWindows.Input
{
  public class DelegateCommand : ICommand
  {
    readonly Action m_execute;
    readonly Func<bool> m_can_execute;

    public DelegateCommand(Action execute, Func<bool> canExecute = null)
    {
      m_execute = execute;
      m_can_execute = canExecute;
    }

    public event EventHandler CanExecuteChanged;

    public bool CanExecute(object parameter) => m_can_execute == null || m_can_execute();

    public void Execute(object parameter) => m_execute?.Invoke();
  }
}

namespace RhinoWindows.Converters
{
  // A System.Drawing bitmap as a WPF image.
  public class ImageConverter : System.Windows.Data.IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var bitmap = value as System.Drawing.Bitmap;
      if (bitmap == null)
        return null;
      using (var stream = new System.IO.MemoryStream())
      {
        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
        stream.Position = 0;
        var image = new BitmapImage();
        image.BeginInit();
        image.CacheOption = BitmapCacheOption.OnLoad;
        image.StreamSource = stream;
        image.EndInit();
        return image;
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}

namespace RhinoWindows.CommonDialog
{
  // The host's color dialog: the color is typed on the command input.
  public class ColorDialog
  {
    public System.Drawing.Color Color { get; set; }

    public bool IncludeAlpha { get; set; }

    public System.Windows.Media.Color MediaColor => System.Windows.Media.Color.FromArgb(Color.A, Color.R, Color.G, Color.B);

    public bool ShowDialog(object owner)
    {
      System.Drawing.Color color = Color;
      if (!Dialogs.ShowColorDialog(null, ref color, IncludeAlpha))
        return false;
      Color = color;
      return true;
    }
  }
}
