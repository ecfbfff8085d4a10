/*
 * Holds a Rows × Columns grid of doubles with running extremes and turns it into row lists for
 * data binding. Each row holds a localized label built from its 1-based row number, followed by
 * the cell values.
 */
using System.Collections.Generic;
using ObdeVio;

namespace ModalAnalysis.Views
{
    public class Histogram
    {
        private double[,] data;
        
        public double Max { get; set; }
        public double Min { get; set; }
        
        public int Rows { get; private set; }
        public int Columns { get; private set; }

        public Histogram(int x, int y)
        {
            Rows = x;
            Columns = y;
            data = new double[Rows, Columns];
            // Starting at the opposite extremes lets the first SetData set both. Max and Min cover
            // every value ever passed in, including values later overwritten.
            Max = double.MinValue;
            Min = double.MaxValue;
        }

        public void SetData(int x, int y, double value)
        {
            data[x, y] = value;
            Max = value > Max ? value : Max;
            Min = value < Min ? value : Min;
        }

        public double GetData(int x, int y)
        {
            return data[x, y];
        }

        public List<StrList> GetBindingData()
        {
            var result = new List<StrList>();
            for (int i = 0; i < Rows; i++)
            {
                var row = new StrList();
                row.Add(string.Format(MultiLanguage.GetText(19452), i + 1));
                for (int j = 0; j < Columns; j++)
                {
                    row.Add(GetData(i,j).ToString(2));
                }
                result.Add(row);
            }
            return result;
        }

        public List<StrList> GetBindingData( double [] freqColumn)
        {
            var result = this.GetBindingData();
            for (int i = 0; i < Rows; i++)
            {
                var row = result[i];
                // Index 1 places the frequency right after the row label, and freqColumn needs at
                // least Rows entries.
                row.Insert(1, freqColumn[i].ToString(2));
            }
            return result;
        }
    }
}
