// Stands in for Mono's browser engine (mono-webkit), which Debian does not package: Mono's
// WebBrowser control creates this class when MONO_BROWSER_ENGINE=webkit. It keeps the page in
// an HtmlAgilityPack tree (Dom.cs) and shows its text, a line per block, in PageView.cs.
// Only what torteNia reaches is here; the other members throw NotSupportedException.
using System;
using System.Text;
using System.Windows.Forms;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
#pragma warning disable 67 // events that this engine never has a reason to raise
    public class WebBrowser : IWebBrowser
    {
        internal const string BlankUrl = "about:blank";

        private readonly DomDocument document;
        private readonly DomWindow window;

        private readonly PageNavigation navigation;

        public WebBrowser()
        {
            document = new DomDocument(this);
            window = new DomWindow(this);
            navigation = new PageNavigation(this);
        }

        internal PageView View { get; private set; }

        internal DomDocument Page => document;

        public bool Initialized => View != null;
        public IWindow Window => window;
        public IDocument Document => document;
        public bool Offline { get => throw Dom.Unused(); set => throw Dom.Unused(); }
        public INavigation Navigation => navigation;

        public event NodeEventHandler KeyDown;
        public event NodeEventHandler KeyPress;
        public event NodeEventHandler KeyUp;
        public event NodeEventHandler MouseClick;
        public event NodeEventHandler MouseDoubleClick;
        public event NodeEventHandler MouseDown;
        public event NodeEventHandler MouseEnter;
        public event NodeEventHandler MouseLeave;
        public event NodeEventHandler MouseMove;
        public event NodeEventHandler MouseUp;
        public event EventHandler Focus;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event AlertEventHandler Alert;
        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event ProgressChangedEventHandler ProgressChanged;
        public event LoadFinishedEventHandler LoadFinished;
        public event StatusChangedEventHandler StatusChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event ContextMenuEventHandler ContextMenuShown;
        public event NavigationRequestedEventHandler NavigationRequested;

        // Called from WebBrowserBase's constructor with the control's own window, before Mono
        // listens to the events above: the page is drawn by a child control of that window.
        public bool Load(IntPtr handle, int width, int height)
        {
            Control host = Control.FromHandle(handle);
            if (host == null)
            {
                return false;
            }
            View = new PageView(this);
            host.Controls.Add(View);

            // Mono's WebBrowser forgets its Document when LoadStarted comes and makes it again only
            // on LoadFinished, so during Navigating the program would find Document null. This
            // handler is subscribed before any of the program's, and gives the page back first.
            System.Windows.Forms.WebBrowser browser = host as System.Windows.Forms.WebBrowser;
            if (browser != null)
            {
                browser.Navigating += (sender, e) => RaiseLoadFinished();
            }
            return true;
        }

        // Mono calls this from the control's finalizer too: the view is the control's child, and
        // is disposed with it when the control is disposed, never here.
        public void Shutdown()
        {
            View = null;
        }

        public void FocusIn(FocusOption focus)
        {
            if (View != null)
            {
                View.Focus();
            }
        }

        public void FocusOut()
        {
        }

        // The view is docked in the control: it follows its size and visibility by itself.
        public void Activate()
        {
        }

        public void Deactivate()
        {
        }

        public void Resize(int width, int height)
        {
        }

        public void Render(byte[] data)
        {
            Render(Encoding.UTF8.GetString(data));
        }

        public void Render(string html)
        {
            document.Load(html);
        }

        public void Render(string html, string uri, string contentType)
        {
            Render(html);
        }

        public void ExecuteScript(string script) => throw Dom.Unused();

        // A new page is in the tree (DocumentText, Render): Mono's WebBrowser.Document becomes
        // non-null only when LoadFinished is raised.
        internal void PageLoaded()
        {
            if (View != null)
            {
                View.Relayout();
            }
            RaiseLoadFinished();
        }

        internal void PageChanged()
        {
            if (View != null)
            {
                View.Relayout();
            }
        }

        // A click on a line inside a link. Mono turns LoadStarted into WebBrowser.Navigating; it
        // keeps nothing of e.Cancel, and this engine fetches nothing, so the page stays either way.
        internal void FollowLink(string href)
        {
            Uri uri;
            if (!Uri.TryCreate(href, UriKind.Absolute, out uri))
            {
                return;
            }
            LoadStartedEventHandler started = LoadStarted;
            if (started != null)
            {
                started(this, new LoadStartedEventArgs(uri.OriginalString, null));
            }
        }

        internal void RaiseLoadFinished()
        {
            LoadFinishedEventHandler finished = LoadFinished;
            if (finished != null)
            {
                finished(this, new LoadFinishedEventArgs(BlankUrl));
            }
        }
    }
#pragma warning restore 67

    /// <summary>
    /// Mono's WebBrowser reloads the page whenever the control is enabled or disabled (as when a
    /// modal dialog opens), and forgets its Document until the reload finishes: the page that the
    /// engine holds is shown again and reported loaded.
    /// </summary>
    internal class PageNavigation : INavigation
    {
        private readonly WebBrowser owner;

        public PageNavigation(WebBrowser owner)
        {
            this.owner = owner;
        }

        public bool CanGoBack => false;
        public bool CanGoForward => false;
        public int HistoryCount => 0;

        public void Reload()
        {
            if (owner.View != null)
            {
                owner.View.Invalidate();
            }
            owner.RaiseLoadFinished();
        }

        public void Reload(ReloadOption option) => Reload();
        public bool Back() => throw Dom.Unused();
        public bool Forward() => throw Dom.Unused();
        public void Home() => throw Dom.Unused();
        public void Stop() => throw Dom.Unused();
        public void Go(int index) => throw Dom.Unused();
        public void Go(int index, bool relative) => throw Dom.Unused();
        public void Go(string url) => throw Dom.Unused();
        public void Go(string url, LoadFlags flags) => throw Dom.Unused();
    }
}
