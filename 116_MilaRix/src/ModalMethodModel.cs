/*
 * Represents one selectable modal-method choice, holding a display name and a ModalMethod value,
 * and raises a property-change notification on each real change. IsSelected and the public
 * InternalIsSelected read and write one shared flag. Only IsSelected calls the callback supplied
 * at construction.
 */
using ObdeVio;
using PelviFen;
using System;

namespace MilaRix
{
    public class ModalMethodModel : NotifyPropertyChanged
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
                    // The callback runs before OnPropertyChanged, so it sees the new flag while
                    // bindings still show the old value. It fires only when the flag turns true
                    // and the callback is not null.
                    if (value)
                    {
                        if(m_SelectedChanged!=null)
                        {
                            m_SelectedChanged(this);
                        }
                    }

                    OnPropertyChanged("IsSelected");

                }
            }
        }

        public bool InternalIsSelected
        {
            get { return m_IsSelected; }
            set
            {
                if (m_IsSelected != value)
                {
                    m_IsSelected = value;
                    // Changes the flag and notifies under the IsSelected name, without invoking
                    // the callback.
                    OnPropertyChanged("IsSelected");

                }
            }
        }
        private ModalMethod m_Method;
        /// <summary>
        /// 类型
        /// </summary>
        public ModalMethod Method
        {
            get { return m_Method; }
            set
            {
                if(m_Method!=value)
                {
                    m_Method=value;
                    OnPropertyChanged("Method");
                }
            }
        }

        private Action<ModalMethodModel> m_SelectedChanged;

        public ModalMethodModel(string name, ModalMethod method, bool isSelected, Action<ModalMethodModel> selectedChanged)
        {
            // Fields are assigned directly, so no notification or callback fires during
            // construction, whatever isSelected is.
            m_Name = name;
            m_Method=method;
            m_IsSelected = isSelected;
            m_SelectedChanged=selectedChanged;
        }

    }
}
