/*
 * Cuts the current analysis window out of a list of signals and packs it into complex arrays, one
 * array per excitation group. GetRangleData asks GroupModel to split the signals by measure number
 * on whichever side, input or output, has fewer distinct nodes. For each group, GetData reads the
 * window block of every signal through ModalDataInfo.ReadBlockSignalData and lays the signals end
 * to end in one dcomplex array. The x axis comes back through an out parameter and holds whatever
 * the last read produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using ObdeVio;
using PelviFen;

namespace MilaRix
{
    public class AanlysisMethod
    {
        /// <summary>
        /// 获取当前分析窗口范围内的数据.
        /// </summary>
        /// <param name="signals">应该是输入或者输出数据</param>
        /// <param name="position"></param>
        /// <param name="xData"></param>
        /// <returns></returns>
        internal static List<Algorithm.dcomplex[]> GetRangleData(List<SignalModel> signals, DataPosition position, out float[] xData)
        {
            // xData starts as null, so callers get null for it when the signal list is empty.
            xData = null;
            if (signals == null || signals.Count == 0) return null;

            List<SignalModel[]> modelArray = GroupModel(signals);

            if (signals == null || signals.Count == 0) return null;

            List<Algorithm.dcomplex[]> arrData = new List<Algorithm.dcomplex[]>();
            // The window is inclusive at both ends and its length does not depend on direction:
            // StartIndex 10 and EndIndex 14 give count 5, and so do StartIndex 14 and EndIndex 10.
            int count = (int)(Math.Abs(position.StartIndex - position.EndIndex)) + 1;//开始位置之间的段数量

            // Reading begins at StartIndex as given, not at the smaller of the two ends.
            int startIndex = (int)(position.StartIndex);

            foreach (SignalModel[] arrSource in modelArray)
            {
                // Each call overwrites xData, so after the loop it holds the x axis from the final
                // group's reads.
                dcomplex[] data = GetData(arrSource, startIndex, count, out xData);

                if (data != null)
                {
                    arrData.Add(data);
                }
            }

            return arrData;
        }

        /// <summary>
        /// 依据输入或输出通道组合
        /// </summary>
        /// <param name="signals"></param>
        /// <returns>SignelModel[i]:第[i]组对应的通道组合信号 </returns>
        internal static List<SignalModel[]> GroupModel(List<SignalModel> signals)
        {
            int[] arrNos = null;
            bool isUserInput = false;
            // isUserInput comes back true when grouping is by InputMeasureNumber and false when
            // grouping is by OutputMeasureNumber.
            GetGroupMeasure(signals, out arrNos, out isUserInput);

            if (arrNos == null || arrNos.Length == 0) return null;

            List<SignalModel[]> arrModelCollecion = new List<SignalModel[]>();

            // Each distinct measure number on the chosen side becomes one group of signals.
            foreach (int i in arrNos)
            {
                SignalModel[] arrModels = SignelInput(signals, i, isUserInput);

                // Groups that match no signal are skipped, so the list can be shorter than arrNos.
                if (arrModels != null && arrModels.Length > 0)
                {
                    arrModelCollecion.Add(arrModels);
                }
            }

            return arrModelCollecion;
        }

        /// <summary>
        /// 对模态数据按激励分组
        /// </summary>
        /// <param name="source"></param>
        /// <param name="measureNos">measureNos[i]:第[i]组对应某组通道组合中的激励点号</param>
        /// <param name="isInput"></param>
        private static bool GetGroupMeasure(List<SignalModel> source, out int[] measureNos, out bool isInput)
        {
            // The side with fewer distinct nodes is taken as the excitation side. For example, 1
            // input node against 12 output nodes gives true, and grouping uses input numbers. On a
            // tie, the output side is used.
            isInput = Util.InputNodeCount(source) < Util.OutputNodeCount(source);//激励点在那个通道..
            if (isInput)
            {
                measureNos = source.Select(r => r.InputMeasureNumber).Distinct().ToArray();
            }
            else
            {
                measureNos = source.Select(r => r.OutputMeasureNumber).Distinct().ToArray();
            }
            // The result is always true; callers only use the out values.
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="source"></param>
        /// <param name="measureNo">表示某通道的号码,其中这个号码是指原始配置结构中的通道号码</param>
        /// <param name="isUseInput">是用输入还是输出通道号码</param>
        /// <returns>返回指定通道号码的信号数组</returns>
        private static SignalModel[] SignelInput(List<SignalModel> source,
            int measureNo, bool isUseInput)
        {
            SignalModel[] arrModels = null;

            // Where keeps the source order, so signals inside a group stay in the order they had
            // in the input list.
            if (isUseInput)
            {
                arrModels = source.Where(F => F.InputMeasureNumber == measureNo).ToArray();
            }
            else
            {
                arrModels = source.Where(F => F.OutputMeasureNumber == measureNo).ToArray(); ;
            }

            return arrModels;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="source"></param>
        /// <param name="startIndex"></param>
        /// <param name="count"></param>
        /// <param name="xData"></param>
        /// <returns></returns>
        private static dcomplex[] GetData(SignalModel[] source, int startIndex,
            int count, out float[] xData)
        {
            xData = null;
            if (source == null) return null;

            // Signal i occupies the slots i*count to i*count+count-1. For example, 3 signals with
            // count 5 give 15 entries, and the second signal fills slots 5 to 9.
            dcomplex[] data = new dcomplex[source.Length * count];

            float[] tmpxData = null;

            for (int i = 0; i < source.Length; i++)
            {
                // tmpxData receives the signal's values as interleaved real and imaginary floats,
                // which ToDcomplex then pairs up.
                ModalDataInfo.ReadBlockSignalData(source[i].Signal,
                   startIndex, count, out tmpxData, out xData);

                // If a read yields no arrays, that signal's slots keep their default zero values.
                if (xData != null && tmpxData != null)
                {
                    data = Util.ToDcomplex(data, tmpxData, i * count);
                }
            }
            return data;
        }
    }
}
