/*
 * Holds the description of one axis for an export record: a data type code, three integer unit
 * exponents named for length, force and temperature, a label and a unit label. Values are only
 * stored and read back, in pairs of Set and Get methods, and the getters hand their values out
 * through ref parameters instead of returning them.
 */
namespace ExportDatas
{
    /// <summary>
    /// 标签信息
    /// </summary>
    internal class ADataInfo
    {
        private int m_DataType;//数据类型
        private int m_LUExp;//长度单位指数
        private int m_FUExp;//力单位指数
        private int m_TUExp;//温度单位指数
        private string m_Label;//标签
        private string m_ULabel;//单位标签

        //获取数据单位标签
        public void GetAxisUnitLabel(ref string label)
        {
            label = m_ULabel;
        }

        //设置数据单位标签
        public void SetAxisUnitLabel(string label)
        {
            m_ULabel = label;
        }

        //设置数据标签
        public void SetAxisLabel(string label)
        {
            m_Label = label;
        }

        //获取数据标签
        public void GetAxisLabel(ref string label)
        {
            label = m_Label;
        }

        //设置数据类型
        public void SetDataType(int nDataType = 17,
            int length = 0,
            int force = 0,
            int temperature = 0)
        {
            m_DataType = nDataType;
            m_LUExp = length;
            m_FUExp = force;
            m_TUExp = temperature;
        }

        //获取数据类型
        public void GetDataType(ref int nDataType, ref int length, ref int force, ref int temperature)
        {
            nDataType = m_DataType;
            length = m_LUExp;
            force = m_FUExp;
            temperature = m_TUExp;
        }
    }
}
