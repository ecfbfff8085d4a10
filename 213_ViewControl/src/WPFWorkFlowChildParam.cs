/*
 * Describes one sub-step of a looping work-flow step: a two-part ID, a duration with its unit, and
 * its own CAN and IO settings objects. The ID is kept both as two integers and as the text
 * "parent_child". Changing either integer rebuilds the text, and SetID parses the text back into
 * the integers once it has been assigned. CanModify locks or unlocks both settings objects
 * together.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace ViewControl
{
    public class WPFWorkFlowChildParam : INotifyPropertyChanged
    {
        /// <summary>
        /// Both settings objects are created with this instance and are not reassigned in this
        /// class, so every caller of these getters edits the same objects.
        /// </summary>
        public WPFCANWorkSetParam GetWPFCANWorkSetParam()
        {
            return m_WPFCANWorkSetParam;
        }

        public WPFIOWorkSetParam GetWPFIOWorkSetParam()
        {
            return m_WPFIOWorkSetParam;
        }
        //Can设置
        private WPFCANWorkSetParam m_WPFCANWorkSetParam = new WPFCANWorkSetParam();
        private WPFIOWorkSetParam m_WPFIOWorkSetParam = new WPFIOWorkSetParam();

        private bool m_CanModify = true;
        public bool CanModify
        {
            get { return m_CanModify; }
            set
            {
                // Runs on every assignment, even with an unchanged value. It passes the flag to
                // both settings objects before notifying.
                m_CanModify = value;
                SetParamModify(m_CanModify);
                OnPropertyChanged("CanModify");
            }
        }

        private void SetParamModify(bool canmodify)
        {
            m_WPFCANWorkSetParam.CanModify = canmodify;
            m_WPFIOWorkSetParam.CanModify = canmodify;
        }

        #region 属性

        private int m_ParentStepID = 0;
        /// <summary>
        /// 一级步骤号
        /// </summary>
        public int ParentStepID
        {
            get { return m_ParentStepID; }
            set
            {
                // Only a real change rebuilds the name, e.g. ParentStepID 3 with ChildStepID 2
                // gives "3_2". The notice is raised for ChildStepIDName, not for this property.
                if (m_ParentStepID != value)
                {
                    m_ParentStepID = value;
                    m_ChildStepIDName = ParentStepID.ToString() + "_" + ChildStepID.ToString();
                    OnPropertyChanged("ChildStepIDName");
                }
            }
        }

        private int m_ChildStepID = 0;
        /// <summary>
        /// 二级步骤号
        /// </summary>
        public int ChildStepID
        {
            get { return m_ChildStepID; }
            set
            {
                if (m_ChildStepID != value)
                {
                    m_ChildStepID = value;
                    m_ChildStepIDName = ParentStepID.ToString() + "_" + ChildStepID.ToString();
                    OnPropertyChanged("ChildStepIDName");
                }
            }
        }

        /// <summary>
        /// Parses the stored name back into the integers: "3_2" sets ParentStepID 3, then
        /// ChildStepID 2, and each setter rebuilds the same name. A part that fails to parse
        /// becomes 0, because int.TryParse writes 0 on failure. An empty name changes nothing.
        /// </summary>
        public void SetID()
        {
            if (!string.IsNullOrEmpty(ChildStepIDName))
            {
                string[] lst = ChildStepIDName.Split('_');
                int intid = 0;
                int.TryParse(lst[0], out intid);
                ParentStepID = intid;
                int.TryParse(lst[1], out intid);
                ChildStepID = intid;
            }
        }

        private string m_ChildStepIDName = "";
        public string ChildStepIDName
        {
            get { return m_ChildStepIDName; }
            set
            {
                // Assigning the name neither updates the integers nor raises a notice; call SetID
                // afterwards to bring the integers in line.
                if (m_ChildStepIDName != value)
                {
                    m_ChildStepIDName = value;
                }
            }
        }

        private float m_StepTime = 10.0f;
        public float StepTime
        {
            get { return m_StepTime; }
            set
            {
                if (m_StepTime != value)
                {
                    m_StepTime = value;
                    OnPropertyChanged("StepTime");
                }
            }
        }

        private string m_StepTimeUnit = "s";
        public string StepTimeUnit
        {
            get { return m_StepTimeUnit; }
            set
            {
                if (m_StepTimeUnit != value)
                {
                    m_StepTimeUnit = value;
                    OnPropertyChanged("StepTimeUnit");
                }
            }
        }

        /// <summary>
        /// Read through BaseParamOperate each time an instance is constructed; the setter stores
        /// any value without a notice.
        /// </summary>
        float m_ChildTimeMinLimit = BaseParamOperate.GetDataFromFile("ZQYChildTimeLimit");
        public float ChildTimeMinLimit
        {
            get { return m_ChildTimeMinLimit; }
            set
            {
                m_ChildTimeMinLimit = value;            
            }
        }
        #endregion

        public WPFWorkFlowChildParam()
        { }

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
