/*
 * Code-behind for a grid of coefficient rows, each a WPFCoefficient, taken from an AmpGlobal
 * passed to InitUI. Each row's combo box lists only signals that no other row has chosen. Picking
 * a signal writes it and its name into the row, and prepares sampling again if sampling is
 * running. The two coefficient text boxes accept only numbers from -10000 to 10000 and fall back
 * to the stored value otherwise. Editing a position also copies it to the matching row in the
 * other half of the list.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Display;
using FenbeVel;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// LeftTable.xaml 的交互逻辑
    /// </summary>
	public partial class LeftTable : UserControl, INotifyPropertyChanged
	{	
		/// <summary>
		/// Items source of the grid; RefreshData swaps it for another collection.
		/// </summary>
		ObservableCollection<WPFCoefficient> Coeffs = new ObservableCollection<WPFCoefficient>();		//对应界面数据
        private AmpGlobal m_Amp;
		public LeftTable()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Must run before any handler below, since they read m_Amp.
		/// </summary>
		public void InitUI(AmpGlobal _Amp)
		{
			m_Amp = _Amp;
			
			datagrid.ItemsSource = Coeffs;
		}
		#region 界面数据初始化
		#region 设置combobox
		void ComboBox_Loaded(object sender, RoutedEventArgs e)
		{
			ComboBox cb = sender as ComboBox;
			if (cb == null)
				return;

			// Opens the drop-down as soon as the combo box is loaded; Signal_MouseLeave closes it
			// again.
			cb.IsDropDownOpen = true;
		}

		void Signal_MouseLeave(object sender, MouseEventArgs e)
		{
			var cb = sender as ComboBox;
			if (cb == null)
				return;
			cb.IsDropDownOpen = false;
		}
		#endregion

		//选择后放入系数
		void Signal_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var cb = sender as ComboBox;
			if(cb==null||!(cb.DataContext is WPFCoefficient))
				return;
			WPFCoefficient row = cb.DataContext as WPFCoefficient;
			// A null selection is ignored, so the row keeps its signal and name.
			if (cb.SelectedItem != null) {
				row.Signal = cb.SelectedItem as Signal;
				row.ChnName = row.Signal.GetName();
				// While sampling, AmpGlobal is prepared again so the new signal is used.
				if (m_Amp.m_MainController.IsSampling ())
				{
					m_Amp.PrepareSample ();
				}
			}
		}
		#endregion

		#region 更新数据

		public void RefreshData(ObservableCollection<WPFCoefficient> _Coeffs)
		{
			Coeffs = _Coeffs;
			// The grid is bound again because it still points at the old collection.
			datagrid.ItemsSource = Coeffs;
		}
		#endregion



		/// <summary>
		/// After this Coeffs is null, so NumericBox_LostFocus would fail until RefreshData sets a
		/// new list.
		/// </summary>
		public void Dispose()
		{
			Coeffs = null;
		}

		#region 属性改变
		public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
		#endregion
		#region 系数
		#region pos改变时同步改动线
		void NumericBox_LostFocus(object sender, RoutedEventArgs e)
		{
			WPFCoefficient row = (sender as TextBox).DataContext as WPFCoefficient;
			//修改仅修改对应位置上的线
			if (row.ID <= Coeffs.Count / 2)
				Coeffs[row.ID + Coeffs.Count / 2 - 1].Pos = row.Pos;
			else
				Coeffs[row.ID - Coeffs.Count / 2 - 1].Pos = row.Pos;
		}
		#endregion

		#region 点击通道名，刷新combofox源数据
		/// <summary>
		/// Rebuilt on every opening, so the list shows the state of the other rows at that moment.
		/// </summary>
		void SignalsDropDownOpened(object sender, EventArgs e)
		{
			var cb = sender as ComboBox;
			if (cb == null)
				return;

			List<Signal> ls = new List<Signal>();
			WPFCoefficient wpfcoe=cb.DataContext as WPFCoefficient;
			for (int i = 0; i < m_Amp.m_lstSignal.Count; i++)
			{
				bool balrink = false;
				// Reads AmpGlobal's Coeffs, not the grid's local collection.
				for (int j = 0; j < m_Amp.Coeffs.Count; j++)
				{
					// A signal is left out when another row, meaning one with a different ID,
					// already carries its name. The row's own current signal stays in the list.
					if (m_Amp.Coeffs[j].ChnName == m_Amp.m_lstSignal[i].GetName()
						&& m_Amp.Coeffs[j].ID != wpfcoe.ID)
					{
						balrink = true;
						break;
					}
				}
				if (!balrink)
				{
					ls.Add(m_Amp.m_lstSignal[i]);
				}
			}
			cb.ItemsSource = ls;
		}	
		#endregion
		#region 组合系数
		void Coefficient1_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox senderTB=sender as TextBox;
			WPFCoefficient row = senderTB.DataContext as WPFCoefficient;
			var txt = senderTB.Text;
			float num;
			if (float.TryParse(txt, out num))
			{
				// Numbers outside -10000 to 10000, like text that does not parse, bring back the
				// stored value.
				if (num < -10000 || num > 10000)
				{
					senderTB.Text = row.Coefficient1.ToString();
					return;
				}
				row.Coefficient1 = num;
			}
			else
			{
				senderTB.Text = row.Coefficient1.ToString();
			}
		}
		void Coefficient1_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// Return commits the value the same way as losing focus; the null argument is
				// never read.
				Coefficient1_LostFocus(sender, null);
			}
		}

		void Coefficient2_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox senderTB=sender as TextBox;
			WPFCoefficient row = senderTB.DataContext as WPFCoefficient;
			var txt = senderTB.Text;
			float num;
			if (float.TryParse(txt, out num))
			{
				if (num < -10000 || num > 10000)
				{
					senderTB.Text = row.Coefficient2.ToString();
					return;
				}
				row.Coefficient2 = num;
			}
			else
			{
				senderTB.Text = row.Coefficient2.ToString();
			}
		}
		void Coefficient2_KeyDown(object sender, KeyEventArgs e)
        {
			if (e.Key == Key.Return)
			{
				Coefficient2_LostFocus(sender, null);
			}
        }
		#endregion
		#endregion
    }

	#region WPFCoefficient
    /// <summary>
    /// One grid row. ClassName and ID raise PropertyChanged only when the value really changes. The
    /// other setters raise it on every assignment, so the grid refreshes even when the same value
    /// is set again.
    /// </summary>
    public class WPFCoefficient : INotifyPropertyChanged
    {
        private string _ClassName;
        private int _Id;
        private Signal _Signal;
        private string m_ChnName;
        private float _Coefficient1;
        private float _Coefficient2;
        private int _Pos;
        private float _AmpData;
        private float _AvgData;
        public string ClassName
        {
            get { return _ClassName; }
            set
            {
                if (_ClassName != value)
                {
                    _ClassName = value;
                    OnPropertyChanged("ClassName");
                }
            }
        }
        public int ID
        {
            get { return _Id; }
            set
            {
                if (_Id != value)
                {
                    _Id = value;
                    OnPropertyChanged("ID");
                }
            }
        }

        public Signal Signal
        {
            get { return _Signal; }
            set
            {
                _Signal = value;
                OnPropertyChanged("Signal");
            }
        }
        public string ChnName
        {
            get { return m_ChnName; }
            set
            {
                m_ChnName = value;
                OnPropertyChanged("ChnName");
            }
        }

        public string K1
        {
            get { return _K1; }
            set { _K1 = value; OnPropertyChanged("K1"); }
        }
        private string _K1 = "";

        public float Coefficient1
        {
            get { return _Coefficient1; }
            set { _Coefficient1 = value; OnPropertyChanged("Coefficient1"); }
        }
        
        public string K2
        {
            get { return _K2; }
            set { _K2 = value; OnPropertyChanged("K2"); }
        }
        private string _K2 = "";

        public float Coefficient2
        {
            get { return _Coefficient2; }
            set { _Coefficient2 = value; OnPropertyChanged("Coefficient2"); }
        }
        public int Pos
        {
            get { return _Pos; }
            set { _Pos = value; OnPropertyChanged("Pos"); }
        }
        public float AmpData
        {
            get { return _AmpData; }
            set { _AmpData = value; OnPropertyChanged("AmpData"); }
        }
        public float AvgData
        {
            get { return _AvgData; }
            set { _AvgData = value; OnPropertyChanged("AvgData"); }
        }
        #region 属性改变
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if(PropertyChanged!=null){
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
	#endregion
}
