/*
 * Event data that carries one continuous-time integer; it starts at 2, and the property reads and
 * writes that value without any validation.
 */
using Algorithm;
using Channel;
using DORVAREN.Demarcate;
using ObdeVio;
using System;
using System.Windows;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
namespace DORVAREN.Demarcate.StrainValueStability
{
    /// <summary>
    /// 当前连续时间改变事件参数定义
    /// </summary>
    class SelectedStabilityContinuousChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 获取或设置当前连续时间（单位：秒）
        /// </summary>
        public int Continuous
        {
            get { return m_nContinuous; }
            set { m_nContinuous = value; }
        }
        private int m_nContinuous = 2;
    }
}
