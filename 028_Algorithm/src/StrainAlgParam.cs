/*
 * Holds one set of strain settings: channel number, minimum peak-to-peak value, two package
 * counts, a target host and two target ports. The constructor seeds channel, minimum value and
 * host from the hardware INI file and hard-codes the rest. ReadAlgParam then overrides fields from
 * matching XML child elements, and SaveAlgParam writes all seven fields back as child elements.
 * Clone and IsSameParam let a group copy and compare whole parameter sets.
 */
using ObdeVio;
using System.Xml;

namespace Algorithm
{
    public class StrainAlgParam
    {
        /// <summary>
        /// These tag names are used both when writing elements in SaveAlgParam and as the keys
        /// matched in SetValue, so renaming one changes the stored format in both directions.
        /// XML_MINPPV also serves as the INI key in the constructor.
        /// </summary>
        private const string XML_STRAINALGPARAM = "StrainAlgParam";
        private const string XML_CHNID = "ChnId";
        private const string XML_MINPPV = "MinPPV";
        private const string XML_REALTIMEPACKAGE = "RealTimePackage";
        private const string XML_CYCLEPACKAGE = "CyclePackage";
        private const string XML_TARGETHOSTIP = "TargetHostIp";
        private const string XML_REALTIMETARGETPORT = "RealTimeTargetPort";
        private const string XML_CYCLETARGETPORT = "CycleTargetPort";

        private int _ChnId;             //第几个通道组合
        private float _MinPPV;          //峰峰值最小值
        private int _RealTimePackage;    //实时数据打包个数
        private int _CyclePackage;       //周期数据打包个数
        private string _TargetHostIp;    //远程主机Ip
        private int _RealTimeTargetPort; //实时数据远程端口（目标端口）
        private int _CycleTargetPort;    //周期数据远程端口（目标端口）

        public int ChnId
        {
            get { return _ChnId; }
            set { _ChnId = value; }
        }

        public float MinPPV
        {
            get { return _MinPPV; }
            set { _MinPPV = value; }
        }

        public int RealTimePackage
        {
            get { return _RealTimePackage; }
            set { _RealTimePackage = value; }
        }

        public int CyclePackage
        {
            get { return _CyclePackage; }
            set { _CyclePackage = value; }
        }

        public string TargetHostIp
        {
            get { return _TargetHostIp; }
            set { _TargetHostIp = value; }
        }

        public int RealTimeTargetPort
        {
            get { return _RealTimeTargetPort; }
            set { _RealTimeTargetPort = value; }
        }

        public int CycleTargetPort
        {
            get { return _CycleTargetPort; }
            set { _CycleTargetPort = value; }
        }

        /// <summary>
        /// Reads the [SystemParameter] section of the file at ValteRio.HardWareCfgPath, falling
        /// back to channel 1, "0" and a default host. Package counts start at 0, and the ports are
        /// fixed at 8001 and 8002 with no INI lookup. StrainPanel's OK button writes StrainChnId,
        /// StrainIp and MinPPV to the same keys, so new instances pick up the last confirmed
        /// values.
        /// </summary>
        public StrainAlgParam()
        {
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
            _ChnId = ini.ReadInt("SystemParameter", "StrainChnId", 1);

            string minPPV = ini.ReadString("SystemParameter", XML_MINPPV, "0");
            _MinPPV = 0;
            // float.TryParse writes 0 to the out field when parsing fails, so a non-numeric INI
            // value leaves MinPPV at 0. Parsing uses the current culture, matching the ToString
            // used when the value is saved.
            float.TryParse(minPPV, out _MinPPV);
            _RealTimePackage = 0;            
            _CyclePackage = 0;                   
            _TargetHostIp = ini.ReadString("SystemParameter", "StrainIp", "192.168.1.20");     
            _RealTimeTargetPort = 8001;  
            _CycleTargetPort = 8002;
           
        }

        /// <summary>
        /// MemberwiseClone is a shallow copy, but every field is a value type or an immutable
        /// string, so the copy can be changed without affecting the source.
        /// </summary>
        public StrainAlgParam Clone()
        {
            return MemberwiseClone() as StrainAlgParam;
        }

        /// <summary>
        /// Only direct children of node are read, each passed by element name and inner text. Child
        /// order does not matter, and a name that appears twice ends with the later value.
        /// </summary>
        public void ReadAlgParam(XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }

        /// <summary>
        /// Unknown names fall through the switch and are ignored. For numeric fields a failed
        /// TryParse still writes 0, so an element such as &lt;ChnId&gt;abc&lt;/ChnId&gt; resets the
        /// channel to 0 rather than keeping its old value.
        /// </summary>
        protected void SetValue(string strName, string strValue)
        {
            switch (strName)
            {
                case XML_CHNID:
                    int.TryParse(strValue, out _ChnId);
                    break;
                case XML_MINPPV:
                    float.TryParse(strValue, out _MinPPV);
                    break;
                case XML_REALTIMEPACKAGE:
                    int.TryParse(strValue, out _RealTimePackage);
                    break;
                case XML_CYCLEPACKAGE:
                    int.TryParse(strValue, out _CyclePackage);
                    break;
                case XML_TARGETHOSTIP:
                    _TargetHostIp = strValue;
                    break;
                case XML_REALTIMETARGETPORT:
                    int.TryParse(strValue, out _RealTimeTargetPort);
                    break;
                case XML_CYCLETARGETPORT:
                    int.TryParse(strValue, out _CycleTargetPort);
                    break;
            }
        }

        /// <summary>
        /// Builds one StrainAlgParam element holding seven children in a fixed order and appends it
        /// under node. Elements are created from node.OwnerDocument because an XmlElement can only
        /// be appended within the document that created it.
        /// </summary>
        public void SaveAlgParam(XmlElement node)
        {
            XmlElement nodeRoot = node.OwnerDocument.CreateElement(XML_STRAINALGPARAM);
            XmlElement nodeItem;

            nodeItem = node.OwnerDocument.CreateElement(XML_CHNID);
            nodeItem.InnerText = _ChnId.ToString();
            nodeRoot.AppendChild(nodeItem);

            nodeItem = node.OwnerDocument.CreateElement(XML_MINPPV);
            nodeItem.InnerText = _MinPPV.ToString();
            nodeRoot.AppendChild(nodeItem);

            nodeItem = node.OwnerDocument.CreateElement(XML_REALTIMEPACKAGE);
            nodeItem.InnerText = _RealTimePackage.ToString();
            nodeRoot.AppendChild(nodeItem);

            nodeItem = node.OwnerDocument.CreateElement(XML_CYCLEPACKAGE);
            nodeItem.InnerText = _CyclePackage.ToString();
            nodeRoot.AppendChild(nodeItem);

            nodeItem = node.OwnerDocument.CreateElement(XML_TARGETHOSTIP);
            nodeItem.InnerText = _TargetHostIp;
            nodeRoot.AppendChild(nodeItem);

            nodeItem = node.OwnerDocument.CreateElement(XML_REALTIMETARGETPORT);
            nodeItem.InnerText = _RealTimeTargetPort.ToString();
            nodeRoot.AppendChild(nodeItem);

            nodeItem = node.OwnerDocument.CreateElement(XML_CYCLETARGETPORT);
            nodeItem.InnerText = _CycleTargetPort.ToString();
            nodeRoot.AppendChild(nodeItem);

            node.AppendChild(nodeRoot);
        }

        /// <summary>
        /// Compares all seven fields. The strings are compared by value and the float by exact
        /// equality. param must be non-null, because reading its fields would otherwise throw.
        /// </summary>
        public bool IsSameParam(StrainAlgParam param)
        {
            if (_ChnId != param._ChnId ||
                _MinPPV != param._MinPPV ||
                _RealTimePackage != param._RealTimePackage ||
                _CyclePackage != param._CyclePackage ||
                _TargetHostIp != param._TargetHostIp ||
                _RealTimeTargetPort != param._RealTimeTargetPort ||
                _CycleTargetPort != param._CycleTargetPort)
            {
                return false;
            }
            return true;
        }
    }
}
