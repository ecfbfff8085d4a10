/*
 * Holds one picked frequency for binding: its value, its position on the FFT frequency axis, and a
 * display number that AcsViewModel renumbers from 1 after each add or remove. Each setter raises
 * PropertyChanged only when the value really changes.
 */
using System;
using System.ComponentModel;

namespace MilaRix
{
    public class FrequencyNode : INotifyPropertyChanged
    {
        private int m_num;
        private float m_freq;
        private int m_index;

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Number stays 0 until the owner renumbers the selection.
        /// </summary>
        public FrequencyNode(float freq, int index)
        {
            m_freq = freq;
            m_index = index;
        }

        public int Number
        {
            get { return m_num; }
            set
            {
                if (value != m_num)
                {
                    m_num = value;
                    OnPropertyChanged("Number");
                }
            }
        }

        public float Freq
        {
            get { return m_freq; }
            set
            {
                if (value != m_freq)
                {
                    m_freq = value;
                    OnPropertyChanged("Freq");
                }
            }
        }

        public int Index
        {
            get { return m_index; }
            set
            {
                if (value != m_index)
                {
                    m_index = value;
                    OnPropertyChanged("Index");
                }
            }
        }
    }
}
