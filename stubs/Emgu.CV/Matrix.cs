// A plain stand-in for the computer vision library's matrix: a two-dimensional array of values.
namespace Emgu.CV
{
    public class Matrix<TDepth>
    {
        private readonly TDepth[,] data;

        public Matrix(int rows, int cols)
        {
            this.data = new TDepth[rows, cols];
        }

        public TDepth this[int row, int col]
        {
            get { return this.data[row, col]; }
            set { this.data[row, col] = value; }
        }

        /// <summary>
        /// The matrix product: each value is the sum of a row of the first times a column of the second.
        /// </summary>
        public static Matrix<TDepth> operator *(Matrix<TDepth> mat1, Matrix<TDepth> mat2)
        {
            var product = new Matrix<TDepth>(mat1.data.GetLength(0), mat2.data.GetLength(1));
            for (int row = 0; row < mat1.data.GetLength(0); row++)
                for (int col = 0; col < mat2.data.GetLength(1); col++)
                {
                    double sum = 0;
                    for (int k = 0; k < mat1.data.GetLength(1); k++)
                        sum += System.Convert.ToDouble(mat1[row, k]) * System.Convert.ToDouble(mat2[k, col]);
                    product[row, col] = (TDepth)System.Convert.ChangeType(sum, typeof(TDepth));
                }
            return product;
        }
    }
}
