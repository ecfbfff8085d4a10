/*
 * Part of the main controller that queues end-of-acquisition saving of a run on a background
 * storing thread, waits with a growing timeout until grouped channels need no more size
 * recomputation and then applies it, and pushes IO and key configuration to their operators. It
 * also forwards signal lookups, auto-run resets and text execution to other components; most
 * methods only delegate.
 */
using Project;
using System.Windows;
using Display;
using Log;
using Channel;

using Algorithm;
using Hardware;
using Interactive;

using ObdeVio;
using LorveRa;
using DHMsxdhg;
using DHMswedho;
using DHMswdhp;
using Common;
using ICP.ParamSetup;
using Remote;
using Algorithm.Analysis;


using DHOnLineCtrl;
using DHPlayBackCtrl;
using DHParamCtrl;
using DHViewCtrl;
using DHFileBinBase;
using DHFileCtrl;
using DHView;

using DHApplicationCommand;
using DHDisplayProcess;

namespace MainController
{
    public partial class MainControl : ICreateManage, IMainController, IFindSignal
    {
        #region 数据文件的保存及缓存的更改保存

        /// <summary>
        /// 结束采集的数据保存处理，包括结束系列的保存，及此系列的结束后的删除轨迹文件，重新修改数据文件大小，光标数据文件的创建等
        /// 此函数需在其它结束动作完成，即将采集的通道都已经关闭时才调用
        /// </summary>
        ///<param name="o">触发线程还是采集结束线程触发的</param>
        private void EndStoreSample(string serial_num, bool o)
        {
            // Nothing is stored when no project is loaded or the serial number matches no run, and
            // the caller is not told.
            DHProject project = GetProject();
            //先保存到现有数据中去
            if (project != null)
            {
                Run run = project.GetRun(serial_num);

                // The end-of-series work is queued on the storing thread rather than run here, so
                // this method returns before the data is written.
                if (run != null)
                    m_DataSavingStoreThread.AddOneThread(new EndStoreSampleProcess(project, run, o, m_OnlineGroupChannelManage).EndEventProcessThread);
            }
        }
        #endregion

        #region 处理数据回放的问题

        /// <summary>
        /// 处理数据回放__加载所有数据函数结束最后的调用
        /// </summary>
        private void EndLoadProcessInvoke()
        {
            EndLoadData();
        }

        #endregion


        #region 采集状态控制
        /// <summary>
        /// 循环的处理通道是否全部完成大小重算
        /// </summary>
        private void DealInGroupChannelFinish()
        {
            // Each timeout doubles the span only while it is below the maximum, so from 100 with a
            // maximum of 1000 the waits are 100, 200, 400, 800, then 1600 from then on; the grown
            // span stays in the field for later calls.
            while (m_GroupChannelManage.m_bNeedReback && !m_RebackEvent.WaitOne(m_RebackCheckSpan))
            {
                if (m_RebackCheckSpan < m_MaxRebackSpan)
                    m_RebackCheckSpan *= 2;

                
            }

            // If the flag was cleared elsewhere nothing is done; only when the event fired with
            // the flag still set are run infos built and applied, and the flag cleared so the work
            // is not repeated.
            if (m_GroupChannelManage.m_bNeedReback)
            {
                RunsInfo runs_info=new RunsInfo();
                runs_info.DealWithRunsInfo(m_GroupChannelManage);
                m_GroupChannelManage.DealWithChannelReback(runs_info);
                m_GroupChannelManage.m_bNeedReback = false;
            }
        }

        #endregion

        /// <summary>
        /// 处理基本的IO通道已经配置完成后的工作
        /// </summary>
        private void DealIOChannelsFinish()
        {
            // Each operator is optional and is skipped when null.
            if (m_ParamOperator.m_IoCtrlOper != null)
            {
                //加载系统的配置信息
                m_ParamOperator.m_IoCtrlOper.BuildAndUpdateIOInOutStatus();
            }

            if (m_ParamOperator.m_KeyCtrlOper != null)
            {
                //加载系统的配置信息
                for (int i = 1; i <= CDefine.DSO_MAX_KEY_NO; i++)
                {
                    // Key indices run from 1 to DSO_MAX_KEY_NO inclusive, and each key's
                    // configuration is fetched and pushed by that same index.
                    KeyCtrlConfigInfo kcci = ObdeVio.Utility.GetKeyCtrlConfigInfo(i);
                    m_ParamOperator.m_KeyCtrlOper.UpdateKeyOperByIndex(i, kcci);
                }
            }
        }

        #region IFindSignal 成员
        /// <summary>
        /// 查找类型为SignalType的信号转角触发
        /// </summary>
        /// <param name="SignalType">需要查找的信号类型</param>
        public string FindSignal(int SignalType, string sUnit)
        {
            // The cast needs the online controller to be a DHOnLineController; any other type
            // throws InvalidCastException.
            return ((DHOnLineController)m_OnLineController).FindSignal(SignalType, sUnit);
        }

        /// <summary>
        /// 查找转角信号，为了搜索软件使用
        /// </summary>
        /// <param name="strSignalType">信号类型</param>
        /// <param name="iChn">通道序号</param>
        public string FindSignal(string strSignalType, int iChn, string sUnit)
        {
            // GetProject's result is used without a null check, so a project must be loaded.
            return GetProject().FindSignal(strSignalType, iChn, sUnit);
        }

        #endregion




        #region 检查通道的配置与配置后自动创建工作

        /// <summary>
        /// 自动处理创建连续工作的函数.
        /// </summary>
        public void DealWithAutoCreateRunsWork()
        {
            m_AutoCreateRunThread.ResetAutoCreateRun();
        }

        #endregion

        #region 创建卷积脚本相关

        /// <summary>
        /// 执行脚本语言 
        /// </summary>
        /// <param name="text">脚本语言字段</param>
        /// <returns>结果</returns>
        public string ExecuteText(string text)
        {
            // Returns the string RunDosCmd produces for the given text.
            return ObdeVio.Utility.RunDosCmd(text);
        }

        #endregion
    }
}
