/*
 * Shows an editable form section for one property, with name, comment, region, purchase year and
 * the BankBurden flag. One constructor makes a blank item with no id. The other fills the fields
 * from an EstateEntity and keeps its id. GetChanges builds a new entity from the current field
 * values. The delete command forwards this item to the owner's action, and the section command
 * toggles VisibleSection.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity.MortgageRequest.Fill;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Mortgage;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling.Items
{
    public class FillingEstateItemViewModel : SimpleViewModel, IFillItem
    {
        /// <summary>
        /// Null for items built without an entity; GetChanges passes it through unchanged as Id.
        /// </summary>
        private readonly int? _estateId;
        private MvxCommand _deleteCommand;
        private string _name;
        private string _comment;
        private string _region;
        /// <summary>
        /// Stays 0 on blank items and is sent as 0 unless the user sets it.
        /// </summary>
        private int _buyYear;
        private bool _bankBurden;
        private bool _visibleSection;

        private ISafeAsyncCommand _changeSectionCommand;
        private readonly Action<FillingEstateItemViewModel> _deleteAction;

        public string Title { get; }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string Comment
        {
            get => _comment;
            set => SetProperty(ref _comment, value);
        }

        public string Region
        {
            get => _region;
            set => SetProperty(ref _region, value);
        }

        public int BuyYear
        {
            get => _buyYear;
            set => SetProperty(ref _buyYear, value);
        }

        public bool BankBurden
        {
            get => _bankBurden;
            set => SetProperty(ref _bankBurden, value);
        }

        public bool VisibleSection
        {
            get => _visibleSection;
            set => SetProperty(ref _visibleSection, value);
        }

        /// <summary>
        /// The delete action is optional; without one, DeleteCommand does nothing.
        /// </summary>
        public FillingEstateItemViewModel(string title, Action<FillingEstateItemViewModel> deleteAction = null)
        {
            Title = title;
            _deleteAction = deleteAction;
        }

        public FillingEstateItemViewModel(string title, EstateEntity entity, Action<FillingEstateItemViewModel> deleteAction = null)
        {
            Title = title;
            _estateId = entity.Id;
            _deleteAction = deleteAction;

            // Values go through the property setters, so each raises a change notification even
            // during construction.
            Name = entity.Name;
            Comment = entity.Comment;
            Region = entity.Region;
            BuyYear = entity.BuyYear;
            BankBurden = entity.BankBurden;
        }

        /// <summary>
        /// Returns a fresh object on each call and never touches the entity from the constructor.
        /// Null strings become empty strings, so a blank item yields "" for Name, Comment and
        /// Region.
        /// </summary>
        public EstateEntity GetChanges()
        {
            return new EstateEntity
            {
                Id = _estateId,
                Name = Name ?? string.Empty,
                Comment = Comment ?? string.Empty,
                Region = Region ?? string.Empty,
                BuyYear = BuyYear,
                BankBurden = BankBurden,
            };
        }

        public ISafeAsyncCommand ChangeSectionCommand => _changeSectionCommand ?? (_changeSectionCommand = new SafeAsyncCommand(OnChangeSection));

        private async Task OnChangeSection()
        {
            VisibleSection = !VisibleSection;
        }

        /// <summary>
        /// Unlike the other commands this one is a synchronous MvxCommand, so OnDelete runs
        /// directly on execute.
        /// </summary>
        public MvxCommand DeleteCommand => _deleteCommand ?? (_deleteCommand = new MvxCommand(OnDelete));

        private void OnDelete()
        {
            _deleteAction?.Invoke(this);
        }
    }
}
