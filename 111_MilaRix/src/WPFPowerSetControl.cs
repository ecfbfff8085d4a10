/*
 * Holds operator-set electrical limits for WPF binding. These are overload thresholds and, for
 * voltage and current, a lower and upper limit, a set value and a rate. IsBtnEnable controls a
 * button's enabled state. Every setter stores the value and raises PropertyChanged only when it
 * differs from the stored one. The class does no range checks, so the ordering of the limits is
 * left to whoever assigns them.
 */
namespace MilaRix
{
    /// <summary>
    /// 载荷设置
    /// </summary>
    public class WPFPowerSetControl : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// 电压过载值设置
        /// </summary>
        private float m_OverVoltage;
        /// <summary>
        /// Starts at 0, like every float here, until the first assignment; assigning 0 first raises
        /// no notification.
        /// </summary>
        public float OverVoltage
        {
            get { return m_OverVoltage; }
            set
            {
                // Exact float comparison: 5.0 then 5.0 again notifies once, while 5.0 then
                // 5.0000001 notifies twice.
                if (m_OverVoltage != value)
                {
                    m_OverVoltage = value;
                    OnPropertyChanged("OverVoltage");
                }
            }
        }

        /// <summary>
        /// 电流过载
        /// </summary>
        private float m_OverElectric;
        public float OverElectric
        {
            get { return m_OverElectric; }
            set
            {
                if (m_OverElectric != value)
                {
                    m_OverElectric = value;
                    OnPropertyChanged("OverElectric");
                }
            }
        }

        /// <summary>
        /// 功率过载值设置
        /// </summary>
        private float m_OverPower;
        public float OverPower
        {
            get { return m_OverPower; }
            set
            {
                if (m_OverPower != value)
                {
                    m_OverPower = value;
                    OnPropertyChanged("OverPower");
                }
            }
        }


        /// <summary>
        /// Backing field for IsBtnEnable; it is false by default, so a bound button starts disabled
        /// until a caller sets it to true.
        /// </summary>
        private bool m_IsEnable;

        public bool IsBtnEnable
        {
            get { return m_IsEnable; }
            set
            {
                if (m_IsEnable != value)
                {
                    m_IsEnable = value;
                    // The event name is the property name IsBtnEnable, not the field name, so
                    // bindings must use IsBtnEnable.
                    OnPropertyChanged("IsBtnEnable");
                }
            }
        }

        /// <summary>
        ///  电压过调区下限
        /// </summary>
        private float m_LowVoltage;
        /// <summary>
        /// Stored independently of UpVoltage: setting a lower limit above the upper one is accepted
        /// and notified like any other value.
        /// </summary>
        public float LowVoltage
        {
            get { return m_LowVoltage; }
            set
            {
                if (m_LowVoltage != value)
                {
                    m_LowVoltage = value;
                    OnPropertyChanged("LowVoltage");
                }
            }
        }


        /// <summary>
        /// 电压过调区上限
        /// </summary>
        private float m_UpVoltage;
        public float UpVoltage
        {
            get { return m_UpVoltage; }
            set
            {
                if (m_UpVoltage != value)
                {
                    m_UpVoltage = value;
                    OnPropertyChanged("UpVoltage");
                }
            }
        }

        /// <summary>
        /// 电压调定值
        /// </summary>
        private float m_SetVoltage;
        /// <summary>
        /// Nothing keeps the set value between LowVoltage and UpVoltage; each of the three notifies
        /// on its own.
        /// </summary>
        public float SetVoltage
        {
            get { return m_SetVoltage; }
            set
            {
                if (m_SetVoltage != value)
                {
                    m_SetVoltage = value;
                    OnPropertyChanged("SetVoltage");
                }
            }
        }


        /// <summary>
        ///  电压调周率
        /// </summary>
        private float m_VoltageSpeed;
        /// <summary>
        /// Plain float with no unit conversion; the bound view shows the value exactly as assigned.
        /// </summary>
        public float VoltageSpeed
        {
            get { return m_VoltageSpeed; }
            set
            {
                if (m_VoltageSpeed != value)
                {
                    m_VoltageSpeed = value;
                    OnPropertyChanged("VoltageSpeed");
                }
            }
        }

        /// <summary>
        /// 电流过调区下限
        /// </summary>
        private float m_LowElectric;
        /// <summary>
        /// Current limits mirror the voltage ones: LowElectric, UpElectric, SetElectric and
        /// ElectricSpeed each notify only on change.
        /// </summary>
        public float LowElectric
        {
            get { return m_LowElectric; }
            set
            {
                if (m_LowElectric != value)
                {
                    m_LowElectric = value;
                    OnPropertyChanged("LowElectric");
                }
            }
        }

        /// <summary>
        /// 电流过调区上限
        /// </summary>
        private float m_UpElectric;
        public float UpElectric
        {
            get { return m_UpElectric; }
            set
            {
                if (m_UpElectric != value)
                {
                    m_UpElectric = value;
                    OnPropertyChanged("UpElectric");
                }
            }
        }

        /// <summary>
        /// 电流设定值
        /// </summary>
        private float m_SetElectric;
        /// <summary>
        /// Like SetVoltage, this is not checked against its lower and upper limits.
        /// </summary>
        public float SetElectric
        {
            get { return m_SetElectric; }
            set
            {
                if (m_SetElectric != value)
                {
                    m_SetElectric = value;
                    OnPropertyChanged("SetElectric");
                }
            }
        }

        /// <summary>
        /// 电流调频率
        /// </summary>
        private float m_ElectricSpeed;
        public float ElectricSpeed
        {
            get { return m_ElectricSpeed; }
            set
            {
                if (m_ElectricSpeed != value)
                {
                    m_ElectricSpeed = value;
                    OnPropertyChanged("ElectricSpeed");
                }
            }
        }


        /// <summary>
        /// One event carries changes for all ten properties; handlers tell them apart by
        /// PropertyName.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Creates a new event-args object per change and does nothing when no handler is attached.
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
