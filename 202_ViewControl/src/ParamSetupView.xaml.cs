/*
 * Hosts two swappable algorithm controls, one for vibration and one for shock, in two borders of
 * the parameter page, and keeps the model it was given. SetAlgorithmControl disposes any previous
 * pair before installing a new one. Dispose releases both controls and empties the borders.
 * ResetSignal calls a public ResetAllSignal method on each control through reflection, so the two
 * controls need no shared compile-time interface.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace ViewControl
{
    /// <summary>
    /// ParamSetupView.xaml 的交互逻辑
    /// </summary>
    public partial class ParamSetupView : UserControl
    {
        private VibrationShockModel m_VibrationShockModel;
        private UserControl m_VibrationControl;
        private UserControl m_ShockControl;
        /// <summary>
        /// 初始化参数界面
        /// </summary>
        public ParamSetupView(VibrationShockModel model)
        {
            InitializeComponent();
            m_VibrationShockModel = model;

        }
        /// <summary>
        /// Each old control is disposed before it is replaced, so repeated calls do not leave
        /// earlier controls alive; any control placed here must implement IDisposable, because the
        /// cast result is used directly.
        /// </summary>
        public void SetAlgorithmControl(UserControl vibrationControl, UserControl shockControl)
        {
            if (m_VibrationControl != null)
            {
                (m_VibrationControl as IDisposable).Dispose();
            }
            m_VibrationControl = vibrationControl;
            vibrationBorder.Child = vibrationControl;

            if (m_ShockControl != null)
            {
                (m_ShockControl as IDisposable).Dispose();
            }
            m_ShockControl = shockControl;
            shockBorder.Child = shockControl;
        }

        /// <summary>
        /// Disposes both controls and then clears the borders, so the view no longer shows them.
        /// </summary>
        public void Dispose()
        {
            if (m_VibrationControl != null)
            {
                (m_VibrationControl as IDisposable).Dispose();
            }
            if (m_ShockControl != null)
            {
                (m_ShockControl as IDisposable).Dispose();
            }
            vibrationBorder.Child = null;
            shockBorder.Child = null;
        }
        /// <summary>
        /// Needs SetAlgorithmControl to have run first, because both fields are dereferenced; each
        /// control's type must have a public ResetAllSignal method with no parameters, or
        /// InvokeMember throws MissingMethodException.
        /// </summary>
        public void ResetSignal()
        {
            Type type = m_VibrationControl.GetType();
            if (type != null)
            {
                type.InvokeMember("ResetAllSignal", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod, null, m_VibrationControl, null);
            }
            type = m_ShockControl.GetType();
            if (type != null)
            {
                type.InvokeMember("ResetAllSignal", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod, null, m_ShockControl, null);
            }
        }
    }
}
