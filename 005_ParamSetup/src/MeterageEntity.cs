/*
 * Bindable record for one range entry: string fields for the range id, range, unit, measure type
 * and EU, plus a sensor Guid. Every setter except SensorID raises PropertyChanged with its own
 * property name. ID is given a number lazily, from a static counter, the first time it is read
 * while still 0.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ParamSetup
{
    //设备量程实体类
    public class MeterageEntity : INotifyPropertyChanged
    {
        public MeterageEntity()
        {
        }

        int id;
        /// <summary>
        /// The counter is static, so it is shared by every instance and keeps counting across all
        /// entities created in the process.
        /// </summary>
        public static int index = 1;
        public Guid SensorID { get; set; }

        public int ID
        {
            get
            {
                // Example: with the counter at 1, the first entity whose ID is read gets 1 and the
                // next one gets 2. Setting ID to 0 makes the next read draw a new number. The lazy
                // assignment raises no PropertyChanged.
                if (id == 0)
                {
                    id = index++;
                }
                return id;
            }
            set
            {
                id = value;
                this.OnPropertyChanged("ID");
            }
        }

        string meterage_id;
        public string Meterage_ID
        {
            get
            {
                return meterage_id;
            }
            set
            {
                meterage_id = value;
                OnPropertyChanged("Meterage_ID");
            }
        }

        string _meterage;
        public string Meterage
        {
            get { return _meterage; }
            set
            {
                _meterage = value;
                OnPropertyChanged("Meterage");
            }
        }

        string default_unit;
        public string Unit
        {
            get { return default_unit; }
            set
            {
                default_unit = value;
                OnPropertyChanged("Unit");
            }
        }

        string messure_type;
        public string MeasureType
        {
            get { return messure_type; }
            set
            {
                messure_type = value;
                OnPropertyChanged("MeasureType");
            }
        }

        string eu;
        public string EU
        {
            get
            {
                return eu;
            }
            set
            {
                eu = value;
                OnPropertyChanged("EU");
            }
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            // This check lets the setters run when nothing is bound to the entity.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

    }
}
