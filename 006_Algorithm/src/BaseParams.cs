/*
 * Holds one set of acoustic analysis settings (reference sound pressure, ambient pressure,
 * temperature and humidity, distances, window, averaging, overlap, weighting and frequency range)
 * as bindable properties that raise change notifications through the NotifyPropertyChanged base.
 * Most setters notify with the same string constants that Save and Load use as XML element names,
 * and each constant equals its property's name. Save writes every setting as a child of a given
 * XML element, and Load reads those element names back into the fields, so a saved node restores
 * the same values when loaded. Clone copies the settings into another instance through its
 * setters. Every property and method is virtual, so a derived class can override any of them.
 */
extern alias ZalneBexLib;
using System.Xml;
using System.Collections.Generic;
using ObdeVio;
using ZalneBexLib::ZalneBex;

namespace Algorithm
{
    public class BaseParams : NotifyPropertyChanged
    {
        /// <summary>
        /// These names are shared by Save, Load and the setters. Renaming one changes both the XML
        /// format and the name sent in change notifications, and a file saved under the old name
        /// would no longer load that setting, because Load matches element names exactly.
        /// </summary>
        protected const string soundBaseParamsStr = "soundBaseParams";
        protected const string basePressStr = "BasePress";
        protected const string environmentPressureStr = "EnvironmentPressure";
        protected const string environmentTemperatureStr = "EnvironmentTemperature";
        protected const string environmentHumidityStr = "EnvironmentHumidity";
        protected const string faceDistanceStr = "FaceDistance";
        protected const string TestDistanceStr = "TestDistance";
        protected const string calculationAccuracyStr = "CalculationAccuracy";
        protected const string detectiveHeightStr = "DetectiveHeight";
        protected const string detectiveWidthStr = "DetectiveWidth";
        protected const string inputCountStr = "InputCount";
        protected const string analysisPointStr = "AnalysisPoint";
        protected const string winTypeStr = "WinType";
        protected const string avgTypetStr = "AvgType";
        protected const string overlapStr = "Overlap";
        protected const string weighingTypeStr = "WeighingType";
        protected const string startFreqStr = "StartFreq";
        protected const string endFreqStr = "EndFreq";

        #region Members.
        /// <summary>
        /// The initializers give a new instance its defaults. Load overwrites only the fields whose
        /// elements are present, so a setting missing from the XML keeps the value set here.
        /// </summary>
        protected int basePress = 20;
        protected int environmentTemperature = 23;
        protected double environmentPressure = 1.01325;
        protected double environmentHumidity = 50;
        protected double faceDistance = 1;
        protected double testDistance = 1;
        protected double calculationAccuracy = 1;
        protected double detectiveHeight = 1;
        protected double detectiveWidth = 1;
        /// <summary>
        /// With no initializer, inputCount starts at 0. winType, avgType and overlap below likewise
        /// start at their zero or default values.
        /// </summary>
        protected int inputCount;

        protected int analysisPoint = 64;
        protected WIN_TYPE winType;
        protected AVERAGE_TYPE avgType;
        protected double overlap;

        /// <summary>
        /// The defaults come from the ends of shared tables: the last weighting mode, and the first
        /// and last entries of AcousticsConst.two as the frequency range. Each table must be
        /// non-empty when an instance is created, because indexing at Length - 1 on an empty array
        /// throws.
        /// </summary>
        protected string weighingType = AcousticsParams.weightModes[AcousticsParams.weightModes.Length - 1];
        protected float startFreq = AcousticsConst.two[0];
        protected float endFreq = AcousticsConst.two[AcousticsConst.two.Length - 1];

        /// <summary>
        /// The selectable frequency lists are null until assigned, and Save and Load neither write
        /// nor read them.
        /// </summary>
        protected float[] startFreqs;
        protected float[] endFreqs;

        #endregion

        #region Properties.
        /// <summary>
        /// These read-only choice lists come from library tables or calls on each get. They never
        /// raise notifications and are not saved.
        /// </summary>
        public virtual int[] AvaliableAnalysisCount
        {
            get
            {
                return AcousticsParams.avaliableAnalysisCount;
            }
        }
        public virtual Dictionary<WIN_TYPE, string> WindowTypes
        {
            get
            {
                return AlgoUtil.GetWinType(null);
            }
        }
        public virtual Dictionary<AVERAGE_TYPE, string> AvgTypes
        {
            get
            {
                // The averaging choices are built from exactly two values: the enum's default
                // (zero) value and AVERAGE_VECTOR.
                return AlgoUtil.GetAvgType(new AVERAGE_TYPE[] { default(AVERAGE_TYPE), AVERAGE_TYPE.AVERAGE_VECTOR });
            }
        }
        public virtual string[] WeighingTypes
        {
            get
            {
                return AcousticsParams.weightModes;
            }
        }
        public virtual float[] StartFreqs
        {
            get
            {
                return startFreqs;
            }
            set
            {
                // This compares array references, so replacing elements inside the same array
                // raises no notification. To notify, assign a new array.
                if (startFreqs != value)
                {
                    startFreqs = value;
                    OnPropertyChanged("StartFreqs");
                }
            }
        }
        public virtual float[] EndFreqs
        {
            get
            {
                return endFreqs;
            }
            set
            {
                if (endFreqs != value)
                {
                    endFreqs = value;
                    OnPropertyChanged("EndFreqs");
                }
            }
        }
        public virtual int BasePress
        {
            get
            {
                return basePress;
            }
            set
            {
                // Each value setter stores and notifies only when the new value differs, so
                // assigning the current value is silent. For double and float properties the test
                // is exact equality, so 1.0 and 1.0000001 count as different.
                if (value != basePress)
                {
                    basePress = value;
                    OnPropertyChanged(basePressStr);
                }
            }
        }
        public virtual int EnvironmentTemperature
        {
            get
            {
                return environmentTemperature;
            }
            set
            {
                if (value != environmentTemperature)
                {
                    environmentTemperature = value;
                    OnPropertyChanged(environmentTemperatureStr);
                }
            }
        }
        public virtual double EnvironmentPressure
        {
            get
            {
                return environmentPressure;
            }
            set
            {
                if (value != environmentPressure)
                {
                    environmentPressure = value;
                    OnPropertyChanged(environmentPressureStr);
                }
            }
        }
        public virtual double EnvironmentHumidity
        {
            get
            {
                return environmentHumidity;
            }
            set
            {
                if (value != environmentHumidity)
                {
                    environmentHumidity = value;
                    OnPropertyChanged(environmentHumidityStr);
                }
            }
        }
        public virtual double FaceDistance
        {
            get
            {
                return faceDistance;
            }
            set
            {
                if (value != faceDistance)
                {
                    faceDistance = value;
                    OnPropertyChanged(faceDistanceStr);
                }
            }
        }
        public virtual double TestDistance
        {
            get
            {
                return testDistance;
            }
            set
            {
                if (value != testDistance)
                {
                    testDistance = value;
                    OnPropertyChanged(TestDistanceStr);
                }
            }
        }
        public virtual double CalculationAccuracy
        {
            get
            {
                return calculationAccuracy;
            }
            set
            {
                if (value != calculationAccuracy)
                {
                    calculationAccuracy = value;
                    OnPropertyChanged(calculationAccuracyStr);
                }
            }
        }
        public virtual double DetectiveHeight
        {
            get
            {
                return detectiveHeight;
            }
            set
            {
                if (value != detectiveHeight)
                {
                    detectiveHeight = value;
                    OnPropertyChanged(detectiveHeightStr);
                }
            }
        }
        public virtual double DetectiveWidth
        {
            get
            {
                return detectiveWidth;
            }
            set
            {
                if (value != detectiveWidth)
                {
                    detectiveWidth = value;
                    OnPropertyChanged(detectiveWidthStr);
                }
            }
        }
        public virtual int InputCount
        {
            get
            {
                return inputCount;
            }
            set
            {
                if (value != inputCount)
                {
                    inputCount = value;
                    OnPropertyChanged(inputCountStr);
                }
            }
        }
        /// <summary>
        /// AvaliableAnalysisCount lists the offered counts, but this setter accepts any int without
        /// checking it against that list.
        /// </summary>
        public virtual int AnalysisPoint
        {
            get
            {
                return analysisPoint;
            }
            set
            {
                if (value != analysisPoint)
                {
                    analysisPoint = value;
                    OnPropertyChanged(analysisPointStr);
                }
            }
        }
        public virtual WIN_TYPE WinType
        {
            get
            {
                return winType;
            }
            set
            {
                if (value != winType)
                {
                    winType = value;
                    OnPropertyChanged(winTypeStr);
                }
            }
        }
        public virtual AVERAGE_TYPE AvgType
        {
            get
            {
                return avgType;
            }
            set
            {
                if (value != avgType)
                {
                    avgType = value;
                    OnPropertyChanged(avgTypetStr);
                }
            }
        }
        public virtual double Overlap
        {
            get
            {
                return overlap;
            }
            set
            {
                if (value != overlap)
                {
                    overlap = value;
                }
                // Unlike the other value setters, the notification sits outside the change check.
                // Assigning the current overlap still raises a change for Overlap.
                OnPropertyChanged(overlapStr);
            }
        }
        public virtual string WeighingType
        {
            get
            {
                return weighingType;
            }
            set
            {
                if (value != weighingType)
                {
                    weighingType = value;
                    OnPropertyChanged(weighingTypeStr);
                }
            }
        }
        public virtual float StartFreq
        {
            get
            {
                return startFreq;
            }
            set
            {
                if (value != startFreq)
                {
                    startFreq = value;
                    OnPropertyChanged(startFreqStr);
                }
            }
        }
        public virtual float EndFreq
        {
            get
            {
                return endFreq;
            }
            set
            {
                if (value != endFreq)
                {
                    endFreq = value;
                    OnPropertyChanged(endFreqStr);
                }
            }
        }
        #endregion

        #region Save.
        /// <summary>
        /// Each setting is read through its property getter, so a derived class that overrides a
        /// getter decides what is saved. Load matches children by name, so the order written here
        /// does not affect reading.
        /// </summary>
        public virtual void Save(XmlElement baseParamsNode)
        {
            ObdeVio.ExtFun.AddChild(baseParamsNode, basePressStr, BasePress);
            ObdeVio.ExtFun.AddChild(baseParamsNode, environmentPressureStr, EnvironmentPressure);
            ObdeVio.ExtFun.AddChild(baseParamsNode, environmentTemperatureStr, EnvironmentTemperature);
            ObdeVio.ExtFun.AddChild(baseParamsNode, environmentHumidityStr, EnvironmentHumidity);
            ObdeVio.ExtFun.AddChild(baseParamsNode, faceDistanceStr, FaceDistance);
            ObdeVio.ExtFun.AddChild(baseParamsNode, TestDistanceStr, TestDistance);
            ObdeVio.ExtFun.AddChild(baseParamsNode, calculationAccuracyStr, CalculationAccuracy);
            ObdeVio.ExtFun.AddChild(baseParamsNode, detectiveHeightStr, DetectiveHeight);
            ObdeVio.ExtFun.AddChild(baseParamsNode, detectiveWidthStr, DetectiveWidth);
            ObdeVio.ExtFun.AddChild(baseParamsNode, inputCountStr, InputCount);
            ObdeVio.ExtFun.AddChild(baseParamsNode, analysisPointStr, AnalysisPoint);
            ObdeVio.ExtFun.AddChild(baseParamsNode, winTypeStr, WinType);
            ObdeVio.ExtFun.AddChild(baseParamsNode, avgTypetStr, AvgType);
            ObdeVio.ExtFun.AddChild(baseParamsNode, overlapStr, Overlap);
            ObdeVio.ExtFun.AddChild(baseParamsNode, weighingTypeStr, WeighingType);
            ObdeVio.ExtFun.AddChild(baseParamsNode, startFreqStr, StartFreq);
            ObdeVio.ExtFun.AddChild(baseParamsNode, endFreqStr, EndFreq);
        }
        #endregion

        #region Load.
        /// <summary>
        /// Sets the backing fields directly by element name, so no change notifications are raised
        /// and overridden setters are not called. Elements with unknown names are skipped, and a
        /// setting whose element is absent keeps its current value. A null node leaves everything
        /// unchanged.
        /// </summary>
        public virtual void Load(XmlNode childNode)
        {
            if (childNode == null)
            {
                return;
            }
            // Enumerating an XmlNode visits its child nodes. Text or comment children carry names
            // such as #text that match no case and are ignored.
            foreach (XmlNode node in childNode)
            {
                switch (node.Name)
                {
                    case basePressStr:
                        basePress = ObdeVio.ExtFun.ToInt(node.InnerText);
                        break;
                    case environmentPressureStr:
                        environmentPressure = ObdeVio.ExtFun.ToDouble(node.InnerText);
                        break;
                    case environmentTemperatureStr:
                        environmentTemperature = ObdeVio.ExtFun.ToInt(node.InnerText);
                        break;
                    case environmentHumidityStr:
                        environmentHumidity = ObdeVio.ExtFun.ToDouble(node.InnerText);
                        break;
                    case faceDistanceStr:
                        faceDistance = ObdeVio.ExtFun.ToDouble(node.InnerText);
                        break;
                    case TestDistanceStr:
                        testDistance = ObdeVio.ExtFun.ToDouble(node.InnerText);
                        break;
                    case calculationAccuracyStr:
                        calculationAccuracy = ObdeVio.ExtFun.ToDouble(node.InnerText);
                        break;
                    case detectiveHeightStr:
                        detectiveHeight = ObdeVio.ExtFun.ToDouble(node.InnerText);
                        break;
                    case detectiveWidthStr:
                        detectiveWidth = ObdeVio.ExtFun.ToDouble(node.InnerText);
                        break;
                    case inputCountStr:
                        inputCount = ObdeVio.ExtFun.ToInt(node.InnerText);
                        break;
                    case analysisPointStr:
                        analysisPoint = ObdeVio.ExtFun.ToInt(node.InnerText);
                        break;
                    case winTypeStr:
                        winType = ObdeVio.ExtFun.ToEnum<WIN_TYPE>(node.InnerText);
                        break;
                    case avgTypetStr:
                         avgType = ObdeVio.ExtFun.ToEnum<AVERAGE_TYPE>(node.InnerText);
                        break;
                    case overlapStr:
                        overlap = ObdeVio.ExtFun.ToDouble(node.InnerText);
                        break;
                    case weighingTypeStr:
                        // The weighting is stored as raw text, without being checked against
                        // WeighingTypes.
                        weighingType = node.InnerText.ToString();
                        break;
                    case startFreqStr:
                        // The loaded limits are not compared with each other, so StartFreq ends up
                        // above EndFreq if the XML holds them that way.
                        startFreq = ObdeVio.ExtFun.ToFloat(node.InnerText);
                        break;
                    case endFreqStr:
                        endFreq = ObdeVio.ExtFun.ToFloat(node.InnerText);
                        break;
                }
            }
        }
        #endregion
        #region Clone
        /// <summary>
        /// Copies the values into the given object, or into a new BaseParams if it is null. A
        /// subclass that passes null gets a plain BaseParams, not its own type. The copy goes
        /// through the setters, so the target raises change notifications. The
        /// frequency lists are not copied.
        /// </summary>
        public virtual BaseParams Clone(BaseParams baseParam)
        {
            if (baseParam == null)
            {
                baseParam = new BaseParams();
            }
            // Because each assignment goes through a setter that compares values, only settings
            // that differ from the target's current ones raise a notification, except Overlap,
            // which always does.
            baseParam.BasePress = this.BasePress;
            baseParam.AnalysisPoint = this.AnalysisPoint;
            baseParam.AvgType = this.AvgType;
            baseParam.CalculationAccuracy = this.CalculationAccuracy;
            baseParam.DetectiveHeight = this.DetectiveHeight;
            baseParam.DetectiveWidth = this.DetectiveWidth;
            baseParam.EndFreq = this.EndFreq;
            baseParam.EnvironmentHumidity = this.EnvironmentHumidity;
            baseParam.EnvironmentPressure = this.EnvironmentPressure;
            baseParam.EnvironmentTemperature = this.EnvironmentTemperature;
            baseParam.FaceDistance = this.FaceDistance;
            baseParam.TestDistance = this.TestDistance;
            baseParam.Overlap = this.Overlap;
            baseParam.StartFreq = this.StartFreq;
            baseParam.WeighingType = this.WeighingType;
            baseParam.WinType = this.WinType;
            // InputCount is read from the field rather than the getter, so an overriding
            // InputCount getter on this instance is not consulted for the copy.
            baseParam.InputCount = this.inputCount;
            return baseParam;
        }
        #endregion
    }
}
