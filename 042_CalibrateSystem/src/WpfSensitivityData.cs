/*
 * Turns a list of SensitivityData into numbered StandardSensorSensitivityData rows in an
 * observable collection for binding. Calling Init again rebuilds the rows from new data.
 */
using ObdeVio;
using System.Collections.Generic;
using System.Windows.Controls;

namespace CalibrateSystem
{
    public class WpfSensitivityData : NotifyPropertyChanged
    {
        private System.Collections.ObjectModel.ObservableCollection<StandardSensorSensitivityData> sensitivityDataList = new System.Collections.ObjectModel.ObservableCollection<StandardSensorSensitivityData>();
        public System.Collections.ObjectModel.ObservableCollection<StandardSensorSensitivityData> SensitivityDataList
        {
            get
            {
                return this.sensitivityDataList;
            }
            set
            {
                // Replacing the collection raises SensitivityDataList so bindings switch to the
                // new object; Init, RemoveData and Dispose then act on that object.
                this.sensitivityDataList = value;
                base.OnPropertyChanged("SensitivityDataList");
            }
        }

        public WpfSensitivityData(List<SensitivityData> lstItem)
        {
            Init(lstItem);
        }

        public void Init(List<SensitivityData> lstItem)
        {
            // Clears in place so bound views see the old rows go; ids restart at 1 and follow
            // input order.
            Dispose();

            int index = 1;
            StandardSensorSensitivityData item;
            foreach (SensitivityData info in lstItem)
            {
                item = new StandardSensorSensitivityData();

                
                item.Id = index;
                item.Freq = info.GetFreq();
                item.Sensitivity = info.GetSensitivity();

                item.SensiData = info;


                sensitivityDataList.Add(item);
                index++;
            }
        }

        public void RemoveData(StandardSensorSensitivityData item)
        {
            // Removes only the row; the SensitivityData it refers to and the remaining ids are
            // left as they are.
            sensitivityDataList.Remove(item);
        }

        public void Dispose()
        {
            sensitivityDataList.Clear();
        }
    }
}
