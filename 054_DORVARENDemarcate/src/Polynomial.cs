/*
 * Fits a least-squares polynomial of a chosen degree to paired samples x and y, building
 * orthogonal polynomials by a three-term recurrence, and can rewrite the result in powers of (x
 * minus the mean of x). Coefficients sit in a fixed array of MAXRANK entries indexed by power, and
 * m_ranks is the degree; the arithmetic operators read only indices up to each operand's m_ranks.
 * GetPoly builds each orthogonal polynomial and calls GetParam on it to get its norm d, projection
 * q and recurrence terms alpha and beta, then sums q times each polynomial. The samples must be
 * stored through SetData or the data constructor before GetParam, GetPoly or GetCalPoly runs,
 * since all three read them.
 */
using System;
using System.Xml.Serialization;

namespace DORVAREN.Demarcate
{
    public sealed class Polynomial
    {
        /// <summary>
        /// Size of every coefficient array; a sum or product whose degree reaches MAXRANK indexes
        /// past the array, so degrees must stay at 19 or below.
        /// </summary>
        public const int MAXRANK = 20;
        /// <summary>
        /// Index i holds the coefficient of x^i; after GetCalPoly, index i holds the coefficient of
        /// (x - m_everange)^i instead.
        /// </summary>
        public double[] m_coefficient = new double[MAXRANK];//后期计算频响曲线类
        public int m_ranks;
        /// <summary>
        /// Recurrence terms set by GetParam: alpha = Σ x·P(x)²/d and beta = d divided by the
        /// previous polynomial's d.
        /// </summary>
        public double alpha, beta;//后期计算频响曲线类
        /// <summary>
        /// m_d is the sum of P(x)² over the samples, and m_q is the projection Σ y·P(x)/m_d.
        /// </summary>
        public double m_q, m_d;//对应公式见《测试系统校准》
        public double m_everange;//后期计算频响曲线类
        /// <summary>
        /// The sample arrays are held by reference, not copied; m_datanum gives how many leading
        /// entries are used.
        /// </summary>
        double[] m_x, m_y;
        int m_datanum;

        /// <summary>构造函数，由从属数据计算公式获为公式信息</summary>
        /// <param name="ranks">多项式阶数</param>
        /// <param name="x">实际输入数组</param>
        /// <param name="y">测量数据数组</param>
        /// <param name="num">数据个数</param>
        public Polynomial(int ranks, double[] x, double[] y, int num)
        {
            for (int i = 0; i < MAXRANK; i++)
            {
                m_coefficient[i] = 0;
            }
            alpha = 0;
            beta = 0;
            m_ranks = ranks;
            m_d = 0;
            m_q = 0;
            m_x = x;
            m_y = y;
            m_datanum = num;

            // The fit runs on this object while it only holds the data, and the results are then
            // copied field by field. The coefficient array is taken by reference from p, which is
            // local, so this object alone holds it.
            Polynomial p = GetPoly();
            alpha = p.alpha;
            beta = p.beta;
            m_coefficient = p.m_coefficient;
            m_d = p.m_d;
            m_q = p.m_q;
            m_ranks = p.m_ranks;

            m_everange = p.m_everange;
        }
        /// <summary>构造函数，初始化多项式各字段</summary>
        /// <param name="ranks">多项式阶数</param>
        public Polynomial(int ranks)
        {
            for (int i = 0; i < MAXRANK; i++)
            {
                m_coefficient[i] = 0;
            }
            alpha = 0;
            beta = 0;
            m_ranks = ranks;
            m_d = 0;
            m_q = 0;
        }
        /// <summary>构造函数，初始化多项式各字段</summary>
        public Polynomial()
        {
            for (int i = 0; i < MAXRANK; i++)
            {
                m_coefficient[i] = 0;
            }
            alpha = 0;
            beta = 0;
            m_ranks = 0;
            m_d = 0;
            m_q = 0;
        }
        /// <summary>实现两个多项式相加</summary>
        public static Polynomial operator +(Polynomial p1, Polynomial p2)
        {
            // Coefficients above an operand's m_ranks count as zero even if the array holds
            // leftover values. For example, 1+2x (rank 1) plus 3 (rank 0) gives 4+2x. The result
            // has zero alpha, beta, d and q and holds no data.
            int ranks = Math.Max(p1.m_ranks, p2.m_ranks);
            Polynomial newp = new Polynomial(ranks);
            for (int i = 0; i <= ranks; i++)
            {
                double n1 = 0, n2 = 0;
                if (p1.m_ranks >= i)
                    n1 = p1.m_coefficient[i];
                if (p2.m_ranks >= i)
                    n2 = p2.m_coefficient[i];
                newp.m_coefficient[i] = n1 + n2;
            }
            return newp;
        }
        /// <summary>重载减法运算符，实现两个多项式相减</summary>
        public static Polynomial operator -(Polynomial p1, Polynomial p2)
        {
            int ranks = Math.Max(p1.m_ranks, p2.m_ranks);
            Polynomial newp = new Polynomial(ranks);
            for (int i = 0; i <= ranks; i++)
            {
                double n1 = 0, n2 = 0;
                if (p1.m_ranks >= i)
                    n1 = p1.m_coefficient[i];
                if (p2.m_ranks >= i)
                    n2 = p2.m_coefficient[i];
                newp.m_coefficient[i] = n1 - n2;
            }
            return newp;
        }
        /// <summary>重载乘法运算符，实现两个多项式相乘</summary>
        public static Polynomial operator *(Polynomial p1, Polynomial p2)
        {
            // Each pair i, j adds into index i+j of a zeroed array. For example, (−2+x)(1+x) gives
            // index 0 = −2, index 1 = −2+1 = −1 and index 2 = 1, that is x² − x − 2.
            int ranks = p1.m_ranks + p2.m_ranks;
            Polynomial newp = new Polynomial(ranks);
            for (int i = 0; i <= p1.m_ranks; i++)
                for (int j = 0; j <= p2.m_ranks; j++)
                    newp.m_coefficient[i + j] +=
                        p1.m_coefficient[i] * p2.m_coefficient[j];
            return newp;
        }
        /// <summary>设置未知系数的多项式的从属数据信息</summary>
        /// <param name="x">实际输入数组</param>
        /// <param name="y">测量数据数组</param>
        /// <param name="num">数据个数</param>
        public void SetData(double[] x, double[] y, int num)
        {//设置样本数据
            m_x = x;
            m_y = y;
            m_datanum = num;
        }

        /// <summary>求值P(x)</summary>
        double GetValue(double x)
        {
            // Sums c_i·x^i for i up to m_ranks, using Math.Pow for each term.
            double val = 0;
            for (int i = 0; i <= m_ranks; i++)
            {
                val += m_coefficient[i] * Math.Pow(x, i);
            }
            return val;
        }

        /// <summary>计算多项式的相关参数信息</summary>
        /// <param name="d0">上一多项式的d值</param>
        public bool GetParam(double d0)
        {
            // d is the squared norm of this polynomial over the samples. q is this polynomial's
            // least-squares weight in the fit, and alpha feeds the next recurrence step.
            double d = 0;
            double q = 0;
            for (int i = 0; i < m_datanum; i++)
            {
                d += Math.Pow(GetValue(m_x[i]), 2);
            }
            m_d = d;
            // A zero norm, from no samples or from P being zero at every x, returns before q and
            // alpha are computed.
            if (d == 0)
                return false;
            for (int i = 0; i < m_datanum; i++)
            {
                q += m_y[i] * GetValue(m_x[i]) / d;
            }
            m_q = q;
            for (int i = 0; i < m_datanum; i++)
            {
                // alpha adds onto its current value, so it comes out right only on an object whose
                // alpha is still 0, as every fresh polynomial built in GetPoly is.
                alpha += m_x[i] * Math.Pow(GetValue(m_x[i]), 2) / d;
            }
            // d0 = 0 marks the first polynomial, which has no predecessor: beta stays 0 and false
            // is returned even though d, q and alpha are set. GetPoly ignores the return value.
            if (d0 == 0)
            {
                return false;
            }
            else
            {
                beta = m_d / d0;
                return true;
            }
        }

        /// <summary>求解计测多项式的相关系数</summary>
        /// <returns>求解结果的多项式的信息</returns>
        public Polynomial GetCalPoly()
        {//求计测点多项式
            Polynomial calpoly = new Polynomial();

            // The mean of x is built by adding x/num each step rather than dividing once at the
            // end.
            double aver = 0;
            for (int i = 0; i < m_datanum; i++)
            {
                aver = aver + m_x[i] / m_datanum;
            }
            calpoly.m_everange = aver;
            calpoly.m_ranks = m_ranks;

            // left starts as this, but each subtraction yields a new polynomial, so this itself is
            // never changed.
            Polynomial left = this;
            Polynomial temp = new Polynomial();
            Polynomial avr = new Polynomial();
            avr.m_ranks = 1;
            avr.m_coefficient[0] = -aver;//多项式[Xi-Xaver]
            avr.m_coefficient[1] = 1;

            for (int i = m_ranks; i >= 0; i--)
            {
                // The top coefficient left over is the coefficient of (x − mean)^i, because lower
                // powers cannot reach index i. For example, with p = 3+2x and mean 1: at i=1 it
                // takes 2 and subtracts 2(x−1), leaving 5; at i=0 it takes 5, so p = 2(x−1) + 5.
                calpoly.m_coefficient[i] = left.m_coefficient[i];
                // temp is reused, so its rank goes back to 0; later arithmetic then ignores the
                // higher coefficients left by the previous product.
                temp.m_ranks = 0;
                temp.m_coefficient[0] = calpoly.m_coefficient[i];
                for (int j = 1; j <= i; j++)
                {
                    temp = temp * avr;
                }
                left = left - temp;
                // After the subtraction the top coefficient is zero, so lowering the rank drops
                // it, and the next pass reads the new top.
                left.m_ranks--;
            }
            return calpoly;
        }

        /// <summary>求解插值多项式的相关系数</summary>
        /// <returns>求解结果的多项式的信息</returns>
        public Polynomial GetPoly()
        {//求插值曲线多项式
            // poly starts at zero with rank m_ranks, so each sum below keeps that rank.
            Polynomial poly = new Polynomial(m_ranks);//定义插值多项式
            Polynomial[] np = new Polynomial[m_ranks + 1];

            for (int i = 0; i <= m_ranks; i++)
            {//	n阶正交多项式初始化
                np[i] = new Polynomial();
                np[i].m_ranks = i;
                np[i].SetData(m_x, m_y, m_datanum);
            }
            for (int i = 0; i <= m_ranks; i++)
            {//	计算n阶正交多项式
                if (i == 0)
                {
                    // P0 = 1, so GetParam gives d = number of samples and q = mean of y.
                    np[i].m_coefficient[0] = 1;
                    np[i].GetParam(0);
                }
                else if (i == 1)
                {
                    // P1 = x − mean of x, and its beta is taken against P0's norm.
                    np[i].m_coefficient[1] = 1;
                    double aver = 0;
                    for (int j = 0; j < m_datanum; j++)
                    {
                        aver += m_x[j];
                    }
                    aver /= m_datanum;
                    np[i].m_coefficient[0] = -aver;
                    np[i].GetParam(np[0].m_d);
                }
                else if (i > 1)
                {
                    // P_i = (x − alpha_{i−1})·P_{i−1} − beta_{i−1}·P_{i−2}. The operators return a
                    // new object without data, so the rank and data are set again before GetParam.
                    Polynomial p1 = new Polynomial(1);
                    Polynomial p2 = new Polynomial(0);
                    p1.m_coefficient[1] = 1;
                    p1.m_coefficient[0] = -np[i - 1].alpha;
                    p2.m_coefficient[0] = np[i - 1].beta;
                    np[i] = p1 * np[i - 1] - p2 * np[i - 2];
                    np[i].m_ranks = i;
                    np[i].SetData(m_x, m_y, m_datanum);
                    np[i].GetParam(np[i - 1].m_d);
                }
            }

            Polynomial[] temp = new Polynomial[m_ranks + 1];

            for (int i = 0; i <= m_ranks; i++)
            {//曲线多项式在每一阶正交多项式上的投影
                // Each q_i is wrapped as a constant polynomial so that it can be multiplied with
                // P_i.
                temp[i] = new Polynomial();
                temp[i].m_ranks = 0;
                temp[i].m_coefficient[0] = np[i].m_q;
            }
            for (int i = 0; i <= m_ranks; i++)
            {//曲线多项式在每一阶正交多项式上的投影叠加求和
                poly = poly + temp[i] * np[i];
            }

            // The data is attached to the result so it can go straight on to GetCalPoly.
            poly.m_ranks = m_ranks;//多项式阶数
            poly.m_datanum = m_datanum;
            poly.m_x = m_x;
            poly.m_y = m_y;
            return poly;
        }
    }
}
