/*
 * Drives the IO outputs of one workflow step. OneStepIOOperate creates an IOParamOperate per IO
 * entry of the step and starts it; each one subscribes to the data-changed events of its trigger
 * signals and, once the trigger condition holds, writes the entry's output level to its IO signal
 * and unsubscribes. The relation value picks between firing on any single trigger and waiting
 * until every trigger has fired. Dispose removes the subscriptions, and JiTingOperateIO writes
 * every entry's output directly without waiting for triggers.
 */
using System.Collections.Generic;
using Algorithm;
using Channel;

namespace ViewControl
{
    /// <summary>
    /// 单个Io工作流内容
    /// </summary>
    public class OneStepIOOperate
    {
        /// <summary>
        /// 一个步骤
        /// </summary>
        private WPFIOWorkSetParam m_WPFIOWorkSetParam;
        /// <summary>
        /// 一个步骤中的多个IO
        /// </summary>
        private List<IOParamOperate> lstIOParamOperate;
        /// <summary>
        /// 构造函数
        /// </summary>
        public OneStepIOOperate()
        {
            lstIOParamOperate = new List<IOParamOperate>();
        }
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="_wpfIOWorkSetParam"></param>
        public void SetParam(WPFIOWorkSetParam _wpfIOWorkSetParam)
        {
            m_WPFIOWorkSetParam = _wpfIOWorkSetParam;
        }
        /// <summary>
        /// 开始激励
        /// </summary>
        public void StartOperate()
        {
            // Each call creates and subscribes new operators and appends them to the list that
            // Dispose later unsubscribes.
            foreach (var item in m_WPFIOWorkSetParam.m_ListWPFIOParam)
            {
                var ioParamOperate = new IOParamOperate();
                lstIOParamOperate.Add(ioParamOperate);
                // SetParam has to come first, since OperateIOParamToChannel reads the stored
                // entry.
                ioParamOperate.SetParam(item);
                ioParamOperate.OperateIOParamToChannel();
            }
        }

        /// <summary>
        /// 销毁
        /// </summary>
        public void Dispose()
        {
            // Only event handlers are removed; the operators stay in the list.
            if (lstIOParamOperate.Count > 0)
            {
                foreach (var item in lstIOParamOperate)
                {
                    item.DelEvent();
                }
            }
        }
        /// <summary>
        /// IO急停操作
        /// </summary>
        public void JiTingOperateIO()
        {
            foreach (var item in m_WPFIOWorkSetParam.m_ListWPFIOParam)
            {
                // OutValue 1 sets the manual IO level true; any other value sets it false.
                item.SelectSignal.SetParamValue(@"SetManualIOVAlue", (item.OutValue == 1));
                WriteLogOperate.WriteLog(@"IOAutoStop" + "\t" + item.SelectSignal.GetName() + ":" + item.OutValue, LogType.AutoStop);
            }
        }
    }

    /// <summary>
    /// 对Io操作
    /// </summary>
    public class IOParamOperate
    {
        /// <summary>
        /// Io参数设置
        /// </summary>
        private WPFIOSignalParam m_WPFIOSignalParam;
        /// <summary>
        /// 是否完成
        /// </summary>
        private bool IsEnd;
        /// <summary>
        /// 构造函数
        /// </summary>
        public IOParamOperate()
        {
        }
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="_wpfIOSignalParam"></param>
        public void SetParam(WPFIOSignalParam _wpfIOSignalParam)
        {
            m_WPFIOSignalParam = _wpfIOSignalParam;
        }
        /// <summary>
        /// 将Io参数转化过程
        /// </summary>
        public void OperateIOParamToChannel()
        {
            string strWriteLog = "";
            foreach (var item in m_WPFIOSignalParam.m_ListWPFTrigSignalParam)
            {
                // Triggers without a signal are not subscribed and keep whatever IsContinue value
                // they had.
                if (item.SelectSignal != null)
                {
                    // Clearing IsContinue rearms the trigger, so a flag left true from before does
                    // not count toward the condition.
                    item.IsContinue = false;
                    strWriteLog = strWriteLog + item.SelectSignal.GetName() + @",";
                    item.SelectSignal.EventDataChanged += SelectSignal_EventDataChanged;
                }
            }
            strWriteLog = strWriteLog + @"满足关系:" + ((m_WPFIOSignalParam.nRelation == 0) ? @"同时满足" : @"满足其一");
            WriteLogOperate.WriteLog(strWriteLog, LogType.IO);
        }
        /// <summary>
        /// 信号事件改变逻辑进行判断
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SelectSignal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            // The sender is not used; the changed signal comes from the event args and is matched
            // to triggers by serial number.
            Signal ss = e.datachangesignal;
            string strWriteLog = "";
            foreach (var item in m_WPFIOSignalParam.m_ListWPFTrigSignalParam)
            {
                // nRelation 1 is the any-one mode: the first matching, not yet fired trigger that
                // meets its condition unsubscribes every trigger, writes the output once and ends
                // the loop. Every other nRelation value takes the all-required branch below.
                if (m_WPFIOSignalParam.nRelation == 1)//满足其一
                {
                    if (item.SelectSignal.GetSerialNumber() != ss.GetSerialNumber())//寻找信号
                    {
                        continue;
                    }
                    if (item.IsContinue)//防止多次调用
                    {
                        continue;
                    }

                    // Digital signals fire on equality with WPFValue; other types fire only when
                    // strictly greater, so with WPFValue 5 a value of 5 does not fire and 5.1
                    // does.
                    if (ss.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_DIGITAL)
                    {
                        if (BaseParamOperate.GetLastData(ss) == item.WPFValue)
                        {
                            item.IsContinue = true;
                            strWriteLog = string.Format(@"触发信号名称:{0};值:{1}", ss.GetName(), BaseParamOperate.GetLastData(ss));
                            WriteLogOperate.WriteLog(strWriteLog, LogType.IO);
                            // Removing all handlers here keeps later events from writing the
                            // output again.
                            DelEvent();
                        }
                        else
                        {
                            continue;
                        }

                    }
                    else
                    {
                        if (BaseParamOperate.GetLastData(ss) > item.WPFValue)
                        {
                            item.IsContinue = true;
                            strWriteLog = string.Format(@"触发信号名称:{0};值:{1}", ss.GetName(), BaseParamOperate.GetLastData(ss));
                            WriteLogOperate.WriteLog(strWriteLog, LogType.IO);
                            DelEvent();
                        }
                        else
                        {
                            continue;
                        }
                    }

                    m_WPFIOSignalParam.SelectSignal.SetParamValue(@"SetManualIOVAlue", (m_WPFIOSignalParam.OutValue == 1));//修改下一电平值
                    strWriteLog = "IOEnd OutPutValue:" + m_WPFIOSignalParam.OutValue.ToString();
                    WriteLogOperate.WriteLog(strWriteLog, LogType.IO);//写日志
                    break;
                }
                else if (item.SelectSignal.GetSerialNumber() == ss.GetSerialNumber() && !item.IsContinue)//同时满足条件 子循环条件
                {
                    if (ss.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_DIGITAL)
                    {
                        if (BaseParamOperate.GetLastData(ss) == item.WPFValue)
                        {
                            item.IsContinue = true;
                            strWriteLog = string.Format(@"触发信号名称:{0};值:{1}", ss.GetName(), BaseParamOperate.GetLastData(ss));
                            WriteLogOperate.WriteLog(strWriteLog, LogType.IO);
                            item.SelectSignal.EventDataChanged -= SelectSignal_EventDataChanged;//判断到达到其中的一个条件后反注册
                        }
                        else
                        {
                            continue;
                        }

                    }
                    else
                    {
                        if (BaseParamOperate.GetLastData(ss) > item.WPFValue)
                        {
                            item.IsContinue = true;
                            strWriteLog = string.Format(@"触发信号名称:{0};值:{1}", ss.GetName(), BaseParamOperate.GetLastData(ss));
                            WriteLogOperate.WriteLog(strWriteLog, LogType.IO);
                            item.SelectSignal.EventDataChanged -= SelectSignal_EventDataChanged;//判断到达到其中的一个条件后反注册
                        }
                        else
                        {
                            continue;
                        }
                    }

                    // ANDs the flags of all triggers: with triggers A and B, A firing leaves IsEnd
                    // false; when B fires later both flags are true and the output is written.
                    IsEnd = m_WPFIOSignalParam.m_ListWPFTrigSignalParam[0].IsContinue;
                    foreach (var itemEnd in m_WPFIOSignalParam.m_ListWPFTrigSignalParam)
                    {
                        IsEnd = IsEnd & itemEnd.IsContinue;
                    }

                    if (IsEnd)
                    {
                        // The remaining subscriptions are removed before the output is written.
                        DelEvent();

                        m_WPFIOSignalParam.SelectSignal.SetParamValue(@"SetManualIOVAlue", (m_WPFIOSignalParam.OutValue == 1));//修改下一电平值
                        strWriteLog = "IOEnd OutPutValue:" + m_WPFIOSignalParam.OutValue.ToString();
                        WriteLogOperate.WriteLog(strWriteLog, LogType.IO);//写日志
                        break;
                    }
                }
            }

        }
        /// <summary>
        /// 反注册操作
        /// </summary>
        public void DelEvent()
        {
            // Removing a handler that is not attached leaves the event unchanged, so calling this
            // after triggers were removed one by one has no further effect on them.
            foreach (var item in m_WPFIOSignalParam.m_ListWPFTrigSignalParam)
            {
                if (item.SelectSignal != null)
                {
                    item.SelectSignal.EventDataChanged -= SelectSignal_EventDataChanged;
                }
            }
        }
    }
}
