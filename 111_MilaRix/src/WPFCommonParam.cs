/*
 * Holds seven status values as strings for data binding, each starting at "0". Every setter stores
 * the value and raises PropertyChanged with the property's name only when the new string differs
 * from the stored one, so bound views refresh only on real changes.
 */
using System.ComponentModel;

namespace MilaRix
{
    /// <summary>
    /// 实验核查用共通参数
    /// </summary>
    public class WPFCommonParam : INotifyPropertyChanged
    {
        public string CurrentVoltage
        {
            get { return m_CurrentVoltage; } 
            set 
            {
                // Strings compare by content here, so assigning the same text again raises no
                // event.
                if (m_CurrentVoltage != value)
                {
                    m_CurrentVoltage = value;
                    OnPropertyChanged("CurrentVoltage");
                }
            }
        }

        public string CurrentElectric
        {
            get { return m_CurrentElectric; }
            set
            {
                if (m_CurrentElectric != value)
                {
                    m_CurrentElectric = value;
                    OnPropertyChanged("CurrentElectric");
                }
            }
        }

        public string PBZ40RunTime
        {
            get { return m_PBZ40RunTime; }
            set
            {
                if (m_PBZ40RunTime != value)
                {
                    m_PBZ40RunTime = value;
                    OnPropertyChanged("PBZ40RunTime");
                }
            }
        }

        /// <summary>
        /// 步骤
        /// </summary>
        public string CurrentStepNum
        {
            get { return m_CurrentStepNum; }
            set
            {
                if (m_CurrentStepNum != value)
                {
                    m_CurrentStepNum = value;
                    OnPropertyChanged("CurrentStepNum");
                }
            }
        }

        /// <summary>
        /// 循环次数
        /// </summary>
        public string CurrentCycleCount
        {
            get { return m_CurrentCycleCount; }
            set
            {
                if (m_CurrentCycleCount != value)
                {
                    m_CurrentCycleCount = value;
                    OnPropertyChanged("CurrentCycleCount");
                }
            }
        }


        public string CurrentTemp
        {
            get { return m_CurrentTemp; }
            set
            {
                if (m_CurrentTemp != value)
                {
                    m_CurrentTemp = value;
                    OnPropertyChanged("CurrentTemp");
                }
            }
        }

        public string CurrentTemporShidu
        {
            get { return m_CurrentTemporShidu; }
            set
            {
                if (m_CurrentTemporShidu != value)
                {
                    m_CurrentTemporShidu = value;
                    OnPropertyChanged("CurrentTemporShidu");
                }
            }
        }
        private string m_CurrentVoltage = "0";
        private string m_CurrentElectric = "0";
        private string m_PBZ40RunTime = "0";
        private string m_CurrentStepNum = "0";
        private string m_CurrentCycleCount = "0";
        private string m_CurrentTemp = "0";
        private string m_CurrentTemporShidu = "0";
        /// <summary>
        /// Raised synchronously on whichever thread calls a setter; the name passed must match the
        /// property name for bindings to react.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        
        //trigger PropertyChanged event
        private void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local first keeps the null check and the call on the same
            // instance, even if a handler is removed between them.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                // A new args object is created for each change, with this instance as the sender.
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
