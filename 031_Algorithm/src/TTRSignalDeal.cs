/*
 * Pairs one source signal with a transfer signal and that signal's float data under an ID. Saving
 * writes only the ID and the serial number and type of each signal, with an empty string and 0
 * standing for a missing signal. Loading restores the ID and the source's serial number and type
 * as plain values and leaves m_SourceSignal unset. It then looks up the transfer signal and its
 * data in a dictionary supplied by the caller.
 */
using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    public class TTRSignalDeal
    {
        public const string XML_TTRSIGNALDEAL = "TTRSignalDeal";
        private const string XML_ID = "ID";
        /// <summary>
        /// 源序列号
        /// </summary>
        private const string XML_SOURCESERIAL = "SourceSerial";
        /// <summary>
        /// 源信号类型
        /// </summary>
        private const string XML_SOURCESIGNALTYPE = "SourceSignalType";
        /// <summary>
        /// 传递序列号
        /// </summary>
        private const string XML_TRANSSERIAL = "TransSerial";
        /// <summary>
        /// 传递信号类型
        /// </summary>
        private const string XML_TRANSSIGNALTYPE = "TransSignalType";

        /// <summary>
        /// 唯一标识ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 源数据编号
        /// </summary>
        public string m_SourceSignalSerial = "";
        /// <summary>
        /// 源数据Signal
        /// </summary>
        public Signal m_SourceSignal;
        /// <summary>
        /// 源数据信号类型
        /// </summary>
        public int m_SourceSignalType;
        /// <summary>
        /// 传递数据信号
        /// </summary>
        public Signal m_TransSignal;
        /// <summary>
        /// 传递数据源
        /// </summary>
        public float[] m_TransDatas;

        public TTRSignalDeal()
        {
            // ID -1 is the default until an ID is loaded or assigned.
            ID = -1;
            m_SourceSignal = null;
            m_TransSignal = null;
            m_TransDatas = null;
        }

        /// <summary>
        /// 重置传递信号
        /// </summary>
        public void RestTransSignal()
        {
            // Clears the transfer signal together with its data.
            m_TransSignal = null;
            m_TransDatas = null;
        }

        /// <summary>
        /// 保存算法参数
        /// </summary>
        public void SaveAlgParam(XmlElement element)
        {
            ExtFun.AddChild(element, XML_ID, ID);
            ExtFun.AddChild(element, XML_SOURCESERIAL, m_SourceSignal == null ? "" : m_SourceSignal.GetSerialNumber());
            ExtFun.AddChild(element, XML_SOURCESIGNALTYPE, m_SourceSignal == null ? 0 : m_SourceSignal.GetSignalType());
            ExtFun.AddChild(element, XML_TRANSSERIAL, m_TransSignal == null ? "" : m_TransSignal.GetSerialNumber());
            ExtFun.AddChild(element, XML_TRANSSIGNALTYPE, m_TransSignal == null ? 0 : m_TransSignal.GetSignalType());
        }

        /// <summary>
        /// 读取保存的算法参数
        /// </summary>
        public void LoadAlgParam(XmlNode node, Dictionary<Signal, float[]> m_DicTransferSignal)
        {
            ExtFun.GetValue(node, XML_ID, ref ID);
            ExtFun.GetValue(node, XML_SOURCESERIAL, ref m_SourceSignalSerial);
            ExtFun.GetValue(node, XML_SOURCESIGNALTYPE, ref m_SourceSignalType);
            string sSerial = "";
            ExtFun.GetValue(node, XML_TRANSSERIAL, ref sSerial);
            int iSignalType = 0;
            ExtFun.GetValue(node, XML_TRANSSIGNALTYPE, ref iSignalType);
            // Every entry is checked, and the last one that matches both serial number and type
            // wins. With no match, the transfer signal and data keep their previous values.
            foreach (var item in m_DicTransferSignal)
            {
                if (item.Key.GetSerialNumber() == sSerial && item.Key.GetSignalType() == iSignalType)
                {
                    m_TransSignal = item.Key;
                    m_TransDatas = item.Value;
                }
            }

        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public TTRSignalDeal Clone()
        {
            // A member-wise copy, so the clone shares the source signal, the transfer signal and
            // the same data array with this pair. TTRAlgorithm.Clone replaces the source
            // afterwards.
            TTRSignalDeal cloneObject = this.MemberwiseClone() as TTRSignalDeal;
            return cloneObject;
        } 
    }
}
