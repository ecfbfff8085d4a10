/*
 * Applies a chosen value-taking mode to level trigger conditions. Init copies the given conditions
 * and sets the combo box from the passed level condition without triggering a write. After that, a
 * selection change or ResetValueWhenSelectChannelChanged writes the combo index into every level
 * condition SignalTrigHelper derives from the copied list.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Channel;
using FenbeVel;

namespace ParamCommonControl
{
    /// <summary>
    /// SnapFastSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class SnapFastSelectView : UserControl
    {
        private List<TriggerCondition> m_lstCurrent;

        public SnapFastSelectView()
        {
            InitializeComponent();
            this.m_lstCurrent = new List<TriggerCondition>();

            // The label width comes from LengthHelper measuring this view.
            this.tbSaveType.Width = LengthHelper.GetMaxLength(this);
        }

        public void Init(LevelTrigCondition trigCondition,
            List<TriggerCondition> lst)
        {
            // Copies the entries into the view's own list, so later changes to the caller's list
            // do not change it.
            this.m_lstCurrent.Clear();
            foreach (TriggerCondition con in lst)
            {
                this.m_lstCurrent.Add(con);
            }

            // The handler is detached while SelectedIndex is set, so initializing does not write
            // the mode back into the conditions.
            this.cmbDealType.SelectionChanged -= 
                new SelectionChangedEventHandler(cmbDealType_SelectionChanged);
            
            int nDealType = 0;
            // A null condition selects index 0.
            if (trigCondition != null) nDealType = trigCondition.m_DealType;
            this.cmbDealType.SelectedIndex = nDealType;

            this.cmbDealType.SelectionChanged +=
                new SelectionChangedEventHandler(cmbDealType_SelectionChanged);
        }

        /// <summary>
        /// 取值方式发生改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbDealType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetDealType();
        }

        private void SetDealType()
        {
            // Nothing is written while the combo box has no selection.
            if (this.cmbDealType.SelectedIndex == -1)
                return;

            List<LevelTrigCondition> lstLevel = SignalTrigHelper.GetModifyLevelTrigConditions(m_lstCurrent);
            if (lstLevel != null && lstLevel.Count > 0)
            {
                foreach (LevelTrigCondition trigCondition in lstLevel)
                {
                    trigCondition.m_DealType = this.cmbDealType.SelectedIndex;
                }
            }
        }

        public void ResetValueWhenSelectChannelChanged()
        {
            SetDealType();
        }
    }
}
