/*
 * Bindable view models for calibration settings: a list of frequency points and two lists of
 * amplitude values, one linear and one shock. Each container copies the items from the core list
 * passed to its constructor into an ObservableCollection. Every property setter raises
 * OnPropertyChanged so bound views refresh. The copies are detached: nothing here writes edits
 * back to the source items.
 */
using ObdeVio;
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace CalibrateSystem
{
    #region--频率参数
    public class CalibrateFreqParam : NotifyPropertyChanged
    {
        //频率点列表
        private ObservableCollection<CalibrationFreq> calibrationFreqList = new ObservableCollection<CalibrationFreq>();

        /// <summary>
        /// Replacing the whole collection raises a change for this property. Adding or removing
        /// items is reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<CalibrationFreq> CalibrationFreqList
        {
            get { return calibrationFreqList; }
            set
            {
                calibrationFreqList = value;
                OnPropertyChanged("CalibrationFreqList");
            }
        }

        /// <summary>
        /// Builds one CalibrationFreq per source item, in list order. An empty list gives an empty
        /// collection; a null list throws when the foreach enumerates it.
        /// </summary>
        public CalibrateFreqParam(List<CalibrateFreqItem> lstItem)
        {
            calibrationFreqList.Clear();
            foreach (CalibrateFreqItem item in lstItem)
            {
                CalibrationFreq freq = new CalibrationFreq();
                freq.Id = item.GetId();
                freq.Freq = item.GetFreq();
                // The boolean use flag is stored as an int, 1 for used and 0 for unused, which is
                // the value GetUsedFreqList tests.
                freq.IsUse = item.GetIsUse() ? 1 : 0;
                freq.Amplitude = item.GetMage();
                calibrationFreqList.Add(freq);
            }
        }

        /// <summary>
        /// 返回,选中的频率
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<CalibrationFreq> GetUsedFreqList()
        {
            // Returns a new collection holding the same CalibrationFreq objects whose IsUse is 1,
            // in their original order; for example, flags 1, 0, 1 yield the first and third items.
            // Editing a returned item also changes it in CalibrationFreqList, but adding to or
            // removing from the result does not.
            ObservableCollection<CalibrationFreq> result = new ObservableCollection<CalibrationFreq>();
            foreach (CalibrationFreq item in CalibrationFreqList)
            {
                // Only exactly 1 counts as used. Any other value is skipped, not just 0.
                if (item.IsUse == 1)
                {
                    result.Add(item);
                }
            }
            return result;
        }

    }

    /// <summary>
    /// 校准频率传感器参数
    /// </summary>
    public class CalibrationFreq : NotifyPropertyChanged
    {
        #region--属性

        //索引
        private int id;

        public int Id
        {
            get { return id; }
            set
            {
                id = value;
                OnPropertyChanged("Id");
            }
        }

        //频率
        private float freq;

        public float Freq
        {
            get { return freq; }
            set
            {
                freq = value;
                OnPropertyChanged("Freq");
            }
        }

        //幅值
        private float amplitude;

        public float Amplitude
        {
            get { return amplitude; }
            set
            {
                amplitude = value;
                OnPropertyChanged("Amplitude");
            }
        }

        //使用
        private int isUse;

        /// <summary>
        /// The constructor only ever sets this to 0 or 1; GetUsedFreqList selects the items holding
        /// 1.
        /// </summary>
        public int IsUse
        {
            get { return isUse; }
            set
            {
                isUse = value;
                OnPropertyChanged("IsUse");
            }
        }


        #endregion--属性
    }
    #endregion--频率参数

    #region--线性加速度

    /// <summary>
    /// 线性加速度参数列表
    /// </summary>
    public class LineMageParam : NotifyPropertyChanged
    {
        /// <summary>
        /// 线性加速度参数列表
        /// </summary>
        private ObservableCollection<AmplitudeParam> linearAmplitudeList = new ObservableCollection<AmplitudeParam>();

        public ObservableCollection<AmplitudeParam> LinearAmplitudeList
        {
            get { return linearAmplitudeList; }
            set
            {
                linearAmplitudeList = value;
                OnPropertyChanged("LinearAmplitudeList");
            }
        }

        /// <summary>
        /// Copies each LineMageItem's id and its two values into a new AmplitudeParam, keeping list
        /// order. A null list throws during the foreach.
        /// </summary>
        public LineMageParam(List<LineMageItem> lstItem)
        {
            linearAmplitudeList.Clear();
            foreach (LineMageItem item in lstItem)
            {
                AmplitudeParam mage = new AmplitudeParam();
                mage.Id = item.GetId();
                // M takes the GetMs2Value result and G the GetGValue result.
                mage.M = item.GetMs2Value();
                mage.G = item.GetGValue();
                linearAmplitudeList.Add(mage);
            }
        }

    }
    #endregion--线性加速度

    #region--冲击加速度

    /// <summary>
    /// 冲击加速度参数列表
    /// </summary>
    public class ShockMageParam : NotifyPropertyChanged
    {
        /// <summary>
        /// 冲击加速度参数列表
        /// </summary>
        private ObservableCollection<AmplitudeParam> shockMageList = new ObservableCollection<AmplitudeParam>();

        public ObservableCollection<AmplitudeParam> ShockMageList
        {
            get { return shockMageList; }
            set
            {
                shockMageList = value;
                OnPropertyChanged("ShockMageList");
            }
        }

        /// <summary>
        /// Same mapping as LineMageParam, fed from ShockMageItem instead.
        /// </summary>
        public ShockMageParam(List<ShockMageItem> lstItem)
        {
            shockMageList.Clear();
            foreach (ShockMageItem item in lstItem)
            {
                AmplitudeParam mage = new AmplitudeParam();
                mage.Id = item.GetId();
                mage.M = item.GetMs2Value();
                mage.G = item.GetGValue();
                shockMageList.Add(mage);
            }
        }

    }
    #endregion--冲击加速度

    /// <summary>
    /// 幅值参数
    /// </summary>
    public class AmplitudeParam : NotifyPropertyChanged
    {
        #region---属性

        //索引
        private int id;

        /// <summary>
        /// Shared by both the linear and shock lists; each setter notifies bound views.
        /// </summary>
        public int Id
        {
            get { return id; }
            set
            {
                id = value;
                OnPropertyChanged("Id");
            }
        }

        //幅值
        private float m;

        public float M
        {
            get { return m; }
            set
            {
                m = value;
                OnPropertyChanged("M");
            }
        }


        private float g;

        public float G
        {
            get { return g; }
            set
            {
                g = value;
                OnPropertyChanged("G");
            }
        }

        #endregion---属性
    }
}
