/*
 * Adapts the base sensor parameter view to a Sensor: Init locks the factory and model boxes, sets
 * the third grid row to 22 pixels and shows the sensor ID, and SaveParam writes the edited ID back
 * to the sensor after the base save runs.
 */
using System.Windows.Controls;

namespace CalibrateSystem
{
    /// <summary>
    /// 传感器参数界面
    /// </summary>
    class SensorParamView : SensorBaseParamView
    {
        #region 成员变量

        //传感器
        private Sensor m_Sensor;

        #endregion

        #region 构造
        public SensorParamView()
        {

        }
        #endregion

        #region 初始化
        public override void Init()
        {
            base.Init();

            txtFactory.IsEnabled = false;
            txtModel.IsEnabled = false;

            m_Root.RowDefinitions[2].Height = new System.Windows.GridLength(22, System.Windows.GridUnitType.Pixel);
            // The base object is expected to be a Sensor here; the cast result is kept so that
            // SaveParam can write the ID to it.
            m_Sensor = m_SensorBase as Sensor;
            txtSensorId.Text = m_Sensor.GetSensorId().ToString();
        }

        #endregion

        #region 公共方法

        /// <summary>   
        /// 保存参数
        /// </summary>
        public override void SaveParam()
        {
            base.SaveParam();

            m_Sensor.SetSensorId(txtSensorId.Text.ToString());
        }
        #endregion
    }
}
