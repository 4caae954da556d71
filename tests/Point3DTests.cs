/*
 * Checks Point3D conversions: to and from a 4x1 Emgu matrix, transformation by a 4x4 matrix,
 * subtraction, distances that ignore Z, the strict eps test and conversion to an ESRI point.
 */
using ElementModels;
using Emgu.CV;
using ESRI.ArcGIS.Geometry;
using Xunit;

public class Point3DTests
{
	[Fact]
	public void MatrixRoundTrip()
	{
		var matrix = new Point3D(2, 3, 5).ToMatrix();
		// The fourth entry is the homogeneous 1.
		Assert.Equal(new double[] { 2, 3, 5, 1 }, new[] { matrix[0, 0], matrix[1, 0], matrix[2, 0], matrix[3, 0] });
		Assert.Equal("2 3 5", new Point3D().FromMatrix(matrix).ToString());
		var scaleAndMove = new Matrix<double>(4, 4);
		for (int i = 0; i < 3; i++)
			scaleAndMove[i, i] = 2;
		scaleAndMove[0, 3] = 10; scaleAndMove[1, 3] = 20; scaleAndMove[2, 3] = 30; scaleAndMove[3, 3] = 1;
		// Each coordinate is doubled and then shifted: 2*2+10=14, 3*2+20=26 and 5*2+30=40.
		Assert.Equal("14 26 40", new Point3D(2, 3, 5).Transform(scaleAndMove).ToString());
	}

	[Fact]
	public void SubtractionAndPlanarDistances()
	{
		// The result is the second point minus the first: 4-1=3 and 6-2=4.
		var vector = Point3D.op_Subtraction(new Point3D(1, 2, 3), new Point3D(4, 6, 30));
		Assert.Equal(new double[] { 3, 4 }, new[] { vector.X, vector.Y });
		// Z is ignored, so 3 and 4 give 5 even though the Z values differ.
		Assert.Equal(5, new Point3D(0, 0, 0).DistanceTo(new Point3D(3, 4, 9)));
		Assert.Equal(5, new Point3D(0, 0, 1).DistanceToEsriPoint(new Point { X = 3, Y = 4, Z = 9 }));
	}

	[Fact]
	public void IsWithinIsStrictAtEps()
	{
		var vertex = new Point { X = 3, Y = 4, Z = 100 };
		// The distance is exactly 5, so an eps of 5 fails because the comparison is strict.
		Assert.False(new Point3D(0, 0, 0).IsWithin(vertex, 5));
		Assert.True(new Point3D(0, 0, 0).IsWithin(vertex, 5.0001));
	}

	[Fact]
	public void ToEsriPointCarriesXYZ()
	{
		IPoint point = new Point3D(1, 2, 3).ToEsriPoint();
		Assert.Equal(new double[] { 1, 2, 3 }, new[] { point.X, point.Y, point.Z });
	}
}
