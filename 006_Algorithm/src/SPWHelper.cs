#region

using System;
using System.Collections.Generic;
using System.Globalization;

#endregion

namespace Algorithm
{
    /// <summary>
    ///   声功率算法辅助类
    /// </summary>
    internal class SPWHelper
    {
        #region 3

        /// <summary>
        ///   根据声场类型(自由噪音场，房间噪音场)，求出A(k2)值
        /// </summary>
        /// <param name="parameters"> 声功率辅助计算参数 </param>
        /// <returns> A(k2)值 </returns>
        internal static double GetAForK2(SPWGroupParameters parameters)
        {
            // Stays 0 for any EnvironmentSoundMode other than 1, 2 or 3, so an unknown mode yields
            // no absorption term.
            double aValue = 0;
            if (1 == parameters.EnvironmentSoundMode) //1，自由噪音场，
            {
                //声场：自由噪音场
                aValue = parameters.Muffler;
            }
            else if (2 == parameters.EnvironmentSoundMode) //2，房间噪声场，
            {
                //声场：房间噪音场
                //A0：房间平均吸营系数
                double roomS = parameters.RoomW / 100.0 * parameters.RoomD / 100.0 * 2 +
                               parameters.RoomW / 100.0 * parameters.RoomH / 100.0 * 2 +
                               parameters.RoomH / 100.0 * parameters.RoomD / 100.0 * 2;
                // Room dimensions come in centimetres and are divided by 100 to get metres. roomS
                // is the full six-face surface of the room, so Modulus times roomS gives an
                // absorption area in square metres. For example, a 500 x 400 x 300 cm room gives
                // 2*(20+15+12) = 94 m², and Modulus 0.1 gives 9.4.
                aValue = parameters.Modulus * roomS;
            }
            else if (3 == parameters.EnvironmentSoundMode) //3，混响室，
            {
                //声场：混响室
                aValue = 0.161*((parameters.RoomW/100.0)*(parameters.RoomD/100.0)*(parameters.RoomH/100.0)/
                                      parameters.MixTime);
            }
            // In mode 3, MixTime of 0 makes the division give Infinity or NaN rather than throw.
            // The 0.161 factor multiplies the room volume in cubic metres divided by MixTime.
            return aValue;
        }

        /// <summary>
        ///   返回自定义测量面高频谐波次数集合
        /// </summary>
        /// <param name="parameters"> 声功率辅助计算参数 </param>
        /// <returns> 自定义测量面高频谐波次数集合 </returns>
        internal static int[] GetSelfDefiePointCount(SPWGroupParameters parameters)
        {
            // An empty or badly formed entry, such as a trailing ';', parses to 0 instead of
            // failing. Callers like GetScanCount drop these zeros, so positions may shift compared
            // with the AreaSet entries.
            string[] counts = parameters.SurfaceHostPahtCountSet.Split(';');
            var arrays = new int[counts.Length];
            for (int i = 0; i < counts.Length; i++)
            {
                string count = counts[i];
                int num = 0;
                int.TryParse(count, out num);
                arrays[i] = num;
            }
            return arrays;
        }

        /// <summary>
        ///   处理声功率整体数据
        ///   刷新声功率绘图
        /// </summary>
        /// <param name="signal"> 声功率信号(整体数据) </param>
        /// <param name="nInstantIndex"> 即时频率索引 </param>
        /// <param name="nBlockIndex"> 谐波次数索引 </param>
        /// <param name="data"> 数据 </param>
        /// <param name="file"> 存储文件 </param>
        /// <param name="parameters"> 声功率辅助计算参数 </param>
        internal static void DealSoundPowerData(SoundPowerEnvironK2Signal signal,
                                                int nInstantIndex,
                                                int nBlockIndex,
                                                float[] data,
                                                SourceDataOperator file,
                                                SPWGroupParameters parameters)
        {
            // The last element of data is left out of the buffered curve, but the whole array,
            // last element included, is still written to file. data must hold at least one
            // element, or the array size is negative and this throws.
            var wrapData = new float[data.Length - 1]; //丢弃有效值
            Array.Copy(data, wrapData, wrapData.Length);

            float[] xData = null;
            // The X axis is computed for data.Length points even though wrapData is one shorter.
            signal.CalXData(0, data.Length, ref xData);

            int blockIndex = signal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
            signal.SaveBlockDataToBuffer(blockIndex, wrapData.Length, wrapData, xData);
            if (signal.IsStoreData())
            {
                file.SaveBlockData(blockIndex, data, data.Length);
            }
        }

        /// <summary>
        ///   处理声功率整体数据
        ///   刷新声功率绘图
        /// </summary>
        /// <param name="signal"> 声功率信号(整体数据) </param>
        /// <param name="nInstantIndex"> 即时频率索引 </param>
        /// <param name="nBlockIndex"> 谐波次数索引 </param>
        /// <param name="data"> 数据 </param>
        /// <param name="file"> 存储文件 </param>
        /// <param name="parameters"> 声功率辅助计算参数 </param>
        internal static void DealSoundPowerData(SoundPowerBayawpSignal signal,
                                                int nInstantIndex,
                                                int nBlockIndex,
                                                float[] data,
                                                SourceDataOperator file,
                                                SPWGroupParameters parameters)
        {
            // Same layout as the K2 overload: the last element goes only to file, never into the
            // chart buffer.
            var wrapData = new float[data.Length - 1]; //丢弃有效值
            Array.Copy(data, wrapData, wrapData.Length);

            float[] xData = null;
            signal.CalXData(0, data.Length, ref xData);

            int blockIndex = signal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
            signal.SaveBlockDataToBuffer(blockIndex, wrapData.Length, wrapData, xData);
            if (signal.IsStoreData())
            {
                file.SaveBlockData(blockIndex, data, data.Length);
            }
        }

        /// <summary>
        ///   处理声功率频谱曲线
        ///   刷新声功率绘图
        /// </summary>
        /// <param name="signal"> 声功率信号(频谱曲线) </param>
        /// <param name="nInstantIndex"> 即时频率索引 </param>
        /// <param name="nBlockIndex"> 谐波次数索引 </param>
        /// <param name="octData"> 频谱数据 </param>
        /// <param name="file"> 存储文件 </param>
        /// <param name="parameters"> 声功率辅助计算参数 </param>
        internal static void DealSoundPowerData(SoundPowerOctSignal signal,
                                                int nInstantIndex,
                                                int nBlockIndex,
                                                float[] octData,
                                                SourceDataOperator file,
                                                SPWGroupParameters parameters)
        {
            // Octave data has no trailing element to drop, so the whole array is both buffered and
            // stored.
            float[] xData = null;
            signal.CalXData(0, octData.Length, ref xData);

            int blockIndex = signal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
            signal.SaveBlockDataToBuffer(blockIndex, octData.Length, octData, xData);
            if (signal.IsStoreData())
            {
                //此处是按8个数据存的,因为只有8个
                file.SaveBlockData(blockIndex, octData, octData.Length, signal.GetSoundPowerOctaveDataType());
            }
        }

        /// <summary>
        ///   处理声功率F判定分区指数数据
        /// </summary>
        /// <param name="signal"> 声功率信号(F判定分区指数) </param>
        /// <param name="nInstantIndex"> 即时频率索引 </param>
        /// <param name="nBlockIndex"> 谐波次数索引 </param>
        /// <param name="fData"> 数据 </param>
        /// <param name="file"> 存储文件 </param>
        /// <param name="parameters"> 声功率辅助计算参数 </param>
        internal static void DealSoundPowerData(SoundPowerFJudgeSignal signal,
                                                int nInstantIndex,
                                                int nBlockIndex,
                                                float[] fData,
                                                SourceDataOperator file,
                                                SPWGroupParameters parameters)
        {
            // Only this overload tolerates a null signal. The other overloads would throw on their
            // first signal call.
            if (null == signal)
            {
                return;
            }

            // fData must be non-empty. Its last element is kept out of the buffer but written to
            // file.
            var wrapData = new float[fData.Length - 1]; //丢弃有效值
            Array.Copy(fData, wrapData, wrapData.Length);

            float[] xData = null;
            signal.CalXData(0, fData.Length, ref xData);

            int blockIndex = signal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
            signal.SaveBlockDataToBuffer(blockIndex, wrapData.Length, wrapData, xData);
            if (signal.IsStoreData())
            {
                file.SaveBlockData(blockIndex, fData, fData.Length, signal.GetSoundPowerJudgeDataType());
            }
        }

        /// <summary>
        ///   Reads a number that a project file holds as the saving machine's current culture wrote
        ///   it: the current culture first, then a decimal comma or a decimal point, so a file moved
        ///   between decimal-comma and decimal-point locales reads the same value. Text that is no
        ///   number gives 0.
        /// </summary>
        internal static double ReadNumber(string text)
        {
            double value;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
            {
                double.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            }
            return value;
        }

        /// <summary>
        ///   返回当前范围面积集合
        /// </summary>
        /// <returns> 范围面积集合 </returns>
        internal static double[] GetAreaSet(SPWGroupParameters parameters)
        {
            // An unparsable entry ends up as 0. For example, "2;x;3" gives {2, 0, 3}. Entries are
            // read with a decimal comma or point, whichever locale saved them.
            string[] areas = parameters.AreaSet.Split(';');
            var arrays = new double[areas.Length];
            for (int i = 0; i < areas.Length; i++)
            {
                string area = areas[i];
                double num = ReadNumber(area);
                arrays[i] = num;
            }
            return arrays;
        }

        /// <summary>
        ///   计算总面积
        /// </summary>
        /// <param name="parameters"> 声功率辅助计算参数 </param>
        /// <returns> 测量面的总面积 </returns>
        internal static double GetTotalArea(SPWGroupParameters parameters)
        {
            // Surface dimensions are stored in centimetres, so each one is divided by 100 to get
            // metres.
            double width = parameters.SurfaceW/100.0; //代表单位是：米
            double depth = parameters.SurfaceD/100.0; //代表单位是：米
            double height = parameters.SurfaceH/100.0; //代表单位是：米
            double r = parameters.Radius/100.0; //代表单位是：米

            double value = 0;

            if (1 == parameters.SurfaceOrPathID
                || 6 == parameters.SurfaceOrPathID
                || 11 == parameters.SurfaceOrPathID
                || 15 == parameters.SurfaceOrPathID
                || 13 == parameters.SurfaceOrPathID)
            {
                //测量面为半球面
                value = 4*Math.PI*Math.Pow(r, 2)/2;
            }
            else if (8 == parameters.SurfaceOrPathID
                     || 10 == parameters.SurfaceOrPathID
                     || 14 == parameters.SurfaceOrPathID
                     || 12 == parameters.SurfaceOrPathID)
            {
                //测量面为圆球面
                value = 4*Math.PI*Math.Pow(r, 2);
            }
            else if (18 == parameters.SurfaceOrPathID)
            {
                //自定义
                string[] areaArray = parameters.AreaSet.Split(';');
                // For the custom layout, the total is the sum of the AreaSet entries. Entries that
                // fail to parse add 0, so "1.5;;2" gives 3.5.
                foreach (string area in areaArray)
                {
                    double dd = ReadNumber(area);
                    value += dd;
                }
            }
            else
            {
                //其他是长方体的面积
                value = (width*height*2) + (depth*height*2) + (width*depth);
            }
            return value;
        }

        /// <summary>
        ///   获取圆模式的整体面积
        /// </summary>
        /// <param name="parameters"> 声功率辅助计算参数 </param>
        /// <returns> 圆的面积 </returns>
        internal static double GetCycleArea(SPWGroupParameters parameters)
        {
            // This is a full sphere with no ID check, unlike GetTotalArea, which halves it for the
            // hemisphere IDs. A radius of 100 cm gives 4π ≈ 12.57 m².
            double value = 4*Math.PI*Math.Pow((parameters.Radius/100.0), 2); //代表单位是：米            
            return value;
        }

        /// <summary>
        ///   获取矩形模式的整体面积
        /// </summary>
        /// <param name="parameters"> 声功率辅助计算参数 </param>
        /// <param name="faceIndex"> 哪个面 顺序是：前 左 上 </param>
        /// <returns> 矩形的面积 </returns>
        internal static double GetRectangleArea(SPWGroupParameters parameters, int faceIndex)
        {
            double value = 0;
            double width = parameters.SurfaceW / 100.0; //代表单位是：米
            double depth = parameters.SurfaceD / 100.0; //代表单位是：米
            double height = parameters.SurfaceH / 100.0; //代表单位是：米
            // faceIndex runs from 1 to 5: 1 and 4 for front and back, 2 and 5 for the sides, 3 for
            // the top. There is no bottom face. Any other index returns 0.
            switch (faceIndex)
            {
                case 1: //前后 
                case 4:
                    value = width * height;
                    break;

                case 2: //左右
                case 5:
                    value = depth * height;
                    break;

                case 3: //上下
                    value = width * depth;
                    break;
            }
            return value;
        }

        /// <summary>
        ///   获取矩形模式的整体面积
        /// </summary>
        /// <param name="parameters"> 声功率辅助计算参数 </param>
        /// <returns> 矩形的面积 </returns>
        internal static double GetRectangleAllArea(SPWGroupParameters parameters)
        {
            double value = 0;
            double width = parameters.SurfaceW/100.0; //代表单位是：米
            double depth = parameters.SurfaceD/100.0; //代表单位是：米
            double height = parameters.SurfaceH/100.0; //代表单位是：米
            // Same formula as the box branch of GetTotalArea, with the floor face left out.
            value = (width*height*2) + (depth*height*2) + (width*depth);

            return value;
        }

        /// <summary>
        ///   返回当前范围点数的集合
        /// </summary>
        /// <returns> 范围点数的集合 </returns>
        internal static List<int> GetScanCount(SPWGroupParameters parameters)
        {
            var listResult = new List<int>();
            // ID 18 is the custom scan layout set by ScanCustomProxy. It reads counts from the
            // string set; all other layouts use the five fixed Count fields.
            bool isHost = parameters.SurfaceOrPathID == 18;
            if (isHost)
            {
                // 如果当前界面是自定义
                int[] allPointCounts = GetSelfDefiePointCount(parameters);
                foreach (int count in allPointCounts)
                {
                    // Zero entries are dropped, so the result can be shorter than the number of
                    // paths and its index no longer matches the path number.
                    if (count != 0)
                    {
                        listResult.Add(count);
                    }
                }
            }
            else
            {
                // 其他的预定义模式
                if (parameters.Count1Of5 > 0)
                {
                    listResult.Add(parameters.Count1Of5);
                }
                if (parameters.Count2Of5 > 0)
                {
                    listResult.Add(parameters.Count2Of5);
                }
                if (parameters.Count3Of5 > 0)
                {
                    listResult.Add(parameters.Count3Of5);
                }
                if (parameters.Count4Of5 > 0)
                {
                    listResult.Add(parameters.Count4Of5);
                }
                if (parameters.Count5Of5 > 0)
                {
                    listResult.Add(parameters.Count5Of5);
                }
            }

            return listResult;
        }

        /// <summary>
        /// Returns the first signal whose serial number equals sn, or null if none matches. A null
        /// entry in signals or a null serial number throws.
        /// </summary>
        internal static Signal Find(List<Signal> signals, string sn)
        {
            Signal result = null;
            foreach (Signal item in signals)
            {
                if (item.GetSerialNumber().Equals(sn))
                {
                    result = item;
                    break;
                }
            }
            return result;
        }

        #endregion 3
    }
}
