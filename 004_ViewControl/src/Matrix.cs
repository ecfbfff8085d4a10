/*
 * Row-major float matrix and a helper for addition, subtraction, multiplication and 2×2 or 3×3
 * determinants. A Matrix stores its size in m and n, but arr exists only after init_matrix. The
 * helper methods check sizes first and return -1 on a mismatch, or 1 when they have written the
 * result into C.
 */
namespace ViewControl
{
    #region 矩阵
    public class Matrix
    {
        public int m;
        public int n;
        /// <summary>
        /// Element (i, j) sits at index i*n+j. Example: in a 2×3 matrix, (1, 2) is at 1*3+2=5.
        /// </summary>
        public float[] arr;

        public Matrix()
        {
            m = 0;
            n = 0;
        }

        public Matrix(int mm, int nn)
        {
            m = mm;
            n = nn;
        }

        public void set_mn(int mm, int nn)
        {
            m = mm;
            n = nn;
        }

        public void set_m(int mm)
        {
            m = mm;
        }

        public void set_n(int nn)
        {
            n = nn;
        }

        /// <summary>
        /// Call this after the size is set and before read or write. Changing m or n later does not
        /// resize arr.
        /// </summary>
        public void init_matrix()
        {
            arr = new float[m * n];
        }

        public void free_matrix()
        {
        }

        //越界时返回-31415
        public float read(int i, int j)
        {
            // Only upper bounds are checked.
            if (i >= m || j >= n)
                return -31415f;
            return arr[i * n + j];
        }

        //越界时返回-1，成功返回1
        public int write(int i, int j, float val)
        {
            if (i >= m || j >= n)
                return -1;
            arr[i * n + j] = val;
            return 1;
        }
    }
    #endregion

    #region 矩阵运算
    internal class _Matrix_Calc
    {
        public _Matrix_Calc()
        {
        }

        //C = A + B
        public int add(ref Matrix A, ref Matrix B, ref Matrix C)
        {
            if (A.m != B.m || A.n != B.n || A.m != C.m || A.n != C.n)
                return -1;

            for (int row = 0; row < C.m; row++)
            {
                for (int col = 0; col < C.n; col++)
                {
                    C.write(row, col, A.read(row, col) + B.read(row, col));
                }
            }
            return 1;
        }

        //C = A - B
        public int subtract(ref Matrix A, ref Matrix B, ref Matrix C)
        {
            if (A.m != B.m || A.n != B.n || A.m != C.m || A.n != C.n)
                return -1;

            for (int row = 0; row < C.m; row++)
            {
                for (int col = 0; col < C.n; col++)
                {
                    C.write(row, col, A.read(row, col) - B.read(row, col));
                }
            }
            return 1;
        }

        //C = A * B
        public int multiply(ref Matrix A, ref Matrix B, ref Matrix C)
        {
            // A must be m×k, B k×n, and C m×n. Example: a 2×3 A times a 3×4 B needs a 2×4 C.
            if (A.m != C.m || B.n != C.n || A.n != B.m)
                return -1;

            for (int row = 0; row < C.m; row++)
            {
                for (int col = 0; col < C.n; col++)
                {
                    // Each entry is the dot product of row of A and column of B.
                    float sum = 0f;
                    for (int k = 0; k < A.n; k++)
                    {
                        sum += A.read(row, k) * B.read(k, col);
                    }
                    C.write(row, col, sum);
                }
            }
            return 1;
        }

        //仅支持2阶和3阶行列式，否则返回-31415
        public float det(ref Matrix A)
        {
            if (A.m != A.n || (A.m != 2 && A.m != 3))
                return -31415f;

            float result;
            if (A.m == 2)
            {
                // ad−bc; for [[1,2],[3,4]] this gives 1*4−2*3 = −2.
                result = A.read(0, 0) * A.read(1, 1) - A.read(0, 1) * A.read(1, 0);
            }
            else
            {
                // Rule of Sarrus: three products along the down-right diagonals minus three along
                // the down-left ones.
                result = A.read(0, 0) * A.read(1, 1) * A.read(2, 2)
                       + A.read(0, 1) * A.read(1, 2) * A.read(2, 0)
                       + A.read(0, 2) * A.read(1, 0) * A.read(2, 1)
                       - A.read(0, 0) * A.read(1, 2) * A.read(2, 1)
                       - A.read(0, 1) * A.read(1, 0) * A.read(2, 2)
                       - A.read(0, 2) * A.read(1, 1) * A.read(2, 0);
            }
            return result;
        }
    }
    #endregion
}
