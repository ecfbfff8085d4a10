/*
 * Holds live electrical readings for WPF binding: voltage, current and power values, plus an
 * overload flag for each. A value setter raises PropertyChanged only when the new value differs.
 * The overload flags raise no notification of their own. Instead, each flag switches its matching
 * brush between green (flag 0) and red (any other value), and the brush setter raises the
 * notification that bound views see.
 */
using System.Windows.Media;

namespace MilaRix
{
    /// <summary>
    /// 载荷状态
    /// </summary>
    public class WPFPowerReadControl : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The equality check in each float setter suppresses repeat notifications. NaN never
        /// equals itself, so setting NaN notifies on every assignment.
        /// </summary>
        private float m_CurrentVoltage;
        public float CurrentVoltage
        {
            get { return m_CurrentVoltage; }
            set
            {
                if (m_CurrentVoltage != value)
                {
                    m_CurrentVoltage = value;
                    OnPropertyChanged("CurrentVoltage");
                }
            }
        }
        private float m_CurrentElectric;
        public float CurrentElectric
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

        private float m_CurrentPower;
        public float CurrentPower
        {
            get { return m_CurrentPower; }
            set
            {
                if (m_CurrentPower != value)
                {
                    m_CurrentPower = value;
                    OnPropertyChanged("CurrentPower");
                }
            }
        }

        /// <summary>
        /// Bind to FillVoltageBrush rather than this flag: changing the flag raises no
        /// PropertyChanged event for IsOverVoltage.
        /// </summary>
        private int m_IsOverVoltage;
        public int IsOverVoltage
        {
            get { return m_IsOverVoltage; }
            set
            {
                if (m_IsOverVoltage != value)
                {
                    m_IsOverVoltage = value;
                    // Only 0 means normal; 1, −1 or any other nonzero value turns the brush red.
                    if (value == 0)
                    {
                        FillVoltageBrush = Brushes.Green;
                    }
                    else
                    {
                        FillVoltageBrush = Brushes.Red;
                    }
                }

            }
        }

        /// <summary>
        /// Same rule as the voltage flag: 0 gives a green FillElectricBrush, any other value red.
        /// </summary>
        private int m_IsOverElectric;
        public int IsOverElectric
        {
            get { return m_IsOverElectric; }
            set
            {
                if (m_IsOverElectric != value)
                {
                    m_IsOverElectric = value;
                    if (value == 0)
                    {
                        FillElectricBrush = Brushes.Green;
                    }
                    else
                    {
                        FillElectricBrush = Brushes.Red;
                    }
                }


            }
        }

        /// <summary>
        /// Same rule for power: 0 gives a green FillPowerBrush, any other value red.
        /// </summary>
        private int m_IsOverPower;
        public int IsOverPower
        {
            get { return m_IsOverPower; }
            set
            {
                if (m_IsOverPower != value)
                {
                    m_IsOverPower = value;
                    if (value == 0)
                    {
                        FillPowerBrush = Brushes.Green;
                    }
                    else
                    {
                        FillPowerBrush = Brushes.Red;
                    }
                }


            }
        }


        /// <summary>
        /// Starts green to match the flags' default of 0, so no brush change is needed until a flag
        /// first becomes nonzero.
        /// </summary>
        private Brush m_VoltageBrush = Brushes.Green;
        public Brush FillVoltageBrush
        {
            get { return m_VoltageBrush; }
            set
            {
                // Brushes are compared by reference, so assigning the brush already held raises no
                // notification.
                if (this.m_VoltageBrush != value)
                {
                    m_VoltageBrush = value;
                    OnPropertyChanged("FillVoltageBrush");
                }
            }
        }
        private Brush m_ElectricBrush = Brushes.Green;
        public Brush FillElectricBrush
        {
            get { return m_ElectricBrush; }
            set
            {
                if (this.m_ElectricBrush != value)
                {
                    m_ElectricBrush = value;
                    OnPropertyChanged("FillElectricBrush");
                }
            }
        }
        private Brush m_PowerBrush = Brushes.Green;
        public Brush FillPowerBrush
        {
            get { return m_PowerBrush; }
            set
            {
                if (this.m_PowerBrush != value)
                {
                    m_PowerBrush = value;
                    OnPropertyChanged("FillPowerBrush");
                }
            }
        }


        /// <summary>
        /// Raised with the property name as a string, which must match the binding path in the view
        /// exactly.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called only from setters after a value has actually changed; does nothing when no
        /// handler is attached.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }
    }
}
