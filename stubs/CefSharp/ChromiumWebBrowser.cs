// A stand-in for CefSharp.Wpf.ChromiumWebBrowser, the Chromium browser control, which can't be had
// here. It holds only the members the program calls. There is no renderer: the control shows its
// address as text; scripts sent to it go nowhere; evaluations are taken without a script error and
// give no value (Success = true, Result = null, Message "no renderer").
// ExecuteScriptAsyncWhenPageLoaded and EvaluateScriptAsync are instance methods, so callers without
// `using CefSharp;` bind to them.

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : ContentControl
    {
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
            nameof(Address), typeof(string), typeof(ChromiumWebBrowser),
            new FrameworkPropertyMetadata(null, OnAddressChanged));

        private readonly JavascriptObjectRepository _repository = new JavascriptObjectRepository();

        public ChromiumWebBrowser()
        {
            ShowAddress(null);
        }

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        public JavascriptObjectRepository JavascriptObjectRepository
        {
            get { return _repository; }
        }

        public void ExecuteScriptAsyncWhenPageLoaded(string script, bool oneTime = true)
        {
            if (script == null)
                throw new ArgumentNullException(nameof(script));
        }

        public Task<JavascriptResponse> EvaluateScriptAsync(string script, TimeSpan? timeout = null)
        {
            if (script == null)
                throw new ArgumentNullException(nameof(script));
            return Task.FromResult(new JavascriptResponse { Success = true, Message = "no renderer", Result = null });
        }

        private static void OnAddressChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ChromiumWebBrowser)d).ShowAddress(e.NewValue as string);
        }

        private void ShowAddress(string address)
        {
            Content = "No browser renderer here" + (string.IsNullOrEmpty(address) ? "." : ": " + address);
        }
    }
}
