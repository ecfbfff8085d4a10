/*
 * Resamples a signal, given as paired time stamps and values, onto a uniform grid t = startTime +
 * k / sampleFreq for k from 0 to torqueCount - 1. ProcessDegCycData returns the linearly
 * interpolated value at each grid time. ProcessCycData first removes the signal's time-weighted
 * mean and then returns the running trapezoidal integral of what remains. Both move one cursor
 * forward through the samples and never step back, so they rely on ascending time stamps, and both
 * fill the caller's two lists in place, one entry per grid time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using System.Windows;
namespace Algorithm
{
    public class CalTorqueDegData
    {
        /// <summary>
        /// 以转角为横坐标,从时域信号上抽取等间隔的转矩值
        /// </summary>
        /// <param name="timeValue"> 时域信号 </param>
        /// <param name="degSpeed">  </param>
        /// <param name="sampleFreq"> 时域信号采样频率 </param>
        /// <param name="startTime"> 采样起始时间 </param>
        /// <param name="torqueCount"> 要抽取的等间隔转矩值的点数</param>
        /// <param name="time"> 等时间段转矩值对应的时间坐标值 </param>
        /// <param name="timeTorque"> 时间坐标为一均匀等差数列时的转矩值坐标</param>
        /// <returns></returns>
        public static bool ProcessDegCycData(List<double> timeValue, List<float> degSpeed, float sampleFreq, double startTime, int torqueCount,
         ref List<double> time, ref List<float> timeTorque )
        {
            if (torqueCount == 0)
            {
                return false;
            }
            // Fewer than two samples, mismatched lengths or a non-positive frequency return false
            // before the outputs are cleared, so on failure the caller's lists keep their old
            // contents; a negative torqueCount passes and yields true with both lists empty.
            if (timeValue.Count() < 2 || timeValue.Count() != degSpeed.Count() || sampleFreq <= 0)
            {
                return false;
            }
            // Both outputs are cleared, so the grid times and torque values stay paired.
            time.Clear();
            timeTorque.Clear();
            // (time_position, y0) is the last point already placed on the curve and (x0, y1) is
            // the sample at index; interpolating from the previous grid point gives the same line
            // as from the previous sample, because that point lies on the same segment.
            double ave_torque = 0, time_position = startTime, y0 = degSpeed.First(), x0 = timeValue[0], y1 = degSpeed[0], i, t;
            int index = 0;
            for (int _i = 0; _i < torqueCount; _i++)
            {
                t = startTime + _i / sampleFreq;
                time.Add(t);
                // Grid times at or before the first sample hold the first value flat.
                if (t <= timeValue.First())
                {
                    ave_torque = degSpeed.First();
                    timeTorque.Add((float)ave_torque);
                    time_position = t;
                    continue;
                }
                // Skips samples until the grid time falls at or before x0. Example with times
                // {0,1,2}, values {10,20,30} and frequency 2: t = 0.5 advances to x0 = 1 and gives
                // 10 + 10 * 0.5 = 15, then t = 1.0 gives 15 + (5 / 0.5) * 0.5 = 20.
                while (index < timeValue.Count())
                {
                    if (t <= x0)
                    {
                        i = ((y1 - y0) / (x0 - time_position)) * (t - time_position) + y0;
                        ave_torque = i;
                        timeTorque.Add((float)ave_torque);
                        time_position = t;
                        y0 = i;
                        break;
                    }
                    else
                    {
                        time_position = x0;
                        y0 = y1;
                        index++;
                        if (index < timeValue.Count())
                        {
                            x0 = timeValue[index];
                            y1 = degSpeed[index];
                        }
                    }
                }
                // The while loop adds nothing only when it has run out of samples, so every grid
                // time gets exactly one value and the two lists stay the same length; past the end
                // the last value is held.
                if (t > timeValue.Last())
                {
                    ave_torque = degSpeed.Last();
                    timeTorque.Add((float)ave_torque);
                    time_position = t;
                }
            }
            return true;
        }
        /// <summary>
        /// 以时间为横坐标，由时域信号生成等间隔的转矩值
        /// </summary>
        /// <param name="timeValue"> 时域信号</param>
        /// <param name="degSpeed"> 时域信号</param>
        /// <param name="sampleFreq"> 时域信号采样频率 </param>
        /// <param name="startTime"> 采样起始时间</param>
        /// <param name="torqueCount"> 要抽取的等间隔转矩值的点数 </param>
        /// <param name="time"> 均匀等差数列对应的时间值 </param>
        /// <param name="timeTorque"> 时间坐标为一均匀等差数列时的转矩值坐标 </param>
        /// <returns></returns>
        public static bool ProcessCycData(List<double> timeValue,List<float> degSpeed,float sampleFreq, double startTime, int torqueCount,
            ref List<double> time, ref List<float> timeTorque)
        {
            if (torqueCount == 0)
            {
                return false;
            }
            //为使计算简便,直流密度的概念是转矩密度与转矩密度的积分值的相减。重新生成了用于计算的转矩值的序列
            if (timeValue.Count() < 2 || timeValue.Count() != degSpeed.Count() || sampleFreq <= 0)
            {
                return false;
            }
            time.Clear();
            timeTorque.Clear();
            List<float> actual_torque = new List<float> { };
            double sum = 0;
            // Trapezoidal integral over the whole record; divided by its duration it gives the
            // time-weighted mean, e.g. times {0,2} and values {0,4} give 4 / 2 = 2 and deviations
            // {-2,2}.
            for (int i = 1; i < timeValue.Count(); i++)
            {
                sum += (degSpeed[i] + degSpeed[i - 1]) * (timeValue[i] - timeValue[i - 1]) / 2;
            }
            float ave_speed = (float)(sum / (timeValue.Last() - timeValue.First()));
            for (int i = 0; i < degSpeed.Count; i++)
            {
                actual_torque.Add(degSpeed[i] - ave_speed);
            }
            double torque = 0;
            int index = 0;
            torque = 0;
            double time_position = startTime, y0 = actual_torque.First(), x0 = timeValue[index], y1 = actual_torque[index], y, t;
            for (int _i = 0; _i < torqueCount; _i++)
            {
                t = startTime + _i / sampleFreq;
                time.Add(t);
                if (t <= timeValue.First())
                {
                    // Before the first sample the first deviation is integrated as a rectangle;
                    // the first grid point adds zero because time_position starts at startTime.
                    torque += actual_torque.First() * (t - time_position);
                    timeTorque.Add((float)torque);
                    time_position = t;
                    continue;
                }
                // Same cursor walk as ProcessDegCycData, but each skipped segment and each partial
                // segment up to t is added by the trapezoid rule. With the example above and
                // frequency 1, t = 1 adds (-2 + 0) * 1 / 2 = -1 and t = 2 adds (0 + 2) * 1 / 2 =
                // 1, so the total returns to 0 over the record.
                while (index < timeValue.Count())
                {
                    if (t <= x0)
                    {
                        y = ((y1 - y0) / (x0 - time_position)) * (t - time_position) + y0;
                        torque += (y + y0) * (t - time_position) / 2;
                        timeTorque.Add((float)torque);
                        time_position = t;
                        y0 = y;
                        break;
                    }
                    else
                    {
                        torque += (y1 + y0) * (x0 - time_position) / 2;
                        time_position = x0;
                        y0 = y1;
                        index++;
                        if (index < timeValue.Count())
                        {
                            x0 = timeValue[index];
                            y1 = actual_torque[index];
                        }
                    }
                }
                // After the last sample the last deviation is integrated as a rectangle.
                if (t > timeValue.Last())
                {
                    torque += actual_torque.Last() * (t - time_position);
                    timeTorque.Add((float)torque);
                    time_position = t;
                }
            }
            return true;
        }
    }
}
