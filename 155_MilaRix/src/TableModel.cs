/*
 * Builds the row data behind the view's three increment grids. IncrementParam is one bindable row
 * holding a position label and an increment text, and it raises a change notification on each set
 * so bound cells refresh. QulityParam, RigidityParam and DampParam each fill a list of these rows
 * with only Position set and Increment left empty for the user. The quality list labels single
 * positions, while the other two share the fixed label table in CommonDefine.GetPosition.
 */
using System.Collections.Generic;
using ObdeVio;

namespace MilaRix
{
    /// <summary>
    /// 增量模型
    /// </summary>
    public class IncrementParam : NotifyPropertyChanged
    {
        #region 数据绑定

        /// <summary>
        /// 位置
        /// </summary>
        private string _Position;
        public string Position
        {
            get
            {
                return _Position;
            }
            set
            {
                _Position = value;
                // The notification name must match the property name, or WPF bindings to Position
                // will not refresh.
                OnPropertyChanged("Position");
            }
        }

        /// <summary>
        /// 增量
        /// </summary>
        private string _Increment;
        public string Increment
        {
            get
            {
                return _Increment;
            }
            set
            {
                _Increment = value;
                OnPropertyChanged("Increment");
            }
        }

        #endregion
    }

    public class QulityParam
    {
        public List<IncrementParam> m_lstParam;

        public QulityParam()
        {
            m_lstParam = new List<IncrementParam>();

            // Counts 0 to 17 but skips i == 8, so 17 rows come out: 1Z+ to 8Z+, then 10Z+ to 18Z+,
            // with no 9Z+ row.
            for (int i = 0; i < 18; i++)
            {
                if (i != 8)
                {
                    IncrementParam param = new IncrementParam();
                    param.Position = (i + 1).ToString() + "Z+";
                    m_lstParam.Add(param);
                }
            }
        }
    }

    public class RigidityParam
    {
        public List<IncrementParam> m_lstParam;

        public RigidityParam()
        {
            m_lstParam = new List<IncrementParam>();
            // The 17 iterations match cases 0 to 16 in GetPosition; a higher count would add rows
            // with an empty Position.
            for (int i = 0; i < 17; i++)
            {
                IncrementParam param = new IncrementParam();
                param.Position = CommonDefine.GetPosition(i);
                m_lstParam.Add(param);
            }
        }
    }

    public class DampParam
    {
        public List<IncrementParam> m_lstParam;

        public DampParam()
        {
            m_lstParam = new List<IncrementParam>();
            for (int i = 0; i < 17; i++)
            {
                IncrementParam param = new IncrementParam();
                // These are the same labels as the rigidity list but separate row objects, so
                // edits in one grid do not appear in the other.
                param.Position = CommonDefine.GetPosition(i);
                m_lstParam.Add(param);
            }
        }
    }

    class CommonDefine
    {
        /// <summary>
        /// Maps a row index to its fixed position label; for example, i = 4 gives "3Z+ 1Z+".
        /// Indexes outside 0 to 16 fall to default and return an empty label.
        /// </summary>
        public static string GetPosition(int i)
        {
            string position = "";

            switch (i)
            {
                case 0:
                    position = "1Z+";
                    break;
                case 1:
                    position = "2Z+";
                    break;
                case 2:
                    position = "2Z+ 1Z+";
                    break;
                case 3:
                    position = "3Z+";
                    break;
                case 4:
                    position = "3Z+ 1Z+";
                    break;
                case 5:
                    position = "3Z+ 2Z+";
                    break;
                case 6:
                    position = "4Z+";
                    break;
                case 7:
                    position = "4Z+ 1Z+";
                    break;
                case 8:
                    position = "4Z+ 2Z+";
                    break;
                case 9:
                    position = "4Z+ 3+";
                    break;
                case 10:
                    position = "5Z+";
                    break;
                case 11:
                    position = "5Z+ 2+";
                    break;
                case 12:
                    position = "5Z+ 3+";
                    break;
                case 13:
                    position = "5Z+ 4+";
                    break;
                case 14:
                    position = "6Z+";
                    break;
                case 15:
                    position = "6Z+ 3Z+";
                    break;
                case 16:
                    position = "6Z+ 5Z+";
                    break;
                default:
                    break;
            }

            return position;
        }
    }
}
