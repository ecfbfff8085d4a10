/*
 * Gathers one channel's calibration outcome from five parts (report text, sensitivity, frequency
 * response, linearity and resonance) and offers short text or number summaries taken from them.
 * SaveLayOut writes each part under its own child element in a fixed order. LoadLayOut reads back
 * whichever of those children exist. The two static helpers turn a float list into one
 * comma-separated element and back, using the invariant culture on both sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using ObdeVio;
namespace CalibrateSystem
{
    /// <summary>
    /// 结果数据
    /// </summary>
    public class ResultData
    {
        /// <summary>
        /// All five parts are created in the constructor and never reassigned, so the getters
        /// return the live objects.
        /// </summary>
        private ReportData m_ReportData;
        private SensitiveResult m_SensitiveResult;
        private FreqRespondResult m_FreqRespondResult;
        private LineResult m_LineResult;
        private ResonanceFreqResult m_ResonanceFreqResult;

        /// <summary>
        /// 结果数据
        /// </summary>
        public ResultData()
        {
            m_ReportData = new ReportData();
            m_SensitiveResult = new SensitiveResult();
            m_FreqRespondResult = new FreqRespondResult();
            m_LineResult = new LineResult();
            m_ResonanceFreqResult = new ResonanceFreqResult();
        }

        /// <summary>
        /// 获取频率范围
        /// </summary>
        /// <returns></returns>
        public string GetFreqRange()
        {
            // Start and end are joined with "~", e.g. 20 and 5000 give "20~5000"; this
            // float-to-text conversion uses the current culture.
            return m_FreqRespondResult.GetStartFreq() + "~" + m_FreqRespondResult.GetEndFreq();
        }

        /// <summary>
        /// 获取灵敏度
        /// </summary>
        /// <returns></returns>
        public float GetSensitivity()
        {
            return m_SensitiveResult.GetSensitive();
        }

        /// <summary>
        /// 获取线性度
        /// </summary>
        public string GetLineRate()
        {
            // A percent sign is appended to the stored linearity, e.g. 0.8 gives "0.8%".
            return m_LineResult.GetLinear() + "%";
        }

        /// <summary>
        /// 获取谐振频率
        /// </summary>
        /// <returns></returns>
        public float GetXieZhenFreq()
        {
            return m_ResonanceFreqResult.GetResResonanceFreq();
        }

        /// <summary>
        /// 获取加正弦激励的数据
        /// </summary>
        /// <returns></returns>
        public List<float> GetXieZhenData()
        {
            return m_ResonanceFreqResult.GetCalibratePlusData();
        }
        
        /// <summary>
        /// 报告数据
        /// </summary>
        /// <returns></returns>
        public ReportData GetReportData()
        {
            return m_ReportData;
        }
        
        /// <summary>
        /// 灵敏度结果数据
        /// </summary>
        /// <returns></returns>
        public SensitiveResult GetSensitiveResult()
        {
            return m_SensitiveResult;
        }
        
        /// <summary>
        /// 频率响应结果数据
        /// </summary>
        /// <returns></returns>
        public FreqRespondResult GetFreqRespondResult()
        {
            return m_FreqRespondResult;
        }
        
        /// <summary>
        /// 线性度结果数据
        /// </summary>
        /// <returns></returns>
        public LineResult GetLineResult()
        {
            return m_LineResult;
        }

        /// <summary>
        /// 谐振频率结果数据
        /// </summary>
        /// <returns></returns>
        public ResonanceFreqResult GetResonanceFreqResult()
        {
            return m_ResonanceFreqResult;
        }
        
        /// <summary>
        /// 保存结果
        /// </summary>
        /// <param name="element"></param>
        public void SaveLayOut(XmlElement element)
        {
            // Tag names here must match the ones LoadLayOut selects; each part fills its own
            // element before it is attached.
            XmlElement reportData = element.OwnerDocument.CreateElement("ReportData");
            m_ReportData.SaveLayOut(reportData);
            element.AppendChild(reportData);

            XmlElement sensitiveResult = element.OwnerDocument.CreateElement("SensitiveResult");
            m_SensitiveResult.SaveLayOut(sensitiveResult);
            element.AppendChild(sensitiveResult);

            XmlElement freqRespondResult = element.OwnerDocument.CreateElement("FreqRespondResult");
            m_FreqRespondResult.SaveLayOut(freqRespondResult);
            element.AppendChild(freqRespondResult);

            XmlElement lineResult = element.OwnerDocument.CreateElement("LineResult");
            m_LineResult.SaveLayOut(lineResult);
            element.AppendChild(lineResult);
            
            XmlElement resonanceFreqResult = element.OwnerDocument.CreateElement("ResonanceFreqResult");
            m_ResonanceFreqResult.SaveLayOut(resonanceFreqResult);
            element.AppendChild(resonanceFreqResult);
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="node"></param>
        public void LoadLayOut(XmlNode node)
        {
            XmlNode reportData = node.SelectSingleNode("ReportData");
            // A missing section is skipped, and that part keeps its constructor defaults or
            // earlier values.
            if (reportData != null)
            {
                m_ReportData.LoadLayOut(reportData);
            }
            XmlNode sensitiveResult = node.SelectSingleNode("SensitiveResult");
            if (sensitiveResult != null)
            {
                m_SensitiveResult.LoadLayOut(sensitiveResult);
            }
            XmlNode freqRespondResult = node.SelectSingleNode("FreqRespondResult");
            if (freqRespondResult != null)
            {
                m_FreqRespondResult.LoadLayOut(freqRespondResult);
            }
            
            XmlNode lineResult = node.SelectSingleNode("LineResult");
            if (lineResult != null)
            {
                m_LineResult.LoadLayOut(lineResult);
            }
            XmlNode resonanceFreqResult = node.SelectSingleNode("ResonanceFreqResult");
            if (resonanceFreqResult != null)
            {
                m_ResonanceFreqResult.LoadLayOut(resonanceFreqResult);
            }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        public static void SaveData(XmlElement element, string nodeName, List<float> lst)
        {
            // A null or empty list writes no element at all; FillData then finds no node and
            // returns an empty list.
            if (lst == null || lst.Count == 0)
            {
                return;
            }
            // Values are joined with commas and no trailing comma, e.g. [1.5, 2, 3.25] becomes
            // "1.5,2,3.25".
            StringBuilder str = new StringBuilder();
            for (int i = 0; i < lst.Count; i++)
            {
                // Values are written with the invariant culture's float format, so the decimal
                // sign never clashes with the ',' separator.
                str.Append(lst[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
                if (i != lst.Count - 1)
                {
                    str.Append(",");
                }
            }
            XmlElement layOut = element.OwnerDocument.CreateElement(nodeName);
            layOut.InnerText = str.ToString();
            element.AppendChild(layOut);
        }
        
         /// <summary>
        /// 填充数据
        /// </summary>
        public static void FillData(XmlNode node, string nodeName, ref List<float> lst)
        {
            // The caller's list is emptied first and must not be null; a missing node leaves it
            // empty.
            lst.Clear();
            XmlNode tempNode = node.SelectSingleNode(nodeName);
            if (tempNode == null)
            {
                return;
            }
            string s = tempNode.InnerText;
            // Each comma-separated piece becomes one entry; an empty InnerText still splits into
            // one empty piece.
            string[] datas = s.Split(',');
            for (int i = 0; i < datas.Length; i++)
            {
                // Read with the invariant culture that SaveData writes with.
                float value;
                // A piece that fails to parse adds 0, since TryParse sets value to 0 on failure,
                // so the list length always matches the piece count.
                float.TryParse(datas[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
                lst.Add(value);
            }
        }
    }
}
