using System;
using System.Collections.Generic;

namespace Project
{
    public partial class DHProject
    {
        /// <summary>
        /// 工程创建时即建好运行列表、自动切Run控制器、重算控制器和多场分析管理，
        /// 主控随后依次调用 SetMainControl、SetGlobalOption、Init
        /// </summary>
        public DHProject()
        {
            m_Runs = new List<Run>();
            m_AutoNewRunController = new AutoNewRunController();
            m_AutoNewRunController.ReStartevent += new EventHandler(m_AutoNewRunController_ReStartevent);
            m_ReCompute = new ReCompute();
            m_MultiRunAnalysisManage = new MultiRunAnalysisManage();
            OneG = 1024L * 1024 * 1024;
            ResetPrjPath();
        }
    }
}
