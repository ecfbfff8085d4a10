/*
 * Holds the state of a stepwise wave analysis: parameter models for the specimen, bullet and two
 * bars, plus two SignalModel instances whose calculated samples land in x1, x2 and time. It also
 * holds the per-wave cut indexes that a view writes back. The step commands walk the HopkinsonStep
 * enum values in order, and reaching ResultDisplay enables calculation; the calculate command
 * raises AnalysedData and marks HasCalculated. InitInfo supplies dataPos and the sample rate that
 * later calls rely on. UpdateWaveHeadTail then records each wave's window and narrows the common
 * length, and GetHopkinsonWaves cuts three equally long, baseline-corrected arrays from x1 and x2.
 */
using Algorithm;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Xml.Serialization;
using FenbeVel;

namespace ViewControl
{
    public class HopkinsonModel : ObdeVio.NotifyPropertyChanged
    {
        /// <summary>
        /// Invoked by the output report command with this model as argument; XmlIgnore keeps
        /// delegates out of serialization.
        /// </summary>
        [XmlIgnore]
        public Action<HopkinsonModel> OutputReport;
        /// <summary>
        /// Invoked by the calculate command before HasCalculated is set to true.
        /// </summary>
        [XmlIgnore]
        public Action AnalysedData;
        /// <summary>
        /// Raised by the CalculateMethod setter after its PropertyChanged notification, with the
        /// new method.
        /// </summary>
        [XmlIgnore]
        public Action<CalculateMethod> MethodChanged;
        private CalculateMethod calculateMethod;

        private HopkinsonStep hopkinsonStep;
        private ICommand previewStepCmd;
        private ICommand nextStepCmd;
        private ICommand calculateCmd;
        private ICommand outputReportCmd;

        private bool isLast;
        private bool hasCalculated;
        private bool canCalculate;

        /// <summary>
        /// Report selection flags; CheckIfCanOutput sets CanOutput to true whenever at least one of
        /// them is true.
        /// </summary>
        private bool outputStrain;
        private bool outputStress;
        private bool outputStrainRate;
        private bool outputStrain_OutputStress;
        private bool outputEnergy;
        private bool canOutput;
        /// <summary>
        /// IncidentSignal feeds x1, which supplies both wave 0 and wave 1 in GetHopkinsonWaves;
        /// PenetrableSignal feeds x2, which supplies wave 2.
        /// </summary>
        public SignalModel IncidentSignal = new SignalModel();
        public SignalModel PenetrableSignal = new SignalModel();
        /// <summary>
        /// Both flags are passed unchanged to both SignalModel instances by GetCalSignal and Cal.
        /// </summary>
        public bool IsSignalReverse;
        public bool IsFilter;

        /// <summary>
        /// Filled through ref parameters by the two Cal methods; time is passed to both, so both
        /// calls share the one array field.
        /// </summary>
        private float[] x1;
        private float[] x2;
        private float[] time;

        /// <summary>
        /// Filled in enum order by InitialHopkinsonSteps; the step commands move by index in this
        /// list.
        /// </summary>
        private List<HopkinsonStep> HopkinsonSteps = new List<HopkinsonStep>();

        // 试样参数
        private ExperimentSpecimentParamModel experimentSpeciment = new ExperimentSpecimentParamModel();
        // 子弹参数
        private BulletParamModel bullet = new BulletParamModel();
        // 入射杆参数
        private StickParamModel incidenceStick = new StickParamModel();
        // 透射杆参数
        private StickParamModel transmissionStick = new StickParamModel();

        /// <summary>
        /// Samples per second, taken from the signal in InitInfo; the view divides sample indexes
        /// by it to get seconds.
        /// </summary>
        private float sampeFreq;
        /// <summary>
        /// Offset inside every cut window where GetHopkinsonWaves starts reading;
        /// UpdateWaveHeadTail resets it to 0.
        /// </summary>
        private int indexStart;
        /// <summary>
        /// Starts at int.MaxValue so the first non-ignored window sets it; UpdateWaveHeadTail only
        /// ever lowers it.
        /// </summary>
        private int indexEnd = int.MaxValue;
        private bool isFirst = true;

        // 收集用的变量
        public int m_XDigitalCount = 3;
        /// <summary>
        /// Axis digit counts that the view applies to its charts when it returns from the baseline
        /// step.
        /// </summary>
        public int m_YDigialCount = 3;
        /// <summary>
        /// Cutoff passed to both Cal calls together with IsFilter.
        /// </summary>
        public float PassLowFreq = 100000;
        /// <summary>
        /// Row per wave (0 incident, 1 reflected, 2 transmitted); column 0 is head and column 1 is
        /// tail, both relative to dataPos.nTotalDataPos.
        /// </summary>
        private long[,] indexCutff = new long[3, 2];
        /// <summary>
        /// Per-wave values that GetHopkinsonWaves subtracts (baselines) and adds (offsetY); the
        /// properties hand out these same arrays, so callers fill them in place.
        /// </summary>
        private float[] baselines = new float[3];
        private double[] offsetY = new double[3];
        /// <summary>
        /// First data block from InitInfo; its nTotalDataPos converts absolute sample positions to
        /// positions relative to the loaded block.
        /// </summary>
        private DATAPOS dataPos;

        public HopkinsonModel()
        {
            // Must run before the step commands below, since they look up positions in
            // HopkinsonSteps.
            InitialHopkinsonSteps();

            previewStepCmd = new RelayCmd(() =>
            {
                // IndexOf gives -1 for a step not in the list, which fails p > 0, so nothing
                // happens.
                int p = HopkinsonSteps.IndexOf(HopkinsonStep);
                if (p > 0)
                {
                    HopkinsonStep = HopkinsonSteps[p - 1];
                }
            });
            nextStepCmd = new RelayCmd(() =>
            {
                // If the current step is not found, p is -1 and the command jumps to the first
                // step.
                int p = HopkinsonSteps.IndexOf(HopkinsonStep);
                if (p < HopkinsonSteps.Count - 1)
                {
                    HopkinsonStep = HopkinsonSteps[p + 1];
                }
            });
            calculateCmd = new RelayCmd(() =>
            {
                if (AnalysedData != null)
                {
                    AnalysedData();
                }
                // Set even when no AnalysedData handler is attached.
                this.HasCalculated = true;
            });
            outputReportCmd = new RelayCmd(() =>
            {
                if (this.OutputReport != null)
                {
                    this.OutputReport(this);
                }
            });
        }


#region Method
        /// <summary>
        /// Both signal models receive the same query object.
        /// </summary>
        public void SetIQuery(IQuery iQuery)
        {
            IncidentSignal.SetIQuery(iQuery);
            PenetrableSignal.SetIQuery(iQuery);
        }

        private void InitialHopkinsonSteps()
        {
            // Enum.GetValues returns members ordered by underlying value, which becomes the
            // navigation order.
            Array arraySteps = Enum.GetValues(typeof(HopkinsonStep));
            foreach (object enumStep in arraySteps)
            {
                HopkinsonSteps.Add((HopkinsonStep)enumStep);
            }
        }

        // 进度控制
        public ExperimentSpecimentParamModel ExperimentSpeciment
        {
            get { return experimentSpeciment; }
            set
            {
                if (experimentSpeciment != value)
                {
                    experimentSpeciment = value; OnPropertyChanged("ExperimentSpeciment");
                }
            }
        }
        public HopkinsonStep HopkinsonStep
        {
            get { return hopkinsonStep; }
            set
            {
                if (hopkinsonStep != value)
                {
                    hopkinsonStep = value;
                    // Cleared on every change and re-enabled only for ResultDisplay, so
                    // calculation is available only on the last step.
                    CanCalculate = false;
                    switch (value)
                    {
                        // SignalSelect counts as the first step and ResultDisplay as the last; all
                        // other steps clear both flags.
                        case HopkinsonStep.SignalSelect:
                            {
                                IsFirst = true;
                                IsLast = false;
                            }
                            break;
                        case HopkinsonStep.ResultDisplay:
                            {
                                IsLast = true;
                                IsFirst = false;
                                CanCalculate = true;
                            }
                            break;
                        default:
                            {
                                IsLast = false;
                                IsFirst = false;
                            }
                            break;
                    }
                    // Raised after IsFirst, IsLast and CanCalculate have fired their own
                    // notifications.
                    OnPropertyChanged("HopkinsonStep");
                }
            }
        }
        [XmlIgnore]
        public bool IsFirst
        {
            get { return isFirst; }
            set
            {
                if (isFirst != value)
                {
                    isFirst = value; OnPropertyChanged("IsFirst");
                }
            }
        }
        [XmlIgnore]
        public bool IsLast
        {
            get { return isLast; }
            set
            {
                if (isLast != value)
                {
                    isLast = value; OnPropertyChanged("IsLast");
                }
            }
        }

        public BulletParamModel Bullet
        {
            get { return bullet; }
            set
            {
                if (bullet != value)
                {
                    bullet = value; OnPropertyChanged("Bullet");
                }
            }
        }
        public StickParamModel IncidenceStick
        {
            get { return incidenceStick; }
            set
            {
                if (incidenceStick != value)
                {
                    incidenceStick = value; OnPropertyChanged("IncidenceStick");
                }
            }
        }
        public StickParamModel TransmissionStick
        {
            get { return transmissionStick; }
            set
            {
                if (transmissionStick != value)
                {
                    transmissionStick = value; OnPropertyChanged("TransmissionStick");
                }
            }
        }

        [XmlIgnore]
        public ICommand PreviewStepCommand
        {
            get { return previewStepCmd; }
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
            get { return nextStepCmd; }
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
            get { return calculateCmd; }
            set
            {
                if (calculateCmd != value)
                {
                    calculateCmd = value; OnPropertyChanged("CalculateCommand");
                }
            }
        }
        [XmlIgnore]
        public ICommand OutputReportCommand
        {
            get { return outputReportCmd; }
            set
            {
                if (outputReportCmd != value)
                {
                    outputReportCmd = value;
                    OnPropertyChanged("OutputReportCommand");
                }
            }
        }

        // 分析方法
        public CalculateMethod CalculateMethod
        {
            get { return calculateMethod; }
            set
            {
                if (calculateMethod != value)
                {
                    calculateMethod = value;
                    // Bound views are notified before the MethodChanged callback runs.
                    OnPropertyChanged("CalculateMethod");
                    if (this.MethodChanged != null)
                    {
                        MethodChanged(calculateMethod);
                    }
                }
            }
        }
        // 分析完成
        [XmlIgnore]
        public bool HasCalculated
        {
            get { return hasCalculated; }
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
            get { return canCalculate; }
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
        public bool OutputStrain
        {
            get { return outputStrain; }
            set
            {
                if (outputStrain != value)
                {
                    outputStrain = value;
                    // CanOutput is recomputed and notified before this property's own change
                    // notification.
                    CheckIfCanOutput();
                    OnPropertyChanged("OutputStrain");
                }
            }
        }
        [XmlIgnore]
        public bool OutputStress
        {
            get { return outputStress; }
            set
            {
                if (outputStress != value)
                {
                    outputStress = value;
                    CheckIfCanOutput();
                    OnPropertyChanged("OutputStress");
                }
            }
        }
        [XmlIgnore]
        public bool OutputStrainRate
        {
            get { return outputStrainRate; }
            set
            {
                if (outputStrainRate != value)
                {
                    outputStrainRate = value;
                    CheckIfCanOutput();
                    OnPropertyChanged("OutputStrainRate");
                }
            }
        }
        [XmlIgnore]
        public bool OutputStrain_OutputStress
        {
            get { return outputStrain_OutputStress; }
            set
            {
                if (outputStrain_OutputStress != value)
                {
                    outputStrain_OutputStress = value;
                    CheckIfCanOutput();
                    OnPropertyChanged("OutputStrain_OutputStress");
                }
            }
        }
        [XmlIgnore]
        public bool OutputEnergy
        {
            get { return outputEnergy; }
            set
            {
                if (outputEnergy != value)
                {
                    outputEnergy = value;
                    CheckIfCanOutput();
                    OnPropertyChanged("OutputEnergy");
                }
            }
        }
        [XmlIgnore]
        public bool CanOutput
        {
            get { return canOutput; }
            set
            {
                if (canOutput != value)
                {
                    canOutput = value;
                    OnPropertyChanged("CanOutput");
                }
            }
        }

        /// <summary>
        /// CanOutput becomes true when any of the five output flags is true, and false when all are
        /// cleared.
        /// </summary>
        private void CheckIfCanOutput()
        {
            if (OutputStrain || OutputStress || OutputStrainRate || OutputStrain_OutputStress || OutputEnergy)
            {
                CanOutput = true;
            }
            else
            {
                CanOutput = false;
            }
        }
#endregion

#region 入射波Method
        public Signal IncidentSourceSignal
        {
            get { return IncidentSignal.GetSourceSignal(); }
        }

        public Signal IncidentCalSignal
        {
            // Recomputed through the signal model on every read, using the current reverse and
            // filter flags.
            get { return IncidentSignal.GetCalSignal(IsSignalReverse, IsFilter); }
        }

        public Signal IncidentWaveHeaderAligningSignal
        {
            get { return IncidentSignal.GetWaveHeaderAligningSignal(); }
        }

        /// <summary>
        /// Relies on dataPos from InitInfo; writes the incident result into x1 and the shared time
        /// array.
        /// </summary>
        public void CalIncidentCalSignalData()
        {
            IncidentSignal.Cal(IsSignalReverse, IsFilter, PassLowFreq, dataPos, ref x1, ref time);
        }
#endregion

#region 透射波Method
        public Signal PenetrableSourceSignal
        {
            get { return PenetrableSignal.GetSourceSignal(); }
        }

        public Signal PenetrableCalSignal
        {
            get { return PenetrableSignal.GetCalSignal(IsSignalReverse, IsFilter); }
        }

        public Signal PenetrableWaveHeaderAligningSignal
        {
            get { return PenetrableSignal.GetWaveHeaderAligningSignal(); }
        }

        public void CalPenetrableCalSignal()
        {
            // Writes the transmitted result into x2; it shares the time array with the incident
            // call.
            PenetrableSignal.Cal(IsSignalReverse, IsFilter, PassLowFreq, dataPos, ref x2, ref time);
        }
#endregion

        /// <summary>
        /// Copies only the four parameter models; signals, cut indexes and the analysis method stay
        /// unchanged.
        /// </summary>
        public void Copy(HopkinsonModel source)
        {
            this.ExperimentSpeciment = source.ExperimentSpeciment;
            this.Bullet = source.Bullet;
            this.IncidenceStick = source.IncidenceStick;
            this.TransmissionStick = source.TransmissionStick;
        }

        /// <summary>
        /// Sets dataPos, the sample rate and DigitalCount from the signal; the cut and time
        /// conversions elsewhere read these values.
        /// </summary>
        public void InitInfo(Signal signal)
        {
            List<DATAPOS> listDataPos = null;
            signal.GetAllDataInfo(out listDataPos);
            // With no data info, dataPos keeps its earlier value.
            if (listDataPos != null && listDataPos.Count > 0)
            {
                dataPos = listDataPos[0];
            }

            sampeFreq = signal.GetSampleFreq();
            DigitalCount = Signal.GetXDigitalCount(signal);
        }

        /// <summary>
        /// Stores one wave's window, given as absolute sample positions, and narrows the common
        /// length shared by all waves.
        /// </summary>
        public void UpdateWaveHeadTail(int waveID, long min, long max)
        {
            // Rejects windows outside the loaded block [nTotalDataPos, nTotalDataPos +
            // nPerDataCount] and wave IDs other than 0, 1 and 2; nothing is stored.
            if (min < dataPos.nTotalDataPos
                || max > dataPos.nTotalDataPos + dataPos.nPerDataCount
                || 0 > waveID || waveID > 2)
            {
                return;
            }

            // Example: nTotalDataPos 10000 with min 10200 and max 10700 stores 200 and 700.
            indexCutff[waveID, 0] = min - dataPos.nTotalDataPos;
            indexCutff[waveID, 1] = max - dataPos.nTotalDataPos;

            // 计算IndexStart与IndexEnd
            if (waveID == IgnorIndex)
            {
                // The wave the current method leaves out keeps its cut but does not limit
                // indexEnd.
                return;
            }

            // In the example above, size is 500.
            int size = Convert.ToInt32(max - min);
            indexStart = 0;
            // indexEnd only shrinks, so after several windows it reflects the smallest one;
            // windows of 500 and 400 leave indexEnd at 399.
            if (size - 1 < indexEnd)
            {
                indexEnd = size - 1;
            }
        }

        public DATAPOS DataPos
        {
            get { return dataPos; }
        }

        public float[] X1
        {
            get { return x1; }
        }

        public float[] X2
        {
            get { return x2; }
        }

        public float[] Time
        {
            get { return time; }
        }

        public long[,] IndexCutff
        {
            get { return indexCutff; }
        }
        
        public float[] Baselines
        {
            get { return baselines; }
        }

        public double[] Offset
        {
            get { return offsetY; }
        }

        /// <summary>
        /// Setters change the value without raising PropertyChanged.
        /// </summary>
        public int IndexStart
        {
            get { return indexStart; }
            set
            {
                if (value != indexStart)
                {
                    indexStart = value;
                }
            }
        }
        public int IndexEnd
        {
            get { return indexEnd; }
            set
            {
                if (value != indexEnd)
                {
                    indexEnd = value;
                }
            }
        }
        /// <summary>
        /// Wave ID that UpdateWaveHeadTail skips when narrowing the length: 1 for
        /// IncidenceTransmission, 2 for IncidenceReflect, otherwise 3, which matches no wave.
        /// </summary>
        public int IgnorIndex
        {
            get
            {
               int ignorIndex = 3;
               switch (this.CalculateMethod)
                {
                    case ViewControl.CalculateMethod.IncidenceTransmission:
                        ignorIndex = 1;
                        break;
                    case ViewControl.CalculateMethod.IncidenceReflect:
                        ignorIndex = 2;
                        break;
                }

                return ignorIndex;
            }
        }

        public float SampleFreq
        {
            get { return sampeFreq; }
        }

        [XmlIgnore]
        public int DigitalCount
        {
            get; private set;
        }

        /// <summary>
        /// Converts the parameter models into the HopkinsonInfo values; lengths and diameters are
        /// divided by 1000 before use.
        /// </summary>
        public HopkinsonInfo GetHopkinsonInfo()
        {
            HopkinsonInfo info;
            // Specimen cross-section as pi r squared, with r equal to the diameter divided by 1000
            // and then halved.
            info.fSampleArea0 = (float)(Math.PI * Math.Pow(this.ExperimentSpeciment.Diameter / 1000 / 2, 2));
            info.fSampleThickness = (float)(this.ExperimentSpeciment.Length / 1000);

            // Diameter is the mean of the two bars (the panel sets only theirs); modulus and density of all three.
            double D = (this.IncidenceStick.Diameter + this.TransmissionStick.Diameter) / 2;
            double E = (this.Bullet.Modulus + this.IncidenceStick.Modulus + this.TransmissionStick.Modulus) / 3;
            double rho = (this.Bullet.Density + this.IncidenceStick.Density + this.TransmissionStick.Density) / 3;

            info.fHaulmArea = (float)(Math.PI * Math.Pow(D / 1000 / 2, 2));
            // Bar wave speed sqrt(E·10^9/rho); E 200 and rho 7800 give about 5064.
            info.fWaveSpeed = (float)Math.Sqrt(E * Math.Pow(10, 9) / rho);
            info.fStrainElasticity = (float)E * 0.001f;
            // fStrainElasticity holds E times 0.001, while fTanXingMoLiang holds E scaled by 10^9.
            info.fTanXingMoLiang = (float)(E * Math.Pow(10, 9));
            // Uses the incident bar diameter alone, unlike fHaulmArea, which uses the mean
            // diameter.
            info.fInHaulmArea = (float)(Math.PI * Math.Pow(this.IncidenceStick.Diameter / 1000 / 2, 2));
            // Bullet density only, not the three-part mean used for the wave speed.
            info.fDensity = (float)this.Bullet.Density;
            return info;
        }

        /// <summary>
        /// Same averaged modulus and density as GetHopkinsonInfo; the root is taken in float
        /// precision and then widened.
        /// </summary>
        private double GetWaveSpeed()
        {
            double E = (this.Bullet.Modulus + this.IncidenceStick.Modulus + this.TransmissionStick.Modulus) / 3;
            double rho = (this.Bullet.Density + this.IncidenceStick.Density + this.TransmissionStick.Density) / 3;
          
            double speed = (float)Math.Sqrt(E * Math.Pow(10, 9) / rho);
            return speed;
        }
        
        /// <summary>
        /// Time at which the reflected wave reaches the incident gauge: t1 plus a round trip over
        /// IncidenceStick.Distance.
        /// </summary>
        public double GetT2(double t1)
        {
            double waveSpeed = GetWaveSpeed();
            //分母不为0
            if (waveSpeed <= 0)
            {
                // A non-positive speed is replaced by 1 so the division below stays defined.
                waveSpeed = 1;
            }
            // Example: Distance 1000 (1 after the /1000) at speed 5000 adds 0.0004, so t1 0.01
            // gives t2 0.0104.
            double t2 = t1 + 2 * this.IncidenceStick.Distance / 1000 / waveSpeed;
            return t2;
        }

        public double GetT3(double t1)
        {
            double waveSpeed = GetWaveSpeed();
            //分母不为0
            if (waveSpeed <= 0)
            {
                waveSpeed = 1;
            }
            // Single pass over both bar distances; distances 1000 and 1000 at speed 5000 add
            // 0.0004.
            double t2 = t1 + (this.IncidenceStick.Distance + this.TransmissionStick.Distance) / 1000 / waveSpeed;
            return t2;

        }

        //获取3波数据中最小的一个Wave的长度
        public long GetMinWaveLength()
        {
            // Inclusive count: indexStart 0 with indexEnd 399 gives 400 samples.
            return this.indexEnd - this.indexStart + 1;
        }

        public void SaveWaveHeaderAligningSignalData()
        {
            // Stores the aligned data using baselines 0 and 2; baseline 1 is used only in
            // GetHopkinsonWaves.
            IncidentSignal.SaveWaveHeaderAligningSignalData(x1, baselines[0], dataPos);
            PenetrableSignal.SaveWaveHeaderAligningSignalData(x2, baselines[2], dataPos);
        }

        /// <summary>
        /// Builds three arrays of GetMinWaveLength samples each, reading every wave from its own
        /// head cut plus indexStart.
        /// </summary>
        public float[][] GetHopkinsonWaves()
        {
            long minWaveLength = GetMinWaveLength();
            float[][] hopkinsonWaves = new float[3][];
            hopkinsonWaves[0] = new float[minWaveLength];
            hopkinsonWaves[1] = new float[minWaveLength];
            hopkinsonWaves[2] = new float[minWaveLength];

            for (long n = 0; n < minWaveLength; n++)
            {
                // Sample n of wave 0 is x1[head + indexStart + n] - baseline + offset; head 200
                // with indexStart 0 reads x1[200] for n = 0.
                hopkinsonWaves[0][n] = Convert.ToSingle(x1[indexCutff[0, 0] + indexStart + n] - baselines[0] + offsetY[0]);
                // Zero under IncidenceTransmission; otherwise the reflected wave is also read from
                // x1, starting at its own head cut.
                hopkinsonWaves[1][n] = (CalculateMethod == ViewControl.CalculateMethod.IncidenceTransmission) ? 0 : Convert.ToSingle(x1[indexCutff[1, 0] + indexStart + n] - baselines[1] + offsetY[1]);
                // Zero-filled when the method leaves the transmitted wave out (incidence-reflect).
                hopkinsonWaves[2][n] = (CalculateMethod == ViewControl.CalculateMethod.IncidenceReflect) ? 0 : Convert.ToSingle(x2[indexCutff[2, 0] + indexStart + n] - baselines[2] + offsetY[2]);
            }
            return hopkinsonWaves;
        }
    }
}
