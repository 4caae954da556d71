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
        public AnnotationOverlay(ImageContainer e, Canvas o, string p, bool ar, bool @as, bool at)
            : base(e, o, p, ar, @as, at)
        { }

        #region "images"
        protected override void DrawCore(RenderContext e, Channel<float> o)
        {
        }

        public override void Draw(RenderContext e, Channel<float> o)
        {
        }
        #endregion
        #region "reset"
        public override void Update(RenderContext e, Channel<float> o)
        {
        }
        public override void Reset()
        {
        }
        #endregion
    }
}
