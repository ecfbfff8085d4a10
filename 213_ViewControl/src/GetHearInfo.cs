/*
 * Builds the two header rows of the exported parameter file and records the column where each
 * settings section starts. The constructor derives each start by summing the column counts of the
 * sections before it, and assembles the fault-stop columns from the CAN, auto-IO and RS485 name
 * lists. GetHeadStrs then returns a first row carrying a section title at each start index and a
 * second row carrying every column name.
 */
using System.Collections.Generic;

namespace ViewControl
{
    /// <summary>
    /// 获取列头
    /// </summary>
    public class GetHearInfo
    {
        /// <summary>
        /// 记录结点点
        /// </summary>
        private int m_ActIndex = 0;
        /// <summary>
        /// 记录结点点
        /// </summary>
        private int m_RS485Index = 0;
        /// <summary>
        /// 记录结点点
        /// </summary>
        private int m_CANIndex = 0;
        /// <summary>
        /// 记录结点点
        /// </summary>
        private int m_IOIndex = 0;
        /// <summary>
        /// 记录结点点
        /// </summary>
        private int m_AlarmIndex = 0;
        /// <summary>
        /// 记录结点点
        /// </summary>
        private int m_StopIndex = 0;
        /// <summary>
        /// 最终返回结果
        /// </summary>
        private List<List<string>> m_ListStr;
        /// <summary>
        /// 步骤列表
        /// </summary>
        public readonly List<string> lstBlock = new List<string> { @"#", @"#", @"步骤号", @"步骤时间", @"单位", @"是否子循环" };
        /// <summary>
        /// 自动故障急停
        /// </summary>
        public List<string> m_ListStop = new List<string>();
        /// <summary>
        /// 动作判断设置
        /// </summary>
        public readonly List<string> m_ListAct = new List<string>() { @"条件1通道名称", @"条件1信号名称", @"条件1数值", @"条件1单位", @"条件1误差", @"条件2通道名称", @"条件2信号名称", @"条件2数值", @"条件2单位", @"条件2误差", @"条件关系" };
        /// <summary>
        /// RS485触发激励参数设置
        /// </summary>
        public readonly List<string> m_ListRS485 = new List<string>() { @"RS485通道名称", @"起停状态(0:启动 1、停止 2、保持)", @"温度(电压;(U8555P模式))", @"湿度(流量、电流;(U8555P温度1))", @"温度速率(电压速率;(U8555P温度2/湿度))", @"湿度速率(电流速率;(U8555PTS1))", @"TS1(U8555PTS2)", @"TS2(U8555PTS3)", @"TS3(U8555PTS4)" };
        /// <summary>
        /// CAN触发激励参数设置
        /// </summary>
        public readonly List<string> m_ListCAN = new List<string>() { @"CAN机号", @"消息名称", @"消息ID", @"消息类型", @"数据场长度", @"输出周期", @"channel信息名称", @"ID", @"数值类型", @"输出数值", @"输出通道", @"数据格式(0、Intel 1、Moto)", @"数据类型", @"起始位", @"长度", @"系数", @"偏移", @"是否使用关联(0:Yes;1:No)", @"关联关系(0:+;1:-;2:*)", @"关联总值(倍率)", @"关联消息名", @"关联信号名", @"是否使用滚动(0:Yes;1:No)", @"滚动起始值", @"滚动结束值", @"滚动间隔值" };
        /// <summary>
        /// IO触发激励参数设置
        /// </summary>
        public readonly List<string> m_ListIO = new List<string>() { @"IO通道名称", @"满足条件", @"输出电平", @"信号类型", @"信号名称", @"阈值" };
        /// <summary>
        /// 报警参数设置
        /// </summary>
        public readonly List<string> m_ListAlarm = new List<string>() { @"报警通道名称", @"报警信号名称", @"报警方式", @"起始点(阈值)", @"终止点", @"持续时间", @"单位", @"一级报警阈值", @"二级报警阈值" };
        /// <summary>
        /// 自动故障Io急停设置
        /// </summary>
        public readonly List<string> m_ListAutoIO = new List<string>() { @"IO通道名称", @"输出电平(0、低;1、高)" };
        /// <summary>
        /// 构造函数
        /// </summary>
        public GetHearInfo()
        {
            m_ListStr = new List<List<string>>();
            // With the current lists: the step block has 6 columns, so actions start at 6; actions
            // have 11, so RS485 starts at 17; RS485 has 9, so CAN starts at 26; CAN has 26, so IO
            // starts at 52; IO has 6, so alarm starts at 58; alarm has 9, so stop starts at 67.
            // Adding a column to any list shifts every later start.
            m_ActIndex = lstBlock.Count;
            m_RS485Index = m_ActIndex + m_ListAct.Count;
            m_CANIndex = m_RS485Index + m_ListRS485.Count;
            m_IOIndex = m_CANIndex + m_ListCAN.Count;
            m_AlarmIndex = m_IOIndex + m_ListIO.Count;
            m_StopIndex = m_AlarmIndex + m_ListAlarm.Count;
            // Stop columns reuse the CAN, auto-IO and RS485 names in that order, 26 + 2 + 9 = 37
            // columns; m_ListStop starts empty, so this is what fills it.
            m_ListStop.AddRange(m_ListCAN);
            m_ListStop.AddRange(m_ListAutoIO);
            m_ListStop.AddRange(m_ListRS485);
        }
        /// <summary>
        /// 获取Head
        /// </summary>
        /// <returns></returns>
        public List<List<string>> GetHeadStrs()
        {
            // Each call appends two more rows to the same list and returns it, so a second call on
            // one instance returns four rows.
            HeadStr();
            return m_ListStr;
        }
        /// <summary>
        /// 获取结点信息
        /// </summary>
        /// <returns></returns>
        public int GetActIndex()
        {
            return m_ActIndex;
        }
        /// <summary>
        /// 获取结点信息
        /// </summary>
        /// <returns></returns>
        public int GetRS485Index()
        {
            return m_RS485Index;
        }
        /// <summary>
        /// 获取结点信息
        /// </summary>
        /// <returns></returns>
        public int GetCANIndex()
        {
            return m_CANIndex;
        }
        /// <summary>
        /// 获取结点信息
        /// </summary>
        /// <returns></returns>
        public int GetIOIndex()
        {
            return m_IOIndex;
        }
        /// <summary>
        /// 获取结点信息
        /// </summary>
        /// <returns></returns>
        public int GetAlarmIndex()
        {
            return m_AlarmIndex;
        }
        /// <summary>
        /// 获取结点信息
        /// </summary>
        /// <returns></returns>
        public int GetStopIndex()
        {
            return m_StopIndex;
        }
        /// <summary>
        /// 创建head
        /// </summary>
        private void HeadStr()
        {
            var ListFirstStr = new List<string>() { "#", "#", "步骤号", "步骤时间", "单位", "是否子循环" };
            // Adds m_StopIndex + m_ListStop.Count blanks, 67 + 37 = 104, after the six fixed
            // cells, so the row has 110 cells and every section index set below is in range.
            for (int i = 0; i < m_ListStop.Count + m_StopIndex; i++)
            {
                ListFirstStr.Add("");
            }
            // Each title overwrites the blank at its section's start, so it sits above the first
            // column name of that section in the second row.
            ListFirstStr[m_ActIndex] = @"动作判断设置";
            ListFirstStr[m_RS485Index] = @"RS485通道流程设置";
            ListFirstStr[m_CANIndex] = @"CAN通道流程设置";
            ListFirstStr[m_IOIndex] = @"IO通道流程设置";
            ListFirstStr[m_AlarmIndex] = @"报警流程参数设置";
            ListFirstStr[m_StopIndex] = @"自动故障急停设置";

            var ListAllStr = new List<string>();
            // Concatenates all lists in the same order used to compute the start indexes, 104
            // names in all.
            ListAllStr.AddRange(lstBlock);
            ListAllStr.AddRange(m_ListAct);
            ListAllStr.AddRange(m_ListRS485);
            ListAllStr.AddRange(m_ListCAN);
            ListAllStr.AddRange(m_ListIO);
            ListAllStr.AddRange(m_ListAlarm);
            ListAllStr.AddRange(m_ListStop);

            m_ListStr.Add(ListFirstStr);
            m_ListStr.Add(ListAllStr);
        }

    }
}
