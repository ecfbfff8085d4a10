using System;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// CAN信号属性：报文ID/帧类型，信号在数据域中的位置、格式、符号和换算系数
    /// 物理值 = 原始值 * m_fltCanFactor + m_fltCanOffset
    /// </summary>
    public class CANChnAttri : HardChnAttri
    {
        public const string XML_CANID = "CanID";
        public const string XML_CANTYPE = "CanType";
        public const string XML_DATAFORMAT = "DataFormat";
        public const string XML_SIGNDATATYPE = "SignDataType";
        public const string XML_STARTPOS = "StartPos";
        public const string XML_BITLENGTH = "BitLength";
        public const string XML_CANFACTOR = "CanFactor";
        public const string XML_CANOFFSET = "CanOffset";

        public UInt32 m_nCanID;         //报文ID
        public int m_nCanType;          //0标准帧，其它扩展帧
        public int m_nDataFormat;       //0-Intel 1-Motorola
        public int m_nSignDataType;     //0-无符号 1-有符号
        public int m_nStartPos;         //起始位
        public int m_nBitLength;        //位长度
        public float m_fltCanFactor = 1;
        public float m_fltCanOffset;
        public int m_nDataIndex;        //报文中的信号序号

        public override void SaveSignalAttri(XmlElement node)
        {
            base.SaveSignalAttri(node);
            ExtFun.AddChild(node, XML_CANID, m_nCanID);
            ExtFun.AddChild(node, XML_CANTYPE, m_nCanType);
            ExtFun.AddChild(node, XML_DATAFORMAT, m_nDataFormat);
            ExtFun.AddChild(node, XML_SIGNDATATYPE, m_nSignDataType);
            ExtFun.AddChild(node, XML_STARTPOS, m_nStartPos);
            ExtFun.AddChild(node, XML_BITLENGTH, m_nBitLength);
            ExtFun.AddChild(node, XML_CANFACTOR, m_fltCanFactor);
            ExtFun.AddChild(node, XML_CANOFFSET, m_fltCanOffset);
            ExtFun.AddChild(node, XML_DATAINDEX, m_nDataIndex);
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            base.LoadSignalAttri(node);
            long nCanID = m_nCanID;
            ExtFun.GetValue(node, XML_CANID, ref nCanID);
            m_nCanID = (UInt32)nCanID;
            ExtFun.GetValue(node, XML_CANTYPE, ref m_nCanType);
            ExtFun.GetValue(node, XML_DATAFORMAT, ref m_nDataFormat);
            ExtFun.GetValue(node, XML_SIGNDATATYPE, ref m_nSignDataType);
            ExtFun.GetValue(node, XML_STARTPOS, ref m_nStartPos);
            ExtFun.GetValue(node, XML_BITLENGTH, ref m_nBitLength);
            ExtFun.GetValue(node, XML_CANFACTOR, ref m_fltCanFactor);
            ExtFun.GetValue(node, XML_CANOFFSET, ref m_fltCanOffset);
            ExtFun.GetValue(node, XML_DATAINDEX, ref m_nDataIndex);
        }
    }
}
