/*
 * Turns item selection on a bottom navigation view into a call of the bound command, passing the
 * item id's name rather than its numeric id. The handler is attached when events are subscribed
 * and detached on dispose, and the command is kept from the last value the binding set.
 */
using System.Windows.Input;
using Android.App;
using Google.Android.Material.BottomNavigation;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;

namespace DorraVex.Droid.Bindings
{
    /// <summary>
    /// Runs the bound command with the id name of the tab-bar item the user selects, for example
    /// "tab_search" for the item with id tab_search.
    /// </summary>
    public class TabbarNavigationItemSelectedBinding : MvxTargetBinding<BottomNavigationView, ICommand>
    {
        private ICommand _command;

        public TabbarNavigationItemSelectedBinding(BottomNavigationView target) : base(target)
        {
        }

        /// <summary>
        /// One way only: the view model supplies the command, and nothing is read back from the
        /// view.
        /// </summary>
        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override void SubscribeToEvents()
        {
            Target.NavigationItemSelected += OnNavigationItemSelected;
        }

        protected override void SetValue(ICommand value)
        {
            _command = value;
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && Target != null)
            {
                Target.NavigationItemSelected -= OnNavigationItemSelected;
            }

            base.Dispose(isDisposing);
        }

        private void OnNavigationItemSelected(object sender, BottomNavigationView.NavigationItemSelectedEventArgs e)
        {
            // The name comes from the application resources, so it has no package or type prefix.
            var tabId = Application.Context.Resources.GetResourceEntryName(e.Item.ItemId);

            // When no command is bound, or the command refuses the name, nothing runs.
            if (_command?.CanExecute(tabId) == true)
            {
                _command.Execute(tabId);
            }
        }
    }
}
