// A stand-in for the CefSharp Chromium library (CefSharp / CefSharp.Wpf), which can't be had here.
// It holds only the members the program calls. There is no renderer: the browser control shows its
// address as text, scripts sent to it are kept in ExecutedScripts so the program's calls complete,
// evaluations are taken without a script error and give no value (Success = true, Result = null,
// Message "no renderer"), and objects handed to
// JavascriptObjectRepository.Register are kept by name.
//
// The types of namespace CefSharp name no WPF type; only CefSharp.Wpf.ChromiumWebBrowser does.

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CefSharp
{
    /// <summary>What the extension methods of WebBrowserExtensions work on.</summary>
    public interface IWebBrowser
    {
        string Address { get; set; }

        JavascriptObjectRepository JavascriptObjectRepository { get; }

        /// <summary>Every script sent to the page, oldest first.</summary>
        IReadOnlyList<string> ExecutedScripts { get; }

        void ExecuteScriptAsyncWhenPageLoaded(string script, bool oneTime = true);

        Task<JavascriptResponse> EvaluateScriptAsync(string script, TimeSpan? timeout = null);
    }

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

        public bool IsBound(string name)
        {
            lock (_objects)
                return name != null && _objects.ContainsKey(name);
        }

        /// <summary>The registered object of that name, or null.</summary>
        public object GetRegistered(string name)
        {
            lock (_objects)
            {
                object value;
                return name != null && _objects.TryGetValue(name, out value) ? value : null;
            }
        }
    }

    /// <summary>The script list and the answers shared by every browser of this stand-in.</summary>
    internal class ScriptLog
    {
        public const string NoRendererMessage = "no renderer";

        private readonly List<string> _scripts = new List<string>();

        public IReadOnlyList<string> Scripts
        {
            get { lock (_scripts) return _scripts.ToArray(); }
        }

        public void Add(string script)
        {
            if (script == null)
                throw new ArgumentNullException(nameof(script));
            lock (_scripts)
                _scripts.Add(script);
        }

        public Task<JavascriptResponse> Evaluate(string script)
        {
            Add(script);
            return Task.FromResult(new JavascriptResponse { Success = true, Message = NoRendererMessage, Result = null });
        }
    }

    public static class WebBrowserExtensions
    {
        public static void ExecuteScriptAsyncWhenPageLoaded(this IWebBrowser browser, string script, bool oneTime = true)
        {
            if (browser == null)
                throw new ArgumentNullException(nameof(browser));
            browser.ExecuteScriptAsyncWhenPageLoaded(script, oneTime);
        }

        public static Task<JavascriptResponse> EvaluateScriptAsync(this IWebBrowser browser, string script, TimeSpan? timeout = null)
        {
            if (browser == null)
                throw new ArgumentNullException(nameof(browser));
            return browser.EvaluateScriptAsync(script, timeout);
        }
    }

    /// <summary>The settings given to Cef.Initialize; none are read here.</summary>
    public abstract class CefSettingsBase
    {
    }

    /// <summary>Start and end of the (absent) browser process.</summary>
    public static class Cef
    {
        private static readonly object _sync = new object();

        public static bool IsInitialized { get; private set; }

        public static bool Initialize(CefSettingsBase settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));
            lock (_sync)
            {
                if (IsInitialized)
                    return false;
                IsInitialized = true;
                return true;
            }
        }

        public static void Shutdown()
        {
            lock (_sync)
                IsInitialized = false;
        }
    }
}

namespace CefSharp.Wpf
{
    public class CefSettings : CefSettingsBase
    {
    }
}
