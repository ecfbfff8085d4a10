/*
 * Host control for the push-button chat. It keeps a minimum size of 100 by 50 and clears the
 * chat's hover flag when the mouse leaves. It also filters the settings tree so that only output
 * IO signals appear, selecting the first one it approves.
 */
using System;
using System.Windows.Forms;
using Display;
using Algorithm;
namespace ViewControl
{
    internal class CtlBtnControl : BaseControl
    {
        private bool IsSetFirstSignal = false;
        public CtlBtnControl()
        {
            ControlMoveProcesser.MinHeight = 50;
            ControlMoveProcesser.MinWidth = 100;

            this.MouseLeave += new EventHandler(CtlBtnControl_MouseLeave);


        }

        private void CtlBtnControl_MouseLeave(object sender, EventArgs e)
        {
            // The hover flag is cleared before the repaint so that the next draw sees the mouse as
            // gone.
            if (m_Chat != null)
            {
                (m_Chat as CtlBtnChat).IsMouseOn = false;
            }

            Invalidate();
        }



        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            base.DelOrAndLine(signainfo);
        }


        public void ResetParam()
        {
            base.FireResetParamter();
        }
        /// <summary>
        /// 这个函数，在带树的控件，都要重载一下
        /// 指示这个控件，可以显示过滤之后的信号。
        /// </summary>
        /// <returns></returns>
        public override bool IsNeedFilter()
        {
            return true;
        }

        //判定一个信号是否可以显示在设置树控上
        //在树控上调用
        public override bool IsDisplayOnTreeControl(SignalInfo info)
        {
            bool bDisplay = false;   //是否能显示在树控上

            ILookupSignal ilookSignal = null;

            // Analysis mode looks signals up in the project's active run and otherwise in the
            // online signal query. If the chosen source is null, nothing is displayed.
            if (m_IsAnalysis)
            {
                ilookSignal = m_Project.GetActiveIRun();
            }
            else
            {
                ilookSignal = m_OnlineSignalQuery;
            }

            if (ilookSignal != null)
            {
                Signal signal = ilookSignal.FindSignal(info.SignalType, info.SerialNumber);

                if (signal != null)
                {
                    //只有基础信号可显示
                    IOBaseSignal baseSignal = signal as IOBaseSignal;
                    if (baseSignal != null)
                    {
                        if (baseSignal.IsOutSignal())
                        {
                            bDisplay = true;
                            // IsSetFirstSignal is never reset, so only the first output signal
                            // this control approves is selected automatically. Later calls only
                            // report whether a signal can be displayed.
                            if (!IsSetFirstSignal)
                            {
                                IsSetFirstSignal = true;
                                ChangeSelectLine(info);
                            }
                        }
                    }

                }

            }



            return bDisplay;
        }        


    }
}
