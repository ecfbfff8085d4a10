/*
 * Selects the input signals for one index of a Group, narrows them into lists the caller supplies,
 * and rescales raw sample arrays for some time-domain signals. GetInputSignals chooses between the
 * group's linked support signals and its own configured signal IDs, which ILookupSignal resolves.
 * FillSourceSignal and FillAccelerationSourceSignal both start from that list, drop entries by
 * signal type and by measure or meterage type, then copy what remains into the given list.
 * ConvertData stands apart from this selection path and divides samples in place by a coefficient
 * from Signal.GetStrainStressCoief.
 */
using System.Collections.Generic;

namespace Algorithm
{
    class SignalHelper
    {
        /// <summary>
        /// Compared against GetMeasureType in ConvertData, and passed as the measure type to
        /// GetStrainStressCoief for meterage type 37.
        /// </summary>
        public const int MEASURE_TYPE_STRAINMETER = 2; //测点类型:应变计
        /// <summary>
        /// Compared against GetMeterageType, not GetMeasureType, in FillAccelerationSourceSignal;
        /// it is the only meterage value kept there.
        /// </summary>
        public const int MEASURE_METERAGE_ACCELERATION = 3; //计量类型：加速度

        /// <summary>
        /// 获取输入信号
        /// </summary>
        /// <param name="iLookupSignal"></param>
        /// <param name="index"></param>
        /// <param name="isConsiderLink">是否考虑联动运算. 默认为True</param>
        /// <returns></returns>
        public static List<Signal> GetInputSignals(Group group, ILookupSignal iLookupSignal, int index, bool isConsiderLink)
        {
            // Starts empty; the custom path fills it through the ref parameter, while the linked
            // path replaces it with the list the group returns.
            List<Signal> lstSignal = new List<Signal>();

            //配置联动
            if (isConsiderLink && group.m_Link != null)
            {
                List<string> lstSourceGroup = group.m_Link.GetSourceGroup(group.SerialNumber);
                // An empty source-group list for this group's serial number falls back to the
                // group's own configured IDs, so a linked group with no sources still yields
                // inputs.
                if (lstSourceGroup.Count == 0)
                {
                    //兼容之前的工程
                    GetCustomSignals(group, iLookupSignal, index, ref lstSignal);
                }
                else
                {
                    // Uses the group's support signals for this index instead of looking up
                    // configured IDs.
                    lstSignal = group.GetSupportSignal(index);
                }
            }
            else
            {
                //自主配置
                GetCustomSignals(group, iLookupSignal, index, ref lstSignal);
            }

            return lstSignal;
        }

        /// <summary>
        /// 获取自定义输入通道信号
        /// </summary>
        /// <param name="group"></param>
        /// <param name="iLookupSignal"></param>
        /// <param name="index"></param>
        /// <param name="lstSignal"></param>
        private static void GetCustomSignals(Group group, ILookupSignal iLookupSignal, int index, ref List<Signal> lstSignal)
        {
            // The signal IDs configured on the group for this index are resolved to Signal objects
            // by the lookup, which writes into lstSignal through ref.
            List<int> lstSignalID = group.GetInputSignalID(index);
            iLookupSignal.FindSignal(lstSignalID, ref lstSignal, true, false);
        }

        /// <summary>
        /// 填充源信号
        /// </summary>
        /// <param name="m_Group"></param>
        /// <param name="iLookupSignal"></param>
        /// <param name="index"></param>
        /// <param name="m_IsConsiderLink"></param>
        /// <param name="lstSourceSignal"></param>
        public static void FillSourceSignal(Group m_Group, ILookupSignal iLookupSignal,
                                int index, bool m_IsConsiderLink,
                                ref List<Signal> lstSourceSignal)
        {
            List<Signal> listSignal = GetInputSignals(m_Group, iLookupSignal, index, m_IsConsiderLink);
            List<Signal> lstFilter = new List<Signal>();

            // Walks backwards, so lstFilter holds its matches in reverse order; removal happens
            // afterwards in a separate loop, so the list is not changed while it is being indexed.
            for (int j = listSignal.Count - 1; j >= 0; j--)
            {
                // Non-time signals are skipped here and are therefore never filtered out; they
                // stay in the result.
                if (listSignal[j].GetSignalType() != SIGNAL_TYPE.SIGNAL_TYPE_TIME)
                {
                    continue;
                }

                // Time signals are kept only when their measure type is 2, the same value as
                // MEASURE_TYPE_STRAINMETER; for example, time signals with measure types 2, 1 and
                // 5 leave only the first.
                if (listSignal[j].GetMeasureType() != 2)//关联测量类信号
                {
                    lstFilter.Add(listSignal[j]);
                }
            }

            for (int j = 0; j < lstFilter.Count; j++)
            {
                // Remove deletes the first equal element on each call; a signal listed twice is
                // added to lstFilter twice, so both copies go.
                listSignal.Remove(lstFilter[j]);
            }

            // The caller's list object is cleared and refilled rather than replaced, so it must be
            // non-null, and any other reference to it sees the new contents.
            lstSourceSignal.Clear();
            foreach (var item in listSignal)
            {
                lstSourceSignal.Add(item);
            }
        }

        /// <summary>
        /// 转换数据
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="sourceData"></param>
        /// <returns></returns>
        public static float[] ConvertData(Signal signal, float[] sourceData)
        {
            bool isSuccess;
            bool isDiameterSuccess;
            object elasticityObject;
            object diameterObject;

            // Every early return hands back the same array untouched; otherwise the samples are
            // changed in place and the same reference is returned.
            if (sourceData == null)
            {
                return sourceData;
            }

            if (sourceData.Length == 0)
            {
                return sourceData;
            }

            if (signal.GetSignalType() != SIGNAL_TYPE.SIGNAL_TYPE_TIME)
            {
                return sourceData;
            }

            if (signal.GetMeasureType() != MEASURE_TYPE_STRAINMETER)
            {
                return sourceData;
            }

            int meterageType = signal.GetMeterageType();
            switch (meterageType)
            {
                case 37:
                    // Both parameters are read before either result is checked; the boxed values
                    // must be a double and a float respectively, since an unboxing cast to any
                    // other type throws.
                    isSuccess = signal.GetParamValue("Elasticity", null, out elasticityObject);
                    isDiameterSuccess = signal.GetParamValue("Diameter", null, out diameterObject);
                    if (!isSuccess)
                    {
                        return sourceData;
                    }

                    if (!isDiameterSuccess)
                    {
                        return sourceData;
                    }

                    double elasticityValue = (double)elasticityObject;
                    float diameterValue = (float)diameterObject;
                    float parameter = (float)Signal.GetStrainStressCoief(
                        MEASURE_TYPE_STRAINMETER,
                        signal.GetUnit(),
                        elasticityValue,
                        diameterValue);

                    // Worked example: a coefficient of 2.0 turns a sample of 10 into 5. A zero
                    // coefficient does not throw, because float division gives infinity or NaN.
                    for (int i = 0; i < sourceData.Length; i++)
                    {
                        sourceData[i] /= parameter;
                    }
                    break;
                case 7:
                    // Only Elasticity is needed here; the coefficient is requested with measure
                    // type 1 and a fixed diameter of 1, whatever MEASURE_TYPE_STRAINMETER holds.
                    isSuccess = signal.GetParamValue("Elasticity", null, out elasticityObject);
                    if (!isSuccess)
                    {
                        return sourceData;
                    }

                    double elasticity = (double)elasticityObject;
                    float coefficient = (float)Signal.GetStrainStressCoief(
                        1,
                        signal.GetUnit(),
                        elasticity,
                        1f);

                    for (int i = 0; i < sourceData.Length; i++)
                    {
                        sourceData[i] /= coefficient;
                    }
                    break;
                // Other meterage types pass through unchanged, even though the signal passed the
                // time and measure-type checks.
                default:
                    break;
            }

            return sourceData;
        }

        /// <summary>
        /// 填充加速度源信号
        /// </summary>
        /// <param name="m_Group"></param>
        /// <param name="iLookupSignal"></param>
        /// <param name="index"></param>
        /// <param name="m_IsConsiderLink"></param>
        /// <param name="lstSourceSignal"></param>
        public static void FillAccelerationSourceSignal(Group m_Group, ILookupSignal iLookupSignal,
                                                            int index, bool m_IsConsiderLink,
                                                            ref List<Signal> lstSourceSignal)
        {
            List<Signal> listSignal = GetInputSignals(m_Group, iLookupSignal, index, m_IsConsiderLink);

            List<Signal> lstFilter = new List<Signal>();
            for (int j = listSignal.Count - 1; j >= 0; j--)
            {
                // Unlike FillSourceSignal, this removes non-time signals, so the result holds only
                // time signals whose meterage type is MEASURE_METERAGE_ACCELERATION.
                if (listSignal[j].GetSignalType() != SIGNAL_TYPE.SIGNAL_TYPE_TIME)
                {
                    lstFilter.Add(listSignal[j]);
                    continue;
                }

                int type = listSignal[j].GetMeterageType();
                if (type != MEASURE_METERAGE_ACCELERATION)
                {
                    lstFilter.Add(listSignal[j]);
                }
            }

            for (int j = 0; j < lstFilter.Count; j++)
            {
                listSignal.Remove(lstFilter[j]);
            }

            // Same clear-and-refill of the caller's list as in FillSourceSignal, so the list
            // passed in must not be null.
            lstSourceSignal.Clear();
            foreach (var item in listSignal)
            {
                lstSourceSignal.Add(item);
            }

        }
    }
}
