namespace VKVx896DXPeQhZUwFjn
{
    /// <summary>
    /// A point on the canvas that an annotation is anchored at.
    /// </summary>
    internal class TickMark
    {
        public TickMark(double x, double y) { X = x; Y = y; }

        public double X { get; }
        public double Y { get; }
    }
}
