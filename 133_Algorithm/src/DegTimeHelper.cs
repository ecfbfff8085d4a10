/*
 * Builds each order-analysis cycle from the statistics buffer of every signal. ReadDegData reads
 * the time window that starts at WillSpeedTime and lasts 60 * OrderResolution / WillDealSpeedValue
 * seconds plus one. It removes the time-weighted mean from the sampled values, integrates them
 * onto a uniform sample grid, and loads the result into that signal's OrderAlgorithm buffers.
 * ParallDeal works only while MiddleParam is at DealTimeSignal; it computes the loaded algorithms
 * in parallel, fires their events in list order, sends results through the first one and marks the
 * cycle DealFinish. If any signal lacks data, the cycle stays at DealTimeSignal so a later call
 * retries it.
 */
using Algorithm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Algorithm
{
    public class DegTimeHelper : TimeHelper
    {
        /// <summary>
        /// Only stores the parameter; unlike TimeHelper.SetWrapInfo it sets up no block reader,
        /// because ReadDegData locates its data by time taken from MiddleParam.
        /// </summary>
        public override void SetWrapInfo(OrderMiddleParam resultParam)
        {
            MiddleParam = resultParam;
        }

        public override void ParallDeal()
        {
            if (m_Signals == null || m_Signals.Count == 0)
                return;
            // With IsUseVirtualRenneliaValue set this check is skipped, but the next test still
            // requires DealTimeSignal, so this class never places a window on its own.
            if (!OrderAlgParam.IsUseVirtualRenneliaValue)
            {
                if (MiddleParam == null || MiddleParam.DealStep != OrderDealStep.DealTimeSignal)
                    return;
            }

            if (MiddleParam != null && MiddleParam.DealStep == OrderDealStep.DealTimeSignal)
            {
                List<OrderMiddleParam> data;
                List<OrderAlgorithm> algs;
                if (this.ReadDegData(out data, out algs))
                {
                    int algCount = algs.Count;
                    // algs[F] is paired with data[F] because ReadDegData appends to both lists
                    // together, once per signal that succeeded.
                    Parallel.For(0, algCount, delegate (int F)
                    {//因为算法里面有动态修改类参数的所以这里必须按照次序取
                        if (algs.Count > F && data.Count > F)
                            algs[F].CalData(data[F]);
                    });
                    // Events fire only after every CalData has finished, one at a time in signal
                    // order.
                    for (int iAlgIndex = 0; iAlgIndex < algs.Count; iAlgIndex++)
                    {
                        algs[iAlgIndex].FireEvent();
                    }
                    if (algs.Count > 0)
                    {
                        algs[0].SendResultData();
                    }
                    // Moves the start time to the newest buffered sample: the largest serial
                    // buffer end position divided by signal 0's rate, e.g. 48000 / 24000 Hz = 2.0
                    // s.
                    if (m_Signals[0].IsRealTime() && (!IsNewOrder))
                    {
                        MiddleParam.WillSpeedTime = m_Signals.Max(F => F.GetSerialBufferEndPos()) / m_Signals[0].GetSampleFreq();
                    }
                    MiddleParam.DealStep = OrderDealStep.DealFinish;
                    MiddleParam.IsCurrentCycOver = false;
                }
                else
                {
                    // ReadDegData may already have set DealFinish while handling an earlier
                    // signal, so the step is put back to DealTimeSignal for a retry on the next
                    // call.
                    MiddleParam.DealStep = OrderDealStep.DealTimeSignal;
                    MiddleParam.IsCurrentCycOver = true;
                }
            }
        }

        /// <summary>
        /// Returns false as soon as one signal's window is not yet fully buffered, reads no points
        /// or cannot be put on the grid; only when every signal succeeds are algs and data complete
        /// and index-aligned.
        /// </summary>
        protected bool ReadDegData(out List<OrderMiddleParam> data, out List<OrderAlgorithm> algs)
        {
            algs = new List<OrderAlgorithm>();
            data = new List<OrderMiddleParam>();
            //下次数据量长度
            int iLevelCountPerCyc = this.OrderAlgParam.OrderUpLimit * this.OrderAlgParam.OrderResolution * 2;

            for (int nSignalIndex = 0; nSignalIndex < m_Signals.Count; nSignalIndex++)
            {
                OrderAlgorithm alg = m_Algorithm[nSignalIndex];
                Signal bufSignal = m_Signals[nSignalIndex];

                double startTime = MiddleParam.WillSpeedTime;
                // With OrderResolution 10 and WillDealSpeedValue 600 the span is 60 * 10 / 600 + 1
                // = 2 s, so startTime 3 gives endTime 5.
                double endTime = 60 * this.OrderAlgParam.OrderResolution / MiddleParam.WillDealSpeedValue + startTime + 1;

                // Waits until the statistics buffer holds data reaching endTime; otherwise the
                // whole cycle is retried later.
                if (bufSignal.GetLastStatBuffer().time < endTime)
                    return false;

                float[] yArray = null;
                float[] xArray = null;
                List<float[]> yMutilArray = null;

                int nRecv = bufSignal.ReadStatDataFromBuffer(0, (float)startTime, (float)endTime, out yArray, out xArray, out yMutilArray);
                if (nRecv == 0)
                {
                    return false;
                }
                Console.WriteLine(string.Format("StartTime{0};EndTime{1};ReadDegDataCount:{2}",startTime,endTime,nRecv));
                List<float> dataByCurTime = new List<float>();
                List<double> timeArrayByCurTime = new List<double>();
                List<float> degSpeedYArray = yArray.ToList();//原始角速度
                List<double> dataTime = new List<double>();
                for (int i = 0; i < xArray.Length; i++)
                {
                    dataTime.Add(xArray[i]);
                }
                // Grid length matches the window span plus one point: (60 / 600 * 10 + 1) * 1000
                // Hz + 1 = 2001 points, one per sample period from startTime.
                int pointCountPerCyc = (int)((60.0f / MiddleParam.WillDealSpeedValue * this.OrderAlgParam.OrderResolution + 1.0f) * bufSignal.GetSampleFreq() + 1.0f);
                bool isGet = ProcessCycData(dataTime, degSpeedYArray, bufSignal.GetSampleFreq(), startTime,
                    pointCountPerCyc, ref timeArrayByCurTime, ref dataByCurTime);
                if (!isGet)
                {
                    return false;
                }

                algs.Add(alg);
                // Set before Clone so every clone handed to CalData carries DealFinish.
                MiddleParam.DealStep = OrderDealStep.DealFinish;
                OrderMiddleParam clone = MiddleParam.Clone();
                // The FFT buffer gets the first AnalysisBlockSize integrated values, and the
                // resample buffer gets up to iLevelCountPerCyc points spaced nStep apart.
                OrderAlgorithmHelper.SetCycleData(dataByCurTime.ToArray(), alg);
                clone.SerialDataCount = OrderAlgorithmHelper.GetReampData(dataByCurTime.ToArray(),MiddleParam.nStep, iLevelCountPerCyc, alg);
                data.Add(clone);
            }
            return true;
        }

        /// <summary>
        /// Subtracts the time-weighted mean from degSpeed, then fills timeTorque with the running
        /// trapezoid integral of the result sampled at startTime + i / sampleFreq for torqueCount
        /// points, with the matching times in time. It rejects a zero torqueCount, fewer than two
        /// samples, unequal lengths or a non-positive rate.
        /// </summary>
        private static bool ProcessCycData(List<double> timeValue, List<float> degSpeed, float sampleFreq, double startTime, int torqueCount, ref List<double> time, ref List<float> timeTorque)
        {
            if (torqueCount == 0 || timeValue.Count() < 2 || timeValue.Count() != degSpeed.Count() || sampleFreq <= 0)
            {
                return false;
            }

            time.Clear();
            timeTorque.Clear();
            List<float> polishTime = new List<float>();
            double tmpAverage = 0.0;
            // Trapezoid mean: times 0, 1, 2 with values 2, 4, 6 give (3 + 5) / 2 = 4, so
            // polishTime becomes -2, 0, 2.
            for (int i = 1; i < timeValue.Count(); i++)
            {
                tmpAverage += (degSpeed[i] + degSpeed[i - 1]) * (timeValue[i] - timeValue[i - 1]) / 2.0f;
            }

            float average = (float)(tmpAverage / (timeValue.Last() - timeValue.First()));
            //平滑后的扭矩
            for (int i = 0; i < degSpeed.Count; i++)
            {
                polishTime.Add(degSpeed[i] - average);
            }

            double tmpResultValue = 0.0;
            int j = 0;

            tmpResultValue = 0.0;
            // preTime is the time already integrated up to and nextTime the mean-removed value
            // there; postTime and postTimeTorque hold the next raw sample, at index j.
            double preTime = startTime;
            double nextTime = polishTime.First();
            double postTime = timeValue[j];
            double postTimeTorque = polishTime[j];

            for (int i = 0; i < torqueCount; i++)
            {
                double curTime = startTime + i / sampleFreq;
                time.Add(curTime);
                // Before the first sample the first value is held and a rectangle added; at
                // curTime = startTime its width is zero.
                if (curTime <= timeValue.First())
                {
                    tmpResultValue += polishTime.First() * (curTime - preTime);
                    timeTorque.Add((float)tmpResultValue);
                    preTime = curTime;
                    continue;
                }

                // Whole segments before curTime are added as trapezoids, and the segment holding
                // curTime is cut there with a linearly interpolated value; with ascending times
                // each grid point inside the sample range appends exactly one value.
                while (j < timeValue.Count())
                {
                    if (curTime <= postTime)
                    {
                        double curTimeTorque = (postTimeTorque - nextTime) / (postTime - preTime) * (curTime - preTime) + nextTime;
                        tmpResultValue += (curTimeTorque + nextTime) * (curTime - preTime) / 2.0f;
                        timeTorque.Add((float)tmpResultValue);
                        preTime = curTime;
                        nextTime = curTimeTorque;
                        break;
                    }
                    else
                    {
                        tmpResultValue += (postTimeTorque + nextTime) * (postTime - preTime) / 2.0f;
                        preTime = postTime;
                        nextTime = postTimeTorque;
                        j++;
                        if (j < timeValue.Count())
                        {
                            postTime = timeValue[j];
                            postTimeTorque = polishTime[j];
                        }
                    }
                }

                // Past the last sample the while loop adds nothing, so the last value is held and
                // a rectangle appended instead.
                if (curTime > timeValue.Last())
                {
                    tmpResultValue += polishTime.Last() * (curTime - preTime);
                    timeTorque.Add((float)tmpResultValue);
                    preTime = curTime;
                }
            }

            return true;
        }
    }
}
