/*
 * Abstract base for annotations drawn over a WPF Canvas. Subclasses supply the drawing, update and
 * reset steps. The base class supplies helpers that measure text, build an arrow shaft, place a
 * label near one end of a line, and create TextBlocks styled like the surface. Attach runs Update
 * with a null channel, and Refresh runs Reset. The label helpers read the font settings from
 * Surface through TextBlock attached properties, keep the anchor in Tag and offset the TextBlock
 * with a TranslateTransform.
 */
namespace Annotations
{
    #region "references"
    using CEpm506NuZqtAu2hDvC;
    using gMBXiV65J1mhXVDptR5;
    using NBVxxK60MNIXCDk0ArJ;
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using TopoDOTForArcMap.Controls;
    using VKVx896DXPeQhZUwFjn;
    #endregion

    internal abstract class Annotation
    {
        #region "variables"
        /// <summary>
        /// ImageContainer and Surface are typed dynamic, so member access on them, and calls that
        /// pass them, such as MeasureText(text, Surface), bind at run time; Surface holds the
        /// Canvas given to the constructor.
        /// </summary>
        protected readonly dynamic ImageContainer;
        protected readonly dynamic Surface;
        protected object Name;
        /// <summary>
        /// These flags are set once from the constructor arguments and are readonly, so they cannot
        /// change after construction.
        /// </summary>
        readonly bool drawOnCanvas;
        readonly bool drawOnImage;
        readonly bool requireSelection;
        Channel<float> channel = new Channel<float>();
        readonly object filter;
        object selection;
        #endregion
        #region "constructors"
        /// <summary>
        /// Being protected, this constructor runs only from subclasses; it stores the container and
        /// canvas without checking them for null.
        /// </summary>
        protected Annotation(ImageContainer imageContainer, Canvas surface, string name, bool drawOnCanvas, bool drawOnImage, bool requireSelection)
        {
            this.ImageContainer = imageContainer;
            this.Surface = surface;
            this.Name = name;

            this.drawOnCanvas = drawOnCanvas;
            this.drawOnImage = drawOnImage;
            this.requireSelection = requireSelection;
        }
        #endregion
        #region "abstract"
        /// <summary>
        /// DrawCore is protected and reachable only inside the hierarchy; Update and Reset are the
        /// abstract hooks that Attach and Refresh call.
        /// </summary>
        protected abstract void DrawCore(RenderContext context, Channel<float> channel);
        public abstract void Draw(RenderContext context, Channel<float> channel);
        public abstract void Update(RenderContext context, Channel<float> channel);
        public abstract void Reset();
        #endregion
        #region "events"
        /// <summary>
        /// IsActive is a get-only auto-property that no constructor assigns, so it reads false for
        /// the object's whole life.
        /// </summary>
        public bool IsActive { get; }
        public void Attach(RenderContext context)
        {
            // Update receives a null channel here, so subclass Update implementations must accept
            // null.
            this.Update(context, null);
        }
        public void Detach()
        { }
        /// <summary>
        /// An override that does not call the base skips Reset.
        /// </summary>
        public virtual void Refresh()
        {
            this.Reset();
        }
        /// <summary>
        /// These virtual hooks have empty bodies, so a subclass overrides only the ones it needs,
        /// and calling the base does nothing.
        /// </summary>
        public virtual void UpdateCoordinates(Channel<float> channel, RenderContext context)
        { }
        public virtual void Render(Channel<float> channel, ViewportInfo viewport, Canvas canvas, RenderContext context)
        { }
        public virtual void HandleMouse(MouseEventArgs e, float o, Canvas canvas, RenderContext context)
        { }
        #endregion
        #region "algoritms"
        /// <summary>
        /// Null text is measured as an empty string, because FormattedText rejects null. Only the
        /// text settings of the element (a TextBlock, or the Canvas that it inherits them from) are
        /// used, not its Text.
        /// </summary>
        protected Size MeasureText(string text, DependencyObject element)
        {
            // The attached-property getters return the values set on the element, or the values it
            // inherits; the culture is the current one and the text runs left to right.
            var formattedText = new FormattedText((text == null ? "" : text), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                                                  new Typeface(TextBlock.GetFontFamily(element), TextBlock.GetFontStyle(element), TextBlock.GetFontWeight(element), TextBlock.GetFontStretch(element)),
                                                  TextBlock.GetFontSize(element), TextBlock.GetForeground(element));
            // FormattedText.Width leaves out trailing whitespace, so "ab " measures the same as
            // "ab".
            return new Size(formattedText.Width, formattedText.Height);
        }
        /// <summary>
        /// Builds the shaft of an arrow ending at tip; tail only sets the direction, and equal
        /// points give direction +X. The barbs are 10 units long at 2π/angleDivisor either side of
        /// the reversed direction. The line runs from tip to the midpoint of the barb tips,
        /// 10·cos(2π/angleDivisor) long. For 12 that is about 8.66, and for 4 it is zero. A divisor
        /// of zero gives an infinite angle and NaN end points.
        /// </summary>
        protected Line CreateLine(TickMark tail, TickMark tip, int angleDivisor)
        {
            var barbAngle = (2 * Math.PI) / angleDivisor;
            var dx = tip.X - tail.X;
            var dy = tip.Y - tail.Y;
            var direction = Math.Atan2(dy, dx);
            var barbLength = 10;
            // Example with tail (0,0), tip (10,0) and divisor 12: the direction is 0 and barbAngle
            // is π/6, so the barbs sit at 150° and 210°, at (1.34, 5) and (1.34, −5).
            var firstBarb = new System.Windows.Point(tip.X + barbLength * Math.Cos(direction + Math.PI - barbAngle),
                                                     tip.Y + barbLength * Math.Sin(direction + Math.PI - barbAngle));
            var secondBarb = new System.Windows.Point(tip.X + barbLength * Math.Cos(direction + Math.PI + barbAngle),
                                                      tip.Y + barbLength * Math.Sin(direction + Math.PI + barbAngle));
            // The barbs only fix the end point and are not returned. In the example the shaft runs
            // from (10,0) back to their midpoint (1.34,0).
            return new Line
            {
                Stroke = System.Windows.Media.Brushes.Blue,
                StrokeThickness = 2,
                X1 = tip.X,
                Y1 = tip.Y,
                X2 = ((firstBarb.X + secondBarb.X) / 2),
                Y2 = ((firstBarb.Y + secondBarb.Y) / 2)
            };
        }
        /// <summary>
        /// Returns a translation that places the label near one end of the line, measured with the
        /// label's own font settings.
        /// </summary>
        protected TransformGroup BuildTransform(Line line, TextBlock label, bool atStart = false)
        {
            var textSize = this.MeasureText(label.Text, label);
            var textWidth = textSize.Width;
            var textHeight = textSize.Height;
            // A zero-length line gives angle 0, the same as a line pointing along +X.
            var angle = Math.Atan2(line.Y2 - line.Y1, line.X2 - line.X1);
            var cos = Math.Cos(angle);
            var sin = Math.Sin(angle);
            // diagonalX and diagonalY are √2·cos(θ+45°) and √2·sin(θ+45°), so both lie in [−√2, √2].
            var diagonalX = cos - sin;
            var diagonalY = cos + sin;
            var halfRootTwo = Math.Sqrt(2) / 2;
            // In the atStart branch x1 never exceeds x2, because they differ by
            // textWidth·|diagonalX|. In the other branch x2 never exceeds x1, by
            // 3·textWidth·|diagonalX|. The same holds for y, and Math.Min below picks the smaller
            // one.
            double x1, y1, x2, y2;
            // atStart anchors the label at the start point with scale 1; otherwise it is anchored
            // at the end point with scale 3.
            if (atStart)
            {
                // Example, horizontal line pointing +X (diagonalX = diagonalY = 1): x1 = X1 −
                // 0.707·textWidth and x2 = X1 + 0.293·textWidth, so the label is shifted left by
                // 0.707 of its width.
                x1 = line.X1 + ((diagonalX < 0 ? 1 : 0) - halfRootTwo) * textWidth * diagonalX;
                y1 = line.Y1 + ((diagonalY < 0 ? 1 : 0) - halfRootTwo) * textHeight * diagonalY;
                x2 = line.X1 + ((diagonalX >= 0 ? 1 : 0) - halfRootTwo) * textWidth * diagonalX;
                y2 = line.Y1 + ((diagonalY >= 0 ? 1 : 0) - halfRootTwo) * textHeight * diagonalY;
            }
            else
            {
                // For the same horizontal line this gives x1 = X2 − 2.12·textWidth and x2 = X2 −
                // 5.12·textWidth; the Min takes the second.
                x1 = line.X2 + ((diagonalX < 0 ? -1 : 0) - halfRootTwo) * 3 * textWidth * diagonalX;
                y1 = line.Y2 + ((diagonalY < 0 ? -1 : 0) - halfRootTwo) * 3 * textHeight * diagonalY;
                x2 = line.X2 + ((diagonalX >= 0 ? -1 : 0) - halfRootTwo) * 3 * textWidth * diagonalX;
                y2 = line.Y2 + ((diagonalY >= 0 ? -1 : 0) - halfRootTwo) * 3 * textHeight * diagonalY;
            }

            // The group holds only a translation with no rotation, so the label stays horizontal
            // whatever the line's angle.
            return new TransformGroup
            {
                Children = new TransformCollection()
                {
                    new TranslateTransform { X = Math.Min(x1, x2), Y = Math.Min(y1, y2) }
                }
            };
        }
        protected TextBlock CreateLabel(System.Windows.Point anchor, string text)
        {
            // The size is measured from Surface, the same settings copied below, so the fixed
            // Width and Height fit the text.
            var size = MeasureText(text, Surface);

            // Font settings are copied as local values, so later changes to Surface's font do not
            // reach this TextBlock.
            return new TextBlock
            {
                Text = text,
                Foreground = TextBlock.GetForeground(Surface),
                FontStyle = TextBlock.GetFontStyle(Surface),
                FontWeight = TextBlock.GetFontWeight(Surface),
                FontStretch = TextBlock.GetFontStretch(Surface),
                FontSize = TextBlock.GetFontSize(Surface),
                FontFamily = TextBlock.GetFontFamily(Surface),
                TextAlignment = TextAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Width = size.Width,
                Height = size.Height,
                Tag = new TickMark(anchor.X, anchor.Y),
                RenderTransform = new TranslateTransform { X = anchor.X, Y = anchor.Y }
            };
        }
        /// <summary>
        /// This is the same as CreateLabel, except that the anchor argument itself becomes the Tag
        /// instead of a new TickMark built from coordinates.
        /// </summary>
        protected TextBlock CreateCaption(TickMark anchor, string text)
        {
            var size = this.MeasureText(text, Surface);
            return new TextBlock
            {
                Text = text,
                Foreground = TextBlock.GetForeground(Surface),
                FontStyle = TextBlock.GetFontStyle(Surface),
                FontWeight = TextBlock.GetFontWeight(Surface),
                FontStretch = TextBlock.GetFontStretch(Surface),
                FontSize = TextBlock.GetFontSize(Surface),
                FontFamily = TextBlock.GetFontFamily(Surface),
                TextAlignment = TextAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Width = size.Width,
                Height = size.Height,
                Tag = anchor,
                RenderTransform = new TranslateTransform { X = anchor.X, Y = anchor.Y }
            };
        }
        #endregion
    }
}
