using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 在线查询
    /// </summary>
    public interface IOnLineQuery : ILookupSignal
    {
        /// <summary>
        /// 获取某个设备下某个算法下的算法名称，ID，算法类型，是否打印
        /// </summary>
        /// <param name="runSerialNumber"></param>
        /// <returns></returns>
        List<AnalysisInfo> GetAnalysisInfo(string runSerialNumber);

        /// <summary>
        /// 获取某个设备下某个算法下的组名，组ID，是否打印
        /// </summary>
        /// <param name="runSerialNumber"></param>
        /// <param name="analysisMethodType"></param>
        /// <returns></returns>
        List<GroupInfo> GetGroupInfo(string runSerialNumber, string analysisMethodType);

        /// <summary>
        /// 获取某个设备下某个算法下的信号名称，ID，是否打印
        /// </summary>
        /// <param name="runSerialNumber"></param>
        /// <param name="analysisMethodType"></param>
        /// <returns></returns>
        List<SignalInfo> GetSignalInfo(string runSerialNumber, string analysisMethodType);

        /// <summary>
        /// 获取某个设备下某个算法下的信号名称，ID，是否打印
        /// </summary>
        /// <param name="runSerialNumber"></param>
        /// <param name="analysisMethodType"></param>
        /// <returns></returns>
        List<SignalInfo> GetSignalInfo(string runSerialNumber, string analysisMethodType, int groupType,bool isFindInside=false);

        /// <summary>
        /// 获取某个设备下某个算法下的结果信号、原始信号、组件名、组件序列号
        /// </summary>
        /// <param name="runSerialNumber"></param>
        /// <param name="analysismethodtype"></param>
        /// <returns></returns>
        List<AlgorithmInfo> GetGroupSignalInfo(string runSerialNumber, string analysismethodtype, int grouptype, bool bFindInside = false);

        /// <summary>
        /// 根据组件序列号找到某个设备下某个算法下的结果信号、原始信号、组件名、组件序列号
        /// </summary>
        /// <param name="runSerialNumber"></param>
        /// <param name="analysismethodtype"></param>
        /// <returns></returns>
        List<AlgorithmInfo> GetGroupSignalInfo(string runSerialNumber, string analysismethodtype, string groupSerNum, bool bFindInside = false);
    }
}
