/*
 * Holds one measurement channel's settings together with its list of per-pressure-point ResultData
 * entries, and manages that list for display, selection, export and saving. Entries enter the list
 * through AddResultData or Load, and both set each entry's Parent to this channel. The IsSelected
 * flags on the entries drive IsExistSelectResult, IsAllSelect and DelSelectedResultData. They also
 * drive GetSelectCalcResult, which builds a detached copy holding clones of only the selected
 * entries. Save writes bCal, Status and a ResultDatas element with one ResultData child per entry,
 * and Load clears the list and rebuilds it from such an element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections.ObjectModel;
using ObdeVio;

namespace MSOffice
{
    /// <summary>
    /// Of the properties here, only ChannelStatus raises change notification, through the base
    /// class's OnPropertyChanged; the auto-properties do not notify.
    /// </summary>
    public class CalcResult : NotifyPropertyChanged
    {


        /// <summary>
        /// Backing field for m_bTime, so m_bTime stays true until it is set otherwise.
        /// </summary>
        private bool _Time = true;
        /// <summary>
        /// Element names written by Save. Load also looks up Xml_bCal, Xml_ResultDatas and
        /// Xml_ResultData, so renaming any of these stops earlier saved data from loading.
        /// </summary>
        public const string Xml_ResultDatas = "ResultDatas";
        public const string Xml_ResultData = "ResultData";
        public const string Xml_bCal = "bCal";
        public const string XML_Status = "Status";

        /// <summary>
        /// 是否是导出或标定数据
        /// </summary>
        /// <returns></returns>
        public bool IsHeatResult { get; set; }
        /// <summary>
        /// 是否为时间戳
        /// </summary>
        public bool m_bTime
        {
            set { _Time = value; }
            get { return _Time; }
        }
        /// <summary>
        /// 记录名称
        /// </summary>
        public string m_RunName { get; set; }
        /// <summary>
        /// 声速测压标定盒SN码
        /// </summary>
        public string m_SN { set; get; }
        /// <summary>
        /// 对应通道索引
        /// </summary>
        public int m_nID { set; get; }

        /// <summary>
        /// 通道名称
        /// </summary>
        public string ChannelName { set; get; }

        private string _ChannelStatus;
        /// <summary>
        /// 通道状态
        /// </summary>
        public string ChannelStatus
        {
            set
            {
                _ChannelStatus = value;
                this.OnPropertyChanged("ChannelStatus");
            }
            get
            {
                return _ChannelStatus;
            }
        }
        /// <summary>
        /// 吹风机组名
        /// </summary>
        public string BlowUpMacWorkType { get; set; }
        /// <summary>
        /// 测点标签名
        /// </summary>
        public string Tag { get; set; }
        /// <summary>
        /// 测点位置（上下左右）
        /// </summary>
        public string m_PointPosition { get; set; }
        /// <summary>
        /// 测点编号
        /// </summary>
        public string m_PointId { get; set; }
        /// <summary>
        /// 测点X坐标
        /// </summary>
        public float CoordinateX { get; set; }
        /// <summary>
        /// 测点Y坐标
        /// </summary>
        public float CoordinateY { get; set; }
        /// <summary>
        /// 测点Z坐标
        /// </summary>
        public float CoordinateZ { get; set; }
        /// <summary>
        /// 测点编号ID
        /// </summary>
        public string SensorID { get; set; }
        /// <summary>
        /// 温度Pck系数ID
        /// </summary>
        public string ModelFaceConvert { get; set; }
        /// <summary>
        /// 传感器类型
        /// </summary>
        public string SerialType { get; set; }
        /// <summary>
        /// 导出序号
        /// </summary>
        public string OutLet { get; set; }
        /// <summary>
        /// 传感器线号
        /// </summary>
        public string LineId { get; set; }
        /// <summary>
        /// 上限频率
        /// </summary>
        public string UpFreq { get; set; }
        /// <summary>
        /// 下限频率
        /// </summary>
        public string DownFreq { get; set; }
        /// <summary>
        /// 滤波等级
        /// </summary>
        public string Filter { get; set; }
        /// <summary>
        /// 标定数据头
        /// </summary>
        public string DemarcateData { get; set; }
        /// <summary>
        /// 采集PFI端口
        /// </summary>
        public string PFIChannelName { get; set; }
        /// <summary>
        /// 通道单脉冲采集计数值
        /// </summary>
        public float Pluse { get; set; }

        /// <summary>
        /// Non-null from construction, and Clone gives each copy a fresh one. IsExistSelectResult,
        /// DealResultData and GetSelectCalcResult enumerate it without a null check.
        /// </summary>
        private ObservableCollection<ResultData> _m_lstResultData;
        /// <summary>
        /// 当前通道下的多压力点数据
        /// </summary>
        public ObservableCollection<ResultData> m_lstResultData
        {
            get { return _m_lstResultData; }
            set { _m_lstResultData = value; }
        }


        public string m_Unit;

        /// <summary>
        /// 初始压力
        /// </summary>
        public float InitPressure { get; set; }
        /// <summary>
        /// bar权重初始电阻
        /// </summary>
        public float InitResis { get; set; }
        /// <summary>
        /// 引线电阻
        /// </summary>
        public float LeadResis { get; set; }
        /// <summary>
        /// 电阻系数
        /// </summary>
        public float Coief { get; set; }

        /// <summary>
        /// 传感器pck系数
        /// </summary>
        public float SensorPCK { get; set; }

        /// <summary>
        /// 传感器系数1
        /// </summary>
        public float SensorSlope { get; set; }
        /// <summary>
        /// 传感器系数2
        /// </summary>
        public float SensorInter
        { get; set; }

        /// <summary>
        /// 压力“Pa、bar、PSI”
        /// </summary>
        public string PressUnit { get; set; }

        /// <summary>
        /// 离散因子
        /// </summary>
        public string m_fltRand { get; set; }

        /// <summary>
        /// 采集界面上的颜色
        /// </summary>
        public int Color { get; set; }

        /// <summary>
        /// 是否计算结果
        /// </summary>
        public bool m_IsValid = false;
        /// <summary>
        /// Saved and loaded under Xml_bCal. DelSelectedResultData sets it to false once the last
        /// point has been removed.
        /// </summary>
        public bool m_bCal
        {
            get;
            set;
        }
        /// <summary>
        /// 记录名称是否显示
        /// </summary>
        /// <param name="lstCalcResult"></param>
        /// <returns></returns>
        public static bool GetIsRunNameVisible(List<CalcResult> lstCalcResult)
        {
            if (lstCalcResult == null || lstCalcResult.Count == 0)
            {
                return false;
            }
            StrList strLstRunName = new StrList();
            foreach (CalcResult calc in lstCalcResult)
            {
                if (calc == null)
                    continue;
                string RunName_sql = calc.m_RunName;
                if (string.IsNullOrEmpty(RunName_sql) || strLstRunName.Contains(RunName_sql))
                {
                    continue;
                }
                strLstRunName.Add(RunName_sql);
            }

            return strLstRunName.Count > 1;
        }
        /// <summary>
        /// Creates the empty point list first, so AddResultData and the enumerating methods can use
        /// it at once. SerialType gets a default text from MultiLanguage.GetText.
        /// </summary>
        public CalcResult()
        {
            m_lstResultData = new ObservableCollection<ResultData>();
            SerialType = MultiLanguage.GetText(448);
        }

        /// <summary>
        /// Sets m_Result to zero on every non-null point but keeps the electrical and physical
        /// values and the list itself. Afterwards, GetLastResult returns 0 whenever IsHeatResult is
        /// true.
        /// </summary>
        public void ResetResult()
        {
            if (m_lstResultData == null || m_lstResultData.Count==0)
                return;
            foreach (ResultData data in m_lstResultData)
            {
                if (data == null)
                    continue;
                data.m_Result = 0;
            }
        }
        /// <summary>
        /// 清除当前通道下的结果数据
        /// </summary>
        public void CleatAllResultData()
        {
            if (m_lstResultData == null || m_lstResultData.Count == 0)
            {
                return;
            }
            m_lstResultData.Clear();
        }
        /// <summary>
        /// Every stored value comes from the arguments, not from this channel's own SensorPCK,
        /// InitPressure and similar properties. The new point's Parent is set before the point is
        /// appended to the end of the list.
        /// </summary>
        public void AddResultData(double _Result, double dianXueValue, double wuliValue, string strRoutine, string resultStatus,float sensorPck,
            double sensorSlope, double sensorInter, float initPress, float initResis, float leadResis,float coief,string pressUnit)
        {
            ResultData resultData = new ResultData();
            resultData.Parent = this;
            resultData.SetResult(_Result, dianXueValue, wuliValue, strRoutine, resultStatus, sensorPck, sensorSlope,
                  sensorInter, initPress, initResis, leadResis,coief,pressUnit);
            m_lstResultData.Add(resultData);
        }
        /// <summary>
        /// 获取最后一个点的结果值
        /// </summary>
        /// <returns></returns>
        public double GetLastResult()
        {
            double lastResult = 0;
            if (m_lstResultData != null && m_lstResultData.Count > 0)
            {
                // When IsHeatResult is true, the last point's calculated m_Result is returned.
                // Otherwise its physical value m_WuLiValue is returned, and 0 is returned when
                // there are no points.
                if (IsHeatResult)
                {
                    lastResult = m_lstResultData[m_lstResultData.Count - 1].m_Result;
                }
                else
                {
                    lastResult = m_lstResultData[m_lstResultData.Count - 1].m_WuLiValue;
                }
            }
            return lastResult;
        }
        /// <summary>
        /// 处理通道下的结果
        /// </summary>
        /// <param name="resultData"></param>
        /// <returns></returns>
        public bool DealResultData(ResultData resultData)
        {
            bool bFind = false;
            foreach (ResultData data in m_lstResultData)
            {
                if (data == resultData)
                {
                    bFind = true;
                    m_lstResultData.Remove(data);
                    break;
                }
            }
            return bFind;
        }
        /// <summary>
        /// 是否存在结果选择状态的数据
        /// </summary>
        public bool IsExistSelectResult()
        {
            bool bExist = false;
            foreach (ResultData data in m_lstResultData)
            {
                if (data.IsSelected)
                {
                    bExist = true;
                    break;
                }
            }
            return bExist;
        }
        /// <summary>
        /// 删除选中状态的结果
        /// </summary>
        public void DelSelectedResultData()
        {
            if (m_lstResultData == null || m_lstResultData.Count == 0)
            {
                return;
            }
            // The loop walks a snapshot copy, because removing from m_lstResultData while
            // enumerating it would throw. For example, with P1 (selected), P2 and P3 (selected),
            // the copy is walked and only P2 remains.
            List<ResultData> lstResultData = new List<ResultData>(m_lstResultData);
            foreach (ResultData data in lstResultData)
            {
                if (data == null || !data.IsSelected)
                    continue;
                m_lstResultData.Remove(data);
            }
            // A channel with no points left is marked as not calculated.
            if (m_lstResultData.Count == 0)
                m_bCal = false;
        }
        /// <summary>
        /// 获取选中状态的数据
        /// </summary>
        public bool GetSelectCalcResult(out CalcResult calcResult)
        {
            calcResult = Clone();
            foreach (ResultData data in m_lstResultData)
            {
                if (data.IsSelected)
                {
                    calcResult.m_lstResultData.Add(data.Clone());
                }
            }
            return calcResult.m_lstResultData.Count > 0;
        }
        /// <summary>
        /// 设置当前通道下数据选择状态
        /// </summary>
        /// <param name="isSelect"></param>
        public void SetAllResultDataSelectStatus(bool isSelect)
        {
            if (m_lstResultData == null || m_lstResultData.Count == 0)
            {
                return;
            }
            foreach (ResultData data in m_lstResultData)
            {
                data.IsSelected = isSelect;
            }
        }
        /// <summary>
        /// 当前通道是否为全选
        /// </summary>
        /// <returns></returns>
        public bool IsAllSelect()
        {
            bool bSelect = false;
            if (m_lstResultData.Count > 0)
            {
                bSelect = true;
                foreach (ResultData data in m_lstResultData)
                {
                    if (!data.IsSelected)
                    {
                        bSelect = false;
                        break;
                    }
                }

            }
            return bSelect;
        }
        /// <summary>
        /// MemberwiseClone copies every field, including the reference to the point list. The list
        /// is therefore replaced with a new empty one, so points added to the copy do not appear in
        /// the original.
        /// </summary>
        public CalcResult Clone()
        {
            CalcResult calcResult = this.MemberwiseClone() as CalcResult;
            calcResult.m_lstResultData = new ObservableCollection<ResultData>();
            return calcResult;
        }
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="parentnode"></param>
        public void Save(XmlElement parentnode)
        {
            ExtFun.AddChild(parentnode, Xml_bCal, m_bCal);
            ExtFun.AddChild(parentnode, XML_Status, ChannelStatus);
         
            XmlElement xmlResultDatas = parentnode.OwnerDocument.CreateElement(Xml_ResultDatas);
            foreach (ResultData data in m_lstResultData)
            {
                if (data == null)
                    continue;
                XmlElement xmlResultData = parentnode.OwnerDocument.CreateElement(Xml_ResultData);
                data.Save(xmlResultData);
                xmlResultDatas.AppendChild(xmlResultData);
            }
            parentnode.AppendChild(xmlResultDatas);
            
        }
        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="parentnode"></param>
        public void Load(XmlNode parentnode)
        {
            bool bCal = false;
            ExtFun.GetValue(parentnode, Xml_bCal, ref bCal);
            m_bCal = bCal;
            m_lstResultData.Clear();

            XmlNode xmlResultDatas = parentnode.SelectSingleNode(Xml_ResultDatas);
            if (xmlResultDatas == null)
                return;
            XmlNodeList resultDataNodeList = xmlResultDatas.SelectNodes(Xml_ResultData);
            if (resultDataNodeList == null || resultDataNodeList.Count == 0)
            {
                return;
            }
            for (int i = 0; i < resultDataNodeList.Count; i++)
            {
                ResultData _data = new ResultData();
                _data.Parent = this;
                _data.Load(resultDataNodeList[i]);
                m_lstResultData.Add(_data);
            }
        }
    }
}
