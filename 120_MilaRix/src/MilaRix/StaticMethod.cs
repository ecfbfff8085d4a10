/*
 * Builds mode shapes from grouped response data. PolylScfc reads the analysis window through
 * AanlysisMethod and picks the frequencies and poles of the chosen modes. It then runs one
 * Polylscf shape routine per excitation group. When the routine reports mode 0, it appends that
 * group's shapes and stores the synthesized lines and their per-channel error on the group's
 * SignalModels. ModalShape does the same work from precomputed DestinationData arrays, which it
 * slices evenly across the groups. Both methods change shapeResult and the SignalModels they are
 * given.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Algorithm;
using PelviFen;
using System.Linq;

namespace MilaRix
{
    using ObdeVio;
    using System.Windows;

    public class StaticMethod
    {
        public static ObservableCollection<ModalSingleShape> PolylScfc(List<SignalModel> dataSource,
            int outputCount, int inputCount,
            DataPosition lastPosition,
            List<ModeEntity> modeCollection,
            double[] freq, dcomplex[] pole)
        {
            float[] xData = null;
            ObservableCollection<ModalSingleShape> shapeResult = new ObservableCollection<ModalSingleShape>();
            // GroupModel runs here and again inside GetRangleData on the same list, so arrData[i]
            // and grpModels[i] refer to the same group.
            List<SignalModel[]> grpModels = AanlysisMethod.GroupModel(dataSource);

            List<dcomplex[]> arrData = AanlysisMethod.GetRangleData(
                dataSource, lastPosition, out xData);
            // These x values come from the last signal read in the window.
            double[] allXData = ExtFun.ToDouble(xData);

            // The value starts at -1 and is passed by ref without being reset, so each group's
            // call starts from the value the previous group left.
            int unNormalizationMode = -1;
            int inCount = Util.InputNodeCount(dataSource);

            // For example, inputCount 2, outputCount 12, 4 modes and a window from 10 to 109 give
            // {6, 100, 4}.
            int[] intArray = CombinParamForModel(inputCount, outputCount, modeCollection.Count, lastPosition);
            double[] fitFreq = null;
            dcomplex[] fitPole = null;

            FillArray(freq, pole, modeCollection, out fitFreq, out fitPole);//获取相应模态的频率和极点

            dcomplex[] arrShape = null;
            dcomplex[] arrVirLines = null;

            // This is true when the configured output count equals the number of distinct output
            // nodes in the data.
            bool bOriginRef = outputCount == Util.OutputNodeCount(dataSource);

            for (int i = 0; i < grpModels.Count; i++)
            {
                dcomplex[] arrNormalData = arrData[i];

                if (!bOriginRef)
                {
                    // Otherwise element 0 is recomputed for each group as its data length divided
                    // by the block length. For example, 8 signals of 100 points give 8. The array
                    // is shared across iterations, so each group overwrites the previous value.
                    intArray[0] = arrNormalData != null ? arrNormalData.Length / intArray[1] : -1;
                }

                double[] virData = null;
                double[] error = null;
                // The position of the group's reference signal, or 0 if the group has none.
                int refIndex = FindRefIndex(grpModels[i]);

                // The BANPU variant runs when ModalID selects PolyLSCF; otherwise DH_CALCSHAPE
                // runs with the same arguments.
                if (Util.IsPolyLSCF)
                {
                    Polylscf.DH_CALCSHAPEBANPU(intArray,
                      arrNormalData,
                      allXData,
                      fitPole,
                      fitFreq,
                      Util.UResourceData.NormWary,
                      refIndex, ref unNormalizationMode, out arrShape, out virData,
                      out error, out arrVirLines);
                }
                else
                {
                    Polylscf.DH_CALCSHAPE(intArray,
                    arrNormalData,
                    allXData,
                    fitPole,
                    fitFreq,
                    Util.UResourceData.NormWary,
                    refIndex, ref unNormalizationMode, out arrShape, out virData,
                    out error, out arrVirLines);
                }

                // Results are used only when the routine reports 0. Otherwise the group adds no
                // shapes, and its SignalModels keep their earlier virtual lines.
                if (unNormalizationMode == 0)
                {
                    CombinShape(shapeResult, grpModels[i],
                        modeCollection, arrShape, bOriginRef);
                    double[] arrError = null;
                    // This compares the measured and synthesized data channel by channel;
                    // CombinVirLine stores each channel's error as that signal's VirValue.
                    Polylscf.DH_FRFSAC(intArray[0], intArray[1], arrNormalData, arrVirLines, out arrError);
                    CombinVirLine(grpModels[i], arrVirLines, arrError);
                }

                arrShape = null;
            }//for

            return shapeResult;
        }//method

        private static void CombinShape(ObservableCollection<ModalSingleShape> shapeResult,
            SignalModel[] source, List<ModeEntity> modeCollection, dcomplex[] vec, bool isUserInput)
        {
            // vec is ordered mode by mode: mode i, channel j sits at i*source.Length+j. For
            // example, 4 signals and 12 entries give 3 modes, and mode 2, channel 1 is entry 9.
            // modeCollection must hold at least modeCount entries.
            int modeCount = vec.Length / source.Length;

            for (int i = 0; i < modeCount; i++)
            {
                ModalSingleShape shape = new ModalSingleShape();
                shape.DampingRatio = modeCollection[i].ModeDump;
                shape.Frequency = modeCollection[i].ModeFreq;
                shape.Model = i;
                shape.MeaShapes = new List<ModalMeaShape>();
                int modeIndex = source.Length;

                for (int j = 0; j < modeIndex; j++)
                {
                    ModalMeaShape meaShape = new ModalMeaShape();
                    SignalModel model = source[j];
                    // When isUserInput is false, the node ID and direction come from the input
                    // side; when it is true, they come from the output side.
                    meaShape.MeaNodeID = !isUserInput ? model.InputMeasureNumber : model.OutputMeasureNumber;
                    meaShape.Direction = !isUserInput ? model.InputDirection : model.OutputDirection;
                    meaShape.Coordinate = model.Coordinate;
                    meaShape.IsRef = model.IsReference;
                    meaShape.Shape = vec[i * modeIndex + j];
                    // Magnitude and phase angle are derived from the complex shape value so they
                    // can be shown alongside it.
                    meaShape.ScfcMag = Utility.CalAmp(meaShape.Shape.re, meaShape.Shape.im);
                    meaShape.ScfcPhase = Utility.CalPhaseToAngle(meaShape.Shape.re, meaShape.Shape.im);
                    shape.MeaShapes.Add(meaShape);
                }

                shapeResult.Add(shape);
            }
        }

        private static void CombinVirLine(SignalModel[] source,
          dcomplex[] virLine, double[] virValue)
        {
            // The lines are split evenly, and signal i gets slots i*col to i*col+col-1. For
            // example, 4 signals and 400 values give 100 each. virValue is indexed by the signal's
            // position within the group.
            int col = virLine.Length / source.Length;
            for (int i = 0; i < source.Length; i++)
            {
                SignalModel d = source[i];
                d.VirLine = new dcomplex[col];
                d.VirValue = virValue[i];
                int c = i * col;
                System.Array.Copy(virLine, c, d.VirLine, 0, col);
            }
        }

        /// <summary>
        /// 组合拟合需要的参数
        /// </summary>
        /// <returns>返回值[0]--> 通道数.若配置的通道数与实际通道数相同,就不进行重新计算 返回值[1]--> 单个通道数据长度 返回值[2] -->>模态数量</returns>
        private static int[] CombinParamForModel(int inputCount, int outputCount,
            int orderCount, DataPosition lastPosition)
        {
            // Integer division truncates, so 12 outputs over 5 inputs gives 2.
            return new int[] { outputCount / inputCount, 
                (int)Math.Abs(lastPosition.StartIndex - lastPosition.EndIndex)+1, orderCount };
        }

        /// <summary>
        /// 填充数组
        /// </summary>
        /// <param name="freq"></param>
        /// <param name="pole"></param>
        /// <param name="modeCollection"></param>
        /// <param name="polyFreq"></param>
        /// <param name="fitPole"></param>
        private static void FillArray(double[] freq, dcomplex[] pole, List<ModeEntity> modeCollection,
            out double[] polyFreq, out dcomplex[] fitPole)
        {
            polyFreq = new double[modeCollection.Count];
            fitPole = new dcomplex[modeCollection.Count];

            // Each SourceIndex must be a valid index into both freq and pole.
            for (int i = 0; i < fitPole.Length; i++)
            {
                polyFreq[i] = freq[modeCollection[i].SourceIndex];
                fitPole[i] = pole[modeCollection[i].SourceIndex];
            }
        }

        public static int FindRefIndex(params SignalModel[] source)
        {
            int index = 0;
            // The first signal whose Signal reports IsModalRef wins; if none does, index 0 is
            // returned, so the first signal serves as the reference.
            for (int i = 0; i < source.Length; i++)
            {
                if (source[i].Signal.IsModalRef())
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        #region Mode Frequency Solval

        public static ObservableCollection<ModalSingleShape> ModalShape(List<SignalModel> dataSource,
            DestinationData desData, List<ModeEntity> modeCollection, double[] sac)
        {
            ObservableCollection<ModalSingleShape> shapeResult = new ObservableCollection<ModalSingleShape>();

            List<SignalModel[]> grpModels = AanlysisMethod.GroupModel(dataSource);
            // This test uses <=, so when the counts are equal it is true, which differs from the
            // strict < in GetGroupMeasure.
            bool isUserInput = Util.InputNodeCount(dataSource) <= Util.OutputNodeCount(dataSource);

            // The flat arrays are divided evenly by group count, and any remainder is ignored. For
            // example, 3 groups and 300 entries give 100 per group.
            int modeCount = desData.FitFRFre.Length / grpModels.Count;
            int shapeCount = desData.NormVibRe.Length / grpModels.Count;

            for (int i = 0; i < grpModels.Count; i++)
            {
                dcomplex[] vir = ConvertToComplex(desData.FitFRFre, desData.FitFRFim,
                    i * modeCount, modeCount);
                dcomplex[] shape = ConvertToComplex(desData.NormVibRe, desData.NormVibIm,
                    i * shapeCount, shapeCount);

                // The whole sac array is passed to every group, and each group reads it from the
                // start by signal position.
                CombinVirLine(grpModels[i], vir, sac);
                CombinShape(shapeResult, grpModels[i],
                    modeCollection, shape, isUserInput);
            }

            return shapeResult;
        }

        /// <summary>
        /// 从实部和虚部生成复数
        /// </summary>
        /// <param name="real"></param>
        /// <param name="img"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static dcomplex[] ConvertToComplex(double[] real, double[] img, int startIndex, int length)
        {
            // Null comes back for missing or mismatched arrays, a start index outside the array,
            // or a non-positive length.
            if (real == null || img == null
                || real.Length != img.Length
                || startIndex < 0 || startIndex >= real.Length || length <= 0)
            {
                return null;
            }

            // The slice is clipped at the array end. For example, a length of 10, start 8 and a
            // requested length of 5 give 2 values.
            int len = startIndex + length > real.Length ? (real.Length - startIndex) : length;
            dcomplex[] com = new dcomplex[len];

            for (int i = 0; i < len; i++)
            {
                com[i].re = real[startIndex + i];
                com[i].im = img[startIndex + i];
            }

            return com;
        }

        #endregion Mode Frequency Solval
    }
}
