/*
 * Holds the state shared by all wizard steps: the key phase and wheel signals, the measuring
 * parameters, the wheel space file and the current step, with PropertyChanged raised for each
 * change. Assigning a signal moves the data-changed subscription from the old signal to the new
 * one. While StepType is a measuring step and m_IsGetValue is true, each data change reads up to
 * the newest second of samples into m_KeyPhaseData or m_WheelData and announces it. NextStep and
 * PreStep apply the wizard's transition rules, checking the wheel space file and refusing to leave
 * a measuring step while m_IsGetValue is true. They return true only when StepType changed.
 * Dispose detaches the model from both signals.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using System.ComponentModel;

namespace ViewControl
{
    public class WpfWrestShake : INotifyPropertyChanged
    {
        /// <summary>
        /// When true, the data-change handlers read signal data, and NextStep and PreStep refuse to
        /// leave a measuring step.
        /// </summary>
        public bool m_IsGetValue = false;//是否拿到值，标记

        /// <summary> 键相的信号 </summary>
        private Signal _KeyPhaseSignal;
        public Signal KeyPhaseSignal
        {
            get { return _KeyPhaseSignal; }
            set
            {
                // Unsubscribing the old signal first keeps data from a replaced signal from
                // reaching this model.
                if (_KeyPhaseSignal != null)
                {
                    _KeyPhaseSignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(KeyPhaseSignalDataChanged);
                }
                _KeyPhaseSignal = value;
                if (_KeyPhaseSignal != null)
                {
                    _KeyPhaseSignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(KeyPhaseSignalDataChanged);
                }
                OnPropertyChanged("KeyPhaseSignal");
            }
        }
        /// <summary>
        /// Latest key phase samples, replaced on each qualifying data change; null until the first
        /// read, or when the signal buffer is empty.
        /// </summary>
        public float[] m_KeyPhaseData = null;
        private void KeyPhaseSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            // Reads only in MeasureSpace or MeasureWrestShake while m_IsGetValue is true; all
            // other changes are ignored. Listeners must watch the property name KeyPhaseData, not
            // the field name.
            if ((this.StepType == StepType.MeasureSpace) || (this.StepType == StepType.MeasureWrestShake))
            {
                if (m_IsGetValue == true)
                {
                    m_KeyPhaseData = GetData(KeyPhaseSignal);
                    OnPropertyChanged("KeyPhaseData");
                }
            }
        }

        /// <summary> 轮盘的信号 </summary>
        private Signal _WheelSignal;
        public Signal WheelSignal
        {
            get { return _WheelSignal; }
            set
            {
                // Same subscription swap as KeyPhaseSignal, so only the current wheel signal feeds
                // WheelSignalDataChanged.
                if (_WheelSignal != null)
                {
                    _WheelSignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(WheelSignalDataChanged);
                }
                _WheelSignal = value;
                if (_WheelSignal != null)
                {
                    _WheelSignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(WheelSignalDataChanged);
                }
                OnPropertyChanged("WheelSignal");
            }
        }
        public float[] m_WheelData = null;
        private void WheelSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            // Same gating as the key phase handler; listeners watch the property name WheelData.
            if ((this.StepType == StepType.MeasureSpace) || (this.StepType == StepType.MeasureWrestShake))
            {
                if (m_IsGetValue == true)
                {
                    m_WheelData = GetData(WheelSignal);
                    OnPropertyChanged("WheelData");
                }
            }
        }

        private float[] GetData(Signal signal)
        {
            // Returns the newest window of at most one second of samples. At 1000 Hz with a buffer
            // end of 2500 it reads from 1500 for 1000 samples; with an end of 600 it reads from 0
            // for 600. An end of 0 or less returns null without reading.
            float[] values = null;
            float[] times = null;
            long nSerialBufferEndPos = signal.GetSerialBufferEndPos();
            long startPos = 0;
            long length = 0;
            if (nSerialBufferEndPos <= 0)
            {
                return values;
            }
            float freq = signal.GetSampleFreq();
            if (nSerialBufferEndPos >= freq)
            {
                startPos = (long)(nSerialBufferEndPos - freq);
                length = (long)freq;
            }
            else
            {
                startPos = 0;
                length = nSerialBufferEndPos;
            }
            // Times are read alongside the values, but only the values are returned.
            signal.ReadSerialDataFromBuffer(0, startPos, length, ref values, ref times, false);
            return values;
        }

        /// <summary> 零度值 </summary>
        private float _ZeroValue;
        public float ZeroValue
        {
            get { return _ZeroValue; }
            set
            {
                _ZeroValue = value;
                OnPropertyChanged("ZeroValue");
            }
        }

        /// <summary> 轮盘数 </summary>
        private int _WheelCount;
        public int WheelCount
        {
            get { return _WheelCount; }
            set 
            {
                // Values of zero or less are ignored without notification, so after construction
                // WheelCount stays positive.
                if (value > 0)
                {
                    _WheelCount = value;
                    OnPropertyChanged("WheelCount");
                }
            }
        }

        /// <summary> 分析谱线数 </summary>
        public List<int> SpectrumLines { get; set; }

        /// <summary> 分析谱线数 </summary>
        private int _SpectrumLine;
        public int SpectrumLine
        {
            get { return _SpectrumLine; }
            set
            {
                _SpectrumLine = value;
                OnPropertyChanged("SpectrumLine");
            }
        }

        /// <summary> 是否是刻度测量 </summary>
        private bool _IsWheelSpaceMeasure;
        public bool IsWheelSpaceMeasure
        {
            get { return _IsWheelSpaceMeasure; }
            set
            {
                _IsWheelSpaceMeasure = value;
                OnPropertyChanged("IsWheelSpaceMeasure");
            }
        }

        /// <summary> 刻度文件的名称 </summary>
        private string _WheelSpaceMeasureFile;
        public string WheelSpaceMeasureFile
        {
            get { return _WheelSpaceMeasureFile; }
            set
            {
                _WheelSpaceMeasureFile = value;
                OnPropertyChanged("WheelSpaceMeasureFile");
            }
        }

        /// <summary> 步骤类型 </summary>
        private StepType _StepType;
        public StepType StepType
        {
            get { return _StepType; }
            set
            {
                _StepType = value;
                OnPropertyChanged("StepType");
            }
        }

        public WpfWrestShake()
        {
            AllSignal = new List<Signal>();
            SpectrumLines = new List<int>();
            // Builds the selectable line counts by doubling from 32 ten times: 64, 128, 256, up to
            // 32768. The default of 1024 is the fifth entry.
            int spectrumLine = 32;
            for (int i = 1; i <= 10; i++)
            {
                spectrumLine *= 2;
                SpectrumLines.Add(spectrumLine);
            }
            this.SpectrumLine = 1024;
            // The wizard starts at its first step.
            this.StepType = StepType.ParamSetup;
            this.ZeroValue = 0.0f;
            this.WheelCount = 10;
            m_IsGetValue = false;
        }
        
        public List<Signal> AllSignal { get; set; }

        private ErrorType CheckWheelSpaceFile()
        {
            // Checks in order: empty name, wrong suffix, missing file, then the header's wheel
            // count and the data length. The first failure is returned, and Non when all pass.
            ErrorType error = ErrorType.Non;
            if (string.IsNullOrEmpty(WheelSpaceMeasureFile))
            {
                error = ErrorType.FileNameNull;
            }
            else if (!WheelSpaceMeasureFile.EndsWith(WrestShakeDefine.WheelSpaceFileSuffix))
            {
                error = ErrorType.FileSuffixError;
            }
            else if (!System.IO.File.Exists(WheelSpaceMeasureFile))
            {
                error = ErrorType.FileNotExist;
            }
            else
            {
                float[] wheelSpaceData;
                error = WrestShakeAlgorithm.CheckWheelSpaceData(WheelSpaceMeasureFile, WheelCount, out wheelSpaceData);
            }
            return error;
        }

        /// <summary> 是否可以进行下一步 </summary>
        public bool NextStep()
        {
            // ParamSetup goes to MeasureWrestShake when a wheel space file is used and valid, and
            // otherwise to MeasureSpace. Measuring steps advance by one unless m_IsGetValue is
            // true, and ResultView cannot advance.
            StepType stepType = this.StepType;
            if (stepType == StepType.ResultView)
            {
                return false;
            }
            bool ret = true;
            switch (stepType)
            {
                case StepType.ParamSetup:
                    // A failed file check shows a warning and keeps the wizard on ParamSetup.
                    if (this.IsWheelSpaceMeasure)
                    {
                        //进行检查
                        ErrorType error = CheckWheelSpaceFile();
                        if (error == ErrorType.Non)
                        {
                            this.StepType = StepType.MeasureWrestShake;
                        }
                        else
                        {
                            //给出提示
                            ShowMessage(error);
                            ret = false;
                        }
                    }
                    else
                    {
                        this.StepType = StepType.MeasureSpace;
                    }
                    break;
                case StepType.MeasureSpace:
                case StepType.MeasureWrestShake:
                    if (m_IsGetValue == true)
                    {
                        FenbeVel.WpfUtil.WinMsgBox(31439, FenbeVel.DHMsgBoxIcon.Warning);
                        ret = false;
                    }
                    else
                    {
                        // Adding one relies on the StepType values being consecutive in wizard
                        // order: MeasureSpace goes to MeasureWrestShake, and MeasureWrestShake
                        // goes to ResultView.
                        this.StepType = (StepType)((int)stepType + 1);
                    }
                    break;
                default:
                    // Any other step type uses the same plus-one rule.
                    this.StepType = (StepType)((int)stepType + 1);
                    break;
            }
            return ret;
        }

        private void ShowMessage(ErrorType errorType)
        {
            // Maps each file error to a text id for the warning box; an error without a mapping,
            // such as Non, leaves the id at 0.
            int languageId = 0;
            if (errorType == ErrorType.FileNameNull)
            {
                languageId = 31442;
            }
            else if (errorType == ErrorType.FileSuffixError)
            {
                languageId = 31443;
            }
            else if (errorType == ErrorType.FileNotExist)
            {
                languageId = 31444;
            }
            else if (errorType == ErrorType.DifferWheelCount)
            {
                languageId = 31445;
            }
            else if (errorType == ErrorType.DataDestory)
            {
                languageId = 31446;
            }
            FenbeVel.WpfUtil.WinMsgBox(languageId, FenbeVel.DHMsgBoxIcon.Warning);
        }

        /// <summary> 是否可以进行上一步 </summary>
        public bool PreStep()
        {
            StepType stepType = this.StepType;
            // ParamSetup cannot go back, and both measuring steps stay put while m_IsGetValue is
            // true.
            if (stepType == StepType.ParamSetup)
            {
                return false;
            }

            bool ret = true;
            switch (stepType)
            {
                case StepType.MeasureSpace:
                    if (m_IsGetValue == true)
                    {
                        FenbeVel.WpfUtil.WinMsgBox(31439, FenbeVel.DHMsgBoxIcon.Warning);
                        ret = false;
                    }
                    else
                    {
                        this.StepType = (StepType)((int)stepType - 1);
                    }
                    break;
                case StepType.MeasureWrestShake:
                    if (m_IsGetValue == true)
                    {
                        FenbeVel.WpfUtil.WinMsgBox(31439, FenbeVel.DHMsgBoxIcon.Warning);
                        ret = false;
                    }
                    else
                    {
                        // Going back from MeasureWrestShake returns to ParamSetup when the valid
                        // file route was taken, because that route skipped MeasureSpace. Otherwise
                        // it returns to MeasureSpace.
                        ErrorType error = CheckWheelSpaceFile();
                        //进行检查
                        if (this.IsWheelSpaceMeasure && error == ErrorType.Non)
                        {
                            this.StepType = StepType.ParamSetup;
                        }
                        else
                        {
                            this.StepType = StepType.MeasureSpace;
                        }
                    }
                    break;
                default:
                    // ResultView steps back to MeasureWrestShake.
                    this.StepType = (StepType)((int)stepType - 1);
                    break;
            }
            return ret;
        }

        /// <summary> 释放资源 </summary>
        public void Dispose()
        {
            // Detaches both handlers so the signals no longer call into this model; the signal
            // references themselves are kept.
            if (KeyPhaseSignal != null)
            {
                KeyPhaseSignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(KeyPhaseSignalDataChanged);
            }
            if (WheelSignal != null)
            {
                WheelSignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(WheelSignalDataChanged);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // Raising is skipped when nobody has subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
