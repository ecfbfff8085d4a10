/*
 * Wraps an action that takes a T as a WPF ICommand. Execute casts the command parameter to T and
 * passes it on, while CanExecute passes the raw parameter to an optional predicate. Bound controls
 * re-query their enabled state whenever CommandManager raises RequerySuggested.
 */
using System;
using System.Windows.Input;
using System.Windows;

namespace FenbeVel
{
    public class RelayCmd<T> : ICommand
    {
        readonly Action<T> _execute;
        /// <summary>
        /// Optional; when it is null, CanExecute always returns true.
        /// </summary>
        readonly Predicate<object> _canExecute;

        public RelayCmd(Action<T> execute) : this(execute, null)
        {
        }
        //语句可以运行（不能运行返回false --》 灰色）     
        public RelayCmd(Action<T> execute, Predicate<object> canExecute)
        {
            if (execute == null)
            {
                // A missing action is rejected here, so Execute needs no null check.
                throw new ArgumentNullException("execute");
            }

            _execute = execute;
            _canExecute = canExecute;
        }
        public bool CanExecute(object parameter)//存在连接，连接到前端界面
        {
            return _canExecute == null || _canExecute(parameter);
        }
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }
        public void Execute(object parameter)//implement the Command
        {
            // The cast needs parameter to be a T, or null when T is a reference type.
            _execute((T)parameter);
        }
    }
}
