namespace Annotations
{
    #region "references"
    using CEpm506NuZqtAu2hDvC;
    using gMBXiV65J1mhXVDptR5;
    using NBVxxK60MNIXCDk0ArJ;
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using TopoDOTForArcMap.Controls;
    using VKVx896DXPeQhZUwFjn;
    #endregion

    /// <summary>
    /// Base for canvas annotations; subclasses supply drawing, update and reset. Surface and
    /// ImageContainer are dynamic, so member lookups on them resolve at run time.
    /// </summary>
    internal abstract class Annotation
    {
        #region "variables"
        protected readonly dynamic ImageContainer;
        protected readonly dynamic Surface;
        protected object Name;
        readonly bool drawOnCanvas;
        readonly bool drawOnImage;
        readonly bool requireSelection;
        Channel<float> channel = new Channel<float>();
        readonly object filter;
        object selection;
        #endregion
        #region "constructors"
        protected Annotation(ImageContainer e, Canvas o, string p, bool ar, bool @as, bool at)
        {
            this.ImageContainer = e;
            this.Surface = o;
            this.Name = p;

            this.drawOnCanvas = ar;
            this.drawOnImage = @as;
            this.requireSelection = at;
        }
        #endregion
        #region "abstract"
        protected abstract void DrawCore(RenderContext e, Channel<float> o);
        public abstract void Draw(RenderContext e, Channel<float> o);
        public abstract void Update(RenderContext e, Channel<float> o);
        public abstract void Reset();
        #endregion
        #region "events"
        public bool IsActive { get; }
        /// <summary>
        /// Passes a null channel, so every Update override must accept null.
        /// </summary>
        public void Attach(RenderContext e)
        {
            this.Update(e, null);
        }
        public void Detach()
        { }
        public virtual void Refresh()
        {
            this.Reset();
        }
        public virtual void UpdateCoordinates(Channel<float> e, RenderContext o)
        { }
        public virtual void Render(Channel<float> e, ViewportInfo o, Canvas p, RenderContext ar)
        { }
        public virtual void HandleMouse(MouseEventArgs e, float o, Canvas p, RenderContext ar)
        { }
        #endregion
        #region "algoritms"
        /// <summary>
        /// Null text is measured as an empty string, because FormattedText rejects null. Only the
        /// text settings of the element (a TextBlock, or the Canvas that it inherits them from) are
        /// used, not its Text.
        /// </summary>
        protected Size MeasureText(string v, DependencyObject o)
        {
            var p = new FormattedText((v == null ? "" : v), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                                      new Typeface(TextBlock.GetFontFamily(o), TextBlock.GetFontStyle(o), TextBlock.GetFontWeight(o), TextBlock.GetFontStretch(o)),
                                      TextBlock.GetFontSize(o), TextBlock.GetForeground(o));
            return new Size(p.Width, p.Height);
        }
        /// <summary>
        /// Builds the shaft of an arrow ending at o; e only sets the direction, and equal points
        /// give direction +X. The barbs are 10 units long at 2π/p either side of the reversed
        /// direction. The line runs from o to the midpoint of the barb tips, 10·cos(2π/p) long. For
        /// p = 12 that is about 8.66, and for p = 4 it is zero. A p of zero gives an infinite angle
        /// and NaN end points.
        /// </summary>
        protected Line CreateLine(TickMark e, TickMark o, int p)
        {
            var ar = (2 * Math.PI) / p;
            var at = o.X - e.X;
            var @as = o.Y - e.Y;
            var au = Math.Atan2(@as, at);
            var av = 10;
            var ax = new System.Windows.Point(o.X + av * Math.Cos(au + Math.PI - ar),
                                              o.Y + av * Math.Sin(au + Math.PI - ar));
            var ay = new System.Windows.Point(o.X + av * Math.Cos(au + Math.PI + ar),
                                              o.Y + av * Math.Sin(au + Math.PI + ar));
            return new Line
            {
                Stroke = System.Windows.Media.Brushes.Blue,
                StrokeThickness = 2,
                X1 = o.X,
                Y1 = o.Y,
                X2 = ((ax.X + ay.X) / 2),
                Y2 = ((ax.Y + ay.Y) / 2)
            };
        }
        protected TransformGroup BuildTransform(Line e, TextBlock o, bool p = false)
        {
            var ar = this.MeasureText(o.Text, o).Width;
            var at = this.MeasureText(o.Text, o).Height;
            // A zero-length line gives an angle of 0.
            var @as = Math.Atan2(e.Y2 - e.Y1, e.X2 - e.X1);
            var au = Math.Cos(@as);
            var av = Math.Sin(@as);
            // ax and ay are √2·cos(θ+45°) and √2·sin(θ+45°), so both lie in [−√2, √2].
            var ax = au - av;
            var ay = au + av;
            var az = Math.Sqrt(2) / 2;
            dynamic be, bf, bg, bh;
            // True anchors the label at the start point with scale 1; false anchors it at the end
            // point with scale 3.
            if (p)
            {
                be = e.X1 + ((ax < 0 ? 1 : 0) - az) * ar * ax;
                bf = e.Y1 + ((ay < 0 ? 1 : 0) - az) * at * ay;
                bg = e.X1 + ((ax >= 0 ? 1 : 0) - az) * ar * ax;
                bh = e.Y1 + ((ay >= 0 ? 1 : 0) - az) * at * ay;
            }
            else
            {
                be = e.X2 + ((ax < 0 ? -1 : 0) - az) * 3 * ar * ax;
                bf = e.Y2 + ((ay < 0 ? -1 : 0) - az) * 3 * at * ay;
                bg = e.X2 + ((ax >= 0 ? -1 : 0) - az) * 3 * ar * ax;
                bh = e.Y2 + ((ay >= 0 ? -1 : 0) - az) * 3 * at * ay;
            }

            return new TransformGroup
            {
                Children = new TransformCollection()
                {
                    new TranslateTransform { X = Math.Min(be, bg), Y = Math.Min(bf, bh) }
                }
            };
        }
        /// <summary>
        /// Width and Height are fixed from the text at creation, so later text changes are not
        /// re-measured. The Tag holds a new TickMark made from the anchor.
        /// </summary>
        protected TextBlock CreateLabel(System.Windows.Point e, string o)
        {
            var p = MeasureText(o, Surface);

            return new TextBlock
            {
                Text = o,
                Foreground = TextBlock.GetForeground(Surface),
                FontStyle = TextBlock.GetFontStyle(Surface),
                FontWeight = TextBlock.GetFontWeight(Surface),
                FontStretch = TextBlock.GetFontStretch(Surface),
                FontSize = TextBlock.GetFontSize(Surface),
                FontFamily = TextBlock.GetFontFamily(Surface),
                TextAlignment = TextAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Width = p.Width,
                Height = p.Height,
                Tag = new TickMark(e.X, e.Y),
                RenderTransform = new TranslateTransform { X = e.X, Y = e.Y }
            };
        }
        /// <summary>
        /// Same as CreateLabel, but the anchor arrives as a TickMark and that argument is stored as
        /// the Tag.
        /// </summary>
        protected TextBlock CreateCaption(TickMark e, string o)
        {
            var p = this.MeasureText(o, Surface);
            return new TextBlock
            {
                Text = o,
                Foreground = TextBlock.GetForeground(Surface),
                FontStyle = TextBlock.GetFontStyle(Surface),
                FontWeight = TextBlock.GetFontWeight(Surface),
                FontStretch = TextBlock.GetFontStretch(Surface),
                FontSize = TextBlock.GetFontSize(Surface),
                FontFamily = TextBlock.GetFontFamily(Surface),
                TextAlignment = TextAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Width = p.Width,
                Height = p.Height,
                Tag = e,
                RenderTransform = new TranslateTransform { X = e.X, Y = e.Y }
            };
        }
        #endregion
    }
}
