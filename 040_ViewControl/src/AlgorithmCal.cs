/*
 * Static calculations for bind-belt calibration and testing: averaging a belt's strain readings,
 * turning measured strain into force by linear interpolation between calibration levels, and
 * deriving characteristic values (average, max/average, min/average and a spread figure times
 * three). In double-sided mode (nMeasType 1), neighbouring points form pairs, and each pair's mean
 * is one sample. In single-sided mode (0), each point is a sample, and any other mode forms no
 * samples. Results are written into the StruCalcInfo or force fields of the lists passed in, so
 * callers must supply lists sized for the belt, point and class indices used.
 */
using System;
using System.Collections.Generic;
using Common;
using Algorithm;
using System.Windows;
namespace ViewControl
{
    public class AlgorithmCal
    {
        /// <summary>
        /// Values of nMeasType: 0 treats each measurement point alone, while 1 averages points 2n
        /// and 2n+1 into one sample.
        /// </summary>
        private const int MEAS_TEST_TYPE_PIECE_SINGLE = 0;
        private const int MEAS_TEST_TYPE_PIECE_TWO = 1;
        /// <summary>
        /// A test point takes part in GetBeltTestCalacValue's statistics only when its
        /// m_nTestCalculateFalgs equals Flag_Calculation.
        /// </summary>
        private const int Flag_Calculation = 1;
        private const int Flag_Non_Calculation = 0;
        /// <summary>
        /// Averages within this distance of zero are replaced by 1 before dividing, so EH and EL
        /// never divide by zero.
        /// </summary>
        private const float EPSINON = 0.0000001f;
        //四舍五入化成整数
        protected static int RountToInt(float val)
        {
            // Rounds to zero decimals with ObdeVio.ExtFun.Round, then casts the float result to
            // int.
            return (int)ObdeVio.ExtFun.Round(val, 0);
        }
        /// <summary>
        /// 三位小数的四舍五入,A.5>A,A.6>A+1
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static float RountToFloat3(float val)
        {
            return ObdeVio.ExtFun.Round(val, 3);
        }

        /******************************************************
       函数名：CalAverageYB
       功能说明:计算测点组的平均应变值   
                比如，<=30 ,统计5组数
                绑带1，101，102，103，104，105，的平均应变
                绑带2，201，202，203，204，205，的平均应变
        ******************************************************/
        public static float CalAverageYB(int nMeasType, int nMeasPointsCount, int BaoDaiInx, int nClassIndex, List<StruBindBeltCalibrateInfo> pstruBindBeltCalibrateInfo)
        {
            // Reads the strains of belt BaoDaiInx at calibration class nClassIndex. Example,
            // double-sided with readings 100, 110, 200, 210: the pair means are 105 and 205, so
            // the average is 155, which is stored in fltStrainAVE and returned.
            float fltAllMeasValue = 0;
            int i, nAveCount = 0;
            if (nMeasType == MEAS_TEST_TYPE_PIECE_TWO)//双面,每两个测点取平均
            {
                // Each step also reads index i+1, so nMeasPointsCount must be even in this mode.
                for (i = 0; i < nMeasPointsCount; i += 2)
                {
                    fltAllMeasValue += (pstruBindBeltCalibrateInfo[BaoDaiInx].m_ListStrMeasPointsInfo[nClassIndex].fltStrainMeasValue[i] + pstruBindBeltCalibrateInfo[BaoDaiInx].m_ListStrMeasPointsInfo[nClassIndex].fltStrainMeasValue[i + 1]) / 2;
                    nAveCount++;
                }
            }
            else if (nMeasType == MEAS_TEST_TYPE_PIECE_SINGLE)//单面
            {
                for (i = 0; i < nMeasPointsCount; i++)
                {
                    fltAllMeasValue += pstruBindBeltCalibrateInfo[BaoDaiInx].m_ListStrMeasPointsInfo[nClassIndex].fltStrainMeasValue[i];
                    nAveCount++;

                }
            }
            //求得该测量点的样本平均应变值
            if (nAveCount > 0)
            {
                // Reached only when at least one sample exists; with an unknown nMeasType the sum
                // stays 0, and 0 is stored and returned.
                fltAllMeasValue /= nAveCount;
            }
            //转成整数
            pstruBindBeltCalibrateInfo[BaoDaiInx].m_ListStrMeasPointsInfo[nClassIndex].m_StruCalcInfo.fltStrainAVE = RountToInt(fltAllMeasValue);
            return RountToInt(fltAllMeasValue);
        }
        /******************************************************
           函数名：CalcBindBeltForceData
           描述: 计算绑带的受力数据，根据标定数据之间插值进行计算
        ******************************************************/
        public static bool CalcBindBeltForceData(StruBindBeltCalibrateSetting calibrateSetting, 
                                                List<StruBindBeltCalibrateInfo> struCalibrateInfo, 
                                                List<StruBindBeltChannelMapTable> bindBeltChanMapTable, 
                                                List<StruBindBeltTestingInfo> struBindBeltTestData)
        {
            // Only the calibration list's length is checked; bindBeltChanMapTable and
            // struBindBeltTestData are indexed by the same belt index and must hold at least
            // nBindBeltNumber entries.
            if (struCalibrateInfo.Count != calibrateSetting.nBindBeltNumber)
            {
                return false;
            }
            //各条绑带依次处理
            for (int i = 0; i < calibrateSetting.nBindBeltNumber; i++)
            {
                //有效绑带
                if (bindBeltChanMapTable[i].m_bBindBeltUsedFlag >= 0)
                { //每一个绑带下的测点都会计算
                    // Runs only for belts whose m_bBindBeltUsedFlag is not negative; other belts
                    // keep their previous force values.
                    for (int j = 0; j < calibrateSetting.nMeasPointsCount; j++)
                    {
                        int k;
                        // Interpolation works on the magnitude, and the sign is restored at the
                        // end. Each point j has its own curve: the strains recorded at point j for
                        // classes 0 to nCalibrationClass-1, paired with nCalibrationHeavy of the
                        // same class. The curve is expected to rise with the class index.
                        float fltAllMeasValue = (float)Math.Abs(struBindBeltTestData[i].m_ListBeltTestIndo[j].fltMeasureValue);

                         //小于第一个点
                         if (fltAllMeasValue <= struCalibrateInfo[i].m_ListStrMeasPointsInfo[0].fltStrainMeasValue[j])
                        {
                            // At or below the first class's strain, the force is clamped to the
                            // first load; at or above the last class's strain, it is clamped to
                            // the last load.
                            struBindBeltTestData[i].m_ListBeltTestIndo[j].fltForceValue = calibrateSetting.nCalibrationHeavy[0];
                        }
                        //超过最大点
                        else if (fltAllMeasValue >= struCalibrateInfo[i].m_ListStrMeasPointsInfo[calibrateSetting.nCalibrationClass - 1].fltStrainMeasValue[j])
                        {
                              struBindBeltTestData[i].m_ListBeltTestIndo[j].fltForceValue = calibrateSetting.nCalibrationHeavy[calibrateSetting.nCalibrationClass - 1];
                        }
                        //开始插值算法
                        else
                        {
                            // Example: strains 100, 300, 500 for loads 10, 20, 30 and a reading of
                            // -200. The magnitude 200 falls between classes 0 and 1, giving 10 +
                            // (200-100)/(300-100)*(20-10) = 15, which is later negated to -15. The
                            // loop does not stop at a match, but a value on a shared boundary
                            // yields the same load from either interval.
                            for (k = 1; k < calibrateSetting.nCalibrationClass; k++)
                            {
                                if (fltAllMeasValue >= struCalibrateInfo[i].m_ListStrMeasPointsInfo[k - 1].fltStrainMeasValue[j]  && fltAllMeasValue <= struCalibrateInfo[i].m_ListStrMeasPointsInfo[k].fltStrainMeasValue[j])
                                {
                                    struBindBeltTestData[i].m_ListBeltTestIndo[j].fltForceValue = calibrateSetting.nCalibrationHeavy[k - 1] //上一个点的受力
                                                                                                + (fltAllMeasValue - struCalibrateInfo[i].m_ListStrMeasPointsInfo[k - 1].fltStrainMeasValue[j])
                                                                                                / (struCalibrateInfo[i].m_ListStrMeasPointsInfo[k].fltStrainMeasValue[j] - struCalibrateInfo[i].m_ListStrMeasPointsInfo[k - 1].fltStrainMeasValue[j])
                                                                                                * (calibrateSetting.nCalibrationHeavy[k] - calibrateSetting.nCalibrationHeavy[k - 1]);
                                }    
                            }
                        }
                        // Negative readings give negative forces of the same size.
                        if (struBindBeltTestData[i].m_ListBeltTestIndo[j].fltMeasureValue < 0)
                        {
                            struBindBeltTestData[i].m_ListBeltTestIndo[j].fltForceValue *= -1;
                        }
                    }
                }
            }
            return true;
        }
        /******************************************************
           函数名：GetCalibrateCalacValue
           描述:用于绑带测试设备的标定计算，主要是计算特征值
        ******************************************************/
        public static bool GetCalibrateCalacValue(int BaoDaiInx, int nClassIndex,
                                                StruBindBeltCalibrateSetting CalibrateSetting,
                                                List<StruBindBeltCalibrateInfo> pstruBindBeltCalibrateInfo)
        {
            int InfoNum;
            //生成应变平均值 所有点加在一起
            float allValues = (float)0.0;
            float fltAverages = (float)0.0;
            float Pleno = (float)0.0;
            //最大相应值
            float fltMaxEHes = (float)0.0;
            //最小相应值
            float fltMinEHes = (float)0.0;
            //临时变量记录测量值
            float fltOneTime = (float)0.0;
            // The ±300000 starting values act as sentinels for max and min, so readings are
            // expected to lie inside that range.
            fltMaxEHes = -300000.0f;
            fltMinEHes = 300000.0f;
            allValues = (float)0.0;
            int nTestCount = 0;
            // All results of this method are written through this StruCalcInfo, taken from the
            // chosen belt and class.
            StruCalcInfo m_StruCalcInfo = pstruBindBeltCalibrateInfo[BaoDaiInx].m_ListStrMeasPointsInfo[nClassIndex].m_StruCalcInfo;
            if (CalibrateSetting.nMeasType == MEAS_TEST_TYPE_PIECE_TWO)
            {
                for (InfoNum = 0; InfoNum < CalibrateSetting.nMeasPointsCount; InfoNum += 2)
                {
                    fltOneTime =  (pstruBindBeltCalibrateInfo[BaoDaiInx].m_ListStrMeasPointsInfo[nClassIndex].fltStrainMeasValue[InfoNum] + pstruBindBeltCalibrateInfo[BaoDaiInx].m_ListStrMeasPointsInfo[nClassIndex].fltStrainMeasValue[InfoNum + 1]) / 2;
                    allValues += fltOneTime;
                    if (fltMaxEHes < fltOneTime)
                        fltMaxEHes = fltOneTime;
                    if (fltMinEHes > fltOneTime)
                        fltMinEHes = fltOneTime;
                    nTestCount++;
                }
            }
            else if (CalibrateSetting.nMeasType == MEAS_TEST_TYPE_PIECE_SINGLE)
            {
                for (InfoNum = 0; InfoNum < CalibrateSetting.nMeasPointsCount; InfoNum++)
                {
                    fltOneTime = (pstruBindBeltCalibrateInfo[BaoDaiInx].m_ListStrMeasPointsInfo[nClassIndex].fltStrainMeasValue[InfoNum]);
                    allValues += fltOneTime;
                    if (fltMaxEHes < fltOneTime)
                        fltMaxEHes = fltOneTime;
                    if (fltMinEHes > fltOneTime)
                        fltMinEHes = fltOneTime;
                    nTestCount++;
                }
            }
            // No samples means nMeasPointsCount is 0 or nMeasType is neither 0 nor 1; nothing is
            // written in that case.
            if (nTestCount == 0)
            {
                return false;
            }
            fltAverages = allValues / nTestCount;
            m_StruCalcInfo.fltStrainAVE = RountToInt(fltAverages);
            float fltTmp = fltAverages;
            // Example, single-sided readings 90, 100, 110: average 100, EH 1.1, EL 0.9. With a
            // near-zero average the divisor becomes 1, so EH and EL equal the raw max and min.
            if (fltTmp <= AlgorithmCal.EPSINON && fltTmp >= -AlgorithmCal.EPSINON)
            {
                fltTmp = 1.0f;
            }
            m_StruCalcInfo.fltEH = fltMaxEHes / fltTmp;
            m_StruCalcInfo.fltEL = fltMinEHes / fltTmp;
            Pleno = (float)0.0;
            nTestCount = 0;
            // The spread covers every individual point, even in double-sided mode, and measures
            // from the unrounded sample average. The root of the squared-deviation sum is then
            // divided by n-1: for 90, 100, 110 the sum is 200, the root 14.142, and /2 gives
            // 7.071, so fltQ3 is 21.213, left unrounded here.
            for (InfoNum = 0; InfoNum < CalibrateSetting.nMeasPointsCount; InfoNum++)
            {
                Pleno += ((pstruBindBeltCalibrateInfo[BaoDaiInx].m_ListStrMeasPointsInfo[nClassIndex].fltStrainMeasValue[InfoNum] - fltAverages) * (pstruBindBeltCalibrateInfo[BaoDaiInx].m_ListStrMeasPointsInfo[nClassIndex].fltStrainMeasValue[InfoNum] - fltAverages));
                nTestCount++;
            }
            Pleno = (float)Math.Sqrt(Pleno) / (nTestCount - 1);
            m_StruCalcInfo.fltQ3 = Pleno * 3;
            return true;
        }
        /******************************************************
           函数名：GetBeltTestCalacValue
           描述:用于绑带测试设备的绑带测试，主要是计算特征值
        ******************************************************/
        public static bool GetBeltTestCalacValue(int BaoDaiInx, StruBindBeltCalibrateSetting CalibrateSetting,
                                                List<StruBindBeltTestingInfo> struBindBeltTestData)
        {
            // Computes the same characteristic values for one belt's test readings, plus the
            // average force. Unlike the calibration version, it rounds EH and EL to three decimals
            // and fltQ3 to an integer, and it returns true in every case.
            int InfoNum;
            //生成应变平均值 所有点加在一起
            float SUM = (float)0.0;
            float AverageStrain = (float)0.0, AverageForce = (float)0.0;
            float Pleno = (float)0.0;
            //最大相应值
            float amax = (float)0.0;
            //最小相应值
            float amin = (float)0.0;
            //临时变量记录测量值
            float fltOneTime = (float)0.0;
            amax = (float)(-300000.0);
            amin = (float)300000.0;
            SUM = (float)0.0;
            int nTestCount = 0;
            StruCalcInfo m_StruCalcInfo = struBindBeltTestData[BaoDaiInx].m_StruCalcInfo;
            if (CalibrateSetting.nMeasType == MEAS_TEST_TYPE_PIECE_TWO)
            {
                for (InfoNum = 0; InfoNum < CalibrateSetting.nMeasPointsCount; InfoNum += 2)
                {
                    // A pair counts only when both of its points are flagged for calculation, and
                    // strain and force are each averaged per pair. Example: flags 1, 1, 1, 0 with
                    // readings 100, 110, 200, 210 keep only the first pair, a sample of 105.
                    if (struBindBeltTestData[BaoDaiInx].m_ListBeltTestIndo[InfoNum].m_nTestCalculateFalgs == Flag_Calculation
                        && struBindBeltTestData[BaoDaiInx].m_ListBeltTestIndo[InfoNum+1].m_nTestCalculateFalgs == Flag_Calculation
                        )
                    {
                        fltOneTime = (struBindBeltTestData[BaoDaiInx].m_ListBeltTestIndo[InfoNum].fltMeasureValue + struBindBeltTestData[BaoDaiInx].m_ListBeltTestIndo[InfoNum + 1].fltMeasureValue) / 2;
                        if (amax < fltOneTime)
                            amax = fltOneTime;
                        if (amin > fltOneTime)
                            amin = fltOneTime;
                        SUM += fltOneTime;
                        AverageForce += (struBindBeltTestData[BaoDaiInx].m_ListBeltTestIndo[InfoNum].fltForceValue + struBindBeltTestData[BaoDaiInx].m_ListBeltTestIndo[InfoNum + 1].fltForceValue) / 2;
                        nTestCount++;
                    }
                }
            }
            else if (CalibrateSetting.nMeasType == MEAS_TEST_TYPE_PIECE_SINGLE)
            {
                // Single-sided mode takes every point and ignores m_nTestCalculateFalgs.
                for (InfoNum = 0; InfoNum < CalibrateSetting.nMeasPointsCount; InfoNum++)
                {
                    fltOneTime = struBindBeltTestData[BaoDaiInx].m_ListBeltTestIndo[InfoNum].fltMeasureValue;
                    SUM += fltOneTime;
                    AverageForce += struBindBeltTestData[BaoDaiInx].m_ListBeltTestIndo[InfoNum].fltForceValue;
                    if (amax < fltOneTime)
                        amax = fltOneTime;
                    if (amin > fltOneTime)
                        amin = fltOneTime;
                    nTestCount++;
                }
            }
            //应变
            if (nTestCount == 0)
            {
                //为了计算方便
                nTestCount = 1;
            }
            // With no samples the divisor is forced to 1, so both averages come out as 0 instead
            // of dividing by zero.
            AverageStrain = SUM / nTestCount;
            //受力
            AverageForce = AverageForce / nTestCount;
            m_StruCalcInfo.fltForceAVE = RountToInt(AverageForce);
            m_StruCalcInfo.fltStrainAVE = RountToInt(AverageStrain);
            float fltTmp = AverageStrain;
            if (fltTmp <= AlgorithmCal.EPSINON && fltTmp >= -AlgorithmCal.EPSINON)
            {
                fltTmp = 1.0f;
            }
            m_StruCalcInfo.fltEH = AlgorithmCal.RountToFloat3(amax / fltTmp);
            m_StruCalcInfo.fltEL = AlgorithmCal.RountToFloat3(amin / fltTmp);
            Pleno = (float)0.0;
            nTestCount = 0;
            // The spread counts only flagged points, in both modes. It measures deviations from
            // fltTmp, which is the strain average, or 1 when that average is near zero.
            for (InfoNum = 0; InfoNum < CalibrateSetting.nMeasPointsCount; InfoNum++)
            {
                if (struBindBeltTestData[BaoDaiInx].m_ListBeltTestIndo[InfoNum].m_nTestCalculateFalgs == Flag_Calculation)
                {
                    Pleno += ((struBindBeltTestData[BaoDaiInx].m_ListBeltTestIndo[InfoNum].fltMeasureValue - fltTmp) 
                                * (struBindBeltTestData[BaoDaiInx].m_ListBeltTestIndo[InfoNum].fltMeasureValue - fltTmp));
                    nTestCount++;
                }
            }
            // The n-1 divisor uses the flagged-point count from the loop above, not the sample
            // count used for the averages.
            Pleno = (float)(Math.Sqrt(Pleno) / (nTestCount - 1));
            m_StruCalcInfo.fltQ3 = AlgorithmCal.RountToInt(Pleno * 3);
            return true;
        }

    }
}
