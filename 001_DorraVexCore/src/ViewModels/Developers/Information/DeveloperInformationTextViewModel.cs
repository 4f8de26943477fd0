/*
 * Base for a page that shows the text of one information row. Prepare keeps the developer id, the
 * row id and the title from navigation. Initialize runs the subclass's LoadData after the base
 * setup, so both ids are set before LoadData runs.
 */
using System.Threading.Tasks;
using DorraVex.Core.Data.Managers.Developers;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Developers;

namespace DorraVex.Core.ViewModels.Developers.Information
{
    /// <summary>
    /// Shows the text of one information row of a developer; the subclass loads it.
    /// </summary>
    public abstract class DeveloperInformationTextViewModel : BasePageModel<InformationNavigationArgs>
    {
        #region Data
        protected readonly IDevelopersManager developersManager;
        /// <summary>
        /// Not readonly, because Prepare sets it after construction.
        /// </summary>
        protected int developerId;
        /// <summary>
        /// The row's id.
        /// </summary>
        protected int id;
        #endregion

        protected DeveloperInformationTextViewModel(IDevelopersManager developersManager)
        {
            this.developersManager = developersManager;
        }

        private string description;
        /// <summary>
        /// Set through SetProperty, so a value assigned after the view binds still reaches it.
        /// </summary>
        public string Description
        {
            get => description;
            set => SetProperty(ref description, value);
        }

        public override void Prepare(InformationNavigationArgs parameter)
        {
            developerId = parameter.DeveloperId;
            id = parameter.Id;
            Title = parameter.Title;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            await LoadData();
        }

        protected abstract Task LoadData();
    }
}
