using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace FenbeVel
{
    /// <summary>
    /// MultinomialComboBox.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MultinomialComboBox : UserControl
    {
        /// <summary>
        /// Ticks are tracked in click order here, separately from each item's IsChecked flag.
        /// </summary>
        private List<CheckItem> _selectedItems = new List<CheckItem>();
        public int MinSelectCount { get; set; }

        /// <summary>
        /// ComboBox에서 선택된 항목이 변경되었을때 발생하는 이벤트
        /// </summary>
        public event RoutedEventHandler SelectionChanged;

        /// <summary>
        /// ComboBox의 ItemSource
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return cmbItems.ItemsSource; }
            // Resetting to null first makes the ComboBox rebuild its items even when the same
            // collection instance is assigned again.
            set { cmbItems.ItemsSource = null; cmbItems.ItemsSource= value;  }
        }

        /// <summary>
        /// 선택된 아이템 리스트
        /// </summary>
        public List<CheckItem> SelectedItems
        {
            get { return _selectedItems; }
            set 
            {
                // Items are copied into the existing list rather than keeping the passed
                // reference, so later changes to the caller's list do not reach this control.
                _selectedItems.Clear();
                foreach (var item in value)
                {
                    _selectedItems.Add(item);
                }
                SetSelectValues();
            }
        }

        /// <summary>
        /// 생성자
        /// </summary>
        public MultinomialComboBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 사용자가 체크박스를 조작했을때 발생하는 함수
        /// </summary>
        private void CheckBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CheckBox radio = sender as CheckBox;
            CheckItem item = (CheckItem)radio.DataContext;

            // The two-way IsChecked binding has already updated the item by the time Click fires,
            // so the box's state is the new state and the list is adjusted to match it.
            if(radio.IsChecked.Value == false)
            {
                //CheckBox가 사용자에 의해 Unchecked 되었을때
                if(_selectedItems.Count == MinSelectCount)
                {
                    radio.IsChecked = true;
                    return;
                }

                _selectedItems.Remove(item);
            }
            else
            {
                //CheckBox가 사용자에 의해 Checked 되었을때
                _selectedItems.Add(item);
            }

            SetSelectValues();
            OnSelectionChanged(this, e);
        }

        /// <summary>
        /// 선택된 항목 텍스트를 설정합니다
        /// </summary>
        private void SetSelectValues()
        {
            // The text is rebuilt from scratch, so each entry ends with a semicolon; for "A" and
            // "B" the line reads "A;B;".
            txtSelecedValues.Text = string.Empty;
            if (_selectedItems == null) return;
            foreach(CheckItem item in _selectedItems)
            {
                txtSelecedValues.Text += item.Text + ";";
            }
        }

        /// <summary>
        /// SelecctionChanged 이벤트를 발생시킵니다.
        /// </summary>
        private void OnSelectionChanged(object sender,RoutedEventArgs e)
        {
            if(SelectionChanged != null)
                SelectionChanged(sender, e);
        }
    }

    /// <summary>
    /// MultinomialComboBox에서 사용하는 아이템 클래스
    /// </summary>
    public class CheckItem : System.ComponentModel.INotifyPropertyChanged
    {
        private string _Text;
        private bool _IsChecked;

        /// <summary>
        /// 체크박스의 표시될 내용
        /// </summary>
        public string Text
        {
            get { return _Text; }
            // PropertyChanged is raised only on a real change, so setting the same value does not
            // refresh the bound CheckBox.
            set { if (this._Text != value) { _Text = value; OnPropertyChanged("Text"); } }
        }

        /// <summary>
        /// 체크박스 체크 상태
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { if (this._IsChecked != value) { _IsChecked = value; OnPropertyChanged("IsChecked"); } }
        }

        /// <summary>
        /// CheckItem을 생성합니다
        /// </summary>
        /// <param name="text">표시될 문자</param>
        /// <param name="isCheck">체크 상태</param>
        public static CheckItem CreateCheckItem(string text, bool isCheck = false)
        {
            CheckItem item = new CheckItem();
            item.Text = text;
            item.IsChecked = isCheck;

            return item;
        }

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
