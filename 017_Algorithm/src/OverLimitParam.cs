using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 超限算法参数：时间提前量与三层(1、2、3)超限的门限值和颜色
    /// </summary>
    public class OverLimitParam
    {
        private const string XML_ADVANCESAMPLETIME = "AdvanceSampleTime";
        private const string XML_KEYVALUE = "KeyValue";
        private const string XML_COLOR = "Color";
        /// <summary>层数，界面上为第一、二、三层</summary>
        public const int LEVEL_COUNT = 3;

        /// <summary>时间提前量(秒)</summary>
        public float m_AdvanceSampleTime;
        /// <summary>各层门限值，下标为层号减1</summary>
        private float[] m_KeyValues = new float[LEVEL_COUNT];
        /// <summary>各层颜色，下标为层号减1</summary>
        private int[] m_Colors = new int[LEVEL_COUNT];

        public float GetKeyValue(int level)
        {
            return m_KeyValues[level - 1];
        }

        public void SetKeyValue(int level, float keyValue)
        {
            m_KeyValues[level - 1] = keyValue;
        }

        public int GetColor(int level)
        {
            return m_Colors[level - 1];
        }

        public void SetColor(int level, int color)
        {
            m_Colors[level - 1] = color;
        }

        /// <summary>
        /// 各层颜色(第一层在前)
        /// </summary>
        public int[] GetOverLimitColor()
        {
            return (int[])m_Colors.Clone();
        }

        /// <summary>
        /// 各层门限值(第一层在前)
        /// </summary>
        public float[] GetOverLimitValue()
        {
            return (float[])m_KeyValues.Clone();
        }

        public bool IsSameParam(OverLimitParam param)
        {
            if (m_AdvanceSampleTime != param.m_AdvanceSampleTime)
                return false;
            for (int i = 0; i < LEVEL_COUNT; i++)
            {
                if (m_KeyValues[i] != param.m_KeyValues[i] || m_Colors[i] != param.m_Colors[i])
                    return false;
            }
            return true;
        }

        public OverLimitParam Clone()
        {
            OverLimitParam param = (OverLimitParam)MemberwiseClone();
            param.m_KeyValues = (float[])m_KeyValues.Clone();
            param.m_Colors = (int[])m_Colors.Clone();
            return param;
        }

        public void SaveParm(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_ADVANCESAMPLETIME, m_AdvanceSampleTime);
            for (int i = 0; i < LEVEL_COUNT; i++)
            {
                ObdeVio.ExtFun.AddChild(node, XML_KEYVALUE + (i + 1), m_KeyValues[i]);
                ObdeVio.ExtFun.AddChild(node, XML_COLOR + (i + 1), m_Colors[i]);
            }
        }

        public void LoadParam(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_ADVANCESAMPLETIME, ref m_AdvanceSampleTime);
            for (int i = 0; i < LEVEL_COUNT; i++)
            {
                ObdeVio.ExtFun.GetValue(node, XML_KEYVALUE + (i + 1), ref m_KeyValues[i]);
                ObdeVio.ExtFun.GetValue(node, XML_COLOR + (i + 1), ref m_Colors[i]);
            }
        }
    }
}
