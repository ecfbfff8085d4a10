/*
 * A thin wrapper around the inner view m_ValrolorTrig. It forwards controller setup, refresh,
 * disposal, IsStart and all add and remove requests to that view. It decides on its own
 * visibility, showing only when the instrument manager's store type is 2.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Channel;

namespace ParamCommonControl.StartTrig
{
    public partial class ValrolorTrigView : IParamView, IAddRmoveButton
    {
        /// <summary>
        /// The setter forwards to m_ValrolorTrig so the inner view stays in step. The getter reads the
        /// local copy, which defaults to true.
        /// </summary>
        public bool IsStart
        {
            get { return m_IsStart; }
            set { m_IsStart = value; m_ValrolorTrig.IsStart = value; }
        }
        private bool m_IsStart = true;

        public ValrolorTrigView()
        {
            InitializeComponent();
        }

        private void AddEvent()
        {
           
        }

        private void RemoveEvent()
        {
            
        }

        public override void SetParam(Common.IMainController mainController)
        {
            // The base is set up first, and then the inner view receives the same main controller.
            // This is how both end up sharing one controller.
            base.SetParam(mainController);
            m_ValrolorTrig.SetParam(mainController);   
        }
        public override void Refresh()
        {
            // Refresh keeps the same RemoveEvent, refresh, AddEvent order as the other parameter
            // views. The two event methods contain no code here.
            RemoveEvent();
            m_ValrolorTrig.Refresh();
            AddEvent();
        }

        public override void Dispose()
        {
            RemoveEvent();
            m_ValrolorTrig.Dispose();
        }

        public override bool GetVisibility()
        {
            // Any store type other than 2 hides this view.
            if (m_InstrumentManage.GetStoreType() == 2)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #region IAddRmoveButton 成员

        /// <summary>
        /// All add and remove requests are passed straight to m_ValrolorTrig.
        /// </summary>
        public void Add(FrameworkElement element)
        {
            m_ValrolorTrig.Add(element);
            
        }

        public void Remove(FrameworkElement element)
        {
            m_ValrolorTrig.Remove(element);
            
        }

        public bool IsAddEnable()
        {
            return m_ValrolorTrig.IsAddEnable();
            
        }

        public bool IsRemoveEnable()
        {
            return m_ValrolorTrig.IsRemoveEnable();
            
        }
        #endregion
    }
}
