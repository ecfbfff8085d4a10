/*
 * Manages the preview's visible time window, its playback cursor (the yellow line) and saving and
 * restoring that state as XML. StartPlayBackEx works out a cursor step from the sample frequency
 * and m_speed, puts the cursor back inside the window, raises PlayBackBegin and starts
 * m_Backtimer; StopPlayBack stops the timer and raises PlayBackFinished. SetTimeAreaEx clamps a
 * requested window to the signal's range and stores it in __usebegintime and __useendtime before
 * placing the cursor. SetYellowLinePos ignores calls while the timer runs. LoadLayOut looks up the
 * signal through m_FindSignal and calls SetSignal before it restores the window that SaveLayOut
 * wrote.
 */
using System;
using System.Windows.Forms;
using ViewControl;
using Display;
using Algorithm;
using System.Xml;
using System.Windows.Forms.Integration;

namespace PreviewControl
{
    // 数据预览的控制
    public partial class DataPreview:CommonControl,IDataPreview
    {
        /// <summary>
        /// Always returns true. The step is taken from a sample count of about a twentieth of
        /// m_SampleFreq, never less than one, then divided by m_SampleFreq and scaled by m_speed,
        /// so it is in the same units as the window bounds.
        /// </summary>
        public bool StartPlayBackEx()
        {
            //时间间隔，单位是s
            int interval = (int)(m_SampleFreq / 20f);
            if (interval <= 0)
            {
                interval = 1;
            }
            m_playbackinterval = interval / m_SampleFreq * m_speed;

            // A speed of zero makes the step zero, and that case also falls back to 0.001.
            if (m_playbackinterval < 1e-10)
            {
                m_playbackinterval = 0.001;   //防止出现极小值使游标几乎不移动的问题
            }
            // If less than one step remains before the window end, the cursor goes back to the
            // window start so playback replays the window.
            if (__useendtime - m_userYellowLine < m_playbackinterval)//到终点了
            {
                m_userYellowLine = __usebegintime;
            }
            // Catches a cursor left before the window start, for example after the window was
            // moved forward.
            if (m_userYellowLine < __usebegintime)
            {
                m_userYellowLine = __usebegintime;
            }

            // Handlers run before the timer starts, so they see the cursor already reset.
            if (PlayBackBegin != null)
            {
                PlayBackBegin(this, new EventArgs());
            }
            m_Backtimer.Start();
            return true;
        }
        /// <summary>
        /// PlayBackFinished is raised even when playback was not running.
        /// </summary>
        public void StopPlayBack()
        {
            m_Backtimer.Stop();
            PlayOver();
        }

        private void PlayOver()
        {
            if (PlayBackFinished != null)
            {
                PlayBackFinished(this, new EventArgs());
            }
        }

        /// <summary>
        /// The timer tick is fixed at 25 ms, so speed changes only the step size. When stopped, the
        /// step is left as a scaled sample count. While playing, it is recomputed in the same way
        /// as StartPlayBackEx. A zero result is raised to 1.
        /// </summary>
        public void SetSpeed(float speed)
        {
            m_speed = Math.Abs(speed);
            m_Backtimer.Interval = 25;
            m_playbackinterval = (int)(m_SampleFreq / 20f * speed);
            if (m_Backtimer.Enabled)//正在播放
            {
                //时间间隔，单位是s
                int intervallength = (int)(m_SampleFreq / 20f);
                if (intervallength <= 0)
                {
                    intervallength = 1;
                }
                m_playbackinterval = intervallength / m_SampleFreq * m_speed;
            }
            if (m_playbackinterval == 0)
            {
                m_playbackinterval = 1;
            }
        }



        public double GetYellowLinePos()
        {
            return m_userYellowLine;
        }

        /// <summary>
        /// Builds a snapshot of the window and cursor. DelayCount stays 0 unless a signal is set
        /// that has a non-positive delay and is not in continuous sample mode.
        /// </summary>
        public PreviewInfo GetTimeArea()
        {
            
            PreviewInfo info = new PreviewInfo();
            info.InstantIndex = m_nIntantIndex;
            info.StartTime = UserStartTime;
            info.EndTime = UserEndTime;
            info.SampleFreq = m_SampleFreq;
            info.IsUseTrigPoint = false;
            info.DelayCount = 0;
            info.YellowLinePos = m_userYellowLine;
            if (m_signal != null && !m_signal.IsPostiveDelay() && !m_signal.IsContinueSampleMode())
            {
                info.DelayCount = m_signal.GetTrigDelayCount();
            } 
        
            return info;
        }

        /// <summary>
        /// Reports the whole signal range rather than the user's window.
        /// </summary>
        public void GetAllTimeArea(out int nInstantIndex, out double dbbegin, out double dbend)
        {
            nInstantIndex = m_nIntantIndex;
            dbbegin = GetSignalStartTime();
            dbend = GetSignalEndTime();

        }
        public override void SetTimeArea(PreviewInfo info)
        {
            SetTimeAreaEx(info.InstantIndex,info.StartTime,info.EndTime,info.YellowLinePos,true);
        }


        /// <summary>
        /// Does nothing without a signal. Each bound is clamped on its own, with no check that
        /// begin stays below end. For a signal spanning 0 to 10, a request of -2 to 12 becomes 0 to
        /// 10. The change event fires before the cursor is placed, and SetYellowLinePos then clamps
        /// dbPos.
        /// </summary>
        protected void SetTimeAreaEx(int nIntantIndex, double usebegintime, double userendtime, double dbPos, bool bResetIcon)
        {

            if (m_signal == null)
            {
                return;
            }
            // The instant lines are refilled only when the index actually changes.
            if (nIntantIndex != m_nIntantIndex)
            {
                FillIntantIndexLines(nIntantIndex);
            }
            if (usebegintime < m_SignalStartTime)
            {
                usebegintime = m_SignalStartTime;
            }
            
            if (userendtime > m_SignalEndTime)
            {
                userendtime = m_SignalEndTime;
            }
            
            __usebegintime = usebegintime;
            __useendtime = userendtime;
            if (bResetIcon)
            {
                ChangeCurTypeToDefault();//更改鼠标 的图标
            }

            FireSectionDataChangedEvent();
            SetYellowLinePos(dbPos);
            this.Refresh();
        }

        /// <summary>
        /// Ignored while the playback timer is running, so only the playback tick moves the cursor
        /// then. The cursor is kept between UserStartTime and one sample period before UserEndTime.
        /// At 100 Hz with a window of 0 to 5, a request of 7 becomes 4.99.
        /// </summary>
        public void SetYellowLinePos(double pos)
        {
            if (m_signal == null)
            {
                return;
            }
            if (m_Backtimer.Enabled == true)
            {
                return;
            }
            double dblmovetime = 1f/m_signal.GetSampleFreq();
            if (pos < UserStartTime)
            {
                pos = UserStartTime;
            }
            else if (UserEndTime - dblmovetime < pos)
            {
                pos = UserEndTime - dblmovetime;
            }
            m_userYellowLine = pos;
            FireYellowLinePosChangedEvent();
            DataPanel.Refresh();
        }
        /// <summary>
        /// Returns the stored array itself, so callers share it with the control.
        /// </summary>
        public override string[] GetSelectSignal()
        {
            return m_SelSignalSerial;
        }

        /// <summary>
        /// The DataPreview element is appended before the signal check, so a preview without a
        /// signal saves an empty element. Numbers are written with ToString in the current culture,
        /// which matches the TryParse calls in LoadLayOut.
        /// </summary>
        public override void SaveLayOut(XmlElement node, int containerHeight, int containerWidth, ReplaceOnlineSignalInfo replaceInfo)
        {
           
            XmlElement layoutNode;
            XmlElement subnode;
            if (node == null)
            {
                return;
            }
            layoutNode = node.OwnerDocument.CreateElement(XML_DATAPREVIEW);
            node.AppendChild(layoutNode);

            if (m_signal == null)
            {
                return;
            }

            subnode = node.OwnerDocument.CreateElement(XML_RUNSERIALNUMBER);
            subnode.InnerText = m_strRunSerialNumber;
            layoutNode.AppendChild(subnode);

            subnode = node.OwnerDocument.CreateElement(XML_SIGNALTYPE);
            subnode.InnerText = m_signal.GetSignalType().ToString();
            layoutNode.AppendChild(subnode);

            subnode = node.OwnerDocument.CreateElement(XML_SIGNAL_SERIALNUMBER);
            subnode.InnerText = m_signal.GetSerialNumber();
            layoutNode.AppendChild(subnode);

            subnode = node.OwnerDocument.CreateElement(XML_INSTANTINDEX);
            subnode.InnerText = m_nIntantIndex.ToString();
            layoutNode.AppendChild(subnode);

            subnode = node.OwnerDocument.CreateElement(XML_BEGINTIME);
            subnode.InnerText = __usebegintime.ToString();
            layoutNode.AppendChild(subnode);
            
            subnode = node.OwnerDocument.CreateElement(XML_ENDTIME);
            subnode .InnerText = __useendtime.ToString();
            layoutNode.AppendChild(subnode);

            subnode = node.OwnerDocument.CreateElement(XML_YELLOWPOS);
            subnode.InnerText = m_userYellowLine.ToString();
            layoutNode.AppendChild(subnode);

            subnode = node.OwnerDocument.CreateElement(XML_SAVEINDEX);
            subnode.InnerText = m_SaveDataInfoIndex.ToString();
            layoutNode.AppendChild(subnode);
            
        }
        /// <summary>
        /// Returns false if the node, m_FindSignal, the DataPreview element or any of the three
        /// signal-identity elements is missing, or if no signal matches. An unparseable signal type
        /// is passed on as 0, since TryParse sets its output to 0 on failure.
        /// </summary>
        public override bool LoadLayOut(XmlNode node, int containerHeight, int containerWidth)
        {
            
            XmlNode layoutNode;
            XmlNode RunSerialNode,SignalTypeNode,SerialNumberNode;
            XmlNode InstantIndexNode,BeginTimeNode,EndTimeNode,YellowNode;
            int nSignalType = -1;
            string strSerialNumber = "";
            Signal signal = null;

            if (node == null)
            {
                return false;
            }
            if (m_FindSignal == null)
            {
                return false;
            }

            layoutNode = node.SelectSingleNode(XML_DATAPREVIEW);
            if (layoutNode == null)
            { 
                return false;
            }

            RunSerialNode = layoutNode.SelectSingleNode(XML_RUNSERIALNUMBER);
            SignalTypeNode = layoutNode.SelectSingleNode(XML_SIGNALTYPE);
            SerialNumberNode = layoutNode.SelectSingleNode(XML_SIGNAL_SERIALNUMBER);
            if (RunSerialNode == null)
            {
                return false;
            }
            if (SignalTypeNode == null)
            {
                return false;
            }
            if (SerialNumberNode == null)
            {
                return false;
            }
            m_strRunSerialNumber = RunSerialNode.InnerText;
            int.TryParse(SignalTypeNode.InnerText, out nSignalType);
            strSerialNumber = SerialNumberNode.InnerText;

            signal = m_FindSignal.FindSignal(m_strRunSerialNumber, nSignalType, strSerialNumber);
            if (signal == null)
            {
                return false;
            }
            
            InstantIndexNode = layoutNode.SelectSingleNode(XML_INSTANTINDEX);
            BeginTimeNode = layoutNode.SelectSingleNode(XML_BEGINTIME);
            EndTimeNode = layoutNode.SelectSingleNode(XML_ENDTIME);
            YellowNode =  layoutNode.SelectSingleNode(XML_YELLOWPOS);
            XmlNode saveIndexode = layoutNode.SelectSingleNode(XML_SAVEINDEX);
            // The save index element is optional. When it is absent, m_SaveDataInfoIndex keeps its
            // current value.
            if (saveIndexode != null)
            {
                int.TryParse(saveIndexode.InnerText, out m_SaveDataInfoIndex);
            }
            // The signal must be set first, because the restored window is clamped against
            // m_SignalStartTime and m_SignalEndTime.
            SetSignal(signal, false);//这里进行绘图，然后走对时间轴的路
           
            // A layout without the window elements still counts as loaded, and it keeps whatever
            // window SetSignal produced.
            if (InstantIndexNode == null || BeginTimeNode == null || EndTimeNode == null || YellowNode == null)
            {
                return true;
            }

            int nIntantIndex = -1;
            double usebegintime = 0f;
            double endtime = 0f;
            double pos = 0f;
            int.TryParse(InstantIndexNode.InnerText, out nIntantIndex);
            double.TryParse(BeginTimeNode.InnerText, out usebegintime);
            double.TryParse(EndTimeNode.InnerText, out endtime);
            double.TryParse(YellowNode.InnerText, out pos);
            // A zero-width window falls back to the whole signal range. This includes the case
            // where both times failed to parse and became 0.
            if (Math.Abs(endtime - usebegintime) <1e-10)
            {
                usebegintime = m_SignalStartTime;
                endtime = m_SignalEndTime;
            }
            this.SetTimeAreaEx(nIntantIndex, usebegintime, endtime, pos, true);

            return true;
        }


        /// <summary>
        /// The signal found is passed to SetSignal even if the lookup returned null. The false flag
        /// is the only difference from ReLoadAllData.
        /// </summary>
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            Signal pSignal = null;
            m_strRunSerialNumber = signainfo.RunSerialNumber;
            pSignal = m_FindSignal.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
            SetSignal(pSignal, false);

        }

        /// <summary>
        /// 启动的时候的加载
        /// 之前已经加载过了
        /// 这里从文件加载重新设置
        /// </summary>
        /// <param name="signainfo"></param>
        public void ReLoadAllData(SignalInfo signainfo)
        {
            Signal pSignal = null;
            m_strRunSerialNumber = signainfo.RunSerialNumber;
            pSignal = m_FindSignal.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
            // Passing true here is what separates a startup reload from ChangeSelectLine, which
            // passes false.
            SetSignal(pSignal,true);
        }
    }
    
}
