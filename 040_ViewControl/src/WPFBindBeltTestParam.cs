/*
 * Bindable belt test settings: belt count, measuring point count, class count, unit, type and
 * date. Each setter stores its value and raises PropertyChanged with its own name, even when the
 * value is unchanged. No validation is done here, so zero or negative counts pass through as
 * given.
 */
using System.ComponentModel;

namespace ViewControl
{
    public class WPFBindBeltTestParam : INotifyPropertyChanged
    {
        private int bindBeltNumber; //包带数量
        public int BindBeltNumber
        {
            get { return bindBeltNumber; }
            set
            {
                bindBeltNumber = value;
                // The literal name passed here must match the property name, or bindings to it
                // will not refresh.
                OnPropertyChanged("BindBeltNumber");
            }
        }

        private int measPointsCount;
        public int MeasPointsCount
        {
            get { return measPointsCount; }
            set
            {
                measPointsCount = value;
                OnPropertyChanged("MeasPointsCount");
            }
        }

        private int calibrationClass;
        public int CalibrationClass
        {
            get { return calibrationClass; }
            set
            {
                calibrationClass = value;
                OnPropertyChanged("CalibrationClass");
            }
        }
        private string cUnit;
        public string CUnit
        {
            get { return cUnit; }
            set
            {
                cUnit = value;
                OnPropertyChanged("CUnit");
            }
        }

        /// <summary>
        /// Backing field for MeasType; the int is stored as given, with no range check.
        /// </summary>
        private int nMeasType;
        public int MeasType
        {
            get { return nMeasType; }
            set
            {
                nMeasType = value;
                OnPropertyChanged("MeasType");
            }
        }

        /// <summary>
        /// The date is kept as a string; no parsing or format check happens here.
        /// </summary>
        private string cCalibrationDate;
        public string CalibrationDate
        {
            get { return cCalibrationDate; }
            set
            {
                cCalibrationDate = value;
                OnPropertyChanged("CalibrationDate");
            }
        }



        #region INotifyPropertyChanged 成员
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
