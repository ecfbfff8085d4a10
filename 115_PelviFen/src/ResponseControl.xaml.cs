/*
 * A WPF user control holding two frequency-response charts: freqMag for magnitude and freqPhase
 * for phase, hosted in hostMag and hostPhase. InitControl sets each chart's mode and links the two
 * as partners, so cursor and dB changes on one reach the other. Signals and style changes go to
 * both charts, while range, order, title, callbacks and curve data go through freqMag alone.
 */
using Algorithm;
using ZalneBex;
using Display;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelviFen
{
    /// <summary>
    /// ResponseControl.xaml 的交互逻辑
    /// </summary>
    public partial class ResponseControl : UserControl
    {
        public ResponseControl()
        {
            InitializeComponent();
        }
        public void InitControl(bool enableSelect = true, bool isShowAllData = true)
        {
            // enableSelect chooses SelectData or ModeValidate for the magnitude chart; the phase
            // chart is always ShowPhase and uses a double cursor.
            freqMag.SetShowMode(enableSelect ? ControlPurpose.SelectData : ControlPurpose.ModeValidate);
            freqPhase.SetShowMode(ControlPurpose.ShowPhase);
            // Both directions are linked, because each link goes one way only.
            freqMag.SetRelationshipData(freqPhase);
            freqPhase.IsShowDoubleCursor = true;
            freqPhase.SetRelationshipData(freqMag);
            freqMag.ShowAllData = isShowAllData;
            freqPhase.ShowAllData = isShowAllData;
        }
        public void AddSignal(params Signal[] sourceSignal)
        {
            // The same signals are drawn in both charts.
            this.freqMag.AddLine(sourceSignal);
            this.freqPhase.AddLine(sourceSignal);
        }
        public DataPosition SelectRange
        {
            get
            {
                // Returns an empty default position once Dispose has cleared freqMag.
                if (freqMag == null) { return default(DataPosition); }
                return this.freqMag.SelectRange;
            }
        }
        public int MaxOrder
        {
            get { return freqMag.MaxOrder; }
            set
            {
                freqMag.MaxOrder = value;
            }
        }
        public void SetChatName(string name)
        {
            // Only the magnitude chart gets the title.
            freqMag.GetChat().m_strTitle = name;
        }
        public void ParamChange(StyleParamter styleParam)
        {
            freqMag.SetStyleParamter(styleParam);
            freqPhase.SetStyleParamter(styleParam);
        }
        public void RefreshStyle()
        {
            freqMag.GetChat().ReSetStyleParam();
            freqPhase.GetChat().ReSetStyleParam();
        }
        public void RefreshParam()
        {
            // Does the same as RefreshStyle.
            freqMag.GetChat().ReSetStyleParam();
            freqPhase.GetChat().ReSetStyleParam();
        }

        public DataPosition GetSelectDataPosition()
        {
            // Unlike SelectRange, returns the magnitude chart's range whatever its mode.
            return this.freqMag.ChatDataPosition;
        }
        public void SetSumData(double[] xData, double[] data)
        {
            // The X data is set before the series.
            this.freqMag.SetModeChatXData(xData);
            this.freqMag.SetSumData(data);
        }
        public void SetMIFData(double[] xData, double[] data)
        {
            this.freqMag.SetModeChatXData(xData);
            this.freqMag.SetMIFData(data);
        }
        public void SetCMIFData(double[] xData, double[] data)
        {
            this.freqMag.SetModeChatXData(xData);
            this.freqMag.SetCMIFData(data);
        }
        public void SetCursorPosChangedEnd(Action cursorPosChangedAction)
        {
            this.freqMag.CursorPosChangedEnd = cursorPosChangedAction;
        }
        public void SetOrderCountChanged(Action orderCountChangedAction)
        {
            this.freqMag.OrderCountChanged = orderCountChangedAction;
        }
        public int[] SelectedFreqIndex
        {
            get
            {
                return this.freqMag.SelectFrqIndex;
            }
        }
        public void Dispose()
        {
            // Each host is disposed only when it still has a child, then all four references are
            // cleared.
            if (this.hostMag.Child != null)
            {
                this.hostMag.Dispose();
                this.hostMag.Child = null;
            }
            if (this.hostPhase.Child != null) 
            {
                this.hostPhase.Dispose();
                this.hostPhase.Child = null;
            }
            this.freqMag = null;
            this.freqPhase = null;
            this.hostMag = null;
            this.hostPhase = null;
        }
    }
}
