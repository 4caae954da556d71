/*
 * A concrete Annotation whose overrides all do nothing. Only the base constructor keeps state: the
 * container, surface, name and flags passed in.
 */
namespace MapOverlays
{

    #region "references"
    using CEpm506NuZqtAu2hDvC;
    using Annotations;
    using NBVxxK60MNIXCDk0ArJ;
    using System.Windows.Controls;
    using TopoDOTForArcMap.Controls;
    #endregion

    /// <summary>
    /// Overrides every abstract member with an empty body, so Attach, Refresh and drawing calls on
    /// this overlay change nothing.
    /// </summary>
    internal class AnnotationOverlay : Annotation
    {
        /// <summary>
        /// Passes every argument straight to the base constructor; no override here reads the
        /// stored flags.
        /// </summary>
        public AnnotationOverlay(ImageContainer imageContainer, Canvas surface, string name, bool drawOnCanvas, bool drawOnImage, bool requireSelection)
            : base(imageContainer, surface, name, drawOnCanvas, drawOnImage, requireSelection)
        { }

        #region "images"
        protected override void DrawCore(RenderContext context, Channel<float> channel)
        {
        }

        /// <summary>
        /// Ignores context and channel, so nothing is added to the canvas.
        /// </summary>
        public override void Draw(RenderContext context, Channel<float> channel)
        {
        }
        #endregion
        #region "reset"
        /// <summary>
        /// Accepts the null channel that Attach passes, because the body never touches it.
        /// </summary>
        public override void Update(RenderContext context, Channel<float> channel)
        {
        }
        public override void Reset()
        {
        }
        #endregion
    }
}
