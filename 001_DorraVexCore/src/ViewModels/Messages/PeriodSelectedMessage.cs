/*
 * Messenger message for a chosen period. It holds either a predefined PeriodEntity with IsCustom
 * false, or a custom FromTime–ToTime range with IsCustom true. Every constructor passes a fresh
 * object to the base and leaves the sender argument unused. The parameterless constructor leaves
 * every property at its default, so IsCustom is false and Period is null.
 */
using System;
using MvvmCross.Plugin.Messenger;
using DorraVex.Core.Data.Entity.Cabinet;

namespace DorraVex.Core.ViewModels.Messages
{
    public class PeriodSelectedMessage : MvxMessage
    {
        public PeriodSelectedMessage(object sender, PeriodEntity period)
            : base(new object())
        {
            Period = period;
            IsCustom = false;
        }
        public PeriodSelectedMessage(object sender, DateTime fromTime, DateTime toTime)
            : base(new object())
        {
            FromTime = fromTime;
            ToTime = toTime;
            IsCustom = true;
        }
        public PeriodSelectedMessage() : base(new object())
        {

        }
        public PeriodEntity Period { get; set; }
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
        public bool IsCustom { get; set; }
    }
}
