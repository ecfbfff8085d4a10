/*
 * Polar chart control that reacts to a changed signal selection. If the signal's serial number is
 * already selected, it sends the chat a select command carrying the signal info. Otherwise it
 * builds line data through LineAgent and sends an add command. Only after an add does it raise
 * LoadViewParam and switch to the cross cursor. Subscriptions to that event use a lock-free
 * compare-and-swap loop.
 */
using Algorithm;
using Display;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ViewControl
{
    /// <summary>
    /// 雷达指标图界面
    /// </summary>
    internal class PolarControl : BaseControl
    {    
        /// <summary>
        /// Operation IDs sent to the chat in a Command: the add-line case and the selected-line
        /// case.
        /// </summary>
        private const int OPERATE_ADD_LINE = 3;
        private const int OPERATE_SELECTED_LINE = 160;

        public delegate void LoadParamHander();

        /// <summary>
        /// Backing delegate for LoadViewParam; it is null while nothing is subscribed.
        /// </summary>
        LoadParamHander load;
        public event LoadParamHander LoadViewParam
        {
            // Retries Delegate.Combine until CompareExchange confirms no other thread changed load
            // in between, so concurrent subscriptions are not lost.
            add
            {
                LoadParamHander load_old, load_new;
                do
                {
                    load_old = load;
                    load_new = (LoadParamHander)Delegate.Combine(load_old, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref load, load_new, load_old) != load_old);
            }
            // Mirrors add; removing a handler that is not subscribed leaves the list unchanged.
            remove
            {
                LoadParamHander load_old, load_new;
                do
                {
                    load_old = load;
                    load_new = (LoadParamHander)Delegate.Remove(load_old, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref load, load_new, load_old) != load_old);
            }
        }

        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            // Without a query or a selection array, nothing is sent.
            if (m_SignalQuery == null || m_SelSignalSerial == null)
                return;

            Signal xSignal = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);

            // For example, with selected serials {2, 5}, serial 5 gives the select command and
            // serial 7 gives the add command.
            bool rest = Array.Exists(m_SelSignalSerial, (F => F == signainfo.SerialNumber));

            int lineID = rest ? OPERATE_SELECTED_LINE : OPERATE_ADD_LINE;               

            Command cmd = new Command(lineID);

            if (lineID == OPERATE_ADD_LINE)
            {
                LineAgent agent = new LineAgent();

                // With no m_Query, the agent keeps its default frame count and freeze state.
                if (m_Query != null)
                {
                    //如果是回放，使用当前帧数取代
                    agent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();

                    agent.m_bFreeze = m_Query.IsFreeze();

                }

                agent.InitTimeSerialInfo(this.m_DataPreView, null, m_IsAnalysis);
                agent.m_strYRunSerialNumber = signainfo.RunSerialNumber;

                agent.m_YSignal = xSignal;
                // The same signal is used for both axes.
                agent.m_XSignal = xSignal;

                AddLineInfo addLineInfo;
                // If no line condition can be built, the method returns before any command is sent
                // or event raised.
                if (agent.GetLineCondition(out addLineInfo))
                    cmd.m_wParam = addLineInfo;
                else
                    return;
            }
            else
            {
                cmd.m_wParam = signainfo;

                cmd.m_lParam = signainfo;
            }

            this.m_Chat.ReceiveOperateID(cmd);

            // Tests the command's ID after the chat has received it, so the event and cursor
            // change follow only an add.
            if (cmd.m_OperateID == OPERATE_ADD_LINE)
            {
                if (load != null)
                    load.Invoke();

                SetProjectCursor(CURSOR_TYPE.CURSOR_TYPE_CROSS);
            }
        }
    }

}
