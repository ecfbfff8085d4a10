/*
 * Holds the bindable settings and results for the three kinds of loading listed by LoadingStep:
 * data collection, pressure calibration and load calibration. Each property setter stores its
 * value and raises a change notification through the base OnPropertyChanged, so views bound to the
 * model refresh. Most setters skip the notification when the new value equals the old one, but
 * WorkingData, AdjustData and PressureData notify on every assignment. PressureView reads
 * FilePath, FileName, CollectionChannel, NStep, FStartPressure, FDeltP and BisAdd to run a
 * calibration and writes AdjustData. CollectionView removes rows from WorkingData.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Algorithm;
using ObdeVio;
using MSOffice;
using System.Runtime.CompilerServices;

namespace ViewControl
{
    /// <summary>
    /// 加载文件的类型。
    /// </summary>
    public enum LoadingStep
    {
        /// <summary>
        /// 数据采集。
        /// </summary>
        Collection,
        /// <summary>
        /// 压力标定常数。
        /// </summary>
        Pressure,
        /// <summary>
        /// 载荷标定常数。
        /// </summary>
        Load
    }

    /// <summary>
    /// 加载文件的参数设置。
    /// </summary>
    public class LoadParamModel : NotifyPropertyChanged
    {
        #region 表头自定义
        /// <summary>
        /// vm名称。
        /// </summary>
        public ObservableCollection<VmInfo> VmInfos = new ObservableCollection<VmInfo>();
        #endregion

        #region 采集页数据

        private List<SignalData> zeroData;
        /// <summary>
        /// 零采数据集
        /// </summary>
        public List<SignalData> ZeroData
        {
            get { return zeroData; }
            set
            {
                // The comparison is by reference, so assigning the same list again raises nothing.
                // Adding to or changing the list's items never notifies either, so bound views
                // only refresh when a new list is assigned.
                if (zeroData != value)
                {
                    zeroData = value;
                    OnPropertyChanged("ZeroData");
                }
            }
        }

        private ObservableCollection<Working> workingData;

        /// <summary>
        /// 采集数据集
        /// </summary>
        public ObservableCollection<Working> WorkingData
        {
            get { return workingData; }
            set
            {                
                // There is no equality check here, so assigning the same collection still raises
                // WorkingData and forces bindings to re-read it. Adding or removing rows needs no
                // assignment, because ObservableCollection raises its own collection events;
                // CollectionView relies on this when it removes rows.
                workingData = value;
                OnPropertyChanged("WorkingData");                
            }
        }

        private string date;
        /// <summary>
        /// 日期。
        /// </summary>
        public string Date
        {
            get
            {
                return date;
            }
            set
            {
                // String comparison is by value, so re-entering the same text raises no
                // notification.
                if (date != value)
                {
                    date = value;
                    OnPropertyChanged("Date");
                }
            }
        }

        /// <summary>
        /// Holds the directory of the chosen data file, without the trailing backslash, because the
        /// browse handlers cut the path at its last backslash. PressureView rebuilds the full path
        /// as FilePath + "\" + FileName + ".xlsx".
        /// </summary>
        private string filePath;
        /// <summary>
        /// 存储路径。
        /// </summary>
        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                if (filePath != value)
                {
                    filePath = value;
                    OnPropertyChanged("FilePath");
                }
            }
        }

        /// <summary>
        /// Holds the file name without directory or extension, for example run1 from
        /// D:\cal\run1.xlsx.
        /// </summary>
        private string fileName;
        /// <summary>
        /// 文件名。
        /// </summary>
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                if (fileName != value)
                {
                    fileName = value;
                    OnPropertyChanged("FileName");
                }
            }
        }

        /// <summary>
        /// Holds a 1-based channel number; PressureView offers 1 to 8 and reads workbook column
        /// CollectionChannel + 2, so channel 1 maps to column 3.
        /// </summary>
        private int collectionChannel;
        /// <summary>
        /// 采集通道。
        /// </summary>
        public int CollectionChannel
        {
            get
            {
                return collectionChannel;
            }
            set
            {
                if (collectionChannel != value)
                {
                    collectionChannel = value;
                    OnPropertyChanged("CollectionChannel");
                }
            }
        }

        #endregion

        #region 压力标定参数
        private string sensorNo;
        /// <summary>
        /// 压力头编号。
        /// </summary>
        public string SensorNo
        {
            get
            {
                return sensorNo;
            }
            set
            {
                if (sensorNo != value)
                {
                    sensorNo = value;
                    OnPropertyChanged("SensorNo");
                }
            }
        }

        /// <summary>
        /// Holds the number of calibration points; PressureView offers 5 to 8. The workbook's used
        /// row count minus two must be a multiple of 2 * NStep, and NStep nominal pressures are
        /// written to AdjustData.
        /// </summary>
        private int nStep;
        /// <summary>
        /// 标定点数
        /// </summary>
        public int NStep
        {
            get
            {
                return nStep;
            }
            set
            {
                if (nStep != value)
                {
                    nStep = value;
                    OnPropertyChanged("NStep");
                }
            }
        }

        /// <summary>
        /// Together with FDeltP this gives the nominal pressure of point i as i * FDeltP +
        /// FStartPressure. With start 0, increment 0.5 and NStep 5, the points are 0, 0.5, 1, 1.5
        /// and 2.
        /// </summary>
        private float fStartPressure;
        /// <summary>
        /// 起始压力。
        /// </summary>
        public float FStartPressure
        {
            get
            {
                return fStartPressure;
            }
            set
            {
                if (fStartPressure != value)
                {
                    fStartPressure = value;
                    OnPropertyChanged("FStartPressure");
                }
            }
        }

        private float fDeltP;
        /// <summary>
        /// 压力增量
        /// </summary>
        public float FDeltP
        {
            get
            {
                return fDeltP;
            }
            set
            {
                if (fDeltP != value)
                {
                    fDeltP = value;
                    OnPropertyChanged("FDeltP");
                }
            }
        }

        /// <summary>
        /// Defaults to true and is copied into the bisAdd field of the pressure calibration
        /// parameters.
        /// </summary>
        private bool bisAdd = true;
        /// <summary>
        /// 是否加压。
        /// </summary>
        public bool BisAdd
        {
            get
            {
                return bisAdd;
            }
            set
            {
                if (bisAdd != value)
                {
                    bisAdd = value;
                    OnPropertyChanged("BisAdd");
                }
            }
        }

        /// <summary>
        /// The float properties from FSlope to FPrecision follow the same change-checked pattern.
        /// Because != is used, assigning NaN raises a notification every time, since NaN never
        /// equals itself.
        /// </summary>
        private float fSlope;
        /// <summary>
        /// 斜率。
        /// </summary>
        public float FSlope
        {
            get
            {
                return fSlope;
            }
            set
            {
                if (fSlope != value)
                {
                    fSlope = value;
                    OnPropertyChanged("FSlope");
                }
            }
        }

        private float fZeroOffset;
        /// <summary>
        /// 零漂。
        /// </summary>
        public float FZeroOffset
        {
            get
            {
                return fZeroOffset;
            }
            set
            {
                if (fZeroOffset != value)
                {
                    fZeroOffset = value;
                    OnPropertyChanged("FZeroOffset");
                }
            }
        }

        private float fLinear;
        /// <summary>
        /// 非线性度。
        /// </summary>
        public float FLinear
        {
            get
            {
                return fLinear;
            }
            set
            {
                if (fLinear != value)
                {
                    fLinear = value;
                    OnPropertyChanged("FLinear");
                }
            }
        }

        private float fSlow;
        /// <summary>
        /// 迟滞。
        /// </summary>
        public float FSlow
        {
            get
            {
                return fSlow;
            }
            set
            {
                if (fSlow != value)
                {
                    fSlow = value;
                    OnPropertyChanged("FSlow");
                }
            }
        }

        private float fRepeat;
        /// <summary>
        /// 重复性。
        /// </summary>
        public float FRepeat
        {
            get
            {
                return fRepeat;
            }
            set
            {
                if (fRepeat != value)
                {
                    fRepeat = value;
                    OnPropertyChanged("FRepeat");
                }
            }
        }

        private float fPrecision;
        /// <summary>
        /// 准确度。
        /// </summary>
        public float FPrecision
        {
            get
            {
                return fPrecision;
            }
            set
            {
                if (fPrecision != value)
                {
                    fPrecision = value;
                    OnPropertyChanged("FPrecision");
                }
            }
        }

        /// <summary>
        /// Holds the nominal pressure of each calibration point, filled by PressureView. The
        /// notification fires when a new list is assigned; later Add calls on the List&lt;float&gt;
        /// raise no events of their own.
        /// </summary>
        private List<float> adjustData;

        /// <summary>
        /// 计算得到校准数据。
        /// </summary>
        public List<float> AdjustData
        {
            get { return adjustData; }
            set
            {

                adjustData = value;
                OnPropertyChanged("AdjustData");

            }
        }


        /// <summary>
        /// Always notifies on assignment, but writes to single array elements raise nothing, so a
        /// new array must be assigned to refresh bindings.
        /// </summary>
        private float[] pressureData;

        /// <summary>
        /// 压力标定数据。
        /// </summary>
        public float[] PressureData
        {
            get { return pressureData; }
            set
            {

                pressureData = value;
                OnPropertyChanged("PressureData");

            }
        }
        #endregion

        #region 载荷标定参数

        /// <summary>
        /// Split from the chosen balance calibration file the same way as FilePath: this holds the
        /// directory without the trailing backslash, and BalanceFileName holds the name without
        /// extension.
        /// </summary>
        private string balanceFilePath;
        /// <summary>
        /// 天平校准数据存储路径。
        /// </summary>
        public string BalanceFilePath
        {
            get
            {
                return balanceFilePath;
            }
            set
            {
                if (balanceFilePath != value)
                {
                    balanceFilePath = value;
                    OnPropertyChanged("BalanceFilePath");
                }
            }
        }

        private string balanceFileName;
        /// <summary>
        /// 天平校准数据文件名。
        /// </summary>
        public string BalanceFileName
        {
            get
            {
                return balanceFileName;
            }
            set
            {
                if (balanceFileName != value)
                {
                    balanceFileName = value;
                    OnPropertyChanged("BalanceFileName");
                }
            }
        }

        /// <summary>
        /// Defaults to true like BisAdd and uses the same change-checked setter.
        /// </summary>
        private bool bisExpose = true;
        /// <summary>
        /// 是否原点矫正。
        /// </summary>
        public bool BisExpose
        {
            get
            {
                return bisExpose;
            }
            set
            {
                if (bisExpose != value)
                {
                    bisExpose = value;
                    OnPropertyChanged("BisExpose");
                }
            }
        }

        /// <summary>
        /// Alpha and Gama have no documentation of their own and follow the same change-checked
        /// float pattern as the pressure figures.
        /// </summary>
        private float alpha;

        public float Alpha
        {
            get { return alpha; }
            set
            {
                if (alpha!=value)
                {
                    alpha = value;
                    OnPropertyChanged("Alpha");
                }
            }
        }

        private float gama;

        public float Gama
        {
            get { return gama; }
            set
            {
                if (gama != value)
                {
                    gama = value;
                    OnPropertyChanged("Gama");
                }
            }
        }

        #endregion



    }
}
