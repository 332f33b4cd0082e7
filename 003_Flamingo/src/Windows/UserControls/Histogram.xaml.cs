/*
 * Draws a 256-bin histogram as a row of bars on a WPF canvas and lets the user change how it is
 * scaled, ordered and colored. A new collection assigned to HistogramArray flows through
 * SetHistogram and UpdatePrivateHistogram, which copy the counts into private arrays and compute
 * the max, mean and median that DoRecalcLayout turns into bar heights. Each dependency property's
 * change callback raises a bubbling routed event and then redraws. Redrawing removes every canvas
 * child except HistogramRectangle and rebuilds one Rectangle per non-empty bin, plus an optional
 * gradient scale strip. The context menu reads and writes the same properties, so menu and
 * bindings stay in step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Resources;
using System.Windows.Markup;
using System.Globalization; // CultureInfo

namespace Flamingo.Windows.UserControls
{
  /// <summary>
  /// Interaction logic for Histogram.xaml
  /// </summary>
  public partial class Histogram : UserControl
  {
    #region member variables
    /// <summary>
    /// Re-entrancy guard for DoRecalcLayout, so a layout pass that triggers another size or
    /// property change does not nest.
    /// </summary>
    private bool m_in_recalc_layout;
    /// <summary>
    /// Height in pixels of the gradient strip; when ShowScale is on, bars are lifted by this amount
    /// so they sit above it.
    /// </summary>
    private const double SCALE_HEIGHT = 6;
    /// <summary>
    /// Fixed bin count; HistogramArray and SetHistogram reject or replace data that does not match
    /// it.
    /// </summary>
    private const int ARRAY_LENGTH = 256;
    /// <summary>
    /// The bins actually drawn: either the unsorted or the sorted copy, depending on
    /// ShowSortedGraph.
    /// </summary>
    private readonly long[] m_histogram = new long[ARRAY_LENGTH];
    /// <summary>
    /// Counts in their original bin order, kept so the sorted view can be switched off again.
    /// </summary>
    private readonly long[] m_unsorted_histogram = new long[ARRAY_LENGTH];
    /// <summary>
    /// The same counts in ascending order, used for the median and the sorted view.
    /// </summary>
    private readonly long[] m_sorted_histogram = new long[ARRAY_LENGTH];
    /// <summary>
    /// Guard so UpdateSortedGraph cannot re-enter while it copies.
    /// </summary>
    private bool m_in_upate_sorted_graph;
    private Rect m_graph_rect = Rect.Empty;
    /// <summary>
    /// Pixels per count for each DisplayStyle; BarHeightScale picks one of the three.
    /// </summary>
    private double m_bar_height_scale_fit;
    private double m_bar_height_scale_median;
    private double m_bar_height_scale_mean;
    private double m_bar_width;
    private long m_max;
    /// <summary>
    /// Integer mean of all 256 bins, truncated toward zero.
    /// </summary>
    private long m_mean;
    private long m_median;
    #endregion

    /// <summary>
    /// Layout runs on every size change; enabling or disabling only recolors the background
    /// polygon, and bars pick up the gray or GraphColor on the next layout pass.
    /// </summary>
    public Histogram()
    {
      InitializeComponent();
      SizeChanged += (sender, e) => RecalcLayout();
      IsEnabledChanged += (sender, e) => SetPolygonColors();
      SetPolygonColors();
      RecalcLayout();
    }

    /// <summary>
    /// When disabled, both stroke and fill become the system gray text color, so the background
    /// shows no edge.
    /// </summary>
    private void SetPolygonColors()
    {
      BackgroundPolygonStrokeColor = IsEnabled
        ? BackgroundRectangleEdgeColor
        : SystemColors.GrayTextColor;
      BackgroundPolygonFillColor = IsEnabled
        ? BackgroundRectangleFillColor
        : SystemColors.GrayTextColor;
    }

    /// <summary>
    /// Clearing first resets max, mean and median to zero, which UpdatePrivateHistogram needs
    /// before it accumulates; null or short input leaves the drawn bins zeroed.
    /// </summary>
    private void SetHistogram(ObservableCollection<long> histogram)
    {
      ClearHistogram();
      if (histogram == null || histogram.Count < m_histogram.Length)
        return;

      UpdatePrivateHistogram(histogram);
    }

    /// <summary>
    /// Only the first 256 entries are read, so a longer list has its tail ignored.
    /// </summary>
    private void UpdatePrivateHistogram(IList<long> histogram)
    {
      if (histogram == null)
        return;

      for (var i = 0; i < m_histogram.Length; i++)
        m_histogram[i] = m_unsorted_histogram[i] = histogram[i];

      // Max and sum accumulate into fields that must already be zero, as ClearHistogram leaves
      // them.
      foreach (var cnt in m_histogram)
      {
        m_max = Math.Max(m_max, cnt);
        m_mean += cnt;
      }
      // Integer division: a total of 1000 counts gives a mean of 1000 / 256 = 3.
      m_mean /= m_histogram.Length;

      // Sorting a copy keeps the unsorted order intact for switching views.
      var tmp = new List<long>(m_histogram);
      tmp.Sort();
      for (int i = 0, sz = tmp.Count; i < sz; i++)
        m_sorted_histogram[i] = tmp[i];

      // With 256 bins the index is 128 and 128 * 2 is not less than 256, so the even branch runs:
      // sorted[127] = 4 and sorted[128] = 7 give a median of (4 + 7) / 2 = 5.
      var median_index = m_sorted_histogram.Length / 2;
      if (median_index * 2 < m_sorted_histogram.Length)
        m_median = m_sorted_histogram[median_index];
      else
        m_median = (m_sorted_histogram[median_index - 1] + m_sorted_histogram[median_index]) / 2;

      // The drawn bins were just overwritten with the unsorted order, so the sorted view must be
      // reapplied before redrawing.
      if (ShowSortedGraph)
        UpdateSortedGraph(true);

      RecalcLayout();
    }

    /// <summary>
    /// Static so it can serve as a dependency property default as well as the enabled stroke color.
    /// </summary>
    private static Color BackgroundRectangleEdgeColor
    {
      get { return System.Windows.Media.Colors.DarkGray; }
    }

    private static Color BackgroundRectangleFillColor
    {
      get { return System.Windows.SystemColors.WindowColor; }
    }

    /// <summary>
    /// Delegate type needed to hand DoRecalcLayout to Dispatcher.BeginInvoke.
    /// </summary>
    private delegate void RecalcLayoutDelegate();

    /// <summary>
    /// Calls from the UI thread redraw at once; calls from any other thread are queued
    /// asynchronously at Normal priority, so the caller returns before the redraw happens.
    /// </summary>
    private void RecalcLayout()
    {
      if (CheckAccess())
        DoRecalcLayout();
      else
      {
        RecalcLayoutDelegate del = new RecalcLayoutDelegate(this.DoRecalcLayout);
        Dispatcher.BeginInvoke(del, DispatcherPriority.Normal);
      }
    }

    private void DoRecalcLayout()
    {
      if (m_in_recalc_layout)
        return;

      // Returning here, before the flag is set, keeps a zero-height canvas from leaving the guard
      // stuck on.
      if (MainCanvas.RenderSize.Height <= 0)
        return; // control is too small to do anything with its display

      m_in_recalc_layout = true;

      RightEdge = MainCanvas.RenderSize.Width;
      BottomEdge = MainCanvas.RenderSize.Height;

      // Inset by one pixel on every side, so a canvas 514 wide gives a 512-wide graph area.
      m_graph_rect = new Rect(1, 1,
                              RightEdge - 2,
                              BottomEdge - 2);

      // A 512-wide area gives 512 / 256 = 2 pixels per bar; a non-positive result falls back to 1.
      m_bar_width = m_graph_rect.Width / m_histogram.Length;
      if (m_bar_width <= 0)
        m_bar_width = 1;

      // Max(1, ...) avoids dividing by zero on empty data. Fit makes the tallest bin fill the
      // height; Median and Mean make a bin of twice that value fill it, e.g. height 100 and median
      // 25 give 2 pixels per count, so a bin of 25 reaches half height and anything above 50
      // overflows.
      m_bar_height_scale_fit = m_graph_rect.Height / Math.Max(1, m_max);
      m_bar_height_scale_median = m_graph_rect.Height / Math.Max(1, m_median * 2);
      m_bar_height_scale_mean = m_graph_rect.Height / Math.Max(1, m_mean * 2);

      // Walking backwards keeps RemoveAt from shifting children not yet visited;
      // HistogramRectangle is kept because it is the one child not rebuilt here.
      for (var i = MainCanvas.Children.Count - 1; i >= 0; i--)
      {
        var child = MainCanvas.Children[i];
        if (!HistogramRectangle.Equals(child))
          MainCanvas.Children.RemoveAt(i);
      }

      var bar_height_scale = BarHeightScale;
      var bar_width = m_bar_width;
      var bottom = m_graph_rect.Bottom;
      var yoffset = ShowScale ? SCALE_HEIGHT : 0;
      var color = IsEnabled
        ? GraphColor
        : SystemColors.GrayTextColor;
      // Empty bins get no Rectangle at all, so the child count follows the number of non-zero
      // bins.
      for (var i = 0; i < m_histogram.Length; i++)
      {
        if (m_histogram[i] > 0)
        {
          // Each bar starts one bar width plus one pixel right of its slot: with left 1 and width
          // 2, bin 0 starts at 1 + 0 + 2 + 1 = 4.
          var x = m_graph_rect.Left + i * bar_width;
          x += bar_width + 1;
          var height = m_histogram[i] * bar_height_scale;
          AddRectangle(x, bottom, bar_width, height, yoffset, color);
        }
      }

      // The scale is a black-to-white gradient strip along the bottom of the graph area, drawn
      // with no offset so the raised bars sit on top of it.
      if (ShowScale)
      {
        var grad_stops = new GradientStopCollection
                           {
                             new GradientStop(Colors.Black, 0d),
                             new GradientStop(Colors.White, 1d)
                           };
        var brush = new LinearGradientBrush(grad_stops);
        AddRectangle(m_graph_rect.Left, m_graph_rect.Bottom,
                     m_graph_rect.Width, SCALE_HEIGHT,
                     0, brush);

        // A line in the background stroke color marks the strip's top edge, at the same height the
        // lifted bars start from.
        var line = new Line
                       {
                         X1 = m_graph_rect.Left,
                         X2 = m_graph_rect.Right,
                         Y1 = m_graph_rect.Bottom - SCALE_HEIGHT,
                         Y2 = m_graph_rect.Bottom - SCALE_HEIGHT,
                         Stroke = new SolidColorBrush(BackgroundPolygonStrokeColor),
                       };
        MainCanvas.Children.Add(line);
      }

      // Cleared only on this path; the early return above never sets it.
      m_in_recalc_layout = false;
    }

    // x, y are the bottom left coordinates
    // yoffset, shift the rect up to make room for the color scale.
    private void AddRectangle(double x, double y, double width, double height, double yoffset, Color color)
    {
      var brush = new SolidColorBrush(color);
      AddRectangle(x, y, width, height, yoffset, brush);
    }

    /// <summary>
    /// Placement is done through Margin rather than canvas attached properties: the top margin is y
    /// - height - yoffset, so with y 99, height 40 and yoffset 6 the bar spans 53 to 93. Bars are
    /// not hit-test visible, so they do not take mouse input.
    /// </summary>
    private void AddRectangle(double x, double y, double width, double height, double yoffset, Brush brush)
    {
      var histogram_rect = new Rectangle
      {
        Width = width,
        Height = height,
        StrokeThickness = 0,
        Fill = brush,
        Stroke = brush,
        Margin = new System.Windows.Thickness(x, y - height - yoffset, yoffset, 0),
        IsHitTestVisible = false
      };
      MainCanvas.Children.Add(histogram_rect);
    }

    private double BarHeightScale
    {
      get
      {
        // Any value outside the enum falls through to Fit.
        switch (GraphDisplayStyle)
        {
          default:
          case DisplayStyle.Fit:
            return m_bar_height_scale_fit;

          case DisplayStyle.Median:
            return m_bar_height_scale_median;

          case DisplayStyle.Mean:
            return m_bar_height_scale_mean;
        }
      }
    }

    /// <summary>
    /// Only the drawn bins and the statistics are reset; the sorted and unsorted copies keep their
    /// old values until new data is copied in.
    /// </summary>
    private void ClearHistogram()
    {
      for (var i = 0; i < m_histogram.Length; i++)
        m_histogram[i] = 0;
      m_median = m_mean = m_max = 0;
    }

    /// <summary>
    /// Copies one of the two stored orders into the drawn bins; it does not redraw, so callers must
    /// call RecalcLayout afterwards.
    /// </summary>
    private void UpdateSortedGraph(bool sorted)
    {
      if (m_in_upate_sorted_graph)
        return;

      m_in_upate_sorted_graph = true;
      for (int i = 0, sz = m_histogram.Length; i < sz; i++)
        m_histogram[i] = sorted ? m_sorted_histogram[i] : m_unsorted_histogram[i];
      m_in_upate_sorted_graph = false;
    }


    #region dependency properties

    /// <summary>
    /// Written from the canvas size on every layout pass; 100 is only the value before the first
    /// pass.
    /// </summary>
    protected static DependencyProperty RightEdgeProperty =
      DependencyProperty.Register("RightEdge", typeof(double), typeof(Histogram),
        new FrameworkPropertyMetadata((double)100, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

    protected double RightEdge
    {
      get { return (double)GetValue(RightEdgeProperty); }
      set { SetValue(RightEdgeProperty, value); }
    }

    protected static DependencyProperty BottomEdgeProperty =
      DependencyProperty.Register("BottomEdge", typeof(double), typeof(Histogram),
        new FrameworkPropertyMetadata((double)100, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

    protected double BottomEdge
    {
      get { return (double)GetValue(BottomEdgeProperty); }
      set { SetValue(BottomEdgeProperty, value); }
    }

    /// <summary>
    /// Set by SetPolygonColors; in the code here the stroke color is also used for the scale line.
    /// </summary>
    protected static DependencyProperty BackgroundPolygonStrokeColorProperty =
      DependencyProperty.Register("BackgroundPolygonStrokeColor", typeof(Color), typeof(Histogram),
        new FrameworkPropertyMetadata(BackgroundRectangleEdgeColor, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

    protected Color BackgroundPolygonStrokeColor
    {
      get { return (Color)GetValue(BackgroundPolygonStrokeColorProperty); }
      set { SetValue(BackgroundPolygonStrokeColorProperty, value); }
    }

    protected static DependencyProperty BackgroundPolygonFillColorProperty =
        DependencyProperty.Register("BackgroundPolygonFillColor", typeof(Color), typeof(Histogram),
        new FrameworkPropertyMetadata(BackgroundRectangleFillColor, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null));

    protected Color BackgroundPolygonFillColor
    {
      get { return (Color)GetValue(BackgroundPolygonFillColorProperty); }
      set { SetValue(BackgroundPolygonFillColorProperty, value); }
    }

    /// <summary>
    /// Defaults to gray text color; changing it raises GraphColorChanged and redraws the bars.
    /// </summary>
    public static DependencyProperty GraphColorProperty =
      DependencyProperty.Register("GraphColor", typeof(Color), typeof(Histogram),
      new FrameworkPropertyMetadata(System.Windows.SystemColors.GrayTextColor, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                      new PropertyChangedCallback(OnGraphColorChanged)));

    public Color GraphColor
    {
      get { return (Color)GetValue(GraphColorProperty); }
      set { SetValue(GraphColorProperty, value); }
    }

    /// <summary>
    /// Each static callback casts the sender, unboxes old and new values and forwards to the
    /// instance method; the other properties follow the same pattern.
    /// </summary>
    private static void OnGraphColorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var histo = sender as Histogram;
      if (histo == null)
        return;

      var oldval = (Color)e.OldValue;
      var newval = (Color)e.NewValue;
      histo.OnGraphColorChanged(oldval, newval);
    }

    // Provide CLR accessors for the event
    public event RoutedPropertyChangedEventHandler<Color> GraphColorChanged
    {
      add { AddHandler(GraphColorChangedEvent, value); }
      remove { RemoveHandler(GraphColorChangedEvent, value); }
    }

    // This method raises the GraphColorChanged event
    private void OnGraphColorChanged(Color oldValue, Color newValue)
    {
      RoutedPropertyChangedEventArgs<Color> args = new RoutedPropertyChangedEventArgs<Color>(oldValue, newValue);
      args.RoutedEvent = GraphColorChangedEvent;
      RaiseEvent(args);
      RecalcLayout();
    }

    // Routed event raised when GraphColor changes.
    public static readonly RoutedEvent GraphColorChangedEvent =
        EventManager.RegisterRoutedEvent("GraphColorChanged", RoutingStrategy.Bubble,
        typeof(RoutedPropertyChangedEventHandler<Color>), typeof(Histogram));

    /// <summary>
    /// Toggling this changes both whether the strip is drawn and the vertical offset of every bar.
    /// </summary>
    public bool ShowScale
    {
      get { return (bool)GetValue(ShowScaleProperty); }
      set { SetValue(ShowScaleProperty, value); }
    }

    public static DependencyProperty ShowScaleProperty =
      DependencyProperty.Register("ShowScale", typeof(bool), typeof(Histogram),
      new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                      new PropertyChangedCallback(OnShowScaleChanged)));

    private static void OnShowScaleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var histo = sender as Histogram;
      if (histo == null)
        return;

      var oldval = (bool)e.OldValue;
      var newval = (bool)e.NewValue;
      histo.OnShowScaleChanged(oldval, newval);
    }

    // Provide CLR accessors for the event
    public event RoutedPropertyChangedEventHandler<bool> ShowScaleChanged
    {
      add { AddHandler(ShowScaleChangedEvent, value); }
      remove { RemoveHandler(ShowScaleChangedEvent, value); }
    }

    // This method raises the ShowScaleChanged event
    private void OnShowScaleChanged(bool oldValue, bool newValue)
    {
      RoutedPropertyChangedEventArgs<bool> args = new RoutedPropertyChangedEventArgs<bool>(oldValue, newValue);
      args.RoutedEvent = ShowScaleChangedEvent;
      RaiseEvent(args);
      RecalcLayout();
    }

    // Routed event raised when ShowScale changes.
    public static readonly RoutedEvent ShowScaleChangedEvent =
        EventManager.RegisterRoutedEvent("ShowScaleChanged", RoutingStrategy.Bubble,
        typeof(RoutedPropertyChangedEventHandler<bool>), typeof(Histogram));

    public bool ShowSortedGraph
    {
      get { return (bool)GetValue(ShowSortedGraphProperty); }
      set { SetValue(ShowSortedGraphProperty, value); }
    }

    public static DependencyProperty ShowSortedGraphProperty =
      DependencyProperty.Register("ShowSortedGraph", typeof(bool), typeof(Histogram),
      new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                      new PropertyChangedCallback(OnShowSortedGraphChanged)));

    private static void OnShowSortedGraphChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var histo = sender as Histogram;
      if (histo == null)
        return;

      var oldval = (bool)e.OldValue;
      var newval = (bool)e.NewValue;
      histo.OnShowSortedGraphChanged(oldval, newval);
    }

    // Provide CLR accessors for the event
    public event RoutedPropertyChangedEventHandler<bool> ShowSortedGraphChanged
    {
      add { AddHandler(ShowSortedGraphChangedEvent, value); }
      remove { RemoveHandler(ShowSortedGraphChangedEvent, value); }
    }

    // This method raises the ShowSortedGraphChanged event
    private void OnShowSortedGraphChanged(bool oldValue, bool newValue)
    {
      RoutedPropertyChangedEventArgs<bool> args = new RoutedPropertyChangedEventArgs<bool>(oldValue, newValue);
      args.RoutedEvent = ShowSortedGraphChangedEvent;
      UpdateSortedGraph(newValue);
      RaiseEvent(args);
      RecalcLayout();
    }

    // Routed event raised when ShowSortedGraph changes.
    public static readonly RoutedEvent ShowSortedGraphChangedEvent =
        EventManager.RegisterRoutedEvent("ShowSortedGraphChanged", RoutingStrategy.Bubble,
        typeof(RoutedPropertyChangedEventHandler<bool>), typeof(Histogram));

    /// <summary>
    /// Selects which of the three precomputed scale factors sizes the bars.
    /// </summary>
    public enum DisplayStyle { Fit, Median, Mean }

    public DisplayStyle GraphDisplayStyle
    {
      get { return (DisplayStyle)GetValue(GraphDisplayStyleProperty); }
      set { SetValue(GraphDisplayStyleProperty, value); }
    }

    /// <summary>
    /// Median is the default scaling, so bins more than twice the median are clipped at the top.
    /// </summary>
    public static DependencyProperty GraphDisplayStyleProperty =
      DependencyProperty.Register("GraphDisplayStyle", typeof(DisplayStyle), typeof(Histogram),
      new FrameworkPropertyMetadata(DisplayStyle.Median, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                      new PropertyChangedCallback(OnGraphDisplayStyleChanged)));

    private static void OnGraphDisplayStyleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var histo = sender as Histogram;
      if (histo == null)
        return;

      var oldval = (DisplayStyle)e.OldValue;
      var newval = (DisplayStyle)e.NewValue;
      histo.OnGraphDisplayStyleChanged(oldval, newval);
    }

    public event RoutedPropertyChangedEventHandler<DisplayStyle> GraphDisplayStyleChanged
    {
      add { AddHandler(GraphDisplayStyleChangedEvent, value); }
      remove { RemoveHandler(GraphDisplayStyleChangedEvent, value); }
    }

    private void OnGraphDisplayStyleChanged(DisplayStyle oldValue, DisplayStyle newValue)
    {
      RoutedPropertyChangedEventArgs<DisplayStyle> args = new RoutedPropertyChangedEventArgs<DisplayStyle>(oldValue, newValue);
      args.RoutedEvent = GraphDisplayStyleChangedEvent;
      RaiseEvent(args);
      RecalcLayout();
    }

    public static readonly RoutedEvent GraphDisplayStyleChangedEvent =
        EventManager.RegisterRoutedEvent("GraphDisplayStyleChanged", RoutingStrategy.Bubble,
        typeof(RoutedPropertyChangedEventHandler<DisplayStyle>), typeof(Histogram));

    /// <summary>
    /// Only the CLR setter replaces null or wrong-sized collections with 256 zeros; a binding or
    /// SetValue goes straight to the callback, where SetHistogram accepts any collection of 256 or
    /// more.
    /// </summary>
    public ObservableCollection<long> HistogramArray
    {
      get { return (ObservableCollection<long>)GetValue(HistogramArrayProperty); }
      set
      {
        if (value == null || value.Count != ARRAY_LENGTH)
          value = new ObservableCollection<long>(new long[ARRAY_LENGTH]);
        SetValue(HistogramArrayProperty, value);
      }
    }

    /// <summary>
    /// The callback only runs when a different collection is assigned; editing items inside the
    /// current collection does not trigger it or a redraw.
    /// </summary>
    public static DependencyProperty HistogramArrayProperty =
      DependencyProperty.Register("HistogramArray", typeof(ObservableCollection<long>), typeof(Histogram),
      new FrameworkPropertyMetadata(new ObservableCollection<long>(new long[ARRAY_LENGTH]), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                      new PropertyChangedCallback(OnHistogramArrayChanged)));

    private static void OnHistogramArrayChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var histo = sender as Histogram;
      if (histo == null)
        return;

      var oldval = e.OldValue as ObservableCollection<long>;
      var newval = e.NewValue as ObservableCollection<long>;
      histo.OnHistogramArrayChanged(oldval, newval);
    }

    public event RoutedPropertyChangedEventHandler<ObservableCollection<long>> HistogramArrayChanged
    {
      add { AddHandler(HistogramArrayChangedEvent, value); }
      remove { RemoveHandler(HistogramArrayChangedEvent, value); }
    }

    /// <summary>
    /// The private arrays are rebuilt before the event is raised, so handlers run after the new
    /// data is loaded.
    /// </summary>
    private void OnHistogramArrayChanged(ObservableCollection<long> oldValue, ObservableCollection<long> newValue)
    {
      RoutedPropertyChangedEventArgs<ObservableCollection<long>> args = new RoutedPropertyChangedEventArgs<ObservableCollection<long>>(oldValue, newValue);
      args.RoutedEvent = HistogramArrayChangedEvent;
      SetHistogram(newValue);
      RaiseEvent(args);
    }

    public static readonly RoutedEvent HistogramArrayChangedEvent =
        EventManager.RegisterRoutedEvent("HistogramArrayChanged", RoutingStrategy.Bubble,
        typeof(RoutedPropertyChangedEventHandler<ObservableCollection<long>>), typeof(Histogram));

#endregion

    /// <summary>
    /// Builds a text listing, one "index: count" line per bin, first in unsorted then in sorted
    /// order.
    /// </summary>
    private void HistogramOnMouseDoubleClick()
    {
      string s = "Unsorted list:";
      for (var i = 0; i < m_unsorted_histogram.Length; i++)
        s += "\r\n" + i + ": " + m_unsorted_histogram[i];
      s += "\r\nSorted list:";
      for (var i = 0; i < m_sorted_histogram.Length; i++)
        s += "\r\n" + i + ": " + m_sorted_histogram[i];
    }

    /// <summary>
    /// A click count above one with the left button down is treated as a double-click.
    /// </summary>
    private void HistogramRectangleMouseDown(object sender, MouseButtonEventArgs e)
    {
      if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount > 1)
        HistogramOnMouseDoubleClick();
    }

    /// <summary>
    /// Syncs the check marks with the current properties each time the menu opens, so changes made
    /// through bindings are shown.
    /// </summary>
    private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
      var style = GraphDisplayStyle;
      FitMenuItem.IsChecked = (style == DisplayStyle.Fit);
      MedianMenuItem.IsChecked = (style == DisplayStyle.Median);
      MeanMenuItem.IsChecked = (style == DisplayStyle.Mean);
      ShowSortedGraphMenuItem.IsChecked = ShowSortedGraph;
      ShowScaleMenuItem.IsChecked = ShowScale;
    }

    /// <summary>
    /// The clicked item is identified by comparing the sender with each named menu item; setting
    /// the properties runs their change callbacks, which redraw.
    /// </summary>
    private void OnMenuItemClicked(object sender, RoutedEventArgs e)
    {
      if (FitMenuItem.Equals(sender))
        GraphDisplayStyle = Histogram.DisplayStyle.Fit;
      else if (MedianMenuItem.Equals(sender))
        GraphDisplayStyle = Histogram.DisplayStyle.Median;
      else if (MeanMenuItem.Equals(sender))
        GraphDisplayStyle = Histogram.DisplayStyle.Mean;
      else if (ShowSortedGraphMenuItem.Equals(sender))
        ShowSortedGraph = !ShowSortedGraph;
      else if (ShowScaleMenuItem.Equals(sender))
        ShowScale = !ShowScale;
      else if (GraphColorMenuItem.Equals(sender))
      {
        // The dialog is seeded with the system gray text color rather than the current GraphColor,
        // converted to a System.Drawing.Color for the dialog.
        var wpf_color = SystemColors.GrayTextColor;
        var d_color = System.Drawing.Color.FromArgb(wpf_color.A, wpf_color.R, wpf_color.G, wpf_color.B);
        var dlg = new RhinoWindows.CommonDialog.ColorDialog
                    {
                      Color = d_color,
                      IncludeAlpha = false
                    };
        var res = dlg.ShowDialog(this);
        // A cancelled dialog leaves GraphColor unchanged; otherwise assigning it redraws through
        // OnGraphColorChanged.
        if (!res)
          return;
        GraphColor = dlg.MediaColor;
      }
    }
  }
}
