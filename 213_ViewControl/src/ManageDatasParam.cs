/*
 * Holds the ordered list of workflow steps and one global automatic-stop parameter set, and keeps
 * their RS485 channel lists in line with the RS422-style hardware channels that the controller
 * reports. SetParam must run before AddParam or CheckRS485, because both reach the controller
 * through m_MainController. It also subscribes to the hardware parameter-change event, so each
 * change reruns CheckRS485. AddParam fills a new step's run and stop RS485 lists from the current
 * channels before storing it, and inserts and deletions renumber the steps. Channel entries are
 * matched by the text from GetDetail, not by object identity.
 */
using Channel;
using Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ViewControl
{
    /// <summary>
    /// 数据管理类
    /// 工作流程数据参与者版本
    /// </summary>
    public class ManageDatasParam
    {
        /// <summary>
        /// 操作步骤的列表
        /// </summary>
        private ObservableCollection<WPFWorkFlowParam> m_ObsWPFWorkFlowParam;
        /// <summary>
        /// 设置公共显示数据
        /// </summary>
        private IMainController m_MainController;
        /// <summary>
        /// 急停参数
        /// </summary>
        private WPFAutoFaultStopParam m_WPFAutoFaultStopParam;

        /// <summary>
        /// 设置显示数据
        /// </summary>
        /// <param name="mainController"></param>
        internal void SetParam(IMainController mainController)
        {
            m_MainController = mainController;
            // Each call adds one more handler to this event.
            m_MainController.GetHardWareCtrl().EventParamChanged += new EventHandler<EventArgs>(RS485Param_EventParamChanged);
            // Fills the global stop list from the current channels. CheckRS485 later adds and
            // removes entries by name.
            CreatRS485(m_WPFAutoFaultStopParam.m_WPFRS485WorkSetParam.m_ListWPFRS485Param);
        }

        /// <summary>
        /// 数据管理构造函数
        /// </summary>
        public ManageDatasParam()
        {
            // Both objects exist from construction, so the getters never return null and SetParam
            // can fill the stop list at once.
            m_ObsWPFWorkFlowParam = new ObservableCollection<WPFWorkFlowParam>();            
            m_WPFAutoFaultStopParam = new WPFAutoFaultStopParam();
        }

        /// <summary>
        /// 获取整体工作流程
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<WPFWorkFlowParam> GetObsWPFWorkFlowParam()
        {
            return m_ObsWPFWorkFlowParam;
        }

        /// <summary>
        /// 获取手动停止配置参数
        /// </summary>
        public WPFAutoFaultStopParam GetStopByHandParam()
        {
            return m_WPFAutoFaultStopParam;
        }

        /// <summary>
        /// 获取当前工作流程
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public WPFWorkFlowParam GetCurrentParam(int index)
        {
            // Index is zero-based while StepID starts at 1: after renumbering, index 0 is the step
            // with StepID 1. An index outside the list throws ArgumentOutOfRangeException.
            return m_ObsWPFWorkFlowParam[index];
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        public void AddParam(WPFWorkFlowParam param, bool isInsert, int index)
        {
            // CreatRS485 appends without comparing names, so a param whose lists are already
            // filled receives a further entry for each channel.
            CreatRS485(param.GetWPFRS485WorkSetParam().m_ListWPFRS485Param);
            CreatRS485(param.GetWPFAutoFaultStopParam().m_WPFRS485WorkSetParam.m_ListWPFRS485Param);
            if (isInsert)
            {
                m_ObsWPFWorkFlowParam.Insert(index, param);
                // Inserting shifts later steps, so all StepIDs and child ParentStepIDs are
                // renumbered. Appending, below, keeps the existing numbers and leaves the new
                // step's StepID as it came in.
                SortDataGrid();
            }
            else
            {
                m_ObsWPFWorkFlowParam.Add(param);
            }
        }

        /// <summary>
        /// 数据填充
        /// </summary>
        /// <param name="m_ObsWPFRS485BaseParam"></param>
        private void CreatRS485(ObservableCollection<WPFRS485BaseParam> m_ObsWPFRS485BaseParam)
        {
            List<HardChannel> listHChannel = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.RS422_CHANNEL_STYLE);
            // The list is left unchanged when the controller reports no RS422-style channels,
            // whether as null or as an empty list.
            if(listHChannel==null||listHChannel.Count==0)
            {
                return;
            }
            foreach (HardChannel item in listHChannel)
            {
                //不能是开关量类型
                if (item.MeasureType != 126)
                {
                    // One new entry per channel, holding the channel and its GetDetail text, which
                    // is the name CheckRS485 later matches on.
                    WPFRS485BaseParam tmpParam = new WPFRS485BaseParam();
                    tmpParam.RS485HardChannel = item;
                    tmpParam.RS485ChannelName = item.GetDetail();
                    m_ObsWPFRS485BaseParam.Add(tmpParam);
                }
            }
        }




        /// <summary>
        /// 删除数据
        /// </summary>
        public void DelParam(WPFWorkFlowParam param)
        {
            // If param is not in the list, Remove changes nothing, but renumbering still runs.
            m_ObsWPFWorkFlowParam.Remove(param);
            SortDataGrid();
        }

        /// <summary>
        /// 对数据进行排序
        /// </summary>
        private void SortDataGrid()
        {
            for (int i = 0; i < m_ObsWPFWorkFlowParam.Count; i++)
            {
                // StepID becomes position plus one. For example, after deleting the second of
                // three steps, the old third step becomes StepID 2, and its children's
                // ParentStepID follows.
                m_ObsWPFWorkFlowParam[i].StepID = (i + 1);
                if (m_ObsWPFWorkFlowParam[i].GetObsChildWPFWorkFlowParam().Count > 0)//子步骤数量
                {
                    ObservableCollection<WPFWorkFlowChildParam> obChild = m_ObsWPFWorkFlowParam[i].GetObsChildWPFWorkFlowParam();
                    foreach (WPFWorkFlowChildParam childParam in obChild)
                    {
                        childParam.ParentStepID = m_ObsWPFWorkFlowParam[i].StepID;
                    }
                }
            }
        }



        /// <summary>
        /// 设置是否允许编辑
        /// </summary>
        /// <param name="canmodify"></param>
        public void SetParamModify(bool canmodify)
        {
            // Affects only steps in the list now; steps added later keep their own CanModify
            // value.
            foreach (WPFWorkFlowParam param in m_ObsWPFWorkFlowParam)
            {
                param.CanModify = canmodify;
            }
        }

        /// <summary>
        /// 相对于通道是：安装通道，RS485下发的是设备号。
        /// </summary>
        public void CheckRS485()
        {
            List<HardChannel> listHChannel = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.RS422_CHANNEL_STYLE);
            // A null result counts as no channels, so every listed entry is removed further down.
            if (listHChannel == null)
            {
                listHChannel = new List<HardChannel>();
            }
            // With no steps there is no reference list, so nothing changes, not even the global
            // stop list.
            if (m_ObsWPFWorkFlowParam.Count<1)
            {
                return;
            }
            // Step 0's run list is taken as the record of which channel names are already present
            // in every list.
            List<string> index = new List<string>();
            foreach (WPFRS485BaseParam item in m_ObsWPFWorkFlowParam[0].GetWPFRS485WorkSetParam().m_ListWPFRS485Param)
            {
                index.Add(item.RS485ChannelName);
            }
            // Names of the channels that exist now. Any listed entry whose name is missing here is
            // removed.
            List<string> channelindex = new List<string>();
            foreach (HardChannel item in listHChannel)
            {
                //不是开关量
                if (item.MeasureType != 126)
                {
                    channelindex.Add(item.GetDetail());
                }
            }
            // Each present channel that is not yet in step 0's list is added to every step's run
            // list and automatic-stop list, and to the global stop list.
            foreach (HardChannel item in listHChannel)
            {
                //不是开关量
                if (item.MeasureType != 126
                    && (!index.Contains(item.GetDetail())))
                {
                    // Every step's run list and emergency-stop list gets its own object; the
                    // global stop list gets its own copy.
                    foreach (WPFWorkFlowParam itemparam in m_ObsWPFWorkFlowParam)//添加
                    {
                        WPFRS485BaseParam tmpParam = new WPFRS485BaseParam();
                        tmpParam.RS485HardChannel = item;
                        tmpParam.RS485ChannelName = item.GetDetail();
                        ObservableCollection<WPFRS485BaseParam> templist = itemparam.GetWPFRS485WorkSetParam().m_ListWPFRS485Param;
                        templist.Add(tmpParam);
                        WPFRS485BaseParam tmpParam1 = new WPFRS485BaseParam();
                        tmpParam1.RS485HardChannel = item;
                        tmpParam1.RS485ChannelName = item.GetDetail();
                        ObservableCollection<WPFRS485BaseParam> templist1 = itemparam.GetWPFAutoFaultStopParam().m_WPFRS485WorkSetParam.m_ListWPFRS485Param;
                        templist1.Add(tmpParam1);
                    }
                    WPFRS485BaseParam tmpStopParam = new WPFRS485BaseParam();
                    tmpStopParam.RS485HardChannel = item;
                    tmpStopParam.RS485ChannelName = item.GetDetail();
                    m_WPFAutoFaultStopParam.m_WPFRS485WorkSetParam.m_ListWPFRS485Param.Add(tmpStopParam);
                }
            }
            // Walks step 0's list backwards because matching entries are removed during the walk,
            // and step 0 is among the steps processed.
            for (int i = m_ObsWPFWorkFlowParam[0].GetWPFRS485WorkSetParam().m_ListWPFRS485Param.Count - 1; i >= 0; i--)
            {
                // One pass can remove several entries with the same name. For example, if
                // positions 3 and 4 hold the same name, handling i=4 removes both, the count drops
                // to 3, and i=3 is skipped here.
                if (i >= m_ObsWPFWorkFlowParam[0].GetWPFRS485WorkSetParam().m_ListWPFRS485Param.Count)
                {
                    continue;
                }
                WPFRS485BaseParam stemp = m_ObsWPFWorkFlowParam[0].GetWPFRS485WorkSetParam().m_ListWPFRS485Param[i];
                // The name is removed from every step's run and stop lists and from the global
                // list, so all lists lose it together.
                if (!channelindex.Contains(stemp.RS485ChannelName))
                {
                    foreach (WPFWorkFlowParam itemstepparam in m_ObsWPFWorkFlowParam)
                    {
                        ObservableCollection<WPFRS485BaseParam> templist = itemstepparam.GetWPFRS485WorkSetParam().m_ListWPFRS485Param;
                        for (int j = templist.Count - 1; j >= 0; j--)
                        {
                            if (templist[j].RS485ChannelName == stemp.RS485ChannelName)
                            {
                                templist.Remove(templist[j]);
                            }
                        }
                        ObservableCollection<WPFRS485BaseParam> templist1 = itemstepparam.GetWPFAutoFaultStopParam().m_WPFRS485WorkSetParam.m_ListWPFRS485Param;
                        for (int j = templist1.Count - 1; j >= 0; j--)
                        {
                            if (templist1[j].RS485ChannelName == stemp.RS485ChannelName)
                            {
                                templist1.Remove(templist1[j]);
                            }
                        }
                    }
                    ObservableCollection<WPFRS485BaseParam> templist3 = m_WPFAutoFaultStopParam.m_WPFRS485WorkSetParam.m_ListWPFRS485Param;
                    for (int j = templist3.Count - 1; j >= 0; j--)
                    {
                        if (templist3[j].RS485ChannelName == stemp.RS485ChannelName)
                        {
                            templist3.Remove(templist3[j]);
                        }
                    }
                }
            }

        }


        /// <summary>
        /// 485通道被改变
        /// 不进行本地配置文件更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RS485Param_EventParamChanged(object sender, EventArgs e)
        {
            // Runs the full add-and-remove pass against the channels reported at the moment of the
            // change.
            CheckRS485();
        }
    }
}
