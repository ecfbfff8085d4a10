/*
 * Defines two fatigue result signals that keep their settings in a FatigueParam inside a
 * FatigueAttri and read stored results back from file for display. The rain-flow range signal
 * reads one block of RangeNum+1 floats. It builds histogram x positions from the Mage range held
 * in the attribute's AutoScaleHelper. The stress-ring signal reads the whole file as interleaved
 * x/y float pairs. Both defer to the base Signal reader in real-time mode and return 0 with empty
 * arrays when no data operator is attached.
 */
namespace Algorithm
{
    using ObdeVio;
    using System;
    using System.Collections.Generic;
    using System.Windows.Controls;

    /// <summary>
    /// This result signal holds the rain-flow range histogram. Its x axis takes the first source
    /// signal's unit, and its screen size is the configured range count.
    /// </summary>
    public class FatigueRainFlowRangeSignal : Signal
    {
        public FatigueRainFlowRangeSignal()
        {
            // The attribute must be a FatigueAttri, because GetFatigueAttri and every property
            // cast m_SignalAttri to that type.
            this.m_SignalAttri = new FatigueAttri();
            this.m_SignalAttri.m_SignalType = SIGNALTYPE.FATIGUERAINFLOWDIM1RANGE;
            this.m_SignalAttri.m_IsInside = false;
            this.m_SignalAttri.m_IsStoreData = true;
            // Scale is not obtained automatically, and its minimum starts at 0.
            this.m_SignalAttri.m_IsAutoGetScale = false;
            this.m_SignalAttri.m_MinScaleValue = 0.0;
            this.m_DataBuffer = new DataBuffer(1);
        }

        public FatigueAttri GetFatigueAttri()
        {
            return (FatigueAttri)this.m_SignalAttri;
        }

        public override int GetMaxScreenSize()
        {
            FatigueParam fatigueParam = ((FatigueAttri)this.m_SignalAttri).m_FatigueParam;
            // One point per range bin, so RangeNum is the screen size.
            return fatigueParam.m_RangeNum;
        }

        public override string GetXUnit()
        {
            List<Signal> sourceSignals = base.GetSourceSignals();
            // The x axis measures ranges of the first source signal, so its unit is used here.
            // With no source signal, the base unit applies.
            if (sourceSignals.Count > 0)
            {
                return sourceSignals[0].GetUnit();
            }
            return base.GetXUnit();
        }

        public int CalculateMethodType
        {
            get
            {
                return this.GetFatigueAttri().m_FatigueParam.m_CalculateMethodType;
            }
            set
            {
                FatigueAttri fatigueAttri = this.GetFatigueAttri();
                // A setter writes only when an attribute exists and the value differs; a getter
                // reads FatigueParam directly. The properties that follow in both classes repeat
                // this pattern.
                if (fatigueAttri != null && value != fatigueAttri.m_FatigueParam.m_CalculateMethodType)
                {
                    fatigueAttri.m_FatigueParam.m_CalculateMethodType = value;
                }
            }
        }

        public int RangeNum
        {
            get
            {
                return this.GetFatigueAttri().m_FatigueParam.m_RangeNum;
            }
            set
            {
                FatigueAttri fatigueAttri = this.GetFatigueAttri();
                if (fatigueAttri != null && value != fatigueAttri.m_FatigueParam.m_RangeNum)
                {
                    fatigueAttri.m_FatigueParam.m_RangeNum = value;
                }
            }
        }

        public int RangeMax
        {
            get
            {
                // RangeMax is stored in the int m_MaxMag. GetXData takes its bounds from
                // AutoScaleHelper instead.
                return this.GetFatigueAttri().m_FatigueParam.m_MaxMag;
            }
            set
            {
                FatigueAttri fatigueAttri = this.GetFatigueAttri();
                if (fatigueAttri != null && value != fatigueAttri.m_FatigueParam.m_MaxMag)
                {
                    fatigueAttri.m_FatigueParam.m_MaxMag = value;
                }
            }
        }

        public bool IsRemoveLoop
        {
            get
            {
                return this.GetFatigueAttri().m_FatigueParam.m_IsRemoveLoop;
            }
            set
            {
                FatigueAttri fatigueAttri = this.GetFatigueAttri();
                if (fatigueAttri != null && value != fatigueAttri.m_FatigueParam.m_IsRemoveLoop)
                {
                    fatigueAttri.m_FatigueParam.m_IsRemoveLoop = value;
                }
            }
        }

        public int RemoveLoopPer
        {
            get
            {
                return this.GetFatigueAttri().m_FatigueParam.m_RemoveLoopPer;
            }
            set
            {
                FatigueAttri fatigueAttri = this.GetFatigueAttri();
                if (fatigueAttri != null && value != fatigueAttri.m_FatigueParam.m_RemoveLoopPer)
                {
                    fatigueAttri.m_FatigueParam.m_RemoveLoopPer = value;
                }
            }
        }

        public bool IsRemoveTrend
        {
            get
            {
                return this.GetFatigueAttri().m_FatigueParam.m_IsRemoveTrend;
            }
            set
            {
                FatigueAttri fatigueAttri = this.GetFatigueAttri();
                if (fatigueAttri != null && value != fatigueAttri.m_FatigueParam.m_IsRemoveTrend)
                {
                    fatigueAttri.m_FatigueParam.m_IsRemoveTrend = value;
                }
            }
        }

        public bool IsRemoveUnusualPoint
        {
            get
            {
                return this.GetFatigueAttri().m_FatigueParam.m_IsRemoveUnusualPoint;
            }
            set
            {
                FatigueAttri fatigueAttri = this.GetFatigueAttri();
                if (fatigueAttri != null && value != fatigueAttri.m_FatigueParam.m_IsRemoveUnusualPoint)
                {
                    fatigueAttri.m_FatigueParam.m_IsRemoveUnusualPoint = value;
                }
            }
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // Real-time signals use the base reader; only stored results take the block path
            // below.
            if (this.m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }
            if (this.m_DataOperator == null)
            {
                // Null output arrays become empty ones, and arrays the caller passed in are left
                // unchanged.
                if (lstYData == null)
                {
                    lstYData = new float[0];
                }
                if (lstXData == null)
                {
                    lstXData = new float[0];
                }
                return 0;
            }
            FatigueAttri fatigueAttri = this.GetFatigueAttri();
            FatigueParam fatigueParam = fatigueAttri.m_FatigueParam;
            // Each block holds RangeNum+1 floats. iStart wraps into one block and nCount is cut to
            // fit. Example: with RangeNum 10, iStart 13 becomes 2 and nCount 12 becomes 9.
            int nBlockFloats = fatigueParam.m_RangeNum + 1;
            iStart %= nBlockFloats;
            if ((iStart + nCount) > nBlockFloats)
            {
                nCount = nBlockFloats - iStart;
            }
            byte[] buffer;
            // Any block whose byte length is not exactly (RangeNum+1)*4 yields no data, so the
            // stored block must match the current RangeNum.
            if (((this.m_DataOperator.ReadBlockData(nBlockIndex, out buffer, 0) == 0) || (buffer == null)) || (buffer.Length != (nBlockFloats * 4)))
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }
            lstYData = new float[nCount];
            // Offsets and lengths here are in bytes, so each float count is multiplied by 4.
            Buffer.BlockCopy(buffer, iStart * 4, lstYData, 0, lstYData.Length * 4);
            float fltMin;
            float fltMax;
            this.GetMinMaxMage(out fltMin, out fltMax);
            // X gets one entry more than Y: the edges of the nCount bins. Example: min 0, max 100,
            // RangeNum 10 and iStart 2 give 20, 30, … for nCount+1 values.
            lstXData = new float[nCount + 1];
            this.GetXData(fltMin, fltMax, fatigueAttri.m_FatigueParam.m_RangeNum, iStart, lstXData.Length, lstXData);
            return nCount;
        }

        private void GetMinMaxMage(out float fltMin, out float fltMax)
        {
            FatigueAttri fatigueAttri = this.GetFatigueAttri();
            // Both bounds come from the Mage range accumulated in the attribute's AutoScaleHelper.
            fltMin = fatigueAttri.m_AutoScaleHelper.m_MinMage;
            fltMax = fatigueAttri.m_AutoScaleHelper.m_MaxMage;
        }

        public void GetXData(float fltMin, float fltMax, int nBins, int iStart, int nCount, float[] pXData)
        {
            // If there are no bins or the range is narrower than 1e-10, nothing is written and
            // pXData keeps its contents. A freshly allocated array stays all zero.
            if (nBins > 0 && Math.Abs(fltMin - fltMax) >= 1e-10)
            {
                // 如果最小值大于最大值，交换两值
                if (fltMax < fltMin)
                {
                    // Swapping lets a reversed range still produce increasing positions.
                    float temp = fltMin;
                    fltMin = fltMax;
                    fltMax = temp;
                }
                // A float difference divided by an int stays float, so the step has float
                // precision before it widens to double.
                double interval = (fltMax - fltMin) / nBins;     // 每个柱之间的间隔
                for (int i = 0; i < nCount; i++)
                {
                    // Using i+iStart keeps a window that starts inside the block aligned with the
                    // full-block positions. pXData needs at least nCount entries.
                    pXData[i] = (float)(fltMin + ((i + iStart) * interval));      // 构造显示横坐标数据
                }
            }
        }

        /// <summary>
        /// This overload writes nCount values from index 0, as the float overload does. Values
        /// pass through float before being stored.
        /// </summary>
        public void GetXData(float fltMin, float fltMax, int nBins, int iStart, int nCount, double[] pXData)
        {
            // The double overload follows the same guard: no output when nBins is 0 or less, or
            // when the range has collapsed.
            if (nBins > 0 && Math.Abs(fltMin - fltMax) >= 1e-10)
            {
                // 如果最小值大于最大值，交换两值
                if (fltMax < fltMin)
                {
                    float temp = fltMin;
                    fltMin = fltMax;
                    fltMax = temp;
                }
                double interval = (fltMax - fltMin) / nBins;     // 每个柱之间的间隔
                for (int i = 0; i < nCount; i++)
                {
                    pXData[i] = (float)(fltMin + ((i + iStart) * interval));      // 构造显示横坐标数据
                }
            }
        }
    }

    /// <summary>
    /// This result signal holds the stress ring as x/y pairs. It shows no x unit and adds material
    /// and working-time settings to the shared FatigueParam.
    /// </summary>
    public class FatigueStressRingSignal : Signal
    {
        public FatigueStressRingSignal()
        {
            // Setup mirrors the range signal; only the signal type differs.
            this.m_SignalAttri = new FatigueAttri();
            this.m_SignalAttri.m_SignalType = SIGNALTYPE.FATIGUESTRESSRING;
            this.m_SignalAttri.m_IsInside = false;
            this.m_SignalAttri.m_IsStoreData = true;
            this.m_SignalAttri.m_IsAutoGetScale = false;
            this.m_SignalAttri.m_MinScaleValue = 0.0;
            this.m_DataBuffer = new DataBuffer(1);
        }

        public FatigueAttri GetFatigueAttri()
        {
            return (FatigueAttri)this.m_SignalAttri;
        }

        public override string GetXUnit()
        {
            // Unlike the range signal, it takes no unit from its source.
            return "";
        }

        public int FatigueMethodType
        {
            get
            {
                return this.GetFatigueAttri().m_FatigueParam.m_FatigueMethodType;
            }
            set
            {
                FatigueAttri fatigueAttri = this.GetFatigueAttri();
                if (fatigueAttri != null && value != fatigueAttri.m_FatigueParam.m_FatigueMethodType)
                {
                    fatigueAttri.m_FatigueParam.m_FatigueMethodType = value;
                }
            }
        }

        public float HasWorkTime
        {
            get
            {
                return this.GetFatigueAttri().m_FatigueParam.m_HasWorkTime;
            }
            set
            {
                FatigueAttri fatigueAttri = this.GetFatigueAttri();
                if (fatigueAttri != null && value != fatigueAttri.m_FatigueParam.m_HasWorkTime)
                {
                    fatigueAttri.m_FatigueParam.m_HasWorkTime = value;
                }
            }
        }

        public float WorkTimeOneDay
        {
            get
            {
                return this.GetFatigueAttri().m_FatigueParam.m_WorkTimeOneDay;
            }
            set
            {
                FatigueAttri fatigueAttri = this.GetFatigueAttri();
                if (fatigueAttri != null && value != fatigueAttri.m_FatigueParam.m_WorkTimeOneDay)
                {
                    fatigueAttri.m_FatigueParam.m_WorkTimeOneDay = value;
                }
            }
        }

        public float WorkTimeOneYear
        {
            get
            {
                return this.GetFatigueAttri().m_FatigueParam.m_WorkTimeOneYear;
            }
            set
            {
                FatigueAttri fatigueAttri = this.GetFatigueAttri();
                if (fatigueAttri != null && value != fatigueAttri.m_FatigueParam.m_WorkTimeOneYear)
                {
                    fatigueAttri.m_FatigueParam.m_WorkTimeOneYear = value;
                }
            }
        }

        public bool IsRemoveLoop
        {
            get
            {
                return this.GetFatigueAttri().m_FatigueParam.m_IsRemoveLoop;
            }
            set
            {
                FatigueAttri fatigueAttri = this.GetFatigueAttri();
                if (fatigueAttri != null && value != fatigueAttri.m_FatigueParam.m_IsRemoveLoop)
                {
                    fatigueAttri.m_FatigueParam.m_IsRemoveLoop = value;
                }
            }
        }

        public int RemoveLoopPer
        {
            get
            {
                return this.GetFatigueAttri().m_FatigueParam.m_RemoveLoopPer;
            }
            set
            {
                FatigueAttri fatigueAttri = this.GetFatigueAttri();
                if (fatigueAttri != null && value != fatigueAttri.m_FatigueParam.m_RemoveLoopPer)
                {
                    fatigueAttri.m_FatigueParam.m_RemoveLoopPer = value;
                }
            }
        }

        public bool IsRemoveTrend
        {
            get
            {
                return this.GetFatigueAttri().m_FatigueParam.m_IsRemoveTrend;
            }
            set
            {
                FatigueAttri fatigueAttri = this.GetFatigueAttri();
                if (fatigueAttri != null && value != fatigueAttri.m_FatigueParam.m_IsRemoveTrend)
                {
                    fatigueAttri.m_FatigueParam.m_IsRemoveTrend = value;
                }
            }
        }

        public bool IsRemoveUnusualPoint
        {
            get
            {
                return this.GetFatigueAttri().m_FatigueParam.m_IsRemoveUnusualPoint;
            }
            set
            {
                FatigueAttri fatigueAttri = this.GetFatigueAttri();
                if (fatigueAttri != null && value != fatigueAttri.m_FatigueParam.m_IsRemoveUnusualPoint)
                {
                    fatigueAttri.m_FatigueParam.m_IsRemoveUnusualPoint = value;
                }
            }
        }

        public Material SelectedMaterial 
        { 
            get 
            { 
                return this.GetFatigueAttri().m_FatigueParam.m_SelectedMaterial; 
            } 
            set
            {
                FatigueAttri fatigueAttri = this.GetFatigueAttri();
                // Materials are compared by MaterialID, so a different object with the same ID is
                // not stored. Both the new value and the current material must be non-null for the
                // comparison.
                if (fatigueAttri != null && value.MaterialID != fatigueAttri.m_FatigueParam.m_SelectedMaterial.MaterialID)
                {
                    fatigueAttri.m_FatigueParam.m_SelectedMaterial = value;
                }
            }
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            if (this.m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }
            if (this.m_DataOperator == null)
            {
                if (lstYData == null)
                {
                    lstYData = new float[0];
                }
                if (lstXData == null)
                {
                    lstXData = new float[0];
                }
                return 0;
            }
            FatigueAttri fatigueAttri = this.GetFatigueAttri();
            FatigueParam fatigueParam = fatigueAttri.m_FatigueParam;
            long fileSize = 0;
            // Block index, start and incoming count play no part here: the whole file after its
            // header is read, and nCount becomes the number of x/y pairs.
            m_DataOperator.GetFileSizeLeaveHeaderSize(out fileSize);
            // Example: 24 bytes give nFloatCount 6 and nCount 3. With an odd float count, the last
            // float is left out of the pairs.
            int nFloatCount = (int)fileSize / 4;
            nCount = nFloatCount / 2;
            this.m_DataOperator.SetParam(m_SampleDataCollect, (int)fileSize, GetSampleBlockSize(), GetSampleFreq(), 1, 0);
            byte[] buffer;
            // A failed read, a null buffer or a size mismatch returns empty arrays and 0.
            if (((this.m_DataOperator.ReadBlockData(0, 4, 0,nFloatCount, out buffer, 0) == 0) || (buffer == null)) || (buffer.Length != (nFloatCount * 4)))
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }
            float[] buffers = new float[nCount * 2];
            lstYData = new float[nCount];
            lstXData = new float[nCount];
            Buffer.BlockCopy(buffer, 0, buffers, 0, buffers.Length * 4);
            for (int i = 0; i < buffers.Length; i++)
            {
                // Floats alternate x and y: even indices fill lstXData and odd ones fill lstYData.
                // Example: [x0, y0, x1, y1] becomes X [x0, x1] and Y [y0, y1].
                if (i % 2 == 0)
                {
                    lstXData[i / 2] = buffers[i];
                }
                else { lstYData[i / 2] = buffers[i];}
            }
            return nCount;
        }
    }

    public partial class SignalView : UserControl
    {
        public SignalView()
        {
            InitializeComponent();
        }
    }
}
