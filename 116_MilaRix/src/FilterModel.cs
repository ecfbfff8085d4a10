/*
 * Bindable filter entry with a type name and a selection flag. Changing IsSelected first runs the
 * callback given at construction with this entry, and then raises the change notification. Values
 * passed to the constructor are stored directly, so construction runs neither the callback nor any
 * notification.
 */
using System;
using ObdeVio;

namespace MilaRix
{
    public class FilterModel : NotifyPropertyChanged
    {
        public FilterModel(Action<FilterModel> filter, string typename, bool isSelected)
        {
            m_Filter = filter;
            m_TypeName = typename;
            m_IsSelected = isSelected;
        }

        public string TypeName
        {
            get { return m_TypeName; }
            set
            {
                if (m_TypeName != value)
                {
                    m_TypeName = value;
                    OnPropertyChanged("TypeName");
                }
            }
        }

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                if (m_IsSelected != value)
                {
                    m_IsSelected = value;
                    if (m_Filter != null)
                    {
                        // The callback runs before OnPropertyChanged and only on a real change, so
                        // setting the same value twice filters once.
                        m_Filter(this);
                    }
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        private string m_TypeName;

        private Action<FilterModel> m_Filter;

        private bool m_IsSelected;
    }
}
