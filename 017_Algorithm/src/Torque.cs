using System;

namespace Algorithm
{
    /// <summary>
    /// 扭矩计算：由轴表面45°方向应变算出空心轴扭矩
    /// T = E·ε·π·(D⁴ - d⁴) / (16·(1 + μ)·D)
    /// 单位(树中无处记载，选定)：E 为 GPa，ε 为 με，外径 D、内径 d 为 mm，结果为 N·m
    /// </summary>
    public class Torque
    {
        private float m_fltElasticity;
        private float m_fltPosion;
        private float m_fltOutsideDia;
        private float m_fltInsideDia;

        /// <summary>
        /// 设置弹性模量、泊松比、外径、内径
        /// </summary>
        public void SetParam(float elasticity, float posion, float outsideDia, float insideDia)
        {
            m_fltElasticity = elasticity;
            m_fltPosion = posion;
            m_fltOutsideDia = outsideDia;
            m_fltInsideDia = insideDia;
        }

        /// <summary>
        /// 应变换算为扭矩的系数
        /// </summary>
        public double GetCoief()
        {
            if (m_fltOutsideDia <= 0)
                return 0;
            double d4 = Math.Pow(m_fltOutsideDia, 4) - Math.Pow(m_fltInsideDia, 4);
            // GPa·με·mm³ = 1e9·1e-6·1e-9 N·m
            return m_fltElasticity * Math.PI * d4 / (16.0 * (1.0 + m_fltPosion) * m_fltOutsideDia) * 1e-6;
        }

        /// <summary>
        /// 把 data 中从 startIndex 起的 count 个应变值原地换算为扭矩
        /// </summary>
        public void GetResult(float[] data, int count, int startIndex)
        {
            double coief = GetCoief();
            for (int i = startIndex; i < startIndex + count && i < data.Length; i++)
            {
                data[i] = (float)(data[i] * coief);
            }
        }
    }
}
