namespace Algorithm
{
    /// <summary>
    /// 统一查询结构体（采集查询数据并广播，分析中引用）
    /// </summary>
    public interface IQuery
    {
        /// <summary>
        /// 获取监测数据点数
        /// </summary>
        /// <returns>默认是大于等于2s从几个数据的公倍数</returns>
        int GetSerialBufferCount();

        /// <summary>
        /// 获取缓冲区点数
        /// </summary>
        /// <returns>默认是大于等于5s</returns>
        int GetStatBufferCount();

        /// <summary>
        /// 获取存储信号缓冲区点数
        /// </summary>
        /// <returns>默认同速度信号缓冲区点数</returns>
        int GetBlockBufferCount();

        /// <summary>
        /// 获取跳数缓冲区点数
        /// </summary>
        /// <returns>默认250</returns>
        int GetJumpBufferCount();

        /// <summary>
        /// 获取是填0还是丢弃
        /// </summary>
        /// <returns>True：填0；False：丢弃</returns>
        bool IsFillZero();

        /// <summary>
        /// 查询监测数据实际点数
        /// </summary>
        /// <returns>客户端显示的实际最大监测点数</returns>
        int GetShowSerialReadRealDataMaxCount();

        /// <summary>
        /// 查询统计数据实际点数
        /// </summary>
        /// <returns>客户端显示的统计最大点数</returns>
        int GetShowStatGetReadReadDataMaxCount();

        /// <summary>
        /// 是否回放离线信号
        /// </summary>
        /// <param name="machineID">采集仪序号</param>
        /// <returns>True：回放离线通道；False：回放在出的通道</returns>
        bool IsRebackDataOnLine(int machineID);

        /// <summary>
        /// 获取数采的未采满块的最大点数
        /// </summary>
        /// <returns>点数</returns>
        int GetMaxContinueDataCount();

        /// <summary>
        /// 获取仪器序列号
        /// </summary>
        /// <returns>仪器序列号</returns>
        string GetInstrumentSerialNumber();

        /// <summary>
        /// 是否冻结
        /// </summary>
        /// <returns>True：是；False：否</returns>
        bool IsFreeze();
        /// <summary>
        /// 返回转数信号的有效值
        /// </summary>
        /// <returns></returns>
        int GetRotateValidValue();
        /// <summary>
        /// 鉴于统计值输出需要的数据点最大个数为5s.而分析块大小的最大点数为256点,因此GPS数据相关的统计也会只用5s的数据去计算.
        /// 本函数主要是提供查询GPS算法统计时限制数据个数的功能.
        /// </summary>
        /// <param name="analysisSerial">统计量的Parent分析序列号</param>
        /// <param name="algorithmID">待输出数据的算法ID</param>
        /// <param name="limitCount">返回静态GPS信号功能统计时限制数据个数</param>
        /// <returns>是否有限制</returns>
        bool GetAlgLimitCount(string analysisSerial, int algorithmID, out int limitCount);

        /// <summary>
        /// Reads a stored string value by key; WriteDataValue stores into the same key space.
        /// </summary>
        string GetDataValue(string keyValue);

        /// <summary>
        /// Stores value under keyValue for later reads through GetDataValue.
        /// </summary>
        void WriteDataValue(string keyValue, string value);

        /// <summary>
        /// 是否回放前使用离线信号 
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <param name="signalSerialNumber">通道序列号</param>
        /// <returns></returns>
        bool IsRebackData(int signalType, string signalSerialNumber);
        /// <summary>
        /// Reports whether sampling runs in high speed mode.
        /// </summary>
        bool IsHighSpeedSample();
        /// <summary>
        /// 强制单通道接收采集仪数据
        /// </summary>
        /// <returns></returns>
        bool IsSingleChnReceiveAllData();
        /// <summary>
        /// Shows a text tip to the user.
        /// </summary>
        void ShowTip(string text);
    }
}
