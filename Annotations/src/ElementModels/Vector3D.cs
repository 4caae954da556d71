namespace SpkrLk6P3H9DhPljHZB
{
    /// <summary>
    /// The difference of two points.
    /// </summary>
    internal class Vector3D
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
