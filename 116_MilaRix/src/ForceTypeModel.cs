/*
 * Represents one selectable force-type choice, holding a display name and a ForceType value, and
 * raises a property-change notification on each real change. Setting IsSelected to true also calls
 * the callback given to the constructor. InternalIsSelected changes the same flag and raises the
 * same notification without calling that callback.
 */
using ObdeVio;
using PelviFen;
using System;

namespace MilaRix
{
    /// <summary>
    /// 输入力类型
    /// </summary>
    public class ForceTypeModel : NotifyPropertyChanged
    {
        private string m_Name;
        /// <summary>
        /// 显示名称
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set
            {
                if(m_Name!=value)
                {
                    m_Name=value;
                    OnPropertyChanged("Name");
                }
            }
        }

        private bool m_IsSelected;

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                if(m_IsSelected!=value)
                {
                    m_IsSelected=value;
                    OnPropertyChanged("IsSelected");
                    // The callback runs only when the flag turns true, and only after the
                    // notification. Clearing the flag calls nothing, and a null callback is
                    // skipped.
                    if (value && m_SelectedChanged != null)
                    {
                        m_SelectedChanged(this);
                    }
                   
                }
            }
        }

        internal bool InternalIsSelected
        {
            get { return m_IsSelected; }
            set
            {
                if (m_IsSelected != value)
                {
                    m_IsSelected = value;
                    // The notification uses the IsSelected name, not InternalIsSelected, so
                    // bindings on IsSelected still refresh after an internal change.
                    OnPropertyChanged("IsSelected");
                }
            }
        }
        private ForceType m_ForceType;
        /// <summary>
        /// 类型
        /// </summary>
        public ForceType ForceType
        {
            get { return m_ForceType; }
            set
            {
                if(m_ForceType!=value)
                {
                    m_ForceType=value;
                    OnPropertyChanged("ForceType");
                }
            }
        }

        private Action<ForceTypeModel> m_SelectedChanged;

        public ForceTypeModel(string name, ForceType forceType, bool isSelected, Action<ForceTypeModel> selectedChanged)
        {
            // Fields are set directly, so construction raises no notification and never calls the
            // callback, even when isSelected is true.
            m_Name = name;
            m_ForceType=forceType;
            m_IsSelected = isSelected;
            m_SelectedChanged=selectedChanged;
        }

    }
}
