using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Flamingo.Windows.UserControls
{
  /// <summary>
  /// Default slider does not update DP when Thumb is dragged, only when dragging is completed
  /// This Slider sets value both when dragging slider and when drag is completed.
  /// </summary>
  public class SliderEx : Slider
  {
    /// <summary>
    /// Set only between thumb drag start and completion; while set, Value changes are not pushed to
    /// ValueEx.
    /// </summary>
    bool m_drag_started = false; //true when slider's thumb is dragged

    /// <summary>
    /// When dragging thumb on slider, value is not yet updated.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnThumbDragStarted(DragStartedEventArgs e)
    {
      base.OnThumbDragStarted(e);
      // Set after the base call so the base drag handling runs before ValueEx syncing is
      // suspended.
      m_drag_started = true;
    }

    /// <summary>
    /// Once thumb drag is completed, update value of ValueEx
    /// </summary>
    /// <param name="e"></param>
    protected override void OnThumbDragCompleted(DragCompletedEventArgs e)
    {
      base.OnThumbDragCompleted(e);
      // Cleared before syncing so the final Value reaches ValueEx once, whatever happened during
      // the drag.
      m_drag_started = false;
      SyncValueEx();
    }

    /// <summary>
    /// If not dragging thumb, keep value and ValueEx synchronized.
    /// </summary>
    /// <remarks>If dragging thumb, value will be updated during dragging, and ValueEx will be updated
    /// from OnthumbDragCompleted</remarks>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    protected override void OnValueChanged(double oldValue, double newValue)
    {
      base.OnValueChanged(oldValue, newValue);
      // During a drag only Value moves; bindings on ValueEx see the result when the drag
      // completes.
      if (m_drag_started) return;
      SyncValueEx();
    }

    /// <summary>
    /// Keeps value and ValueEx synchronized together
    /// </summary>
    private void SyncValueEx()
    {
      // The equality check stops the loop between Value and ValueEx, since each change handler
      // writes the other property.
      if (Value != ValueEx)
        ValueEx = Value;
    }

    /// <summary>
    /// Utility property in replacement to Value property.
    /// </summary>
    /// <remarks>ValueEx must be used instead of Value property when injecting new values into
    /// slider or binding slider to a property.</remarks>
    public double ValueEx
    {
      // Bind to ValueEx, not Value; it defaults to 0 and binds two-way by default.
      get { return (double)GetValue(ValueExProperty); }
      set { SetValue(ValueExProperty, value); }
    }

    /// <summary>
    /// Register ValueEx as a DependencyProperty.
    /// </summary>
    public static DependencyProperty ValueExProperty =
      DependencyProperty.Register("ValueEx",
        typeof(double), typeof(SliderEx),
        new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
          new PropertyChangedCallback(OnValueExChanged)));

    /// <summary>
    /// When ValueEx is changed, update slider's value. This method is not called when ThumbDrag
    /// is in progress (because value is constatnly updated during the drag)
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private static void OnValueExChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var slider_ex = sender as SliderEx;
      if (slider_ex == null)
        return;

      var old_value = (double)e.OldValue;
      var new_value = (double)e.NewValue;
      // Setting Value here raises OnValueChanged, which finds both equal and stops.
      if (slider_ex.Value != new_value)
        slider_ex.Value = new_value;
      slider_ex.RaiseEvent(new RoutedPropertyChangedEventArgs<double>(old_value, new_value, ValueExChangedEvent));
    }

    /// <summary>
    /// When ValueEx is changed, raise this event.
    /// </summary>
    public event RoutedPropertyChangedEventHandler<double> ValueExChanged
    {
      // Only handler registration is shown here; OnValueExChanged raises ValueExChangedEvent.
      add { AddHandler(ValueExChangedEvent, value); }
      remove { RemoveHandler(ValueExChangedEvent, value); }
    }

    /// <summary>
    /// Register ValueExChanged as an event.
    /// </summary>
    public static readonly RoutedEvent ValueExChangedEvent = EventManager.RegisterRoutedEvent(
        "ValueExChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(SliderEx));
  }
}
