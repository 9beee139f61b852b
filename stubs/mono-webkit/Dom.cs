// Stands in for Mono's browser engine (mono-webkit), which Debian does not package: the DOM that
// Mono's HtmlDocument, HtmlElement and HtmlWindow call, kept in an HtmlAgilityPack tree.
// Only what torteNia reaches is here; the other members throw NotSupportedException.
using System;
using System.IO;
using System.Linq;
using Mono.WebBrowser.DOM;
using Hap = HtmlAgilityPack;

namespace Mono.WebKit
{
    internal static class Dom
    {
        public static Exception Unused()
        {
            return new NotSupportedException("mono-webkit stand-in: torteNia does not use this");
        }
    }

#pragma warning disable 67 // DOM events that this engine never has a reason to raise
    internal abstract class DomNode : INode
    {
        protected DomNode(DomDocument owner)
        {
            OwnerDocument = owner;
        }

        protected DomDocument OwnerDocument { get; }

        public IDocument Owner => OwnerDocument;

        public IAttributeCollection Attributes => throw Dom.Unused();
        public INodeList ChildNodes => throw Dom.Unused();
        public INode FirstChild => throw Dom.Unused();
        public INode LastChild => throw Dom.Unused();
        public string LocalName => throw Dom.Unused();
        public INode Next => throw Dom.Unused();
        public INode Parent => throw Dom.Unused();
        public INode Previous => throw Dom.Unused();
        public NodeType Type => throw Dom.Unused();
        public string Value { get => throw Dom.Unused(); set => throw Dom.Unused(); }
        public IntPtr AccessibleObject => throw Dom.Unused();

        public INode InsertBefore(INode newChild, INode refChild) => throw Dom.Unused();
        public INode ReplaceChild(INode newChild, INode oldChild) => throw Dom.Unused();
        public INode RemoveChild(INode child) => throw Dom.Unused();
        public INode AppendChild(INode child) => throw Dom.Unused();
        public void FireEvent(string eventName) => throw Dom.Unused();
        public void AttachEventHandler(string eventName, EventHandler handler) => throw Dom.Unused();
        public void DetachEventHandler(string eventName, EventHandler handler) => throw Dom.Unused();
        public void AttachEventHandler(string eventName, Delegate handler) => throw Dom.Unused();
        public void DetachEventHandler(string eventName, Delegate handler) => throw Dom.Unused();

        public event NodeEventHandler Click;
        public event NodeEventHandler DoubleClick;
        public event NodeEventHandler KeyDown;
        public event NodeEventHandler KeyPress;
        public event NodeEventHandler KeyUp;
        public event NodeEventHandler MouseDown;
        public event NodeEventHandler MouseEnter;
        public event NodeEventHandler MouseLeave;
        public event NodeEventHandler MouseMove;
        public event NodeEventHandler MouseOver;
        public event NodeEventHandler MouseUp;
        public event NodeEventHandler OnFocus;
        public event NodeEventHandler OnBlur;
    }

    // One object for the engine's whole life: Mono's WebBrowser keeps the HtmlDocument it made
    // around it until the next LoadStarted, so a new page is loaded into this same object.
    internal sealed class DomDocument : DomNode, IDocument
    {
        private readonly WebBrowser engine;

        public DomDocument(WebBrowser engine)
            : base(null)
        {
            this.engine = engine;
            Load("<html><head></head><body></body></html>");
        }

        public Hap.HtmlNode Html { get; private set; }

        public Hap.HtmlNode BodyNode { get; private set; }

        public IElement DocumentElement => new DomElement(this, Html);
        public IElement Body => new DomElement(this, BodyNode);
        public IWindow Window => engine.Window;
        /// <summary>
        /// The address stays the blank page's even after Load puts a new page in, whereas a
        /// browser's document reports the address of the page it holds.
        /// </summary>
        public string Url => WebBrowser.BlankUrl;

        public IElement Active => throw Dom.Unused();
        public string ActiveLinkColor { get => throw Dom.Unused(); set => throw Dom.Unused(); }
        public IElementCollection Anchors => throw Dom.Unused();
        public IElementCollection Applets => throw Dom.Unused();
        public string Background { get => throw Dom.Unused(); set => throw Dom.Unused(); }
        public string BackColor { get => throw Dom.Unused(); set => throw Dom.Unused(); }
        public string Charset { get => throw Dom.Unused(); set => throw Dom.Unused(); }
        public string Cookie { get => throw Dom.Unused(); set => throw Dom.Unused(); }
        public IDocumentType DocType => throw Dom.Unused();
        public string Domain => throw Dom.Unused();
        public string ForeColor { get => throw Dom.Unused(); set => throw Dom.Unused(); }
        public IElementCollection Forms => throw Dom.Unused();
        public IElementCollection Images => throw Dom.Unused();
        public IDOMImplementation Implementation => throw Dom.Unused();
        public string LinkColor { get => throw Dom.Unused(); set => throw Dom.Unused(); }
        public IElementCollection Links => throw Dom.Unused();
        public IStylesheetList Stylesheets => throw Dom.Unused();
        public string Title { get => throw Dom.Unused(); set => throw Dom.Unused(); }
        public string VisitedLinkColor { get => throw Dom.Unused(); set => throw Dom.Unused(); }

        public event EventHandler LoadStopped;

        public IElement GetElementById(string id)
        {
            Hap.HtmlNode found = Html.DescendantsAndSelf()
                .FirstOrDefault(n => n.NodeType == Hap.HtmlNodeType.Element && n.GetAttributeValue("id", null) == id);
            return found == null ? null : new DomElement(this, found);
        }

        public IAttribute CreateAttribute(string name) => throw Dom.Unused();
        public IElement CreateElement(string tagName) => throw Dom.Unused();
        public IElement GetElement(int x, int y) => throw Dom.Unused();
        public IElementCollection GetElementsByTagName(string name) => throw Dom.Unused();
        public void Write(string text) => throw Dom.Unused();
        public string InvokeScript(string script) => throw Dom.Unused();

        // Parses a whole page and gives it the <html> and <body> that a browser would add.
        public void Load(string page)
        {
            Hap.HtmlDocument parsed = new Hap.HtmlDocument();
            parsed.LoadHtml(page ?? string.Empty);
            Hap.HtmlNode root = parsed.DocumentNode;
            Hap.HtmlNode html = root.Element("html");
            if (html == null)
            {
                html = parsed.CreateElement("html");
                MoveChildren(root, html, n => n.NodeType != Hap.HtmlNodeType.Comment);
                root.AppendChild(html);
            }
            Hap.HtmlNode body = html.Element("body");
            if (body == null)
            {
                body = parsed.CreateElement("body");
                MoveChildren(html, body, n => n.Name != "head");
                html.AppendChild(body);
            }
            Html = html;
            BodyNode = body;
            engine.PageLoaded();
        }

        public void Changed()
        {
            engine.PageChanged();
        }

        public void ScrollIntoView(Hap.HtmlNode node, bool alignWithTop)
        {
            if (engine.View != null)
            {
                engine.View.ScrollIntoView(node, alignWithTop);
            }
        }

        private static void MoveChildren(Hap.HtmlNode from, Hap.HtmlNode to, Func<Hap.HtmlNode, bool> which)
        {
            foreach (Hap.HtmlNode child in from.ChildNodes.Where(which).ToList())
            {
                child.Remove();
                to.AppendChild(child);
            }
        }
    }

    internal sealed class DomElement : DomNode, IElement
    {
        public DomElement(DomDocument owner, Hap.HtmlNode node)
            : base(owner)
        {
            Node = node;
        }

        public Hap.HtmlNode Node { get; }

        public string TagName => Node.Name.ToUpperInvariant();

        public string InnerHTML
        {
            get => Node.InnerHtml;
            set
            {
                Node.InnerHtml = value ?? string.Empty;
                OwnerDocument.Changed();
            }
        }

        // Only the document element's is set (WebBrowser.DocumentText): that loads a new page.
        public string OuterHTML
        {
            get => Node.OuterHtml;
            set
            {
                // Setting any other element's outer markup throws here; a browser would replace
                // that element with the parsed markup.
                if (Node != OwnerDocument.Html)
                {
                    throw Dom.Unused();
                }
                OwnerDocument.Load(value);
            }
        }

        public string Style
        {
            get => Node.GetAttributeValue("style", null);
            set => SetAttribute("style", value);
        }

        public bool HasAttribute(string name) => Node.Attributes[name.ToLowerInvariant()] != null;

        public string GetAttribute(string name)
        {
            Hap.HtmlAttribute attribute = Node.Attributes[name.ToLowerInvariant()];
            return attribute == null ? string.Empty : attribute.DeEntitizeValue;
        }

        public void SetAttribute(string name, string value)
        {
            Node.SetAttributeValue(name.ToLowerInvariant(), value ?? string.Empty);
            OwnerDocument.Changed();
        }

        public void ScrollIntoView(bool alignWithTop)
        {
            OwnerDocument.ScrollIntoView(Node, alignWithTop);
        }

        public override bool Equals(object obj)
        {
            DomElement other = obj as DomElement;
            return other != null && other.Node == Node;
        }

        public override int GetHashCode()
        {
            return Node.GetHashCode();
        }

        public IElementCollection All => throw Dom.Unused();
        public IElementCollection Children => throw Dom.Unused();
        public int ClientWidth => throw Dom.Unused();
        public int ClientHeight => throw Dom.Unused();
        public int ScrollHeight => throw Dom.Unused();
        public int ScrollWidth => throw Dom.Unused();
        public int ScrollLeft { get => throw Dom.Unused(); set => throw Dom.Unused(); }
        public int ScrollTop { get => throw Dom.Unused(); set => throw Dom.Unused(); }
        public int OffsetHeight => throw Dom.Unused();
        public int OffsetWidth => throw Dom.Unused();
        public int OffsetLeft => throw Dom.Unused();
        public int OffsetTop => throw Dom.Unused();
        public IElement OffsetParent => throw Dom.Unused();
        public string InnerText { get => throw Dom.Unused(); set => throw Dom.Unused(); }
        public string OuterText { get => throw Dom.Unused(); set => throw Dom.Unused(); }
        public int TabIndex { get => throw Dom.Unused(); set => throw Dom.Unused(); }
        public bool Disabled { get => throw Dom.Unused(); set => throw Dom.Unused(); }
        public Stream ContentStream => throw Dom.Unused();

        public IElement AppendChild(IElement child) => throw Dom.Unused();
        public void Blur() => throw Dom.Unused();
        public void Focus() => throw Dom.Unused();
        public IElementCollection GetElementsByTagName(string name) => throw Dom.Unused();
    }

    internal sealed class DomWindow : IWindow
    {
        private readonly WebBrowser engine;

        public DomWindow(WebBrowser engine)
        {
            this.engine = engine;
        }

        public IDocument Document => engine.Document;

        public void ScrollTo(int x, int y)
        {
            if (engine.View != null)
            {
                engine.View.ScrollTo(x, y);
            }
        }

        public IWindowCollection Frames => throw Dom.Unused();
        public string Name { get => throw Dom.Unused(); set => throw Dom.Unused(); }
        public IWindow Parent => throw Dom.Unused();
        public string StatusText => throw Dom.Unused();
        public IWindow Top => throw Dom.Unused();
        public IHistory History => throw Dom.Unused();

        public void AttachEventHandler(string eventName, EventHandler handler) => throw Dom.Unused();
        public void DetachEventHandler(string eventName, EventHandler handler) => throw Dom.Unused();
        public void Focus() => throw Dom.Unused();
        public void Open(string url) => throw Dom.Unused();

        // Mono's HtmlWindow subscribes to these two each time the program asks for the window;
        // they are never raised here, so nothing is kept.
        public event EventHandler Load
        {
            add
            {
            }
            remove
            {
            }
        }

        public event EventHandler Unload
        {
            add
            {
            }
            remove
            {
            }
        }

        public event EventHandler OnFocus;
        public event EventHandler OnBlur;
        public event EventHandler Error;
        public event EventHandler Scroll;
    }
#pragma warning restore 67
}
