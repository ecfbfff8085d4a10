/*
 * Holds one sensor row for list binding. Every property except SensorID raises PropertyChanged
 * when set, so bound views refresh. Each instance takes a row ID from a static counter on its
 * first read of ID, unless an ID was assigned earlier. Setting CoeffTypeName switches which of the
 * two edit flags is on, so the view enables either the K/B coefficients or Transfor.
 */
using System;
using System.ComponentModel;

/// <summary>
/// 传感器的实体类，用于ListView的绑定
/// </summary>
namespace ParamSetup
{
    public class SensorEntity : INotifyPropertyChanged
    {
        //作为一行内容的标识保存，一行唯一的标志
        public static int index = 1;
        /// <summary>
        /// Zero marks an ID that has not been drawn yet.
        /// </summary>
        private int id = 0;
        public event PropertyChangedEventHandler PropertyChanged;

        public SensorEntity()
        {
  
        }

        #region 字段

        //传感器（在sensor表中的ID, ID = SensorID）
        public Int16 SensorID { get; set; }
        
        public int ID
        {
            get { 
                // The first read with id still 0 takes the current counter value and advances the
                // counter; reads on three fresh instances give 1, 2 and 3. Setting ID to 0 makes
                // the next read draw a new number. Setting any other value leaves the counter
                // unchanged.
                if(id == 0) id = index++; 
                return id; 
            }
            set { id = value; OnPropertyChanged("ID");}
        }

        private String _meterage;
        public String Meterage
        {
            get { return _meterage; }
            set { _meterage = value; OnPropertyChanged("Meterage");}
        }

        private String _unit;
        public String Unit
        {
            get { return _unit; }
            set { _unit = value; OnPropertyChanged("Unit"); }
        }

        private String _sensorType;
        public String SensorType
        {
            get { return _sensorType; }
            set { _sensorType = value; OnPropertyChanged("SensorType");}
        }

        private String _sensorModel;
        public String SensorModel
        {
            get { return _sensorModel; }
            set { _sensorModel = value; OnPropertyChanged("SensorModel"); }
        }

        private String _serialNumber;
        public String SerialNumber
        {
            get 
            {
                return _serialNumber;
            }
            set 
            { 
                _serialNumber = value; 
                OnPropertyChanged("SerialNumber");
            }
        }

        /// <summary>
        /// Starts at 1 rather than 0.
        /// </summary>
        private double _transfor = 1;
        public double Transfor
        {
            get { return _transfor; }
            set { _transfor = value; OnPropertyChanged("Transfor");}
        }

        private float m_KCoief;
        public float KCoief
        {
            get { return m_KCoief; }
            set { m_KCoief = value; OnPropertyChanged("KCoief"); }
        }

        private float m_BCoief;
        public float BCoief
        {
            get { return m_BCoief; }
            set { m_BCoief = value; OnPropertyChanged("BCoief"); }
        }

        private string m_CoeffTypeName;
        /// <summary>
        /// K/B or 转换因子
        /// </summary>
        public string CoeffTypeName
        {
            get { return m_CoeffTypeName; }
            set 
            { 
                m_CoeffTypeName = value;
                // Only the localized text 7166 enables K/B editing. Any other value, null
                // included, enables Transfor editing instead. Both flag notifications fire before
                // the notification for CoeffTypeName.
                if (value == ObdeVio.MultiLanguage.GetText(7166))//"K/B"
                {
                    IsKBCanEdit = true;
                    IsTransforCanEdit = false;
                }
                else
                {
                    IsKBCanEdit = false;
                    IsTransforCanEdit = true;
                }
                OnPropertyChanged("CoeffTypeName"); 
            }
        }

        private bool m_IsKBCanEdit;
        public bool IsKBCanEdit
        {
            get { return m_IsKBCanEdit; }
            set { m_IsKBCanEdit = value; OnPropertyChanged("IsKBCanEdit"); }
        }

        private bool m_IsTransforCanEdit;
        public bool IsTransforCanEdit
        {
            get { return m_IsTransforCanEdit; }
            set { m_IsTransforCanEdit = value; OnPropertyChanged("IsTransforCanEdit"); }
        }

        private void OnPropertyChanged(String name)
        {
            // The null check avoids an exception when nothing has subscribed yet.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion //字段

        /// <summary>
        /// 转换成有关传感器的显示。
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns SerialNumber, which is null until one is set, so a list that shows the
            // entity directly displays its serial number.
            return this.SerialNumber;
        }



    }//class
}
