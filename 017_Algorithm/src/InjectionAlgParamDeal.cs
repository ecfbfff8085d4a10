/*
 * Holds the parameters of an injection (pump-oil) processing step and moves them to and from XML.
 * The constructor creates the result and average-value data operators, each with a 4096-byte file
 * head, and gives them GUID-based default file names with fixed suffixes. SaveParam writes the
 * file names and a serial/type pair for each of the three signals as child elements of a given
 * node. Restoring takes two calls in order: SetNode first, with the saved element, then one of the
 * LoadSignal overloads. LoadSignal parses the children through SetValue into private fields and
 * turns each serial/type pair back into a signal object.
 */
using System;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    ///     功能描述：注入量处理算法参数处理
    /// </summary>
    public class InjectionAlgParamDeal
    {
        //定义XML参数标记
        public const string XML_PENYOU_ALG_DEAL_PARAM = "PenYouAlgDealParam";
        /// <summary>
        /// SaveParam writes these element names and SetValue matches on them. If any name is
        /// renamed, values saved under the old name fall into SetValue's default case and are
        /// silently dropped on load.
        /// </summary>
        private const string XML_FILENAME = "FileName";                    //测试结果文件名
        private const string XML_FILESUFFIX = "FileSuffix";                //测试结果文件后缀
        private const string XML_AVE_FILENAME = "AveFileName";             //平均值结果文件名
        private const string XML_AVE_FILESUFFIX = "AveFileSuffix";         //平均值结果文件后缀
        private const string XML_SOURCESERIAL = "SourceSerial";                   //源信号序列号
        private const string XML_SOURCESIGNALTYPE = "SourceSignalType";           //源信号类型
        private const string XML_PENYOUSIGNALSERIAL = "PenYouSignal";             //泵油信号序列号
        private const string XML_PENYOUSIGNALTYPE = "PenYouSignalType";           //泵油信号类型
        private const string XML_AVEPENYOUSIGNALSERIAL = "AvePenYouSignal";             //泵油平均值信号序列号
        private const string XML_AVEPENYOUSIGNALTYPE = "AvePenYouSignalType";           //泵油平均值信号类型


        //数据处理算法参数DOM节点
        private XmlNode m_Node = null;
        /// <summary>
        /// These serial/type pairs are only a staging area. SaveParam refreshes them from the
        /// signal objects just before writing, and SetValue fills them from XML just before
        /// LoadSignal looks the signals up. A null signal is saved as an empty serial with type 0.
        /// </summary>
        private string m_StrSingalSerial = "";              //源信号序列号
        private int m_SignalType = 0;                       //源信号类型
        private string m_StrInjectSingalSerial = "";        //注入信号序列号
        private int m_InjectSignalType = 0;                 //注入信号类型

        private string m_StrAveInjectSingalSerial = "";        //注入平均值信号序列号
        private int m_AveInjectSignalType = 0;

        public Signal m_SourceSignal = null;                //源信号
        public InjectionSignal m_PenYouSignal = null;       //泵油信号

        public InjAveValueSignal m_PYAverageValueSignal = null;    //泵油信号平均值数据信息

        public SourceDataOperator m_AverageValueDataOperator = null;    //泵油平均值数据计算
        public SourceDataOperator m_ResultDatasOperator = null;     //结果数据

        public string m_FileName = "";                                         //数据文件名       
        public string m_FileSuffix = "";                                       //数据文件后缀
        public string m_AveFileName = "";                                      //平均值数据文件名
        public string m_AveFileSuffix = "";                                    //平均值数据文件后缀

        //构造函数
        public InjectionAlgParamDeal()
        {
            m_PenYouSignal = new InjectionSignal();
            m_ResultDatasOperator = new SourceDataOperator();
            // Both operators get the same 4096-byte file head size.
            m_ResultDatasOperator.SetFileHeadSize(4096);
            // Each new instance gets its own GUID, so default file names do not collide. Loading
            // saved parameters replaces them with the stored names and suffixes.
            m_FileName = Guid.NewGuid().ToString();
            m_AveFileName = Guid.NewGuid().ToString();

            m_FileSuffix = ".inj";

            m_AveFileSuffix = ".aveInj";

            m_AverageValueDataOperator = new SourceDataOperator();
            m_AverageValueDataOperator.SetFileHeadSize(4096);
            //算法结果数据对象

            m_PYAverageValueSignal = new InjAveValueSignal();
        }

        /// <summary>
        /// 节点保存
        /// </summary>
        /// <param name="node"></param>
        public void SaveParam(XmlElement node)
        {
            // Each element is created through node.OwnerDocument, so node must already belong to a
            // document. SetValue matches elements by name, so the order in which they are appended
            // here does not affect loading.
            XmlElement element = null;

            //文件名
            element = node.OwnerDocument.CreateElement(XML_FILENAME); 
            element.InnerText = m_FileName;
            node.AppendChild(element);

            //文件名后缀
            element = node.OwnerDocument.CreateElement(XML_FILESUFFIX);
            element.InnerText = m_FileSuffix;
            node.AppendChild(element);


            //平均值名字
            element = node.OwnerDocument.CreateElement(XML_AVE_FILENAME);
            element.InnerText = m_AveFileName;
            node.AppendChild(element);

            //文件名后缀
            element = node.OwnerDocument.CreateElement(XML_AVE_FILESUFFIX);
            element.InnerText = m_AveFileSuffix;
            node.AppendChild(element);

            //源信号序列号及类型
            if (m_SourceSignal != null)
            {
                // If the source signal has an associated signal, the associated signal's serial
                // and type are saved instead of its own. A later load therefore resolves to the
                // associated signal, not the wrapper.
                if (m_SourceSignal.AssicateSignal != null)
                {
                    m_StrSingalSerial = m_SourceSignal.AssicateSignal.GetSerialNumber();
                    m_SignalType = m_SourceSignal.AssicateSignal.GetSignalType();
                }
                else
                {
                    m_StrSingalSerial = m_SourceSignal.GetSerialNumber();
                    m_SignalType = m_SourceSignal.GetSignalType();
                }
            }
            else
            {
                // With no source signal, an empty serial and type 0 are written so the element
                // still exists in the saved XML.
                m_StrSingalSerial = "";
                m_SignalType = 0;
            }

            element = node.OwnerDocument.CreateElement(XML_SOURCESERIAL); 
            element.InnerText = m_StrSingalSerial;
            node.AppendChild(element);


            element = node.OwnerDocument.CreateElement(XML_SOURCESIGNALTYPE);
            element.InnerText = m_SignalType.ToString();
            node.AppendChild(element);

            //泵油信号序列号及类型
            if (m_PenYouSignal != null)
            {
                // The pump-oil signal follows the same rule as the source signal: an associated
                // signal takes precedence, and null is written as an empty serial with type 0.
                if (m_PenYouSignal.AssicateSignal != null)
                {
                    m_StrInjectSingalSerial = m_PenYouSignal.AssicateSignal.GetSerialNumber();
                    m_InjectSignalType = m_PenYouSignal.AssicateSignal.GetSignalType();
                }
                else
                {
                    m_StrInjectSingalSerial = m_PenYouSignal.GetSerialNumber();
                    m_InjectSignalType = m_PenYouSignal.GetSignalType();
                }
            }
            else
            {
                m_StrInjectSingalSerial = "";
                m_InjectSignalType = 0;
            }

            element = node.OwnerDocument.CreateElement(XML_PENYOUSIGNALSERIAL);
            element.InnerText = m_StrInjectSingalSerial;
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_PENYOUSIGNALTYPE);
            element.InnerText = m_InjectSignalType.ToString();
            node.AppendChild(element);

            //平均值关联信号序列号
            if (m_PYAverageValueSignal != null)
            {
                // The average-value signal follows the same rule: its associated signal is
                // preferred, and null is written as an empty serial with type 0.
                if (m_PYAverageValueSignal.AssicateSignal != null)
                {
                    m_StrAveInjectSingalSerial = m_PYAverageValueSignal.AssicateSignal.GetSerialNumber();
                    m_AveInjectSignalType = m_PYAverageValueSignal.AssicateSignal.GetSignalType();
                }
                else
                {
                    m_StrAveInjectSingalSerial = m_PYAverageValueSignal.GetSerialNumber();
                    m_AveInjectSignalType = m_PYAverageValueSignal.GetSignalType();
                }
            }
            else
            {
                m_StrAveInjectSingalSerial = "";
                m_AveInjectSignalType = 0;
            }
            // The serial and type elements are written as two separate siblings. SetValue reads
            // each one on its own, so a missing type element leaves that field at its previous
            // value.
            element = node.OwnerDocument.CreateElement(XML_AVEPENYOUSIGNALSERIAL);
            element.InnerText = m_StrAveInjectSingalSerial;
            node.AppendChild(element);


            //平均值算法信号
            element = node.OwnerDocument.CreateElement(XML_AVEPENYOUSIGNALTYPE);

            element.InnerText = m_AveInjectSignalType.ToString();
            node.AppendChild(element);
        }

        /// <summary>
        ///     功能描述：设置父节点
        /// </summary>
        /// <param name="node"></param>
        public void SetNode(XmlNode node)
        {
            // Call this before either LoadSignal overload. Both read m_Node.ChildNodes, and m_Node
            // is null until this is set.
            this.m_Node = node;
        }

        /// <summary>
        ///     功能描述：从文件中载入相关参数
        /// </summary>
        /// <param name="iLookUpSignal"></param>
        public void LoadSignal(ILookupSignal iLookUpSignal)
        {
            // Children are applied in document order. If an element name appears twice, the later
            // value wins because SetValue simply overwrites the field.
            for (int i = 0; i < m_Node.ChildNodes.Count; i++)
            {
                //依次读取节点的各个信息
                SetValue(m_Node.ChildNodes[i], m_Node.ChildNodes[i].Name, m_Node.ChildNodes[i].InnerText);
            }

            // Each pair is resolved through the supplied lookup. The pump-oil and average results
            // are cast with as, so a found signal of some other class becomes null instead of
            // throwing.
            this.m_SourceSignal = iLookUpSignal.FindSignal(m_SignalType, m_StrSingalSerial);

            this.m_PenYouSignal = iLookUpSignal.FindSignal(m_InjectSignalType, m_StrInjectSingalSerial) as InjectionSignal;

            this.m_PYAverageValueSignal = iLookUpSignal.FindSignal(m_AveInjectSignalType, m_StrAveInjectSingalSerial) as InjAveValueSignal;
        }


        /// <summary>
        ///     功能描述：设置解析结果
        /// </summary>
        /// <param name="node"></param>
        /// <param name="strName"></param>
        /// <param name="strValue"></param>
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            switch (strName)
            {
                case XML_SOURCESERIAL: m_StrSingalSerial = strValue; break;
                // On unparsable text, int.TryParse sets the out field to 0. For example, "abc"
                // makes m_SignalType 0 rather than keeping its earlier value.
                case XML_SOURCESIGNALTYPE: int.TryParse(strValue, out m_SignalType); break;
                case XML_FILENAME: m_FileName = strValue; break;
                case XML_FILESUFFIX: m_FileSuffix = strValue; break;

                case XML_AVE_FILENAME: m_AveFileName = strValue; break;
                case XML_AVE_FILESUFFIX: m_AveFileSuffix = strValue; break;

                case XML_PENYOUSIGNALSERIAL: m_StrInjectSingalSerial = strValue; break;
                // A bad number here resets m_InjectSignalType to 0, the same way as the source
                // type above.
                case XML_PENYOUSIGNALTYPE: int.TryParse(strValue, out m_InjectSignalType); break;

                case XML_AVEPENYOUSIGNALSERIAL: m_StrAveInjectSingalSerial = strValue; break;
                // A bad number here resets m_AveInjectSignalType to 0, the same way as the source
                // type above.
                case XML_AVEPENYOUSIGNALTYPE: int.TryParse(strValue, out m_AveInjectSignalType); break;

                // Unrecognised child elements are ignored, so extra elements in the saved node do
                // no harm.
                default: break;
            }
        }

        /// <summary>
        /// 载入相互之间存在关联关系的算法处理参数
        /// </summary>
        /// <param name="iLookUpSignal"></param>
        /// <param name="sourceTimeAnalysis"></param>
        /// <param name="desTimeAnalysis"></param>
        public void LoadSignal(ILookupSignal iLookUpSignal, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            // The node is parsed exactly as in the single-argument overload. Only the way the
            // signals are resolved differs.
            for (int i = 0; i < m_Node.ChildNodes.Count; i++)
            {
                //依次读取节点的各个信息
                SetValue(m_Node.ChildNodes[i], m_Node.ChildNodes[i].Name, m_Node.ChildNodes[i].InnerText);
            }

            // Resolution goes through the static Signal.FindSignal, passing the lookup and both
            // time-analysis queries along with the type and serial.
            this.m_SourceSignal = Signal.FindSignal(m_SignalType, m_StrSingalSerial, iLookUpSignal, sourceTimeAnalysis, desTimeAnalysis);

            // As in the other overload, the as casts turn a signal of the wrong class into null.
            this.m_PenYouSignal = Signal.FindSignal(m_InjectSignalType, m_StrInjectSingalSerial, iLookUpSignal, sourceTimeAnalysis, desTimeAnalysis) as InjectionSignal;

            this.m_PYAverageValueSignal = Signal.FindSignal(m_AveInjectSignalType, m_StrAveInjectSingalSerial, iLookUpSignal, sourceTimeAnalysis, desTimeAnalysis) as InjAveValueSignal;
        }

        /// <summary>
        /// 复制自身
        /// </summary>
        /// <returns></returns>
        public InjectionAlgParamDeal Clone()
        {
            // MemberwiseClone makes a shallow copy. Value fields are copied, but the clone shares
            // the same signal objects, both data operators, the average signal and m_Node with the
            // original. Any change to a shared object through one instance is seen by the other.
            InjectionAlgParamDeal ret = (InjectionAlgParamDeal)MemberwiseClone();

            return ret;
        }


        /// <summary>
        /// 第一步输出泵油信号是否需要保存
        /// </summary>
        /// <returns></returns>
        public bool IsStoreData()
        {
            bool ret = false;
            // With no pump-oil signal there is nothing to store, so the answer is false. Otherwise
            // the pump-oil signal's own IsStoreData decides.
            if (m_PenYouSignal == null)
            {
                return false;
            }

            if (m_PenYouSignal.IsStoreData())
            {
                ret = true;
            }
            return ret;
        }

    }
}
