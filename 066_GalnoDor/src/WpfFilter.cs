/*
 * View model for one filter option. It fixes the filter type and a localized display name at
 * construction and exposes an item list for the values that filter can take. It raises
 * PropertyChanged when its visibility changes, so bound controls show or hide it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using ObdeVio;
using FenbeVel;

namespace GalnoDor
{
    /// <summary>
    /// Wpf的过滤器
    /// </summary>
    class WpfFilter : INotifyPropertyChanged
    {
        private FilterType _FilterType;
        private string _FilterName;
        private bool _IsVisible;
        public FilterType FilterType
        {
            get { return _FilterType; }
        }
        public string FilterName
        {
            get { return _FilterName; }
        }
        public bool IsVisible
        {
            get { return _IsVisible; }
            set {
                // Only IsVisible raises PropertyChanged; FilterType and FilterName cannot change
                // after construction.
                _IsVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }
        public ObservableCollection<string> Items
        {
            // Setting Items itself raises no notification; adding or removing values inside the
            // ObservableCollection notifies on its own.
            get;set;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="filterType">过滤器类型</param>
        /// <param name="isVisible">是否可视化</param>
        public WpfFilter(FilterType filterType, bool isVisible = true)
        {
            _FilterType = filterType;
            _IsVisible = isVisible;
            // A filter type not listed below gets an empty name.
            String filterName = "";
            switch (filterType)
            {
                case FilterType.MachineId:
                    {
                        // Each name is read from the language text table once, here, so a later
                        // language change does not update it.
                        filterName = ObdeVio.MultiLanguage.GetText((int)TextId.enMachine);
                    }
                    break;
                case FilterType.MeasureType:
                    {
                        filterName = ObdeVio.MultiLanguage.GetText((int)TextId.enMeasureType);
                    }
                    break;
                case FilterType.MeterageType:
                    {
                        filterName = ObdeVio.MultiLanguage.GetText((int)TextId.enRange);
                    }
                    break;
                case FilterType.YBHType:
                    {
                        filterName = ObdeVio.MultiLanguage.GetText((int)TextId.em_TransAna_YBHType);
                    }
                    break;
                case FilterType.CustomChnType:
                    {
                        filterName = ObdeVio.MultiLanguage.GetText((int)TextId.em_TransAna_CustomChnType);
                    }
                    break;
                case FilterType.PointPosition:
                    {
                        filterName = ObdeVio.MultiLanguage.GetText((int)TextId.em_TransAna_PointPosition);
                    }
                    break;
            }
            _FilterName = filterName;
            Items = new ObservableCollection<string>();
        }

        public void OnPropertyChanged(string propertyName)
        {
            // Copies the handler to a local so a subscriber removed between the null check and the
            // call cannot cause a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
