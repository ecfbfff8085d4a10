using System;
using System.Xml;

namespace Display
{
    /// <summary>
    /// 倍频程/阶次(旋转机械)显示的截频信息
    /// </summary>
    public class CycleMachine : ICloneable
    {
        public const string XML_CYCLESNORMAL = "CyclesNormal";
        public const string XML_ORDERUP = "OrderUp";
        public const string XML_SHOWORDERINDEX = "ShowOrderIndex";
        public const string XML_LOWSPEED = "LowSpeed";
        public const string XML_HIGHSPEED = "HighSpeed";
        public const string XML_SPEEDSTATUS = "SpeedStatus";
        public const string XML_BODESHOWTYPE = "BodeShowType";

        public int m_nCyclesNormal;         //每阶的周期数
        public int m_nOrderUp;              //阶次上限
        public int m_nShowOrderIndex;       //显示的阶次序号
        public double m_fltLowSpeed;        //转速下限
        public double m_fltHighSpeed;       //转速上限
        public int m_SpeedStatus;           //升降速状态
        public int m_nBodeShowType;         //Bode图显示方式(0:VB显示方式)

        public object Clone()
        {
            return MemberwiseClone();
        }

        public void CopyData(CycleMachine machine)
        {
            m_nCyclesNormal = machine.m_nCyclesNormal;
            m_nOrderUp = machine.m_nOrderUp;
            m_nShowOrderIndex = machine.m_nShowOrderIndex;
            m_fltLowSpeed = machine.m_fltLowSpeed;
            m_fltHighSpeed = machine.m_fltHighSpeed;
            m_SpeedStatus = machine.m_SpeedStatus;
            m_nBodeShowType = machine.m_nBodeShowType;
        }

        public void Save(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_CYCLESNORMAL, m_nCyclesNormal);
            ObdeVio.ExtFun.AddChild(node, XML_ORDERUP, m_nOrderUp);
            ObdeVio.ExtFun.AddChild(node, XML_SHOWORDERINDEX, m_nShowOrderIndex);
            ObdeVio.ExtFun.AddChild(node, XML_LOWSPEED, m_fltLowSpeed);
            ObdeVio.ExtFun.AddChild(node, XML_HIGHSPEED, m_fltHighSpeed);
            ObdeVio.ExtFun.AddChild(node, XML_SPEEDSTATUS, m_SpeedStatus);
            ObdeVio.ExtFun.AddChild(node, XML_BODESHOWTYPE, m_nBodeShowType);
        }

        public void Load(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_CYCLESNORMAL, ref m_nCyclesNormal);
            ObdeVio.ExtFun.GetValue(node, XML_ORDERUP, ref m_nOrderUp);
            ObdeVio.ExtFun.GetValue(node, XML_SHOWORDERINDEX, ref m_nShowOrderIndex);
            ObdeVio.ExtFun.GetValue(node, XML_LOWSPEED, ref m_fltLowSpeed);
            ObdeVio.ExtFun.GetValue(node, XML_HIGHSPEED, ref m_fltHighSpeed);
            ObdeVio.ExtFun.GetValue(node, XML_SPEEDSTATUS, ref m_SpeedStatus);
            ObdeVio.ExtFun.GetValue(node, XML_BODESHOWTYPE, ref m_nBodeShowType);
        }
    }
}
