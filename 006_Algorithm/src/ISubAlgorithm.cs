using System.Collections.Generic;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 频响类型
    /// </summary>
    internal enum FRFType
    {
        /// <summary>
        /// The type of frequency response.
        /// </summary>
        Non,
        Mimo,
        Simo,
        Miso,
    }

    /// <summary>
    /// 子算法接口
    /// </summary>
    public interface ISubAlgorithm
    {
        /// <summary>
        /// 初始化输出文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="parameters"></param>
        /// <param name="files"></param>
        void InitOutputFiles(string fileName, SPWGroupParameters parameters, ref SourceDataOperator[] files);
        /// <summary>
        /// 初始化输出信号
        /// </summary>
        /// <param name="source"></param>
        /// <param name="signalTypes"></param>
        /// <param name="destination"></param>
        /// <param name="fileName"></param>
        /// <param name="parameters"></param>
        void InitOutputSignals(List<Signal> source, List<int> signalTypes,
           List<Signal> destination, string fileName, SPWGroupParameters parameters);
        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        /// <param name="files"></param>
        /// <param name="parameters"></param>
        /// <param name="sampleFreq"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool Execute(List<Signal> source, List<Signal> destination, SourceDataOperator[] files,
            SPWGroupParameters parameters, float sampleFreq, ref string msg);
        /// <summary>
        /// 创建或打开文件
        /// </summary>
        /// <param name="strDir"></param>
        /// <param name="bCreate"></param>
        /// <param name="parameters"></param>
        /// <param name="fileName"></param>
        /// <param name="destination"></param>
        /// <param name="files"></param>
        /// <param name="dataCollect"></param>
        /// <param name="instantBlockSize"></param>
        /// <param name="sampleFreq"></param>
        void CreateOrOpenFile(string strDir, bool bCreate, SPWGroupParameters parameters,
          string fileName, List<Signal> destination, SourceDataOperator[] files,
          CDataCollect dataCollect, int instantBlockSize, float sampleFreq);
        /// <summary>
        /// 初始化属性和头部
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="parameters"></param>
        void InitAttriAndHeader(Signal signal, SPWGroupParameters parameters);
        /// <summary>
        /// 创建信号
        /// </summary>
        /// <param name="type"></param>
        /// <param name="parameters"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        Signal CreateSignal(int type, SPWGroupParameters parameters, string fileName);
    }
}
