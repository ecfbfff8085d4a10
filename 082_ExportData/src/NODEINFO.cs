/*
 * Holds plain values that describe exported data: a node's identifier, direction and entity name;
 * a data set's type, count and abscissa settings; and an axis's labels, type and three unit
 * exponents. Each class pairs setters with getters that hand values back through ref parameters.
 * None validates or converts what it stores. A getter called before its setter yields the field
 * defaults, zero for numbers and null for strings.
 */
namespace ExportData
{
    class NODEINFO
    {
        private string m_EntityName;
        private int m_NodeID;
        private int m_Dir;
        public void GetNodeInfo(ref int nID, ref int nDir, ref string Entity)
        {
            nID = m_NodeID;
            nDir = m_Dir;
            Entity = m_EntityName;
        }
        /// <summary>
        /// Entity defaults to "NONE" when omitted; nID and nDir are stored exactly as given.
        /// </summary>
        public void SetNodeInfo(int nID, int nDir, string Entity = "NONE")
        {
            m_Dir = nDir;
            m_EntityName = Entity;
            m_NodeID = nID;
        }
    }
    class CDATAINFO
    {
        private int m_DataType;
        private int m_DataCount;
        private int m_Spacing;
        private double m_Minimum;
        /// <summary>
        /// Increment and z value are kept as float, so the doubles read back through
        /// GetAbscissaInfo carry only float precision: 0.1f comes back as about 0.100000001490116.
        /// </summary>
        private float m_Increment;
        private float m_ZValue;
        public void GetAbscissaInfo(ref int spacing, ref double increment, ref double min, ref double zvalue)
        {
            spacing = m_Spacing;
            increment = m_Increment;
            min = m_Minimum;
            zvalue = m_ZValue;
        }
        public void SetAbscissaInfo(int spacing, float increment, double minimum, float zvalue = 0.0f)
        {
            m_Spacing = spacing;
            m_Increment = increment;
            m_Minimum = minimum;
            m_ZValue = zvalue;
        }
        public void SetDataCount(int nCount)
        {
            m_DataCount = nCount;
        }
        public int GetDataCount()
        {
            return m_DataCount;
        }
        public void SetDataType(int nType)
        {
            m_DataType = nType;
        }
        public int GetDataType()
        {
            return m_DataType;
        }
    }
    class ADataInfo
    {
        private int m_DataType;
        private int m_LUExp;
        private int m_FUExp;
        private int m_TUExp;
        private string m_Label;
        private string m_ULabel;
        public void GetAxisUnitLabel(ref string label)
        {
            label = m_ULabel;
        }
        public void SetAxisUnitLabel(string label)
        {
            m_ULabel = label;
        }
        public void SetAxisLabel(string label)
        {
            m_Label = label;
        }
        public void GetAxisLabel(ref string label)
        {
            label = m_Label;
        }
        /// <summary>
        /// Arguments are stored in order as type, then the length, force and temperature values;
        /// calling with no arguments sets type 17 and all three others to zero.
        /// </summary>
        public void SetDataType(int nDataType=17,int length=0,int force=0,int temperature=0)
        {
            m_DataType = nDataType;
            m_LUExp = length;
            m_FUExp = force;
            m_TUExp = temperature;
        }
        public void GetDataType(ref int nDataType, ref int length, ref int force, ref int temperature)
        {
            nDataType = m_DataType;
            length = m_LUExp;
            force = m_FUExp;
            temperature = m_TUExp;
        }
    }
}
