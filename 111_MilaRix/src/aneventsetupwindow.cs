/*
 * Lets the user attach a text event to the active run at the moment the dialog opened. SetParam
 * must run before OK, since it stores the project, list box and current time. The OK handler turns
 * that time into a sample offset from the run's start time, adds the event, and selects it in the
 * caller's list.
 */
using Algorithm;
using Common;
using FenbeVel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MilaRix
{
    /// <summary>
    /// AnEventSetupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AnEventSetupWindow : DHWindow
    {
        public string       m_strEvent;
        IProject            m_Project;
        ListBox             m_MeasureListbox; // 测量组件的列表  
        DateTime m_NowTime;
        public AnEventSetupWindow()
        {
            InitializeComponent();
        }
        public void SetParam(IMainController mainController, ListBox measureListbox)
        {
            m_MeasureListbox = measureListbox;
            m_Project = mainController.GetIProject();

           
            // Captured here rather than at OK, so the event marks when the dialog opened.
            m_NowTime = DateTime.Now;
            timeTextBox.Text = m_NowTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
            timeTextBox.IsReadOnly = true;
            
        }
        void btnOK_Click(object sender, RoutedEventArgs e)
        {
            //得到IRun的结构
            float fltSampleFreq = m_Project.GetSampleFreq(m_Project.GetActiveRunInfo().RunSerialNumber);      //采样频率      
            EventCollect eventCollect = m_Project.GetActiveIRun().GetEventCollect();
            CDataCollect dataCollect = m_Project.GetActiveIRun().GetSampleDataCollect();
            long time=dataCollect.GetStartSample(0);
            
            // The value returned for index 0 is read as a DateTime in binary form.
            DateTime startTime = DateTime.FromBinary(time);
            // Elapsed seconds times the sample frequency, truncated: 2.5 s at 1000 Hz gives 2500.
            long lerta=(long)((m_NowTime - startTime).TotalSeconds * fltSampleFreq);
            SampleEvent evenn = new SampleEvent
            {
                m_fltSampleFreq = fltSampleFreq,
                m_DateTime = startTime,
                m_bStart = true,
                m_nEventPos = lerta,
                m_nEventType = 4,
                m_strEvent = strTextBox.Text
            };
            eventCollect.AddEvent(evenn);


            //选中列表中的事件
            m_MeasureListbox.Focus();
            // Selection matches by display string, so it only takes effect if the list holds that
            // string.
            m_MeasureListbox.SelectedItem = evenn.GetChatShowString();
            this.Close();
        }

        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
