/*
 * Specialises Signal for stability statistics. The constructor installs a StableAttri and a
 * StableHeader, and most members reach settings through GetStableAttri's cast, so m_SignalAttri
 * must remain a StableAttri. Reading stored statistics turns the configured interval into samples,
 * gets the start and count from the base class, reads values through AlgoUtil for the selected
 * m_nDataType, and builds x values from the analysis block size.
 */
namespace AnalysisStable
{
    using Algorithm;
    using ZalneBex;
    using System.Collections.Generic;

    public class StableSignal : Signal
    {
        public StableSignal()
        {
            this.m_SignalAttri = new StableAttri();
            this.m_Header = new StableHeader();
            this.m_SignalAttri.m_SignalType = 70;
            // The header copies the attribute's signal type, so both report the same value.
            this.m_Header.m_SignalType = this.m_SignalAttri.m_SignalType;
            this.m_DataBuffer = new DataBuffer(2);
            this.m_SignalAttri.m_IsInside = false;
            this.m_SignalAttri.m_IsStoreData = true;
        }

        public StableAttri GetStableAttri()
        {
            return (StableAttri)this.m_SignalAttri;
        }

        public StableHeader GetStableHeader()
        {
            return (StableHeader)this.m_Header;
        }

        /// <summary>
        /// param is ignored, and an unknown name returns false with Value set to null. The Is...
        /// flags compare m_nDataType with the STAT_ indices 0 to 3 from StableDefine.
        /// </summary>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool found = true;
            switch (strParamName)
            {
                case "MaxSpeed":
                    Value = this.GetStableAttri().m_StableAlgParam.m_nMaxTestSpeed;
                    break;
                case "SpeedStep":
                    Value = this.GetStableAttri().m_StableAlgParam.m_nSpeedLevel;
                    break;
                case "SpeedMode":
                    Value = (int)this.GetStableAttri().m_StableAlgParam.m_nSpeedMode;
                    break;
                case "CarNumber":
                    Value = this.GetStableAttri().m_StableSpecialParam.m_strCarNumber;
                    break;
                case "WheelDiameter":
                    Value = this.GetStableAttri().m_StableAlgParam.m_fltWheelDiameter;
                    break;
                case "IsStableIndex":
                    Value = this.GetStableAttri().m_nDataType == 1;
                    break;
                case "IsAccelerationMax":
                    Value = this.GetStableAttri().m_nDataType == 2;
                    break;
                case "IsAccelerationVir":
                    Value = this.GetStableAttri().m_nDataType == 3;
                    break;
                case "IsStableSpeed":
                    Value = this.GetStableAttri().m_nDataType == 0;
                    break;
                default:
                    found = false;
                    Value = null;
                    break;
            }
            return found;
        }

        public int GetXData(long nIndex, int nReadCount, out float[] lstXData)
        {
            StableAttri stableAttri = this.GetStableAttri();
            // The analysis block size, not the statistic interval, sets the spacing of the x
            // values.
            int analysisBlockSize = this.m_SignalAttri.m_AnalysisBlockSize;
            double sampleInterval = 1f / base.GetSampleFreq();
            lstXData = new float[nReadCount];
            for (int i = 0; i < nReadCount; i++)
            {
                // Each x value is the end time of block nIndex+i, which is
                // (nIndex+i+1)*blockSize/sampleFreq. Example: a block size of 1000 at 500 per
                // second gives 2, 4 and 6 for nIndex 0.
                lstXData[i] = (float)((analysisBlockSize * sampleInterval) + (((nIndex + i) * analysisBlockSize) * sampleInterval));
            }
            return nReadCount;
        }

        public override string GetXUnit()
        {
            return "s";
        }

        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            StableAttri stableAttri = this.GetStableAttri();
            // The interval in samples, for example 20 * 500 = 10000; the int cast drops any
            // fraction.
            int nStatInterVal = (int)(stableAttri.m_StableAlgParam.m_nInterval * this.GetSampleFreq());
            return base.GetStatFileDataCount(start, count, nStatInterVal, 0);
        }

        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            // Real-time signals are read by the base class, without the interval mapping below.
            if (this.m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }
            StableAttri stableAttri = this.GetStableAttri();
            int nStatInterVal = (int)(stableAttri.m_StableAlgParam.m_nInterval * this.GetSampleFreq());
            long startIndex = base.GetStatFileStartIndex(iStart, nStatInterVal, 0);
            // Start and count come from the same interval in samples. The count that AlgoUtil
            // returns, not the requested one, sets the size of the x data.
            long returnCount = base.GetStatFileDataCount(iStart, iCount, nStatInterVal, 0);
            returnCount = AlgoUtil.ReadStatDataFromFile(this.m_DataOperator, stableAttri.m_nDataType, startIndex, returnCount, out lstYData, out lstzdata);
            this.GetXData((int)startIndex, (int)returnCount, out lstXData);
            return returnCount;
        }

        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            if (this.m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }
            // Passes the override above as the handler, so the extended read uses the
            // stable-specific start, count and x computation.
            AlgoUtil.ReadStatDataFromFileHandler handler = new AlgoUtil.ReadStatDataFromFileHandler(this.ReadStatDataFromFile);
            return AlgoUtil.ReadStatDataFromFileEx(handler, this.m_DataOperator, nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
        }

        /// <summary>
        /// These setters write into the StableAlgParam held by the attribute, which is the same
        /// object that GetParamValue and the read methods consult.
        /// </summary>
        public void SetAxesStyle(AXES_STYLE AxesStyle)
        {
            this.GetStableAttri().m_StableAlgParam.m_nAxesStyle = AxesStyle;
        }

        public void SetCarNumber(string carNumber)
        {
            this.GetStableAttri().m_StableSpecialParam.m_strCarNumber = carNumber;
        }

        /// <summary>
        /// Only the maximum speed and speed level setters raise FireBaseInfoChanged; the others
        /// change their parameter without notification.
        /// </summary>
        public void SetMaxTestSpeed(int maxTestSpeed)
        {
            this.GetStableAttri().m_StableAlgParam.m_nMaxTestSpeed = maxTestSpeed;
            base.FireBaseInfoChanged();
        }

        public void SetSpeedLevel(int SpeedLevel)
        {
            this.GetStableAttri().m_StableAlgParam.m_nSpeedLevel = SpeedLevel;
            base.FireBaseInfoChanged();
        }

        public void SetWheelbase(float Wheelbase)
        {
            this.GetStableAttri().m_StableAlgParam.m_fltWheelbase = Wheelbase;
        }

        public void SetAxesWeight(float AxesWeight)
        {
            this.GetStableAttri().m_StableAlgParam.m_fltAxesWeight = AxesWeight;
        }

        public void SetTrainSort(TRAIN_SORT sortTrain)
        {
            this.GetStableAttri().m_StableAlgParam.m_nTrainSort = sortTrain;
        }
    }
}
