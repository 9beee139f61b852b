// Stands in for Mono's browser engine (mono-webkit), which Debian does not package: shows the
// page plainly inside the WebBrowser control (the body's text, a line per block), scrolls it,
// and turns a click on a line inside a link into the engine's LoadStarted for that link.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Hap = HtmlAgilityPack;

namespace Mono.WebKit
{
    internal sealed class PageView : ScrollableControl
    {
        private const int Pad = 4;
        private const string CellGap = "\u00a0\u00a0\u00a0"; // no-break spaces: not folded with other spaces

        private static readonly HashSet<string> Blocks = new HashSet<string>
        {
            "p", "div", "tr", "table", "h1", "h2", "h3", "h4", "h5", "h6", "ul", "ol", "li",
            "dl", "dt", "dd", "blockquote", "center", "pre", "hr", "form",
        };

        private static readonly HashSet<string> Hidden = new HashSet<string> { "head", "title", "style", "script" };
        private static readonly Regex Spaces = new Regex("[ \t\r\n\f]+");
        /// <summary>
        /// Only a background set in the element's own style attribute is shown; a browser also
        /// applies the page's stylesheets.
        /// </summary>
        private static readonly Regex Background = new Regex(@"background(?:-color)?\s*:\s*([#\w]+)", RegexOptions.IgnoreCase);

        private readonly WebBrowser engine;
        private readonly List<Line> lines = new List<Line>();
        private readonly Dictionary<Hap.HtmlNode, int> firstLine = new Dictionary<Hap.HtmlNode, int>();
        private readonly StringBuilder text = new StringBuilder();
        private string lineLink;
        private Color lineBack;
        private int cellDepth;
        private bool dirty = true;
        private int laidOutWidth;

        public PageView(WebBrowser engine)
        {
            this.engine = engine;
            Dock = DockStyle.Fill;
            AutoScroll = true;
            BackColor = Color.White;
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public void Relayout()
        {
            dirty = true;
            Invalidate();
        }

        public void ScrollTo(int x, int y)
        {
            EnsureLayout();
            AutoScrollPosition = new Point(x, y);
            Invalidate();
        }

        public void ScrollIntoView(Hap.HtmlNode node, bool alignWithTop)
        {
            EnsureLayout();
            int index;
            if (lines.Count == 0 || !firstLine.TryGetValue(node, out index))
            {
                return;
            }
            Line line = lines[Math.Min(index, lines.Count - 1)];
            int y = alignWithTop ? line.Top : line.Top + line.Height - ClientSize.Height;
            AutoScrollPosition = new Point(-AutoScrollPosition.X, Math.Max(0, y));
            Invalidate();
        }

        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            if (ClientSize.Width != laidOutWidth)
            {
                Relayout();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            EnsureLayout();
            int scroll = -AutoScrollPosition.Y;
            using (Brush ink = new SolidBrush(ForeColor))
            {
                foreach (Line line in lines)
                {
                    Rectangle box = new Rectangle(0, line.Top - scroll, ClientSize.Width, line.Height);
                    if (!box.IntersectsWith(e.ClipRectangle))
                    {
                        continue;
                    }
                    if (!line.Back.IsEmpty)
                    {
                        using (Brush back = new SolidBrush(line.Back))
                        {
                            e.Graphics.FillRectangle(back, box);
                        }
                    }
                    RectangleF words = new RectangleF(Pad, box.Top, box.Width - 2 * Pad, box.Height);
                    e.Graphics.DrawString(line.Text, Font, line.Link == null ? ink : Brushes.Blue, words);
                }
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            EnsureLayout();
            int y = e.Y - AutoScrollPosition.Y;
            foreach (Line line in lines)
            {
                if (y >= line.Top && y < line.Top + line.Height)
                {
                    if (line.Link != null)
                    {
                        engine.FollowLink(line.Link);
                    }
                    return;
                }
            }
        }

        private void EnsureLayout()
        {
            if (!dirty)
            {
                return;
            }
            dirty = false;
            lines.Clear();
            firstLine.Clear();
            Walk(engine.Page.BodyNode, null, Color.Empty);
            EndLine(false, Color.Empty);

            laidOutWidth = ClientSize.Width;
            int width = Math.Max(1, laidOutWidth - 2 * Pad);
            int y = Pad;
            using (Graphics g = CreateGraphics())
            {
                foreach (Line line in lines)
                {
                    line.Top = y;
                    line.Height = line.Text.Length == 0
                        ? Font.Height
                        : (int)Math.Ceiling(g.MeasureString(line.Text, Font, width).Height);
                    y += line.Height + 2;
                }
            }
            AutoScrollMinSize = new Size(0, y + Pad);
        }

        // Blocks end the line; inside a table cell everything stays on the row's line.
        private void Walk(Hap.HtmlNode node, string link, Color back)
        {
            if (node.NodeType == Hap.HtmlNodeType.Text)
            {
                string words = Hap.HtmlEntity.DeEntitize(node.InnerText);
                text.Append(words);
                if (words.Trim().Length > 0)
                {
                    // A line takes the first link whose visible text falls on it, so a click
                    // anywhere on that line follows that link; a browser follows only the link
                    // under the pointer.
                    lineLink = lineLink ?? link;
                    lineBack = lineBack.IsEmpty ? back : lineBack;
                }
                return;
            }
            if (node.NodeType != Hap.HtmlNodeType.Element || Hidden.Contains(node.Name))
            {
                return;
            }
            string name = node.Name;
            if (name == "a" && node.GetAttributeValue("href", null) != null)
            {
                link = Hap.HtmlEntity.DeEntitize(node.GetAttributeValue("href", null)).Trim();
            }
            Color own = BackgroundOf(node);
            back = own.IsEmpty ? back : own;
            bool cell = name == "td" || name == "th";
            bool block = cellDepth == 0 && Blocks.Contains(name);
            if (block || (cellDepth == 0 && name == "br"))
            {
                EndLine(name == "br", back);
            }
            else if (cell || Blocks.Contains(name) || name == "br")
            {
                text.Append(cell ? CellGap : " ");
            }
            firstLine[node] = lines.Count;
            cellDepth += cell ? 1 : 0;
            foreach (Hap.HtmlNode child in node.ChildNodes)
            {
                Walk(child, link, back);
            }
            cellDepth -= cell ? 1 : 0;
            if (block)
            {
                EndLine(false, back);
            }
        }

        private void EndLine(bool evenEmpty, Color back)
        {
            string words = Spaces.Replace(text.ToString(), " ").Trim();
            if (words.Length > 0 || evenEmpty)
            {
                lines.Add(new Line
                {
                    Text = words,
                    Link = words.Length > 0 ? lineLink : null,
                    Back = words.Length > 0 ? lineBack : back,
                });
            }
            text.Clear();
            lineLink = null;
            lineBack = Color.Empty;
        }

        private static Color BackgroundOf(Hap.HtmlNode node)
        {
            Match style = Background.Match(node.GetAttributeValue("style", string.Empty));
            if (!style.Success)
            {
                return Color.Empty;
            }
            try
            {
                return ColorTranslator.FromHtml(style.Groups[1].Value);
            }
            catch (Exception)
            {
                return Color.Empty;
            }
        }

        private sealed class Line
        {
            public string Text;
            public string Link;
            public Color Back;
            public int Top;
            public int Height;
        }
    }
}
