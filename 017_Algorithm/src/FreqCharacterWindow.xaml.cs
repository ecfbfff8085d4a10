/*
 * Presents a WPF window for editing a frequency-character group. Init stores the group and the
 * signal lookup, keeps a clone of the group's parameters, and closes the window if either the
 * group or the lookup is missing. Clicking the button gathers input signals through SignalHelper.
 * If the group has no algorithms yet, it creates one with CreateDHAlgorithm(44), links the signals
 * to it, refreshes the group and, when the link flag is set, triggers the group's automatic
 * algorithm creation. IsNeedSet compares the stored clone with the group's live parameters, and
 * Dispose copies the live parameters into the static FreqCharacterGroup field.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Algorithm
{
    /// <summary>
    /// FreqCharacterWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FreqCharacterWindow : Window,IMath
    {
        private ILookupSignal m_ilookupSignal;

        /// <summary>
        /// Snapshot of the group's parameters taken in Init; IsNeedSet compares it with the group's
        /// live parameters to detect edits made since then.
        /// </summary>
        private FreqCharacterParam m_FreqCharacterParam;

        private FreqCharacterGroup m_FreqCharacterGroup;

        /// <summary>
        /// When true, input signals are gathered with linking considered, and the group's
        /// DesGroupAutoCreateAlg runs after a new algorithm is linked.
        /// </summary>
        private bool m_IsConsiderLink = false;

        private List<Signal> signalList;
        public FreqCharacterWindow()
        {
            InitializeComponent();
        }


        public void Init(Group group, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            m_IsConsiderLink = isConsiderLink;

            m_FreqCharacterGroup = group as FreqCharacterGroup;

            m_ilookupSignal = ilookupSignal;

            // The clone must be taken before any edits so IsNeedSet has a baseline; with a null
            // group no clone is made and the window closes immediately.
            if(m_FreqCharacterGroup!=null)
            {
                m_FreqCharacterParam = m_FreqCharacterGroup.m_FreqCharacterParam.Clone();
            }
            if (m_FreqCharacterGroup == null)
            {
                this.Close();
                return;
            }
            if (ilookupSignal == null)
            {
                this.Close();
            }

        }
        //窗体界面赋值给 全局参数
        public void SetGroupParam()
        {
            // Copies the group's current parameters, not the window's snapshot, into the static
            // shared field; Dispose relies on this.
            FreqCharacterGroup.m_StaticFreqCharacterParam = m_FreqCharacterGroup.m_FreqCharacterParam.Clone();
        }

        //是否参数变化，启动计算的依据
        public bool IsNeedSet()
        {
            bool bIsChange = false;
            // Returns false when Init has not produced both the snapshot and the group.
            if (m_FreqCharacterParam != null && m_FreqCharacterGroup != null)
            {
                if (!m_FreqCharacterParam.IsSameParam(m_FreqCharacterGroup.m_FreqCharacterParam))
                {
                    bIsChange = true;
                }
            }

            return bIsChange;
        }

        public void Dispose()
        {
            SetGroupParam();
        }

        //源信号赋值
        public void SetInputSignal(Signal sourceSignal)
        {

        }



        #region 参数->数据
        private void Signal_Checked(Signal[] _signal)
        {
            // Only an empty group gets a new algorithm; if the group already has one, the signals
            // gathered by the click are not linked to anything.
            if (m_FreqCharacterGroup.Algorithms.Count == 0)
            {
                FreqCharacterAlgorithm algClone = m_FreqCharacterGroup.CreateDHAlgorithm(44) as FreqCharacterAlgorithm;
                algClone.LinkSignal(_signal);
                // The group is refreshed after linking and before any dependent creation runs.
                UpdataParent();
                DesGroupAutoCreateAlg();
            }

        }



        private void DesGroupAutoCreateAlg()
        {
            if (m_IsConsiderLink)
            {
                if (m_FreqCharacterGroup != null)
                {
                    m_FreqCharacterGroup.DesGroupAutoCreateAlg();
                }
            }
        }
        #endregion





        #region 数据->参数
        private void UpdataParent()
        {
            if (m_FreqCharacterGroup != null)
            {
                m_FreqCharacterGroup.UpdateGroup();
            }
        }
        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Passes index 0 and the link flag to SignalHelper and keeps the result in signalList;
            // the window then closes whether or not an algorithm was created.
            signalList = SignalHelper.GetInputSignals(m_FreqCharacterGroup, m_ilookupSignal, 0, m_IsConsiderLink);
            Signal_Checked(signalList.ToArray());
            this.Close();
        }

        public void btnClose(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
