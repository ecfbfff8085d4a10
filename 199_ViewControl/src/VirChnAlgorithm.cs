/*
 * Keeps virtual channels whose values are computed by a math expression over other signals, and
 * saves them as layout text and loads them back. VirChnAlgorithm holds the expressions, the input
 * signals, and the subset the expression needs, matched by serial number and signal type. It also
 * holds an output statistics signal created at construction. CalResult passes one value per needed
 * signal to the calculation unit and stores the results in that output signal. VirChnGroup owns a
 * list of these channels and forwards resets and removal checks to them. It writes all channels as
 * one '#'-separated line and reads that line back in two passes, so channels can use each other's
 * outputs as inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using DHCompute;
using System.IO;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// 虚拟通道算法,用于每一个虚拟通道
    /// </summary>
    public class VirChnAlgorithm
    {
        /// <summary>
        /// 数学表达式,如001,002
        /// </summary>
        private string m_MathExpress;
        /// <summary>
        /// UI表达式,如CHAN1,CHAN2
        /// </summary>
        private string m_UIExpress;
        /// <summary>
        /// 虚拟通道信号
        /// </summary>
        private Signal m_VirSignal;
        /// <summary>
        /// 输入信号
        /// </summary>
        private List<Signal> m_lstInputSignal;
        /// <summary>
        /// 计算信号
        /// </summary>
        private List<Signal> m_lstCalSignal;
        /// <summary>
        /// 运算单元
        /// </summary>
        private CalUnit m_calunit;

        /// <summary>
        /// 构造
        /// </summary>
        public VirChnAlgorithm()
        {
            // Expressions stay empty until AnalysisInput or LoadLayOut supplies them.
            m_MathExpress = "";
            m_UIExpress = "";
            m_lstInputSignal = new List<Signal>();
            m_lstCalSignal = new List<Signal>();
            m_calunit = new CalUnit();
            // Each instance gets its own output signal with a fresh GUID serial; LoadVirSignal can
            // later overwrite that serial and the name.
            m_VirSignal = CreateStatSignal();
        }
        /// <summary>
        /// 获取计算信号,返回的是一个副本
        /// </summary>
        /// <returns></returns>
        public List<Signal> GetCalSignal()
        {
            // Callers get a copy of the list, so adding to or removing from it does not change
            // this channel.
            return new List<Signal>(m_lstCalSignal);
        }

        /// <summary>
        /// 获取统计信号,虚拟通道
        /// </summary>
        /// <returns></returns>
        public Signal GetVirSignal()
        {
            return m_VirSignal;
        }
        /// <summary>
        /// 获取UI字符串
        /// </summary>
        /// <returns></returns>
        public string GetUIString()
        {
            return m_UIExpress;
        }
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSucess
        {
            get
            {
                // True only after Run has matched every signal the expression needs. An expression
                // that needs no signals therefore also leaves this false, and CalResult then does
                // nothing.
                return m_lstCalSignal.Count > 0;
            }
        }
        /// <summary>
        /// 解析输入信号
        /// </summary>
        /// <param name="lstInput">输入所需要的通道信息,包含文件通道号</param>
        /// <param name="strMath">计算公式</param>
        /// <param name="strUIExpress">UI公式</param>
        /// <returns></returns>
        public void AnalysisInput(List<Signal> lstInput, string strMath,string strUIExpress)
        {
            // Inputs are copied element by element, so later changes to the caller's list do not
            // affect this channel.
            m_lstInputSignal.Clear();
            foreach (Signal signal in lstInput)//一样的存进去
            {
                m_lstInputSignal.Add(signal);
            }
            m_MathExpress = strMath;
            m_UIExpress = strUIExpress;
            Run();
        }

        private void Run()
        {
            // Old matches are dropped first, so a failed parse never leaves signals from an
            // earlier expression behind.
            m_lstCalSignal.Clear();
            //填充数据
            m_calunit.SetBackString(m_MathExpress);
            // The success flag is read from the calculation unit after it has parsed the
            // expression.
            bool bRes = m_calunit.m_IsSuccee;
            if(bRes)
            {
                //寻找需要的信号
                foreach (KeyValuePair<string, int> kp  in m_calunit.m_dictSignal)
                {
                    Signal FindSignal = null;
                    for (int i = 0; i < m_lstInputSignal.Count; i++)
                    {
                        // A match needs both the serial number and the type to agree; the first
                        // matching input wins.
                        if (m_lstInputSignal[i].GetSerialNumber() == kp.Key && m_lstInputSignal[i].GetSignalType() == kp.Value)
                        {
                            FindSignal = m_lstInputSignal[i];
                            break;
                        }
                    }
                    // One unresolved signal fails the whole expression.
                    if (FindSignal == null)//没有找到就失败退出
                    {
                        bRes = false;
                        break;
                    }
                    else
                    {
                        m_lstCalSignal.Add(FindSignal);
                    }
                }
            }
            // On failure the inputs are also cleared, so GetLayOutString saves no inputs for this
            // channel, though the expression strings are kept.
            if (bRes == false)//解析失败
            {
                m_lstInputSignal.Clear();
                m_lstCalSignal.Clear();
            }
        }
        /// <summary>
        /// 创建统计信号
        /// </summary>
        /// <returns></returns>
        private static Signal CreateStatSignal()
        {
            Signal signal = new Signal();
            signal.ChangeSignalName("VirChn");
            signal.GetAttri().m_StateValid = 0;//统计信号无状态
            signal.SetMacAndChnID(0,0,0,0,0);//设备号
            signal.SetColor(System.Drawing.Color.Red.ToArgb());
            signal.SetMaxMinCoordValue(10000, -10000);//设置最大最小坐标值
            signal.SetSignalType(SIGNALTYPE.SIGNALTYPE_VIRCHN);
            signal.SetSampleFreq(1, 1);//设置采样频率
            signal.SetDataBuffer(new DataBuffer(2));

            // The GUID serial is what layout strings and FindVirAlgorithm use to identify this
            // output signal.
            signal.SetSerialNumber(Guid.NewGuid().ToString());
            signal.SetOnLineStatus(true);
            signal.ChangeReadType(true);
            signal.Reset();
            signal.SetStatBufferSize(1);
            signal.SetXUnit("s");
            return signal;
        }
        /// <summary>
        /// 重置统计缓冲区
        /// </summary>
        public void ResetBuffer()
        {
            // Clears only the output statistics buffer; the expressions and matched inputs stay as
            // they are.
            m_VirSignal.ResetBuffer();
        }

        /// <summary>
        /// 重置信号
        /// </summary>
        public void Reset()
        {
            // Unlike a failed parse, this also clears both expressions. The output signal keeps
            // its serial number and name.
            m_MathExpress = "";
            m_UIExpress = "";
            m_lstInputSignal.Clear();
            m_lstCalSignal.Clear();
        }

        /// <summary>
        /// Compares by reference. If the given signal is any of this channel's inputs, the whole
        /// channel is reset and IsSucess becomes false.
        /// </summary>
        public void CheckSignal(Signal signal)
        {
            bool IsContain = false;
            foreach (Signal item in m_lstInputSignal)
            {
                if (item == signal)
                {
                    IsContain = true;
                    break;
                }
            }
            if (IsContain)
            {
                Reset();
            }
        }

        /// <summary>
        /// 计算结果
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        public void CalResult(List<float> lst)
        {
            if (IsSucess == false)
                return;
            m_calunit.lsSource.Clear();
            for (int i = 0; i < lst.Count; i++)
            {
                // Each value is wrapped as a one-element array, and the data count is set to 1, so
                // the expression is evaluated for a single sample.
                float[] tmp = new float[1];
                tmp[0] = lst[i];
                m_calunit.lsSource.Add(tmp);
            }
            m_calunit.SetDataCount(1);
            float[] result = null;
            // Any exception from the calculation leaves result null, and then nothing is stored.
            try
            {
                result = m_calunit.GetResult();
            }
            catch (Exception)
            {
            }
            if (result == null)
                return;
            for (int i = 0; i < result.Length; i++)
            {
                //统计
                m_VirSignal.SaveStatDataToBuffer(0, 0, result[i], 0,null,false);
            }
        }

        public string GetLayOutString(bool isSaveRealTimeLayOut)
        {
            // Builds "type,serial,type,serial|virSerial|virName|math|ui", for example
            // "3,A,3,B|<guid>|VirChn|<math>|<ui>". The four '|' separators are always written, so
            // LoadLayOut can read fields 0 to 4 even when inputs or expressions are empty.
            string strLayOut = "";
            if (m_lstInputSignal.Count > 0)
            {
                string strSignal = "";
                for (int i = 0; i < m_lstInputSignal.Count; i++)
                {
                    Signal signal = m_lstInputSignal[i];
                    strSignal += signal.GetSignalType() + ",";
                    strSignal += GetSerialNum(signal,isSaveRealTimeLayOut);
                    if (i != m_lstInputSignal.Count - 1)
                    {
                        strSignal += ",";
                    }
                }
                strLayOut += strSignal;
            }
            strLayOut += "|";
            strLayOut += m_VirSignal.GetSerialNumber();
            strLayOut += "|";
            strLayOut += m_VirSignal.GetName();
            strLayOut += "|";
            if (!string.IsNullOrEmpty(m_MathExpress))
            {
                string strMath = m_MathExpress;
                for (int i = 0; i < m_lstInputSignal.Count; i++)
                {
                    string strSerialNum = m_lstInputSignal[i].GetSerialNumber();
                    // Replace changes every occurrence of the input's serial number to the serial
                    // chosen by GetSerialNum, so the saved expression refers to the same signals
                    // as field 0.
                    if (strMath.Contains(strSerialNum))
                    {
                        strMath = strMath.Replace(strSerialNum, GetSerialNum(m_lstInputSignal[i],isSaveRealTimeLayOut));
                    }
                }
                strLayOut += strMath;
            }
            strLayOut += "|";
            if (!string.IsNullOrEmpty(m_UIExpress))
                strLayOut += m_UIExpress;
            return strLayOut;
        }

        /// <summary>
        /// When the real-time layout is not being saved, a real-time signal that has AssicateSignal
        /// set is written under that associated signal's serial number; in all other cases its own
        /// serial is used.
        /// </summary>
        private string GetSerialNum(Signal signal,bool isSaveRealTimeLayOut)
        {
            string strSerialNum = "";
            if (isSaveRealTimeLayOut)
            {
                strSerialNum = signal.GetSerialNumber();
            }
            else
            {
                if (signal.IsRealTime())
                {
                    if (signal.AssicateSignal != null)
                    {
                        strSerialNum = signal.AssicateSignal.GetSerialNumber();
                    }
                    else
                    {
                        strSerialNum = signal.GetSerialNumber();
                    }
                }
                else
                {
                    strSerialNum = signal.GetSerialNumber();
                }
            }
            return strSerialNum;
        }

        /// <summary>
        /// Uses only fields 1 and 2 and restores the output signal's serial and name, so other
        /// channels can find it before inputs are resolved.
        /// </summary>
        public void LoadVirSignal(string str)
        {
            if (string.IsNullOrEmpty(str))
                return;
            string[] strs = str.Split(new char[] { '|' });
            string strSerialNum = strs[1];
            m_VirSignal.SetSerialNumber(strSerialNum);
            string strName = strs[2];
            m_VirSignal.ChangeSignalName(strName);
        }

        /// <summary>
        /// Field 0 holds type and serial pairs, field 3 the math expression and field 4 the UI
        /// expression.
        /// </summary>
        public void LoadLayOut(string str,List<Signal> lstVirSignal,ILookupSignal ILookupSignal)
        {
            if (string.IsNullOrEmpty(str))
                return;
            string[] strs = str.Split(new char[] { '|' });
            List<Signal> lstSignal = new List<Signal>();
            string strSignal = strs[0];//lstSignal;lstSignal.serialnum
            if (!string.IsNullOrEmpty(strSignal))
            {
                string[] strSignals = strSignal.Split(new char[] { ',' });
                // Steps by two because each input takes a type entry followed by a serial entry.
                for (int i = 0; i < strSignals.Length; i += 2)
                {
                    int SignalType = ObdeVio.ExtFun.ToInt(strSignals[i]);
                    Signal findSignal = ILookupSignal.FindSignal(SignalType, strSignals[i + 1]);
                    // Falls back to the given virtual output signals, matching by serial number
                    // only.
                    if (findSignal == null)//可能是虚拟通道
                    {
                        Signal lookupSignal = null;
                        foreach (Signal item in lstVirSignal)
                        {
                            if (item.GetSerialNumber() == strSignals[i + 1])
                            {
                                lookupSignal = item;
                                break;
                            }
                        }
                        findSignal = lookupSignal;
                    }
                    // Inputs that cannot be found are dropped; if the expression needs one of
                    // them, Run then fails.
                    if (findSignal != null)
                    {
                        lstSignal.Add(findSignal);
                    }
                }
            }
            AnalysisInput(lstSignal, strs[3], strs[4]);
        }
    }

    public class VirChnGroup
    {
        private List<VirChnAlgorithm> m_lstVirChnAlgorithm;

        public VirChnGroup()
        {
            m_lstVirChnAlgorithm = new List<VirChnAlgorithm>();
        }

        public void CheckSignal(Signal signal)
        {
            for (int i = 0; i < m_lstVirChnAlgorithm.Count; i++)
            {
                m_lstVirChnAlgorithm[i].CheckSignal(signal);
            }
        }
        public void ClearAllAlgorithm()
        {
            // Remove deletes the first entry each time, so the loop ends once the list is empty,
            // and each channel is reset on the way.
            while (m_lstVirChnAlgorithm.Count > 0)
            {
                Remove(m_lstVirChnAlgorithm[0]);
            }
        }
        public List<VirChnAlgorithm> GetAllAlgs()
        {
            return new List<VirChnAlgorithm>(m_lstVirChnAlgorithm);
        }
        public VirChnAlgorithm AddAlgorithm()
        {
            VirChnAlgorithm alg = new VirChnAlgorithm();
            m_lstVirChnAlgorithm.Add(alg);
            return alg;
        }
        public void Remove(VirChnAlgorithm alg)
        {
            // Reset runs before removal, so any reference to the removed channel that a caller
            // still holds is left cleared.
            alg.Reset();
            m_lstVirChnAlgorithm.Remove(alg);
        }

        /// <summary>
        /// Returns null when no output signal has the given serial.
        /// </summary>
        public VirChnAlgorithm FindVirAlgorithm(string virSignalSeiralNum)
        {
            VirChnAlgorithm virAlg = null;
            foreach (VirChnAlgorithm alg in m_lstVirChnAlgorithm)
            {
                if (alg.GetVirSignal().GetSerialNumber() == virSignalSeiralNum)
                {
                    virAlg = alg;
                    break;
                }
            }
            return virAlg;
        }
        public List<Signal> GetAllVirSignal()
        {
            return GetAllVirSignal(m_lstVirChnAlgorithm);
        }

        /// <summary>
        /// Static so LoadLayOut can collect output signals from channels that are not yet in the
        /// group.
        /// </summary>
        public static List<Signal> GetAllVirSignal(List<VirChnAlgorithm> lst)
        {
            List<Signal> virCalSignals = new List<Signal>();
            foreach (VirChnAlgorithm alg in lst)
            {
                virCalSignals.Add(alg.GetVirSignal());
            }
            return virCalSignals;
        }

        public void ResetBuffer()
        {
            for (int i = 0; i < m_lstVirChnAlgorithm.Count; i++)
            {
                m_lstVirChnAlgorithm[i].ResetBuffer();
            }
        }

        /// <summary>
        /// All channels go on one line joined by '#'; an empty group writes an empty line.
        /// </summary>
        public void SaveLayOut(StreamWriter sw, bool isSaveRealTimeLayOut)
        {
            string strLayOut = "";
            for (int i = 0; i < m_lstVirChnAlgorithm.Count; i++)
            {
                string strCurLayOut = m_lstVirChnAlgorithm[i].GetLayOutString(isSaveRealTimeLayOut);
                strLayOut += strCurLayOut;
                if (i != m_lstVirChnAlgorithm.Count - 1)
                {
                    strLayOut += "#";
                }
            }
            sw.WriteLine(strLayOut);
        }
        public void LoadLayOut(StreamReader sr, ILookupSignal ILookupSignal)
        {
            // Existing channels are cleared even when the line read is empty or missing.
            ClearAllAlgorithm();
            string strLayOut = sr.ReadLine();
            if (string.IsNullOrEmpty(strLayOut))
                return;
            string[] strArr = strLayOut.Split('#');
            List<VirChnAlgorithm> lstVirAlg = new List<VirChnAlgorithm>();
            // First pass: create every channel and restore its output serial and name.
            for (int i = 0; i < strArr.Length; i++)
            {
                VirChnAlgorithm alg = new VirChnAlgorithm();
                alg.LoadVirSignal(strArr[i]);
                lstVirAlg.Add(alg);
            }
            List<Signal> lstVirSignal = GetAllVirSignal(lstVirAlg);
            // Second pass: resolve inputs only after all output serials are restored, so a channel
            // can use another channel's output no matter which comes first in the line.
            for (int i = 0; i < strArr.Length; i++)
            {
                VirChnAlgorithm alg = lstVirAlg[i];
                alg.LoadLayOut(strArr[i], lstVirSignal, ILookupSignal);
                m_lstVirChnAlgorithm.Add(alg);
            }
        }
    }
}
