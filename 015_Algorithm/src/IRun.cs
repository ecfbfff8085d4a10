using System;
using System.Collections.Generic;


namespace Algorithm
{
    /// <summary>
    /// Values follow declaration order, so NOTE_POS is 0 and NOTE_LABEL is 1; inserting a member
    /// before either shifts any stored integer value.
    /// </summary>
    public enum NOTE_TYPE
    {
        NOTE_POS,
        NOTE_LABEL
    }
    /// <summary>
    /// One block of paired samples; lstXData and lstYData are expected to be read index by index
    /// together, so their lengths should match.
    /// </summary>
    public struct KEYVALUE
    {
        /// <summary>
        /// Block号
        /// </summary>
        public int nBlockIndex;
        /// <summary>
        /// YData
        /// </summary>
        public float[] lstYData;
        /// <summary>
        /// XData
        /// </summary>
        public float[] lstXData;
    }

    /// <summary>
    /// Extreme values of one channel within one instant; Pos is a long sample position while Time
    /// is the matching time in seconds or units of the run.
    /// </summary>
    public struct ONCEJUMPDATA
    {
        /// <summary>
        /// 瞬态索引
        /// </summary>
        public int InstantIndex;
        /// <summary>
        /// 瞬态某一通道Pos
        /// </summary>
        public long Pos;
        /// <summary>
        /// 最大值
        /// </summary>
        public float Max;
        /// <summary>
        /// 最小值
        /// </summary>
        public float Min;
        /// <summary>
        /// 所在时间事
        /// </summary>
        public double Time;
    }

    /// <summary>
    /// Unlike ONCEJUMPDATA, the position here is a float, so very large sample positions lose
    /// precision beyond about 16.7 million points.
    /// </summary>
    public struct JUMPDATA
    {
        /// <summary>
        /// 索引
        /// </summary>
        public int nIndex;
        /// <summary>
        /// 所在Pos
        /// </summary>
        public float fltPos;
        /// <summary>
        /// 最大值
        /// </summary>
        public float fltMax;
        /// <summary>
        /// 最小值
        /// </summary>
        public float fltMin;
    }

    /// <summary>
    /// Run中的瞬态信息
    /// </summary>
    public struct InstantInfo
    {
        /// <summary>
        /// 瞬态点数
        /// </summary>
        public int nInstantSize;
        /// <summary>
        /// 瞬态采样频率
        /// </summary>
        public float fltSampleFreq;
    }

    /// <summary>
    /// 运行实列接口
    /// </summary>
    public interface IRun:ILookupSignal
    {
        /// <summary>
        /// 获取分析结果
        /// </summary>
        /// <param name="analysisType">分析类型</param>
        /// <returns>分析结果,无则返回null</returns>
        Analysis GetAnalysis(string analysisType);
        /// <summary>
        /// Returns the time-domain analysis of this run, the one ITimeAnalysisQuery-style lookups
        /// rely on; callers should expect null when none exists, as with GetAnalysis.
        /// </summary>
        Analysis GetITimeAnalysis();

        /// <summary>
        /// 获取分析管理接口
        /// </summary>
        /// <returns></returns>
        IAnalysisManage GetAnalysisManage();

        /// <summary>
        /// 获取采集仪类型
        /// </summary>
        /// <param name="instrumentType">仪器类型</param>
        /// <param name="interfaceType">接口类型</param>
        /// <returns>是否成功</returns>
        bool GetInstrumentInfo(out int instrumentType, out int interfaceType);
        /// <summary>
        /// 获取数据信息
        /// </summary>
        /// <returns>数据信息</returns>
        SampleDataCollect GetSampleDataCollect();

        /// <summary>
        /// 获取数据信息
        /// </summary>
        /// <returns></returns>
        EventCollect GetEventCollect();

        /// <summary>
        /// 保存数据及设置信息
        /// </summary>
        /// <param name="bSample">是否为采集数据</param>
        void SaveEventAndDataInfo(bool bSample, bool isShowMessage = true);
        /// <summary>
        /// 判断是否需要保存
        /// </summary>
        /// <param name="bSample">采集还是回放模拟采集</param>
        /// <returns>是否保存</returns>
        bool CheckChangeAndSave(bool bSample);
        /// <summary>
        /// 获取显示名称
        /// </summary>
        /// <returns>显示名称</returns>
        string GetShowName();

        /// <summary>
        /// 设置回放名称
        /// </summary>
        /// <param name="strName"></param>
        void SetRebackName(string strName);

        /// <summary>
        /// 获取采样开始时间
        /// </summary>
        /// <returns>开始时间</returns>
        DateTime GetStartSampleTime(int instantIndex = 0);
        /// <summary>
        /// 获取采样结束时间
        /// </summary>
        /// <returns>结束时间</returns>
        DateTime GetStopSampleTime(int instantIndex = 0);

        /// <summary>
        /// 关闭实例，返回时候直接删掉！！！！！！！！！
        /// </summary>
        /// <returns>True：成功；False：失败</returns>
        bool CloseRun();

        /// <summary>
        /// Serial number identifying this run; IProject.GetIRun and the other run-keyed project
        /// calls take this string.
        /// </summary>
        string GetRunSerialNumber();

        /// <summary>
        /// Path of the run on disk; IProject.GetIRunFromPath takes this form to find the same
        /// instance again.
        /// </summary>
        string GetRunPath();
        /// <summary>
        /// 消零
        /// </summary>
        void OffsetAverageData(Action<string,bool>eventstring);
        /// <summary>
        /// 设置通道函数
        /// </summary>
        /// <param name="lstMachineId"></param>
        /// <param name="lstChannelId"></param>
        /// <param name="lstTransFactor"></param>
        void MoidfyTransFactor(List<Int32> lstMachineId, List<Int32> lstChannelId,
            List<double> lstTransFactor);
        /// <summary>
        /// 添加历程保存文件的时间.断电续采保存的时间片段信息
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="nAbTime"></param>
        void AddRebackRunKeepTime(long pos, long nAbTime);


           /// <summary>
           /// Changes one hardware parameter addressed by instrument IP, channel group, channel and
           /// cell; paramvalue is passed as text whatever its real type.
           /// </summary>
           bool ModifyParam(string ip,int groupchannelID, int channelID, int cellID, int channelStyle, int paramID, string paramvalue);
        /// <summary>
        /// Same addressing as ModifyParam without cell, reporting whether that channel is balanced.
        /// </summary>
        bool IsChnBalance(string ip, int groupchannelID, int channelID);

        /// <summary>
        /// Creates the output data group and a signal for it from signal; desSignal carries the
        /// created signal only when the call returns true.
        /// </summary>
        bool CreateOutDataGroupAndSignal(Signal signal, out Signal desSignal);
        /// <summary>
        /// Removes what CreateOutDataGroupAndSignal created for this signal.
        /// </summary>
        bool DelOutDataGroupAndSignal(Signal signal);
        /// <summary>
        /// Empties the data of an output signal but keeps the signal itself.
        /// </summary>
        bool ClearOutSignalData(Signal signal);
        /// <summary>
        /// Writes raw bytes for an output signal into block nBlockIndex starting at sample lPos;
        /// nPerChnCount is the number of points per channel in data.
        /// </summary>
        bool WriteOutSignalData(Signal signal, int nBlockIndex, long lPos, int nPerChnCount, byte[] data);
        /// <summary>
        /// With bBackup true the run is saved as a backup copy rather than in place.
        /// </summary>
        bool SaveRun(bool bBackup = false);
        /// <summary>
        /// 检查所有索引块的数据点数中是否有不为1s的情况，尝试修正
        /// </summary>
        void CheckTotalDataCount();
        /// <summary>
        /// 设置Run的采样开始时间（DateTime.ToBinary）
        /// </summary>
        void SetSampleTime(long nRunID, long lSampleTime);
    }
}
