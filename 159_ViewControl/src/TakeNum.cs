/*
 * Holds a test name, test point, task point count and run serial number as one bindable object.
 * The TestName, TestPoint and TaskPointNum setters call OnPropertyChanged from the
 * NotifyPropertyChanged base, passing the property's name, but only when the value actually
 * changes.
 */
using ObdeVio;

namespace ViewControl
{
    public class TakeNum : NotifyPropertyChanged
    {
        #region 字段
        string _testName;
        string _testPoint;
        int _taskPointNum;
        string _runSerNum;
        #endregion

        #region 属性声明

        public string TestName
        {
            get { return this._testName; }
            set
            {
                // String != compares by value, so assigning an equal string, or null over null,
                // skips the notification and spares bound listeners a redundant update.
                if (this._testName != value)
                {
                    this._testName = value;
                    // The name passed must match the property name exactly, since listeners match
                    // on this string.
                    this.OnPropertyChanged("TestName");
                }
            }
        }



        public string TestPoint
        {
            get { return this._testPoint; }
            set
            {
                if (this._testPoint != value)
                {
                    this._testPoint = value;
                    this.OnPropertyChanged("TestPoint");
                }
            }
        }

        public int TaskPointNum
        {
            get { return this._taskPointNum; }
            set
            {
                // Setting an unchanged count, such as 3 when it is already 3, raises nothing.
                if (this._taskPointNum != value)
                {
                    this._taskPointNum = value;
                    this.OnPropertyChanged("TaskPointNum");
                }
            }
        }



        public string RunSerNum
        {
            get { return this._runSerNum; }
            set
            {
                if (this._runSerNum != value)
                {
                    this._runSerNum = value;
                }
            }
        }
        #endregion
    }
}
