/*
 * Command contract offering synchronous and awaitable execution, a can-execute refresh and a
 * settable IsExecuting flag.
 */
using System.Threading.Tasks;

namespace DorraVex.Core.Commands
{
    public interface ISafeAsyncCommand
    {
        void Execute();
        void Execute(object parameter);
        Task ExecuteAsync(object parameter = null);
        void RaiseCanExecuteChanged();

        bool IsExecuting { get; set; }
    }
}
