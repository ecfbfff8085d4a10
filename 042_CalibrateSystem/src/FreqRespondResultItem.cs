/*
 * Holds one measured point of a frequency response: its frequency, four text values (Amp,
 * Sensitive, PhaseDiffer, RespondResult), a SignalInfo, and four float sample lists for the
 * standard and calibrated sources, each paired with an FFT list. FreqRespondResult creates these
 * points, orders them by GetFreq and serializes them. The Fill methods and getters copy the sample
 * lists in both directions, so callers never share them with the item, while GetSignalInfo hands
 * out the live SignalInfo. SaveLayOut and LoadLayOut handle one element in the same order: signal
 * info, then the scalar fields, then the four lists through ResultData.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace CalibrateSystem
{
    public class FreqRespondResultItem
    {
        /// <summary>
        /// Public because FreqRespondResult uses it both to create each point element on save and
        /// to select those elements on load.
        /// </summary>
        public const string Xml_FreqRespondResultItem = "Item";

        /// <summary>
        /// Child names for the scalar fields and sample lists; they sit in the same element as
        /// whatever SignalInfo writes, and saved files depend on them staying unchanged.
        /// </summary>
        const string Xml_Freq = "Freq";
        const string Xml_Amp = "Amp";
        const string Xml_Sensitive = "Sensitive";
        const string Xml_PhaseDiffer = "PhaseDiffer";
        const string Xml_RespondResult = "RespondResult";
        const string Xml_StandardSourceData = "StandardSourceData";
        const string Xml_StandardSourceFFTData = "StandardSourceFFTData";
        const string Xml_CalibrateSourceData = "CalibrateSourceData";
        const string Xml_CalibrateSourceFFTData = "CalibrateSourceFFTData";

        /// <summary>
        /// FreqRespondResult.Sort orders points by this value.
        /// </summary>
        float m_Freq;           //频率
        /// <summary>
        /// The string fields start as null, because the constructor only creates the lists and the
        /// SignalInfo and the class has no Reset.
        /// </summary>
        string m_Amp;           //幅值
        string m_Sensitive;     //灵敏度
        string m_PhaseDiffer;   //相位差
        /// <summary>
        /// Kept as text and set only by SetRespondResult or LoadLayOut; the static
        /// GetRespondResult(float) computes a decibel figure but does not write this field.
        /// </summary>
        string m_RespondResult; //分贝值
        List<float> m_StandardSourceData;   //标准源数据
        List<float> m_StandardSourceFFTData;//标准源FFT数据
        List<float> m_CalibrateSourceData;  //校准源数据
        List<float> m_CalibrateSourceFFTData;//校准FFT数据

        /// <summary>
        /// Created once and never replaced; GetSignalInfo returns this instance, so changes made
        /// through it are saved with the item.
        /// </summary>
        SignalInfo m_SignalInfo;            //测试信号信息

        public FreqRespondResultItem()
        {
            m_SignalInfo = new SignalInfo();
            m_StandardSourceData = new List<float>();
            m_StandardSourceFFTData = new List<float>();
            m_CalibrateSourceData = new List<float>();
            m_CalibrateSourceFFTData = new List<float>();
        }

        /// <summary>
        /// 通过响应结果获取分贝
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static float GetRespondResult(float value)
        {
            // Math.Log10 gives negative infinity for 0 and NaN for negative input, so non-positive
            // values are mapped to 0 instead.
            if (value <= 0)
                return 0;
            // 20·log10 conversion: 10 gives 20, 1 gives 0, 0.5 gives about -6.02; a result of 0
            // therefore comes both from an input of 1 and from the guarded case.
            return (float)(20 * Math.Log10(value));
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
        /// 设置幅值频率点
        /// </summary>
        /// <param name="freq"></param>
        public void SetFreq(float freq)
        {
            m_Freq = freq;
        }

        /// <summary>
        /// 获取幅值频率点
        /// </summary>
        /// <returns></returns>
        public float GetFreq()
        {
            return m_Freq;
        }

        /// <summary>
        /// 设置幅值
        /// </summary>
        /// <param name="amp"></param>
        public void SetAmp(string amp)
        {
            m_Amp = amp;
        }

        /// <summary>
        /// 获取幅值
        /// </summary>
        /// <returns></returns>
        public string GetAmp()
        {
            return m_Amp;
        }

        /// <summary>
        /// 设置灵敏度
        /// </summary>
        /// <param name="Sensitive"></param>
        public void SetSensitive(string Sensitive)
        {
            m_Sensitive = Sensitive;
        }

        /// <summary>
        /// 获取灵敏度
        /// </summary>
        /// <returns></returns>
        public string GetSensitive()
        {
            return m_Sensitive;
        }

        /// <summary>
        /// 设置相位差
        /// </summary>
        /// <param name="phaseDiffer"></param>
        public void SetPhaseDiffer(string phaseDiffer)
        {
            m_PhaseDiffer = phaseDiffer;
        }

        /// <summary>
        /// 获取相位差
        /// </summary>
        /// <returns></returns>
        public string GetPhaseDiffer()
        {
            return m_PhaseDiffer;
        }

        /// <summary>
        /// 设置响应结果
        /// </summary>
        /// <param name="respondResult"></param>
        public void SetRespondResult(string respondResult)
        {
            m_RespondResult = respondResult;
        }

        /// <summary>
        /// 获取响应结果
        /// </summary>
        /// <returns></returns>
        public string GetRespondResult()
        {
            return m_RespondResult;
        }

        /// <summary>
        /// 获取 标准源数据
        /// </summary>
        /// <returns></returns>
        public List<float> GetStandardSourceData()
        {
            // Returns a new list, so the caller can change it without touching the stored samples;
            // the other three getters work the same way.
            return new List<float>(m_StandardSourceData);
        }

        /// <summary>
        /// 设置 标准源数据
        /// </summary>
        /// <param name="lst"></param>
        public void FillStandardSourceData(List<float> lst)
        {
            // Clears the list and then copies the caller's values, so later changes to lst do not
            // reach the item; a null lst makes AddRange throw after the list has already been
            // emptied.
            m_StandardSourceData.Clear();
            m_StandardSourceData.AddRange(lst);
        }

        /// <summary>
        /// 获取 标准源FFT数据
        /// </summary>
        /// <returns></returns>
        public List<float> GetStandardSourceFFTData()
        {
            return new List<float>(m_StandardSourceFFTData);
        }

        /// <summary>
        /// 设置 标准源FFT数据
        /// </summary>
        /// <param name="lst"></param>
        public void FillStandardSourceFFTData(List<float> lst)
        {
            m_StandardSourceFFTData.Clear();
            m_StandardSourceFFTData.AddRange(lst);
        }

        /// <summary>
        /// 获取 校准源数据
        /// </summary>
        /// <returns></returns>
        public List<float> GetCalibrateSourceData()
        {
            return new List<float>(m_CalibrateSourceData);
        }

        /// <summary>
        /// 设置  校准源数据
        /// </summary>
        /// <param name="lst"></param>
        public void FillCalibrateSourceData(List<float> lst)
        {
            m_CalibrateSourceData.Clear();
            m_CalibrateSourceData.AddRange(lst);
        }

        /// <summary>
        /// 获取 校准源FFT数据
        /// </summary>
        /// <returns></returns>
        public List<float> GetCalibrateSourceFFTData()
        {
            return new List<float>(m_CalibrateSourceFFTData);
        }

        /// <summary>
        /// 设置  校准源FFT数据
        /// </summary>
        /// <param name="lst"></param>
        public void FillCalibrateSourceFFTData(List<float> lst)
        {
            m_CalibrateSourceFFTData.Clear();
            m_CalibrateSourceFFTData.AddRange(lst);
        }

        /// <summary>
        /// 保存属性
        /// </summary>
        /// <param name="element"></param>
        public void SaveLayOut(XmlElement element)
        {
            // SignalInfo writes into the same element first, the fields below are added next to
            // its output, and LoadLayOut reads them back in the same order.
            m_SignalInfo.SaveLayOut(element);

            ObdeVio.ExtFun.AddChild(element, Xml_Freq, m_Freq);
            ObdeVio.ExtFun.AddChild(element, Xml_Amp, m_Amp);
            ObdeVio.ExtFun.AddChild(element, Xml_Sensitive, m_Sensitive);
            ObdeVio.ExtFun.AddChild(element, Xml_PhaseDiffer, m_PhaseDiffer);
            ObdeVio.ExtFun.AddChild(element, Xml_RespondResult, m_RespondResult);

            // Each sample list goes through ResultData.SaveData under its own child name and is
            // paired with ResultData.FillData on load.
            ResultData.SaveData(element, Xml_StandardSourceData, m_StandardSourceData);
            ResultData.SaveData(element, Xml_StandardSourceFFTData, m_StandardSourceFFTData);
            ResultData.SaveData(element, Xml_CalibrateSourceData, m_CalibrateSourceData);
            ResultData.SaveData(element, Xml_CalibrateSourceFFTData, m_CalibrateSourceFFTData);
        }

        /// <summary>
        /// 读取属性
        /// </summary>
        /// <param name="node"></param>
        public void LoadLayOut(XmlNode node)
        {
            m_SignalInfo.LoadLayOut(node);

            // Fields go by ref, so ObdeVio.ExtFun.GetValue can write each one directly, typed as
            // float or string to match what was saved.
            ObdeVio.ExtFun.GetValue(node, Xml_Freq, ref m_Freq);
            ObdeVio.ExtFun.GetValue(node, Xml_Amp, ref m_Amp);
            ObdeVio.ExtFun.GetValue(node, Xml_Sensitive, ref m_Sensitive);
            ObdeVio.ExtFun.GetValue(node, Xml_PhaseDiffer, ref m_PhaseDiffer);
            ObdeVio.ExtFun.GetValue(node, Xml_RespondResult, ref m_RespondResult);

            // The lists go by ref, so FillData may replace the list objects themselves; lists
            // handed out earlier are copies and are not affected either way.
            ResultData.FillData(node, Xml_StandardSourceData, ref m_StandardSourceData);
            ResultData.FillData(node, Xml_StandardSourceFFTData, ref m_StandardSourceFFTData);
            ResultData.FillData(node, Xml_CalibrateSourceData, ref m_CalibrateSourceData);
            ResultData.FillData(node, Xml_CalibrateSourceFFTData, ref m_CalibrateSourceFFTData);
        }
    }
}
