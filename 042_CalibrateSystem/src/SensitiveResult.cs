/*
 * Holds one sensitivity calibration result: frequency, AmpUnit, Mage, ResMage, sensitivity, phase
 * and a data count, plus a SignalInfo and six float lists. The lists are StandardSource,
 * StandardMage and StandardPhase, and the matching three Calibrate lists. Setters store values as
 * given, while the Fill methods and getters copy lists, so callers never share a list with this
 * object. SaveLayOut writes SignalInfo first, then each scalar as a child element, then each list
 * as one comma-separated string. LoadLayOut reads the same children in the same order and splits
 * each string back into floats, dropping any piece that does not parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

//灵敏度矫准结果类
namespace CalibrateSystem
{
    public class SensitiveResult
    {
        /// <summary>
        /// Public tag name for the element that holds this result; SaveLayOut and LoadLayOut work
        /// inside a node the caller supplies and do not use it.
        /// </summary>
        public const string Xml_SensitiveResult = "SensitiveResult";

        const string XML_Freq = "Freq";
        const string XML_AmpUnit = "AmpUnit";
        /// <summary>
        /// Mage and ResMage are saved under the tags Amp and ResAmp, not under their field names;
        /// changing these strings stops files saved earlier from matching.
        /// </summary>
        const string XML_Mage = "Amp";
        const string XML_ResMage = "ResAmp";
        const string XML_Sensitive = "Sensitive";
        const string XML_Phase = "Phase";
        /// <summary>
        /// Saved as its own child, separate from the lengths of the sample lists.
        /// </summary>
        const string XML_DataCount = "DataCount";
        const string XML_StandardSourceData = "StandardSourceData";
        const string XML_StandardMageData = "StandardMageData";
        const string XML_StandardPhaseData = "StandardPhaseData";
        const string XML_CalibrateSourceData = "CalibrateSourceData";
        const string XML_CalibrateMageData = "CalibrateMageData";
        const string XML_CalibratePhaseData = "CalibratePhaseData";

        const string Xml_CaliSignalName = "CaliSignalName";
        const string Xml_CaliSampleFreq = "CaliSampleFreq";
        const string Xml_StandardSignalName = "StandardSignalName";
        const string Xml_StandardSampleFreq = "StandardSampleFreq";

        /// <summary>
        /// The constructor sets none of the scalar fields, so the floats and m_DataCount start at 0
        /// and m_AmpUnit starts at null until they are set or loaded.
        /// </summary>
        float m_Freq;       //频率
        string m_AmpUnit;   //幅值单位
        float m_Mage;       //幅值
        float m_ResMage;    //响应幅值
        float m_Sensitive;  //灵敏度
        float m_Phase;      //相位差
        /// <summary>
        /// Stored as given by SetDataCount or LoadLayOut and never checked against the list
        /// lengths.
        /// </summary>
        int m_DataCount;    //数据个数

        /// <summary>
        /// Each list is created once in the constructor and kept for the object's lifetime; the
        /// Fill methods and LoadLayOut clear and refill it, and the getters hand out copies.
        /// </summary>
        List<float> m_StandardSourceData;   //标准数据信号
        List<float> m_StandardMageData;     //标准幅值信号
        List<float> m_StandardPhaseData;    //标准相位信号
        List<float> m_CalibrateSourceData;  //矫准数据信号
        List<float> m_CalibrateMageData;    //矫准幅值信号
        List<float> m_CalibratePhaseData;   //矫准相位信号

        /// <summary>
        /// Created in the constructor and never replaced; GetSignalInfo returns this same instance,
        /// so changes made through it are part of what SaveLayOut writes.
        /// </summary>
        SignalInfo m_SignalInfo;             //测试信号信息

        public SensitiveResult()
        {
            m_StandardSourceData = new List<float>();
            m_StandardMageData = new List<float>();
            m_StandardPhaseData = new List<float>();
            m_CalibrateSourceData = new List<float>();
            m_CalibrateMageData = new List<float>();
            m_CalibratePhaseData = new List<float>();
            m_SignalInfo = new SignalInfo();
        }

        /// <summary>
        /// 获取信号信息
        /// </summary>
        /// <returns></returns>
        public SignalInfo GetSignalInfo()
        {
            return m_SignalInfo;
        }

        /// <summary>
        /// 设置矫准频率
        /// </summary>
        /// <param name="freq"></param>
        public void SetFreq(float freq)
        {
            m_Freq = freq;
        }

        /// <summary>
        /// 获取矫准频率
        /// </summary>
        /// <returns></returns>
        public float GetFreq()
        {
            return m_Freq;
        }

        /// <summary>
        /// 设置幅值单位
        /// </summary>
        /// <param name="unit"></param>  
        public void SetUnit(string unit)
        {
            m_AmpUnit = unit;
        }

        /// <summary>
        /// 获取矫准幅值的单位
        /// </summary>
        /// <returns></returns>
        public string GetUnit()
        {
            return m_AmpUnit;
        }

        /// <summary>
        /// 设置矫准幅值
        /// </summary>
        /// <param name="amp"></param>
        public void SetMage(float amp)
        {
            m_Mage = amp;
        }

        /// <summary>
        /// 获取矫准幅值
        /// </summary>
        /// <returns></returns>
        public float GetMage()
        {
            return m_Mage;
        }

        /// <summary>
        /// 设置响应幅值
        /// </summary>
        /// <param name="amp"></param>
        public void SetResMage(float amp)
        {
            m_ResMage = amp;
        }

        /// <summary>
        /// 获取响应幅值
        /// </summary>
        /// <returns></returns>
        public float GetResMage()
        {
            return m_ResMage;
        }

        /// <summary>
        /// 设置灵敏度
        /// </summary>
        /// <param name="Sensitive"></param>
        public void SetSensitive(float Sensitive)
        {
            m_Sensitive = Sensitive;
        }

        /// <summary>
        /// 获取灵敏度
        /// </summary>
        /// <returns></returns>
        public float GetSensitive()
        {
            return m_Sensitive;
        }

        /// <summary>
        /// 设置相位差
        /// </summary>
        /// <param name="phase"></param>
        public void SetPhase(float phase)
        {
            m_Phase = phase;
        }

        /// <summary>
        /// 获取相位差
        /// </summary>
        /// <returns></returns>
        public float GetPhase()
        {
            return m_Phase;
        }

        /// <summary>
        /// 设置数据个数
        /// </summary>
        /// <param name="dataCount"></param>
        public void SetDataCount(int dataCount)
        {
            m_DataCount = dataCount;
        }

        /// <summary>
        /// 获取数据个数
        /// </summary>
        /// <returns></returns>
        public int GetDataCount()
        {
            return m_DataCount;
        }

        /// <summary>
        /// 添加 标准源信号
        /// </summary>
        /// <param name="lst"></param>
        public void FillStandardSourceData(List<float> lst)
        {
            // Replaces the contents with a copy of lst, so later changes to the caller's list do
            // not reach this object; the other five Fill methods work the same way.
            m_StandardSourceData.Clear();
            m_StandardSourceData.AddRange(lst);
        }

        /// <summary>
        /// 获取 标准源信号
        /// </summary>
        /// <param name="lst"></param>
        public List<float> GetStandardSourceData()
        {
            // Returns a new list on each call, so editing it leaves the stored samples untouched;
            // the other five getters work the same way.
            return new List<float>(m_StandardSourceData);
        }

        /// <summary>
        /// 添加 标准幅值信号
        /// </summary>
        /// <param name="lst"></param>
        public void FillStandardMageData(List<float> lst)
        {
            m_StandardMageData.Clear();
            m_StandardMageData.AddRange(lst);
        }

        /// <summary>
        /// 获取 标准幅值信号
        /// </summary>
        /// <param name="lst"></param>
        public List<float> GetStandardMageData()
        {
            return new List<float>(m_StandardMageData);
        }

        /// <summary>
        /// 添加 标准相位信号
        /// </summary>
        /// <param name="lst"></param>
        public void FillStandardPhaseData(List<float> lst)
        {
            m_StandardPhaseData.Clear();
            m_StandardPhaseData.AddRange(lst);
        }

        /// <summary>
        /// 获取 标准相位信号
        /// </summary>
        /// <param name="lst"></param>
        public List<float> GetStandardPhaseData()
        {
            return new List<float>(m_StandardPhaseData);
        }

        /// <summary>
        /// 添加 矫准源信号
        /// </summary>
        /// <param name="lst"></param>
        public void FillCalibrateSourceData(List<float> lst)
        {
            m_CalibrateSourceData.Clear();
            m_CalibrateSourceData.AddRange(lst);
        }

        /// <summary>
        /// 获取 矫准源信号
        /// </summary>
        /// <param name="lst"></param>
        public List<float> GetCalibrateSourceData()
        {
            return new List<float>(m_CalibrateSourceData);
        }

        /// <summary>
        /// 添加 矫准幅值信号
        /// </summary>
        /// <param name="lst"></param>
        public void FillCalibrateMageData(List<float> lst)
        {
            m_CalibrateMageData.Clear();
            m_CalibrateMageData.AddRange(lst);
        }

        /// <summary>
        /// 获取 矫准幅值信号
        /// </summary>
        /// <param name="lst"></param>
        public List<float> GetCalibrateMageData()
        {
            return new List<float>(m_CalibrateMageData);
        }

        /// <summary>
        /// 添加 矫准相位信号
        /// </summary>
        /// <param name="lst"></param>
        public void FillCalibratePhaseData(List<float> lst)
        {
            m_CalibratePhaseData.Clear();
            m_CalibratePhaseData.AddRange(lst);
        }

        /// <summary>
        /// 获取 矫准相位信号
        /// </summary>
        /// <param name="lst"></param>
        public List<float> GetCalibratePhaseData()
        {
            return new List<float>(m_CalibratePhaseData);
        }

        /// <summary>
        /// 是否存在数据
        /// </summary>
        public bool IsExistResult
        {
            // True when the CalibratePhase list holds at least one value; the other five lists and
            // the scalar fields are not checked.
            get { return m_CalibratePhaseData.Count > 0; }
        }

        /// <summary>
        /// 保存属性
        /// </summary>
        /// <param name="sensorParamNode"></param>
        public void SaveLayOut(XmlElement sensorParamNode)
        {
            // SignalInfo writes its children into the same node first, and LoadLayOut also reads
            // it first, which keeps the two methods in step.
            m_SignalInfo.SaveLayOut(sensorParamNode);

            // Scalars are passed to ObdeVio.ExtFun.AddChild as float, string or int, and that call
            // decides how they become text.
            ObdeVio.ExtFun.AddChild(sensorParamNode, XML_Freq, m_Freq);
            ObdeVio.ExtFun.AddChild(sensorParamNode, XML_AmpUnit, m_AmpUnit);
            ObdeVio.ExtFun.AddChild(sensorParamNode, XML_Mage, m_Mage);
            ObdeVio.ExtFun.AddChild(sensorParamNode, XML_ResMage, m_ResMage);
            ObdeVio.ExtFun.AddChild(sensorParamNode, XML_Sensitive, m_Sensitive);
            ObdeVio.ExtFun.AddChild(sensorParamNode, XML_Phase, m_Phase);
            ObdeVio.ExtFun.AddChild(sensorParamNode, XML_DataCount, m_DataCount);
            // Joins the list into one string: [1.5, -2, 0.25] becomes "1.5,-2,0.25", and an empty
            // list becomes an empty string.
            string strText = "";
            for (int i = 0; i < m_StandardSourceData.Count; i++)
            {
                // Values are formatted with the invariant culture, so the decimal separator never
                // mixes with the list separator.
                strText += m_StandardSourceData[i].ToString(CultureInfo.InvariantCulture);
                // The comma goes only between values, never after the last one, so splitting on
                // load gives one piece per value.
                if (i != m_StandardSourceData.Count - 1)
                    strText += ",";
            }
            // An empty list still passes an empty string to AddChild under its tag.
            ObdeVio.ExtFun.AddChild(sensorParamNode, XML_StandardSourceData, strText);

            // The buffer is reset before each list so no text from the previous list carries over;
            // the five blocks that follow use the same pattern as the first.
            strText = "";
            for (int i = 0; i < m_StandardMageData.Count; i++)
            {
                strText += m_StandardMageData[i].ToString(CultureInfo.InvariantCulture);
                if (i != m_StandardMageData.Count - 1)
                    strText += ",";
            }
            ObdeVio.ExtFun.AddChild(sensorParamNode, XML_StandardMageData, strText);

            strText = "";
            for (int i = 0; i < m_StandardPhaseData.Count; i++)
            {
                strText += m_StandardPhaseData[i].ToString(CultureInfo.InvariantCulture);
                if (i != m_StandardPhaseData.Count - 1)
                    strText += ",";
            }
            ObdeVio.ExtFun.AddChild(sensorParamNode, XML_StandardPhaseData, strText);

            strText = "";
            for (int i = 0; i < m_CalibrateSourceData.Count; i++)
            {
                strText += m_CalibrateSourceData[i].ToString(CultureInfo.InvariantCulture);
                if (i != m_CalibrateSourceData.Count - 1)
                    strText += ",";
            }
            ObdeVio.ExtFun.AddChild(sensorParamNode, XML_CalibrateSourceData, strText);

            strText = "";
            for (int i = 0; i < m_CalibrateMageData.Count; i++)
            {
                strText += m_CalibrateMageData[i].ToString(CultureInfo.InvariantCulture);
                if (i != m_CalibrateMageData.Count - 1)
                    strText += ",";
            }
            ObdeVio.ExtFun.AddChild(sensorParamNode, XML_CalibrateMageData, strText);

            strText = "";
            for (int i = 0; i < m_CalibratePhaseData.Count; i++)
            {
                strText += m_CalibratePhaseData[i].ToString(CultureInfo.InvariantCulture);
                if (i != m_CalibratePhaseData.Count - 1)
                    strText += ",";
            }
            ObdeVio.ExtFun.AddChild(sensorParamNode, XML_CalibratePhaseData, strText);
        }

        /// <summary>
        /// 读取属性
        /// </summary>
        /// <param name="node"></param>
        public void LoadLayOut(XmlNode node)
        {
            // Reads in the order SaveLayOut wrote: SignalInfo, then the scalars, then the six
            // lists.
            m_SignalInfo.LoadLayOut(node);

            // Fields go by ref so ObdeVio.ExtFun.GetValue can write them directly, typed as float,
            // string or int to match the saved values.
            ObdeVio.ExtFun.GetValue(node, XML_Freq, ref m_Freq);
            ObdeVio.ExtFun.GetValue(node, XML_AmpUnit, ref m_AmpUnit);
            ObdeVio.ExtFun.GetValue(node, XML_Mage, ref m_Mage);
            ObdeVio.ExtFun.GetValue(node, XML_ResMage, ref m_ResMage);
            ObdeVio.ExtFun.GetValue(node, XML_Sensitive, ref m_Sensitive);
            ObdeVio.ExtFun.GetValue(node, XML_Phase, ref m_Phase);
            ObdeVio.ExtFun.GetValue(node, XML_DataCount, ref m_DataCount);
            // Starting from an empty string means that if GetValue leaves the variable as it is,
            // the list below ends up empty.
            string strText = "";
            ObdeVio.ExtFun.GetValue(node, XML_StandardSourceData, ref strText);
            // The list is cleared before parsing, so loading replaces its contents instead of
            // adding to them.
            m_StandardSourceData.Clear();
            // Empty text skips parsing, so a list saved empty loads as empty.
            if (!string.IsNullOrEmpty(strText))
            {
                // Splitting on commas reverses the join in SaveLayOut, so "1.5,-2,0.25" gives
                // three pieces.
                string[] strs = strText.Split(',');
                foreach (string str in strs)
                {
                    float val = 0;
                    // Parsing uses the invariant culture, matching the formatting used on save. A
                    // piece that fails to parse is skipped rather than stored as 0, so
                    // "1.5,,abc,2" loads as [1.5, 2] and the list can come out shorter than the
                    // text it was read from.
                    if (float.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val))
                        m_StandardSourceData.Add(val);
                }
            }

            // Reset so that text from the StandardSource list cannot be parsed as StandardMage
            // data if GetValue leaves the variable untouched.
            strText = "";
            ObdeVio.ExtFun.GetValue(node, XML_StandardMageData, ref strText);
            m_StandardMageData.Clear();
            if (!string.IsNullOrEmpty(strText))
            {
                string[] strs = strText.Split(',');
                foreach (string str in strs)
                {
                    float val = 0;
                    if (float.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val))
                        m_StandardMageData.Add(val);
                }
            }

            // The StandardPhase list goes through the same clear, split and parse steps as the
            // lists above.
            strText = "";
            ObdeVio.ExtFun.GetValue(node, XML_StandardPhaseData, ref strText);
            m_StandardPhaseData.Clear();
            if (!string.IsNullOrEmpty(strText))
            {
                string[] strs = strText.Split(',');
                foreach (string str in strs)
                {
                    float val = 0;
                    if (float.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val))
                        m_StandardPhaseData.Add(val);
                }
            }

            // The three Calibrate lists are read the same way from here on, each starting from an
            // empty string.
            strText = "";
            ObdeVio.ExtFun.GetValue(node, XML_CalibrateSourceData, ref strText);
            m_CalibrateSourceData.Clear();
            if (!string.IsNullOrEmpty(strText))
            {
                string[] strs = strText.Split(',');
                foreach (string str in strs)
                {
                    float val = 0;
                    if (float.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val))
                        m_CalibrateSourceData.Add(val);
                }
            }

            // In the CalibrateMage list, pieces that fail to parse are also dropped rather than
            // stored.
            strText = "";
            ObdeVio.ExtFun.GetValue(node, XML_CalibrateMageData, ref strText);
            m_CalibrateMageData.Clear();
            if (!string.IsNullOrEmpty(strText))
            {
                string[] strs = strText.Split(',');
                foreach (string str in strs)
                {
                    float val = 0;
                    if (float.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val))
                        m_CalibrateMageData.Add(val);
                }
            }

            // The CalibratePhase list is read last; after loading, IsExistResult depends only on
            // whether this list received any value.
            strText = "";
            ObdeVio.ExtFun.GetValue(node, XML_CalibratePhaseData, ref strText);
            m_CalibratePhaseData.Clear();
            if (!string.IsNullOrEmpty(strText))
            {
                string[] strs = strText.Split(',');
                foreach (string str in strs)
                {
                    float val = 0;
                    if (float.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val))
                        m_CalibratePhaseData.Add(val);
                }
            }
        }
    }
}
