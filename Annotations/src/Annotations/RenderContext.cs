namespace CEpm506NuZqtAu2hDvC
{
    /// <summary>
    /// The state of one pass that draws the annotations.
    /// </summary>
    internal class RenderContext
    {
    }
}
