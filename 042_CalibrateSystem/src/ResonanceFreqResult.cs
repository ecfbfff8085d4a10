/*
 * Holds a resonance-frequency calibration result. It keeps the sweep settings (start and end
 * frequency, count, Mage), the result values (ResMage, ResFreq, the fitted resonance frequency and
 * its dB value) and seven float lists for the standard sensor, the calibrated sensor and the
 * fitted combined data. Each list is copied in by its Fill method and copied out by its Get
 * method. SaveLayOut writes SignalInfo, then the scalars, then each list as one comma-separated
 * invariant-culture string, and LoadLayOut parses the strings back into the lists. IsExistResult
 * reports a result only when the fitted list is non-empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using ObdeVio;

namespace CalibrateSystem
{
    /// <summary>
    /// Nothing in this class checks how the lengths of the lists relate to each other or to
    /// CountNum; each list is stored exactly as the caller supplies it.
    /// </summary>
    public class ResonanceFreqResult
    {
        public const string Xml_ResonanceFreqResult = "ResonanceFreqResult";
        const string XML_StartFreq = "StartFreq";
        const string XML_EndFreq = "EndFreq";
        const string XML_CountNum = "CountNum";
        const string XML_Mage = "Mage";
        const string XML_DataCount = "DataCount";
        const string XML_ResMage = "ResMage";
        const string XML_ResFreq = "ResFreq";
        const string XML_ResResonanceFreq = "ResResonanceFreq";
        const string XML_ResDb = "ResDb";
        const string XML_StandardSourceData = "StandardSourceData";
        const string XML_StandardMageData = "StandardMageData";
        const string XML_StandardAveData = "StandardAveData";
        const string XML_CalibrateSourceData = "CalibrateSourceData";
        const string XML_CalibrateMageData = "CalibrateMageData";
        const string XML_CalibrateAveData = "CalibrateAveData";
        const string XML_CalibratePlusData = "CalibratePlusData";

        //属性

        // 起始BFreq
        float m_StartFreq;
        // 终止Freq
        float m_EndFreq;
        // Freq间的数目
        int m_CountNum;
        // 设定固有频率的设备位移（资源）
        float m_Mage;
        // count == CountNum(标准传感器和被标校传感器)
        int m_DataCount;
        // 结果位移
        float m_ResMage;
        // 结果频率
        float m_ResFreq;
        // 拟合固有频率
        float m_ResResonanceFreq;
        // 拟合频率相应的分贝值
        float m_ResDb;

        // 标准传感器的原始数据
        List<float> m_StandardSourceData;
        // 标准传感器的位移数据
        List<float> m_StandardMageData;
        // (上次的位移值 + 本次的位移值) / 2
        List<float> m_StandardAveData;

        // 被标校传感器的原始数据
        List<float> m_CalibrateSourceData;
         // 被标校传感器的位移数据
        List<float> m_CalibrateMageData;
        // (上次的位移值 + 本次的位移值) / 2
        List<float> m_CalibrateAveData;

        // (标准传感器的位移数据 + 被标校传感器的位移数据) 拟合后得到的数据
        List<float> m_CalibratePlusData;

        // 表达信号的信息
        SignalInfo m_SignalInfo;


        //方法

        // 默认构造器
        public ResonanceFreqResult()
        {
            // Every list is created here and never reassigned anywhere in the class, so the Fill,
            // Get, save and load code can use the lists without null checks.
            m_StandardSourceData = new List<float>();
            m_StandardMageData = new List<float>();
            m_StandardAveData = new List<float>();
            m_CalibrateSourceData = new List<float>();
            m_CalibrateMageData = new List<float>();
            m_CalibrateAveData = new List<float>();
            m_CalibratePlusData = new List<float>();
            m_SignalInfo = new SignalInfo();
        }


        // 得到SignalInfo
        public SignalInfo GetSignalInfo()
        {
            // Returns the owned SignalInfo itself, so edits made through it reach SaveLayOut.
            return m_SignalInfo;
        }


        // 是否存在标校结果信息
        public bool IsExistResult
        {
            get
            {
                // Only the fitted list counts here. A result with raw and Mage data but no fitted
                // data reports false, and after LoadLayOut this is true only if the stored fitted
                // string parsed to at least one number.
                return m_CalibratePlusData.Count > 0;
            }
        }

        // 设置StartFreq
        public void SetStartFreq(float freq)
        {
            m_StartFreq = freq;
        }

        // 得到StartFreq
        public float GetStartFreq()
        {
            return m_StartFreq;
        }

        // 设置EndFreq
        public void SetEndFreq(float freq)
        {
            m_EndFreq = freq;
        }

        //得到EndFreq
        public float GetEndFreq()
        {
            return m_EndFreq;
        }

        // 设置CountNum
        public void SetCountNum(int countNum)
        {
            m_CountNum = countNum;
        }

        //得到CountNum
        public int GetCountNum()
        {
            return m_CountNum;
        }

        // 设置Mage
        public void SetMage(float amp)
        {
            m_Mage = amp;
        }

        // 得到Mage
        public float GetMage()
        {
            return m_Mage;
        }

        // 设置DataCount
        public void SetDataCount(int dataCount)
        {
            m_DataCount = dataCount;
        }

        // 得到DataCount
        public int GetDataCount()
        {
            return m_DataCount;
        }

        // 设置ResFreq
        public void SetResFreq(float freq)
        {
            m_ResFreq = freq;
        }

        // 得到ResFreq
        public float GetResFreq()
        {
            return m_ResFreq;
        }


        // 设置ResMage
        public void SetResMage(float mage)
        {
            m_ResMage = mage;
        }

        // 得到ResMage
        public float GetResMage()
        {
            return m_ResMage;
        }

        public void SetResResonanceFreq(float resResonanceFreq)
        {
            m_ResResonanceFreq = resResonanceFreq;
        }

        // 得到ResResonaceFreq
        public float GetResResonanceFreq()
        {
            return m_ResResonanceFreq;
        }

        // 设置ResDb
        public void SetResDB(float db)
        {
            m_ResDb = db;
        }

        // 得到ResDb
        public float GetResDB()
        {
            return m_ResDb;
        }


        // 填充标准传感器原始数据
        public void FillStandardSourceData(List<float> lst)
        {
            // Clear then AddRange copies the values, so the caller may reuse lst afterwards. A
            // null lst throws from AddRange after the old contents are already gone, and every
            // other Fill method behaves the same way.
            m_StandardSourceData.Clear();
            m_StandardSourceData.AddRange(lst);
        }

        // 得到标准传感器原始数据
        public List<float> GetStandardSourceData()
        {
            // Returns a new list on each call, so changes to it do not reach this result; this
            // applies to all seven Get methods.
            return new List<float>(m_StandardSourceData);
        }


        // 填充标准传感器位移数据
        public void FillStandardMageData(List<float> lst)
        {
            m_StandardMageData.Clear();
            m_StandardMageData.AddRange(lst);
        }

        // 得到标准传感器位移数据
        public List<float> GetStandardMageData()
        {
            return new List<float>(m_StandardMageData);
        }


        // 填充标准传感器(上次的位移值 + 本次的位移值) / 2 得到的数据
        public void FillStandardAveData(List<float> lst)
        {
            m_StandardAveData.Clear();
            m_StandardAveData.AddRange(lst);
        }

        // 得到标准传感器(上次的位移值 + 本次的位移值) / 2 得到的数据
        public List<float> GetStandardAveData()
        {
            return new List<float>(m_StandardAveData);
        }


        // 填充被标校传感器原始数据
        public void FillCalibrateSourceData(List<float> lst)
        {
            m_CalibrateSourceData.Clear();
            m_CalibrateSourceData.AddRange(lst);
        }

        // 得到被标校传感器原始数据
        public List<float> GetCalibrateSourceData()
        {
            return new List<float>(m_CalibrateSourceData);
        }


        // 填充被标校传感器位移数据
        public void FillCalibrateMageData(List<float> lst)
        {
            m_CalibrateMageData.Clear();
            m_CalibrateMageData.AddRange(lst);
        }

        // 得到被标校传感器位移数据
        public List<float> GetCalibrateMageData()
        {
            return new List<float>(m_CalibrateMageData);
        }


        // 填充被标校传感器(上次的位移值 + 本次的位移值) / 2 得到的数据
        public void FillCalibrateAveData(List<float> lst)
        {
            m_CalibrateAveData.Clear();
            m_CalibrateAveData.AddRange(lst);
        }

        // 得到被标校传感器(上次的位移值 + 本次的位移值) / 2 得到的数据
        public List<float> GetCalibrateAveData()
        {
            return new List<float>(m_CalibrateAveData);
        }


        // 填充 标准传感器的位移数据 + 被标校传感器的位移数据)  拟合后得到的数据
        public void FillCalibratePlusData(List<float> lst)
        {
            m_CalibratePlusData.Clear();
            m_CalibratePlusData.AddRange(lst);
        }


        // 得到(标准传感器的位移数据 + 被标校传感器的位移数据) 拟合后得到的数据
        public List<float> GetCalibratePlusData()
        {
            return new List<float>(m_CalibratePlusData);
        }


        // 保存ResonanceFreqResult
        public void SaveLayOut(XmlElement sensorParamNode)
        {
            // SignalInfo writes into the same element first, so its child names share the element
            // with the ones added below.
            m_SignalInfo.SaveLayOut(sensorParamNode);
            // Each scalar is written under its own constant name, and LoadLayOut reads it back
            // with that same name.
            ExtFun.AddChild(sensorParamNode, XML_StartFreq, m_StartFreq);
            ExtFun.AddChild(sensorParamNode, XML_EndFreq, m_EndFreq);
            ExtFun.AddChild(sensorParamNode, XML_CountNum, m_CountNum);
            ExtFun.AddChild(sensorParamNode, XML_Mage, m_Mage);
            ExtFun.AddChild(sensorParamNode, XML_DataCount, m_DataCount);
            ExtFun.AddChild(sensorParamNode, XML_ResMage, m_ResMage);
            ExtFun.AddChild(sensorParamNode, XML_ResFreq, m_ResFreq);
            ExtFun.AddChild(sensorParamNode, XML_ResResonanceFreq, m_ResResonanceFreq);
            ExtFun.AddChild(sensorParamNode, XML_ResDb, m_ResDb);

            // 标准传感器原始数据
            String strContext = "";
            // Joins the list with commas and no trailing comma. For example, [1.5, 2, 0.25]
            // becomes "1.5,2,0.25", and an empty list becomes an empty string, which LoadLayOut
            // turns back into an empty list.
            for (int i = 0; i < m_StandardSourceData.Count; i++)
            {
                // InvariantCulture keeps '.' as the decimal point, so a comma inside a number can
                // never be confused with the list separator when LoadLayOut splits the text.
                strContext += m_StandardSourceData[i].ToString(CultureInfo.InvariantCulture);
                // The separator is added after every element except the one at index Count - 1, so
                // a list of n values gets n - 1 commas and a single value is written alone.
                if (i != m_StandardSourceData.Count - 1)
                {
                    strContext += ",";
                }
            }
            ExtFun.AddChild(sensorParamNode, XML_StandardSourceData, strContext);

            // 标准传感器位移数据
            strContext = "";
            // The Mage list is joined in the same way; its length is not stored, and on load it
            // follows from the number of pieces that parse.
            for (int i = 0; i < m_StandardMageData.Count; i++)
            {
                strContext += m_StandardMageData[i].ToString(CultureInfo.InvariantCulture);
                if (i != m_StandardMageData.Count - 1)
                {
                    strContext += ",";
                }
            }
            ExtFun.AddChild(sensorParamNode, XML_StandardMageData, strContext);

            // 标准传感器(上次的位移值 + 本次的位移值) / 2 得到的数据
            strContext = "";
            // The averaged standard list uses the same join, so its values round-trip through the
            // same invariant text form.
            for (int i = 0; i < m_StandardAveData.Count; i++)
            {
                strContext += m_StandardAveData[i].ToString(CultureInfo.InvariantCulture);
                if (i != m_StandardAveData.Count - 1)
                {
                    strContext += ",";
                }
            }
            ExtFun.AddChild(sensorParamNode, XML_StandardAveData, strContext);

            // 被标校传感器原始数据
            strContext = "";
            // The raw calibrated-sensor data is joined the same way under its own element name,
            // which LoadLayOut must read back with the same constant.
            for (int i = 0; i < m_CalibrateSourceData.Count; i++)
            {
                strContext += m_CalibrateSourceData[i].ToString(CultureInfo.InvariantCulture);
                if (i != m_CalibrateSourceData.Count - 1)
                {
                    strContext += ",";
                }
            }
            ExtFun.AddChild(sensorParamNode, XML_CalibrateSourceData, strContext);

            // 被标校传感器位移数据
            strContext = "";
            // The calibrated Mage list follows the same format; string concatenation in this loop
            // builds a new string for each value.
            for (int i = 0; i < m_CalibrateMageData.Count; i++)
            {
                strContext += m_CalibrateMageData[i].ToString(CultureInfo.InvariantCulture);
                if (i != m_CalibrateMageData.Count - 1)
                {
                    strContext += ",";
                }
            }
            ExtFun.AddChild(sensorParamNode, XML_CalibrateMageData, strContext);

            // 被标校传感器(上次的位移值 + 本次的位移值) / 2 得到的数据
            strContext = "";
            // The calibrated averaged list is joined the same way, for example [0.1, 0.2] becomes
            // "0.1,0.2".
            for (int i = 0; i < m_CalibrateAveData.Count; i++)
            {
                strContext += m_CalibrateAveData[i].ToString(CultureInfo.InvariantCulture);
                if (i != m_CalibrateAveData.Count - 1)
                {
                    strContext += ",";
                }
            }
            ExtFun.AddChild(sensorParamNode, XML_CalibrateAveData, strContext);

            // 标准传感器的位移数据 + 被标校传感器的位移数据) 拟合后得到的数据
            strContext = "";
            // The fitted list is written last; after a reload its count alone decides
            // IsExistResult.
            for (int i = 0; i < m_CalibratePlusData.Count; i++)
            {
                strContext += m_CalibratePlusData[i].ToString(CultureInfo.InvariantCulture);
                if (i != m_CalibratePlusData.Count - 1)
                {
                    strContext += ",";
                }
            }
            ExtFun.AddChild(sensorParamNode, XML_CalibratePlusData, strContext);

        }

        // 加载ResonanceFreqResult
        public void LoadLayOut(XmlNode node)
        {
            // Reads in the order SaveLayOut wrote, starting with SignalInfo from the same node.
            m_SignalInfo.LoadLayOut(node);
            ExtFun.GetValue(node, XML_StartFreq, ref m_StartFreq);

            ExtFun.GetValue(node, XML_EndFreq, ref m_EndFreq);

            ExtFun.GetValue(node, XML_CountNum, ref m_CountNum);

            ExtFun.GetValue(node, XML_Mage, ref m_Mage);

            ExtFun.GetValue(node, XML_DataCount, ref m_DataCount);

            ExtFun.GetValue(node, XML_ResMage, ref m_ResMage);

            ExtFun.GetValue(node, XML_ResFreq, ref m_ResFreq);


            ExtFun.GetValue(node, XML_ResResonanceFreq, ref m_ResResonanceFreq);


            ExtFun.GetValue(node, XML_ResDb, ref m_ResDb);

            // 标准传感器原始数据

            String strContext = "";

            // strContext starts empty, so if nothing is stored under this name the list ends up
            // empty.
            ExtFun.GetValue(node, XML_StandardSourceData, ref strContext);
            // The list is cleared before parsing, so null or empty text loads as an empty list
            // instead of keeping older samples.
            m_StandardSourceData.Clear();
            if (!string.IsNullOrEmpty(strContext))
            {
                // The text is split on ',' and each piece is parsed with the invariant culture,
                // which mirrors how SaveLayOut wrote it.
                String[] nums = strContext.Split(',');
                foreach (String str in nums)
                {
                    // The 0 start value is never added, because a piece that fails to parse is
                    // skipped rather than stored.
                    float result = 0;
                    // Pieces that do not parse are dropped without error, so the loaded list can
                    // be shorter than the saved one. For example, "1.5,,2" loads as [1.5, 2].
                    if (float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                    {
                        m_StandardSourceData.Add(result);
                    }
                }
            }


            // 标准传感器位移数据
            strContext = "";
            // strContext is reset before each read, so text left over from the previous list
            // cannot be parsed into this one if nothing is stored under this name.
            ExtFun.GetValue(node, XML_StandardMageData, ref strContext);
            m_StandardMageData.Clear();
            if (!string.IsNullOrEmpty(strContext))
            {
                String[] nums = strContext.Split(',');
                foreach (String str in nums)
                {
                    float result = 0;
                    // NumberStyles.Float accepts surrounding spaces, a leading sign, a decimal
                    // point and an exponent, so " -3.2e-1" parses as -0.32. It does not accept
                    // thousands separators.
                    if (float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                    {
                        m_StandardMageData.Add(result);
                    }
                }
            }

            // 标准传感器(上次的位移值 + 本次的位移值) / 2 得到的数据
            strContext = "";
            ExtFun.GetValue(node, XML_StandardAveData, ref strContext);

            // The averaged standard list is cleared only after its text is read, but before any
            // parsing, so it never mixes old and new values.
            m_StandardAveData.Clear();
            if (!string.IsNullOrEmpty(strContext))
            {
                String[] nums = strContext.Split(',');
                foreach (String str in nums)
                {
                    float result = 0;
                    if (float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                    {
                        m_StandardAveData.Add(result);
                    }
                }
            }

            // 被标校传感器原始数据
            strContext = "";
            ExtFun.GetValue(node, XML_CalibrateSourceData, ref strContext);
            // The raw calibrated data follows the same clear-then-parse rule as the standard
            // lists.
            m_CalibrateSourceData.Clear();
            if (!string.IsNullOrEmpty(strContext))
            {
                String[] nums = strContext.Split(',');
                foreach (String str in nums)
                {
                    float result = 0;
                    if (float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                    {
                        m_CalibrateSourceData.Add(result);
                    }
                }
            }


            // 被标校传感器位移数据
            strContext = "";
            ExtFun.GetValue(node, XML_CalibrateMageData, ref strContext);
            m_CalibrateMageData.Clear();
            if (!string.IsNullOrEmpty(strContext))
            {
                String[] nums = strContext.Split(',');
                foreach (String str in nums)
                {
                    float result = 0;
                    // A failed parse is skipped here as well, so malformed entries simply
                    // disappear from the calibrated Mage list.
                    if (float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                        m_CalibrateMageData.Add(result);
                }
            }

            // 被标校传感器(上次的位移值 + 本次的位移值) / 2 得到的数据
            strContext = "";
            ExtFun.GetValue(node, XML_CalibrateAveData, ref strContext);

            // Same pattern for the calibrated averaged list: null or empty text leaves it empty.
            m_CalibrateAveData.Clear();
            if (!string.IsNullOrEmpty(strContext))
            {
                String[] nums = strContext.Split(',');
                foreach (String str in nums)
                {
                    float result = 0;
                    if (float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                    {
                        m_CalibrateAveData.Add(result);
                    }
                }
            }

            // 标准传感器的位移数据 + 被标校传感器的位移数据) 拟合后得到的数据
            strContext = "";
            ExtFun.GetValue(node, XML_CalibratePlusData, ref strContext);
            // The fitted list is cleared even when nothing is stored, so IsExistResult becomes
            // false for a result saved without fitted data.
            m_CalibratePlusData.Clear();

            if (!string.IsNullOrEmpty(strContext))
            {
                String[] nums = strContext.Split(',');
                foreach (String str in nums)
                {
                    float result = 0;
                    // If every piece fails to parse, the list stays empty and IsExistResult is
                    // false even though the element held text.
                    if (float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                        m_CalibratePlusData.Add(result);
                }
            }
        }
    }
}
