/*
 * Turns a list of measured signals into modal-analysis data files for operational modal analysis,
 * with one file for each of the X, Y and Z axes. Initialize must run first: it creates the model
 * core, wraps each signal in a Tunnel with its packed sample data, and groups the tunnels by
 * display direction. Check then drops files that have no tunnels and validates the rest through
 * the shared core. Process hands back the surviving list.
 */
using Algorithm;
using System.Collections.Generic;
using System.Linq;
using System;
using ObdeVio;
using ModalAnalysis.Views;
using System.Collections.ObjectModel;
using ZalneBex;
using Project;

namespace ModalAnalysis
{
    /// <summary>
    /// 模态分析自动化分析实现
    /// </summary>
    public class AutoDataAnalysis : IAutoDataAnalysis
    {
        /// <summary>
        /// Model core that Initialize creates and Check uses for validation, so Check fails on a
        /// null core if Initialize has not run.
        /// </summary>
        private MDModel core;
        private List<DataFileInfo> generatedFiles;
        /// <summary>
        /// Axis letters used to split tunnels into one data file per axis.
        /// </summary>
        string[] directions = new string[] { "X", "Y", "Z" };
        public void Initialize(IList<Signal> signals)
        {
            core = new MDModel();
            generatedFiles = new List<DataFileInfo>();
            List<Tunnel> tunnels = new List<Tunnel>();
            foreach (Signal ii in signals)
            {
                Tunnel tunnel = CreateTunnel(ii);
                tunnels.Add(tunnel);
            }

            //添加模态
            ModalID modalId = ModalID.AutoCrossSpectrum;
            // Algorithm 0 picks AutoCrossSpectrum and 1 picks PipelineSpectrum. Any other value
            // keeps the AutoCrossSpectrum default set above.
            if (FFTParametersForUILess.Instance.Algorithm == 0)
            {
                modalId = ModalID.AutoCrossSpectrum;
            }
            else if (FFTParametersForUILess.Instance.Algorithm == 1)
            {
                modalId = ModalID.PipelineSpectrum;
            }

            foreach (string item in directions)
            {
                string direction = item;
                DataFileInfo data = new DataFileInfo();
                data.RecognizeMethod = MeasureType.OMA;
                data.ModelExperimentMethod = ModalMethod.PRUP;
                data.ModelRecognizeMethod = modalId;
                // Matching uses Contains, so a tunnel whose DisplayDirection holds several axis
                // letters lands in several files, and one holding none lands in no file.
                data.Tunnels = new ObservableCollection<Tunnel>(tunnels.Where(F => F.DisplayDirection.Contains(direction)));
                generatedFiles.Add(data);
            }
        }
        public void Check()
        {
            bool validate = true;
            string message = null;
            if (generatedFiles != null)
            {
                // The loop runs over a ToList snapshot so that files can be removed from
                // generatedFiles while iterating.
                foreach (DataFileInfo item in generatedFiles.ToList())
                {
                    if (item.Tunnels == null || (item.Tunnels != null && item.Tunnels.Count < 1))
                    {
                        generatedFiles.Remove(item);
                        continue;
                    }
                    // Validation runs on the core's selected file, so each candidate is made the
                    // selected file before it is checked. After the loop, the selection is left on
                    // the last file visited.
                    core.RecognizeModel.DataFile.SelectedDetailFile = item;
                    validate = core.RecognizeModel.DataFile.ValidateSelectedFile();
                    if (!validate)
                    {
                        message = core.RecognizeModel.DataFile.SelectedDetailFile.ValidateErrorText;
                        // Only the first failing file's error text is kept, and the remaining
                        // files are not validated.
                        break;
                    }
                }
            }

            if (!validate)
            {
                throw new AutoAnalysisException()
                {
                    Description = message,
                };
            }
        }
        public List<DataFileInfo> Process()
        {
            return generatedFiles;
        }
        public void Clear()
        {

        }

        /// <summary>
        /// 根据信号创建通道
        /// </summary>
        /// <param name="s">信号</param>
        /// <returns></returns>
        private Tunnel CreateTunnel(Signal s)
        {
            Tunnel tunnel = new Tunnel()
            {
                IsDataLoaded = true,
                IsFromDataFile = false,   //构建出来的数据文件已经拥有数据
                Coordinate = s.GetCoordinate(),
                Direction = s.GetDirection(),
                MacID = s.GetMachineID(),
                ChnID = s.GetMacChnID(),
                Name = s.GetName(),
                SingalInfo = s,
                SN = s.GetSerialNumber(),
                BatNo = s.GetMeasureNo(),
                Color = s.GetColor(),
                DataType = s.GetDataType(),
                Unit = s.GetXUnit(),
                SampleFreq = s.GetSampleFreq(),
                MaxCV = (float)s.GetMaxCoordValue(),
                MinCV = (float)s.GetMinCoordValue(),
                SignalType = s.GetSignalType(),
                BlockSize = s.GetAnalysisBlockSize()
                , TestNumber = s.GetMeaNodeID(),
                IsRefer = s.IsModalRef()

            };
            // Length is the byte count of the packed float array, four bytes per value. For
            // example, 1,000 floats give 4,000, and missing data gives 0.
            tunnel.Data = GetData(s);
            tunnel.Length = tunnel.Data == null ? 0 : tunnel.Data.Length * 4;
            object resVal = null;
            string[] serial = null;
            // Only FRF signals get reference and response node numbers, directions and serials.
            // Each parameter is parsed with int.Parse, which throws if the stored value is not an
            // integer string.
            if (tunnel.SignalType == (int)SignalType.FRF)
            {
                //获取激励通道和响应通道测点号
                if (tunnel.SingalInfo.GetParamValue("RefMeasureNodeID", null, out resVal))
                {
                    tunnel.InputTestNumber = int.Parse(resVal.ToString());
                }
                if (tunnel.SingalInfo.GetParamValue("RespondNodeID", null, out resVal))
                {
                    tunnel.OutputTestNumber = int.Parse(resVal.ToString());
                }

                //获取激励通道和响应通道的激励方向
                if (tunnel.SingalInfo.GetParamValue("RefNodeDirection", null, out resVal))
                {
                    tunnel.InputDirection = int.Parse(resVal.ToString());
                }
                if (tunnel.SingalInfo.GetParamValue("ResNodeDirection", null, out resVal))
                {
                    tunnel.OutputDirection = int.Parse(resVal.ToString());
                }
                //获取激励通道和响应通道的信号序列号
                serial = GetSignalSerial(tunnel.SingalInfo);
                // The serials are copied only when both are non-empty, so the tunnel's serial
                // fields stay unset when no matching analysis is found.
                if (serial != null && serial.Length == 2 && !string.IsNullOrEmpty(serial[0]) && !string.IsNullOrEmpty(serial[1]))
                {
                    tunnel.RefSignalSerial = serial[0];
                    tunnel.ResponseSignalSerial = serial[1];
                }
                serial = null;
            }
            return tunnel;
        }

        private string[] GetSignalSerial(Signal desSignal)
        {
            // Both entries stay null unless some run's analysis yields exactly two signals for the
            // given signal. The first analysis that does so supplies the pair, in the order
            // returned, as reference then response.
            string[] serials = new string[2];
            if (MAGlobal.ST.CurProject.Runs != null)
            {
                // Collects, from every run that has an analysis manager, the analysis returned for
                // the given create identifier, skipping runs where none is returned.
                var frfAnaBases = (from s in MAGlobal.ST.CurProject.Runs
                                   where (s.GetAnalysisManage() != null)
                                   select s.GetAnalysisManage().GetAnalysisByCreate("85D1EA8B-AEF5-4FF3-9EAF-F9436E94C21F")).Where(t => t != null);

                List<Signal> selSignals;
                foreach (Analysis analysis in frfAnaBases)
                {
                    selSignals = analysis.FindSignalBaseDesSignal(desSignal);
                    if (selSignals != null && selSignals.Count() == 2)
                    {
                        serials[0] = selSignals[0].GetSerialNumber();
                        serials[1] = selSignals[1].GetSerialNumber();
                        break;
                    }
                }
            }
            return serials;
        }

        private float[] GetData(Signal s)
        {
            float[] xValue;
            float[] yValue;
            GetDataBuffer(s, out xValue, out yValue);
            // X values are packed first and then Y values into one byte buffer, which is converted
            // back to floats. For a serial signal, X is empty, so the buffer holds only Y.
            if (xValue != null && yValue != null)
            {
                int length1 = xValue.Length * 4;
                int length2 = yValue.Length * 4;
                byte[] readDataBuffer = new byte[length1 + length2];
                Buffer.BlockCopy(xValue, 0, readDataBuffer, 0, length1);
                Buffer.BlockCopy(yValue, 0, readDataBuffer, length1, length2);
                xValue = null;
                yValue = null;
                return ObdeVio.Utility.ByteToFloat(readDataBuffer);
            }
            return null;
        }
        private void GetDataBuffer(Signal signal, out float[] xData, out float[] yData)
        {
            xData = null;
            yData = null;
            if (signal == null)
            {
                return;
            }
            var isRealTime = signal.IsRealTime();
            if (signal.GetDataType() == (int)DataType.YWave) //YT数据，如时域 
            {
                int blockSize = signal.GetAnalysisBlockSize();
                if (signal.GetSignalType() == (int)SignalType.FRF) //FRF信号
                {
                    // For FRF signals, the block size is scaled by the build's FRF coefficient and
                    // then increased by one.
                    blockSize = (int)(blockSize / ObdeVio.BuildEnvironment.FrfCoefficient) + 1; //频响
                }
                // The block index at the end position, computed as total data count divided by
                // sample frequency, plus one gives the number of blocks to read.
                var blockCount = signal.GetBlockDataIndex(0, signal.GetTotalDataCount() / signal.GetSampleFreq()) + 1;
                xData = new float[blockSize * blockCount];
                // Y holds two values for each X value, so its buffer is twice the size of X.
                yData = new float[blockSize * blockCount * 2];
                float[] readXData = null;
                float[] readYData = null;
                for (int blockIndex = 0; blockIndex < blockCount; blockIndex++)
                {
                    if (isRealTime)
                    {
                        signal.ReadBlockDataFromBuffer(blockIndex, 0, blockSize, ref readYData, ref readXData);
                    }
                    else
                    {
                        signal.ReadBlockDataFromFile(blockIndex, 0, blockSize, ref readYData, ref readXData);
                    }
                    // A block is copied only when Y is exactly twice the length of X. Otherwise
                    // its slot in the output stays zero-filled.
                    if (readXData != null && readYData != null && readXData.Length > 0 && readXData.Length * 2 == readYData.Length)
                    {
                        Array.Copy(readXData, 0, xData, blockIndex * blockSize, blockSize);
                        Array.Copy(readYData, 0, yData, blockIndex * blockSize * 2, blockSize * 2);
                    }
                    // The reads pass these arrays by ref, so they are reset to null before each
                    // block read.
                    readXData = null;
                    readYData = null;
                }
            }
            else if (signal.GetDataType() == (int)DataType.Serial) //序列
            {
                if (isRealTime)
                {
                    signal.ReadSerialDataFromBuffer(0, 0, signal.GetSerialBufferCount(), ref yData, ref xData);
                }
                else
                {
                    signal.ReadSerialDataFromFile(0, 0, signal.GetTotalDataCount(), ref yData, ref xData);
                }
                // After a serial read, X is replaced with an empty array, so only the Y values
                // travel on to GetData.
                xData = new float[0];
            }
        }
    }
}
