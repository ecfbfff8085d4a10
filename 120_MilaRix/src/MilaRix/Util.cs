/*
 * Static accessors and data helpers shared by the modal analysis code. The model properties read
 * ModelService.ST each time they are used, so they always reflect the current global state.
 * ModalID is a plain string set from outside; the Is* flags compare it exactly, and
 * CurrentDataSource uses one of them to choose between the calculated and the original signal
 * lists. The helper methods count distinct measure nodes and read the signals' data into complex
 * arrays, placing them signal after signal and converting from interleaved real and imaginary
 * floats.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using PelviFen;
using System.Linq;
using System.Windows;

namespace MilaRix
{
    using ObdeVio;

    internal class Util
    {
        internal static IModalData UIModalData { get { return ModelService.ST.ModalData; } }

        internal static ModalData UModalData { get { return UIModalData.GetCurSelModalData(PelviFen.ModelService.ST.ModelParam.MeasureForceType); } }

        internal static ModalDataInfo UModalDataInfo { get { return UModalData.Data; } }

        /// <summary>
        /// This always returns FFTAnalyze, whatever the current model state is.
        /// </summary>
        internal static ModalMethod UModalMethod { get {  return ModalMethod.FFTAnalyze; } }

        internal static ModalResourceData UResourceData { get { return ModelService.ST.ModalResourceData; } }

        internal static DataPosition UDataPosition { get { return UResourceData.DataPosition; } }

        internal static string ModalID { get; set; }

        internal static bool IsPolyLSCF
        {
            get { return ModalID == "ModalIndentifyPolyLSCFModuleAnalysis"; }
        }

        internal static bool IsNyquist
        {
            get { return ModalID == "ModalIndentifyNyquistModuleAnalysis"; }
        }

        internal static bool IsPoly
        {
            get { return ModalID == "ModalIndentifyPolyModuleAnalysis"; }
        }

        internal static bool IsProny
        {
            get { return ModalID == "ModalIndentifyPronyModuleAnalysis"; }
        }

        internal static bool IsPeak
        {
            get { return ModalID == "ModalIndentifyPeakModuleAnalysis"; }
        }

        internal static bool IsOPPolyLSCF
        {
            get { return ModalID == "ModalIndentifyOPPolyLSCFModuleAnalysis"; }
        }

        /// <summary>
        /// 输入输出原始数据 多通最小二乘法的相应结果
        /// </summary>
        internal static List<SignalModel> CalcuatedDataSource { get; set; }

        /// <summary>
        /// 输入输出原始数据
        /// </summary>
        internal static List<SignalModel> OriginalDataSource { get; set; }

        /// <summary>
        /// 当前使用的数据源
        /// </summary>
        internal static List<SignalModel> CurrentDataSource
        {
            get
            {
                // Only the OPPolyLSCF method works on the calculated list; every other ModalID
                // gets the original list.
                if (IsOPPolyLSCF)
                {
                    return CalcuatedDataSource;
                }
                return OriginalDataSource;
            }
        }

        #region method

        internal static List<SignalModel> ConvertToModel(List<Signal> source)
        {
            // An empty list gives null rather than an empty list.
            if (source == null || source.Count == 0)
            {
                return null;
            }

            List<SignalModel> arrModels = new List<SignalModel>();

            foreach (Signal s in source)
            {
                arrModels.Add(new SignalModel(s));
            }
            return arrModels;
        }

        internal static int GetBlockSize(List<SignalModel> source)
        {
            if (source == null || source.Count == 0)
            {
                // The default of 1000 is used for an empty list; otherwise only the first signal's
                // block size is consulted.
                return 1000;
            }
            return source[0].Signal.GetAnalysisBlockSize();
        }

        internal static int InputNodeCount(List<SignalModel> source)
        {
            if (source == null) return 0;

            // Distinct pairs of measure number and direction are counted, and entries whose number
            // is int.MinValue are excluded. For example, node 3 in X and node 3 in Y count as 2.
            var objFirst = from F in source
                           where F.InputMeasureNumber != int.MinValue
                           group F by new { F.InputMeasureNumber, F.InputDirection } into p
                           select p;

            return objFirst.Count();
        }

        internal static int OutputNodeCount(List<SignalModel> source)
        {
            if (source == null) return 0;

            var objFirst = from F in source
                           where F.OutputMeasureNumber != int.MinValue
                                 group F by new { F.OutputMeasureNumber, F.OutputDirection } into p
                                 select p;

            return objFirst.Count();
        }

        internal static int GetAllBlockData(List<SignalModel> source,
            int startIndex, int count,
            out float[] xData, out dcomplex[] yData)
        {
            xData = null;
            yData = null;

            // Empty input or a non-positive count returns 0, with both out arrays left null.
            if (source == null || source.Count == 0 || count <= 0)
            {
                return 0;
            }

            yData = new dcomplex[source.Count * count];

            float[] tmpXData = null;
            for (int i = 0; i < source.Count; i++)
            {
                int j = ModalDataInfo.ReadBlockSignalData(source[i].Signal, startIndex,
                    count, out tmpXData, out xData);
                if (j > 0)
                {
                    // Only reads that report a positive result fill slot i*count onward; failed
                    // reads leave zeros.
                    yData = Util.ToDcomplex(yData, tmpXData, i * count);
                }
            }
            // The full buffer length is returned, however many reads succeeded.
            return yData.Length;
        }

        internal static int GetAllSerialData(List<SignalModel> source,
           int startIndex, int count, out double[] xData, out dcomplex[] yData)
        {
            xData = null;
            yData = null;

            if (source == null || source.Count == 0 || count <= 0)
            {
                return 0;
            }

            yData = new dcomplex[source.Count * count];
            float[] tmpXData = null;
            float[] txData = null;
            bool isLast = false;
            for (int i = 0; i < source.Count; i++)
            {
                // isLast is true only for the final signal and is passed on to the serial read.
                isLast = (i == source.Count - 1);
                long j = ModalDataInfo.ReadSerialSignalAllData(source[i].Signal, startIndex, count,
                    out txData, out tmpXData, isLast);
                if (j > 0)
                {
                    yData = Util.ToDcomplex(yData, txData, i * count);
                }
            }

            // The x axis comes from the final read.
            xData = ExtFun.ToDouble(tmpXData);
            return yData.Length;
        }

        internal static double[] GetXData(SignalModel source, long startIndex, long count)
        {
            Signal s = source.Signal;
            float[] x = null;
            s.CalXData(startIndex, count, ref x);
            
            return ExtFun.ToDouble(x);
        }

        internal static dcomplex[] ToDcomplex(dcomplex[] des, float[] source, int startIndex)
        {
            if (source == null || des == null)
            {
                return null;
            }
            // The source holds real and imaginary parts interleaved. For example, {1,2,3,4} with
            // start 5 gives des[5]=(1,2) and des[6]=(3,4). Writing stops at the end of des.
            for (int i = 0, j = startIndex; i < source.Length && j < des.Length; i += 2, j++)
            {
                des[j].re = source[i];
                des[j].im = source[i + 1];
            }
            return des;
        }

        internal static float[] ToFloat(dcomplex[] data)
        {
            if (data == null) return null;

            // This is the reverse layout of ToDcomplex, with values narrowed to float.
            float[] d = new float[data.Length * 2];

            for (int i = 0, j = 0; i < data.Length; i++, j += 2)
            {
                d[j] = (float)data[i].re;
                d[j + 1] = (float)data[i].im;
            }

            return d;
        }

        #endregion
    }
}
