/*
 * Pairs a magnitude chart and a phase chart, each an AcsSelectionControl hosted in a
 * WindowsFormsHost. It keeps their cursors in step: moving the cursor in one chart moves the
 * other. Signals, selected frequencies and style parameters are passed to both charts together.
 * The phase host is shown only for the amplitude-phase view, and the Y calculation type depends on
 * the same choice.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using Algorithm;
using Display;
using PreviewControl;
using ViewControl;

namespace PelviFen
{
    /// <summary>
    /// AscControl.xaml 的交互逻辑
    /// </summary>
    public partial class AscControl : UserControl
    {
        public AscControl()
        {
            InitializeComponent();
            this.InitControl();
        }

        public void InitControl()
        {
            // Unsubscribes before subscribing, so calling InitControl again does not attach each
            // cursor handler twice.
            this.freqMag.InitChat(null);
            this.freqPhase.InitChat(null);
            this.RemoveAllCursorPosChangedEvent();
            this.AddAllCursorPosChangedEvent();
        }

        public void SetControlStatus(string CurrentItem)
        {
            // The phase chart is hidden unless the item text equals the localized amplitude-phase
            // name.
            hostPhase.Visibility = System.Windows.Visibility.Collapsed;
            if (CurrentItem.Equals(ObdeVio.MultiLanguage.GetText((int)TextID.ModalAmplitudePhase)))
            {
                hostPhase.Visibility = System.Windows.Visibility.Visible;
            }
            //设置Y轴类型
            this.SetYCalType(CurrentItem);
        }

        public void SetYCalType(string CurrentItem)
        {
            // The amplitude-phase item picks magnitude, and any other item picks spectrum. Command
            // 106 is also sent by SetChatInfo, so whichever runs last sets the value.
            SIGNAL_CAL_TYPE ycal = ((CurrentItem.Equals(ObdeVio.MultiLanguage.GetText((int)TextID.ModalAmplitudePhase))) ? SIGNAL_CAL_TYPE.CAL_TYPE_Y_MAGNITUDE : SIGNAL_CAL_TYPE.CAL_TYPE_Y_SPECTRUM);
            ExtFun.SendCmd(this.freqMag.GetChat(), 106, (int)ycal);
        }

        private void RemoveAllCursorPosChangedEvent()
        {
            freqMag.GetChat().EventCursorPosChanged -= MagChartCursorPosChangedEvent;
            freqPhase.GetChat().EventCursorPosChanged -= PhaseChartCursorPosChangedEvent;
        }

        private void AddAllCursorPosChangedEvent()
        {
            freqMag.GetChat().EventCursorPosChanged += MagChartCursorPosChangedEvent;
            freqPhase.GetChat().EventCursorPosChanged += PhaseChartCursorPosChangedEvent;

        }

        public void ChangeSignal()
        {
            freqMag.ChangeSignal();
            freqPhase.ChangeSignal();
        }

        /// <summary>
        /// The handlers are detached while the other chart's cursor is moved. That way any cursor
        /// event raised by ChangeCursorSelectPos does not call back into this pair of handlers.
        /// </summary>
        private void MagChartCursorPosChangedEvent(object sender = null, CursorPosChangedArgs e = null)
        {
            this.RemoveAllCursorPosChangedEvent();
            CursorInfo ci = default(CursorInfo);
            this.freqMag.GetCursorData(out ci);
            // The source chart's selected position becomes the target's nLeft1, and the target's
            // nSelectLeft1 is sent as 0.
            ci.nLeft1 = ci.nSelectLeft1;
            ci.nSelectLeft1 = 0;
            this.freqPhase.ChangeCursorSelectPos(ci);
            this.AddAllCursorPosChangedEvent();
        }

        private void PhaseChartCursorPosChangedEvent(object sender = null, CursorPosChangedArgs e = null)
        {
            this.RemoveAllCursorPosChangedEvent();
            CursorInfo ci = default(CursorInfo);
            this.freqPhase.GetCursorData(out ci);
            ci.nLeft1 = ci.nSelectLeft1;
            ci.nSelectLeft1 = 0;
            this.freqMag.ChangeCursorSelectPos(ci);
            this.AddAllCursorPosChangedEvent();
        }

        public AcsSelectionControl GetMagControl()
        {
            return freqMag;
        }

        public AcsSelectionControl GetPhaseControl()
        {
            return freqPhase;
        }

        /// <summary>
        /// Loads the signals into the magnitude chart, then applies the fixed chart settings from
        /// SetChatInfo.
        /// </summary>
        public void DrawMagData(List<Algorithm.Signal> lstSignal)
        {
            this.freqMag.ChangeSelectLine(lstSignal, false);
            this.SetChatInfo(this.freqMag.GetChat());
        }

        public void DrawPhaseData(List<Algorithm.Signal> lstSignal)
        {
            this.freqPhase.ChangeSelectLine(lstSignal, false);
            this.SetChatInfo(this.freqPhase.GetChat());
        }

        private void SetChatInfo(Chat m_Chat)
        {
            // A fixed set of chart commands; 111 and 112 both get automatic scaling.
            ExtFun.SendCmd(m_Chat, 167, true);
            ExtFun.SendCmd(m_Chat, 168, false);
            ExtFun.SendCmd(m_Chat, 561, true);
            ExtFun.SendCmd(m_Chat, 109, 1);
            ExtFun.SendCmd(m_Chat, 106, 1);
            ExtFun.SendCmd(m_Chat, 111, SCALE_TYPE.SCALE_TYPE_AUTO);
            ExtFun.SendCmd(m_Chat, 112, SCALE_TYPE.SCALE_TYPE_AUTO);
            ExtFun.SendCmd(m_Chat, 143, 9);
        }

        /// <summary>
        /// Both charts get the same list instance, so a frequency added or removed in one chart is
        /// also seen by the other.
        /// </summary>
        public void SetFreqSelection(List<float> lstFreq)
        {
            this.freqMag.SetSelectFreq(lstFreq);
            this.freqPhase.SetSelectFreq(lstFreq);
        }

        public void SetStyleParamter(StyleParamter styleParam)
        {
            freqMag.GetChat().SetStyleParam(styleParam);
            freqPhase.GetChat().SetStyleParam(styleParam);
        }

        public void RefreshParam()
        {
            this.freqMag.GetChat().ReSetStyleParam();
            this.freqPhase.GetChat().ReSetStyleParam();
        }

        public void ClearChart()
        {
            // Passing null to ChangeSelectLine empties both charts.
            this.freqMag.ChangeSelectLine(null);
            this.freqPhase.ChangeSelectLine(null);
        }

        public void Dispose()
        {
            // Each host is disposed before its child is released. Once all four fields are set to
            // null, every other method here that uses them throws NullReferenceException.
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
