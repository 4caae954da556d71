/*
 * A mutable 3D point with double X, Y and Z. It converts to an ESRI IPoint and to a 4×1
 * homogeneous Emgu CV matrix; Transform multiplies that matrix and reads back the first three
 * rows. The distance and proximity methods use only X and Y and ignore Z; some return the root and
 * others the squared value.
 */
using Emgu.CV;
using ESRI.ArcGIS.Geometry;
using System;
using SpkrLk6P3H9DhPljHZB;
using zjMsgj6gMwyTlJhy22F;

namespace ElementModels
{

    /// <summary> Описывает точку в системе координат обозревателя. </summary>
    internal class Point3D
    {
        public Point3D() { }
        public Point3D(double x, double y, double z) { X = x; Y = y; Z = z; }

        internal double X;
        internal double Y;
        internal double Z;
        /// <summary>
        /// Each access builds a new instance, so a caller that changes it affects no one else.
        /// </summary>
        public static Point3D Zero
        {
            get { return new Point3D(0, 0, 0); }
        }
        public override string ToString()
        {
            // String.Format without a provider uses the current culture, so the decimal separator
            // can vary.
            return String.Format("{0} {1} {2}", this.X, this.Y, this.Z);
        }
        internal static Point3D Create(double x, double y, double z)
        {
            return new Point3D(x, y, z);
        }
        internal IPoint ToEsriPoint()
        {
            return new ESRI.ArcGIS.Geometry.Point { X = this.X, Y = this.Y, Z = this.Z };
        }
        /// <summary> Вычисляет матрицу 4х1. </summary>
        /// <returns> Матрица. </returns>

        internal Matrix<double> ToMatrix()
        {
            var matrix = new Matrix<double>(4, 1);
            matrix[0, 0] = this.X;
            matrix[1, 0] = this.Y;
            matrix[2, 0] = this.Z;
            // The fourth row of 1 makes the translation column of a 4×4 matrix apply.
            matrix[3, 0] = 1;
            return matrix;
        }

        /// <summary> Создаёт точку из матрицы. </summary>
        /// <param name="matrix"> Матрица </param>
        /// <returns> Точка. </returns>

        public Point3D FromMatrix(Matrix<double> matrix)
        {
            // Only rows 0–2 are read; nothing is divided by the fourth row, and the instance
            // itself is not used.
            var result = new Point3D();
            result.X = matrix[0, 0];
            result.Y = matrix[1, 0];
            result.Z = matrix[2, 0];
            return result;
        }
        public Point3D Transform(Matrix<double> matrix)
        {
            // The matrix needs 4 columns and at least 3 rows; a 4×4 identity with translation
            // (1,2,3) maps Zero to (1,2,3).
            return FromMatrix(matrix * this.ToMatrix());
        }
        /// <summary> Вычитывает координаты первой точки из координат второй. </summary>
        /// <param name="v1"> The first vertex. </param>
        /// <param name="v2"> The second vertex. </param>
        /// <returns> Вектор. </returns>

        public static Vector3D op_Subtraction(dynamic v1, dynamic v2)
        {
            var vector = new Vector3D();
            vector.X = v2.X - v1.X;
            vector.Y = v2.Y - v1.Y;
            vector.Z = v2.Z - v1.Z;
            return vector;
        }
        public double DistanceToEsriPoint(IPoint point)
        {
            var dx = this.X - point.X;
            var dy = this.Y - point.Y;
            return Math.Sqrt((dx * dx) + (dy * dy));
        }
        public double AngleToEsriPoint(IPoint vertex)
        {
            var dx = this.X - vertex.X;
            var dy = this.Y - vertex.Y;
            // This returns the squared planar distance, not an angle: dx 3 and dy 4 give 25.
            return (dx * dx) + (dy * dy);
        }
        public double DistanceTo(Point3D point)
        {
            var dx = this.X - point.X;
            var dy = this.Y - point.Y;
            return Math.Sqrt((dx * dx) + (dy * dy));
        }
        /// <summary> Вычисляет квадрат дистанции между этой точкой и другой. </summary>
        /// <param name="vertex"> Точка. </param>
        /// <returns> Дистанция. </returns>

        public double DotProduct(Point3D vertex)
        {
            // dx 3 and dy 4 give 25, where DistanceTo would give 5.
            var dx = this.X - vertex.X;
            var dy = this.Y - vertex.Y;
            return (dx * dx) + (dy * dy);
        }
        public double DistanceToLine(LineSegment line)
        {
            // This measures only to the single point line.X, line.Y.
            var dx = X - line.X;
            var dy = Y - line.Y;
            return Math.Sqrt((dx * dx) + (dy * dy));
        }
        public double AngleToLine(LineSegment line)
        {
            // The formula matches DistanceToLine, so both return the same value.
            var dx = X - line.X;
            var dy = Y - line.Y;
            return Math.Sqrt((dx * dx) + (dy * dy));
        }

        public bool IsWithin(IPoint vertex, double eps)
        {
            var dx = this.X - vertex.X;
            var dy = this.Y - vertex.Y;
            // The comparison is strict, so a point exactly eps away is outside; eps 0 always gives
            // false, and a negative eps acts like its absolute value.
            return dx * dx + dy * dy < eps * eps;
        }
    }
}
