/*
 * Wraps an async delegate as an MvvmCross command that tracks whether a run is in progress.
 * ExecuteAsync checks CanExecute, sets IsExecuting, runs the delegate through
 * ExceptionInterceptor, and clears the flag in a finally block. Every real change of the flag
 * raises CanExecuteChanged, so bound controls disable while a run is in progress and enable again
 * after it.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Interceptors;

namespace DorraVex.Core.Commands
{
    /// <summary>
    /// Async command whose failures are shown to the user by ExceptionInterceptor instead of
    /// being thrown. A run that starts while another is executing is skipped.
    /// </summary>
    public class SafeAsyncCommand : MvxNotifyPropertyChanged, ISafeAsyncCommand, IMvxCommand
    {
        #region -- Fields --

        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;
        private bool _isExecuting;

        #endregion

        public SafeAsyncCommand(Func<Task> execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool IsExecuting
        {
            get => _isExecuting;
            set
            {
                // SetProperty returns true only when the value actually changes, so setting the
                // same value again raises no events.
                if (SetProperty(ref _isExecuting, value))
                {
                    RaiseCanExecuteChanged();
                }
            }
        }

        #region -- Public methods --

        /// <summary>
        /// A run is allowed only when none is in progress and the optional predicate agrees; with
        /// no predicate only the busy flag counts.
        /// </summary>
        public bool CanExecute() => !IsExecuting && (_canExecute?.Invoke() ?? true);

        public bool CanExecute(object parameter) => CanExecute();

        /// <summary>
        /// Starts the run without awaiting it, so this call returns at the first await inside
        /// ExecuteAsync.
        /// </summary>
        public void Execute() => ExecuteAsync();

        public void Execute(object parameter) => ExecuteAsync(parameter);

        public async Task ExecuteAsync(object parameter = null)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            IsExecuting = true;
            try
            {
                await ExceptionInterceptor.Intercept(_execute);
            }
            finally
            {
                // Runs even if Intercept throws, so the command never stays disabled after a
                // failed run.
                IsExecuting = false;
            }
        }

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        #endregion
    }
}
