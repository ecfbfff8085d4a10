/*
 * Turns a list of CalibrateFreqItem into observable rows for a WPF grid. Each CalibrateSystemFreq
 * copies an item's id, frequency, magnitude and used flag, and keeps a reference to the item so an
 * edit can be applied to both the row and the item. Init clears and refills the same collection,
 * so bindings to CalibrationFreqList keep working across rebuilds.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ObdeVio;

namespace CalibrateSystem
{
    public class WpfCalibrateFreq : NotifyPropertyChanged
    {

        private ObservableCollection<CalibrateSystemFreq> calibrationFreqList = new ObservableCollection<CalibrateSystemFreq>();
        public WpfCalibrateFreq(List<CalibrateFreqItem> lstItem)
        {
            Init(lstItem);
        }
        public void Init(List<CalibrateFreqItem> lstItem)
        {

            // Clearing first makes Init a full rebuild: rows from an earlier call are dropped, not
            // duplicated.
            this.Dispose();

            foreach (CalibrateFreqItem c in lstItem)
            {
                CalibrateSystemFreq calibrationFreq = new CalibrateSystemFreq();
                calibrationFreq.Id = c.GetId();
                calibrationFreq.Freq = c.GetFreq();
                // The used flag is stored as 1 or 0 rather than as a bool.
                calibrationFreq.IsUse = c.GetIsUse() ? 1 : 0;
                calibrationFreq.Mage = c.GetMage();
                calibrationFreq.item = c;
                this.calibrationFreqList.Add(calibrationFreq);
            }

        }

        public void Dispose()
        {
            this.calibrationFreqList.Clear();
        }
        public ObservableCollection<CalibrateSystemFreq> CalibrationFreqList
        {
            set
            {
                // Replacing the collection raises a change so bound views switch to the new one;
                // Init then fills whichever collection is current.
                this.calibrationFreqList = value;
                OnPropertyChanged("CalibrationFreqList");

            }
            get { return this.calibrationFreqList; }
        }

        public ObservableCollection<CalibrateSystemFreq> GetUsedFreqList()
        {
            // A new collection holding the same row objects, limited to those with IsUse equal to
            // 1.
            ObservableCollection<CalibrateSystemFreq> usedList = new ObservableCollection<CalibrateSystemFreq>();
            foreach (CalibrateSystemFreq calibrationFreq in this.CalibrationFreqList)
            {
                if (calibrationFreq.IsUse == 1)
                {
                    usedList.Add(calibrationFreq);
                }
            }
            return usedList;
        }

    }

    public class CalibrateSystemFreq : NotifyPropertyChanged
    {
        private int id;
        public int Id
        {
            get { return this.id; }
            set
            {
                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }

        private float freq;
        public float Freq
        {
            get { return this.freq; }
            set
            {
                this.freq = value;
                this.OnPropertyChanged("Freq");
            }
        }

        private float mage;
        public float Mage
        {
            get { return this.mage; }
            set
            {
                this.mage = value;
                this.OnPropertyChanged("Mage");
            }
        }

        private int isUse;
        public int IsUse
        {
            get { return this.isUse; }
            set
            {
                this.isUse = value;
                this.OnPropertyChanged("IsUse");
            }
        }

        /// <summary>
        /// The source item; the row's properties are copies taken in Init, and setting them here
        /// doesn't change the item.
        /// </summary>
        public CalibrateFreqItem item; 
    }
}
