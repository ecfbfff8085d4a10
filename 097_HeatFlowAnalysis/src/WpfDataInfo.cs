/*
 * Holds the row data bound to a WPF list: one WpfDataInfo per channel, each with one SignalValue
 * per run. Setters of the text properties raise PropertyChanged with their own name so bound cells
 * refresh, while the auto-properties and plain fields change silently. ResetSignalValue rebuilds
 * the per-run cells when the run list changes, and Sort orders the rows by Index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Algorithm;

namespace HeatFlowAnalysis
{
    /// <summary>
    /// View model for one channel row. Only ChnName, Description, AvgValue, VirValue and CalValue
    /// notify bindings when set.
    /// </summary>
    public class WpfDataInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// 索引
        /// </summary>
        public int Index
        {
            get;
            set;
        }

        public float SumValue
        {
            get;
            set;
        }



        public SignalInfo SignalInfo
        {
            get;
            set;
        }

        /// <summary>
        /// info must be non-null, because its Name and Detail are read directly. The collection is
        /// created before ResetSignalValue fills it.
        /// </summary>
        public WpfDataInfo(SignalInfo info,List<Algorithm.SignalInfo> lstRunInfo,int index)
        {
            this.Index = index;
            this.SignalInfo = info;
            this.ChnName = info.Name;
            this.Description = info.Detail;
            this.SignalValues = new ObservableCollection<SignalValue>();
            ResetSignalValue(lstRunInfo);
        }

        /// <summary>
        /// Clears and refills the cells, so afterwards the cell count equals lstRunInfo.Count and
        /// cell i belongs to run i. lstRunInfo must be non-null. For three runs, three SignalValue
        /// cells with empty text result.
        /// </summary>
        public void ResetSignalValue(List<Algorithm.SignalInfo> lstRunInfo)
        {
            this.SignalValues.Clear();
            for (int i = 0; i < lstRunInfo.Count; i++)
            {
                this.SignalValues.Add(new SignalValue(lstRunInfo[i]));
            }
        }

        private string _ChnName;
        /// <summary>
        /// 通道名称
        /// </summary>
        public string ChnName
        {
            get
            {
                return this._ChnName;
            }
            set
            {
                _ChnName = value;
                OnPropertyChanged("ChnName");
            }
        }

        private string _Description;
        /// <summary>
        /// 详细描述
        /// </summary>
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
                OnPropertyChanged("Description");
            }
        }

        public ObservableCollection<SignalValue> SignalValues
        {
            get;
            set;
        }

        private string _AvgValue;
        /// <summary>
        /// 平均分布系数
        /// </summary>
        public string AvgValue
        {
            get
            {
                return this._AvgValue;
            }
            set
            {
                _AvgValue = value;
                OnPropertyChanged("AvgValue");
            }
        }


        private string _VirValue;
        /// <summary>
        /// 发动机热流
        /// </summary>
        public string VirValue
        {
            get
            {
                return this._VirValue;
            }
            set
            {
                _VirValue = value;
                OnPropertyChanged("VirValue");
            }
        }

        private string _CalValue;
        /// <summary>
        /// 计算热流
        /// </summary>
        public string CalValue
        {
            get
            {
                return this._CalValue;
            }
            set
            {
                _CalValue = value;
                OnPropertyChanged("CalValue");
            }
        }



        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sends nothing when no handler is attached. The name must match the bound property name
        /// exactly for the binding to refresh.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        /// <summary>
        /// 用于列表排序
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static int Sort(WpfDataInfo first, WpfDataInfo second)
        {
            if (first.Index > second.Index)
            {
                return 1;
            }
            else if (first.Index == second.Index)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        } 
    }

    /// <summary>
    /// One cell of a row. Only Value notifies bindings; NumValue and SignalInfo are plain fields
    /// whose changes raise no notification.
    /// </summary>
    public class SignalValue : INotifyPropertyChanged
    {
        public Algorithm.SignalInfo SignalInfo;
        public float NumValue;

        private string _Value;
        public string Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                // Raises PropertyChanged on every assignment, even when the text is unchanged.
                this._Value = value;
                this.OnPropertyChanged("Value");
            }
        }

        public SignalValue(Algorithm.SignalInfo info)
        {
            // A null info leaves SignalInfo null rather than failing.
            if (info != null)
            {
                this.SignalInfo = info;   
            }
        }

        #region INotifyPropertyChanged 成员

        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;


        #endregion

    }
}
