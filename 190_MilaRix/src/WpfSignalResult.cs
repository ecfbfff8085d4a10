/*
 * A result cell tied to one signal. CalResult reads the signal's data in blocks, keeps the largest
 * value and the time of its first occurrence, stores both as strings in a ResultInfo, and shows
 * the value as the cell's Content. A result can also be copied from another ResultInfo or read
 * back from XML. SaveLayOut writes the signal type, the signal serial and a ValueInfo element
 * after the base fields. Sort orders cells by result value, largest first, and breaks ties by id.
 */
using System;
using System.Collections.Generic;
using FenbeVel;
using Algorithm;
using System.Windows.Controls;
using System.Windows;
using System.Xml;
using ObdeVio;

namespace MilaRix
{
    /// <summary>
    /// 信号的应变信息
    /// </summary>
    class WpfSignalResult : WpfRunHeader
    {
        const int ResultDigitalCount = 3;
        /// <summary>
        /// Each ReadStatDataFromFile call asks for at most 1,048,576 points, which limits how many
        /// values one read returns.
        /// </summary>
        private const int DataCountEachTime = 1048576; //每次读取数据量,1M
        /// <summary>
        /// 结果
        /// </summary>
        ResultInfo m_Result;
        /// <summary>
        /// 信号
        /// </summary>
        Signal m_Signal;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="cellType"></param>
        /// <param name="content"></param>
        /// <param name="isCanModify"></param>
        /// <param name="signal"></param>
        /// <param name="runSerial"></param>
        /// <param name="runName"></param>
        public WpfSignalResult(int id, CellType cellType, string content, bool isCanModify, Signal signal, string runSerial, string runName)
            : base(id, cellType, content, isCanModify, runSerial, runName)
        {
            this.m_Signal = signal;
            // The cell starts with an empty result, so IsCaled is false until CalResult,
            // CopyResult or LoadResultNode fills it.
            this.m_Result = new ResultInfo("", "");
        }
        /// <summary>
        /// 获得信号
        /// </summary>
        /// <returns></returns>
        public Signal GetSignal()
        {
            return m_Signal;
        }
        public ResultInfo GetResult()
        {
            return m_Result;
        }

        /// <summary>
        /// 重置
        /// </summary>
        private void ResetResult()
        {
            this.m_Result.Reset();
            // Content is refreshed right after the reset, so an early return from CalResult leaves
            // the cell blank and not showing the old value.
            SetContent();
        }
      
        /// <summary>
        /// 计算最大值
        /// </summary>
        public void CalResult()
        {
            ResetResult();
            //错误检查
            if (this.m_Signal == null)
            {
                return;
            }
 
            // A null signal or a zero data count returns after the reset and leaves an empty
            // result.
            long nCount = m_Signal.GetTotalDataCount();
            if (nCount == 0)
            {
                return;
            }
            // The running maximum starts at float.MinValue so the first value read replaces it;
            // the time stays 0 until then.
            float nMax = float.MinValue;
            float dMax = 0;
            // Example: 2,500,000 points gives nEach = 2 full blocks of 1,048,576 points, then a
            // final block of 2,500,000 - 2,097,152 = 402,848 points.
            int nEach = (int)(nCount / DataCountEachTime);
            // GetMaxValue advances startPos, so consecutive calls read consecutive blocks.
            long startPos = 0;
            for (int i = 0; i < nEach; ++i)
            {
                GetMaxValue(m_Signal, ref startPos, DataCountEachTime, ref nMax, ref dMax);
            }
            //最后非零个
            if (nCount % DataCountEachTime != 0)
            {
                GetMaxValue(m_Signal, ref startPos, nCount % DataCountEachTime, ref nMax, ref dMax);
            }
            //记录信号
            this.m_Result.m_Value = nMax.ToString();
            this.m_Result.m_Time = dMax.ToString();

            //显示结果
            SetContent();
        }
        private void GetMaxValue(Signal signal,  ref long startPos, long readCount, ref float maxValue, ref float dMax)
        {
            float[] vals, times;
            List<float[]> midVal;
            // vals and times are paired by index: times[j] is the time of vals[j].
            long count = signal.ReadStatDataFromFile(0, startPos, readCount, out vals, out times, out midVal);
            // The position moves by the requested count, not by the count returned, so a short
            // read does not shift the start of later blocks.
            startPos += readCount;
            // An empty read leaves the running maximum and its time unchanged.
            if (count == 0)
            {
                return;
            }
            for (int j = 0; j < count; ++j)
            {
                // Strict greater-than keeps the earliest time when the maximum value repeats.
                if (vals[j] > maxValue)
                {
                    maxValue = vals[j];
                    dMax = times[j];
                }
            }
        }
        /// <summary>
        /// 是否已计算
        /// </summary>
        /// <returns></returns>
        public bool IsCaled()
        {
            // Only the value string decides, so a result with an empty value counts as not
            // calculated even if a time is set.
            bool isCaled = !String.IsNullOrEmpty(this.m_Result.m_Value);
            return isCaled;
        }
        /// <summary>
        /// 是否是同采集站同信道号信号
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool IsSameSignal(WpfSignalResult result)
        {
            // Signals match when run serial, machine ID and machine channel ID all agree; both
            // cells must hold a non-null signal, since it is dereferenced here.
            bool isSame = false;
            //序列编号相同
            if (this.m_RunSerial == result.m_RunSerial
                //采集站相同
                && this.m_Signal.GetMachineID() == result.m_Signal.GetMachineID()
                //信道号相同
                && this.m_Signal.GetMacChnID() == result.m_Signal.GetMacChnID())
            {
                isSame = true;
            }
            return isSame;
        }
        /// <summary>
        /// 方法:移动结果
        /// </summary>
        public void CopyResult(ResultInfo resultInfo)
        {
            this.m_Result.CopyData(resultInfo);
            SetContent();
        }
        private void SetContent()
        {
            this.Content =  m_Result.m_Value;
        }

        /// <summary>
        /// 方法:保存布局
        /// </summary>
        /// <param name="element"></param>
        public override void SaveLayOut(XmlElement element)
        {
            // The base fields are written first, then signal type and serial, then a ValueInfo
            // child element holding Time and Value, which is the node shape LoadResultNode reads.
            base.SaveLayOut(element);
            //信号类型
            ExtFun.AddChild(element, XML_SIGNALTYPE, m_Signal.GetSignalType());
            //信号序列
            ExtFun.AddChild(element, XML_SIGNALSERIAL, m_Signal.GetSerialNumber());
            //结果
            XmlElement valueInfoElement = element.OwnerDocument.CreateElement(ResultInfo.XML_VALUEINFO);
            this.m_Result.SaveLayOut(valueInfoElement);
            element.AppendChild(valueInfoElement);
        }
        /// <summary>
        /// 方法:读取Node
        /// </summary>
        /// <param name="valueInfoNode"></param>
        public void LoadResultNode(XmlNode valueInfoNode)
        {
            // Content is refreshed right after loading, so the cell shows the restored value.
            this.m_Result.LoadLayOut(valueInfoNode);
            //显示结果
            SetContent();
        }
        /// <summary>
        /// 结果从大到小排列
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        public static int Sort(WpfSignalResult item1, WpfSignalResult item2)
        {
            // Example: values "7.5" and "3" give -1, so 7.5 sorts first; equal values fall back to
            // id, with the smaller id first.
            float val1 = ExtFun.ToFloat(item1.m_Result.m_Value);
            float val2 = ExtFun.ToFloat(item2.m_Result.m_Value);
            if (val1 > val2)
            {
                return -1;
            }
            else if (val1 < val2)
            {
                return 1;
            }
            int id1 = item1.m_Id;
            int id2 = item2.m_Id;
            if (id1 > id2)
            {
                return 1;
            }
            else if (id1 < id2)
            {
                return -1;
            }
            return 0;
        }
    }
}
