/*
 * Turns one DealEntity into display strings and flags for a deal list row. Address and Price read
 * only the first flat, and the contract prepayment and act fields are exposed only when either
 * Status or SubStatus equals the matching status constant. Stage decides both the date format and
 * its caption. Every property is computed from Entity on each read, so nothing is cached.
 */
using System.Linq;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;

namespace DorraVex.Core.ViewModels.Cabinet.Deals
{
    public class DealItemViewModel : MvxViewModel
    {
        /// <summary>
        /// Compared with Stage in Date and TimeTitle: a match shows time plus date, and any other
        /// stage shows a date-only deadline.
        /// </summary>
        private const string ShowStage = "Показ";
        /// <summary>
        /// PrepaymentStatus and PaidStatus match against either Status or SubStatus, so a deal
        /// whose sub-status alone carries the value still exposes the contract amounts.
        /// </summary>
        private const string PrepaymentStatus = "Авансирование";
        private const string PaidStatus = "Выплачена";

        public DealEntity Entity { get; private set; }
        public string ClientName => Entity.ClientName;

        public string Address
        {
            get
            {
                // Only the first flat is used; a null Flats array yields null here, which sends
                // Address to the Entity.Address fallback.
                var flat = Entity.Flats?.FirstOrDefault();

                // Both titles must be non-empty, otherwise the entity's own address is shown;
                // parking spaces get a different abbreviation before FlatNumber than other
                // property types.
                return flat != null && !string.IsNullOrEmpty(flat.ObjectTitle) && !string.IsNullOrEmpty(flat.BuildingTitle)
                    ? flat.PropertyType == PropertyType.Parking
                        ? $"{flat.ObjectTitle}, {flat.BuildingTitle}, м/м {flat.FlatNumber}"
                        : $"{flat.ObjectTitle}, {flat.BuildingTitle}, кв. {flat.FlatNumber}"
                    : Entity.Address;
            }
        }

        public bool NotOneFlat => GetFlatCount() > 1;
        /// <summary>
        /// Counts the flats beyond the first, e.g. 3 flats gives "+2"; it is meant to be read only
        /// when NotOneFlat is true.
        /// </summary>
        public string FlatCount => $"+{GetFlatCount() - 1}";

        public string Price
        {
            get
            {
                var flatCost = GetFirstFlatPrice();

                // The "#,#" format groups thousands with the Russian culture separator and has no
                // decimal part, so fractions are rounded away; a zero or missing price gives an
                // empty string.
                return flatCost != 0 ? $"{flatCost.ToString("#,#", CultureHelper.RuCulture)} ₽" : string.Empty;
            }
        }

        public string Stage => Entity.Stage;
        public string Status => Entity.Status;
        public string StatusColor => Entity.StatusColor;
        public string SubStatus => Entity.SubStatus;
        public string SubStatusColor => Entity.SubStatusColor;

        public string PrepaidDate =>
            Status == PrepaymentStatus || SubStatus == PrepaymentStatus
                ? Entity.Contract?.PrepaidDate
                : null;

        public string PrepaidAmount =>
            Status == PrepaymentStatus || SubStatus == PrepaymentStatus
                ? Entity.Contract?.PrepaidAmount
                : null;

        public string ActAmount => Status == PaidStatus || SubStatus == PaidStatus
            ? Entity.Contract?.ActAmount
            : null;

        public string ActDate => Status == PaidStatus || SubStatus == PaidStatus
            ? Entity.Contract?.ActDate
            : null;

        public string Date => Stage == ShowStage
            ? $"{Entity.Date:HH:mm dd.MM.yyyy}"
            : $"до {Entity.Date:dd.MM.yyyy}";

        /// <summary>
        /// A null date or DateTime.MinValue both count as having no date.
        /// </summary>
        public bool DateHidden => Entity.Date.IsNull() || Entity.Date == System.DateTime.MinValue;

        public string PayType => Entity.PayType;

        public string Deposit => Entity.Deposit;
        public string Act => Entity.Act;
        public bool HasDepositOrAct => Deposit.IsNotNullNorEmpty() || Act.IsNotNullNorEmpty();

        public string Info => Entity.Info;
        public bool HasInfo => Entity.Info.IsNotNullNorEmpty();

        public string TimeTitle => Stage == ShowStage ? "Дата показа:" : "Срок бронирования";
        /// <summary>
        /// A non-empty Deposit takes priority over Act, and ThirdLabelText uses the same test so
        /// the caption and the value always stay paired.
        /// </summary>
        public string ThirdLabelTitle => (Deposit?.Length ?? 0) > 0 ? "Залог:" : "Акт:";
        public string ThirdLabelText => (Deposit?.Length ?? 0) > 0 ? Deposit : Act;

        public string AppointmentStatus => Entity.AppointmentStatus;

        /// <summary>
        /// The entity is stored as given with no null check, and every property dereferences it.
        /// </summary>
        public DealItemViewModel(DealEntity dealEntity)
        {
            Entity = dealEntity;
        }

        #region Private methods

        private int GetFlatCount()
        {
            return Entity.Flats?.Length ?? 0;
        }

        private double GetFirstFlatPrice()
        {
            // A missing flat or price collapses to 0, which Price turns into an empty string.
            var flat = Entity.Flats?.FirstOrDefault()?.Price;
            return flat ?? 0;
        }

        #endregion
    }
}
