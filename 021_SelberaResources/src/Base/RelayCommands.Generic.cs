/*
 * Wraps an Action<T> and an optional Predicate<T> as a WPF ICommand, casting the object parameter
 * to T before calling either one. Without a predicate the command can always execute, and it takes
 * no CanExecuteChanged subscribers.
 */
using System;
using System.Windows.Input;

namespace Selbera.Resources.Base
{
    public class RelayCommands<T> : ICommand
    {
        public Action<T> ExecuteCommand { get; private set; }
        public Predicate<T> CanExecuteCommand { get; private set; }
        public RelayCommands(Action<T> executeCommand,Predicate<T>  canExecuteCommand)
        {
            this.ExecuteCommand = executeCommand;
            this.CanExecuteCommand = canExecuteCommand;
        }
        /// <summary>
        /// Passes a null predicate, so CanExecute returns true for every parameter.
        /// </summary>
        public RelayCommands(Action<T> executeCommand):this(executeCommand,null)
        {

        }
        public void Execute(object parameter)
        {
            if (this.ExecuteCommand!=null)
            {
                // The cast throws if the parameter is not a T, so the command must be bound with a
                // parameter of the matching type.
                this.ExecuteCommand((T)parameter);
            }
        }
        public bool CanExecute(object parameter)
        {
            return this.CanExecuteCommand==null || this.CanExecuteCommand((T)parameter);
        }
        public event EventHandler CanExecuteChanged
        {
            // Handlers join CommandManager.RequerySuggested only when a predicate exists, because
            // without one the CanExecute result cannot change.
            add { if (this.CanExecuteCommand!=null)CommandManager.RequerySuggested += value;}
            remove { if (this.CanExecuteCommand!=null) CommandManager.RequerySuggested -= value;}
        }
    }
}
