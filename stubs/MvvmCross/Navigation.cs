// Stand-in for MvvmCross's navigation service: view models are built through the application's
// locator and handed to a presenter that the host implements; a navigation with a result completes
// when the view model is closed with one (default on a plain Close).
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation.EventArguments
{
    public interface IMvxNavigateEventArgs
    {
        IMvxViewModel ViewModel { get; }
    }

    public class MvxNavigateEventArgs : IMvxNavigateEventArgs
    {
        public MvxNavigateEventArgs(IMvxViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public IMvxViewModel ViewModel { get; }
    }
}

namespace MvvmCross.Presenters
{
    /// <summary>
    /// Shows and closes the view of a view model; the host program implements it.
    /// </summary>
    public interface IMvxViewPresenter
    {
        Task<bool> Show(IMvxViewModel viewModel, IMvxBundle presentationBundle);
        Task<bool> Close(IMvxViewModel viewModel);
    }
}

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        Task Navigate(IMvxViewModel viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task Navigate<TParameter>(IMvxViewModel<TParameter> viewModel, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<TResult> Navigate<TResult>(IMvxViewModelResult<TResult> viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<TResult> Navigate<TParameter, TResult>(IMvxViewModel<TParameter, TResult> viewModel, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel;
        Task Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter>;
        Task<TResult> Navigate<TViewModel, TResult>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModelResult<TResult>;
        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter, TResult>;
        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);
        Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default);
    }

    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly IMvxViewModelLocatorCollection _locators;
        private readonly IMvxViewPresenter _presenter;
        private readonly Dictionary<IMvxViewModel, TaskCompletionSource<object>> _pendingResults =
            new Dictionary<IMvxViewModel, TaskCompletionSource<object>>();

        public MvxNavigationService(IMvxViewModelLocatorCollection locators, IMvxViewPresenter presenter)
        {
            _locators = locators;
            _presenter = presenter;
        }

        private IMvxViewModelLocator Locator => _locators.FindViewModelLocator();

        public async Task Navigate(IMvxViewModel viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            Locator.Reload(viewModel, null, null);
            await _presenter.Show(viewModel, presentationBundle);
        }

        public async Task Navigate<TParameter>(IMvxViewModel<TParameter> viewModel, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            await _presenter.Show(Locator.Reload(viewModel, param, null, null), presentationBundle);
        }

        public Task<TResult> Navigate<TResult>(IMvxViewModelResult<TResult> viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            // The cancellation token is not used here. In MvvmCross, cancelling it closes the view
            // model with a default result.
            var completion = Expect(viewModel);
            Locator.Reload(viewModel, null, null);
            return ShowAndWait<TResult>(viewModel, completion, presentationBundle);
        }

        public Task<TResult> Navigate<TParameter, TResult>(IMvxViewModel<TParameter, TResult> viewModel, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var completion = Expect(viewModel);
            Locator.Reload(viewModel, param, null, null);
            return ShowAndWait<TResult>(viewModel, completion, presentationBundle);
        }

        public async Task Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            await _presenter.Show(Locator.Load(viewModelType, null, null), presentationBundle);
        }

        public Task Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel
            => Navigate(typeof(TViewModel), presentationBundle, cancellationToken);

        public async Task Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter>
        {
            await _presenter.Show(Locator.Load(typeof(TViewModel), param, null, null), presentationBundle);
        }

        public Task<TResult> Navigate<TViewModel, TResult>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModelResult<TResult>
            => Navigate((IMvxViewModelResult<TResult>)Mvx.IoCProvider.IoCConstruct(typeof(TViewModel)), presentationBundle, cancellationToken);

        public Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter, TResult>
            => Navigate((IMvxViewModel<TParameter, TResult>)Mvx.IoCProvider.IoCConstruct(typeof(TViewModel)), param, presentationBundle, cancellationToken);

        public Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
        {
            // In this stub a pending result navigation completes with default. In MvvmCross, a
            // result view model that is destroyed without a result cancels the awaited task
            // instead, so awaiting it throws.
            Complete(viewModel, null);
            return _presenter.Close(viewModel);
        }

        public Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default)
        {
            Complete(viewModel, result);
            return _presenter.Close(viewModel);
        }

        private TaskCompletionSource<object> Expect<TResult>(IMvxViewModelResult<TResult> viewModel)
        {
            var completion = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            viewModel.CloseCompletionSource = completion;
            lock (_pendingResults)
                _pendingResults[viewModel] = completion;
            return completion;
        }

        private void Complete(IMvxViewModel viewModel, object result)
        {
            TaskCompletionSource<object> completion;
            lock (_pendingResults)
            {
                if (!_pendingResults.TryGetValue(viewModel, out completion))
                    return;
                _pendingResults.Remove(viewModel);
            }
            completion.TrySetResult(result);
        }

        private async Task<TResult> ShowAndWait<TResult>(IMvxViewModel viewModel, TaskCompletionSource<object> completion, IMvxBundle presentationBundle)
        {
            await _presenter.Show(viewModel, presentationBundle);
            var result = await completion.Task;
            return result is TResult typed ? typed : default;
        }
    }
}
