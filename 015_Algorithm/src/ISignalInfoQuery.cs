using System;

namespace Algorithm
{
    /// <summary>
    /// Every lookup is keyed by the pair of signal type and serial string; the same serial under
    /// another type names a different signal.
    /// </summary>
    public interface ISignalInfoQuery
    {
        /// <summary>
        /// 是否为连续采样信号
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="signalSerial">序号</param>
        /// <returns>True：是；False：否</returns>
        bool IsContinueSampleMode(int signalType, string signalSerial);
        /// <summary>
        /// 获取采样频率
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="signalSerial">序号</param>
        /// <returns>分析函数的采样频率</returns>
        float GetSampleFreq(int signalType, string signalSerial);
        /// <summary>
        /// 获得X单位
        /// </summary>
        /// <returns>X单位</returns>
        string GetXUnit();
        /// <summary>
        /// 获取信号单位
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="signalSerial">序号</param>
        /// <returns>信号单位</returns>
        string GetUnit(int signalType, string signalSerial);
        /// <summary>
        /// 获取名称
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="signalSerial">序号</param>
        /// <returns>名称</returns>
        string GetName(int signalType, string signalSerial);
        
        /// <summary>
        /// 获取信号披露
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="signalSerial">序号</param>
        /// <returns>披露</returns>
        string GetSignalDetail(int signalType, string signalSerial);

        /// <summary>
        /// 获取颜色
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="signalSerial">序号</param>
        /// <returns>颜色</returns>
        int GetColor(int signalType, string signalSerial);
        /// <summary>
        /// 设置颜色
        /// </summary>
        /// <param name="signalSerial">通道序列号</param>
        /// <param name="color">颜色值</param>
        void SetColor(string signalSerial, int color);

        /// <summary>
        /// 获取最大显示刻度值
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="signalSerial">序号</param>
        /// <returns>最大显示刻度值</returns>
        double GetMaxCoordValue(int signalType, string signalSerial);
        /// <summary>
        /// 获取最小显示刻度值
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="signalSerial">序号</param>
        /// <returns>最小显示刻度值</returns>
        double GetMinCoordValue(int signalType, string signalSerial);

        /// <summary>
        ///分析块大小
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="signalSerial">序号</param>
        /// <returns>信号的分析块大小</returns>
        int GetAnalysisBlockSize(int signalType, string signalSerial);

        /// <summary>
        /// 获取采样方式
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="signalSerial">序号</param>
        /// <returns>采样方式</returns>
        int GetMeasureType(int signalType, string signalSerial);
        /// <summary>
        /// 获取采样时钟模式
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="signalSerial">序号</param>
        /// <returns>采样方式</returns>
        int GetSampleClockMode(int signalType, string signalSerial);
        /// <summary>
        /// 获取最大屏幕点数
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="signalSerial">序号</param>
        /// <returns>最大屏幕点数</returns>
        int GetMaxScreenSize(int signalType, string signalSerial);
        /// <summary>
        /// 延时点数
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="signalSerial">序号</param>
        /// <returns>延时点数</returns>
        int GetDelayCount(int signalType, string signalSerial);

        /// <summary>
        /// 是否为正延时
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="signalSerial">序号</param>
        /// <returns>True：正延时；False：负延时</returns>
        bool IsPostiveDelay(int signalType, string signalSerial);

        /// <summary>
        /// 获取指定的值
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="signalSerial">序号</param>
        /// <param name="paramName">参数名</param>
        /// <param name="value">值</param>
        /// <returns>True：成功；False：失败</returns>
        bool GetParamValue(int signalType, string signalSerial, string paramName
            , out object value);


        /// <summary>
        /// 获取所有XData
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="signalSerial">序号</param>
        /// <param name="start">数据点开始位置</param>
        /// <param name="count">数据点数</param>
        /// <param name="lstXData">计算的的一维数组的X值</param>
        /// <returns>经过该函数计算的点个数</returns>
        long CalXData(int signalType, string signalSerial, long start, long count,
            ref Single[] lstXData);

        /// <summary>
        /// 获取缓冲区个数
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="signalSerial">信号序列</param>
        /// <returns>数据个数</returns>
        DataBuffer GetDataBuffer(int signalType, string signalSerial);

        /// <summary>
        /// 根据点位置返回所在的数据块
        /// </summary>
        /// <param name="signalSerial">序号</param>
        /// <param name="instantIndex">瞬态Index</param>
        /// <param name="pos">所在位置</param>
        /// <returns>数据块序号</returns>
        int GetBlockDataIndex(string signalSerial, int instantIndex, double pos);
    }
}
