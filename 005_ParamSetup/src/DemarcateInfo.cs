/*
 * Holds one demarcate record and reports changes to bound views. Only DemarcateState, DemarcateID,
 * Step and StepValue raise PropertyChanged; the other auto-properties change silently. Setting
 * DemarcateState also fires DemarcateStateChange with the record itself, so a listener knows which
 * instance changed.
 */
using System;
using System.ComponentModel;

namespace ParamSetup
{
    public class DemarcateInfo: INotifyPropertyChanged
    {
        public int CycleCount { get; set; }
        public string Direction { get; set; }
        /// <summary>
        /// Raised after PropertyChanged on every DemarcateState assignment, even when the value is
        /// unchanged.
        /// </summary>
        public event Action<DemarcateInfo> DemarcateStateChange;
        private DemarcateState _DemarcateState ;
        public DemarcateState DemarcateState
        {
            get { return _DemarcateState; }
            set {
                _DemarcateState = value;
                this.OnPropertyChanged("DemarcateState");
                if (DemarcateStateChange!=null)
                {
                    DemarcateStateChange(this);
                }
            }
        }
        
        private int _DemarcateID;
        public int DemarcateID
        {
            get { return _DemarcateID; }
            set {       
                _DemarcateID = value;
                OnPropertyChanged("DemarcateID");
            }
        }

        private float _step;
        public float Step
        {
            get { return _step; }
            set
            {
                _step = value;
                OnPropertyChanged("Step");
            }
        }
        /// <summary>
        /// Reads the same field as Step, and assignments to it are discarded. Changing Step raises
        /// a notification only under the name Step.
        /// </summary>
        public float StepDisplay {
            get { return _step; }
            set { }
        
        }
        public float CalibrateCount { get; set; }

        public float Pedometer { get; set; }

        public int Journeytype { get; set; }

        public int DemarcateCycleCount { get; set; }

        private double? _stepValue;
        public double? StepValue
        {
            get { return _stepValue; }
            set {
                _stepValue = value;
                OnPropertyChanged("StepValue");
            }
        }

        /// <summary>
        /// The new instance has no subscribers, so the DemarcateState assignment in the initializer
        /// raises nothing.
        /// </summary>
        public DemarcateInfo Copy()
        { 
            return new DemarcateInfo() { CalibrateCount=this.CalibrateCount,Pedometer=this.Pedometer,
             Journeytype=this.Journeytype, DemarcateCycleCount=this.DemarcateCycleCount,CycleCount=this.CycleCount, 
             Direction=this.Direction, DemarcateState=this.DemarcateState, DemarcateID=this.DemarcateID, Step=this.Step, StepValue=this.StepValue};
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers this does nothing.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged!=null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }

        }

        #endregion
    }

    /// <summary>
    /// The three states that DemarcateState can hold.
    /// </summary>
    public enum DemarcateState { Demarcated, Demarcating, NoDemarcate }

}
