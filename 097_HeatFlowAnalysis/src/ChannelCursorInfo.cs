/*
 * Holds the state of one measurement channel for the heat-flow calculation: its signal,
 * sensor-kind flags, cursor windows, a status code and a CalcResult. Setting the resample rate or
 * either cursor clears both computed flags, so the results get recalculated. ChangeChnStatus keeps
 * the localized status text in the signal detail and in the result in step with the status code.
 * AddResultValue stores a result along with a time-range label built from the cursors. Save and
 * Load write and read the signal identity, status, cursors and result as XML, and Load re-applies
 * the status text.
 */
using System;
using System.Xml;
using Algorithm;
using ObdeVio;

namespace HeatFlowAnalysis
{
    /// <summary>
    /// 通道光标信息
    /// </summary>
    public class ChannelCursorInfo
    {
        /// <summary>
        /// 通道状态正常
        /// </summary>
        public const int SIGNAL_CHN_VALID = 0;

        /// <summary>
        /// 通道状态等待计算
        /// </summary>
        public const int SIGNAL_CHN_WAIT = 1;

        /// <summary>
        /// 通道状态不正常不参与计算
        /// </summary>
        public const int SIGNAL_CHN_NOTVALID = 2;

        /// <summary>
        /// 用于保存到历史数据列表的信息
        /// </summary>

        public Signal TimeSignal { set; get; }

        public const string XML_CHNCURSORINFO = "ChnCursorInfo";

        /// <summary>
        /// Localized status texts. Status lookups compare against these exact strings, so they
        /// depend on the language that is active when the type loads.
        /// </summary>
        public readonly static string Validstr = MultiLanguage.GetText(16133);
        public readonly static string NotValidstr = MultiLanguage.GetText(16134);
        public readonly static string Waitstr = MultiLanguage.GetText(16135);

        /// <summary>
        /// 根据字符串获取状态
        /// </summary>
        public static int GetChannelStatus(string str)
        {
            // Text that matches none of the three strings falls back to 0, which is the valid
            // status.
            int nStatus = 0;

            if (str == Validstr)
            {
                nStatus = SIGNAL_CHN_VALID;
            }
            else if (str == NotValidstr)
            {
                nStatus = SIGNAL_CHN_NOTVALID;
            }
            else if (str == Waitstr)
            {
                nStatus = SIGNAL_CHN_WAIT;
            }
            return nStatus;
        }

        /// <summary>
        /// 根据状态获取字符串
        /// </summary>
        public static string GetChannelStatus(int nChnStatus)
        {
            var str = "";

            switch (nChnStatus)
            {
                // The valid status, and any unknown code, map to an empty string, so a valid
                // channel adds no status text to the signal detail.
                case SIGNAL_CHN_VALID:
                    break;
                case SIGNAL_CHN_NOTVALID:
                    str = NotValidstr;
                    break;
                case SIGNAL_CHN_WAIT:
                    str = Waitstr;
                    break;
            }

            return str;
        }

        //  信号
        public bool m_bPress;                                 // 压力
        public bool m_bBoMo;                                  // 薄膜热流
        public bool m_bTempeThermo;                                   // 温度热流
        public bool m_bIntergral;                            // 积分

        public string m_strRunSerial;                       // 来自哪一个小数据流的序列号
        public string m_RunName { get; set; }

        public Signal m_Signal;               // 波形信息

        public Signal m_HeatSignal = null;               // 热流信号
        public DHAlgorithm m_HeatAlg;

        protected bool m_bSetReSampleFreq = false;
        protected float m_fltReSampleFreq;

        public int m_nSensorType = 0;         //表示传感器类型
        public bool m_bCalHeat = false;               //是否计算过热流

        /// <summary>
        /// Status code, one of the SIGNAL_CHN_* constants. It is only changed through
        /// ChangeChnStatus or Load.
        /// </summary>
        protected int m_nStatus;

        /// <summary>
        /// Starts as a non-null object so the cursor flags can be read before any cursor is set.
        /// </summary>
        protected CursorData m_CursorData = new CursorData();            // 光标数据

        public MSOffice.CalcResult m_CalResult = new MSOffice.CalcResult();      // 计算结果

        public ChannelCursorInfo()
        {
        }

        /// <summary>
        /// 改变通道状态
        /// </summary>
        /// <param name="nStatus">通道状态</param>
        public void ChangeChnStatus(int nStatus)
        {
            var signalDetail = "";
            if (m_Signal != null)
            {
                signalDetail = m_Signal.GetSignalDetail();
            }

            // The text for the current status is what gets stripped from the detail before the new
            // text is added.
            var sourceChnStatus = GetChannelStatus(m_nStatus);
            /*去掉源通道状态字符串*/
            if (!string.IsNullOrEmpty(signalDetail) && !string.IsNullOrEmpty(sourceChnStatus) &&
                signalDetail.Contains(sourceChnStatus))
            {
                // Example: detail "Ch1(Wait)" with the old status Wait. The character before 'W'
                // is '(' and the one after the word is ')', so "(Wait)" is removed and "Ch1"
                // remains. Only the first occurrence is checked for parentheses, but Replace
                // removes every occurrence.
                var sourcePos = signalDetail.IndexOf(sourceChnStatus);
                var sourcePosBefore = sourcePos - 1;
                var sourcePosAfter = sourcePos + sourceChnStatus.Length;

                if (IsChar(sourcePosBefore, signalDetail, '(') && IsChar(sourcePosAfter, signalDetail, ')'))
                {
                    var aimStr = "(" + sourceChnStatus + ")";
                    signalDetail = signalDetail.Replace(aimStr, "");
                }
                else
                {
                    signalDetail = signalDetail.Replace(sourceChnStatus, "");
                }
            }

            var aimChnStatus = GetChannelStatus(nStatus);

            /*在后边追加目标通道状态字符串*/
            if (!string.IsNullOrEmpty(aimChnStatus))
            {
                // An empty detail takes the bare status text. Otherwise the text is appended in
                // parentheses, which is the form the stripping step above looks for.
                if (string.IsNullOrEmpty(signalDetail))
                {
                    signalDetail = aimChnStatus;
                }
                else
                {
                    signalDetail = signalDetail + "(" + aimChnStatus + ")";
                }
            }

            if (m_Signal != null) m_Signal.SetSignalDetail(signalDetail);

            /*重置通道状态*/
            m_nStatus = nStatus;

            // The result receives the rebuilt detail even when there is no signal to update.
            m_CalResult.ChannelStatus = signalDetail;
        }

        private static bool IsChar(int index, string str, char findChar)
        {
            // Guards both ends. sourcePosBefore is -1 when the status text starts the string.
            return index >= 0 && str.Length > index && str[index] == findChar;
        }

        public void SetResampleFreq(float fltFreq)
        {
            m_bSetReSampleFreq = true;
            m_fltReSampleFreq = fltFreq;

            m_CalResult.m_bCal = false;             // 重新计算数据
            m_bCalHeat = false;                    // 重置热流
        }
        public bool GetResampleFreq(out float fltfreq)
        {
            // An explicit resample rate wins over the signal's own rate. With neither available,
            // the method returns false and leaves the 1000 default in the out value.
            fltfreq = 1000.0f;
            if (m_bSetReSampleFreq == true)
            {
                fltfreq = m_fltReSampleFreq;

                return true;
            }

            if (m_Signal != null)
            {
                fltfreq = m_Signal.GetSampleFreq();

                return true;
            }

            return false;
        }

        public void SetFirstCursorData(CursorData cursorData)
        {
            // A null cursor is ignored and the stored cursor and results stay untouched.
            if (cursorData == null) return;

            m_CursorData = cursorData;
            // Setting the first cursor always clears the second-cursor flag, so the second cursor
            // has to be set after the first.
            m_CursorData.m_bSetFirst = true;
            m_CursorData.m_bSetSecond = false;

            m_CalResult.m_bCal = false;

            m_bCalHeat = false;
        }
        /// <summary>
        /// 获取光标数据
        /// </summary>
        /// <returns></returns>
        public CursorData GetCursorData()
        {
            // Hands out a clone instead of the stored instance.
            return m_CursorData.Clone();
        }
        public void SetSecondCursorData(CursorData cursorData)
        {
            if (cursorData == null)
            {
                return;
            }

            m_CursorData = cursorData;
            // The first-cursor flag comes from the incoming object as it is; only the second flag
            // is forced on.
            m_CursorData.m_bSetSecond = true;

            m_CalResult.m_bCal = false;

            m_bCalHeat = false;
        }
        public bool IsSetFirstCursorData()
        {
            return m_CursorData.m_bSetFirst;
        }
        public bool IsSetSecondCursorData()
        {
            return m_CursorData.m_bSetSecond;
        }
        /// <summary>
        /// 是否计算热流
        /// </summary>
        /// <returns></returns>
        public bool IsCalHeat()
        {
            // Heat flow applies to the film and temperature heat-flow sensor kinds only.
            return (m_bBoMo == true || m_bTempeThermo == true);
        }

        public bool IsValid()
        {
            if (m_nStatus == SIGNAL_CHN_VALID)
            {
                return true;
            }

            return false;
        }

        public int GetStatus()
        {
            return this.m_nStatus;
        }

        public float GetUo()
        {
            float fltUo;
            if (m_bBoMo == true)
            {
                var initResis = m_CalResult.InitResis;
                var leadResis = m_CalResult.LeadResis;
                // A near-zero initial resistance is replaced by 1 to avoid dividing by zero.
                if (Math.Abs(initResis) < 0.0000000001)
                {
                    initResis = 1.0f;
                }

                // Example: initial resistance 100, lead resistance 10 and initial pressure 5000
                // give n = 0.9 and Uo = 5000 × 0.9 / 1000 = 4.5.
                var n = (initResis - leadResis) / initResis;
                fltUo = m_CalResult.InitPressure * n / 1000;
            }
            else
            {
                // Sensors other than film sensors use 1.
                fltUo = 1;
            }

            return fltUo;
        }

        /// <summary>
        /// 添加计算结果
        /// </summary>
        /// <param name="xDigitalCount">小数位数</param>
        /// <param name="result">结果数据</param>
        /// <param name="dianXueValue">点学</param>
        /// <param name="wuliValue">物理</param>
        /// <param name="resultStatus">数字显示</param>
        /// <param name="calcResult">计算结果数据</param>
        public void AddResultValue(int xDigitalCount, double result, double dianXueValue, double wuliValue, string resultStatus, MSOffice.CalcResult calcResult)
        {
            // The time-range label is built from the current cursors before the result is stored,
            // and m_bCal marks the channel as calculated.
            var routine = GetRoutine(xDigitalCount);

            this.m_CalResult.m_bCal = true;
            m_CalResult.AddResultData(result, dianXueValue, wuliValue, routine, resultStatus, calcResult.SensorPCK, calcResult.SensorSlope, calcResult.SensorInter, calcResult.InitPressure, calcResult.InitResis, calcResult.LeadResis, calcResult.Coief, calcResult.PressUnit);
        }

        /// <summary>
        ///     获取出处数据
        /// </summary>
        /// <param name="xDigitalCount">小数位数</param>
        /// <returns></returns>
        private string GetRoutine(int xDigitalCount)
        {
            var data = m_CursorData;

            var routine = "";

            if (m_bPress || m_bIntergral)
            {
                if (data.m_bSetFirst)
                {
                    // Sample index plus screen start offset, divided by the sample rate, gives
                    // seconds. Example: Left1 = 200, ScreenStartPos = 800 at 1000 Hz gives t1 =
                    // 1.0.
                    double t1 = (data.Left1 + data.ScreenStartPos) / m_Signal.GetSampleFreq();
                    double t2 = (data.Right1 + data.ScreenStartPos) / m_Signal.GetSampleFreq();
                    double t3 = (data.Left2 + data.ScreenStartPos) / m_Signal.GetSampleFreq();
                    double t4 = (data.Right2 + data.ScreenStartPos) / m_Signal.GetSampleFreq();

                    // Each pair is swapped into ascending order, so cursors dragged right-to-left
                    // still give "(earlier--later)".
                    if (t1 > t2)
                    {
                        var dtmp = t1;
                        t1 = t2;
                        t2 = dtmp;
                    }
                    if (t3 > t4)
                    {
                        var dtmp = t3;
                        t3 = t4;
                        t4 = dtmp;
                    }

                    // A heat-flow channel that is not integrated shows only its first window.
                    // Pressure and integral channels show both.
                    if (IsCalHeat() == true && this.m_bIntergral == false)
                    {
                        routine = "(" + ExtFun.Round(t1, xDigitalCount) + "--" + ExtFun.Round(t2, xDigitalCount) + ")";
                    }
                    else
                    {
                        routine = "(" + ExtFun.Round(t1, xDigitalCount) + "--" + ExtFun.Round(t2, xDigitalCount) + ") "
                                + "(" + ExtFun.Round(t3, xDigitalCount) + "--" + ExtFun.Round(t4, xDigitalCount) + ")";
                    }
                }
            }
            else
            {
                // Other sensor kinds need both cursors and read the second cursor's positions. If
                // either cursor is unset, the label stays empty.
                if (data.m_bSetFirst && data.m_bSetSecond)
                {
                    double t1 = (data.nSecondLeft1 + data.nSecondScreenStartPos) / m_Signal.GetSampleFreq();
                    double t2 = (data.nSecondRight1 + data.nSecondScreenStartPos) / m_Signal.GetSampleFreq();
                    double t3 = (data.nSecondLeft2 + data.nSecondScreenStartPos) / m_Signal.GetSampleFreq();
                    double t4 = (data.nSecondRight2 + data.nSecondScreenStartPos) / m_Signal.GetSampleFreq();

                    if (t1 > t2)
                    {
                        var dtmp = t1;
                        t1 = t2;
                        t2 = dtmp;
                    }
                    if (t3 > t4)
                    {
                        var dtmp = t3;
                        t3 = t4;
                        t4 = dtmp;
                    }

                    routine = "(" + ExtFun.Round(t1, xDigitalCount) + "--" + ExtFun.Round(t2, xDigitalCount) + ") "
                                + "(" + ExtFun.Round(t3, xDigitalCount) + "--" + ExtFun.Round(t4, xDigitalCount) + ")";
                }
            }

            return routine;
        }

        public void ResetResult()
        {
            m_CalResult.m_bCal = false;
            m_bCalHeat = false;
        }


        /// <summary>
        ///     保存结果单信息
        /// </summary>
        /// <param name="parentnode"></param>
        public void Save(XmlElement parentnode)
        {
            // Save reads the signal's identity, so it needs m_Signal to be set.
            var seriel = m_Signal.GetSerialNumber();
            var mach = m_Signal.GetMachineID();
            var chn = m_Signal.GetMacChnID();

            ExtFun.AddChild(parentnode, "SignalSerial", seriel);
            ExtFun.AddChild(parentnode, "MacID", mach);
            ExtFun.AddChild(parentnode, "ChnID", chn);

            // The status is stored as its numeric code, not the localized text, so a saved file
            // reloads under any language.
            ExtFun.AddChild(parentnode, "STATUS", m_nStatus);

            var x = parentnode.OwnerDocument;
            var node = x.CreateElement("CursorData");
            m_CursorData.SaveXMLData(node);
            parentnode.AppendChild(node);

            node = x.CreateElement("CalcResult");
            m_CalResult.Save(node);
            parentnode.AppendChild(node);
        }

        /// <summary>
        ///     保存结果单信息
        /// </summary>
        /// <param name="node"></param>
        public void Load(XmlNode node)
        {
            if (null == m_CursorData) return;

            var sNode = node.SelectSingleNode("CursorData");
            if (sNode != null)
            {
                // Cursor data is loaded into the existing cursor object.
                m_CursorData.LoadXMLData(sNode);
            }

            sNode = node.SelectSingleNode("STATUS");
            if (sNode != null)
            {
                // If the text does not parse, TryParse leaves 0, the valid status. Because
                // m_nStatus already holds the loaded value, ChangeChnStatus first strips any copy
                // of that same status text and then appends it once, so it is never duplicated.
                int.TryParse(sNode.InnerText, out m_nStatus);
                ChangeChnStatus(m_nStatus);
            }

            sNode = node.SelectSingleNode("CalcResult");
            if (sNode != null)
            {
                m_CalResult.Load(sNode);
            }
        }

        /// <summary>
        /// Starts at 1.0, so a channel has unit gain until it is changed.
        /// </summary>
        public float m_fltAmpGainValue = 1.0f;
    }
}
