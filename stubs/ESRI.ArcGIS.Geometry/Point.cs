// A plain stand-in for the GIS host's geometry library: a point with X, Y and Z.
namespace ESRI.ArcGIS.Geometry
{
    public interface IPoint
    {
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
    }

    public class Point : IPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
