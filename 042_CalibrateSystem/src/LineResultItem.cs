/*
 * Holds one sensitivity-calibration result: the signal info; the input, output, linearity and
 * sensitivity values; and raw and FFT sample lists for the standard and calibrated sensors. Input,
 * output and linearity are kept as text made from floats, while sensitivity stays a float. Fill
 * methods copy lists in and Get methods copy them out, so callers never share the internal lists.
 * SaveLayOut and LoadLayOut write and read everything as children of one XML element: SignalInfo
 * first, then the scalars, then the four sample lists through ResultData.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Algorithm;
using Channel;
using ObdeVio;

namespace CalibrateSystem
{
    /// <summary>
    /// 灵敏度校准相关数据项
    /// </summary>
    public class LineResultItem
    {
        /// <summary>
        /// Public, unlike the other names, so code outside this class can refer to the element name
        /// for this item.
        /// </summary>
        public const string Xml_LineResultItem = "LineResultItem";
        const string Xml_CaliSignalName = "CaliSignalName";
        const string Xml_CaliSampleFreq = "CaliSampleFreq";
        const string Xml_StandardSignalName = "StandardSignalName";
        const string Xml_StandardSampleFreq = "StandardSampleFreq";
        const string Xml_Input = "Input";
        const string Xml_OutPut = "OutPut";
        const string Xml_Sensitivity = "Sensitivity";
        const string Xml_Linear = "Linear";
        const string Xml_StandardSourceData = "StandardSourceData";
        const string Xml_StandardSourceFFTData = "StandardSourceFFTData";
        const string Xml_CalibrateSourceData = "CalibrateSourceData";
        const string Xml_CalibrateSourceFFTData = "CalibrateSourceFFTData";

        String m_Input;
        String m_OutPut;
        float m_Sensitivity;
        String m_Linear;
        List<float> m_StandardSourceData;
        List<float> m_StandardSourceFFTData;
        List<float> m_CalibrateSourceData;
        List<float> m_CalibrateSourceFFTData;
        SignalInfo m_SignalInfo;
        public LineResultItem()
        {
            m_SignalInfo = new SignalInfo();
            m_StandardSourceData = new List<float>();
            m_StandardSourceFFTData = new List<float>();
            m_CalibrateSourceData = new List<float>();
            m_CalibrateSourceFFTData = new List<float>();

        }

        /// <summary>
        /// Returns the owned SignalInfo itself rather than a copy, so edits made through it are
        /// what SaveLayOut writes.
        /// </summary>
        public SignalInfo GetSignalInfo()
        {
            return m_SignalInfo;
        }
       
       

        public void SetInput(float input)
        {
            // ToString() with no arguments formats with the current culture, so the stored text
            // for 0.5 is "0.5" or "0,5" depending on the culture when the call runs.
            m_Input = input.ToString();
        }

        public String GetInput()
        {
            return m_Input;
        }

        public void SetOutPut(float outPut)
        {
            m_OutPut = outPut.ToString();
        }

        public String GetOutPut()
        {
            return m_OutPut;
        }
        public void SetSensitivity(float sensitivity)
        {
            // Sensitivity is the only value of the four kept as a float, and it is passed to
            // ExtFun.AddChild as a float rather than as text.
            m_Sensitivity = sensitivity;
        }

        public float GetSensitivity()
        {
            return m_Sensitivity;
        }

        public void SetLinear(float linear)
        {
            m_Linear = linear.ToString();
        }

        public String GetLinear()
        {
            return m_Linear;
        }

        public List<float> GetStandardSourceData()
        {
            // Builds a fresh list on each call, so editing the returned list never changes the
            // stored samples; the other three getters do the same.
            return new List<float>(m_StandardSourceData);
        }

        public void FillStandardSourceData(List<float> lst)
        {
            // Clear then AddRange copies the values instead of keeping the caller's list, so later
            // changes to lst are not seen here. A null lst makes AddRange throw after the stored
            // list has already been cleared.
            m_StandardSourceData.Clear();
            m_StandardSourceData.AddRange(lst);
        }

        public List<float> GetStandardSourceFFTData()
        {
            return new List<float>(m_StandardSourceFFTData);
        }


        public void FillStandardSourceFFTData(List<float> lst)
        {
            m_StandardSourceFFTData.Clear();
            m_StandardSourceFFTData.AddRange(lst);
        }

        public List<float> GetCalibrateSourceData()
        {
            return new List<float>(m_CalibrateSourceData);
        }

        public void FillCalibrateSourceData(List<float> lst)
        {
            m_CalibrateSourceData.Clear();
            m_CalibrateSourceData.AddRange(lst);
        }

        public List<float> GetCalibrateSourceFFTData()
        {
            return new List<float>(m_CalibrateSourceFFTData);
        }

        public void FillCalibrateSourceFFTData(List<float> lst)
        {
            m_CalibrateSourceFFTData.Clear();
            m_CalibrateSourceFFTData.AddRange(lst);
        }


        public void SaveLayOut(XmlElement element)
        {
            // SignalInfo writes into the same element as the fields below, so its child names sit
            // beside Input, OutPut and the rest.
            m_SignalInfo.SaveLayOut(element);
            ExtFun.AddChild(element, Xml_Input, m_Input);
            ExtFun.AddChild(element, Xml_OutPut, m_OutPut);
            ExtFun.AddChild(element, Xml_Linear, m_Linear);
            ExtFun.AddChild(element, Xml_Sensitivity, m_Sensitivity);
            ResultData.SaveData(element, Xml_StandardSourceData, m_StandardSourceData);
            ResultData.SaveData(element, Xml_StandardSourceFFTData, m_StandardSourceFFTData);
            ResultData.SaveData(element,Xml_CalibrateSourceData, m_CalibrateSourceData);
            ResultData.SaveData(element, Xml_CalibrateSourceFFTData, m_CalibrateSourceFFTData);

        }

        public void LoadLayOut(XmlNode node)
        {
            // Reads the values back in the order SaveLayOut wrote them. Input, output and
            // linearity return exactly as the stored text, without being parsed back to floats.
            m_SignalInfo.LoadLayOut(node);
            ExtFun.GetValue(node, Xml_Input, ref m_Input);
            ExtFun.GetValue(node, Xml_OutPut, ref m_OutPut);            
            ExtFun.GetValue(node, Xml_Linear, ref m_Linear);
            ExtFun.GetValue(node, Xml_Sensitivity, ref m_Sensitivity);
            // Each list field is passed by ref, so FillData can fill it in place or assign a
            // different list to the field.
            ResultData.FillData(node, Xml_StandardSourceData, ref m_StandardSourceData);
            ResultData.FillData(node, Xml_StandardSourceFFTData, ref m_StandardSourceFFTData);
            ResultData.FillData(node, Xml_CalibrateSourceData, ref m_CalibrateSourceData);
            ResultData.FillData(node, Xml_CalibrateSourceFFTData, ref m_CalibrateSourceFFTData);
            
        }
       
    }
}
