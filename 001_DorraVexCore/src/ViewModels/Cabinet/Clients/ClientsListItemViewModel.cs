/*
 * Wraps a client DTO as one row of a client list. The constructor copies the DTO fields once, and
 * only IsFirst and IsSelected raise change notifications, through SetProperty.
 */
using System;
using System.Linq;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.DTO.Cabinet;

namespace DorraVex.Core.ViewModels.Cabinet.Clients
{
    /// <summary>
    /// Элемент списка клиентов
    /// </summary>
    public sealed class ClientsListItemViewModel : MvxViewModel
    {
        private bool _isFirst;
        private bool _isSelected;

        public ClientsListItemViewModel(ClientSimpleDto dto, bool isFirst)
        {
            // A ClientId that is not an integer leaves id at 0, so Id becomes 0 and no exception
            // is thrown.
            Int32.TryParse(dto.ClientId, out var id);

            Id = id;
            Name = dto.Name;
            Phone = dto.Phone;
            Email = dto.Email;
            // A null avatar is stored as an empty string, so bindings never receive null.
            Avatar = dto.Avatar == null ? String.Empty : dto.Avatar;

            IsFirst = isFirst;
        }

        public int Id { get; private set; }

        public string Name { get; private set; }
        public string Phone { get; private set; }
        public string Avatar { get; private set; }
        public string Email { get; private set; }
        /// <summary>
        /// An empty Name yields the char '\0' turned into a one-character string, not an empty
        /// string.
        /// </summary>
        public string FirstLetter => Name.FirstOrDefault().ToString();

        public bool IsFirst
        {
            get => _isFirst;
            set => SetProperty(ref _isFirst, value);
        }
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
    }
}
