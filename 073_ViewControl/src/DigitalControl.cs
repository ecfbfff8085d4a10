/*
 * A chart control for digital signals, built on BaseControl. The constructors set the control's
 * minimum size, either from an optional "width,height" string or from defaults. When asked to,
 * they also hook mouse wheel scrolling so it reaches the chart view. The overrides pass time-area
 * and signal-selection changes to base helpers and then refresh the minimum size.
 * GetSelectedSignals splits a signal list into groups and returns one of them by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using Algorithm;
using System.Diagnostics;
using System.Windows.Documents;
using DisplayCommon;

namespace ViewControl
{
    class DigitalControl : BaseControl
    {

        /// <summary>
        /// 数字图表鼠标滚轮滚动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DigitalControl_MouseWheel(object sender, MouseEventArgs e)
        {
            Debug.WriteLine("Digital  Control  Mouse Wheel");
            if (m_Chat != null)
            {
                // The system wheel setting sets how many lines to scroll, and a positive Delta
                // means the wheel moved away from the user.
                var wheelLines = SystemParameters.WheelScrollLines;
                // Only a NewDigitalChatView chart gets the wheel call, so other chart types ignore
                // scrolling.
                if (m_Chat as NewDigitalChatView != null)
                    ((NewDigitalChatView)m_Chat).MouseWheel(wheelLines, e.Delta > 0);
            }
        }


        /// <summary>
        /// An empty size string has no comma, so the 130 by 97 defaults apply.
        /// </summary>
        public DigitalControl(Boolean isNew = false)
            : this("", isNew)
        {
        }

        private void InitializeComponent()
        {
            this.Name = "DigitalControl";
        }

        public DigitalControl(String ControlSize, Boolean isNew = false)

        {
            InitializeComponent();            
            m_CanExportToWord = true;
            
            // For example, "200,150" gives MinWidth 200 and MinHeight 150. Only the first two
            // parts are read, and a part that is not a number makes int.Parse throw.
            if (!ControlSize.Contains(","))
            {
                m_ControlMoveProcesser.MinWidth = 130;
                m_ControlMoveProcesser.MinHeight = 97;
            }
            else
            {
                string[] size = ControlSize.Split(',');
                m_ControlMoveProcesser.MinWidth = int.Parse(size[0]);
                m_ControlMoveProcesser.MinHeight = int.Parse(size[1]);
            }

            // The wheel handler is attached only when isNew is true.
            if (isNew)
                this.MouseWheel += new MouseEventHandler(DigitalControl_MouseWheel);
        }



        public System.Drawing.Color GetCurrentBorderColor()
        {
            return GetBorderColor();
        }

        /// <summary>
        /// 设置连线的时间轴区域，出界面后的那一段绘图
        /// </summary>
        /// <param name="info"></param>
        public override void SetTimeArea(PreviewInfo info)
        {
            // The preview's instant index and yellow line position become the control's anchor
            // point.
            SetAnchorPoint(info.InstantIndex, info.YellowLinePos);
        }


        /// <summary>
        /// 更改选择的信号，重绘控件
        /// </summary>
        /// <param name="signainfo"></param>
        public override void ChangeSelectLine(Algorithm.SignalInfo signainfo)
        {
            // The line is changed first and the minimum size is computed after, because the size
            // depends on the current set of lines.
            DelOrAndLine(signainfo);
            SetMinSize();
        }

        public override void ChangeSelectLine(List<Algorithm.SignalInfo> lstsignainfo, bool bAdd)
        {
            base.MultiSelectLine(lstsignainfo, bAdd);
            base.SetMinSize();
        }

     

        /// <summary>
        /// Signals with SignalType 1 are split into runs of the same MachineID, and the other
        /// signals into runs of the same SignalType. Each run is cut off by a slice taken from
        /// startpoint.
        /// </summary>
        public override List<Algorithm.SignalInfo> GetSelectedSignals(List<Algorithm.SignalInfo> allSignals, int index)
        {
            int machineID = -1;
            int signalType = -1;
            int startpoint = 0;
            bool isRecordSignal = true;
            List<List<Algorithm.SignalInfo>> signalsCase = new List<List<SignalInfo>>();
            for (int i = 0; i < allSignals.Count; i++)
            {
                if (allSignals[i].SignalType == 1)
                {
                    if (i == allSignals.Count - 1)
                        signalsCase.Add(allSignals.GetRange(startpoint, i - startpoint + 1));

                    // The -1 starting value stops the first type 1 signal from closing an empty
                    // run.
                    if (machineID != allSignals[i].MachineID && machineID != -1)
                    {
                        signalsCase.Add(allSignals.GetRange(startpoint, i - startpoint));//case
                        startpoint = i;
                    }
                    machineID = allSignals[i].MachineID;
                }
                else
                {
                    // The first signal that is not type 1 closes the run of type 1 signals. The
                    // flag makes sure this happens only once.
                    if (isRecordSignal)
                    {
                        signalsCase.Add(allSignals.GetRange(startpoint, i - startpoint));//case
                        isRecordSignal = false;
                        startpoint = i;
                    }

                    if (i == allSignals.Count - 1)
                        signalsCase.Add(allSignals.GetRange(startpoint, i - startpoint + 1));

                    if (signalType != allSignals[i].SignalType && signalType != -1)
                    {
                        signalsCase.Add(allSignals.GetRange(startpoint, i - startpoint));//case
                        startpoint = i;
                    }
                    signalType = allSignals[i].SignalType;
                }
            }
            // The index wraps around, so with 3 groups an index of 4 gives group 1. An empty list
            // leaves no groups, and the modulo then throws DivideByZeroException.
            return signalsCase[index % signalsCase.Count];
        }




        protected override void BaseControl_MouseUp(object sender, MouseEventArgs e)
        {
            base.BaseControl_MouseUp(sender, e);
        }

        /// <summary>
        /// 右键菜单初始化
        /// </summary>
        protected override void InitPopMenu()
        {
            base.InitPopMenu();

            ContextMenuStrip cms;  //菜单生成类 右键菜单
            // Only in Word or analysis mode is the base menu replaced by a new strip that holds
            // just the export-to-bitmap item.
            if (m_IsRunInWord || m_IsAnalysis)
            {
                cms = new ContextMenuStrip();
                base.m_ViewPopMenu = cms;
                SetMenuForExport(10005, "10505", new EventHandler(base.ToBmpInWord));
            }
        }


    }



}
