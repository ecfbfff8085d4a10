/*
 * Runs a stepped modal test over the selected input (excitation) and output (response) signals.
 * After parameter setup, a TrigProcessor captures records aligned to a zero-phase point on the
 * first input. Each record gives per-output force amplitude, response amplitude and phase relative
 * to the trigger, and a value from PureModal.CalChunDu; saved records per frequency feed a
 * complex-power curve and a modal frequency and damping fit, which can be written as a modal
 * parameter file. Other steps use a sliding window of processDataLength points from ProcessData
 * for live MIF spectra and transfer curves, which feed PEAKFD or NYQUISTFD damping fits.
 * InputSpectrumSignals, OutputSpectrumSignals, sampleFreq, sourceData and caculatedData are shared
 * state, so FinishParameterSet, InitMIF or InitDamp must run before their matching start or
 * process calls.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using ZalneBex;
using System.Linq;
using System.Collections.ObjectModel;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// Property change notifications pass property names as literal strings, so renaming a bound
    /// property also means updating every matching OnPropertyChanged argument in this class.
    /// </summary>
    public class NormalModesModel : NotifyPropertyChanged
    {
        /// <summary>
        /// 每次采样的时间，单位：秒
        /// </summary>
        public const int seconds = 10;

        public Action<float[], float[], float[], float[]> FFTAmpDataChanged;

        /// <summary>
        /// 每次采样的时间内数据点个数的上限
        /// </summary>
        private const long maxDataLength = 1024000;
        /// <summary>
        /// 激励数据的计算类型
        /// </summary>
        private const int nAveType = 3;
        /// <summary>
        /// 窗函数类型
        /// </summary>
        private const int winType = 0;
        /// <summary>
        /// Passed with nAveType to Arithmetic.InitArithmetic when each analysis handle is created
        /// in InitializePtr.
        /// </summary>
        private const int nTransType = 0;
        /// <summary>
        /// Peak Amplitude选项中的阀值
        /// </summary>
        private const float gezhi = 0.1f;
        /// <summary>
        /// Wizard step; the order of the Step enum values defines the order MoveNext and
        /// MovePreview walk through.
        /// </summary>
        private Step current;
        /// <summary>
        /// Multi-channel trigger processor built in the constructor and configured by
        /// FinishParameterSet; its EventTrig delivers the captured records to OnDataTrig.
        /// </summary>
        private TrigProcessor multiChannels;
        /// <summary>
        /// Absolute positions in the first input's serial buffer that bound one record;
        /// CheckIsDataStarted treats a startIndex of 0 as not found yet.
        /// </summary>
        private long startIndex;
        private long endIndex;
        /// <summary>
        /// Scan cursor for CheckIsDataStarted; each call reads only from here to the buffer end,
        /// then moves it forward.
        /// </summary>
        private long movingIndex;
        /// <summary>
        /// Sample rate shared by the dwell, MIF and damping paths; CheckIsDataStarted, InitMIF and
        /// InitDamp each overwrite it, and InitializePtr, GetInterval and GetXdata read it.
        /// </summary>
        private float sampleFreq;
        /// <summary>
        /// Zero-phase detector kept as a field so its state carries across successive
        /// CheckIsDataStarted scans, unlike the fresh detector GetZeroPhasePos creates per call.
        /// </summary>
        private JudgeZeroPhasePos startHelper = new JudgeZeroPhasePos();

        public NormalModesModel()
        {
            // The handler is attached once here; each later FinishParameterSet only reconfigures
            // the same processor.
            multiChannels = new TrigProcessor();
            multiChannels.EventTrig += OnDataTrig;
        }

        public Step Current
        {
            get { return current; }
            set
            {
                // CanMoveNext and CanMovePreview are derived from current, so they are re-notified
                // with it.
                if (value != current)
                {
                    current = value;
                    OnPropertyChanged("Current");
                    OnPropertyChanged("CanMoveNext");
                    OnPropertyChanged("CanMovePreview");
                }
            }
        }
        /// <summary>
        /// Blocks MoveNext at CalModalQuality, so MoveNext never indexes past that step; if another
        /// Step value were ordered after it, that value could not be reached.
        /// </summary>
        public bool CanMoveNext { get { return !(current == Step.CalModalQuality); } }
        /// <summary>
        /// Blocks MovePreview at ParameterSet, so index 0 is never decremented when ParameterSet is
        /// the first enum value.
        /// </summary>
        public bool CanMovePreview { get { return !(current == Step.ParameterSet); } }
        /// <summary>
        /// 可以移动到下一步的时候，移动到下一步
        /// </summary>
        public void MoveNext()
        {
            if (CanMoveNext)
            {
                // Enum.GetValues returns values ordered by their underlying numbers, so a step at
                // index 2 moves to index 3, whatever the declaration order.
                Array Steps = Enum.GetValues(typeof(Step));
                int idx = Array.IndexOf(Steps, current);
                Current = (Step)Steps.GetValue(++idx);
            }
        }
        /// <summary>
        /// 可以移动到上一步的时候，移动到上一步
        /// </summary>
        public void MovePreview()
        {
            if (CanMovePreview)
            {
                Array Steps = Enum.GetValues(typeof(Step));
                int idx = Array.IndexOf(Steps, current);
                Current = (Step)Steps.GetValue(--idx);
            }
        }

        /// <summary>
        /// Frequency of the current dwell; OnDataTrig stamps new records with it, SaveData
        /// re-stamps at save time, and IsFreqDuplicated compares against it.
        /// </summary>
        private float currentFrequency = 100;
        public float CurrentFrequency
        {
            get { return currentFrequency; }
            set
            {
                if (value != currentFrequency)
                {
                    currentFrequency = value;
                    OnPropertyChanged("CurrentFrequency");
                }
            }

        }

        /// <summary>
        /// Last value returned by PureModal.CalChunDu for a triggered record; FinishParameterSet
        /// resets it to 0.
        /// </summary>
        private float fltValueChundu;
        public float FltValueChundu
        {
            get { return fltValueChundu; }
            set
            {
                if (value != fltValueChundu)
                {
                    fltValueChundu = value;
                    OnPropertyChanged("FltValueChundu");
                }
            }
        }

        /// <summary>
        /// Populated elsewhere; FinishParameterSet drops entries without a SelectedSignal and
        /// renumbers IDs from 1, and index 0 afterwards is the trigger channel for the dwell
        /// capture.
        /// </summary>
        public List<SpectrumSignal> InputSpectrumSignals = new List<SpectrumSignal>();
        /// <summary>
        /// 存储输出谱信号数据
        /// </summary>
        public List<SpectrumSignal> OutputSpectrumSignals = new List<SpectrumSignal>();
        /// <summary>
        /// Keys match the ID strings stored in inputSignals and outputSignals;
        /// GetOutputSelectedSignal looks the output up by this key.
        /// </summary>
        private KeyValue inputSelected;
        private KeyValue outputSelected;
        public KeyValue InputSelected
        {
            get { return inputSelected; }
            set
            {
                inputSelected = value;
                OnPropertyChanged("InputSelected");
            }
        }
        public KeyValue OutputSelected
        {
            get { return outputSelected; }
            set
            {
                outputSelected = value;
                OnPropertyChanged("OutputSelected");
            }
        }

        /// <summary>
        /// Key is the SpectrumSignal ID as text, value is the display name from GetNickName; both
        /// lists are rebuilt by FinishParameterSet.
        /// </summary>
        public KeyValueList inputSignals = new KeyValueList();
        public KeyValueList outputSignals = new KeyValueList();
        public KeyValueList InputSignals { get { return inputSignals; } }
        public KeyValueList OutputSignals { get { return outputSignals; } }
        /// <summary>
        /// 完成参数配置时调用，完善内部数据
        /// </summary>
        public void FinishParameterSet()
        {
            // Stays null when there are no inputs, in which case the trigger processor is not
            // reconfigured.
            Algorithm.Signal trigSignal = null;
            List<Algorithm.Signal> outputs = new List<Algorithm.Signal>(OutputSpectrumSignals.Count);
            // Iterates over a copy so entries can be removed from InputSpectrumSignals inside the
            // loop.
            var list = InputSpectrumSignals.ToList();
            inputSignals.Clear();
            outputSignals.Clear();

            // IDs restart at 1 and skip removed entries, so three inputs with the second unset
            // become IDs 1 and 2.
            int idx = 1;
            foreach (var F in list)
            {
                if (F.SelectedSignal == null)
                {
                    InputSpectrumSignals.Remove(F);
                    continue;
                }
                F.ID = idx++;
                inputSignals.Add(F.ID.ToString(), GetNickName(F));
            }

            idx = 1;
            list = OutputSpectrumSignals.ToList();
            foreach (var F in list)
            {
                if (F.SelectedSignal == null)
                {
                    OutputSpectrumSignals.Remove(F);
                    continue;
                }
                // Output IDs start at 1; OnDataTrig derives the display row and column from this
                // ID.
                F.ID = idx++;
                outputSignals.Add(F.ID.ToString(), GetNickName(F));
                // outputs ends up in the same order as OutputSpectrumSignals, which OnDataTrig
                // relies on when it maps trigData[i] to OutputSpectrumSignals[i - 1].
                outputs.Add(F.SelectedSignal);
            }

            OutputResponse.Clear();
            // Three outputs per display row: 7 outputs give ceil(7 / 3) = 3 rows, 6 give 2.
            var rowCount = (int)Math.Ceiling(OutputSpectrumSignals.Count * 1.0 / 3);
            for (int index = 0; index < rowCount; index++)
            {
                OutputResponse.Add(new SpecialDisplayRow());
            }

            if (0 < InputSpectrumSignals.Count)
            {
                // The first input becomes the trigger and is inserted at position 0 of the source
                // list, so trigger data arrives as trigData[0] and outputs follow.
                trigSignal = InputSpectrumSignals[0].SelectedSignal;
                outputs.Insert(0, trigSignal);

                // This is one record of `seconds` seconds. For example, at 1000 Hz it is 1000 * 10
                // = 10000 points. The rate is read from the trigger channel.
                trigCount = (int)trigSignal.GetSampleFreq() * seconds;
                // Also subscribes to the trigger's data-change event; ReleaseTrigProcessor removes
                // that subscription.
                InitTrigProcessor(trigSignal, outputs, trigCount);
            }

            // Clearing the stored record makes AllowSaveModesData false until the next trigger
            // arrives.
            currentData = null;
            FltValueChundu = 0;

            OnPropertyChanged("AllowSaveModesData");
        }

        private ObservableCollection<SpecialDisplayRow> outputResponse = new ObservableCollection<SpecialDisplayRow>();
        /// <summary>
        /// 输出响应的sencondDisplay显示集合
        /// </summary>
        public ObservableCollection<SpecialDisplayRow> OutputResponse { get { return outputResponse; } }

        /// <summary>
        /// 是否频率值重复，不允许
        /// </summary>
        public bool IsFreqDuplicated
        {
            // Compares with exact float equality on a snapshot of the saved records, so 100 and
            // 100.0001 are not duplicates.
            get { return System.Array.Exists(caculatedData.ToArray(), F => F.Frequency == currentFrequency); }
        }

        /// <summary>
        /// Record length in samples; 1000 only until FinishParameterSet sets sample rate times
        /// seconds.
        /// </summary>
        private int trigCount = 1000;
        private void OnDataTrig(object sender, TrigEventArgs e)
        {
            // Index 0 holds the trigger record and indices 1..n the output records, in the order
            // built by FinishParameterSet.
            var trigData = e.m_TrigData;

            //计算激励、响应幅值
            var data = new ModesData() { Frequency = CurrentFrequency };

            // One result slot per output record, since the trigger record is not counted.
            int len = trigData.Count - 1;
            float[] forceAmp = new float[len];
            float[] responseAmp = new float[len];
            float[] responsePha = new float[len];

            float fampForTrig = 0;
            float fphaForTrig = 0;
            float frealForTrig = 0;
            // The trigger record serves as the phase reference and as the force source for every
            // output.
            float[] f = trigData[0];
            PureModal.GetResponseAmpPhaReal(f, out fampForTrig, out fphaForTrig, out frealForTrig);

            // Output records are laid end to end for CalChunDu: 3 outputs of 10000 points each
            // give 30000 values.
            float[] f3 = new float[trigCount * (trigData.Count - 1)];

            for (int i = 1; i < trigData.Count; i++)
            {
                float[] response = trigData[i];
                int offset = trigCount * (i - 1);
                // Copies exactly trigCount points, so each response record must hold at least that
                // many.
                System.Array.Copy(response, 0, f3, offset, trigCount);
                // The same force amplitude, computed from the trigger record, is stored for every
                // output.
                forceAmp[i - 1] = PureModal.GetForceAmp(f);

                float famp = 0, fpha = 0, freal = 0;
                PureModal.GetResponseAmpPhaReal(response, out famp, out fpha, out freal);
                // Phase becomes relative to the trigger and is in degrees: response 30 and trigger
                // 10 give 20.
                fpha -= fphaForTrig;
                // The real part from PureModal is replaced by amplitude times sine of the relative
                // phase: amplitude 2 at 30 degrees gives 1.
                freal = famp * (float)Math.Sin(fpha * Math.PI / 180);
                responseAmp[i - 1] = famp;
                responsePha[i - 1] = fpha;

                //更新输出响应的显示
                var output = OutputSpectrumSignals[i - 1];
                // ID 1 maps to row 0 column 1, ID 2 to row 0 column 2, ID 3 to row 0 column 0, ID
                // 4 to row 1 column 1; column 0 holds every third output.
                int row = (int)Math.Ceiling(output.ID * 1.0 / 3) - 1;
                int column = output.ID % 3;
                var displayRow = OutputResponse[row];
                if (null != displayRow)
                {
                    displayRow.SetValue(column, output.TestNumber, output.Direction.Value, famp, fpha, freal);
                }
            }

            float fltChundu = 0, fltChunduAux = 0;
            // Uses the trigger phase with all concatenated output records; only the first output
            // value is kept for display.
            PureModal.CalChunDu(f3, OutputSpectrumSignals.Count, fphaForTrig, out fltChundu, out fltChunduAux);
            FltValueChundu = fltChundu;

            data.ForceAmp = forceAmp;
            data.ResponseAmp = responseAmp;
            data.ResponsePha = responsePha;

            //保存当前结果
            lock (lockDataChange)
            {
                // The same lock guards SaveData, so a record is never swapped out while it is
                // being appended.
                currentData = data;
            }
            OnPropertyChanged("AllowSaveModesData");
        }

        /// <summary>
        /// 开启实时采集数据并多路触发
        /// </summary>
        /// <param name="trigSignal"></param>
        /// <param name="sourceSignals"></param>
        /// <param name="size"></param>
        private void InitTrigProcessor(Algorithm.Signal trigSignal, List<Algorithm.Signal> sourceSignals, int size)
        {
            // GetZeroPhasePos is handed in as the callback the processor uses to locate the
            // trigger start.
            multiChannels.SetParam(trigSignal, sourceSignals, size, 0, 0, GetZeroPhasePos);
            multiChannels.Reset();
            // Every data change on the trigger signal then drives the processor through
            // UpdataSourceForTrig.
            trigSignal.EventDataChanged += UpdataSourceForTrig;
        }

        /// <summary>
        /// 释放多路计算
        /// </summary>
        /// <param name="trigSignal"></param>
        private void ReleaseTrigProcessor(Algorithm.Signal trigSignal)
        {
            // Must receive the same signal instance that InitTrigProcessor subscribed, or the
            // handler stays attached.
            trigSignal.EventDataChanged -= UpdataSourceForTrig;
        }

        /// <summary>
        /// 释放多路计算
        /// </summary>
        public void ReleaseTrigProcessor()
        {
            // Assumes the first input is still the trigger signal set by the last
            // FinishParameterSet.
            if (0 < InputSpectrumSignals.Count)
            {
                ReleaseTrigProcessor(InputSpectrumSignals[0].SelectedSignal);
            }
        }

        private void UpdataSourceForTrig(object sender, Algorithm.DataChangedEventArgs e)
        {
            // Forwards each trigger data-change notification to the processor.
            multiChannels.DelData(true);
        }

        /// <summary>
        /// 查找触发信号中零相位的点位置
        /// </summary>
        /// <param name="serialData"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private int GetZeroPhasePos(float[] serialData, int offset)
        {
            // A new detector per call means no state leaks from an earlier search.
            var judge = new JudgeZeroPhasePos();
            int pos = -1;
            for (int i = offset; i < serialData.Length; i++)
            {
                if (judge.GetZeroPhasePos(serialData[i]))
                {
                    // Result is relative to offset: with offset 100 and a hit at index 130, 30 is
                    // returned; -1 means no zero-phase point was found.
                    pos = i - offset;
                    break;
                }
            }
            return pos;
        }
        /// <summary>
        /// 检测数据起始位置是否达到（第一次频率采集的时候）
        /// </summary>
        /// <returns></returns>
        public bool CheckIsDataStarted()
        {
            // Without an input or its signal there is nothing to scan, so the start is never
            // reported.
            if (null == InputSpectrumSignals || 1 > InputSpectrumSignals.Count)
            {
                return false;
            }

            Algorithm.Signal signal = InputSpectrumSignals[0].SelectedSignal;
            if (null == signal)
            {
                return false;
            }

            long endPos = signal.GetSerialBufferEndPos();
            // A buffer end behind the cursor means the buffer restarted; the found start is
            // cleared and the cursor moves to the current end of the first output's buffer.
            if (endPos < movingIndex)
            {
                ClearData();
                PrepareStartSample();
                return false;
            }

            // Once found, the start is kept until ClearData, so later calls return at once.
            if (0 < startIndex)//若起始位置已经找到，则不需要继续查找了
            {
                return true;
            }

            // Cached here because CheckDataReady needs the rate to compute the record end.
            sampleFreq = signal.GetSampleFreq();
            var forces = GetData(signal, movingIndex, endPos);
            bool bstart = false;
            for (int i = 0; i < forces.Length; i++)
            {
                bstart = startHelper.GetZeroPhasePos(forces[i]);
                if (bstart)
                {
                    // The hit index is relative to the slice: cursor 5000 and hit at 12 give
                    // startIndex 5012.
                    movingIndex += i;
                    startIndex = movingIndex;
                    return true;
                }
            }
            // Nothing found, so the next call scans only data that arrived after endPos.
            movingIndex = endPos;
            return false;
        }

        /// <summary>
        /// 检测数据是否已采集好
        /// </summary>
        /// <returns></returns>
        public bool CheckDataReady()
        {
            // Readiness is judged on the first output's buffer, not the trigger input's.
            long endPos = OutputSpectrumSignals[0].SelectedSignal.GetSerialBufferEndPos();
            // Start 5012 at 1000 Hz needs the buffer to reach 5012 + 1000 * 10 = 15012; the rate
            // is truncated to an integer first.
            long theMinEndIndex = startIndex + (int)sampleFreq * seconds;
            if (endPos >= theMinEndIndex)
            {
                endIndex = theMinEndIndex;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 准备新的采样
        /// </summary>
        public void PrepareStartSample()
        {
            // Positions the scan cursor at the first output's buffer end, while CheckIsDataStarted
            // compares it with the first input's end.
            movingIndex = OutputSpectrumSignals[0].SelectedSignal.GetSerialBufferEndPos();
        }

        /// <summary>
        /// 获取当前选中的输出信号
        /// </summary>
        public Algorithm.Signal GetOutputSelectedSignal()
        {
            // outputSelected must be set and its Key must equal an existing output ID string for a
            // signal to be returned.
            var output = OutputSpectrumSignals.Find(F => F.ID.ToString() == outputSelected.Key);
            return output.SelectedSignal;
        }

        /// <summary>
        /// 计算响应
        /// </summary>
        public void CaculateResponse()
        {
        }

        public void SaveData()
        {
            // Pairs with the lock in OnDataTrig so the stored record is read whole.
            lock (lockDataChange)
            {
                if (null != currentData)
                {
                    // The record takes the frequency current at save time, not at capture time.
                    currentData.Frequency = currentFrequency;
                    caculatedData.Add(currentData);
                }
            }

            // Serial numbers follow list order after each append.
            OrderSerialNumber();
        }

        /// <summary>
        /// 数据采集完成，允许保存
        /// </summary>
        public bool AllowSaveModesData { get { return null != currentData; } }

        /// <summary>
        /// 删除当前选中能量点
        /// </summary>
        public void DeleteCurrentResult()
        {
            // Removes the selected row; removing a null or missing entry changes nothing before
            // the renumbering.
            if (null != caculatedData)
            {
                caculatedData.Remove(currentModesData);
                OrderSerialNumber();
            }
        }
        /// <summary>
        /// 给采集数据重新编号
        /// </summary>
        private void OrderSerialNumber()
        {
            for (int i = 0; i < caculatedData.Count; i++)
            {
                // Numbers are 1-based and contiguous after any add or delete.
                caculatedData[i].SerialNumber = i + 1;
            }
        }

        public void ClearData()
        {
            // Zero marks the start as not found, so the next CheckIsDataStarted scans again.
            startIndex = endIndex = 0;
        }

        /// <summary>
        /// 根据当前采集区间生成激励、响应数据
        /// </summary>
        /// <returns></returns>
        private ModesData CreateData()
        {
            var data = new ModesData() { Frequency = CurrentFrequency };
            int count = OutputSpectrumSignals.Count;
            float[] forceAmp = new float[count];
            float[] responseAmp = new float[count];
            float[] responsePha = new float[count];

            float fampForTrig = 0;
            float fphaForTrig = 0;
            float frealForTrig = 0;
            var input = InputSpectrumSignals[0];
            if (null != input)
            {
                GetData(input.SelectedSignal, startIndex, endIndex);
                GetResponseAmpPhaReal(input.SelectedSignal, startIndex, endIndex, out fampForTrig, out fphaForTrig, out frealForTrig);
            }

            for (int i = 0; i < count; i++)
            {
                var output = OutputSpectrumSignals[i];
                var forces = GetData(input.SelectedSignal, startIndex, endIndex);
                forceAmp[i] = PureModal.GetForceAmp(forces);
                if (null != output)
                {
                    float famp = 0, fpha = 0, freal = 0;
                    GetResponseAmpPhaReal(output.SelectedSignal, startIndex, endIndex, out famp, out fpha, out freal);
                    responseAmp[i] = famp;
                    responsePha[i] = fpha - fphaForTrig;
                }
            }

            data.ForceAmp = forceAmp;
            data.ResponseAmp = responseAmp;
            data.ResponsePha = responsePha;
            return data;
        }

        /// <summary>
        /// 读取信号指定区间的数据
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <returns></returns>
        private float[] GetData(Algorithm.Signal signal, long startIndex, long endIndex)
        {
            // Reads through the signal's current instant index; the slice length is end minus
            // start, so 5012..15012 yields 10000 points.
            int instantIndex = signal.GetBufferIntantIndex();
            signal.GetSerialBufferEndPos();
            long count = endIndex - startIndex;
            float[] flagBuffer = null;
            float[] data = null;
            signal.ReadSerialDataFromBuffer(instantIndex, startIndex, count, ref data, ref flagBuffer, false);
            return data;
        }

        private void GetResponseAmpPhaReal(Algorithm.Signal signal, long startIndex, long endIndex, out float famp, out float fpha, out float freal)
        {
            var data = GetData(signal, startIndex, endIndex);
            PureModal.GetResponseAmpPhaReal(data, out famp, out fpha, out freal);
        }

        private void GetFFTAmpData(Algorithm.Signal signal, long startIndex, long endIndex, out float[] xdata, out float[] imagdata, out float[] ampdata, out float[] realdata)
        {
            var data = GetData(signal, startIndex, endIndex);
            PureModal.GetFFTAmpData(data, signal.GetSampleFreq(), out xdata, out imagdata, out ampdata, out realdata);
        }

        /// <summary>
        /// Produces "label - ID", the label being text 4902 for inputs and 4903 for outputs, with
        /// the ID assigned by FinishParameterSet.
        /// </summary>
        private string GetNickName(SpectrumSignal ss)
        {
            return string.Format("{0} - {1}", ss.IsInput ? MultiLanguage.GetText(4902) : MultiLanguage.GetText(4903), ss.ID);
        }

        /// <summary>
        /// 统计有对应输出测点的输入个数
        /// </summary>
        /// <returns></returns>
        private int GetValidResponseItems()
        {
            int count = InputSpectrumSignals.Count;
            int validCount = 0;
            for (int i = 0; i < count; i++)
            {
                var input = InputSpectrumSignals[i];
                var output = OutputSpectrumSignals.FirstOrDefault(S => S.TestNumber == input.TestNumber);
                if (null != output)
                {
                    validCount++;
                }
            }
            return validCount;
        }

        /// <summary>
        /// Parallel arrays ordered by ascending frequency, filled by CaculateComplexPower and read
        /// by CalcModalParams and GetVecPos.
        /// </summary>
        private float[] complexFreq;
        private float[] complexPowerReal;
        private float[] complexPowerImag;

        /// <summary>
        /// 计算复功率 
        /// </summary>
        private void CaculateComplexPower()
        {
            int count = caculatedData.Count;
            complexFreq = new float[count];
            complexPowerReal = new float[count];
            complexPowerImag = new float[count];

            var arr = caculatedData.ToArray();
            // Sorts a copy, so caculatedData keeps its display order while the curve is
            // frequency-ordered.
            Array.Sort(arr, CompareByFreq);
            for (int i = 0; i < count; i++)
            {
                var data = arr[i];
                complexFreq[i] = data.Frequency;

                float xre = 0, xim = 0;
                // When PureModal.GetComplexPower fails for a record, its real and imaginary slots
                // stay 0 while its frequency is still kept.
                if (PureModal.GetComplexPower(data.ForceAmp, data.ResponseAmp, data.ResponsePha, out xre, out xim))
                {
                    complexPowerReal[i] = xre;
                    complexPowerImag[i] = xim;
                }
            }
        }
        /// <summary>
        /// 按频率大小排序
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private int CompareByFreq(ModesData a, ModesData b)
        {
            // Ascending by frequency; equal frequencies still compare as 1, never as 0.
            return a.Frequency < b.Frequency ? -1 : 1;
        }

        /// <summary>
        /// 计算复功率
        /// </summary>
        /// <param name="xData"></param>
        /// <param name="realData"></param>
        /// <param name="imagData"></param>
        /// <returns></returns>
        public int GetComplexPower(out float[] xData, out float[] realData, out float[] imagData)
        {
            // Recomputes from the current records so the copied arrays always match caculatedData.
            CaculateComplexPower();

            int count = caculatedData.Count;
            xData = new float[count];
            realData = new float[count];
            imagData = new float[count];
            // Copies give the caller arrays independent of the fields that CalcModalParams later
            // reads.
            Array.Copy(complexFreq, xData, count);
            Array.Copy(complexPowerReal, realData, count);
            Array.Copy(complexPowerImag, imagData, count);

            // A new curve invalidates any earlier fit: modal values turn NaN, so ModalF and ModalD
            // show empty strings and a new fit is allowed.
            modalParamsReady = false;
            OnPropertyChanged("CanCalcModalParams");
            OnPropertyChanged("CanSaveModalParams");
            modalF = modalD = double.NaN;
            OnPropertyChanged("ModalF");
            OnPropertyChanged("ModalD");

            return count;
        }

        private ObservableCollection<ModesData> caculatedData = new ObservableCollection<ModesData>();

        /// <summary>
        /// 计算完成的响应结果
        /// </summary>
        public ObservableCollection<ModesData> CaculatedData { get { return caculatedData; } }

        private ModesData currentModesData;
        public ModesData CurrentModesData
        {
            get { return currentModesData; }
            set
            {
                if (value != currentModesData)
                {
                    currentModesData = value;
                    OnPropertyChanged("CurrentModesData");
                }
            }
        }

        private ModesData currentData;
        private object lockDataChange = new object();

        /// <summary>
        /// Window lengths offered for the live MIF and damping paths, all powers of two; the
        /// default, index 4, is 1024.
        /// </summary>
        private static readonly int[] processDataLengthItems = new int[] { 64, 128, 256, 512, 1024, 2048, 4096, 8192, 16384, 32768 };
        public int[] ProcessDataLengthItems { get { return processDataLengthItems; } }

        /// <summary>
        /// Read by InitializePtr, UpdateDataSource and the spectrum buffers, so it must match the
        /// handles created at start.
        /// </summary>
        private int processDataLength = processDataLengthItems[4];
        /// <summary>
        /// 计算所需的数据点数
        /// </summary>
        public int ProcessDataLength
        {
            get { return processDataLength; }
            set
            {
                if (value != processDataLength)
                {
                    processDataLength = value;
                    OnPropertyChanged("ProcessDataLength");
                }
            }
        }

        /// <summary>
        /// 实时输出时间间隔（单位：毫秒）
        /// </summary>
        public double Interval
        {
            // Time in milliseconds one processing window spans at the current sample rate.
            get { return GetInterval(processDataLength, sampleFreq); }
        }

        private double GetInterval(int processDataLen, float freq)
        {
            // NaN rate, as set by InitMIF or InitDamp before reading inputs, or a zero length
            // falls back to 500 ms.
            if (float.IsNaN(freq) || processDataLen == 0)
            {
                return 500;
            }

            // Equals length / rate in ms: 1024 points at 2048 Hz give 500 ms, at 10240 Hz give 100
            // ms.
            return 1000.0 / ((double)freq / processDataLen);
        }

        private double secLimited = 100;
        /// <summary>
        /// 计算响应的时长
        /// </summary>
        public double SecLimited
        {
            get { return secLimited; }
            set
            {
                if (value != secLimited)
                {
                    secLimited = value;
                    OnPropertyChanged("SecLimited");
                }
            }
        }

        /// <summary>
        /// 当实时采样时，不能修改计算时长
        /// </summary>
        public bool AllowModifySecLimited { get { return !statusMIF; } }

        /// <summary>
        /// 存储MIF计算数据集合
        /// </summary>
        private Dictionary<int, List<SpectrumSignal>> groups = new Dictionary<int, List<SpectrumSignal>>();
        /// <summary>
        /// 存储每个组的内存指针
        /// </summary>
        private Dictionary<int, int[]> ptrSetForGroups = new Dictionary<int, int[]>();

        /// <summary>
        /// 组集合
        /// </summary>
        public int[] Groups { get { return groups.Keys.ToArray(); } }

        /// <summary>
        /// Assigned directly by InitMIF when groups are refreshed, bypassing the setter; InitMIF
        /// then raises the notification itself.
        /// </summary>
        private int currentGroup;
        /// <summary>
        /// 当前显示组
        /// </summary>
        public int CurrentGroup
        {
            get { return currentGroup; }
            set
            {
                if (value != currentGroup)
                {
                    currentGroup = value;
                    OnPropertyChanged("CurrentGroup");
                }
            }
        }
        public bool InitMIF(bool groupRefresh = false)
        {
            // Inputs go first and outputs after, in list order, so ProcessData sees the same
            // channel order each time.
            sourceData.Clear();
            sampleFreq = float.NaN;

            groups.Clear();
            ptrSetForGroups.Clear();

            // MIF needs at least one input and one output; otherwise it is marked invalid and
            // nothing is collected.
            if (1 > InputSpectrumSignals.Count || 1 > OutputSpectrumSignals.Count)
            {
                validMIF = false;
                OnPropertyChanged("ValidMIF");
                return validMIF;
            }

            //添加源数据到触发类
            foreach (var F in InputSpectrumSignals)
            {
                sourceData.Add(F.SelectedSignal);
                if (float.IsNaN(sampleFreq))
                {
                    // The rate comes from the first input; other channels are assumed to share it.
                    sampleFreq = F.SelectedSignal.GetSampleFreq();
                }
            }
            foreach (var F in OutputSpectrumSignals)
            {
                sourceData.Add(F.SelectedSignal);
                // Groups are keyed by the output's StructID, one list per distinct value.
                if (!groups.ContainsKey(F.StructID))//若目标未添加
                {
                    if (groupRefresh)
                    {
                        // With refresh on, the current group follows each newly seen StructID, so
                        // outputs with IDs 2, 2, 5 leave group 5 selected.
                        currentGroup = F.StructID;
                    }
                    groups.Add(F.StructID, new List<SpectrumSignal>());
                }
                groups[F.StructID].Add(F);

                if (!ptrSetForGroups.ContainsKey(F.StructID))
                {
                    // A null placeholder; StartMIF replaces it with real analysis handles.
                    ptrSetForGroups.Add(F.StructID, null);
                }
            }
            validMIF = true;
            OnPropertyChanged("ValidMIF");
            if (groupRefresh)
            {
                OnPropertyChanged("Groups");
                OnPropertyChanged("CurrentGroup");
            }
            return validMIF;
        }

        /// <summary>
        /// Handle arrays from InitializePtr; ReleasePtr sets released entries to -1.
        /// </summary>
        private int[] m_AlgoPtrForMIF;
        private int[] m_AlgoPtrForDamp;

        /// <summary>
        /// MIF计算状态
        /// </summary>
        public bool MIFEnable { get { return statusMIF; } }
        /// <summary>
        /// 导出模态文件状态
        /// </summary>
        public bool ExportEnable { get { return validMIF && !statusMIF; } }
        /// <summary>
        /// MIF计算是否完全设定好，可开始测试MIF的状态
        /// </summary>
        private bool validMIF;
        /// <summary>
        /// MIF计算状态的显示文字
        /// </summary>
        public string Status { get { return statusMIF ? MultiLanguage.GetText(1514) : MultiLanguage.GetText(65); } }
        /// <summary>
        /// 开始、结束MIF计算状态
        /// </summary>
        public void ChangeMIFStatus()
        {
            // Toggles first, so StartMIF and StopMIF run with statusMIF already at its new value.
            statusMIF = !statusMIF;
            if (statusMIF)
            {
                StartMIF();
            }
            else
            {
                StopMIF();
            }

            OnPropertyChanged("Status");
            OnPropertyChanged("ExportEnable");
            OnPropertyChanged("AllowModifySecLimited");
        }
        private void StartMIF()
        {
            // Restarts synchronized positions so the first window is built from fresh data.
            ResetProcessData();
            ReleasePtr(m_AlgoPtrForMIF);
            // One handle per input-output pair: 2 inputs and 6 outputs give 12.
            int count = InputSpectrumSignals.Count * OutputSpectrumSignals.Count;
            m_AlgoPtrForMIF = InitializePtr(count);

            foreach (var F in groups)
            {
                var outputs = F.Value;
                var outputDatas = new List<float[]>(outputs.Count);
                // Each group needs inputs times that group's outputs handles: 2 inputs and a group
                // of 3 give 6.
                count = InputSpectrumSignals.Count * outputs.Count;
                if (ptrSetForGroups.ContainsKey(F.Key))
                {
                    ptrSetForGroups[F.Key] = InitializePtr(count);
                }
            }
        }

        private void StopMIF()
        {
            // Releases the overall and every group handle set; released entries become -1, so a
            // later release skips them.
            ReleasePtr(m_AlgoPtrForMIF);
            foreach (var F in groups)
            {
                if (ptrSetForGroups.ContainsKey(F.Key))
                {
                    ReleasePtr(ptrSetForGroups[F.Key]);
                }
            }
        }

        /// <summary>
        /// Shared by MIF and damping; each start resets it.
        /// </summary>
        private ProcessData m_ProcessData = new ProcessData();

        /// <summary>
        /// 重置数据处理对象
        /// </summary>
        private void ResetProcessData()
        {
            m_ProcessData.Reset();
        }

        private List<Algorithm.Signal> sourceData = new List<Algorithm.Signal>();
        /// <summary>
        /// 检测更新数据，从路径中获取
        /// </summary>
        /// <param name="nInstantIndex"></param>
        /// <returns></returns>
        private bool UpdateDataSource(List<Algorithm.Signal> signals, int processDataLen, out int instantIndex, ref long startIndex, ref long endIndex)
        {
            // Any channel lacking new synchronized data yields an empty list and no window.
            bool poschange = false;
            var poss = m_ProcessData.GetSyncPos(signals, out instantIndex, out poschange);
            if (0 == poss.Count)//若无数据添加
            {
                return false;
            }

            // The end of the newest synchronized block is recorded so the next call continues from
            // it.
            long offset = poss[poss.Count - 1].nTotalDataPos + poss[poss.Count - 1].nPerDataCount;
            m_ProcessData.SetPosCount(instantIndex, offset);

            //设置数据源截止点的对应位置
            endIndex = poss[poss.Count - 1].nTotalDataPos + poss[poss.Count - 1].nPerDataCount;
            // Requires enough total data for a full window before analysis starts.
            if (endIndex < processDataLen - 1)
            {
                return false;
            }

            //k获得数据分析的起始小标
            startIndex = endIndex - processDataLen;
            return true;
        }

        /// <summary>
        /// 计算MIF
        /// </summary>
        /// <param name="nClassId"></param>
        /// <param name="inputSignals"></param>
        /// <param name="outputSignals"></param>
        /// <param name="mifData"></param>
        private MIFData CaculateMIF(int nInstantIndex, long start, long end)
        {
            // Every channel must return exactly count points; any short read abandons this update
            // with null.
            long count = end - start;
            List<float[]> inputDatas = new List<float[]>(InputSpectrumSignals.Count);
            foreach (var F in InputSpectrumSignals)
            {
                float[] flagBuffer = null;
                float[] inputData = null;
                long nRetSize = F.SelectedSignal.ReadSerialDataFromBuffer(nInstantIndex, start, count, ref inputData, ref flagBuffer);
                if (count != nRetSize)
                {
                    return null;
                }

                inputDatas.Add(inputData);
            }

            List<float[]> outputDatas = new List<float[]>(OutputSpectrumSignals.Count);
            foreach (var F in OutputSpectrumSignals)
            {
                float[] flagBuffer = null;
                float[] outputData = null;
                long nRetSize = F.SelectedSignal.ReadSerialDataFromBuffer(nInstantIndex, start, count, ref outputData, ref flagBuffer);
                if (count != nRetSize)
                {
                    return null;
                }

                outputDatas.Add(outputData);
            }

            MIFData mif = new MIFData();
            double[] pSpecMIF = null;
            //计算总的MIF
            CaculateMIF(m_AlgoPtrForMIF, inputDatas, outputDatas, 0, out pSpecMIF);
            // Frequency axis from the stored rate and the result length, spaced rate / length per
            // bin.
            mif.xData = GetXdata(sampleFreq, pSpecMIF.Length);
            mif.SumMIF = pSpecMIF;

            //计算每组MIF
            mif.MIFGroups.Clear();
            // Each group repeats the read for its own outputs and uses its own handle set and the
            // gezhi threshold, while the overall MIF uses 0.
            foreach (var F in groups)
            {
                var outputs = F.Value;
                var outputDatas1 = new List<float[]>(outputs.Count);
                foreach (var O in outputs)
                {
                    float[] flagBuffer = null;
                    float[] outputData = null;
                    long nRetSize = O.SelectedSignal.ReadSerialDataFromBuffer(nInstantIndex, start, count, ref outputData, ref flagBuffer);
                    if (count != nRetSize)
                    {
                        return null;
                    }

                    outputDatas1.Add(outputData);
                }

                double[] pSpecMIF1 = null;
                if (ptrSetForGroups.ContainsKey(F.Key))
                {
                    var ptr = ptrSetForGroups[F.Key];
                    //计算该组的MIF
                    CaculateMIF(ptr, inputDatas, outputDatas1, gezhi, out pSpecMIF1);
                    // StructID keys are unique, so each group contributes one spectrum.
                    if (!mif.MIFGroups.ContainsKey(F.Key))
                    {
                        mif.MIFGroups.Add(F.Key, pSpecMIF1);
                    }
                }
            }

            return mif;
        }

        /// <summary>
        /// 计算MIF
        /// </summary>
        /// <param name="nClassId"></param>
        /// <param name="inputSignals"></param>
        /// <param name="outputSignals"></param>
        /// <param name="mifData"></param>
        private void CaculateMIF(int[] nClassId, List<float[]> inputSerialDataSet, List<float[]> outputSerialDataSet, float gezhi, out double[] mifData)
        {
            // An empty result is what the caller sees if DH_MMIF leaves the output unset.
            mifData = new double[0];

            List<Algorithm.fcomplex[]> spectrumData = new List<Algorithm.fcomplex[]>(inputSerialDataSet.Count * outputSerialDataSet.Count);
            //对数据进行运算处理
            int idx = 0;
            // Handles are used input-major: with 3 outputs, input 1 and output 2 use handle 1 * 3
            // + 2 = 5, so nClassId must hold inputs times outputs entries.
            for (int i = 0; i < inputSerialDataSet.Count; i++)
            {
                for (int o = 0; o < outputSerialDataSet.Count; o++)
                {
                    //执行FFT算法
                    Arithmetic.AnalyzeArithmetic(nClassId[idx], outputSerialDataSet[o], inputSerialDataSet[i], processDataLength);
                    // Real and imaginary values are interleaved, so the buffer holds two floats
                    // per bin.
                    float[] signalData = new float[processDataLength * 2];
                    int offset = 0;
                    Arithmetic.GetArithmeticData(nClassId[idx], (int)ExportArithmeticType.SpectrumRealImag, signalData, ref offset, gezhi);
                    spectrumData.Add(Transfer(signalData));
                    ++idx;
                }
            }
            int nInputSignalNum = inputSerialDataSet.Count;
            int nOutputSignalNum = outputSerialDataSet.Count;
            int fftSize = processDataLength;
            // The flat spectrum array is laid out as input by output by bin.
            int[] dim = { nInputSignalNum, nOutputSignalNum, fftSize };
            Algorithm.dcomplex[] tranData = new Algorithm.dcomplex[nInputSignalNum * nOutputSignalNum * fftSize];
            for (int i = 0; i < spectrumData.Count; i++)
            {
                var tranArray = spectrumData[i];
                for (int j = 0; j < tranArray.Length; j++)
                {
                    // Pair 5 and bin 10 with 1024 bins land at 5 * 1024 + 10 = 5130.
                    tranData[i * fftSize + j].re = tranArray[j].re;
                    tranData[i * fftSize + j].im = tranArray[j].im;
                }
            }
            Polylscf.DH_MMIF(dim, tranData, out mifData);
        }

        /// <summary>
        /// 解析数据
        /// </summary>
        /// <param name="source"></param>
        private Algorithm.fcomplex[] Transfer(float[] source)
        {
            // Null or an odd length cannot be split into pairs, so null is returned.
            if (null == source || 0 != source.Length % 2)
            {
                return null;
            }

            int len = source.Length / 2;
            var result = new Algorithm.fcomplex[source.Length / 2];
            for (int i = 0; i < len; i++)
            {
                // Even positions become real parts and odd ones imaginary: [a, b, c, d] gives (a,
                // b) and (c, d).
                result[i].re = source[i * 2];
                result[i].im = source[i * 2 + 1];
            }
            return result;
        }

        /// <summary>
        /// 实时计算生成MIF
        /// </summary>
        public MIFData ProcessMIF()
        {
            MIFData mif = null;
            // Runs only in the SweepFreq step while MIF is on; otherwise or with no new window it
            // returns null.
            if (current == Step.SweepFreq && statusMIF)
            {
                int instantIndex = 0;
                long start = 0, end = 0;
                bool update = UpdateDataSource(sourceData, processDataLength, out instantIndex, ref start, ref end);
                if (update)
                {
                    mif = CaculateMIF(instantIndex, start, end);
                }
            }
            return mif;
        }

        private bool statusMIF;

        /// <summary>
        /// True after a fit succeeds; cleared by each GetComplexPower and at the start of each
        /// CalcModalParams.
        /// </summary>
        private bool modalParamsReady;
        /// <summary>
        /// Index into the frequency-sorted records of the point nearest the fitted frequency;
        /// SaveAsDHMP sorts the same way to find it.
        /// </summary>
        private int finalIndex;
        private double modalF;
        private double modalD;
        /// <summary>
        /// Fit point count passed to PureModal.CalcModalParams.
        /// </summary>
        private int fitCount = 200;

        public bool CanCalcModalParams { get { return !modalParamsReady; } }
        /// <summary>
        /// Saving needs a successful fit and a finalIndex still inside the record list.
        /// </summary>
        public bool CanSaveModalParams { get { return modalParamsReady && caculatedData.Count > 0 && finalIndex < caculatedData.Count; } }
        /// <summary>
        /// 计算参数
        /// </summary>
        /// <param name="realfit"></param>
        /// <param name="imagfit"></param>
        /// <param name="freqfit"></param>
        /// <returns></returns>
        public bool CalcModalParams(out float[] freqfit, out float[] realfit, out float[] imagfit)
        {
            // Needs GetComplexPower first, since the fit reads the complex arrays it fills.
            modalParamsReady = false;
            try
            {
                modalParamsReady = PureModal.CalcModalParams(complexPowerReal, complexPowerImag, complexFreq, fitCount, out realfit, out imagfit, out freqfit, out modalF, out modalD);
                if (modalParamsReady)
                {
                    OnPropertyChanged("ModalF");
                    OnPropertyChanged("ModalD");
                }
            }
            catch (Exception)
            {                
                // Any exception is treated as a failed fit with null outputs.
                modalParamsReady = false;
                freqfit = null;
                realfit = imagfit = null;
            }
            if (!modalParamsReady)
            {
                return false;
            }

            // Locates the fitted frequency within the sorted frequency axis for the later file
            // export.
            finalIndex = PureModal.GetVecPos(complexFreq, (float)modalF);
            OnPropertyChanged("CanCalcModalParams");
            OnPropertyChanged("CanSaveModalParams");
            return true;
        }
        /// <summary>
        /// NaN shows an empty string; otherwise text 4928 plus the value to three decimals, e.g.
        /// 12.3456 gives " 12.346Hz".
        /// </summary>
        public string ModalF { get { return double.IsNaN(modalF) ? "" : MultiLanguage.GetText(4928) + String.Format(" {0:N3}Hz", modalF); } }
        public string ModalD { get { return double.IsNaN(modalD) ? "" : MultiLanguage.GetText(4929) + String.Format(" {0:N3}%", modalD); } }
        /// <summary>
        /// 保存为模态文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool SaveAsDHMP(string fileName)
        {
            try
            {
                // Sorting exactly as CaculateComplexPower did keeps finalIndex pointing at the
                // fitted record, as long as caculatedData is unchanged since then.
                var sortedData = caculatedData.ToArray();
                Array.Sort(sortedData, CompareByFreq);
                var result = sortedData[finalIndex];
                ModelParamFileInfo param = new ModelParamFileInfo();
                // A single mode is written with the fitted frequency and damping.
                param.Params.Add(new ModelParam() { Model = 1, Frequency = this.modalF, DampingRatio = this.modalD });
                param.Nm = 1;
                param.Nii = InputSpectrumSignals.Count;
                param.Noo = OutputSpectrumSignals.Count;
                param.FitData = new List<string>(param.Nii);
                param.Coord = new List<int>(param.Nii);
                param.ModeScfcPhase = new List<ModeScfcPhase>(param.Nii);
                for (int i = 0; i < param.Nii; i++)
                {
                    // Takes the first input that shares this input's TestNumber.
                    var input = InputSpectrumSignals.FirstOrDefault(F => F.TestNumber == InputSpectrumSignals[i].TestNumber);
                    if (null != input)
                    {
                        param.FitData.Add(string.Format("{0}{1}", input.TestNumber, input.Direction.Value));
                        param.Coord.Add(input.Coordinate.Key.ToInt());
                        ModeScfcPhase msp = new ModeScfcPhase();
                        msp.TestNumber = input.TestNumber;
                        msp.Direction = input.Direction.Value;
                        msp.ScfcMag = result.ResponseAmp[i];
                        msp.ScfcPhase = result.ResponsePha[i];
                        param.ModeScfcPhase.Add(msp);
                    }
                }
                ModelParamFile.Write(fileName, param);
            }
            catch
            {
                return false;
            }
            return true;

        }



        /// <summary>
        /// 当前显示的频率点
        /// </summary>
        public string FrequencyDisplay { get { return string.Format("{0}Hz", currentFrequency); } }
        /// <summary>
        /// Lower and upper edges of the band searched by the damping fit, defaulting to 0 and 100.
        /// </summary>
        private double startFreq;
        /// <summary>
        /// 计算响应的起始频率
        /// </summary>
        public double StartFreq { get { return startFreq; } set { if (value != startFreq) { startFreq = value; OnPropertyChanged("StartFreq"); } } }

        private double endFreq = 100;
        /// <summary>
        /// 计算响应的结束频率
        /// </summary>
        public double EndFreq { get { return endFreq; } set { if (value != endFreq) { endFreq = value; OnPropertyChanged("EndFreq"); } } }

        /// <summary>
        /// One choice, text 19482, which CaculateDamp dispatches to the PEAKFD fit.
        /// </summary>
        private static readonly string[] algorithmDisplayItems = new string[] { MultiLanguage.GetText(19482) };

        /// <summary>
        /// 算法选择支持的列表
        /// </summary>
        public string[] AlgorithmDisplayItems { get { return algorithmDisplayItems; } }

        /// <summary>
        /// Defaults to that only entry, so PEAKFD is used unless another text is assigned.
        /// </summary>
        private string algoSelected = algorithmDisplayItems[0];
        /// <summary>
        /// 选择的算法
        /// </summary>
        public string AlgoSelected
        {
            get { return algoSelected; }
            set
            {
                if (value != algoSelected)
                {
                    algoSelected = value;
                    OnPropertyChanged("AlgoSelected");
                }
            }
        }

        /// <summary>
        /// Running flag toggled by ChangeDampStatus; validDamp is set by InitDamp when both signal
        /// lists are non-empty.
        /// </summary>
        private bool statusDamp;
        private bool validDamp;

        /// <summary>
        /// 计算阻尼的状态
        /// </summary>
        public string DampStatus { get { return statusDamp ? MultiLanguage.GetText(1514) : MultiLanguage.GetText(65); } }
        /// <summary>
        /// 是否允许计算阻尼
        /// </summary>
        public bool ValidDamp { get { return validDamp; } }
        /// <summary>
        /// 是否正在计算阻尼
        /// </summary>
        public bool DampEnable { get { return statusDamp; } }

        /// <summary>
        /// Stored and notified only; no code here reads it.
        /// </summary>
        private double secLimitedForDamp = 100;
        /// <summary>
        /// 计算响应的时长
        /// </summary>
        public double SecLimitedForDamp
        {
            get { return secLimitedForDamp; }
            set
            {
                if (value != secLimitedForDamp)
                {
                    secLimitedForDamp = value;
                    OnPropertyChanged("SecLimitedForDamp");
                }
            }
        }

        /// <summary>
        /// 当实时采样时，不能修改计算时长
        /// </summary>
        public bool AllowModifySecLimitedForDamp { get { return !statusDamp; } }

        /// <summary>
        /// 是否可以计算阻尼，若无传函数据或正在采集时为false
        /// </summary>
        public bool CanCalcDamp
        {
            // Needs a current curve holding data, a valid setup and collection stopped.
            get { return null != CurrentTransferCurve && null != CurrentTransferCurve.Y ? (!(statusDamp || !validDamp)) : false; }
        }

        /// <summary>
        /// 阻尼计算初始化
        /// </summary>
        /// <returns></returns>
        public bool InitDamp()
        {
            // Rebuilds the channel list, inputs then outputs, as InitMIF does.
            sourceData.Clear();
            sampleFreq = float.NaN;
            if (1 > InputSpectrumSignals.Count || 1 > OutputSpectrumSignals.Count)
            {
                validDamp = false;
                OnPropertyChanged("ValidDamp");
                return validDamp;
            }

            //添加源数据到触发类
            foreach (var F in InputSpectrumSignals)
            {
                sourceData.Add(F.SelectedSignal);
                if (float.IsNaN(sampleFreq))
                {
                    sampleFreq = F.SelectedSignal.GetSampleFreq();
                }
            }
            foreach (var F in OutputSpectrumSignals)
            {
                sourceData.Add(F.SelectedSignal);
            }

            // One curve per input-output pair in input-major order, matching the handle order used
            // in ProcessTransferData.
            transferCurves.Clear();

            for (int i = 0; i < InputSpectrumSignals.Count; i++)
            {
                for (int o = 0; o < OutputSpectrumSignals.Count; o++)
                {
                    string trans = TransferCurve.GetName(InputSpectrumSignals[i].SelectedSignal, OutputSpectrumSignals[o].SelectedSignal);
                    TransferCurve curve = new TransferCurve() { Name = trans };
                    transferCurves.Add(curve);
                    // Only fills an empty selection; an existing selection is kept.
                    if (null == CurrentTransferCurve)
                    {
                        CurrentTransferCurve = curve;
                    }
                }
            }
            validDamp = true;
            OnPropertyChanged("ValidDamp");
            return validDamp;
        }

        public void ChangeDampStatus()
        {
            // Toggles first, so the start and stop helpers see the new state.
            statusDamp = !statusDamp;
            if (statusDamp)
            {
                StartCollectDataForDamp();
            }
            else
            {
                StopCollectDataForDamp();
            }

            OnPropertyChanged("DampStatus");
            OnPropertyChanged("CanCalcDamp");
            OnPropertyChanged("AllowModifySecLimitedForDamp");
        }

        private void StartCollectDataForDamp()
        {
            // Resets shared positions and replaces any previous damping handles.
            ResetProcessData();
            ReleasePtr(m_AlgoPtrForDamp);
            int count = InputSpectrumSignals.Count * OutputSpectrumSignals.Count;
            m_AlgoPtrForDamp = InitializePtr(count);
        }

        /// <summary>
        /// 初始化计算对象
        /// </summary>
        /// <param name="size"></param>
        private int[] InitializePtr(int size)
        {
            //记录被使用的内存指针
            int[] AlgoPtr = new int[size];
            //申请频域FFT数据存储空间,FFT变换
            for (int i = 0; i < size; i++)
            {
                // Each handle is a cross analysis of processDataLength points; rate and length are
                // captured when the handles are created.
                AlgoPtr[i] = Arithmetic.InitArithmetic(-1, (int)ExportArithmeticType.Cross, processDataLength, nAveType, nTransType);
                // The same window type is set for both channels, the true and false calls.
                Arithmetic.InitWinType(AlgoPtr[i], true, winType, 0, 1, sampleFreq, 2);
                Arithmetic.InitWinType(AlgoPtr[i], false, winType, 0, 1, sampleFreq, 2);
            }
            return AlgoPtr;
        }

        /// <summary>
        /// 释放计算对象
        /// </summary>
        private void ReleasePtr(int[] AlgoPtr)
        {
            // A null array is ignored; entries already -1 are skipped.
            if (null == AlgoPtr)
            {
                return;
            }

            for (int i = 0; i < AlgoPtr.Length; i++)
            {
                if (-1 != AlgoPtr[i])
                {
                    Algorithm.Arithmetic.EraseObj(AlgoPtr[i]);
                    AlgoPtr[i] = -1;
                }
            }
        }

        private void StopCollectDataForDamp()
        {
            ReleasePtr(m_AlgoPtrForDamp);
        }

        /// <summary>
        /// 处理实时数据
        /// </summary>
        /// <returns></returns>
        public bool ProcessDamp()
        {
            // Only processes during the CalDamp step with collection on and a valid setup.
            if (current != Step.CalDamp)
            {
                return false;
            }
            if (!statusDamp || !validDamp)
            {
                return false;
            }

            int instantIndex = 0;
            long start = 0, end = 0;
            bool update = UpdateDataSource(sourceData, processDataLength, out instantIndex, ref start, ref end);
            if (update)
            {
                ProcessTransferData(instantIndex, start, end);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 处理实时数据
        /// </summary>
        private void ProcessTransferData(int nInstantIndex, long start, long end)
        {
            // Any channel returning fewer than count points drops this update and leaves curves
            // unchanged.
            long count = end - start;
            List<float[]> inputDatas = new List<float[]>(InputSpectrumSignals.Count);
            foreach (var F in InputSpectrumSignals)
            {
                float[] flagBuffer = null;
                float[] inputData = null;
                long nRetSize = F.SelectedSignal.ReadSerialDataFromBuffer(nInstantIndex, start, count, ref inputData, ref flagBuffer);
                if (count != nRetSize)
                {
                    return;
                }

                inputDatas.Add(inputData);
            }

            List<float[]> outputDatas = new List<float[]>(OutputSpectrumSignals.Count);
            foreach (var F in OutputSpectrumSignals)
            {
                float[] flagBuffer = null;
                float[] outputData = null;
                long nRetSize = F.SelectedSignal.ReadSerialDataFromBuffer(nInstantIndex, start, count, ref outputData, ref flagBuffer);
                if (count != nRetSize)
                {
                    return;
                }

                outputDatas.Add(outputData);
            }

            // Bin spacing is rate / length: 2048 Hz and 1024 points give 0, 2, 4, ... Hz.
            double[] xData = GetXdata(sampleFreq, processDataLength);
            int index = 0;
            //计算传函
            for (int i = 0; i < inputDatas.Count; i++)
            {
                for (int j = 0; j < outputDatas.Count; j++)
                {
                    // Uses the handle for this input-output pair, index running input-major.
                    Algorithm.Arithmetic.AnalyzeArithmetic(m_AlgoPtrForDamp[index], outputDatas[j], inputDatas[i], processDataLength);
                    float[] ampBuffer = new float[processDataLength];
                    int nAmpRetSize = 0;
                    //获取谱AmpData
                    Algorithm.Arithmetic.GetArithmeticData(m_AlgoPtrForDamp[index], (int)ExportArithmeticType.SpectrumAmp, ampBuffer, ref nAmpRetSize, gezhi);
                    // Interleaved real and imaginary values, two floats per bin.
                    float[] puFftBufferAll = new float[processDataLength * 2];
                    int nPhaRetSize = 0;
                    //获取谱实部、虚部
                    Arithmetic.GetArithmeticData(m_AlgoPtrForDamp[index], (int)ExportArithmeticType.SpectrumRealImag, puFftBufferAll, ref nPhaRetSize, gezhi);

                    string name = TransferCurve.GetName(InputSpectrumSignals[i].SelectedSignal, OutputSpectrumSignals[j].SelectedSignal);
                    // Curves are assumed to be in the same order as the handles; the name check
                    // confirms the pair.
                    var curve = TransferCurves[index++];
                    if (name.Equals(curve.Name))
                    {
                        curve.X = xData;
                        curve.Y = Array.ConvertAll(ampBuffer, F => (double)F);
                        double[] re = new double[processDataLength];
                        double[] im = new double[processDataLength];
                        for (int k = 0; k < processDataLength; k++)
                        {
                            re[k] = puFftBufferAll[k * 2];
                            im[k] = puFftBufferAll[k * 2 + 1];
                        }
                        curve.re = re;
                        curve.im = im;
                    }
                    else
                    {
                        // A mismatched curve loses its data, so it can no longer be used for a
                        // damping fit.
                        curve.Y = null;
                    }
                }
            }
        }


        /// <summary>
        /// 计算出来的阻尼值，单位 %
        /// </summary>
        public double Damp { get { return damp; } }
        /// <summary>
        /// 显示计算出来的阻尼值
        /// </summary>
        public string DampDisplay
        {
            // NaN shows text 273; otherwise the value with two decimals and a percent sign.
            get { return double.IsNaN(damp) ? MultiLanguage.GetText(273) : string.Format("{0:N2}%", damp); }
        }

        /// <summary>
        /// 是否能保存阻尼结果
        /// </summary>
        public bool CanSaveDamp { get { return null != CurrentTransferCurve && !double.IsNaN(damp); } }

        private ObservableCollection<TransferCurve> transferCurves = new ObservableCollection<TransferCurve>();
        public ObservableCollection<TransferCurve> TransferCurves { get { return transferCurves; } }

        private TransferCurve currentTransfer;
        /// <summary>
        /// Only the selected curve is used by CaculateDamp.
        /// </summary>
        public TransferCurve CurrentTransferCurve
        {
            get { return currentTransfer; }
            set
            {
                if (value != currentTransfer)
                {
                    currentTransfer = value;
                    OnPropertyChanged("CurrentTransferCurve");
                }
            }
        }

        /// <summary>
        /// Set by CaculateDamp; NaN after a failed fit.
        /// </summary>
        private double damp;

        public ZalneBex.ModelParamFileInfo CurrentParamInfo;
        public string CurrentParamInfoPath;
        /// <summary>
        /// 对选择的数据进行阻尼分析
        /// </summary>
        /// <returns></returns>
        public bool CaculateDamp()
        {
            // Without transfer data there is nothing to fit.
            if (null == CurrentTransferCurve || null == CurrentTransferCurve.Y)
            {
                return false;
            }
            double freqdn = StartFreq;
            double frequp = EndFreq;
            // Frequency resolution, e.g. 2048 Hz over 1024 points gives 2 Hz per bin.
            double delta_F = GetDF(sampleFreq, processDataLength);//频率范围、频率分辨率
            double[] pSpec = CurrentTransferCurve.Y;//频谱数值数组                
            double[] re = CurrentTransferCurve.re;//实部
            double[] im = currentTransfer.im;//虚部

            // Counts all input-output pairs.
            int nFitNum = InputSpectrumSignals.Count * OutputSpectrumSignals.Count;//自由度（input*output）
            int fftSize = processDataLength;//序列长度
            int freqCount = 1;//拟合次数，默认为1
            double freqOut = 0;
            bool isSuccess = false;
            try
            {
                //选择的算法生效PEAKFD，NYQUISTFD
                if (algoSelected.Equals(MultiLanguage.GetText(19480)))
                {
                    // The algorithm is chosen by comparing the localized display text; an
                    // unmatched text throws and is caught below as a failure.
                    isSuccess = CaculateDampByNYQUISTFD(freqdn, frequp, delta_F, pSpec, re, im, nFitNum, fftSize, freqCount, out freqOut);
                }
                else if (algoSelected.Equals(MultiLanguage.GetText(19482)))
                {
                    isSuccess = CaculateDampByPEAKFD(freqdn, frequp, delta_F, pSpec, re, im, nFitNum, fftSize, freqCount, out freqOut);
                }
                else
                {
                    throw new NotSupportedException();
                }
            }
            catch
            {
                isSuccess = false;
            }
            // Failure stores NaN, which blocks saving and shows the placeholder text.
            damp = isSuccess ? freqOut : double.NaN;
            OnPropertyChanged("DampDisplay");
            OnPropertyChanged("CanSaveDamp");
            return isSuccess;
        }

        /// <summary>
        /// Automatic peak search within the band, parameter setup, fit, then result readout; each
        /// stage can end in failure.
        /// </summary>
        private bool CaculateDampByPEAKFD(double freqdn, double frequp, double df, double[] pSpec, double[] re, double[] im, int nFitNum, int fftSize, int freqCount, out double freqOut)
        {
            freqOut = 0.0f;
            //算法 PEAKFD
            int dampingMethod = 0, freqSelect = 0, nFreqPoint = 0;
            double vpType = 0;
            // Finds the peak index and fit parameters inside freqdn..frequp from the amplitude
            // spectrum.
            bool isSuccess = PEAKFD.AutoCalcPeakParams(freqdn, frequp, df, pSpec, ref nFreqPoint, ref freqSelect, ref vpType);
            if (!isSuccess)
            {
                return false;
            }
            PEAKFD.SetParams(ref dampingMethod, nFitNum, fftSize, freqCount, df, nFreqPoint, vpType);
            // SetParams reports status through dampingMethod; anything other than 1 is treated as
            // failure.
            if (1 != dampingMethod)
            {
                return false;
            }

            int[] tmpnFreqPointBuf = new int[freqCount];
            // A single fit segment centred on the peak index found above.
            tmpnFreqPointBuf[0] = freqSelect;//每个拟合段的中心点索引
            PEAKFD.CalFreqDamp(ref dampingMethod, re, im, tmpnFreqPointBuf);
            if (1 != dampingMethod)
            {
                return false;
            }

            double[] freq = new double[freqCount];
            double[] dampa = new double[freqCount];
            // Only the damping of the first segment is returned; the fitted frequency is not used.
            PEAKFD.GetFreqDamp(freq, dampa);
            freqOut = dampa[0];
            return true;
        }

        /// <summary>
        /// Same stages as the PEAKFD path, using the NYQUISTFD routines.
        /// </summary>
        private bool CaculateDampByNYQUISTFD(double freqdn, double frequp, double df, double[] pSpec, double[] re, double[] im, int nFitNum, int fftSize, int freqCount, out double freqOut)
        {

            freqOut = 0.0f;
            //算法 NYQUISTFD
            int dampingMethod = 0, freqSelect = 0, nFreqPoint = 0;
            double vpType = 0;
            // Peak search within the band, as in the PEAKFD path.
            bool isSuccess = NYQUISTFD.AutoCalcPeakParams(freqdn, frequp, df, pSpec, ref nFreqPoint, ref freqSelect, ref vpType);
            if (!isSuccess)
            {
                return false;
            }
            // Status is returned through dampingMethod; only 1 counts as success.
            NYQUISTFD.SetParams(ref dampingMethod, nFitNum, fftSize, freqCount, df, nFreqPoint, vpType);
            if (1 != dampingMethod)
            {
                return false;
            }

            int[] tmpnFreqPointBuf = new int[freqCount];
            tmpnFreqPointBuf[0] = freqSelect;//每个拟合段的中心点索引
            NYQUISTFD.CalFreqDamp(ref dampingMethod, re, im, tmpnFreqPointBuf);
            if (1 != dampingMethod)
            {
                return false;
            }

            double[] freq = new double[freqCount];
            double[] dampa = new double[freqCount];
            // Only the first segment's damping is returned.
            NYQUISTFD.GetFreqDamp(freq, dampa);
            freqOut = dampa[0];
            return true;
        }

        /// <summary>
        /// 计算质量结果
        /// </summary>
        private QualityAnalysis qa = new QualityAnalysis();
        /// <summary>
        /// Initialized by InitQualityAnalisys from the last triggered record.
        /// </summary>
        public QualityAnalysis QA { get { return qa; } }

        public void InitQualityAnalisys()
        {
            // Needs a triggered record; nothing happens before one arrives.
            if (null != currentData && null != OutputSpectrumSignals)
            {
                var items = new int[OutputSpectrumSignals.Count];
                for (int i = 0; i < OutputSpectrumSignals.Count; i++)
                {
                    items[i] = OutputSpectrumSignals[i].TestNumber;
                }
                // Response amplitudes and test numbers are index-aligned, one entry per output.
                QA.Init(currentData.ResponseAmp, items);
            }
        }

        private double[] GetXdata(float fs, int nFFTSize)
        {
            int len = nFFTSize;
            double[] ret = new double[len];
            for (int i = 0; i < len; i++)
            {
                // With 1000 Hz and 1024 points each step is 0.9765625 Hz.
                ret[i] = (fs / nFFTSize) * i;
            }
            return ret;
        }

        internal int GetMaxScreenSize()
        {
            // Divides by 2.56 and adds one: 1024 points give 401.
            return (int)(processDataLength / 2.56f) + 1;
        }

        private double GetDF(float fs, int nFFTSize)
        {
            // Same spacing as GetXdata uses between bins.
            return (double)fs / nFFTSize;
        }

    }
}
