/*
 * Holds one acquisition status record and fills it from XML. Load parses the string, walks the
 * direct children of the root element and passes each one to SetValue, which matches the element
 * name to a field. Unrecognised elements are ignored, and fields with no matching element keep
 * their previous values. Load returns true whenever parsing reaches the end.
 */
using System.Runtime.CompilerServices;
using System.Xml;
using ObdeVio;
using Channel;

namespace LorveRa
{
    /// <summary>
    /// 采集状态信息
    /// </summary>
    public class SampleStatusInfo
    {
        public const string XML_SAMPLESTATUS = "SampleStatusInfo";
        protected const string XML_MACHINEID = "MachineID";
        protected const string XML_MACCHNID = "MacChnID";
        protected const string XML_TIME = "Time";
        protected const string XML_MILLIONTIME = "MillionTime";
        protected const string XML_INSTANTCOUNT = "InstantCount";
        protected const string XML_SAMPLECOUNT = "SampleCount";
        protected const string XML_DELTATIME = "DeltaTime";

        public int m_nMachineID;                                //机器号
        public int m_nMacChnID;                                 //插卡道号
        public Channel_Key m_ChannelKey;                        //通道名
        public long m_tmTime;                                   //时间
        public int m_nMillionTime;                              //毫秒时间
        public int m_nInstantCount;                             //采样总点数
        /// <summary>
        /// Holds the number of points per channel for half a frame, not the total.
        /// </summary>
        public int m_nSampleCount;                              //每通道半幅面的点数
        public int m_nDeltaTime;                                //中间等待时间

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SampleStatusInfo()
        {
            // ChannelKey is created up front so that SetValue can call Load on it without a null
            // check.
            m_ChannelKey = new Channel_Key(null);
        }

        /// <summary>
        /// 读取采集状态
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Load(string strXML)
        {
            bool bRet = false;

            XmlDocument doc = ObdeVio.ExtFun.ToXmlDoc(strXML);
            XmlNode root = doc.DocumentElement;
            XmlNodeList list = root.ChildNodes;
            // Only immediate children are read, and their order does not matter; if an element
            // name repeats, the last occurrence wins.
            foreach (XmlNode node in list)
            {
                SetValue(node);
            }
            bRet = true;

            return bRet;
        }

        /// <summary>
        /// 设置值
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetValue(XmlNode node)
        {
            string strName = node.Name;

            switch (strName)
            {
                case XML_MACHINEID:
                    // If the text does not parse, TryParse sets the field to 0 rather than keeping
                    // its old value; the same applies to every numeric field below.
                    int.TryParse(node.InnerText, out m_nMachineID);
                    break;
                case XML_MACCHNID:
                    int.TryParse(node.InnerText, out m_nMacChnID);
                    break;
                // This name is a literal with no matching constant, and the whole element is
                // handed to Channel_Key.Load.
                case "ChannelKey":
                    m_ChannelKey.Load(node);
                    break;
                case XML_TIME:
                    // Time is parsed as a long, while the millisecond part is kept separately as
                    // an int.
                    long.TryParse(node.InnerText, out m_tmTime);
                    break;
                case XML_MILLIONTIME:
                    int.TryParse(node.InnerText, out m_nMillionTime);
                    break;
                case XML_INSTANTCOUNT:
                    int.TryParse(node.InnerText, out m_nInstantCount);
                    break;
                case XML_SAMPLECOUNT:
                    int.TryParse(node.InnerText, out m_nSampleCount);
                    break;
                case XML_DELTATIME:
                    int.TryParse(node.InnerText, out m_nDeltaTime);
                    break;
            }
        }
    }
}
