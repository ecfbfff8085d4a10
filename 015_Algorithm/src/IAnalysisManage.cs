using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 算法管理
    /// </summary>
    public interface IAnalysisManage : ILookupSignal
    {
        /// <summary>
        /// 所属设备是否修改过
        /// </summary>
        /// <returns></returns>
        bool IsModify();

        /// <summary>
        /// 根据算法类型创建一个算法
        /// </summary>
        /// <param name="analysisMethodType">需要创建算法的算法类型</param>
        /// <returns></returns>
        Analysis GetAnalysisByCreate(string analysisMethodType);

        /// <summary>
        /// 根据算法类型查找该类型算法
        /// </summary>
        /// <param name="analysisMethodType"></param>
        /// <returns></returns>
        Analysis FindAnalysis(string analysisMethodType);

        /// <summary>
        /// 增加一个存在的算法
        /// </summary>
        /// <param name="analysis">需要增加的存在的算法</param>
        /// <returns>返回true失败，false成功</returns>
        bool AddExistAnalysis(Analysis analysis);

        /// <summary>
        /// 删除某种类型的算法
        /// </summary>
        /// <param name="analysisMethodType"></param>
        void DelAnalysis(string analysisMethodType);

        /// <summary>
        /// 检查属于别的模块的算法，如果有则关联别的模块，如果没有则删除
        /// </summary>
        /// <param name="lstAnalysisType"></param>
        void ExistAnalysisType(List<string> lstAnalysisType);

        /// <summary>
        /// 清空关联的算法列表
        /// </summary>
        void ClearAssicate();

        /// <summary>
        /// 算法开始计算前的数据清理
        /// </summary>
        void ClearData();

        /// <summary>
        /// 通知采样信息
        /// </summary>
        /// <param name="sampleInfo"></param>
        void PrepareSample(Sample_Info sampleInfo);

        /// <summary>
        /// 停止采样
        /// </summary>
        void StopSample();

        /// <summary>
        /// 计算选取区域
        /// </summary>
        void CalRange(int instatntIndex,double startTime,double endTime,double yellowPos);


        #region //文件操作

        /// <summary>
        /// Closes every file opened by the analyses under this manager.
        /// </summary>
        void CloseAllFile();

        #endregion

        #region //算法管理   

        /// <summary>
        /// 销毁算法列表
        /// </summary>
        void DeleletAllAnalysis();

        /// <summary>
        /// 获取最小的连续数据量
        /// </summary>
        void GetMinContinueDataCount(ref int blockSize);

        /// <summary>
        /// 获取某个算法下的算法名称，ID，算法类型，是否打印
        /// </summary>
        /// <returns></returns>
        List<AnalysisInfo> GetAnalysisInfo();

        /// <summary>
        /// 获取某个算法下的组名，组ID，是否打印
        /// </summary>
        /// <param name="analysisMethodType"></param>
        /// <returns></returns>
        List<GroupInfo> GetGroupInfo(string analysisMethodType);

        /// <summary>
        /// 获取某个算法下的信号名称，ID，是否打印
        /// </summary>
        /// <param name="analysisMethodType"></param>
        /// <returns></returns>
        List<SignalInfo> GetSignalInfo(string analysisMethodType);

        /// <summary>
        /// 获取所有的信号列表
        /// </summary>
        /// <returns></returns>
        List<Signal> GetAllSignal();

        /// <summary>
        /// 获取某个算法下的信号名称，ID，是否打印
        /// </summary>
        /// <param name="analysisMethodType"></param>
        /// <returns></returns>
        List<SignalInfo> GetSignalInfo(string analysisMethodType,int groupType,bool isFindInside);

        /// <summary>
        /// 获取某个算法下的结果信号、原始信号、组件名、组件序列号
        /// </summary>
        /// <param name="analysisMethodType"></param>
        /// <returns></returns>
        List<AlgorithmInfo> GetGroupSignalInfo(string analysisMethodType, int groupType, bool isFindInside);

        /// <summary>
        /// 根据组件序列号获取某个算法下的结果信号、原始信号、组件名、组件序列号
        /// </summary>
        /// <param name="analysisMethodType"></param>
        /// <param name="groupSerNum"></param>
        /// <param name="isFindInside"></param>
        /// <returns></returns>
        List<AlgorithmInfo> GetGroupSignalInfo(string analysisMethodType, string groupSerNum, bool isFindInside);
        #endregion


        #region //替换

        /// <summary>
        /// 克隆当前算法链表的副本做离线用
        /// </summary>
        /// <param name="passParam">传递参数</param>
        /// <returns></returns>
        IAnalysisManage Clone(PassParam passParam, string directory, bool isNew);

        /// <summary>
        /// 替换信号，目应用于离线查询，即查询替换
        /// </summary>
        /// <param name="dictionary"></param>
        void ReplaceSourceSignal(Dictionary<string, Signal> dictionary);

        #endregion

        /// <summary>
        /// 保存算法信息
        /// </summary>
        /// <param name="isBackup">是否是备份方案</param>
        void SaveAnalysis(bool isBackup);

        /// <summary>
        /// 保存算法信息
        /// </summary>
        /// <returns></returns>
        void SaveAnalysis(System.Xml.XmlElement node);

        /// <summary>
        /// 将配置传入
        /// </summary>
        /// <param name="parentDir">文件路径</param>
        /// <param name="isNew">是否新建算法管理</param>
        /// <param name="isOnline">是否是在线解析的算法</param>
        /// <returns></returns>
        bool LoadAnalysis(string parentDir, bool isNew, bool isOnline);

        /// <summary>
        /// 将配置传入
        /// </summary>
        /// <param name="parentDir">文件路径</param>
        /// <param name="analysis">算法模板</param>
        /// <param name="isNew">是否是新建算法管理</param>
        /// <param name="isOnline">是否是在线解析的算法</param>
        /// <returns></returns>
        bool LoadAnalysis(string parentDir, Analysis analysis, bool isNew, bool isOnline);

        /// <summary>
        /// 将配置传入
        /// </summary>
        /// <param name="node">算法节点</param>
        /// <param name="isNew">是否是新建算法管理</param>
        /// <param name="isOnline">是否是在线解析的算法</param>
        /// <returns></returns>
        bool LoadAnalysis(string parentDir, System.Xml.XmlNode node,  bool isNew, bool isOnline);

        /// <summary>
        /// 初始化算法
        /// </summary>
        void InitAnalysis(Analysis analysis);

        /// <summary>
        /// 清除算法列表
        /// </summary>
        void ClearAnalysis();

        /// <summary>
        /// 清除时统和无关算法
        /// </summary>
        void ClearAnalysisBesideTimeAnalysis();

        /// <summary>
        /// 查询是否存在算法
        /// </summary>
        /// <returns></returns>
        bool IsExistAlgorithm();

        /// <summary>
        /// 替换信号，目应用于离线查询
        /// </summary>
        ///<param name="look">信号查找接口</param>
        void ReplaceSourceSignal(ILookupSignal look);

        /// <summary>
        /// 用于算法中带信号时候设置信号有效状态
        /// </summary>
        /// <param name="validStatus">信号有效状态</param>
        void SetAllSignalStatus(int validStatus);

        /// <summary>
        /// 检查所有信号的有效状态
        /// </summary>
        void CheckAllSignalValidStatus();

        /// <summary>
        /// 判断该设备下所有的信号无效
        /// </summary>
        /// <returns></returns>
        bool IsExistSignalOffline();


        /// <summary>
        /// Recomputes the memory buffer count. Call it after the analysis list changes, because the
        /// Need*BufferCount results are derived from all analyses.
        /// </summary>
        void ChangeMemoryBufferCount();


        /// <summary>
        /// 计算算法块大小
        /// </summary>
        /// <returns></returns>
        int NeedJumpBufferCount();

        /// <summary>
        /// 所有算法中要求需要的原始缓冲计算区
        /// </summary>
        /// <returns></returns>
        int NeedStatBufferCount();

        /// <summary>
        /// 所有算法中要求需要的结果区
        /// </summary>
        /// <returns></returns>
        int NeedSerialBufferCount();

        /// <summary>
        /// 所有算法中要求需要的存放一个采集块的区域
        /// </summary>
        /// <param name="tempBufferSize"></param>
        /// <returns></returns>
        int NeedOneBlockBufferSize(ref int tempBufferSize);

        /// <summary>
        /// 关联另一个算法管理
        /// </summary>
        /// <param name="manage"></param>
        /// <returns></returns>
        bool LinkAssicate(IAnalysisManage manage);

        /// <summary>
        /// 根据类型创建组件
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        Group CreatePrjGroup(int type);

        /// <summary>
        /// 获取算法参数详情
        /// </summary>
        /// <returns></returns>
        string GetAlgParamDetail();

        /// <summary>
        /// 切换菜单
        /// </summary>
        /// <param name="menuName"></param>
        void SwitchMenu(string menuName);

        /// <summary>
        /// 切换模块
        /// </summary>
        /// <param name="moduleType"></param>
        void SwitchModule(string moduleType);
    }
}
