/*
 * Groups transactions under one month for display. The outer object keeps the raw date and a
 * month-year label, and wraps each transaction entity in an item that holds its id, and its amount
 * both as text and as the raw integer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorraVex.Core.Data.Entity.Cabinet;

namespace DorraVex.Core.ViewModels.Cabinet
{
    public class CommissionItemDataVm
    {
        public DateTime DateModel { get; private set; }

        public string Date { get; private set; }

        public List<CommissionItemVm> Items { get; private set; }

        public CommissionItemDataVm(DateTime dateModel, List<TransactionEntity> items)
        {
            DateModel = dateModel;
            // The month name follows the current culture, since no culture is passed to ToString.
            Date = dateModel.ToString("MMMM yyyy");
            Items = items.Select(x => new CommissionItemVm(x)).ToList();
        }
    }

    public class CommissionItemVm
    {
        public int AmountInt { get; private set; }

        public string TransactionId { get; private set; }

        public string Amount { get; private set; }

        public CommissionItemVm(TransactionEntity entity)
        {
            TransactionId = entity.TransactionId.ToString();
            // N2 gives group separators and two decimal places, followed by the currency suffix.
            Amount = entity.Amount.ToString("N2") + " руб.";
            AmountInt = entity.Amount;
        }
    }
}
