/*
 * Adapts a parameterless action and an optional parameterless condition to WPF's ICommand. Both
 * CanExecute and Execute ignore the command parameter. Enabled state is re-queried whenever
 * CommandManager raises RequerySuggested.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenbeVel
{
    public class RelayCmd : ICommand
    {
        readonly Action execute;
        /// <summary>
        /// When this is null, the command is always enabled.
        /// </summary>
        readonly Func<bool> canExecute;
        public RelayCmd(Action execute) : this(execute, null)
        {
        }
        public RelayCmd(Action execute, Func<bool> canExecute)
        {
            // A null action is refused at construction, so Execute can call it without a check.
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            this.execute = execute;
            this.canExecute = canExecute;
        }
        public bool CanExecute(object parameter)
        {
            if (canExecute == null)
                return true;
            return canExecute();
        }
        /// <summary>
        /// Handlers are attached to CommandManager.RequerySuggested, so bound controls re-query CanExecute.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }
        public void Execute(object parameter)
        {
            this.execute();
        }
    }
}
