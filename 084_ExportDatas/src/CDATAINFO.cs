/*
 * Holds the abscissa description of an export record, which is the spacing, increment, minimum and
 * a Z value, together with a data count and a data type code, stored and read back through paired
 * methods.
 */
namespace ExportDatas
{
    internal class CDATAINFO
    {
        private int m_DataType;//数据类型
        private int m_DataCount;//数据个数
        private int m_Spacing;//间隔数
        private double m_Minimum;//最小值
        private float m_Increment;//增量
        private float m_ZValue;//高度值 Z坐标值


        //获取增量和最小值
        public void GetAbscissaInfo(ref int spacing, ref double increment, ref double min, ref double zvalue)
        {
            spacing = m_Spacing;
            // The increment and Z value are kept as float, so a double passed through them loses
            // precision, for example 0.1 comes back as 0.10000000149011612.
            increment = m_Increment;
            min = m_Minimum;
            zvalue = m_ZValue;
        }

        //设置增量和最小值
        public void SetAbscissaInfo(int spacing, float increment, double minimum, float zvalue = 0f)
        {
            m_Spacing = spacing;
            m_Increment = increment;
            m_Minimum = minimum;
            // When zvalue is left out it is stored as 0.
            m_ZValue = zvalue;
        }

        //设置数据个数
        public void SetDataCount(int nCount)
        {
            m_DataCount = nCount;
        }

        //获取数据个数
        public int GetDataCount()
        {
            return m_DataCount;
        }

        //设置数据类型
        public void SetDataType(int nType)
        {
            m_DataType = nType;
        }

        //获取数据类型
        public int GetDataType()
        {
            return m_DataType;
        }
    }
}
