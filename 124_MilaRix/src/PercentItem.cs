/*
 * Holds one run's export progress: per-file percentages for the time file merge and the data file
 * merge, which CalPercent averages into a single run percentage, plus completion and cancel flags.
 * ResetInfo clears the percentage, both flags and both file lists so the item can be reused for
 * another pass.
 */
using System.Collections.Generic;




namespace MilaRix
{
    public class PercentItem
    {
        /// <summary>
        /// Passed as the rounding precision in CalPercent.
        /// </summary>
        private const int DataFileTipRoundCount = 0;
        /// <summary>
        /// 测试数据名
        /// </summary>
        public string m_RunName;
        /// <summary>
        /// 当前测试的序号
        /// </summary>
        public int m_CurrentTestIndex;
        /// <summary>
        /// 测试总数
        /// </summary>
        public int m_TotalTestCount;
        /// <summary>
        /// 合并处理文件的次数
        /// </summary>
        public int m_DealFileCount;
        /// <summary>
        /// 合并TimeFile文件进度信息
        /// </summary>
        public ExportTipInfo m_TimeFileTipInfo;
        /// <summary>
        /// 合并DataFile文件进度信息
        /// </summary>
        public ExportTipInfo m_DataFileTipInfo;
        /// <summary>
        /// 当次测试的完成百分比
        /// </summary>
        public float m_Percent;
        /// <summary>
        /// 测试已完成
        /// </summary>
        private bool m_IsComplete;

        /// <summary>
        /// 是否取消，如果取消，界面不再更新显示
        /// </summary>
        private bool m_IsCancle;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="runName"></param>
        /// <param name="currentTestIndex"></param>
        /// <param name="totalTestCount"></param>
        public PercentItem(string runName, int currentTestIndex, int totalTestCount)
        {
            this.m_RunName = runName;
            this.m_CurrentTestIndex = currentTestIndex;
            this.m_TotalTestCount = totalTestCount;
            // Both info objects must exist before ResetInfo runs, because it clears their lists.
            this.m_TimeFileTipInfo = new ExportTipInfo();
            this.m_DataFileTipInfo = new ExportTipInfo();
            this.ResetInfo();
        }
        public void SetComplete(bool isComplete)
        {
            this.m_IsComplete = isComplete;
        }
        public bool IsComplete
        {
            get { return this.m_IsComplete; }
        }
        public void SetIsCancle(bool isCancle)
        {
            this.m_IsCancle = isCancle;
        }
        public bool IsCancle
        {
            get { return this.m_IsCancle; }
        }
        /// <summary>
        /// 计算进度百分比
        /// </summary>
        public void CalPercent()
        {
            float percent = 0.0f;
            for (int i = 0; i < this.m_TimeFileTipInfo.m_lstFileTipInfo.Count; ++i)
            {
                percent += this.m_TimeFileTipInfo.m_lstFileTipInfo[i].m_Percent;
            }
            for (int j = 0; j < this.m_DataFileTipInfo.m_lstFileTipInfo.Count; ++j)
            {
                percent += this.m_DataFileTipInfo.m_lstFileTipInfo[j].m_Percent;
            }
            //由于m_DataFileTipInfo与m_TimeFileTipInfo会存在次数差，暂时采用均分的办法
            this.m_Percent = ObdeVio.ExtFun.Round(percent / (this.m_DealFileCount * 2), DataFileTipRoundCount);
        }

        /// <summary>
        /// 重置信息
        /// </summary>
        public void ResetInfo()
        {
            // The run name, the test indexes and m_DealFileCount are not reset.
            this.m_Percent = 0.0f;
            this.m_IsComplete = false;
            this.m_IsCancle = false;
            this.m_TimeFileTipInfo.m_lstFileTipInfo.Clear();
            this.m_DataFileTipInfo.m_lstFileTipInfo.Clear();
        }
    }

    /// <summary>
    /// 导出文件的进度信息
    /// </summary>
    public class ExportTipInfo
    {
        /// <summary>
        /// 每一个数据文件的具体信息
        /// </summary>
        public List<FileTipInfo> m_lstFileTipInfo;
        public ExportTipInfo()
        {
            this.m_lstFileTipInfo = new List<FileTipInfo>();
        }
    }

    /// <summary>
    /// 每个参与合并文件的进度信息
    /// </summary>
    public class FileTipInfo
    {
        /// <summary>
        /// 文件名
        /// </summary>
        public string m_FileName;
        /// <summary>
        /// 进度
        /// </summary>
        public float m_Percent;
        public FileTipInfo(string fileName, float percent)
        {
            this.m_FileName = fileName;
            this.m_Percent = percent;
        }
    }
}
