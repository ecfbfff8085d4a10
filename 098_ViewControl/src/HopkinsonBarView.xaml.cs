/*
 * Supplies the Hopkinson parameter panel. Once SetChat gives it a Chat, it asks that chat for its
 * HopkinsonModel with COMMAND_HOPKINSON_GETPARAMETER, binds the model as DataContext and fills the
 * two count boxes. Edits in the material boxes write straight into the bound model, and save and
 * load move the model to and from an XML file. The count boxes forward their values to the
 * MainPanel of the HopkinsonBarControl that hosts the chat.
 */
using System.Windows;
using System.Windows.Controls;
using FenbeVel;
using Display;
using ViewControl.Properties;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ViewControl
{
    /// <summary>
    /// HopkinsonBarView.xaml 的交互逻辑
    /// </summary>
    public partial class HopkinsonBarView : UserControl, IParamControl
    {
        /// <summary>
        /// Set only through SetChat; while it is null, ReloadParam and the count handlers do
        /// nothing.
        /// </summary>
        private Chat     chat = null;
        private HopkinsonModel hopkinson = null;
        
        public HopkinsonBarView()
        {
            InitializeComponent();
        }

        public void AddChildControl(UserControl control)
        {
            
        }

        public void DisposeControl()
        {

        }

        public void SetChat(Chat chat, CommonControl control)
        {
            this.chat = chat;
            // The model is fetched immediately, so the chat should already hold one, either after
            // its init command or after a layout load.
            ReloadParam();
        }
        
        public void SetViewSync(bool bSync)
        {

        }

        public CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        /// <summary>
        /// 重置控件参数
        /// </summary>
        public void ResetParam()
        {
            ReloadParam();
        }

        /// <summary>
        /// 获取控件本身
        /// </summary>
        /// <returns>控件本身</returns>
        public UserControl GetParamControl()
        {
            return this;
        }
                
        /// <summary>
        /// 重新加载数据
        /// </summary>
        private void ReloadParam()
        {
            if(null == chat)
            {
                return;
            }
            QueryCommand qc = new QueryCommand((int)COMMAND_TYPE.COMMAND_HOPKINSON_GETPARAMETER);
            chat.Query(qc);
            // The model is the chat's own instance, not a copy, so edits made through this panel
            // change the chat's model directly.
            Hopkinson = (HopkinsonModel)qc.m_wParam;
            // The count boxes start from the counts stored in the model.
            this.nr_XDotLen.Value = Hopkinson.m_XDigitalCount;
            this.nr_YDotLen.Value = Hopkinson.m_YDigialCount;
        }

        public HopkinsonModel Hopkinson
        {
            get
            {
                return hopkinson;
            }
            set
            {
                hopkinson = value;
                // Replacing the model also rebinds every data-bound field in the view to the new
                // instance.
                this.DataContext = hopkinson;
            }
        }

        private void Modulus_ValueChanged(object sender, RoutedEventArgs e)
        {
            NumericBox numericbox = sender as NumericBox;
            if(null == numericbox)
            {
                return;
            }
            // One modulus value is written to the bullet and to both sticks, so all three share it
            // after this edit.
            hopkinson.Bullet.Modulus = hopkinson.IncidenceStick.Modulus = hopkinson.TransmissionStick.Modulus = numericbox.Value;
        }

        private void Density_ValueChanged(object sender, RoutedEventArgs e)
        {
            NumericBox numericbox = sender as NumericBox;
            if (null == numericbox)
            {
                return;
            }
            // Density is shared the same way by the bullet and both sticks.
            hopkinson.Bullet.Density = hopkinson.IncidenceStick.Density = hopkinson.TransmissionStick.Density = numericbox.Value;
        }

        private void Diameter_ValueChanged(object sender, RoutedEventArgs e)
        {
            NumericBox numericbox = sender as NumericBox;
            if (null == numericbox)
            {
                return;
            }
            // Diameter goes to the incidence and transmission sticks only; the bullet's diameter
            // is not set here.
            hopkinson.IncidenceStick.Diameter = hopkinson.TransmissionStick.Diameter = numericbox.Value;
        }

        private void SaveParamsButton_Click(object sender, RoutedEventArgs e)
        {
            // Serializes the current model to the chosen file. The confirmation box appears only
            // if writing succeeds; errors are caught and dropped without a message.
            WpfUtil.SaveFile(5044, string.Empty,
                (filename) =>
                {
                    try
                    {
                        System.Xml.Serialization.XmlSerializer serializer = new XmlSerializer(typeof(HopkinsonModel));
                        TextWriter textWriter = new StreamWriter(filename);
                        serializer.Serialize(textWriter, hopkinson);
                        textWriter.Close();

                        DHMsgBox.Show(7002, DHMsgBoxIcon.Information, null, false, 9);
                    }
                    catch
                    {

                    }
                }, 4030, false);
        }

        private void LoadParamsButton_Click(object sender, RoutedEventArgs e)
        {
            WpfUtil.OpenFile(5044, string.Empty,
                (filename)=>
                {
                    try
                    {
                        HopkinsonModel data = null;
                        using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                        {
                            System.Xml.Serialization.XmlSerializer serializer = new XmlSerializer(typeof(HopkinsonModel));
                            data = serializer.Deserialize(XmlReader.Create(fileStream)) as HopkinsonModel;
                        }
                        if(null != data)
                        {
                            // The loaded values go into the existing model through Copy instead of
                            // replacing the field, so the object bound as DataContext and held by
                            // the chat stays the same instance. A null result or an unreadable
                            // file changes nothing.
                            hopkinson.Copy(data);
                        }
                    }
                    catch
                    {
                        
                    }
                }, 0);
        }
        /// <summary>
        /// 手动调标线X方向调节框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nr_XDotLen_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The box value goes only to MainPanel; this handler does not write it into the model.
            if (null != chat && null != chat.m_Parent)
            {
                HopkinsonBarControl hopkinsonControl = chat.m_Parent as HopkinsonBarControl;
                hopkinsonControl.MainPanel.ChangeXDigitalCount(nr_XDotLen.Value);
            }
        }
        /// <summary>
        /// 手动调标线Y方向调节框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nr_YDotLen_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Same path as the X box, for the Y count.
            if (null != chat && null != chat.m_Parent)
            {
                HopkinsonBarControl hopkinsonControl = chat.m_Parent as HopkinsonBarControl;
                hopkinsonControl.MainPanel.ChangeYDigitalCount(nr_YDotLen.Value);
            }
        }
    }
}
