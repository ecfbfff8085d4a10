/*
 * Binds one signal to a pen and a LineData object that holds the points to draw. InitLine chooses
 * the data class from the signal's real-time flag and data type, then subscribes to the signal's
 * data-changed event. Each change re-reads the data and raises m_RefreshData so the owner can
 * repaint. SaveLayOut writes a pen colour plus the run serial, serial number and type that
 * identify the signal; the static LoadLayOut and LoadPen read these back, so the owner can find
 * the signal again. Dispose undoes the data-changed subscription and releases the pen; other
 * handlers belong to the owner.
 */
using System;
using System.Drawing;
using Algorithm;
using System.Xml;

namespace ViewControl
{
    class LineControl
    {
         #region XML节点
        /// <summary>
        /// 界面布局
        /// </summary>
        public const string XML_LINECONTROL = "LineControl";
        /// <summary>
        /// 线段颜色节点
        /// </summary>
        private const string XML_PENCOLOR = "PenColor";

        // 信号信息节点
       // [bDisplay,RunSerial,SrcType,Serial]
        private const string XML_SIGNALINFO = "SignalInfo";
        private const string XML_RUNSERIAL = "RunSerial";
        private const string XML_SIGNALSERIAL = "SignalSerial";
        private const string XML_SIGNALTYPE = "SignalType";

        #endregion
        private const int PenWidth = 2;
        /// <summary>
        /// Raised after each data refresh; ExampleChat uses it to request a repaint.
        /// </summary>
        public event System.Action m_RefreshData;

        public SignalInfo m_SignalInfo;
        public Signal m_Signal;
        public System.Drawing.Pen m_Pen;
        /// <summary>
        /// Colour saved when the line has no pen.
        /// </summary>
        private Color m_DefaultColor = Color.Orange;
        public void InitLine(Signal signal, string runSerial)
        {
            m_Signal = signal;
            // The signal's colour is an ARGB integer, and the pen uses PenWidth.
            m_Pen = new Pen(Color.FromArgb(signal.GetColor()), PenWidth);
            this.m_SignalInfo = new SignalInfo(signal);
            m_SignalInfo.RunSerialNumber = runSerial;
            LineData lineData = null;
            bool bRealTime = signal.IsRealTime();
            if (bRealTime)
            {
                // Data types 0, 1 and 2 select the Serial, Block and Stat classes. Real-time ones
                // read the signal's buffer; the others read from file.
                switch (signal.GetDataType())
                {
                    case 0:
                        lineData = new RealTimeSerial(signal);
                        break;
                    case 1:
                        lineData = new RealTimeBlock(signal);
                        break;
                    case 2:
                        lineData = new RealTimeStat(signal);
                        break;
                }
            }
            else
            {
                switch (signal.GetDataType())
                {
                    case 0:
                        lineData = new AnalysisSerial(signal);
                        break;
                    case 1:
                        lineData = new AnalysisBlock(signal);
                        break;
                    case 2:
                        lineData = new AnalysisStat(signal);
                        break;
                }
            }
            m_LineData = lineData;
            signal.EventDataChanged += new System.EventHandler<Algorithm.DataChangedEventArgs>(this.Signal_EventDataChanged);
        }

        void Signal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            // Events without a signal are ignored. Otherwise the data is re-read before listeners
            // are told, so a repaint sees the new arrays.
            Signal dataChange = e.datachangesignal;
            if (dataChange == null)
            {
                return;
            }
            m_LineData.GetData();
            if (m_RefreshData != null)
            {
                m_RefreshData();
            }
        }
        private LineData m_LineData;
        public LineData GetLineData()
        {
            return m_LineData;
        }
        /// <summary>
        /// Used by Word-mode loading to give a signal-less line fixed arrays.
        /// </summary>
        public void SetLineData(LineData lineData)
        {
            m_LineData = lineData;
        }
        public void SetPen(Pen pen)
        {
            m_Pen = pen;
        }
        /// <summary>
        /// 保存界面布局到XML节点
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public void SaveLayOut(XmlElement element)
        {
            Color color = m_DefaultColor;
            if (m_Pen != null)
            {
                color = m_Pen.Color;
            }
            XmlElement childNode = element.OwnerDocument.CreateElement(XML_PENCOLOR);
            // Stored as the signed decimal ARGB value. Opaque colours have the top alpha byte set,
            // so the text is negative.
            childNode.InnerText = color.ToArgb().ToString();
            element.AppendChild(childNode);

            // Signal identity goes under one SignalInfo child holding run serial, signal serial
            // and type, the three keys the owner passes to FindSignal on load.
            XmlElement signalInfo = element.OwnerDocument.CreateElement(XML_SIGNALINFO);
            element.AppendChild(signalInfo);

            childNode = element.OwnerDocument.CreateElement(XML_RUNSERIAL);
            childNode.InnerText = m_SignalInfo.RunSerialNumber;
            signalInfo.AppendChild(childNode);

            childNode = element.OwnerDocument.CreateElement(XML_SIGNALSERIAL);
            childNode.InnerText = m_SignalInfo.SerialNumber;
            signalInfo.AppendChild(childNode);

            childNode = element.OwnerDocument.CreateElement(XML_SIGNALTYPE);
            childNode.InnerText = m_SignalInfo.SignalType.ToString();
            signalInfo.AppendChild(childNode);
}
        /// <summary>
        /// 从XML节点加载界面布局
        /// </summary>
        /// <param name="node"></param>
        public static SignalInfo LoadLayOut(XmlNode node)
        {
            SignalInfo signalInfo = null;
            XmlNode signalInfoNode = node.SelectSingleNode(XML_SIGNALINFO);
            if (signalInfoNode != null)
            {
                XmlNode runSerialNode = signalInfoNode.SelectSingleNode(XML_RUNSERIAL);
                XmlNode signalSerialNode = signalInfoNode.SelectSingleNode(XML_SIGNALSERIAL);
                XmlNode signalTypeNode = signalInfoNode.SelectSingleNode(XML_SIGNALTYPE);
                // All three keys are required; a partial description returns null, and the caller
                // skips the node. A non-numeric type makes Convert.ToInt32 throw FormatException.
                if (runSerialNode != null && signalSerialNode != null && signalTypeNode != null)
                {
                    // Built without a signal; only the identity fields are filled.
                    signalInfo = new SignalInfo(null);
                    signalInfo.RunSerialNumber = runSerialNode.InnerText;
                    signalInfo.SerialNumber = signalSerialNode.InnerText;
                    signalInfo.SignalType = Convert.ToInt32(signalTypeNode.InnerText);
                }
            }
            return signalInfo;
        }
        public static System.Drawing.Pen LoadPen(XmlNode node)
        {
            System.Drawing.Pen pen = null;
            XmlNode colorNode = node.SelectSingleNode(XML_PENCOLOR);
            if (colorNode != null)
            {
                // A stored colour restores a pen of width 2. Without one, the fallback is orange
                // at the Pen default width of 1.
                int color = Convert.ToInt32(colorNode.InnerText);
                System.Drawing.Color ChartColor = System.Drawing.Color.FromArgb(color);
                pen = new System.Drawing.Pen(ChartColor, 2);
            }
            if (pen == null)
            {
                System.Drawing.Color ChartColor = System.Drawing.Color.Orange;
                pen = new System.Drawing.Pen(ChartColor);
            }
            return pen;
        }

        public void Dispose()
        {
            if (m_Signal != null)
            {
                // Only the data-changed handler belongs to this class; the signal's delete/close
                // handlers are removed by ExampleChat.
                m_Signal.EventDataChanged -= Signal_EventDataChanged;
            }
            if (m_Pen != null)
            {
                m_Pen.Dispose();
                // Cleared so that a second Dispose does not dispose the pen again.
                m_Pen = null;
            }
        }
    }
}
