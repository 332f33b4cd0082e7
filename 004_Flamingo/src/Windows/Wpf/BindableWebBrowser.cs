/*
 * Attached Uri and Html properties let a WPF WebBrowser's content be set through data binding: a
 * new Uri makes the browser navigate there, and new Html is loaded as the page text. Navigation
 * errors are shown in the browser as a small HTML page with the message and stack trace, while
 * Html errors go to the host's exception report.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Flamingo.Windows.Wpf
{
  internal class BindableWebBrowser
  {
    #region Uri binding support

    /// <summary>
    /// Registering Uri with a change callback means every value set from XAML or a binding runs
    /// OnUriChanged.
    /// </summary>
    public static readonly DependencyProperty UriProperty =
      DependencyProperty.RegisterAttached(
      "Uri", typeof(Uri), typeof(BindableWebBrowser), new FrameworkPropertyMetadata(OnUriChanged));

    [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
    public static Uri GetUri(WebBrowser browser)
    {
      return browser.GetValue(UriProperty) as Uri;
    }

    public static void SetUri(WebBrowser browser, Uri value)
    {
      try
      {
        browser.SetValue(UriProperty, value);
      }
      catch (ObjectDisposedException)
      { }
      catch (InvalidOperationException)
      { }
      catch (ArgumentException)
      { }
      catch (Exception x)
      {
        // Exceptions other than the three ignored kinds are logged and then displayed in the
        // browser itself.
        Log.WriteLine(x.Message);
        Log.WriteLine(x.StackTrace);
        PostExceptionAsHtml(browser, x);
      }
    }

    static void OnUriChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
      WebBrowser browser = dependencyObject as WebBrowser;
      // The property can be attached to any DependencyObject, but only a WebBrowser is navigated.
      if (browser == null)
        return;

      Uri uri = e.NewValue as Uri;
      try
      {
        // A null or non-Uri value navigates to an empty string.
        if (uri == null)
          browser.Navigate(string.Empty);
        else
          browser.Navigate(uri);
      }
      catch (Exception x)
      {
        PostExceptionAsHtml(browser, x);
      }
    }

    #endregion

    #region Html Binding support

    public static readonly DependencyProperty HtmlProperty =
      DependencyProperty.RegisterAttached(
        "Html", typeof(string), typeof(BindableWebBrowser), new FrameworkPropertyMetadata(OnHtmlChanged));

    [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
    public static string GetHtml(WebBrowser browser)
    {
      return browser.GetValue(HtmlProperty) as string;
    }

    public static void SetHtml(WebBrowser browser, string value)
    {
      browser.SetValue(HtmlProperty, value);
    }

    static void OnHtmlChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
      try
      {
        WebBrowser browser = dependencyObject as WebBrowser;
        if (browser == null)
          return;

        // Null or non-string values become an empty string before loading.
        browser.NavigateToString(e.NewValue as string ?? string.Empty);
      }
      catch (ObjectDisposedException)
      { }
      catch (InvalidOperationException)
      { }
      catch (Exception x)
      {
        // Other failures go to the host's exception report instead of being shown in the browser.
        Rhino.Runtime.HostUtils.ExceptionReport(x);
      }
    }

    #endregion

    private static void PostExceptionAsHtml(WebBrowser browser, Exception exception)
    {
      if (browser == null)
        return;
      StringBuilder sb = new StringBuilder();
      sb.AppendLine("<html xmlns=\"http://www.w3.org/1999/xhtml\" >");
      sb.AppendLine("<body bgcolor=\"White\">");
      sb.AppendLine("<b>Exception: </b>");
      sb.AppendLine(exception.Message);
      sb.AppendLine("<br /> <b>Stack trace:</b><br />");
      // Line breaks in the stack trace become <br /> tags so each frame shows on its own line.
      string exceptionString = exception.StackTrace.Replace(Environment.NewLine, "<br />" + Environment.NewLine);
      sb.AppendLine(exceptionString);
      sb.AppendLine("</body>");
      sb.AppendLine("</html>");
      browser.NavigateToString(sb.ToString());
    }
  }
}
