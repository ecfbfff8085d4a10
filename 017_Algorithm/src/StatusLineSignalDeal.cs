/*
 * Holds one status-line signal record (source signal, direction, block data and file name) and
 * moves it to and from XML. SaveParam writes the file name, the direction as an integer, and the
 * source signal's serial and type as child elements, then appends a DesSignals container. Loading
 * takes two steps: SetNode stores the XML node, then either LoadSignal overload reads the same
 * fields back from it and resolves the source signal. Reset clears the signal and direction, and
 * Clone gives a memberwise copy.
 */
using System;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    //处理信号的数据
    class StatusLineSignalDeal
    {
        public const string XML_SIGNALDEAL = "SignalDeal";
        private const string XML_DIRECTION = "Direction";
        private const string XML_FILENAME = "FileName";
        private const string XML_SOURCESERIAL = "SourceSerial";
        private const string XML_SOURCESIGNALTYPE = "SourceSignalType";
        private const string XML_DESSIGNALS = "DesSignals";
        private const string XML_DESSIGNAL = "DesSignal";
        private const string XML_DESSERIAL = "DesSerial";
        private const string XML_DESSIGNALTYPE = "DesSignalType";

        public Signal m_SourceSignal;                   //源信号机
        public StatusLineDirectionEnum m_Direction;     //方向
        public OverlapBlockData m_BlockData;             //块数据
        public string m_FileName;                       //文件名
        private XmlNode m_Node;

        /// <summary>
        /// Each new instance gets a fresh GUID string as its file name, which LoadSignal may
        /// replace with the stored name.
        /// </summary>
        public StatusLineSignalDeal()
        {
            // Block data is created here, so it is not null on a newly built instance.
            m_BlockData = new OverlapBlockData();

            //取得文件名
            m_FileName = Guid.NewGuid().ToString();
        }

        //重置
        public void Reset()
        {
            // Reset leaves the file name and block data as they are.
            m_SourceSignal = null;      //源信号机
            m_Direction = StatusLineDirectionEnum.None;      //方向
        }

        public void SaveParam(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, XML_FILENAME, m_FileName);

            XmlElement dessignals = element.OwnerDocument.CreateElement(XML_DESSIGNALS);
            // The direction is stored as its integer value so that LoadSignal can cast it back to
            // the enum.
            ObdeVio.ExtFun.AddChild(element, XML_DIRECTION, (int)m_Direction);//方向
            // When no source signal is set, an empty serial and type 0 are written, so both
            // elements are still present.
            ObdeVio.ExtFun.AddChild(element, XML_SOURCESERIAL, m_SourceSignal == null ? "" : m_SourceSignal.GetSerialNumber());
            ObdeVio.ExtFun.AddChild(element, XML_SOURCESIGNALTYPE, m_SourceSignal == null ? 0 : m_SourceSignal.GetSignalType());

            element.AppendChild(dessignals);
        }

        /// <summary>
        /// This must be called before either LoadSignal overload, because both read from m_Node and
        /// dereference it for the DesSignals lookup.
        /// </summary>
        public void SetNode(XmlNode node)
        {
            m_Node = node;
        }

        //加载
        public void LoadSignal(ILookupSignal iLookUpSignal)
        {
            //取得信号机的文件名
            ObdeVio.ExtFun.GetValue(m_Node, XML_FILENAME, ref m_FileName);

            int direction = 0;
            // The zero and empty-string locals are the starting values passed by ref to GetValue.
            ObdeVio.ExtFun.GetValue(m_Node, XML_DIRECTION, ref direction);
            // The cast accepts any integer, including one that matches no named member of the
            // enum.
            m_Direction = (StatusLineDirectionEnum)direction;

            int signalType = 0;
            //源信号机
            string sourceSerial = "";
            // The type and serial together identify the source signal passed to FindSignal.
            ObdeVio.ExtFun.GetValue(m_Node, XML_SOURCESIGNALTYPE, ref signalType);
            ObdeVio.ExtFun.GetValue(m_Node, XML_SOURCESERIAL, ref sourceSerial);


            //查找信号机
            m_SourceSignal = iLookUpSignal.FindSignal(signalType, sourceSerial);

            //目标信号机
            XmlNode desSignals = m_Node.SelectSingleNode(XML_DESSIGNALS);

            // If there is no DesSignals element, the load ends with only the file name, direction
            // and source signal set.
            if (desSignals != null)
            {
                XmlNodeList desSignal = desSignals.SelectNodes(XML_DESSIGNAL);

                if (desSignal == null)
                {
                    return;
                }

                // An empty DesSignal list ends the load early.
                if (desSignal.Count <= 0)
                {
                    return;
                }

                for (int i = 0; i < desSignal.Count; i++)
                {
                    int desSignalType = 0;
                    ObdeVio.ExtFun.GetValue(desSignal[i], XML_DESSIGNALTYPE, ref desSignalType);
                    string desSerial = "";
                    ObdeVio.ExtFun.GetValue(desSignal[i], XML_DESSERIAL, ref desSerial);
                }
            }
        }

        //加载
        public void LoadSignal(ILookupSignal iLookUpSignal, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            //取得信号机的文件名
            ObdeVio.ExtFun.GetValue(m_Node, XML_FILENAME, ref m_FileName);

            int direction = 0;
            ObdeVio.ExtFun.GetValue(m_Node, XML_DIRECTION, ref direction);
            m_Direction = (StatusLineDirectionEnum)direction;

            // This reads the same fields as the first overload. The difference is that the source
            // signal is resolved through Signal.FindSignal, which also takes the source and
            // destination time-analysis queries.
            int signalType = 0;
            //源信号机
            string sourceSerial = "";
            ObdeVio.ExtFun.GetValue(m_Node, XML_SOURCESIGNALTYPE, ref signalType);
            ObdeVio.ExtFun.GetValue(m_Node, XML_SOURCESERIAL, ref sourceSerial);

            //查找信号机
            m_SourceSignal = Signal.FindSignal(signalType, sourceSerial, iLookUpSignal, sourceTimeAnalysis, desTimeAnalysis);

            //目标信号机
            XmlNode desSignals = m_Node.SelectSingleNode(XML_DESSIGNALS);

            if (desSignals != null)
            {
                XmlNodeList desSignal = desSignals.SelectNodes(XML_DESSIGNAL);

                if (desSignal == null)
                {
                    return;
                }

                if (desSignal.Count <= 0)
                {
                    return;
                }

                for (int i = 0; i < desSignal.Count; i++)
                {
                    int desSignalType = 0;
                    ObdeVio.ExtFun.GetValue(desSignal[i], XML_DESSIGNALTYPE, ref desSignalType);
                    string desSerial = "";
                    ObdeVio.ExtFun.GetValue(desSignal[i], XML_DESSERIAL, ref desSerial);
                }
            }
        }

        public StatusLineSignalDeal Clone()
        {
            // MemberwiseClone copies the fields by value, so the copy shares the same Signal,
            // OverlapBlockData and XmlNode references and keeps the same file name.
            StatusLineSignalDeal sld = (StatusLineSignalDeal)this.MemberwiseClone();

            return sld;
        }
    }
}
