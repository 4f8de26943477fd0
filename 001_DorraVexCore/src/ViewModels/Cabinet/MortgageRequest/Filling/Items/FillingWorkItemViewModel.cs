/*
 * Backs one work-place entry of a mortgage request form: the item starts either empty or filled
 * from a WorkPlaceEntity, and it holds each field as a bindable string. Some fields are set by
 * picking from directory lists through dialog commands. GetChanges turns the current values back
 * into a new WorkPlaceEntity that carries the original Id, and IsValid checks OrgInn. Deletion is
 * handed to a callback supplied by the owner. Each command is created on first read and cached.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.DTO.MortgageRequest.Fill;
using DorraVex.Core.Data.Entity.MortgageRequest.Fill;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling.Items
{
    public class FillingWorkItemViewModel : SimpleViewModel, IFillItem
    {
        /// <summary>
        /// Stays null for items built by the empty constructor, so GetChanges then yields an entity
        /// whose Id is null; the entity constructor copies it from entity.Id.
        /// </summary>
        private readonly int? _workPlaceId;
        /// <summary>
        /// Optional and supplied by the owner; when it is null, DeleteCommand runs but does
        /// nothing.
        /// </summary>
        private readonly Action<FillingWorkItemViewModel> _deleteAction;
        /// <summary>
        /// Supplies the employment and field-activity choice lists; those two commands call it
        /// directly, so it must be non-null for them.
        /// </summary>
        private readonly MortgageDirectoryEntity _mortgageDirectory;

        #region Properties
        public string Title { get; }

        private string _employmentType;
        public string EmploymentType
        {
            get => _employmentType;
            set => SetProperty(ref _employmentType, value);
        }

        private string _organisationName;
        public string OrganisationName
        {
            get => _organisationName;
            set => SetProperty(ref _organisationName, value);
        }

        private string _position;
        public string Position
        {
            get => _position;
            set => SetProperty(ref _position, value);
        }

        private string _experience;
        public string Experience
        {
            get => _experience;
            set => SetProperty(ref _experience, value);
        }

        private string _income;
        public string Income
        {
            get => _income;
            set => SetProperty(ref _income, value);
        }

        private string _orgInn;
        public string OrgInn
        {
            get => _orgInn;
            set => SetProperty(ref _orgInn, value);
        }

        private string _typeOwner;
        public string TypeOwner
        {
            get => _typeOwner;
            set => SetProperty(ref _typeOwner, value);
        }

        private string _fieldActivity;
        public string FieldActivity
        {
            get => _fieldActivity;
            set => SetProperty(ref _fieldActivity, value);
        }

        private string _staffCount;
        public string StaffCount
        {
            get => _staffCount;
            set => SetProperty(ref _staffCount, value);
        }

        private string _organisationAge;
        public string OrganisationAge
        {
            get => _organisationAge;
            set => SetProperty(ref _organisationAge, value);
        }

        private string _address;
        public string Address
        {
            get => _address;
            set => SetProperty(ref _address, value);
        }

        private string _organizationWebSite;
        public string OrganisationWebSite
        {
            get => _organizationWebSite;
            set => SetProperty(ref _organizationWebSite, value);
        }

        private string _organisationPhone;
        public string OrganisationPhone
        {
            get => _organisationPhone;
            set => SetProperty(ref _organisationPhone, value);
        }

        /// <summary>
        /// Starts false and is flipped by ChangeSectionCommand.
        /// </summary>
        private bool _visibleSection = false;
        public bool VisibleSection
        {
            get => _visibleSection;
            set => SetProperty(ref _visibleSection, value);
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Creates a blank item: every field is null until edited, and _workPlaceId stays null.
        /// </summary>
        public FillingWorkItemViewModel(string title, MortgageDirectoryEntity mortgageDirectory, Action<FillingWorkItemViewModel> deleteAction = null)
        {
            Title = title;
            _mortgageDirectory = mortgageDirectory;
            _deleteAction = deleteAction;
        }

        /// <summary>
        /// Reads entity.Id and every field directly, so entity must not be null; values go through
        /// the property setters, not straight into the backing fields.
        /// </summary>
        public FillingWorkItemViewModel(string title, WorkPlaceEntity entity, MortgageDirectoryEntity mortgageDirectory, Action<FillingWorkItemViewModel> deleteAction = null)
        {
            Title = title;
            _mortgageDirectory = mortgageDirectory;
            _workPlaceId = entity.Id;

            _deleteAction = deleteAction;
            EmploymentType = entity.Employment;
            OrganisationName = entity.OrganisationName;
            Position = entity.Position;
            Experience = entity.Experience;
            Income = entity.Incoming;
            OrgInn = entity.OrganisationInn;
            TypeOwner = entity.TypeOwner;
            FieldActivity = entity.FieldActivity;
            StaffCount = entity.StaffCount;
            OrganisationAge = entity.OrganisationAge;
            Address = entity.Address;
            OrganisationWebSite = entity.OrganisationWebSite;
            OrganisationPhone = entity.OrganisationPhone;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Builds a fresh entity on each call, replacing null fields with empty strings; for
        /// example, a Position that was never set comes back as "". Id is passed through unchanged,
        /// so a null Id stays null.
        /// </summary>
        public WorkPlaceEntity GetChanges()
        {
            return new WorkPlaceEntity
            {
                Id = _workPlaceId,
                Employment = EmploymentType ?? String.Empty,
                OrganisationName = OrganisationName ?? String.Empty,
                Position = Position ?? String.Empty,
                Experience = Experience ?? String.Empty,
                Incoming = Income ?? String.Empty,
                OrganisationInn = OrgInn ?? String.Empty,
                TypeOwner = TypeOwner ?? String.Empty,
                FieldActivity = FieldActivity ?? String.Empty,
                StaffCount = StaffCount ?? String.Empty,
                OrganisationAge = OrganisationAge ?? String.Empty,
                Address = Address ?? String.Empty,
                OrganisationWebSite = OrganisationWebSite ?? String.Empty,
                OrganisationPhone = OrganisationPhone ?? String.Empty
            };
        }

        /// <summary>
        /// Sets message to empty on success. Checks run in order and stop at the first failure: a
        /// missing OrgInn gives the first message, and any other length gives the second. For
        /// example, "12345" (5 characters) fails the length check, while a 10- or 12-character
        /// value passes. Only the length is checked.
        /// </summary>
        public bool IsValid(out string message)
        {
            message = String.Empty;

            if (OrgInn.IsNullOrEmpty())
            {
                message = "Не указан ИНН";
                return false;
            }

            // Reached only when OrgInn is non-empty, so it is not null here.
            if (OrgInn.Length != 10 && OrgInn.Length != 12)
            {
                message = "ИНН должен быть 10 или 12 цифр";
                return false;
            }

            return true;
        }
        #endregion

        #region Command
        private ISafeAsyncCommand _changeSectionCommand;
        public ISafeAsyncCommand ChangeSectionCommand
        {
            get
            {
                // The command is built on the first read and the same instance is returned
                // afterwards; the other command properties follow this pattern.
                return _changeSectionCommand ?? (_changeSectionCommand = new SafeAsyncCommand(OnChangeSection));
            }
        }

        /// <summary>
        /// Contains no await, so the toggle completes synchronously within the command call.
        /// </summary>
        private async Task OnChangeSection()
        {
            VisibleSection = !VisibleSection;
        }

        private ISafeAsyncCommand _employmentTypeSelectCommnd;
        public ISafeAsyncCommand EmploymentTypeSelectCommnd
        {
            get
            {
                return _employmentTypeSelectCommnd ?? (_employmentTypeSelectCommnd = new SafeAsyncCommand(OnEmploymentTypeSelect));
            }
        }

        /// <summary>
        /// Shows the directory's employment list, and the callback writes the picked value into
        /// EmploymentType; nothing changes if the callback never fires.
        /// </summary>
        private async Task OnEmploymentTypeSelect()
        {
            DialogHelper.MortgateDirectorySelectDialog(
                _mortgageDirectory.GetEmployment(),
                selectedItem => { EmploymentType = selectedItem; });
        }

        private ISafeAsyncCommand _typeOwnerSelectCommand;
        public ISafeAsyncCommand TypeOwnerSelectCommand
        {
            get
            {
                return _typeOwnerSelectCommand ?? (_typeOwnerSelectCommand = new SafeAsyncCommand(OnTypeOwnerSelect));
            }
        }

        private async Task OnTypeOwnerSelect()
        {
            // Builds a new two-option list on each call instead of reading it from the directory,
            // then stores the picked name in TypeOwner.
            DialogHelper.MortgateDirectorySelectDialog(
                new List<DirectoryDto> { new DirectoryDto { Name = "Государственая" }, new DirectoryDto { Name = "Частная" } },
                selectedItem => { TypeOwner = selectedItem; });
        }

        private ISafeAsyncCommand _fieldActivitySelectCommand;
        public ISafeAsyncCommand FieldActivitySelectCommand
        {
            get
            {
                return _fieldActivitySelectCommand ?? (_fieldActivitySelectCommand = new SafeAsyncCommand(OnFieldActivitySelect));
            }
        }

        private async Task OnFieldActivitySelect()
        {
            // Same flow as the employment selection, but it uses the directory's field-activity
            // list and writes FieldActivity.
            DialogHelper.MortgateDirectorySelectDialog(
                _mortgageDirectory.GetFieldActivity(),
                selectedItem => { FieldActivity = selectedItem; });
        }

        private ISafeAsyncCommand _deleteCommand;
        public ISafeAsyncCommand DeleteCommand
        {
            get
            {
                return _deleteCommand ?? (_deleteCommand = new SafeAsyncCommand(OnDelete));
            }
        }

        /// <summary>
        /// Passes this item to the owner's callback and leaves any removal from a collection to
        /// that callback.
        /// </summary>
        private async Task OnDelete()
        {
            _deleteAction?.Invoke(this);
        }
        #endregion
    }
}
