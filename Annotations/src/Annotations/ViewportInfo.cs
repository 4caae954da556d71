namespace gMBXiV65J1mhXVDptR5
{
    /// <summary>
    /// The part of the image that the view shows.
    /// </summary>
    internal class ViewportInfo
    {
    }
}
