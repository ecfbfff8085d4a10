/*
 * One queued sample: output index, sensor ID, value and formatted timestamp.
 */
using System;

namespace Algorithm
{
    public class PackUDPData
    {
        public int Index;
        /// <summary>
        /// 信号ID（整型传感器ID或者遥测点ID）
        /// </summary>
        public int SensorID;
        public double Data;
        public string Time;
    }
}
