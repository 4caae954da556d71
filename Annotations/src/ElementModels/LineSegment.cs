namespace zjMsgj6gMwyTlJhy22F
{
    /// <summary>
    /// A line segment, measured from by its point X, Y.
    /// </summary>
    internal class LineSegment
    {
        public double X { get; set; }
        public double Y { get; set; }
    }
}
