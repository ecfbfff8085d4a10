/*
 * Wraps a magnitude chart (freqMag) and a phase chart (freqPhase), each inside its own host
 * (hostMag, hostPhase), and forwards calls to them. Signals and style parameters go to both
 * charts. The data file, title, sum, MIF and CMIF curves, selected indices and data position
 * involve only the magnitude chart. InitControl sets the display modes and links each chart to the
 * other. Dispose tears down both hosts and nulls every chart and host field, so the control cannot
 * be used afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using Display;
// ReSharper disable once CheckNamespace
namespace ModalAnalysis
{
    /// <summary>
    /// FreqResponseControl.xaml 的交互逻辑
    /// </summary>
    public partial class FreqResponseControl : IStyleParamter, IDisposable
    {
        public FreqResponseControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// enableSelect picks ShowMagnitude or ShowData for the magnitude chart, while the phase
        /// chart is always ShowPhase. isShowAllData is copied to both charts. The link is two-way,
        /// because each chart is handed the other through SetRelationshipData.
        /// </summary>
        internal void InitControl(bool enableSelect = true, bool isShowAllData = true)
        {
            this.freqMag.SetShowMode(enableSelect ? ControlPurpose.ShowMagnitude : ControlPurpose.ShowData);
            this.freqPhase.SetShowMode(ControlPurpose.ShowPhase);
            this.freqMag.SetRelationshipData(this.freqPhase);
            this.freqPhase.IsShowDoubleCursor = true;
            this.freqPhase.SetRelationshipData(this.freqMag);
            this.freqMag.ShowAllData = isShowAllData;
            this.freqPhase.ShowAllData = isShowAllData;
        }

        internal void AddSignal(params Signal[] sourceSignal)
        {
            // Both charts receive the same signal array, so every magnitude line has a matching
            // phase line.
            this.freqMag.AddLine(sourceSignal);
            this.freqPhase.AddLine(sourceSignal);
        }

        internal void DataFileChanged(DataFileInfo dataFile)
        {
            // Only the magnitude chart receives the file info; the phase chart is unchanged.
            this.freqMag.CurrentFileInfo = dataFile;
        }

        internal void SetChatName(string name)
        {
            // Sets the title on the magnitude chart's chat object only.
            this.freqMag.GetChat().m_strTitle = name;
        }
        public void ParamChange(Display.StyleParamter styleParam)
        {
            this.freqMag.SetStyleParamter(styleParam);
            this.freqPhase.SetStyleParamter(styleParam);
        }

        public void RefreshStyle()
        {
            // Reapplies the current style parameters on both charts' chat objects.
            this.freqMag.GetChat().ReSetStyleParam();
            this.freqPhase.GetChat().ReSetStyleParam();
        }

        public void RefreshParam()
        {
            // Makes the same two calls as RefreshStyle.
            this.freqMag.GetChat().ReSetStyleParam();
            this.freqPhase.GetChat().ReSetStyleParam();
        }

        public DataPosition GetSelectDataPosition()
        {
            return this.freqMag.ChatDataPosition;
        }
        internal void SetSumData(double[] xData, double[] data)
        {
            // Each of the three curve setters first replaces the magnitude chart's x data, then
            // its curve, so whichever setter ran last decides the x axis.
            this.freqMag.SetModeChatXData(xData);
            this.freqMag.SetSumData(data);
        }

        internal void SetMIFData(double[] xData, double[] data)
        {
            this.freqMag.SetModeChatXData(xData);
            this.freqMag.SetMIFData(data);
        }

        internal void SetCMIFData(double[] xData, double[] data)
        {
            this.freqMag.SetModeChatXData(xData);
            this.freqMag.SetCMIFData(data);
        }

        internal int[] SelectedFreqIndex
        {
            get
            {
                // Read from the magnitude chart, which is where frequency selection is kept.
                return this.freqMag.SelectFrqIndex;
            }
        }

       

        public void Dispose()
        {
            // Each host is disposed and its child cleared only if it still has a child. Afterwards
            // all four fields are null, so any further call on this control would dereference
            // null.
            if(this.hostMag.Child != null)
            {
                this.hostMag.Dispose();
                this.hostMag.Child = null;
            }
            if(this.hostPhase.Child != null)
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
