using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// Multi-machine time sync control: status, trigger and the sample status transition table.
    /// </summary>
    public interface IMTS
    {
        /// <summary>
        /// 获取多机双同步参数
        /// </summary>
        void GetPlaneTrigCondition();

        /// <summary>
        /// 获取多机同步状态
        /// </summary>
        List<MTSChn> GetAllMTSStatus();

        /// <summary>
        /// 是否可以手触发
        /// </summary>
        /// <returns></returns>
        bool IsCanHandTrig();

        /// <summary>
        /// 取当前的状态索引
        /// </summary>
        /// <returns></returns>
        string GetSampleStatusIndex();

        /// <summary>
        /// 修改状态索引
        /// </summary>
        /// <param name="strSampleStatus">状态索引</param>
        void ChangeSampleStatus(string strSampleStatus);

        /// <summary>
        /// 修改状态转移表
        /// </summary>
        /// <param name="strSampleStatusList">状态转移表</param>
        void ModifySampleStatusList(string strSampleStatusList);

        /// <summary>
        /// 触发
        /// </summary>
        void HandleTrig();

        /// <summary>
        /// Sends MTS parameters, passed as a single string, down to the device.
        /// </summary>
        void DownLoadMTSParam(string MTSInfo);
    }
}
