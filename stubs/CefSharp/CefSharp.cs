// A stand-in for the CefSharp Chromium library (CefSharp / CefSharp.Wpf), which can't be had here.
// It holds only the members the program calls. There is no renderer: scripts sent to the browser
// go nowhere, evaluations are taken without a script error and give no value (Success = true,
// Result = null, Message "no renderer"), and objects handed to JavascriptObjectRepository.Register
// are kept by name.

using System;
using System.Collections.Generic;

namespace CefSharp
{
    /// <summary>The answer of an evaluated script.</summary>
    public class JavascriptResponse
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public object Result { get; set; }
    }

    /// <summary>How a registered object is bound; it carries nothing here.</summary>
    public class BindingOptions
    {
        public static BindingOptions DefaultBinder
        {
            get { return new BindingOptions(); }
        }
    }

    /// <summary>The objects the page may call, kept by the name the page knows them by.</summary>
    public class JavascriptObjectRepository
    {
        private readonly Dictionary<string, object> _objects = new Dictionary<string, object>();

        public void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("A name is needed.", nameof(name));
            if (objectToBind == null)
                throw new ArgumentNullException(nameof(objectToBind));
            lock (_objects)
            {
                if (_objects.ContainsKey(name))
                    throw new ArgumentException("An object is already registered as " + name + ".", nameof(name));
                _objects.Add(name, objectToBind);
            }
        }
    }

    public static class WebBrowserExtensions
    {
        public static void ExecuteScriptAsyncWhenPageLoaded(this Wpf.ChromiumWebBrowser browser, string script, bool oneTime = true)
        {
            if (browser == null)
                throw new ArgumentNullException(nameof(browser));
            browser.ExecuteScriptAsyncWhenPageLoaded(script, oneTime);
        }
    }

    /// <summary>The settings given to Cef.Initialize; none are read here.</summary>
    public abstract class CefSettingsBase
    {
    }

    /// <summary>Start and end of the (absent) browser process.</summary>
    public static class Cef
    {
        public static bool Initialize(CefSettingsBase settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));
            return true;
        }

        public static void Shutdown()
        {
        }
    }
}

namespace CefSharp.Wpf
{
    public class CefSettings : CefSettingsBase
    {
    }
}
