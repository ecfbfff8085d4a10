/*
 * Holds the bindable view state of a workflow run: the start step, cycle count, step and CAN data
 * text, an alarm colour and an edit lock. Properties raise PropertyChanged so bound controls
 * refresh. SelectStartStepID and GetCycleTimes raise nothing, so the view does not see changes to
 * them made from code.
 */
using Algorithm;
using System.ComponentModel;
using System.Windows.Media;
namespace ViewControl
{
    public class WPFWorkFlowSetBaseParam: INotifyPropertyChanged
    {
        private int m_SelectStartStepID = 1;
        private int m_CycleTimes = 1;
        /// <summary>
        /// Initial step text, shown until ShowStep is assigned.
        /// </summary>
        private string m_ShowStep = "1;循环1";
        private string m_ShowCANData = "";
        /// <summary>
        /// Starts green, and callers assign other brushes to show alarm state.
        /// </summary>
        private Brush m_AlarmBrush = Brushes.Green;
        private bool m_CanModify = true;

        public int SelectStartStepID
        { 
            get {  return m_SelectStartStepID; }
            set 
            {
                // No PropertyChanged is raised here, so a bound control keeps showing the old
                // value.
                if (m_SelectStartStepID != value)
                {
                    m_SelectStartStepID = value;
                } 
            
            }
        
        }
        public string ShowStep {
            get { return m_ShowStep; }
            set
            {
                if (m_ShowStep != value)
                {
                    m_ShowStep = value;

                    OnPropertyChanged("ShowStep");
                }
            }
        }
        public Brush AlarmBrush
        {
            get { return m_AlarmBrush; }
            set
            {
                // Compares brush references, so assigning an equal but separate brush still raises
                // the change.
                if (m_AlarmBrush != value)
                {
                    m_AlarmBrush = value;
                    OnPropertyChanged("AlarmBrush");
                }
            }

        }
        public int GetCycleTimes
        {
            get { return m_CycleTimes; }
            set
            {
                // Like SelectStartStepID, this stores the value without raising PropertyChanged.
                if (m_CycleTimes != value)
                {
                    m_CycleTimes = value;
                }
            }
        }
        public string ShowCANData
        {
            get { return m_ShowCANData; }
            set
            {
                if (m_ShowCANData != value)
                {
                    m_ShowCANData = value;

                    OnPropertyChanged("ShowCANData");
                }
            }
        }
        public bool CanModify
        {
            get { return m_CanModify; }
            set
            {
                
                    // Unlike the other setters, this raises PropertyChanged even when the value is
                    // unchanged.
                    m_CanModify = value;

                    OnPropertyChanged("CanModify");
                
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
