/*
 * Wraps a pair of delegates as a WPF ICommand, so a view model can pass lambdas to a Command
 * binding. Execute and CanExecute hand the parameter to the stored delegates, and with no
 * predicate the command always reports that it can run. Change notices come from
 * CommandManager.RequerySuggested, and only when a predicate was given.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Selbera.Resources.Base
{
    public class RelayCommands : ICommand
    {
        /// <summary>
        /// 执行命令，调用此方法时将执行相应的命令
        /// </summary>
        public Action<object> ExecuteCommand { get; private set; }

        /// <summary>
        /// 确定此命令是否可以在其当前状态下执行
        /// </summary>
        public Func<object,bool> CanExecuteCommand { get; private set; }

        public RelayCommands(Action<object> executeCommand, Func<object, bool> canExecuteCommand)
        {
            this.ExecuteCommand = executeCommand;
            this.CanExecuteCommand = canExecuteCommand;
        }

        public RelayCommands(Action<object> executeCommand)
            : this(executeCommand, null)
        {

        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Both accessors test the same predicate, which is fixed at construction, so a
                // handler added here is removed on the same path; without a predicate, listeners
                // are never subscribed.
                if (this.CanExecuteCommand != null)
                    CommandManager.RequerySuggested += value;
            }
            remove
            {
                if (this.CanExecuteCommand != null)
                    CommandManager.RequerySuggested -= value;
            }
        }

        public bool CanExecute(object parameter)
        {
            return this.CanExecuteCommand == null || this.CanExecuteCommand(parameter);
        }

        public void Execute(object parameter)
        {
            if (this.ExecuteCommand != null)
                this.ExecuteCommand(parameter);
        }
    }
}
