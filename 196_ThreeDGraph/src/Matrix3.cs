using System;

namespace ThreeDGraph
{
    /// <summary>
    /// 4x4变换矩阵（齐次坐标），把归一化到[-0.5,0.5]的图表坐标投影到[-1,1]的屏幕比例坐标。
    /// X为横轴，Z为高度，Y为纵深，纵深方向在屏幕上与X轴成XYAngle度角斜向后伸展。
    /// </summary>
    public struct Matrix3
    {
        private const float SCALE = 1.1f;       //整体比例
        private const float DEPTH = 0.5f;       //纵深缩短系数

        public float[,] M;

        /// <summary>
        /// 矩阵乘向量 M * v
        /// </summary>
        public float[] VectorMultiply(float[] vector)
        {
            float[] result = new float[4];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    result[i] += M[i, j] * vector[j];
                }
            }
            return result;
        }

        /// <summary>
        /// 线性高度坐标的斜投影矩阵
        /// </summary>
        /// <param name="xyAngle">纵深轴与X轴的夹角（度）</param>
        public static Matrix3 SetXYAngle(float xyAngle)
        {
            double a = xyAngle * Math.PI / 180.0;
            Matrix3 m = new Matrix3();
            m.M = new float[4, 4];
            m.M[0, 0] = SCALE;
            m.M[0, 1] = SCALE * DEPTH * (float)Math.Cos(a);
            m.M[1, 1] = SCALE * DEPTH * (float)Math.Sin(a);
            m.M[1, 2] = SCALE;
            m.M[2, 1] = 1f;
            m.M[3, 3] = 1f;
            return m;
        }

        /// <summary>
        /// 对数高度坐标的斜投影矩阵。LogTransform给出的高度在[-0.5, 9.5]，屏幕Y按(1.1 - 0.13 * Y)换算。
        /// 第四分量W存的是数据值，不能用来平移；纵深斜度与线性图相同，高度缩放到坐标框顶部与线性图齐平。
        /// </summary>
        public static Matrix3 LogSetXYAngle(float xyAngle)
        {
            Matrix3 m = SetXYAngle(xyAngle);
            m.M[1, 1] = m.M[1, 1] / 0.13f;
            m.M[1, 2] = (0.1f + SCALE / 2) / (0.13f * 9.5f);
            return m;
        }
    }
}
