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
    }
}
