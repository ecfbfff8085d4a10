/*
 * Feeds a histogram-style statistics series to a single-line display and decides, on each
 * processing pass, whether the screen must be laid out again or new points can be appended. Reset
 * records the earliest start time and arms a flag when the line already has pixel data. The next
 * ProcessSampleData call then widens the screen window to run from that time to the last buffered
 * stat record and requests a cross-screen redraw. Otherwise, stat points newer than the last
 * plotted X value are read and appended to the coordinate data. They are then drawn directly, or
 * the pass returns a pixel reprocess when the vertical range changes.
 */
using System;
using System.Collections.Generic;

using Algorithm;
using System.Drawing;

namespace Display
{
    /// <summary>
    /// 样本数据处理类：直方统计， 垂直范围设定方式为，“ChangeMaxMin”类设定
    /// </summary>
    public class SamleDataProcess_Stat_VA : SampleDataProcessor
    {
        /// <summary>
        /// 最大显示样本数
        /// </summary>
        private const int MaxScreenCount = 2000000;

        /// <summary>
        /// 是否正在重排列数据
        /// </summary>
        private bool m_IsRest;

        /// <summary>
        /// Earliest start time of the Y-axis signal, captured in Reset. It serves as the screen
        /// start after any relayout and as the lower bound of the read range.
        /// </summary>
        private float m_MinStartTime;

        /// <summary>
        /// 重置数据
        /// </summary>
        /// <param name="nDataPos">观察的样本起点位置</param>
        /// <returns>无效，真正执行重置数据是用于离线状态下。</returns>
        public override bool Reset(long nDataPos)
        {
            OriginDataCondition originDataCondition = m_SingleLineController.GetOriginDataCondition();//获得条件
            PelsPosition pelsPosition = m_SingleLineController.GetPelsPosition();                     //获取Pels定位变量 
            Algorithm.Signal axis = originDataCondition.m_YAxisDataCondition.ChatSignal;
            m_MinStartTime = SampleDataProcess_XY_VA.GetMinStartTime(axis);
            // The flag is armed only when pixel data already exist; with an empty line the next
            // pass takes the normal append path instead.
            if (m_SingleLineController != null && pelsPosition.m_aLinePelsData != null && pelsPosition.m_aLinePelsData.Length > 0)
            {
                m_IsRest = true;//遇到重置数据
            }
            return true;
        }

        /// <summary>
        /// 调用的样本数据处理函数，需要由子类实现
        /// </summary>
        /// <returns>数据处理的结果。</returns>
        public override RSD_PROCESS ProcessSampleData()
        {
            RSD_PROCESS rd;
            if (m_IsRest)
            {
                rd = DealReset(m_MinStartTime);
                // Cleared after a single reset pass so that later calls append data again.
                m_IsRest = false;   //重排数据不作为下次处理
            }
            else
            {
                rd = DealCommon();
            }
            return rd;
        }
 
        /// <summary>
        /// 处理重排数据
        /// </summary>
        /// <param name="startTime">最小值</param>
        /// <returns></returns>
        private RSD_PROCESS DealReset(float startTime)
        {
            RSD_PROCESS rsProcess;
            OriginDataCondition originDataCondition = this.m_SingleLineController.GetOriginDataCondition();  //获取条件
            AxisDataCondition axisCondition = originDataCondition.m_YAxisDataCondition;   
            if (!axisCondition.IsStatSerial())
            {
                rsProcess = RSD_PROCESS.NONE_PROCESS;
            }
            else
            {
                Algorithm.STATDATA statData = axisCondition.GetBufferLastStatData();
                originDataCondition.m_Position.ScreenStartTime = startTime;
                // Window width runs from the start to the last record's whole time plus a 2-unit
                // margin, e.g. last time 10.7 and start 3 give 10 + 2 - 3 = 9.
                originDataCondition.m_Position.ScreenTime = (int)statData.time + 2 - startTime;
                if (originDataCondition.m_Position.ScreenTime <= 0d)
                {
                    // A start time at or past the last record, e.g. last 1 and start 5 giving -2,
                    // falls back to a width of 2.
                    originDataCondition.m_Position.ScreenTime = 2;
                }
                rsProcess = RSD_PROCESS.CROSS_SCREEN_PRC;
            }
            return rsProcess;
        }

        /// <summary>
        /// 处理正常重排显示数据
        /// </summary>
        /// <returns></returns>
        private RSD_PROCESS DealCommon()
        {
            RSD_PROCESS rsProcess;
            try
            {
                //执行数据预处理，如果是正常，则首先进行数据追加，并更新屏幕显示数据结束时间，如果当前时间小于最大时间，则直接显示
                //否则，对当前的显示数据重新排列，显示回到最开始。 
                //针对原始数据 进行数据值的显示。
                //1获取条件
                Condition condition = m_SingleLineController.GetCondition();

                OriginDataCondition originDataCondition = this.m_SingleLineController.GetOriginDataCondition();   //获取条件
                // Only Y data type 2 is handled here; every other type returns NONE_PROCESS.
                if (condition.m_YDataType == 2)
                {
                    Algorithm.Signal axis = m_SingleLineController.GetOriginDataCondition().m_YAxisDataCondition.ChatSignal;                     //获取轴的数据

                    //获取X轴数据
                    LineCoordData xLineCoordData = m_SingleLineController.GetLineCoordData();

                    PelsPosition pelsPosition = m_SingleLineController.GetPelsPosition();                     //获取Pels定位变量 

                    double endTime = GetEndTime(axis);

                    originDataCondition.m_Position.BlockIndex = originDataCondition.m_YAxisDataCondition.GetBufferInstantIndex();

                    int blockIndex = originDataCondition.m_Position.BlockIndex;    //表示当前缓存块索引

                    //获取最大时间
                    float maxTime = 0;
                    // maxTime is the last X value already plotted, raised to m_MinStartTime if it
                    // is lower, and stays 0 when nothing is plotted yet. It becomes the lower time
                    // bound of the buffer read.
                    if (xLineCoordData.Length > 0)
                    {
                        maxTime = xLineCoordData.m_aXLineCoordData[xLineCoordData.m_aXLineCoordData.Length - 1];

                        if (maxTime < m_MinStartTime)
                        {
                            maxTime =m_MinStartTime;
                        }
                    }

                    // No stat record is newer than what is already on screen.
                    if (endTime <= maxTime) //没有新的数据
                    {
                        rsProcess = RSD_PROCESS.NONE_PROCESS;
                        return rsProcess;
                    }

                    float[] statData1 = null;                                   //第一行数据
                    float[] statData2 = null;                                   //第二行数据，双峰时使用
                    List<float[]> aFid = null;                                  //描述信息
                    axis.ReadStatDataFromBuffer(blockIndex, maxTime, (float)endTime, out statData1, out statData2, out aFid);//读取数据
                    // statData2 is the series passed first to AddLineData and CalSamplePelsData,
                    // so an empty statData2 means there is nothing to plot.
                    if (statData2.Length == 0) //没有读取到数据
                    {
                        rsProcess = RSD_PROCESS.NONE_PROCESS;
                        return rsProcess;
                    }

                    // If the new end time lies outside the window from ScreenStartTime to
                    // ScreenStartTime + ScreenTime, the window is rebuilt from m_MinStartTime. Its
                    // width becomes the whole end time plus 2, e.g. 57.3 gives 59, and a full
                    // redraw is requested.
                    if (originDataCondition.m_Position.ScreenStartTime >= endTime ||
                        originDataCondition.m_Position.ScreenStartTime + originDataCondition.m_Position.ScreenTime < endTime)//数据超出屏显示范围
                    {
                        originDataCondition.m_Position.ScreenStartTime = m_MinStartTime;
                        originDataCondition.m_Position.ScreenTime = (int)(endTime) + 2;
                        rsProcess = RSD_PROCESS.CROSS_SCREEN_PRC;
                        return rsProcess;
                    }

                    //start
                    RSD_PROCESS stRsProcess = RSD_PROCESS.NONE_PROCESS;
                    PelsDataOffer pelsOffer = m_SingleLineController.GetPelsDataOffer();    //数据处理模块
                    DrawGraph drawGraph = m_SingleLineController.GetDrawGraph();   //绘制模块
                    // Data is appended before the range check, so both the rescale path and the
                    // direct-draw path see it.
                    xLineCoordData.AddLineData(statData2, statData1, false, null, null);        //增加显示数据
                    ChangeMaxMinCoordValue changeMaxMin = m_ChangeMaxMin;           //显示值比例关系（scalebar上的转换值）改变时使用显示数据垂直范围
                    // A changed vertical range returns PELS_PROCESS so the caller can recompute
                    // pixels for all data. Otherwise only the new points are converted, using the
                    // total length after the append.
                    if (changeMaxMin.IsChangeMaxMinValue(null, statData1))
                    {
                        stRsProcess = RSD_PROCESS.PELS_PROCESS;
                    }
                    else
                    {
                        int tmpLength = xLineCoordData.Length;
                        Point[] aPoint = null;
                        pelsOffer.CalSamplePelsData(tmpLength, statData2, statData1, out aPoint);
                        // Stat info is fetched before the new pixel points are stored and drawn,
                        // ahead of ShowStatInfo.
                        m_SingleLineController.GetStatInfo_Second();  //调用缺陷信息
                        //////////////确定Pels定位点
                        pelsPosition.AddLinePelsData(aPoint);
                        drawGraph.ShowSampleData(aPoint);
                        drawGraph.ShowStatInfo();
                    }
                    rsProcess = stRsProcess;

                    //end
                }
                else
                {
                    rsProcess = RSD_PROCESS.NONE_PROCESS;
                }
            }
            catch (Exception)//异常退出
            {
                // Any exception during the pass yields NONE_PROCESS; changes made to the window or
                // coordinate data before the failure are kept.
                rsProcess = RSD_PROCESS.NONE_PROCESS;
            }
            return rsProcess;
        }
        
        /// <summary>
        /// 获取最大样本时间
        /// </summary>
        /// <param name="axis">数据轴空间</param>
        /// <returns>最大样本时间。</returns>
        private double GetEndTime(Signal axis)
        {
            // End time is the time field of the last record in the signal's stat buffer.
            return axis.GetLastStatBuffer().time;
        }
    }
}
