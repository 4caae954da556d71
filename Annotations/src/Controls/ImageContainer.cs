namespace TopoDOTForArcMap.Controls
{
    /// <summary>
    /// The image view that annotations are drawn over.
    /// </summary>
    internal class ImageContainer
    {
    }
}
