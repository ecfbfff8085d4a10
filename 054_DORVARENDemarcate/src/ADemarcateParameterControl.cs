/*
 * Base user control for the parameter pages of a demarcation step. It holds the selected channel
 * keys, a display-mode flag and the current demarcate item for subclasses to use. Download,
 * Initialize and Parameter do nothing here and are meant to be overridden. The sample-rate members
 * pass straight through to DemarcateEnv.Instance.HardWare, and ModifyParameter sends its changes
 * to the channels held in SelectedChannel.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Channel;

namespace DORVAREN.Demarcate
{
     public partial class ADemarcateParameterControl : UserControl
    {
         /// <summary>
         /// Set only through the write-only DemarcateItem property, so subclasses read this field
         /// directly.
         /// </summary>
         protected DemarcateItem _mDemarcateItem;

        public virtual bool DisplayMode
        {
            set { m_isDisplayMode = value; }
            get { return m_isDisplayMode; }
        }


        /// <summary>
        /// Starts as true.
        /// </summary>
        bool m_isDisplayMode = true;

        public virtual ADemarcateDeviceParameter Parameter
        {
            get { return null; }
        }

        /// <summary>
        /// Starts as an empty list, so ModifyParameter has a list to pass even before any channels
        /// are assigned.
        /// </summary>
        List<Channel_Key> m_selectedSignal=new List<Channel_Key>();

        public List<Channel_Key> SelectedChannel
        {
            // Outside code can only assign the list; only this class and its subclasses can read
            // it back.
            protected get { return m_selectedSignal; }
            set { m_selectedSignal = value; }
        }
      
        
        public DemarcateItem DemarcateItem
        {
            set { _mDemarcateItem = value; }
        }

        /// <summary>
        /// 下载
        /// </summary>
        public virtual void Download()
        {
        }

        /// <summary>
        /// 用于初始化,将由桥模块里的初始化替代
        /// </summary>
        public virtual void Initialize()
        {
        }
        /// <summary>
        /// 获得采样率
        /// </summary>
        /// <returns></returns>
        public int GetSampleMode()
        {
            return DemarcateEnv.Instance.HardWare.GetSampleMode();

        }

        public float GetSampleFreq()
        {
            return DemarcateEnv.Instance.HardWare.GetSampleFreq();
        }

        /// <summary>
        /// 更改采样率
        /// </summary>
        /// <param name="sampleFreq"></param>
        public void ChangeSampleFreq(float sampleFreq)
        {
            DemarcateEnv.Instance.HardWare.ChangeSampleFreq(sampleFreq);
        }

        public string DecmarcateItemName { get; set; }
    }
}
