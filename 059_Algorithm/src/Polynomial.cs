/*
 * Fits a least-squares polynomial to x/y sample arrays and provides basic polynomial arithmetic,
 * with coefficients held lowest degree first in a fixed array of MAXRANK + 1 doubles. GetPoly
 * builds a family of polynomials that are orthogonal over the sample x values using a three-term
 * recurrence. On each of them, GetParam records its squared norm, its projection of y and the
 * recurrence constants. The fit is then the sum of each polynomial scaled by its projection,
 * assembled with the +, - and * operators, which always return new objects. GetCalPoly rewrites a
 * fitted polynomial in powers of (x − mean x). Data must be attached through the constructor or
 * SetData before GetPoly, GetParam or GetCalPoly run.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// 多项式曲线拟合算法(考虑到不同精度)线程不安全
    /// </summary>
    public partial class Polynomial
    {
        /// <summary>
        /// 拟合阶数的上限
        /// </summary>
        public const int MAXRANK = 20;

        /// <summary>
        /// 一个多项式的实际阶数,小于等于拟合阶数上限
        /// </summary>
        public int m_ranks;
        /// <summary>
        /// 计算过程中的中间变量
        /// </summary>
        double alpha;
        /// <summary>
        /// 计算过程中的中间变量
        /// </summary>
        double beta;
        /// <summary>
        /// 计算过程中的中间变量
        /// </summary>
        double m_q;
        /// <summary>
        /// 计算过程中的中间变量
        /// </summary>
        double m_d;
        /// <summary>
        /// 拟合数据横坐标的平均值
        /// </summary>
        double m_everange;
        /// <summary>
        /// 多项式的系数,阶数从低到高
        /// </summary>
        public double[] m_coefficient;
        /// <summary>
        /// 拟合数据的横坐标(x坐标)
        /// </summary>
        float[] m_x; 
        /// <summary>
        /// 拟合数据的纵坐标(y坐标)
        /// </summary>
        float[] m_y;
        /// <summary>
        /// 拟合数据的数量
        /// </summary>
        private int m_datanum; 
    
        /// <summary>
        /// 多项式加法
        /// </summary>
        /// <param name="left">第一个加数</param>
        /// <param name="right">第二个加数</param>
        /// <returns>和</returns>
        public static Polynomial operator +(Polynomial left, Polynomial right)
        {
            // Missing coefficients of the lower-rank operand count as zero, so (1 + 2x) + (4 + 0x
            // + 5x²) gives 5 + 2x + 5x². Entries above an operand's m_ranks are ignored even if
            // they are nonzero.
            int num = Math.Max(left.m_ranks, right.m_ranks);
            Polynomial sum = new Polynomial(num);
            for (int i = 0; i <= num; i++)
            {
                double val;
                if (left.m_ranks >= i)
                    val = left.m_coefficient[i];
                else
                    val = 0;

                double val1;
                if (right.m_ranks >= i)
                    val1 = right.m_coefficient[i];
                else
                    val1 = 0;
                sum.m_coefficient[i] = val + val1;
            }
            return sum;
        }
    
        /// <summary>
        /// /多项式的减法
        /// </summary>
        /// <param name="left">被减数</param>
        /// <param name="right">减数</param>
        /// <returns>差值</returns>

        public static Polynomial operator -(Polynomial left, Polynomial right)
        {
            // This uses the same zero padding as addition. The result keeps the larger rank even
            // when the leading terms cancel, so (x² + 1) − x² still has m_ranks 2 with a zero top
            // coefficient.
            int num = Math.Max(left.m_ranks, right.m_ranks);
            Polynomial sub = new Polynomial(num);
            for (int i = 0; i <= num; i++)
            {
                double val;
                if (left.m_ranks >= i)
                   val = left.m_coefficient[i];
                else
                    val = 0;

                double val1;
                if (right.m_ranks >= i)
                    val1 = right.m_coefficient[i];
                else
                    val1 = 0;
                sub.m_coefficient[i] = val - val1;
            }
            return sub;
        }

        /// <summary>
        /// 两个多项式的乘法
        /// </summary>
        /// <param name="left">第一个因式</param>
        /// <param name="right">第二个因式</param>
        /// <returns>积</returns>

        public static Polynomial operator * (Polynomial left, Polynomial right)
        {
            // Degrees add. The result must not exceed MAXRANK, because coefficients are stored in
            // a fixed array of MAXRANK + 1 entries, indices 0 to 20.
            int num = left.m_ranks + right.m_ranks;
            Polynomial mul = new Polynomial(num);
            for (int i = 0; i <= left.m_ranks; i++)
            {
                for (int j = 0; j <= right.m_ranks; j++)
                {
                    // Coefficient i of left times coefficient j of right lands at index i + j. For
                    // example, (1 + 2x)(3 + x) accumulates 3, then 1 + 6 = 7, then 2, giving 3 +
                    // 7x + 2x². This relies on the new coefficient array starting at zero.
                    mul.m_coefficient[i + j] += left.m_coefficient[i] * right.m_coefficient[j];
                }
            }
            return mul;
        }

    
        /// <summary>
        /// 带参数的数的构造函数
        /// </summary>
        /// <param name="ranks">拟合阶数的上限</param>
        /// <param name="x">待拟合数据的横坐标</param>
        /// <param name="y">待拟合数据的纵坐标</param>
        /// <param name="num">待拟合数据的个数</param>
        public Polynomial(int ranks, float[] x = null, float[] y = null, int num = 0)
        {
            m_ranks = ranks;
            // Fixed capacity regardless of ranks, so ranks must be at most MAXRANK.
            m_coefficient = new double[MAXRANK + 1];
            m_x = x;
            m_y = y;
            m_datanum = num;
            alpha = 0;
            beta = 0;
            m_q = 0;
            m_d = 0;
            Array.Clear(m_coefficient, 0, MAXRANK + 1);

        }

        /// <summary>
        /// 无参数的构造函数
        /// </summary>
        public Polynomial()
        {
            m_ranks = 0;
            m_coefficient = new double[MAXRANK + 1];
            Array.Clear(m_coefficient, 0, MAXRANK + 1);
            alpha = 0;
            beta = 0;
            m_q = 0;
            m_d = 0;
        }

        /// <summary>
        /// 将多项式转换为以横坐标平均值为中心的形式
        /// </summary>
        /// <returns>处理后的多项式</returns>
        public Polynomial GetCalPoly()
        {
            Polynomial poly = new Polynomial();
            double aver = 0;
            // The mean of the sample x values is built by dividing each term before summing; with
            // no data the mean stays 0.
            for (int i = 0; i < m_datanum; i++)
                aver += m_x[i] / m_datanum;
            // The result's coefficient i multiplies (x − m_everange)^i, so evaluating it at x
            // needs the shifted argument x − m_everange.
            poly.m_everange = aver;
            poly.m_ranks = m_ranks;
            // This working copy shares this object's coefficient array. The subtraction below
            // returns a new polynomial before anything is written, so this object's coefficients
            // stay unchanged.
            Polynomial tmpPoly = (Polynomial)MemberwiseClone();
            Polynomial polyTmp = new Polynomial();
            // xx is the linear polynomial x − aver.
            Polynomial xx = new Polynomial();
            xx.m_ranks = 1;
            xx.m_coefficient[0] = -aver;
            xx.m_coefficient[1] = 1;
            // Working from the highest degree down, the top remaining coefficient becomes the
            // coefficient of (x − aver)^i, because that power has leading coefficient 1.
            // Subtracting c·(x − aver)^i cancels the top term so the rank can drop by one. For x²
            // + 3x + 2 with aver 1: c2 = 1 leaves 5x + 1, c1 = 5 leaves 6, giving (x−1)² + 5(x−1)
            // + 6.
            for (int i = m_ranks; i >= 0; i--)
            {
                poly.m_coefficient[i] = tmpPoly.m_coefficient[i];
                polyTmp.m_ranks = 0;
                polyTmp.m_coefficient[0] = poly.m_coefficient[i];
                for (int j = 1; j <= i; j++)
                    polyTmp = polyTmp * xx;
                tmpPoly -= polyTmp;
                tmpPoly.m_ranks--;
            }
            return poly;
        }

        /// <summary>
        /// 计算正交多项式的递推参数
        /// </summary>
        /// <param name="d0">前一个多项式的平方和</param>
        /// <returns>参数是否有效</returns>
        private bool GetParam(double d0)
        {
            // For this polynomial p over the samples: m_d = Σ p(x)², m_q = Σ y·p(x) / m_d (the
            // least-squares weight of p), alpha = Σ x·p(x)² / m_d, and beta = m_d / d0, the ratio
            // of this norm to the previous polynomial's norm.
            double p0 = 0;
            double d1 = 0;
            for (int jj = 0; jj < m_datanum; jj++)
                d1 += Math.Pow(GetValue(m_x[jj]), 2);
            m_d = d1;
            // A zero norm returns before m_q and alpha are computed, so they keep their previous
            // values.
            if (d1 == 0)
                return false;
            for (int jj = 0; jj < m_datanum; jj++)
                p0 += m_y[jj] * GetValue(m_x[jj]) / d1;
            m_q = p0;
            for (int jj = 0; jj < m_datanum; jj++)
                alpha += m_x[jj] * Math.Pow(GetValue(m_x[jj]), 2) / d1;
            // For the first polynomial d0 is 0, so beta stays 0 and false is returned even though
            // m_d, m_q and alpha are already set. GetPoly ignores the return value.
            if (d0 == 0)
                return false;
            else
                beta = m_d / d0;
            return true;
        }

        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="x">横坐标</param>
        /// <param name="y">纵坐标</param>
        /// <param name="num">数据个数</param>

        public void SetData(float[] x, float[] y, int num)
        {
            m_x = x;
            m_y = y;
            m_datanum = num;
        }
        /// <summary>
        /// 获得多项式
        /// </summary>
        /// <returns>多项式</returns>

        public Polynomial GetPoly()
        {
            // The fit is accumulated into this zero polynomial.
            Polynomial polynomial = new Polynomial(m_ranks);
            Polynomial[] tmp = new Polynomial[m_ranks + 1];
            Polynomial[] p = new Polynomial[m_ranks + 1];
            for (int i = 0; i <= m_ranks; i++)
            {
                p[i] = new Polynomial();
                p[i].m_ranks = i;
                p[i].SetData(m_x, m_y, m_datanum);
            }
            // p0 = 1 and p1 = x − mean x; each later p_i = (x − alpha_{i−1})·p_{i−1} −
            // beta_{i−1}·p_{i−2}. This keeps all p_i orthogonal over the sample x values, so each
            // weight m_q can be found on its own.
            for (int i = 0; i <= m_ranks; i++)
            {
                if (i == 0)
                {
                    p[i].m_coefficient[0] = 1;
                    p[i].GetParam(0);
                }
                else if (i == 1)
                {
                    p[i].m_coefficient[1] = 1;
                    double avx = 0;
                    for (int k = 0; k < m_datanum; k++)
                        avx += m_x[k];
                    avx /= m_datanum;
                    p[i].m_coefficient[0] = -avx;
                    p[i].GetParam(p[0].m_d);
                }
                else
                {
                    Polynomial xx = new Polynomial(1);
                    Polynomial bb = new Polynomial(0);
                    xx.m_coefficient[1] = 1;
                    xx.m_coefficient[0] = -p[i - 1].alpha;
                    bb.m_coefficient[0] = p[i - 1].beta;
                    // The operators return fresh objects with no data and zeroed parameters, so
                    // the rank and data are restored before GetParam runs.
                    p[i] = (xx * p[i - 1]) - (bb * p[i - 2]);
                    p[i].m_ranks = i;
                    p[i].SetData(m_x, m_y, m_datanum);
                    p[i].GetParam(p[i - 1].m_d);
                }
            }
            // Each m_q is wrapped as a constant polynomial so operator * can scale p[i] by it.
            for (int i = 0; i <= m_ranks; i++)
            {
                tmp[i] = new Polynomial();
                tmp[i].m_ranks = 0;
                tmp[i].m_coefficient[0] = p[i].m_q;
            }
            // The fit is Σ m_q_i·p_i(x), expanded into ordinary power coefficients.
            for (int i = 0; i <= m_ranks; i++)
                polynomial = polynomial + tmp[i] * p[i];
            // Rank and data are copied so the result can be passed straight to GetCalPoly, which
            // needs the sample x values.
            polynomial.m_ranks = m_ranks;
            polynomial.m_datanum = m_datanum;
            polynomial.m_x = m_x;
            polynomial.m_y = m_y;
            return polynomial;
        }
        /// <summary>
        /// 获得多项式的值
        /// </summary>
        /// <param name="x">x坐标</param>
        /// <returns>多项式的值</returns>
        public double GetValue(double x)
        {
            // Sums coefficient j times x^j for j up to m_ranks, ignoring higher array entries. For
            // 3 + 7x + 2x² at x = 2: 3 + 14 + 8 = 25.
            double m = 0;
            for (int j = 0; j <= m_ranks; j++)
            {
                m += m_coefficient[j] * Math.Pow(x, j);
            }
            return m;
        }
    }
}
