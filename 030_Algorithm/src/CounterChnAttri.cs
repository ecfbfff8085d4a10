using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 脉冲计数信号属性：数据序号、每帧记录数、速度/位移系数、零点和定时时间
    /// 速度 = 脉冲计数 / 速度系数；位移 = (位置计数 - 零点) * 1000 / 定时时间 / 位移系数
    /// </summary>
    public class CounterChnAttri : HardChnAttri
    {
        public const string XML_NUMBER = "ChnNumber";
        public const string XML_SPEEDCOIEF = "SpeedCoief";
        public const string XML_POSCOIEF = "PosCoief";
        public const string XML_ZERO = "Zero";
        public const string XML_TIME = "Time";

        public int m_nDataIndex;
        public int m_nNumber;
        public float m_fltSpeedCoief = 1;
        public float m_fltPosCoief = 1;
        public float m_fltZero;
        public float m_Time = 1;

        /// <summary>
        /// 速度系数，为0时按1处理
        /// </summary>
        public float GetSpeedCoief()
        {
            return m_fltSpeedCoief == 0 ? 1 : m_fltSpeedCoief;
        }

        /// <summary>
        /// 位移系数，为0时按1处理
        /// </summary>
        public float GetPosCoief()
        {
            return m_fltPosCoief == 0 ? 1 : m_fltPosCoief;
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            base.SaveSignalAttri(node);
            ExtFun.AddChild(node, XML_DATAINDEX, m_nDataIndex);
            ExtFun.AddChild(node, XML_NUMBER, m_nNumber);
            ExtFun.AddChild(node, XML_SPEEDCOIEF, m_fltSpeedCoief);
            ExtFun.AddChild(node, XML_POSCOIEF, m_fltPosCoief);
            ExtFun.AddChild(node, XML_ZERO, m_fltZero);
            ExtFun.AddChild(node, XML_TIME, m_Time);
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            base.LoadSignalAttri(node);
            ExtFun.GetValue(node, XML_DATAINDEX, ref m_nDataIndex);
            ExtFun.GetValue(node, XML_NUMBER, ref m_nNumber);
            ExtFun.GetValue(node, XML_SPEEDCOIEF, ref m_fltSpeedCoief);
            ExtFun.GetValue(node, XML_POSCOIEF, ref m_fltPosCoief);
            ExtFun.GetValue(node, XML_ZERO, ref m_fltZero);
            ExtFun.GetValue(node, XML_TIME, ref m_Time);
        }
    }
}
