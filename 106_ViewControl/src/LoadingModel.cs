/*
 * View model for a stepped loading workflow. It holds the current LoadingStep and raises change
 * notifications for the flags the view binds to. Its commands switch steps or call delegates that
 * the owning code assigns. CalculateLoadInfo reads per-row channel values from one Excel workbook
 * through GetLoadData and a 6 by 28 balance matrix from another through GetBalanceData. It then
 * runs each row through Room505Math.CalcBalance to get 15 result values per row. Vm1 to Vm6 choose
 * which workbook column feeds each of the six channels. RemoveData and RefreshVM clear
 * channel-related state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Serialization;
using Display;
using DisplayCommon;
using ObdeVio;
using FenbeVel;
using MSOffice;
using ViewControl.Views;

namespace ViewControl
{
    /// <summary>
    /// Most setters below compare the new value with the stored one and call OnPropertyChanged only
    /// when it differs, so assigning the same value again raises no event. DataSignals and
    /// LoadParamModel are plain setters and never notify.
    /// </summary>
    public class LoadingModel : NotifyPropertyChanged
    {
        #region construction, fields, properties, functions
        /// <summary>
        /// These hooks are plain delegates that outside code assigns. Each command checks its hook
        /// for null, so a command whose hook is unassigned does nothing. XmlIgnore keeps the hooks
        /// out of XML serialization.
        /// </summary>
        [XmlIgnore]
        public Action<LoadingModel> OutputCollectionReport;
        [XmlIgnore]
        public Action<LoadingModel> OutputPressureReport;
        [XmlIgnore]
        public Action<LoadingModel> OutputLoadReport;
        [XmlIgnore]
        public Action CalculateParam;

        /// <summary>
        /// InitialLoadingSteps fills this list. The step commands index it at 0, 1 and 2, so the
        /// LoadingStep enum needs at least three values or those commands throw.
        /// </summary>
        private List<LoadingStep> LoadingSteps = new List<LoadingStep>();
        private LoadingStep loadingStep;
        private ICommand previewStepCmd;
        private ICommand nextStepCmd;
        private ICommand calculateCmd;
        private ICommand outputCollectionCmd;
        private ICommand outputPressureCmd;
        private ICommand outputLoadCmd;

        private LoadParamModel m_LoadParamModel;
        /// <summary>
        /// isFirst starts true and isLast false before any step is assigned. After that, the
        /// LoadingStep setter keeps them opposite.
        /// </summary>
        private bool isFirst = true;
        private bool isLast;
        private bool hasCalculated;
        private bool canCalculate;
        private bool outputCollection;
        private bool outputPressure;
        private bool outputLoad;
        private bool canOutput;
        private bool hasWorking;
        private bool canGetData;
        private bool hasSignal;
        /// <summary>
        /// The next-step command compares this value with the literal "pressure". Any other value,
        /// including null, sends it to the third step.
        /// </summary>
        private string nextStep;
        private int columnNum;
        public DataMgr m_DataMgr;

        /// <summary>
        /// These hold the six channel selections. GetLoadData uses only the last character of each
        /// as a one-digit column index, so a value must end in a digit or int.Parse throws.
        /// </summary>
        private string vm1;
        private string vm2;
        private string vm3;
        private string vm4;
        private string vm5;
        private string vm6;
        private List<string> dataSignals;

        /// <summary>
        /// The step list is built first, because the commands created below index into it when they
        /// run.
        /// </summary>
        public LoadingModel()
        {
            InitialLoadingSteps();
            NextStep = "pressure";
            ColumnNum = 0;
            DataSignals = new List<string>();

            // Jumps back to the first enum step, whatever step is current.
            previewStepCmd = new RelayCmd(() =>
                {
                    int index = LoadingSteps.IndexOf(LoadingStep);
                    LoadingStep = LoadingSteps[0];
                });
            // Goes to the second enum step when NextStep is "pressure", otherwise to the third.
            // The constructor sets NextStep to "pressure", so by default this goes to index 1.
            nextStepCmd = new RelayCmd(() =>
                {
                    int index = LoadingSteps.IndexOf(LoadingStep);
                    if (NextStep == "pressure")
                    {
                        LoadingStep = LoadingSteps[1];
                    }
                    else
                    {
                        LoadingStep = LoadingSteps[2];
                    }
                });
            calculateCmd = new RelayCmd(() =>
                {
                    if (CalculateParam != null)
                    {
                        CalculateParam();
                    }
                });

            outputCollectionCmd = new RelayCmd(() =>
                {
                    if (OutputCollectionReport != null)
                    {
                        OutputCollectionReport(this);
                    }
                });
            outputPressureCmd = new RelayCmd(() =>
                {
                    if (OutputPressureReport != null)
                    {
                        OutputPressureReport(this);
                    }
                });
            outputLoadCmd = new RelayCmd(() =>
                {
                    if (OutputLoadReport != null)
                    {
                        OutputLoadReport(this);
                    }
                });

            // The parameter model starts with collection channel 1, NStep 6 and six VmInfo
            // entries, appended to whatever VmInfos already holds.
            m_LoadParamModel = new LoadParamModel();
            m_LoadParamModel.CollectionChannel = 1;
            m_LoadParamModel.NStep = 6;

            // i runs from 1 to 6, giving entries named VM1 through VM6.
            for (int i = 1; i < 7; i++)
            {
                VmInfo info = new VmInfo();
                info.Vmno = "VM" + i;
                m_LoadParamModel.VmInfos.Add(info);
            }
        }

        /// <summary>
        /// Enum.GetValues returns the values ordered by their underlying numbers, so list index 0
        /// is the lowest-valued step, not necessarily the first one declared.
        /// </summary>
        private void InitialLoadingSteps()
        {
            Array loadingSteps = Enum.GetValues(typeof(LoadingStep));

            foreach (var step in loadingSteps)
            {
                LoadingSteps.Add((LoadingStep)step);
            }
        }

        public List<string> DataSignals
        {
            get { return dataSignals; }
            set { dataSignals = value; }
        }

        public LoadParamModel LoadParamModel
        {
            get { return m_LoadParamModel; }
            set { m_LoadParamModel = value; }
        }

        /// <summary>
        /// A change to Pressure sets IsFirst true and IsLast false; any other step sets the
        /// reverse. The flags are updated before LoadingStep's own notification, so a handler sees
        /// matching flags. Assigning the current step changes nothing, flags included.
        /// </summary>
        public LoadingStep LoadingStep
        {
            get
            {
                return loadingStep;
            }
            set
            {
                if (loadingStep != value)
                {
                    loadingStep = value;

                    if (loadingStep == LoadingStep.Pressure)
                    {
                        this.IsFirst = true;
                        this.IsLast = false;
                    }
                    else
                    {
                        this.IsLast = true;
                        this.IsFirst = false;
                    }

                    OnPropertyChanged("LoadingStep");
                }
            }
        }

        [XmlIgnore]
        public bool IsFirst
        {
            get
            {
                return isFirst;
            }
            set
            {
                if (isFirst != value)
                {
                    isFirst = value;
                    OnPropertyChanged("IsFirst");
                }
            }
        }
        [XmlIgnore]
        public bool IsLast
        {
            get
            {
                return isLast;
            }
            set
            {
                if (isLast != value)
                {
                    isLast = value;
                    OnPropertyChanged("IsLast");
                }
            }
        }
        [XmlIgnore]
        public ICommand PreviewStepCommand
        {
            get
            {
                return previewStepCmd;
            }
            set
            {
                if (previewStepCmd != value)
                {
                    previewStepCmd = value;
                    OnPropertyChanged("PreviewStepCommand");
                }
            }
        }
        [XmlIgnore]
        public ICommand NextStepCommand
        {
            get
            {
                return nextStepCmd;
            }
            set
            {
                if (nextStepCmd != value)
                {
                    nextStepCmd = value;
                    OnPropertyChanged("NextStepCommand");
                }
            }
        }
        [XmlIgnore]
        public ICommand CalculateCommand
        {
            get
            {
                return calculateCmd;
            }
            set
            {
                if (calculateCmd != value)
                {
                    calculateCmd = value;
                    OnPropertyChanged("CalculateCommand");
                }
            }
        }
        [XmlIgnore]
        public ICommand OutputCollectionCommand
        {
            get
            {
                return outputCollectionCmd;
            }
            set
            {
                if (outputCollectionCmd != value)
                {
                    outputCollectionCmd = value;
                    OnPropertyChanged("OutputCollectionCommand");
                }
            }
        }
        [XmlIgnore]
        public ICommand OutputPressureCommand
        {
            get
            {
                return outputPressureCmd;
            }
            set
            {
                if (outputPressureCmd != value)
                {
                    outputPressureCmd = value;
                    OnPropertyChanged("OutputPressureCommand");
                }
            }
        }
        [XmlIgnore]
        public ICommand OutputLoadCommand
        {
            get
            {
                return outputLoadCmd;
            }
            set
            {
                if (outputLoadCmd != value)
                {
                    outputLoadCmd = value;
                    OnPropertyChanged("OutputLoadCommand");
                }
            }
        }
        [XmlIgnore]
        public bool HasCalculated
        {
            get
            {
                return hasCalculated;
            }
            set
            {
                if (hasCalculated != value)
                {
                    hasCalculated = value;
                    OnPropertyChanged("HasCalculated");
                }
            }
        }
        [XmlIgnore]
        public bool CanCalculate
        {
            get
            {
                return canCalculate;
            }
            set
            {
                if (canCalculate != value)
                {
                    canCalculate = value;
                    OnPropertyChanged("CanCalculate");
                }
            }
        }
        [XmlIgnore]
        public bool OutputCollection
        {
            get
            {
                return outputCollection;
            }
            set
            {
                if (outputCollection != value)
                {
                    outputCollection = value;
                    OnPropertyChanged("OutputCollection");
                }
            }
        }
        [XmlIgnore]
        public bool OutputPressure
        {
            get
            {
                return outputPressure;
            }
            set
            {
                if (outputPressure != value)
                {
                    outputPressure = value;
                    OnPropertyChanged("OutputPressure");
                }
            }
        }
        [XmlIgnore]
        public bool OutputLoad
        {
            get
            {
                return outputLoad;
            }
            set
            {
                if (outputLoad != value)
                {
                    outputLoad = value;
                    OnPropertyChanged("OutputLoad");
                }
            }
        }
        [XmlIgnore]
        public bool CanOutput
        {
            get
            {
                return canOutput;
            }
            set
            {
                if (canOutput != value)
                {
                    canOutput = value;
                    OnPropertyChanged("CanOutput");
                }
            }
        }
        [XmlIgnore]
        public bool CanGetData
        {
            get
            {
                return canGetData;
            }
            set
            {
                if (canGetData != value)
                {
                    canGetData = value;
                    OnPropertyChanged("CanGetData");
                }
            }
        }
        [XmlIgnore]
        public bool HasWorking
        {
            get
            {
                return hasWorking;
            }
            set
            {
                if (hasWorking != value)
                {
                    hasWorking = value;
                    OnPropertyChanged("HasWorking");
                }
            }
        }

        /// <summary>
        /// Unlike the XmlIgnore flags above, NextStep, HasSignal, ColumnNum and Vm1 to Vm6 have
        /// public getters and setters with no ignore attribute, so XmlSerializer includes them.
        /// </summary>
        public string NextStep
        {
            get
            {
                return nextStep;
            }
            set
            {
                if (nextStep != value)
                {
                    nextStep = value;
                    OnPropertyChanged("NextStep");
                }
            }
        }
        public bool HasSignal
        {
            get
            {
                return hasSignal;
            }
            set
            {
                if (hasSignal != value)
                {
                    hasSignal = value;
                    OnPropertyChanged("HasSignal");
                }
            }
        }
        public int ColumnNum
        {
            get
            {
                return columnNum;
            }
            set
            {
                if (columnNum != value)
                {
                    columnNum = value;
                    OnPropertyChanged("ColumnNum");
                }
            }
        }
        public string Vm1
        {
            get
            {
                return vm1;
            }
            set
            {
                if (vm1 != value)
                {
                    vm1 = value;
                    OnPropertyChanged("Vm1");
                }
            }
        }
        public string Vm2
        {
            get
            {
                return vm2;
            }
            set
            {
                if (vm2 != value)
                {
                    vm2 = value;
                    OnPropertyChanged("Vm2");
                }
            }
        }
        public string Vm3
        {
            get
            {
                return vm3;
            }
            set
            {
                if (vm3 != value)
                {
                    vm3 = value;
                    OnPropertyChanged("Vm3");
                }
            }
        }
        public string Vm4
        {
            get
            {
                return vm4;
            }
            set
            {
                if (vm4 != value)
                {
                    vm4 = value;
                    OnPropertyChanged("Vm4");
                }
            }
        }
        public string Vm5
        {
            get
            {
                return vm5;
            }
            set
            {
                if (vm5 != value)
                {
                    vm5 = value;
                    OnPropertyChanged("Vm5");
                }
            }
        }
        public string Vm6
        {
            get
            {
                return vm6;
            }
            set
            {
                if (vm6 != value)
                {
                    vm6 = value;
                    OnPropertyChanged("Vm6");
                }
            }
        }

        #endregion

        #region functions

        /// <summary>
        /// Copies the six pressure-sensor results into LoadParamModel, then sets HasCalculated.
        /// That raises a change only if HasCalculated was false.
        /// </summary>
        public void UpdatePressureParam(Room505Math.PRESSURESENSOR_RESULT result)
        {
            this.LoadParamModel.FSlope = result.fSlope;
            this.LoadParamModel.FZeroOffset = result.fZeroOffset;
            this.LoadParamModel.FLinear = result.fLinear;
            this.LoadParamModel.FSlow = result.fSlow;
            this.LoadParamModel.FRepeat = result.fRepeat;
            this.LoadParamModel.FPrecision = result.fPrecision;
            HasCalculated = true;
        }

        /// <summary>
        /// On return, num holds the data row count from GetLoadData. The result is null on any read
        /// failure: num is 0 if the load workbook failed, but it is still the row count if only the
        /// balance workbook failed. Each row i gives VM[i]: 15 floats computed by CalcBalance from
        /// that row's six channel values, the balance matrix, progress[i] and the model's Alpha,
        /// Gama and BisExpose.
        /// </summary>
        public float[][] CalculateLoadInfo(ref int num)
        {
            float[] progress = new float[num];
            float[][] singleChannelValues = GetLoadData(out num, out progress);
            // GetLoadData has already shown an error box in each of these cases.
            if (num == 0 || progress == null || singleChannelValues == null)
            {
                return null;
            }

            // The balance workbook is opened only after the load data was read successfully.
            float[][] balance = GetBalanceData();
            if (balance == null)
            {
                return null;
            }

            float[] singleData = new float[15];
            float[][] VM = new float[num][];

            for (int i = 0; i < num; i++)
            {
                float[] singleStep = singleChannelValues[i];
                VM[i] = new float[15];
                Room505Math.CalcBalance(
                    this.LoadParamModel.BisExpose,
                    singleStep, balance,
                    progress[i],
                    this.LoadParamModel.Alpha,
                    this.LoadParamModel.Gama,
                    ref singleData, 30);
                // singleData is allocated once outside the loop and passed by ref on every
                // iteration, so each row's values are copied out before the next call writes into
                // it.
                for (int j = 0; j < singleData.Length; j++)
                {
                    VM[i][j] = singleData[j];
                }
            }

            return VM;
        }

        /// <summary>
        /// Reads FilePath\FileName.xlsx. All six Vm selections must be set first. The workbook's
        /// used range must have at least 3 rows and at most 10 columns. The first two sheet rows
        /// are skipped, column 2 holds each row's progress value, and the channel columns come from
        /// Vm1 to Vm6.
        /// </summary>
        private float[][] GetLoadData(out int num, out float[] progressData)
        {
            string path = this.LoadParamModel.FilePath + "\\" + this.LoadParamModel.FileName + ".xlsx";
            if (string.IsNullOrEmpty(Vm1) || string.IsNullOrEmpty(Vm2) || string.IsNullOrEmpty(Vm3) ||
                string.IsNullOrEmpty(Vm4) || string.IsNullOrEmpty(Vm5) || string.IsNullOrEmpty(Vm6))
            {
                // Every failure path sets num to 0 and progressData to null before returning null.
                WpfUtil.WinMsgBox(32102, DHMsgBoxIcon.Error);
                num = 0;
                progressData = null;
                return null;
            }

            // MSExcel is used through static calls, so the range and cell reads below act on the
            // workbook this Open loaded.
            if (!MSOffice.MSExcel.Open(path))
            {
                WpfUtil.WinMsgBox(32161, DHMsgBoxIcon.Error);
                num = 0;
                progressData = null;
                return null;
            }

            float[][] vm;

            int row = 0, col = 0;
            MSOffice.MSExcel.GetUsedRange(ref row, ref col);
            if (row < 3 || col > 10)
            {
                WpfUtil.WinMsgBox(32103, DHMsgBoxIcon.Error);
                num = 0;
                progressData = null;
                return null;
            }

            // For example, 12 used rows give num 10, read from sheet rows 3 to 12.
            num = row - 2;
            progressData = new float[num];

            // VMMap[j] is the trailing digit of Vm(j+1). Channel j reads sheet column VMMap[j] +
            // 2, so "VM1" reads column 3, and column 2 is left for progress.
            List<int> VMMap = new List<int>();
            VMMap.Add(int.Parse(Vm1.Substring(Vm1.Length - 1, 1)));
            VMMap.Add(int.Parse(Vm2.Substring(Vm2.Length - 1, 1)));
            VMMap.Add(int.Parse(Vm3.Substring(Vm3.Length - 1, 1)));
            VMMap.Add(int.Parse(Vm4.Substring(Vm4.Length - 1, 1)));
            VMMap.Add(int.Parse(Vm5.Substring(Vm5.Length - 1, 1)));
            VMMap.Add(int.Parse(Vm6.Substring(Vm6.Length - 1, 1)));

            vm = new float[row - 2][];
            for (int i = 0; i < row - 2; i++)
            {
                // An empty or non-numeric progress or channel cell aborts the whole load, even if
                // earlier rows were already read.
                bool bNumber = float.TryParse(MSExcel.GetCellValue(i + 3, 2), out progressData[i]);
                // Each row's six slots follow the order Vm1 to Vm6, not the workbook's column
                // order.
                vm[i] = new float[6];
                for(int j = 0; j < VMMap.Count; j++)
                {
                    // &= keeps bNumber false once any parse in the row fails, while the remaining
                    // parses in that row still run.
                    bNumber &= float.TryParse(MSExcel.GetCellValue(i + 3, VMMap[j] + 2), out vm[i][j]);
                }
                if (!bNumber)
                {
                    WpfUtil.WinMsgBox(32104, DHMsgBoxIcon.Error);
                    num = 0;
                    progressData = null;
                    return null;
                }
            }

            return vm;
        }

        /// <summary>
        /// Reads BalanceFilePath\BalanceFileName.xlsx. The used range must be exactly 7 rows by 29
        /// columns. Values are read from rows 2 to 7 and columns 2 to 29, giving 6 rows of 28
        /// floats; row 1 and column 1 are not read.
        /// </summary>
        private float[][] GetBalanceData()
        {
            string path = this.LoadParamModel.BalanceFilePath + "\\" + this.LoadParamModel.BalanceFileName + ".xlsx";
            float[][] balance = new float[6][];
            if (!MSOffice.MSExcel.Open(path))
            {
                WpfUtil.WinMsgBox(32160, DHMsgBoxIcon.Error);
                return null;
            }

            int row = 0, col = 0;
            MSOffice.MSExcel.GetUsedRange(ref row, ref col);
            if (row != 7 || col != 29)
            {
                WpfUtil.WinMsgBox(32105, DHMsgBoxIcon.Error);
                // The workbook is disposed here, on a non-numeric cell and on success.
                MSOffice.MSExcel.Dispose();
                return null;
            }

            for (int i = 0; i < 6; i++)
            {
                balance[i] = new float[28];
                for (int j = 0; j < 28; j++)
                {
                    if (!float.TryParse(MSOffice.MSExcel.GetCellValue(i + 2, j + 2), out balance[i][j]))
                    {
                        WpfUtil.WinMsgBox(32105, DHMsgBoxIcon.Error);
                        MSOffice.MSExcel.Dispose();
                        return null;
                    }
                }
            }

            MSOffice.MSExcel.Dispose();

            return balance;
        }

        /// <summary>
        /// Deletes every SignalData with the given channel id from each Working entry's list and
        /// from ZeroData. Both inner loops run backwards so that a removal does not shift indexes
        /// still to be visited. For example, with ids [5, 5, 7] and chnId 5, index 1 is removed,
        /// then index 0, and 7 stays.
        /// </summary>
        public void RemoveData(int chnId)
        {
            ObservableCollection<Working> workingCol = this.LoadParamModel.WorkingData;
            for (int i = 0; i < workingCol.Count; i++)
            {
                var signalList = workingCol[i].SignalData;
                for (int j = signalList.Count - 1; j >= 0; j--)
                {
                    if (signalList[j].ChnId == chnId)
                    {
                        workingCol[i].SignalData.Remove(signalList[j]);
                    }
                }
            }

            List<SignalData> zeroData = this.LoadParamModel.ZeroData;
            for (int i = zeroData.Count - 1; i >= 0; i--)
            {
                if (zeroData[i].ChnId == chnId)
                {
                    zeroData.Remove(zeroData[i]);
                }
            }
        }

        /// <summary>
        /// Each setter raises a change unless its value was already an empty string. Afterwards
        /// GetLoadData refuses to load until all six selections are set again.
        /// </summary>
        public void RefreshVM()
        {
            this.Vm1 = "";
            this.Vm2 = "";
            this.Vm3 = "";
            this.Vm4 = "";
            this.Vm5 = "";
            this.Vm6 = "";
        }
        #endregion
    }
}
