/*
 * Edits named process recipes, each a list of timed steps with a temperature, a ShiDu value and
 * three switch states, and stores them in a per-ID configuration file. SetParam binds the caller's
 * collection to the name list and refills it from the file; selecting a recipe copies its steps
 * into the collection shown by the data grid. Step objects are shared between a recipe's
 * m_WPFArtsProcess list and the grid collection, so cell edits change the recipe directly. OK
 * joins all recipes with '$' and overwrites the file; Read passes cumulative step times to a chart
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;


using ObdeVio;
using FenbeVel;
using System.IO;

using System.Collections.ObjectModel;

namespace MilaRix
{
    /// <summary>
    /// ArtsProcessWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ArtsProcessWindow : DHWindow
    {
        /// <summary>
        /// Full path of the configuration file, set in SetParam; empty until then.
        /// </summary>
        private string FilePath = "";
        /// <summary>
        /// The caller's collection, bound to lbArtsName; it stays null until SetParam runs, so
        /// every handler that uses it needs SetParam first.
        /// </summary>
        ObservableCollection<WPFArtsShow> lstWPFArtsShow = null;
        /// <summary>
        /// Bound to the data grid once in the constructor; RestListShow only replaces its contents,
        /// so the binding stays valid.
        /// </summary>
        ObservableCollection<WPFArtsProcess> lstWPFArtsProcess = null;
        List<string> lstName = null;
        /// <summary>
        /// Picks the configuration file; ID 2 gives the file name "RS4852".
        /// </summary>
        private int ID;

        public ArtsProcessWindow()
        {
            InitializeComponent();

            lstName = new List<string>();
            lstWPFArtsProcess = new ObservableCollection<WPFArtsProcess>();
            dataGrid.ItemsSource = lstWPFArtsProcess;
        }
        /// <summary>
        /// 外部窗体传进数据
        /// </summary>
        /// <param name="m_lstWPFArtsShow"></param>
        public void SetParam(ObservableCollection<WPFArtsShow> m_lstWPFArtsShow, int m_ID)
        {
            // The reference is kept, not copied, so loading and editing here change the caller's
            // collection too.
            lstWPFArtsShow = m_lstWPFArtsShow;

            lbArtsName.ItemsSource = lstWPFArtsShow;

            ID = m_ID;
            //从配置信息读取数据
            string strName = "RS485" + ID.ToString();
            FilePath=System.IO.Path.Combine(Utility.CfgDir, strName);
            // Runs after the binding so the list box shows the loaded recipes at once.
            ReadFromFile();

        }
        #region 底层存取操作
        /// <summary>
        /// 保存设置
        /// </summary>
        /// <param name="strdata"></param>
        private void SaveToFile(string strdata)
        {
            // Any exception while opening or writing is caught and dropped, so a failed save
            // leaves no trace.
            try
            {
                FileStream ostream = null;
                if (!File.Exists(FilePath))
                {
                    ostream = new FileStream(FilePath, FileMode.Create, FileAccess.Write);
                }
                else
                {
                    ostream = new FileStream(FilePath, FileMode.Open, FileAccess.Write);
                    // Truncates the existing file so a shorter new text leaves none of the old
                    // content behind.
                    ostream.SetLength(0);
                }
                StreamWriter sw = new StreamWriter(ostream);

                sw.Write(strdata);

                sw.Flush();
                sw.Close();
                ostream.Close();
            }
            catch { }
        }
        /// <summary>
        /// 读取保存的数据
        /// </summary>
        private void ReadFromFile()
        {
          
            if (File.Exists(FilePath))
            {
                StreamReader sr = new StreamReader(FilePath, Encoding.UTF8);
                String Content = sr.ReadToEnd();
                sr.Close();
                if (Content != null)
                {
                    // '$' is the separator SaveData puts between recipes; each segment is handed
                    // to WPFArtsShow.Load.
                    string[] lines = Content.Split(new char[] { '$' });
                    if (lines != null || lines.Length > 0)
                    {
                        // Clears the shared collection before refilling; an empty file still
                        // splits into one empty segment and so yields one entry.
                        lstWPFArtsShow.Clear();
                        for (int i = 0; i < lines.Length; i++)
                        {
                            WPFArtsShow entry = new WPFArtsShow();
                            entry.Load(lines[i]);
                            lstWPFArtsShow.Add(entry);
                        }
                    }
                }
            }
        }
        #endregion

        #region 双加减操作
        private void AddEvent()
        {
        }
        private void DelEvent()
        {
        }
        #endregion

        #region 工艺名称操作
        /// <summary>
        /// IDs and default names come from the current count: with 2 recipes the new one gets ID 3
        /// and name "2".
        /// </summary>
        private void btnArtsAdd_Click(object sender, RoutedEventArgs e)
        {
            WPFArtsShow entry = new WPFArtsShow();
            entry.ID = lstWPFArtsShow.Count + 1;
            entry.ArtsName = lstWPFArtsShow.Count.ToString();
            entry.m_WPFArtsProcess = new List<WPFArtsProcess>();
            lstName.Add(entry.ArtsName);

            lstWPFArtsShow.Add(entry);
        }

        private void btnArtsDel_Click(object sender, RoutedEventArgs e)
        {
            WPFArtsShow entry = lbArtsName.SelectedItem as WPFArtsShow;
            if (entry != null)
            {
                lstWPFArtsShow.Remove(entry);
                // Renumbers the remaining recipes so IDs run 1, 2, 3 without gaps after a removal.
                RestLstWPFArtsShow();
            }
        }
        private void RestLstWPFArtsShow()
        {
            for (int i = 0; i < lstWPFArtsShow.Count; i++)
            {
                lstWPFArtsShow[i].ID = i + 1;
            }
        }

        private void btnArtsChange_Click(object sender, RoutedEventArgs e)
        {
            if (lbArtsName.SelectedItem == null)
            {
                return;
            }
            WPFArtsShow entry = lbArtsName.SelectedItem as WPFArtsShow;
            // The rename dialog is modal, owned by the main window and seeded with the current
            // name; the entry changes only if the returned name differs.
            ReName reName = new ReName();
            reName.Owner = Application.Current.MainWindow;
            reName.SetName(entry.ArtsName);
            reName.ShowDialog();
            if (entry.ArtsName != reName.ReSetName())
            {
                entry.ArtsName = reName.ReSetName();
            }
        }

        private void txlstbox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the text the same way as leaving the box.
            if (e.Key == Key.Return)
            {
                txlstbox_LostFocus(sender, e);
            }
        }
        //更新
        private void txlstbox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txColumn = sender as TextBox;
            // Only text boxes whose data context is a recipe are handled; other senders are
            // ignored.
            if (txColumn == null || !(txColumn.DataContext is WPFArtsShow))
            {
                return;
            }
            string newName = txColumn.Text;
            WPFArtsShow Param = txColumn.DataContext as WPFArtsShow;
            //名称没有改变
            if (Param.ArtsName == newName)
                return;
            Param.ArtsName = newName;
        }

        #endregion

        #region 添加删除工艺

        private void btnDetailsAdd_Click(object sender, RoutedEventArgs e)
        {
            // Steps can only be added when a recipe is selected.
            WPFArtsShow cArts = lbArtsName.SelectedItem as WPFArtsShow;
            if (cArts == null)
            {
                return;
            }
            WPFArtsProcess cProcess = new WPFArtsProcess();
            // The new step is numbered from the grid's count, which mirrors the selected recipe's
            // steps.
            cProcess.StepID = lstWPFArtsProcess.Count + 1;
            cProcess.Time = 1f;
            // Added to the recipe's own list, then copied into the grid by RestListShow.
            cArts.m_WPFArtsProcess.Add(cProcess);
            RestListShow(cArts);
        }

        private void btnDetailsDel_Click(object sender, RoutedEventArgs e)
        {
            WPFArtsShow cArts = lbArtsName.SelectedItem as WPFArtsShow;
            if (cArts == null)
            {
                return;
            }
            WPFArtsProcess cProcess = dataGrid.SelectedItem as WPFArtsProcess;
            if (cProcess != null)
            {
                // Removed from both lists, since the grid holds the same step objects as the
                // recipe.
                cArts.m_WPFArtsProcess.Remove(cProcess);
                lstWPFArtsProcess.Remove(cProcess);
                // Renumbering the grid's items also renumbers the recipe's steps, because they are
                // the same objects.
                RestStepID();
                RestListShow(cArts);
            }
        }

        private void RestStepID()
        {
            for (int i = 0; i < lstWPFArtsProcess.Count; i++)
            {
                lstWPFArtsProcess[i].StepID = i + 1;
            }
        }
        #endregion
        private void lbArtsName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            WPFArtsShow entry = lbArtsName.SelectedItem as WPFArtsShow;
            // A null selection leaves the grid showing the previous recipe's steps.
            RestListShow(entry);
        }

        /// <summary>
        /// 列表更新显示
        /// </summary>
        /// <param name="m_Param"></param>
        private void RestListShow(WPFArtsShow m_Param)
        {
            if (m_Param != null)
            {
                if (m_Param.m_WPFArtsProcess != null)
                {
                    // Clears the grid only when the recipe has a step list; a null list leaves the
                    // grid unchanged.
                    lstWPFArtsProcess.Clear();
                    foreach (WPFArtsProcess cProcess in m_Param.m_WPFArtsProcess)
                    {
                        lstWPFArtsProcess.Add(cProcess);
                    }
                }
            }
        }


        /// <summary>
        /// 读取工艺
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRead_Click(object sender, RoutedEventArgs e)
        {
            List<float> temperatureDatas = new List<float>();
            List<float> shiDuDatas = new List<float>();
            List<float> time = new List<float>();
            // The lists come from the steps currently shown in the grid, that is, the selected
            // recipe.
            SetDatasToRecord(ref temperatureDatas, ref shiDuDatas,ref time);
            ArtsRecords re = new ArtsRecords();
            re.SetDatas(temperatureDatas,shiDuDatas,time);
            re.Owner = Application.Current.MainWindow;
            re.ShowDialog();
        }
        /// <summary>
        /// 设置工艺详情界面的值
        /// </summary>
        private void SetDatasToRecord(ref List<float> temperatureDatas,ref List<float> shiDuDatas,ref List<float> time)
        {
            float timeTemp = 0F;
            foreach (WPFArtsProcess cProcess in lstWPFArtsProcess)
            {
                temperatureDatas.Add(cProcess.Temperature);
                shiDuDatas.Add(cProcess.ShiDu);
                // Step time is multiplied by 60 and accumulated, so the time list holds end times:
                // steps of 1 and 2.5 give 60 and 210.
                timeTemp += cProcess.Time * 60F;
                time.Add(timeTemp);
            }
        }
       
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Saves before closing; Cancel closes without rewriting the file, though in-memory
            // edits stay in the shared collection.
            SaveData();
            this.Close();
        }
        /// <summary>
        /// 保存工艺数据
        /// </summary>
        private void SaveData()
        {
            // Recipes are joined with '$' and no trailing separator: three recipes give "a$b$c",
            // matching the split in ReadFromFile.
            string strTemp = "";
            for (int i = 0; i < lstWPFArtsShow.Count; i++)
            {
                strTemp += lstWPFArtsShow[i].Save();
                if (i != lstWPFArtsShow.Count - 1)
                {
                    strTemp += "$";
                }
            }
            SaveToFile(strTemp);
        }
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void txTime_ValueChanged(object sender, RoutedEventArgs e)
        {
            NumericBox txColumn = sender as NumericBox;
            if (txColumn == null || !(txColumn.DataContext is WPFArtsProcess))
            {
                return;
            }
            double val = 0;
            // Round-trips the value through float text, so the box and the model keep only float
            // precision; a failed parse sets 0.
            double.TryParse(((float)txColumn.Value).ToString(), out val);
            txColumn.Value = val;
            float newName = (float)txColumn.Value;
            WPFArtsProcess Param = txColumn.DataContext as WPFArtsProcess;
            Param.Time = newName;
        }

        private void txTemperature_ValueChanged(object sender, RoutedEventArgs e)
        {
            NumericBox txColumn = sender as NumericBox;
            if (txColumn == null || !(txColumn.DataContext is WPFArtsProcess))
            {
                return;
            }

            double val = 0;
            double.TryParse(((float)txColumn.Value).ToString(), out val);
            txColumn.Value = val;
            float newName = (float)txColumn.Value;
            WPFArtsProcess Param = txColumn.DataContext as WPFArtsProcess;
            Param.Temperature = newName;
            // Writing is re-enabled on each change, then turned off again when the value falls
            // outside the range.
            Param.CanWrite = true;
            // A temperature above 99.9 or below 0, such as 120, forces ShiDu to 0 and marks the
            // step as not writable.
            if (newName > 99.9 || newName < 0.0)
            {
                Param.ShiDu = 0.0f;
                Param.CanWrite = false;
            }
        }

        private void txShiDu_ValueChanged(object sender, RoutedEventArgs e)
        {
            NumericBox txColumn = sender as NumericBox;
            if (txColumn == null || !(txColumn.DataContext is WPFArtsProcess))
            {
                return;
            }

            double val = 0;
            double.TryParse(((float)txColumn.Value).ToString(), out val);
            txColumn.Value = val;
            float newName = (float)txColumn.Value;
            WPFArtsProcess Param = txColumn.DataContext as WPFArtsProcess;
            Param.ShiDu = newName;
        }

        private void cbTSOne_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmb = sender as ComboBox;
            if (cmb == null || cmb.DataContext==null)
                return;
            // Stores the selected position directly; -1 is stored when nothing is selected.
            int state = cmb.SelectedIndex;
            // Only a null data context is checked here, so a non-step context would make Param
            // null.
            WPFArtsProcess Param = cmb.DataContext as WPFArtsProcess;
            Param.TSOne = state;
        }

        private void cbTSTwo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmb = sender as ComboBox;
            if (cmb == null || cmb.DataContext == null)
                return;
            int state = cmb.SelectedIndex;
            WPFArtsProcess Param = cmb.DataContext as WPFArtsProcess;
            Param.TSTwo = state;
        }

        private void cbTSThree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmb = sender as ComboBox;
            if (cmb == null || cmb.DataContext == null)
                return;
            int state = cmb.SelectedIndex;
            WPFArtsProcess Param = cmb.DataContext as WPFArtsProcess;
            Param.TSThree = state;
        }
    }
}
