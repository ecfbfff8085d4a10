/*
 * Finds speed, base-frequency and phase signals through an ILookupSignal and binds them into one
 * shared static BalancerGroup. It hands all balancing arithmetic to one shared CalcBalance
 * instance. Coefficient and weight calculation both branch on FirstSetup.BalanceCount: a count of
 * 1 takes the single-plane path, and any other value takes the two-plane path. Each path copies
 * BalanceData fields into a BALDATA_SINGLE or BALDATA_DOUBLE struct, calls the calculator and
 * writes the results into balancer.CalWeight. So call CalAffectCoeif before CalMass, and CalMass
 * before CalAngle, and call BindAlgorithm before BindSignalToPage.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using FenbeVel;
using Algorithm;
using System.Runtime.CompilerServices;


namespace ViewControl
{
    public static class BalanceHelper
    {
        /// <summary>
        /// Signal type IDs passed to FindSignal. The phase ID 50 is repeated as a literal in the
        /// filter inside GetPhaseSignal, so both must change together.
        /// </summary>
        private readonly static List<int> speedSignalType = new List<int> { 18 };
        private readonly static List<int> serialSignalType = new List<int> { 1 };
        private readonly static List<int> phaseTypeID = new List<int> { 50 };
        /// <summary>
        /// Created on the first BindAlgorithm call and reused by every later call, so the query and
        /// the CanSpeedDown setting are read only once. BindSignalToPage dereferences it without a
        /// null check.
        /// </summary>
        public static BalancerGroup BalancerGroup;
        /// <summary>
        /// One calculator instance shared by every calculation method in this class.
        /// </summary>
        public static CalcBalance CalcBalancer = new CalcBalance();

        #region 匹配信号

        /// <summary>
        /// 匹配转速信号
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Signal> GetCanSpeedSignal(this ILookupSignal queryControl)
        {
            // An empty list, never null, is returned when queryControl is null or nothing matches.
            List<Signal> speedSignal = new List<Signal>();
            if (null != queryControl)
            {
                // FindSignal fills the list through ref. This lookup and the base-frequency lookup
                // pass the same flags; only the phase lookup passes true as the last flag.
                queryControl.FindSignal(speedSignalType, ref speedSignal, true, false);
            }
            return speedSignal;
        }

        /// <summary>
        /// 匹配平衡返回基频信号
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Signal> GetSerialSignal(this ILookupSignal queryControl)
        {
            List<Signal> serialsignals = new List<Signal>();
            if (null != queryControl)
            {
                queryControl.FindSignal(serialSignalType, ref serialsignals, true, false);
            }
            return serialsignals;
        }

        /// <summary>
        /// 匹配相位信号
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Signal GetPhaseSignal(this ILookupSignal queryControl, Signal canSpeedSignal)
        {
            List<Signal> phasesignals = new List<Signal>();
            // The IDs stay 0 when canSpeedSignal is null, but the method then returns null before
            // they are used.
            int mID = 0;
            int cID = 0;
            int nCellID = 0;
            if (null != canSpeedSignal)
            {
                mID = canSpeedSignal.GetAttri().m_MachineID;
                cID = canSpeedSignal.GetAttri().m_MacChnID;
                nCellID = canSpeedSignal.GetAttri().m_MacCellID;
            }
            if (null != queryControl)
            {
                // Fetches every phase-type signal, and the Find below then narrows them to the one
                // that shares the speed signal's machine, channel and cell IDs.
                queryControl.FindSignal(phaseTypeID, ref phasesignals, true, true);
            }
            // Returns null when there are no candidates or no speed signal. Find gives the first
            // match or null, so a null here also means no phase signal sits on the same machine,
            // channel and cell.
            if (phasesignals.Count > 0 && null != canSpeedSignal)
            {
                //必须满足 同机器、同通道、同测量点编号三个条件
                return phasesignals.Find(F => F.GetSignalType() == 50 && F.GetAttri().m_MacChnID == cID && F.GetAttri().m_MachineID == mID && nCellID == F.GetAttri().m_MacCellID);
            }
            return null;
        }

        /// <summary>
        /// 绑定算法类型
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BalancerGroup BindAlgorithm(ILookupSignal queryControl, IQuery query, Signal[] serialSignal, Signal canSpeedSignal, string algName, bool isUseVirtualSpeed, float virtualSpeed)
        {
            Signal phaseSignal = null;
            // With a virtual speed no phase signal is looked up, and phaseSignal is passed to
            // SetSerialSignal as null.
            if (!isUseVirtualSpeed)
            {
                phaseSignal = queryControl.GetPhaseSignal(canSpeedSignal);
                if (null == phaseSignal)
                {
                    // Shows message text 6023 and returns null without creating or changing
                    // BalancerGroup.
                    DHMsgBox.ShowDialog(ObdeVio.MultiLanguage.GetText(6023), DHMsgBoxIcon.Alarm, false, null, false);
                    return null;
                }
            }
            // The group is built only once; later calls skip this block and keep the first query.
            if (null == BalancerGroup)
            {
                BalancerGroup = new BalancerGroup();
                BalancerGroup.m_Query = query;
                string canDown = query.GetDataValue("CanSpeedDown");
                if (!string.IsNullOrEmpty(canDown))
                {
                    float cd;
                    // When parsing fails, cd is left at 0, so OrderCanDown becomes 0. OrderUpLimit
                    // is set to 32 only when the CanSpeedDown value is non-empty.
                    float.TryParse(canDown, out cd);
                    BalancerGroup.OrderCanDown = cd;
                    BalancerGroup.OrderUpLimit = 32;
                }
            }
            // Every call rebinds signals on the same shared group and returns that same instance.
            BalancerGroup.SetSerialSignal(serialSignal, canSpeedSignal, phaseSignal, algName, isUseVirtualSpeed, virtualSpeed);
            return BalancerGroup;
        }
        #endregion

        /// <summary>
        /// 计算配重质量
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float[] CalReckonMass(float rotorMass, float canSpeed, float radii, float precisionGrade)
        {
            float[] value = new float[2];
            // WeightEstimate writes its two results into the two array slots through ref. Validate
            // then turns any NaN or infinity into 0.
            CalcBalancer.WeightEstimate(rotorMass, canSpeed, radii, precisionGrade, ref value[0], ref value[1]);
            return Validate(value);
        }

        /// <summary>
        /// 计算影响系数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CalAffectCoeif(BalanceData balancer)
        {
            // Only a count of exactly 1 is single-plane; 0, 2 or any other value goes to the
            // two-plane calculation.
            if (balancer.FirstSetup.BalanceCount == 1)
            {
                CalSingleCoeif(balancer);
            }
            else
            {
                CalDoubleCoeif(balancer);
            }
        }

        /// <summary>
        /// 计算信号质量
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CalMass(BalanceData balancer)
        {
            if (balancer.FirstSetup.BalanceCount == 1)
            {
                CalSignalWeight(balancer);
            }
            else
            {
                CalDoubleWeight(balancer);
            }
        }

        /// <summary>
        /// 计算角度
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CalAngle(BalanceData balancer, int index)
        {
            // Index 0 works on the A face and any other index works on the B face. The B-face
            // values are only written by the two-plane weight path.
            float[] weight2 = new float[2];
            if (index == 0)
            {
                // Takes the face correction given as amplitude and phase, plus the two angle
                // phases already stored in CalWeight, and gets back the two amplitudes stored
                // below.
                CalcBalancer.VectorDecompound(balancer.CalWeight.BalanceAFaceAmp, balancer.CalWeight.BalanceAFacePhase, balancer.CalWeight.VectorOneAngle1Phase, balancer.CalWeight.VectorOneAngle2Phase, ref weight2[0], ref weight2[1]);
                weight2 = BalanceHelper.Validate(weight2);
                balancer.CalWeight.VectorOneAngle1Amp = weight2[0];
                balancer.CalWeight.VectorOneAngle2Amp = weight2[1];
            }
            else
            {
                CalcBalancer.VectorDecompound(balancer.CalWeight.BalanceBFaceAmp, balancer.CalWeight.BalanceBFacePhase, balancer.CalWeight.VectorTwoAngle1Phase, balancer.CalWeight.VectorTwoAngle2Phase, ref weight2[0], ref weight2[1]);
                weight2 = BalanceHelper.Validate(weight2);
                balancer.CalWeight.VectorTwoAngle1Amp = weight2[0];
                balancer.CalWeight.VectorTwoAngle2Amp = weight2[1];
            }
        }

        //获取矫正值
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float[] Validate(params float[] values)
        {

            // Works in place and returns the same array, so the caller's array is changed too. For
            // example, {1.5, NaN, +Infinity} becomes {1.5, 0, 0}.
            for (int i = 0; i < values.Length; i++)
            {
                if (float.IsNaN(values[i]) || float.IsInfinity(values[i]))
                {
                    values[i] = 0;
                }
            }
            return values;
        }

        //计算单面影响系数
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CalSingleCoeif(BalanceData balancer)
        {
            // Slot 0 receives the amplitude and slot 1 the phase of the A-to-plane-one
            // coefficient.
            float[] coeif = new float[2];
            //单面平衡
            BALDATA_SINGLE singleBaldata = ParseSignleBalData(balancer);
            CalcBalancer.DH_Balance_Single_CalcCoef(singleBaldata, ref coeif[0], ref coeif[1]);
            coeif = BalanceHelper.Validate(coeif);
            balancer.CalWeight.CoeifPAToOneAmp = coeif[0];
            balancer.CalWeight.CoeifPAToOnePhase = coeif[1];
        }

        /// <summary>
        /// 计算两面影响系数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CalDoubleCoeif(BalanceData balancer)
        {
            // The eight slots hold amplitude/phase pairs in this order: PA→One, PB→One, PA→Two,
            // PB→Two. CalDoubleWeight repacks them in the same order.
            float[] coeif = new float[8];
            //双面影响符合平衡
            BALDATA_DOUBLE doubleBaldata = ParseDoubleBalData(balancer);
            CalcBalancer.DH_Balance_Double_CalcCoef(doubleBaldata, coeif);
            coeif = BalanceHelper.Validate(coeif);
            balancer.CalWeight.CoeifPAToOneAmp = coeif[0];
            balancer.CalWeight.CoeifPAToOnePhase = coeif[1];

            balancer.CalWeight.CoeifPBToOneAmp = coeif[2];
            balancer.CalWeight.CoeifPBToOnePhase = coeif[3];

            balancer.CalWeight.CoeifPAToTwoAmp = coeif[4];
            balancer.CalWeight.CoeifPAToTwoPhase = coeif[5];

            balancer.CalWeight.CoeifPBToTwoAmp = coeif[6];
            balancer.CalWeight.CoeifPBToTwoPhase = coeif[7];
        }

        //计算单面校正质量
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CalSignalWeight(BalanceData balancer)
        {
            float[] weight = new float[2];
            BALDATA_SINGLE balInfo = BalanceHelper.ParseSignleBalData(balancer);
            //计算单面矫正值
            CalcBalancer.DH_Balance_Single(balInfo, (float)balancer.CalWeight.CoeifPAToOneAmp, (float)balancer.CalWeight.CoeifPAToOnePhase, ref weight[0], ref weight[1]);
            weight = BalanceHelper.Validate(weight);
            balancer.CalWeight.BalanceAFaceAmp = weight[0];
            balancer.CalWeight.BalanceAFacePhase = weight[1];
        }

        /// <summary>
        /// 计算两面两面校正质量
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CalDoubleWeight(BalanceData balancer)
        {
            float[] weight = new float[4];

            // Packs the eight stored coefficients back in the order CalDoubleCoeif unpacked them,
            // which is the order DH_Balance_Double reads.
            float[] weight2 = new float[8];
            BALDATA_DOUBLE doublebalInfo = BalanceHelper.ParseDoubleBalData(balancer);

            weight2[0] = (float)balancer.CalWeight.CoeifPAToOneAmp;
            weight2[1] = (float)balancer.CalWeight.CoeifPAToOnePhase;
            weight2[2] = (float)balancer.CalWeight.CoeifPBToOneAmp;
            weight2[3] = (float)balancer.CalWeight.CoeifPBToOnePhase;
            weight2[4] = (float)balancer.CalWeight.CoeifPAToTwoAmp;
            weight2[5] = (float)balancer.CalWeight.CoeifPAToTwoPhase;
            weight2[6] = (float)balancer.CalWeight.CoeifPBToTwoAmp;
            weight2[7] = (float)balancer.CalWeight.CoeifPBToTwoPhase;


            //计算两面矫正值
            CalcBalancer.DH_Balance_Double(doublebalInfo, weight2, ref weight[0], ref weight[1], ref weight[2], ref weight[3]);
            // Slots 0–1 are the A-face amplitude and phase, and slots 2–3 are the B-face amplitude
            // and phase. CalAngle later reads these.
            balancer.CalWeight.BalanceAFaceAmp = weight[0];
            balancer.CalWeight.BalanceAFacePhase = weight[1];
            balancer.CalWeight.BalanceBFaceAmp = weight[2];
            balancer.CalWeight.BalanceBFacePhase = weight[3];
        }

        /// <summary>
        /// 解析单平衡数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static BALDATA_SINGLE ParseSignleBalData(BalanceData balancer)
        {
            var balInfo = new BALDATA_SINGLE();
            // Only the first-channel values (Amp1, Phase1) of InitData and Weight1 are used in the
            // single-plane case.
            balInfo.fltOriginalMag = balancer.InitData.Amp1;
            balInfo.fltOriginalPha = balancer.InitData.Phase1;
            balInfo.fltPlanePha = balancer.Weight1.Phase1;
            balInfo.fltPlaneMag = balancer.Weight1.Amp1;
            balInfo.fltPhaneAngle = (float)balancer.Weight1.MeasureLocation;
            balInfo.fltPlaneWeight = (float)balancer.Weight1.MeasureWeigh;
            // The bool IsKeep is passed to the calculator as 1 or 0.
            balInfo.nWeightStatus = balancer.Weight1.IsKeep ? 1 : 0;
            return balInfo;
        }

        /// <summary>
        /// 解析双平衡数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static BALDATA_DOUBLE ParseDoubleBalData(BalanceData balancer)
        {
            BALDATA_DOUBLE doublebalInfo = new BALDATA_DOUBLE();
            // fltOriginal*1/2 come from InitData channel 1/2. Each fltPlane*N_M field comes from
            // WeightN channel M, so Weight1 and Weight2 are the two trial-weight runs.
            doublebalInfo.fltOriginalMag1 = balancer.InitData.Amp1;
            doublebalInfo.fltOriginalPha1 = balancer.InitData.Phase1;
            doublebalInfo.fltOriginalMag2 = balancer.InitData.Amp2;
            doublebalInfo.fltOriginalPha2 = balancer.InitData.Phase2;
            doublebalInfo.fltPlanePha1_1 = balancer.Weight1.Phase1;
            doublebalInfo.fltPlanePha1_2 = balancer.Weight1.Phase2;
            doublebalInfo.fltPlanePha2_1 = balancer.Weight2.Phase1;
            doublebalInfo.fltPlanePha2_2 = balancer.Weight2.Phase2;
            doublebalInfo.fltPlaneMag1_1 = balancer.Weight1.Amp1;
            doublebalInfo.fltPlaneMag1_2 = balancer.Weight1.Amp2;
            doublebalInfo.fltPlaneMag2_1 = balancer.Weight2.Amp1;
            doublebalInfo.fltPlaneMag2_2 = balancer.Weight2.Amp2;
            doublebalInfo.fltPhaneAngle1 = (float)balancer.Weight1.MeasureLocation;
            doublebalInfo.fltPlaneWeight1 = (float)balancer.Weight1.MeasureWeigh;
            doublebalInfo.nWeightStatus1 = balancer.Weight1.IsKeep ? 1 : 0;
            doublebalInfo.fltPhaneAngle2 = (float)balancer.Weight2.MeasureLocation;
            doublebalInfo.fltPlaneWeight2 = (float)balancer.Weight2.MeasureWeigh;
            // As in the single-plane struct, each trial's IsKeep is passed as 1 or 0.
            doublebalInfo.nWeightStatus2 = balancer.Weight2.IsKeep ? 1 : 0;
            return doublebalInfo;
        }
        #region 绑定

        /// <summary>
        /// 绑定图形和数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BindSignalToPage(Balancer.TwoDControl resampControl, Balancer.TwoDControl orderControl, EventHandler<DataChangedEventArgs> handler, string algName, int index)
        {
            try
            {
                // A null BalancerGroup throws here, and the catch below logs it instead of passing
                // it on.
                Signal boderSignal = BalancerGroup.GetBodeSignal(algName, index);
                Signal orderResampleSignal = BalancerGroup.GetOrderResamplingSignal(algName, index);
                Signal orderSignal = BalancerGroup.GetOrderSignal(algName, index);
                if (null != boderSignal)
                {
                    // Removing before adding keeps the handler subscribed once even when the page
                    // is bound again.
                    boderSignal.EventDataChanged -= handler;
                    boderSignal.EventDataChanged += handler;
                    // Calls the handler at once with a null sender so the page shows the current
                    // data without waiting for a change.
                    handler.Invoke(null, new DataChangedEventArgs(boderSignal));
                }
                // Both order signals must exist; if either is missing, neither control is bound.
                if (null != orderResampleSignal && null != orderSignal)
                {
                    BindSignalToControl(resampControl, orderResampleSignal);
                    BindSignalToControl(orderControl, orderSignal);
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the exception message.
                ObdeVio.Utility.WriteLog("BalanceChat message :" + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// 绑定控件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void BindSignalToControl(Balancer.TwoDControl control2D, Signal signal)
        {
            try
            {
                // Both charts use the same static auto-scale coefficient from BalanceData.
                control2D.InitChat(signal, BalanceData.m_dbAutoScaleCoief);
                // Cleared only after InitChat succeeds, so a throw in InitChat leaves the
                // control's freeze flag as it was.
                control2D.isFreez = false;
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog("BalanceChat message :" + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }

        }
        #endregion
    }
}
