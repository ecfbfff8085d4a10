/*
 * Lets the user type a text and store it as an event in the active run's event collection, at the
 * preview's yellow-line position. SetParam must run before OK. It keeps the controller, preview
 * and project, and reads the run's start timestamp for the preview's instant. It also shows start
 * time plus the yellow-line offset as read-only text. btnOK_Click turns the yellow-line offset in
 * seconds into a sample index using the run's sample frequency.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using Algorithm;

namespace MilaRix
{
    /// <summary>
    /// AnEventSetupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AnEventSetupWindow : FenbeVel.DHWindow
    {
        public AnEventSetupWindow()
        {
            InitializeComponent();
        }


        public string m_strEvent;
        IMainController m_MainController = null;
        IDataPreview m_Data = null;
        IProject m_Project = null;
        
        long m_StartTime = 0;
        public void SetParam(IDataPreview data, IMainController mainController)
        {
            m_MainController = mainController;
            m_Data = data;
            m_Project = m_MainController.GetIProject();
            
            // With no active run the time box stays empty and editable, and m_StartTime stays 0.
            if (m_Project.GetActiveIRun() == null)
            {
                return;
            }
            // The start sample value is a DateTime in binary form, read for the preview's current
            // instant index.
            m_StartTime = m_Project.GetActiveIRun().GetSampleDataCollect().GetStartSample(m_Data.GetTimeArea().InstantIndex);
            System.DateTime date = System.DateTime.FromBinary(m_StartTime);
            // The yellow-line position is in seconds, so 2.5 becomes 2500 ms added to the start
            // time.
            date = date.AddMilliseconds((double)data.GetYellowLinePos() * 1000);
            timeTextBox.Text = date.ToString();
            timeTextBox.IsReadOnly = true;
        }
        
        
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            float freq = m_Project.GetSampleFreq(m_Project.GetActiveRunInfo().RunSerialNumber);
            

            EventCollect eventcol = m_Project.GetActiveIRun().GetEventCollect();
            // Position is seconds times frequency, truncated: 2.5 s at 1000 Hz gives sample 2500.
            // The stored time is the run start, not start plus offset.
            SampleEvent ev = new SampleEvent() { m_fltSampleFreq = freq, m_DateTime = System.DateTime.FromBinary(m_StartTime), m_bStart = true, m_nEventPos = (long)(m_Data.GetYellowLinePos() * freq), m_nEventType = 4, m_strEvent = this.strTextBox.Text };
            eventcol.m_IsReceiveEvent = true;
            eventcol.AddEvent(ev);
            
            Close();
        }


        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
