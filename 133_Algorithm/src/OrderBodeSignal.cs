/*
 * Exposes stored order-analysis results as a signal and carries the order-tracking settings.
 * OrderBodeSignal maps sample offsets to block numbers through PositionList, returns per-block
 * time, speed and raw block data read through m_DataOperator, and sizes its statistics buffer from
 * the same per-block byte size that CalZData checks. Real-time signals skip this path and use the
 * base Signal reads. OrderAlgorithmParam holds the tracking settings and round-trips them through
 * an OrderParam XML element. OrderMiddleParam holds the working state of an analysis pass and can
 * copy it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ObdeVio;
using AnalysisInterface;

namespace Algorithm
{
    public class OrderBodeSignal : Signal
    {
        /// <summary>
        /// One entry per stored block, in block-number order: the list index is the block number
        /// passed to ReadBlockData, Postion is the sample offset where that block starts and Speed
        /// is its speed. GetBlockIndex expects Postion values to ascend.
        /// </summary>
        public List<OrderPostion> PositionList { get; set; }

        public OrderBodeSignal()
        {
            // The attribute and header must be the order-specific types, because GetOrderBodeAttri
            // and GetBodeHeader cast with as and the rest of the class dereferences what they
            // return.
            m_SignalAttri = new OrderSignalAttri();
            m_Header = new OrderBodeHeader();
            // The attribute and the header carry the same signal type value, so they are set
            // together.
            m_SignalAttri.m_SignalType = 40;
            m_Header.m_SignalType = 40;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
            m_DataBuffer = new DataBuffer(2);
        }
        /// <summary>
        /// Returns null if m_Header has been replaced by something that is not an OrderBodeHeader,
        /// since the cast uses as.
        /// </summary>
        public OrderBodeHeader GetBodeHeader()
        {
            return m_Header as OrderBodeHeader;
        }
        public OrderSignalAttri GetOrderBodeAttri()
        {
            return m_SignalAttri as OrderSignalAttri;
        }
        /// <summary>
        /// Picks how many statistics records the data buffer keeps. A DHJ1402 setting of 1 gives a
        /// fixed 10. Otherwise the count is what fits in 30 MiB of per-block records, unless
        /// BodeMaxBuffer overrides it, and it is never below 10.
        /// </summary>
        public override void InitMemoryBufferCount()
        {
            int nBufferCount = 200;
            //有缓存配置，使用配置值， 否则使用拘束配置值
            string strValue = "";
            if (m_Query != null)
                strValue = m_Query.GetDataValue("DHJ1402");
            bool isSix = false;
            // DHJ1402 only counts when it parses as exactly 1. Any other number, unparseable text
            // or a missing query takes the sized path below.
            if (!string.IsNullOrEmpty(strValue))
            {
                int nVal = 0;
                if (int.TryParse(strValue, out nVal))
                {
                    if (nVal == 1)
                    {
                        isSix = true;
                    }
                }
            }
            if (isSix)
            {
                nBufferCount = 10;
            }
            else
            {
                nBufferCount = 3000;
                OrderSignalAttri orderAttri = GetOrderBodeAttri();
                // Bytes per stored block, the same length CalZData requires. For OrderUpLimit 10
                // and OrderCycleCount 8 this is 10*8*2*4*2+16 = 1296. The +16 keeps the divisor
                // non-zero when either setting is 0.
                int nRecordEachTurns = orderAttri.OrderUpLimit * orderAttri.OrderCycleCount * 2 * 4 * 2 + 16;
                // Counts how many records fit in 30 MiB. For the example above, 31457280 / 1296 =
                // 24272. When either setting is 0 the record is 16 bytes and the count is 1966080.
                nBufferCount = (30 * 1024 * 1024) / nRecordEachTurns;
                //     读取配置，
                string strMaxBuffer = "";
                if (m_Query != null)
                    strMaxBuffer = m_Query.GetDataValue("BodeMaxBuffer");
                // A parseable BodeMaxBuffer replaces the computed count outright, so it can raise
                // or lower it.
                if (!string.IsNullOrEmpty(strMaxBuffer))
                {
                    int nMaxBuffer = 0;
                    if (int.TryParse(strMaxBuffer, out nMaxBuffer))
                    {
                        nBufferCount = nMaxBuffer;
                    }
                }
                // The floor applies to both the computed and the configured count. Zero or
                // negative configured values therefore end up as 10, as does a record larger than
                // 3 MiB.
                if (nBufferCount < 10)
                    nBufferCount = 10;
            }
            // Applies the chosen count to the buffer created in the constructor.
            m_DataBuffer.SetStatBufferSize(nBufferCount);
        }
        public override string GetXUnit()
        {
            return "rpm";
        }
        /// <summary>
        /// Answers named parameter lookups from the order attributes; unknown names give a null
        /// value and false. ORDER_RESOLUTION reports OrderCycleCount. ORDER_MAXINDEX reports the
        /// last valid block number, which is the same upper bound GetBlockIndex can return, or 0
        /// when there are no blocks.
        /// </summary>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool bResult = false;
            switch (strParamName)
            {
                case "ORDER_STARTCANV":
                    Value = GetOrderBodeAttri().StartCanSpeed;
                    bResult = true;
                    break;
                case "ORDER_ENDCANV":
                    Value = GetOrderBodeAttri().EndCanSpeed;
                    bResult = true;
                    break;
                case "ORDER_UPLIMIT":
                    Value = GetOrderBodeAttri().OrderUpLimit;
                    bResult = true;
                    break;
                case "ORDER_RESOLUTION":
                    Value = GetOrderBodeAttri().OrderCycleCount;
                    bResult = true;
                    break;
                case "ORDER_MAXINDEX":
                    Value = PositionList != null && PositionList.Count > 0 ? PositionList.Count - 1 : 0;
                    bResult = true;
                    break;
                case "SpeedStatus":
                    Value = GetOrderBodeAttri().CanSpeedStatus;
                    bResult = true;
                    break;
                case "Type":
                    Value = 0;
                    bResult = true;
                    break;
                default:
                    Value = null;
                    bResult = false;
                    break;
            }
            return bResult;
        }
        /// <summary>
        /// For stored order data, iStart and iCount are sample offsets, not point counts. Both ends
        /// are mapped to block numbers, and every block from start to end inclusive becomes one
        /// point. With Postions 0, 1000 and 2000, iStart 1500 and iCount 1000 map to blocks 1 and
        /// 2, giving two points.
        /// </summary>
        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            // Real-time signals use the base Signal read; everything below serves only stored
            // order data.
            if (m_SignalAttri.m_IsRealTime)
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);

            //  Order数据读取
            if (m_DataOperator == null || PositionList == null||PositionList.Count ==0 )
            {
                // With no data operator or no blocks, the method returns empty outputs and 0.
                lstYData = new float[0];
                lstXData = new float[0];
                lstzdata = new List<float[]>();
                return 0;
            }
            //  应该从哪个点开始读取数据
            int startIndex = GetBlockIndex((int)iStart);
            // 最后要读取数据的人 位置
            int endIndex = GetBlockIndex((int)(iStart + iCount));
            // The arrays are sized for the inclusive block range. GetBlockIndex never returns more
            // than PositionList.Count - 1, so every slot gets a value.
            lstYData = new float[endIndex - startIndex + 1];
            lstXData = new float[endIndex - startIndex + 1];
            lstzdata = new List<float[]>();
            //  采样频率
            float fSampleTime = 1.0f / GetSampleFreq();
            for (int i = 0; i < lstXData.Length; i++)
            {
                if (PositionList.Count > startIndex + i)
                {
                    // X is the block's start time in seconds (its sample offset times
                    // 1/SampleFreq) and Y is its speed. The Z entry is the block's decoded raw
                    // data, which is an empty array when CalZData rejects the read.
                    lstXData[i] = PositionList[startIndex + i].Postion * fSampleTime;
                    lstYData[i] = PositionList[startIndex + i].Speed;
                    lstzdata.Add(CalZData(startIndex + i));
                }
            }
            return lstYData.Length;
        }
        /// <summary>
        /// Walks the blocks the same way as ReadStatDataFromFile but packs them as one segment.
        /// Each output list gets a single entry, and the DATAPOS entry records the point count and
        /// the start offset of the first block.
        /// </summary>
        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            if (m_SignalAttri.m_IsRealTime)
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);

            lstPos = new List<DATAPOS>();
            lstYData = new List<float[]>();
            lstXData = new List<float[]>();
            lstZData = new List<List<float[]>>();
            //  Order数据读取
            if (m_DataOperator == null || PositionList == null)
            {
                lstPos = new List<DATAPOS>();
                return 0;
            }
            //  应该从哪个点开始读取数据
            int startIndex = GetBlockIndex((int)iStart);
            // 最后要读取数据的人 位置
            int endIndex = GetBlockIndex((int)(iStart + iCount));
            // An empty PositionList is not turned away here. GetBlockIndex gives 0 for both ends,
            // so the arrays hold one zero point, the Z list stays empty and the method returns 1.
            float[] lstY = new float[endIndex - startIndex + 1];
            float[] lstX = new float[endIndex - startIndex + 1];
            List<float[]> lstZ = new List<float[]>();
            //  采样频率
            float fSampleTime = 1.0f / GetSampleFreq();
            for (int i = 0; i < lstX.Length; i++)
            {
                if (PositionList.Count > startIndex + i)
                {
                    lstX[i] = PositionList[startIndex + i].Postion * fSampleTime;
                    lstY[i] = PositionList[startIndex + i].Speed;
                    lstZ.Add(CalZData(startIndex + i));
                }
            }
            lstXData.Add(lstX);
            lstYData.Add(lstY);
            lstZData.Add(lstZ);
            // nTotalDataPos is the sample offset of the first block in the range, or 0 when
            // startIndex lies past the end of the list.
            lstPos.Add(new DATAPOS()
            {
                nPerDataCount = lstY.Length,
                nTotalDataPos = PositionList != null && PositionList.Count > startIndex ? PositionList[startIndex].Postion : 0,
            });
            return lstY.Length;
        }
        /// <summary>
        /// Loads one block through m_DataOperator and converts its bytes with Utility.ByteToFloat.
        /// A negative index, a zero result from ReadBlockData, or a buffer whose length differs
        /// from the expected block size gives an empty array. For OrderUpLimit 10 and
        /// OrderCycleCount 8, the expected length is 160*4*2+16 = 1296 bytes, matching the record
        /// size used in InitMemoryBufferCount.
        /// </summary>
        private float[] CalZData(int index)
        {
            if (index < 0)
                return new float[0];
            OrderSignalAttri orderAttri = GetOrderBodeAttri();
            int nEachChanCount = orderAttri.OrderUpLimit * orderAttri.OrderCycleCount * 2;
            byte[] dataBuffer = null;
            int nResult = m_DataOperator.ReadBlockData(index, out dataBuffer, 0);
            if (nResult == 0 || dataBuffer.Length != nEachChanCount * 4 * 2 + 16)
            {
                return new float[0];
            }
            float[] retFloat = ObdeVio.Utility.ByteToFloat(dataBuffer);
            return retFloat;
        }
        /// <summary>
        /// 获取二进制文件中的块号
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        private int GetBlockIndex(int offset)
        {
            // With zero or one block every offset maps to block 0. This also keeps the
            // PositionList[0] read below from running on an empty list.
            if (PositionList.Count <= 1)
                return 0;
            bool ret = false;
            int index = 0;
            // A linear scan finds the first i where Postion[i-1] <= offset < Postion[i] and yields
            // i-1. With Postions 0, 1000 and 2000, an offset of 1000 or 1500 gives 1. On unsorted
            // data the first matching adjacent pair wins.
            for (int i = 1; PositionList != null && i < PositionList.Count; i++)
            {
                OrderPostion post1 = PositionList[i - 1];
                if (post1.Postion <= offset)
                {
                    OrderPostion post2 = PositionList[i];
                    if (post2.Postion > offset)
                    {
                        ret = true;
                        index = i - 1;
                        break;
                    }
                }
            }
            if (ret)
                return index;

            // No pair matched, so the offset lies before the first block or at or beyond the last
            // block's start. For example, -5 gives 0 and 2500 gives 2.
            if (offset <= PositionList[0].Postion)
                return 0;
            return PositionList.Count - 1;
        }
    }

    /// <summary>
    /// Order跟踪算法参数
    /// </summary>
    public class OrderAlgorithmParam
    {
        #region 公共属性
        /// <summary>
        /// 阶比的参数
        /// </summary>
        private string canvSignal;		// 阶比相关信号名称
        /// <summary>
        /// 阶比的参数
        /// </summary>
        public string CanvSignal
        {
            get { return canvSignal; }
            set { canvSignal = value; }
        }
        /// <summary>
        /// 阶比的参数
        /// </summary>
        public string PhaseSignal { get; set; }
        private SpeedStatus canSpeedStatus;
        /// <summary>
        /// 转速状态，正序、逆序还是正逆序 1正序，2逆序，3正逆序
        /// </summary>
        public SpeedStatus CanSpeedStatus
        {
            get { return canSpeedStatus; }
            set { canSpeedStatus = value; }
        }

        public bool IsSourceSignalResampleData;

        /// <summary>
        /// Added to ThresholdValue by GetThresholdValue.
        /// </summary>
        private int canSpeedSpan = 20;
        /// <summary>
        /// 设定转速的偏差;日月星驱动器的转速乘以4后的值
        /// </summary>
        public int CanSpeedSpan
        {
            get { return canSpeedSpan; }
            set { canSpeedSpan = value; }
        }

        private int canUpLimit = 3000;
        /// <summary>
        /// Can转速上限;日月星驱动器的转速乘以4后的值
        /// </summary>
        public int CanUpLimit
        {
            get { return canUpLimit; }
            set { canUpLimit = value; }
        }

        private int canDownLimit = 100;
        /// <summary>
        /// Can转速下限;日月星驱动器的转速乘以4后的值
        /// </summary>
        public int CanDownLimit
        {
            get { return canDownLimit; }
            set { canDownLimit = value; }
        }

        private bool isCananalysis;
        /// <summary>
        /// 是否是Can转速分析模式
        /// </summary>
        public bool IsCanAnalysis
        {
            get { return isCananalysis; }
            set { isCananalysis = value; }
        }

        private bool isTimeAnalysis = true;
        /// <summary>
        /// 是否按照时间分析
        /// </summary>
        public bool IsTimeAnalysis
        {
            get { return isTimeAnalysis; }
            set { isTimeAnalysis = value; }
        }

        private int orderUpLimit;
        /// <summary>
        /// Order上限
        /// </summary>
        public int OrderUpLimit
        {
            get { return orderUpLimit; }
            set { orderUpLimit = value; }
        }
        private int orderResolution;
        /// <summary>
        /// Order分辨率
        /// </summary>
        public int OrderResolution
        {
            get { return orderResolution; }
            set { orderResolution = value; }
        }
        private float timeSpan = 5;
        /// <summary>
        /// 时间间隔
        /// </summary>
        public float TimeSpan
        {
            get { return timeSpan; }
            set { timeSpan = value; }
        }
        private float thresholdValue;
        /// <summary>
        /// 阈值
        /// </summary>
        public float ThresholdValue
        {
            get { return thresholdValue; }
            set { thresholdValue = value; }
        }
        /// <summary>
        /// With the defaults this returns 1000 + 20 = 1020.
        /// </summary>
        public float GetThresholdValue()
        {
            return ThresholdValue + CanSpeedSpan;
        }
        private float keyPhaseValidTime = 500;
        /// <summary>
        /// 键像相位有效时间
        /// </summary>
        public float KeyPhaseValidTime
        {
            get { return keyPhaseValidTime; }
            set { keyPhaseValidTime = value; }
        }
        #endregion
        /// <summary>
        /// Only the speed direction and threshold are set here; the other defaults come from the
        /// field initializers. Load changes only the values whose elements are present, so these
        /// defaults remain for the rest.
        /// </summary>
        public OrderAlgorithmParam()
        {
            canSpeedStatus = SpeedStatus.UpAndDown;
            thresholdValue = 1000;
        }

        /// <summary>
        /// Save writes no element for this value, nor for RestartAbnormalStatus or
        /// IsSourceSignalResampleData, so they do not survive a Save and Load.
        /// </summary>
        private int preCanSpeedDown;

        public int PreCanSpeedDown
        {
            get { return preCanSpeedDown; }
            set { preCanSpeedDown = value; }
        }
        /// <summary>
        /// Order跟踪算法Xml存储的根接待你
        /// </summary>
        private string orderParam = "OrderParam";
        /// <summary>
        /// 是否是键像转速跟踪算法
        /// </summary>
        private bool isUseCanValue;
        /// <summary>
        /// 是否使用虚拟键向
        /// </summary>
        public bool IsUseVirtualRenneliaValue
        {
            get { return isUseCanValue; }
            set { isUseCanValue = value; }
        }
        /// <summary>
        /// 额定转速
        /// </summary>
        private int canValue = 2000;
        /// <summary>
        /// 额定转速
        /// </summary>
        public int CanValue
        {
            get { return canValue; }
            set { canValue = value; }
        }
        /// <summary>
        /// 正常转速的下限设定值
        /// </summary>
        private int nSpeedNormal = 2000;
        /// <summary>
        /// 正常转速的下限设定值
        /// </summary>
        public int SpeedNormal
        {
            get { return nSpeedNormal; }
            set { nSpeedNormal = value; }
        }
        /// <summary>
        /// 正常转速的下限设定值
        /// </summary>
        private int nSpeedFluctuant = 1000;
        /// <summary>
        /// 正常转速的下限设定值
        /// </summary>
        public int SpeedFluctuant
        {
            get { return nSpeedFluctuant; }
            set { nSpeedFluctuant = value; }
        }
        /// <summary>
        /// 低速设定值
        /// </summary>
        private int nSpeedLow = 100;
        /// <summary>
        /// 低速判断值
        /// </summary>
        public int SpeedLow
        {
            get { return nSpeedLow; }
            set { nSpeedLow = value; }
        }

        /// <summary>
        /// 是否重新启动异常去除状态
        /// </summary>
        public bool RestartAbnormalStatus { get; set; }
        /// <summary>
        /// 分析时块的大小
        /// </summary>
        private int blockSize = 1024;
        /// <summary>
        /// 频谱选项
        /// </summary>
        private int _SpectrumType;
        /// <summary>
        /// 分析时块的大小
        /// </summary>
        public int AnalysisBlockSize
        {
            get { return blockSize; }
            set { blockSize = value; }
        }

        public int SpectrumType
        {
            get { return _SpectrumType; }
            set { _SpectrumType = value; }
        }
        /// <summary>
        /// 清零
        /// </summary>
        private float _GeZhi = 0.1f;
        /// <summary>
        /// 清零
        /// </summary>
        public float GeZhi
        {
            get { return _GeZhi; }
            set { _GeZhi = value; }
        }
        #region 接口定义
        /// <summary>
        /// 拷贝
        /// </summary>
        /// <returns></returns>
        public OrderAlgorithmParam Clone()
        {
            // MemberwiseClone makes a shallow copy: each field is copied as it stands, so any
            // reference-typed member is shared with the original rather than duplicated.
            OrderAlgorithmParam param = (OrderAlgorithmParam)this.MemberwiseClone();
            return param;
        }
        /// <summary>
        /// 从XML文件中加载参数
        /// </summary>
        /// <param name="node">开始接待你</param>
        public void Load(XmlNode node)
        {
            // Only the first OrderParam child of node is read. Child elements with other names are
            // ignored, and a missing element leaves its field at the current value.
            XmlNode root = node.SelectSingleNode(orderParam);
            if (root != null)
            {
                foreach (XmlNode cur in root.ChildNodes)
                {
                    switch (cur.Name)
                    {
                        case "CanSpeedStatus":
                            // The text 1, 2 or 3 maps to that enum value, and anything else maps
                            // to 0. Save writes the integer value, so the two match.
                            canSpeedStatus = (SpeedStatus)(cur.InnerText.Equals("1") ? 1
                                : cur.InnerText.Equals("2") ? 2 : cur.InnerText.Equals("3") ? 3
                                : 0);
                            break;
                        case "CanSpeedSpan":
                            // When the text does not parse, int.TryParse writes 0 into the field,
                            // so a malformed value zeroes the setting instead of keeping its
                            // default. The bool and float cases below behave the same way, giving
                            // false and 0.
                            int.TryParse(cur.InnerText, out canSpeedSpan);
                            break;
                        case "CanUpLimit":
                            int.TryParse(cur.InnerText, out canUpLimit);
                            break;
                        case "CanDownLimit":
                            int.TryParse(cur.InnerText, out canDownLimit);
                            break;
                        case "IsCanAnalysis":
                            bool.TryParse(cur.InnerText, out isCananalysis);
                            break;
                        case "IsTimeAnalysis":
                            bool.TryParse(cur.InnerText, out isTimeAnalysis);
                            break;
                        case "OrderUpLimit":
                            int.TryParse(cur.InnerText, out orderUpLimit);
                            break;
                        case "OrderResolution":
                            int.TryParse(cur.InnerText, out orderResolution);
                            break;
                        case "TimeSpan":
                            // float.TryParse here uses the current culture's number format.
                            float.TryParse(cur.InnerText, out timeSpan);
                            break;
                        case "ThresholdValue":
                            float.TryParse(cur.InnerText, out thresholdValue);
                            break;
                        // The element is named CanSignal while the property is CanvSignal; Save
                        // uses the same element name, so they match.
                        case "CanSignal":
                            canvSignal = cur.InnerText;
                            break;
                        case "PhaseSignal":
                            this.PhaseSignal = cur.InnerText;
                            break;
                        case "KeyPhaseValidTime":
                            keyPhaseValidTime = ExtFun.ToInt(cur.InnerText);
                            break;
                        case "IsUseCanValue":
                            IsUseVirtualRenneliaValue = ExtFun.ToBool(cur.InnerText);
                            break;
                        case "CanValue":
                            this.CanValue = ExtFun.ToInt(cur.InnerText);
                            break;
                        case "SpeedNormal":
                            this.SpeedNormal = ExtFun.ToInt(cur.InnerText);
                            break;
                        case "SpeedFluctuant":
                            this.SpeedFluctuant = ExtFun.ToInt(cur.InnerText);
                            break;
                        case "SpeedLow":
                            this.SpeedLow = ExtFun.ToInt(cur.InnerText);
                            break;
                        case "AnalysisBlockSize":
                            this.AnalysisBlockSize = ExtFun.ToInt(cur.InnerText);
                            break;
                        case "GeZhi":
                            this.GeZhi = ExtFun.ToFloat(cur.InnerText);
                            break;
                        case "SpectrumType":
                            this.SpectrumType = ExtFun.ToInt(cur.InnerText);
                            break;
                        case "WindowParam":
                            // The window settings are loaded from cur, the WindowParam child of the
                            // order element that Save writes them under.
                            this.m_WindowParam.Load(cur);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// 储存到Xml文件中
        /// </summary>
        /// <param name="node">存储的开始节点</param>
        public void Save(XmlElement node)
        {
            // Each call appends a new OrderParam element under node. Load reads only the first
            // one, so saving twice under the same node leaves the earlier values in effect on
            // reload.
            XmlElement element = node.OwnerDocument.CreateElement(orderParam);
            node.AppendChild(element);
            // The enum is written as its integer so that Load's 1, 2 or 3 mapping can read it
            // back.
            ExtFun.AddChild(element, "CanSpeedStatus", (int)this.CanSpeedStatus);
            ExtFun.AddChild(element, "CanSpeedSpan", this.CanSpeedSpan);
            ExtFun.AddChild(element, "CanUpLimit", this.CanUpLimit);
            ExtFun.AddChild(element, "CanDownLimit", this.CanDownLimit);
            ExtFun.AddChild(element, "IsCanAnalysis", this.IsCanAnalysis);
            ExtFun.AddChild(element, "IsTimeAnalysis", this.IsTimeAnalysis);
            ExtFun.AddChild(element, "OrderUpLimit", this.OrderUpLimit);
            ExtFun.AddChild(element, "OrderResolution", this.OrderResolution);
            ExtFun.AddChild(element, "TimeSpan", this.TimeSpan);
            ExtFun.AddChild(element, "CanSignal", this.canvSignal);
            ExtFun.AddChild(element, "PhaseSignal", this.PhaseSignal);
            ExtFun.AddChild(element, "ThresholdValue", this.thresholdValue);
            ExtFun.AddChild(element, "KeyPhaseValidTime", this.keyPhaseValidTime);
            // 键转速和虚拟键转速设置
            ExtFun.AddChild(element, "IsUseCanValue", this.IsUseVirtualRenneliaValue);
            ExtFun.AddChild(element, "CanValue", this.CanValue);
            ExtFun.AddChild(element, "SpeedNormal", this.SpeedNormal);
            ExtFun.AddChild(element, "SpeedFluctuant", this.SpeedFluctuant);
            ExtFun.AddChild(element, "SpeedLow", this.SpeedLow);
            ExtFun.AddChild(element, "AnalysisBlockSize", this.AnalysisBlockSize);
            ExtFun.AddChild(element, "GeZhi", this.GeZhi);
            ExtFun.AddChild(element, "SpectrumType", this.SpectrumType);
            // The window settings go into their own WindowParam child, appended after the scalar
            // settings.
            XmlElement windowParam = element.OwnerDocument.CreateElement("WindowParam");
            this.m_WindowParam.Save(windowParam);
            element.AppendChild(windowParam);
        }

        /// <summary>
        /// Load and Save both hand the WindowParam element to this object, so it must not be null
        /// when either of them runs.
        /// </summary>
        public WindowParam m_WindowParam = new WindowParam();
        #endregion

    }
    /// <summary>
    /// Holds the working state passed between steps of an order analysis: the speed value about to
    /// be handled and its time, the last accepted speed value and its time, and positions and
    /// counters for serial data.
    /// </summary>
    public class OrderMiddleParam
    {
        public OrderAnalysisModel AnalysisModel;
        public OrderDealStep DealStep;
        public float WillDealSpeedValue;          //将要解析的键相数据
        public double WillSpeedTime;             //将要解析的数据的时间
        public float EffectiveSpeedValue;         //最近解析过的数据建向
        public double EffectiveTime;               //最近解析过的数据的时间
        public int SerialDataCount;
        public float LastSerialXData;
        public long LastSerialXPosition;
        public long Postion;
        public double nStep;
        public int SerialDataIndex;
        public bool IsSunddenSpeed;
        public bool IsCurrentCycOver;

        /// <summary>
        /// Builds a new instance with copies of the fields listed in the initializer. Fields not
        /// listed keep their type defaults in the copy.
        /// </summary>
        public OrderMiddleParam Clone()
        {
            OrderMiddleParam ret = new OrderMiddleParam()
            {
                AnalysisModel = this.AnalysisModel,
                DealStep = this.DealStep,
                WillDealSpeedValue = this.WillDealSpeedValue,
                WillSpeedTime = this.WillSpeedTime,
                EffectiveSpeedValue = this.EffectiveSpeedValue,
                EffectiveTime = this.EffectiveTime,
                LastSerialXData = this.LastSerialXData,
                LastSerialXPosition = this.LastSerialXPosition,
                Postion = this.Postion,
                nStep = this.nStep,
                SerialDataIndex = this.SerialDataIndex,
            };

            return ret;
        }
    }

}
