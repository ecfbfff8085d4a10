/*
 * Turns a list of PhaseData into numbered StandardSensorPhaseData rows held in an observable
 * collection for binding. Init can be called again to rebuild the rows from new data.
 */
using ObdeVio;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace CalibrateSystem
{
    public class WpfPhaseData : NotifyPropertyChanged
    {
        private ObservableCollection<StandardSensorPhaseData> phaseDataList = new ObservableCollection<StandardSensorPhaseData>();
        public ObservableCollection<StandardSensorPhaseData> PhaseDataList
        {
            get { return phaseDataList; }
            set 
            { 
                phaseDataList = value;
                OnPropertyChanged("PhaseDataList");
            }
        }

        public WpfPhaseData(List<PhaseData> lstItem)
        {
            Init(lstItem);
        }

        public void Init(List<PhaseData> lstItem)
        {
            // Clears the existing collection in place, so bound views see the rows replaced; ids
            // restart at 1 in input order.
            Dispose();

            int index = 1;
            StandardSensorPhaseData item;
            foreach (PhaseData info in lstItem)
            {
                item = new StandardSensorPhaseData();

                item.Id = index;
                item.Phase = info.GetPhase();

                item.Freq = info.GetFreq();
           
                item.PhaseData = info;


                phaseDataList.Add(item);
                index++;
            }
        }

        public void RemoveData(StandardSensorPhaseData item)
        {
            // Removes only the row; the PhaseData it refers to and the other rows' ids stay
            // unchanged.
            phaseDataList.Remove(item);
        }

        public void Dispose()
        {
            phaseDataList.Clear();
        }
    }

    

    
}
