using System.Collections.Generic;
using Common;
using Project;
using Algorithm;
using LorveRa;
using ObdeVio;

namespace MainController
{
    // IMainController members asked by the hardware layer (HardWareUser) and the project (DHProject).
    public partial class MainControl
    {
        /// <summary>
        /// 配置（HardWareCfg.ini SystemParameter NICard）为1时支持NI卡
        /// </summary>
        public bool SupportNICard
        {
            get { return new CommonIniFile(ValteRio.HardWareCfgPath).ReadInt("SystemParameter", "NICard", 0) == 1; }
        }

        /// <summary>
        /// 存盘采样中为记录方式，否则为0
        /// </summary>
        public int GetCurrRunMode()
        {
            return (IsSampling() && !IsScopeSample()) ? (int)RUNMODE.RUN_MODE_RECORD : 0;
        }

        /// <summary>
        /// 服务器通知新建工程：在运行参数的工程目录下按工程名新建
        /// </summary>
        public void NewProject()
        {
            ProjectRunParam param = GetProjectRunParam();
            m_Project.NewProject(DHProject.CombineProjectPath(param.CreateProjectDir, param.ProjectName));
        }

        /// <summary>
        /// 服务器通知打开工程；打不开且bShowTip时提示其路径
        /// </summary>
        public void OpenProject(string strPrjPath, bool bShowTip)
        {
            if (!m_Project.OpenProject(strPrjPath) && bShowTip)
            {
                ShowTip(strPrjPath);
            }
        }

        /// <summary>
        /// 客户端（C/S控制方式0）的采样数据要等服务器，其余在本地分析
        /// </summary>
        public bool IsLocalAnalysis()
        {
            return m_CSControlType != 0;
        }

        /// <summary>
        /// 配置（SystemParameter OutDataSource0，ReadCfg按软件包写入）为1时支持外部输出数据源
        /// </summary>
        public bool IsSupportOutData()
        {
            return new CommonIniFile(ValteRio.HardWareCfgPath).ReadInt("SystemParameter", "OutDataSource0", 0) == 1;
        }

        /// <summary>
        /// 新建运行有信号时通知信号改变，界面为其添加波形
        /// </summary>
        public void AddWfm(int nWfmCount)
        {
            if (nWfmCount > 0)
            {
                FireSignalChange();
            }
        }

        /// <summary>
        /// 本程序没有远程存储，运行都存在本地
        /// </summary>
        public bool IsRemoteStorage()
        {
            return false;
        }

        public IRemoteStorage GetRemoteStorage()
        {
            return null;
        }

        public void FindTermSignal(string runSerialNumber, List<int> lstSignalID, ref List<Signal> lstSignal, bool isIncludePrjSignal = true, bool isFindInside = false)
        {
            m_Project.FindTermSignal(runSerialNumber, lstSignalID, ref lstSignal, isIncludePrjSignal, isFindInside);
        }
    }
}
