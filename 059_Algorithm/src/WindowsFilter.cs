using System;

namespace Algorithm
{
    /// <summary>
    /// 窗函数法FIR滤波器:理想滤波器单位冲激响应乘窗函数。
    /// 低通/高通截止频率为 m_df1,带通/带阻为 m_df1~m_df2;阶数取奇数。
    /// </summary>
    public class WindowsFilter : FIRFilter
    {
        /// <summary>
        /// 窗类型:0-矩形 1-汉宁 2-海明 4-三角 5-布莱克曼
        /// </summary>
        protected int m_nWinType;

        public void setWinType(int nWinType)
        {
            m_nWinType = nWinType;
        }

        public override int Design(int nOrder)
        {
            if (nOrder <= 0 || m_dfN <= 0)
                return 0;
            m_order = (nOrder % 2 == 0) ? nOrder + 1 : nOrder;
            int m = (m_order - 1) / 2;
            double w1 = 2 * Math.PI * m_df1 / m_dfN;
            double w2 = 2 * Math.PI * m_df2 / m_dfN;
            m_pCoeffic = new double[m_order];
            for (int i = 0; i < m_order; i++)
            {
                int n = i - m;
                double lp1 = (n == 0) ? w1 / Math.PI : Math.Sin(w1 * n) / (Math.PI * n);
                double lp2 = (n == 0) ? w2 / Math.PI : Math.Sin(w2 * n) / (Math.PI * n);
                double delta = (n == 0) ? 1 : 0;
                double h;
                switch (m_nBand)
                {
                    case 2: h = delta - lp1; break;          //高通
                    case 3: h = lp2 - lp1; break;            //带通
                    case 4: h = delta - (lp2 - lp1); break;  //带阻
                    default: h = lp1; break;                 //低通
                }
                m_pCoeffic[i] = h * GetWindow(i, m_order);
            }
            // 系数已变,重新计算频响
            m_pAmple = null;
            m_pPhase = null;
            return 1;
        }

        private double GetWindow(int i, int n)
        {
            if (n <= 1)
                return 1;
            double x = 2 * Math.PI * i / (n - 1);
            switch (m_nWinType)
            {
                case 1: return 0.5 - 0.5 * Math.Cos(x);
                case 2: return 0.54 - 0.46 * Math.Cos(x);
                case 4: return 1 - Math.Abs(2.0 * i - (n - 1)) / (n - 1);
                case 5: return 0.42 - 0.5 * Math.Cos(x) + 0.08 * Math.Cos(2 * x);
                default: return 1;
            }
        }
    }
}
