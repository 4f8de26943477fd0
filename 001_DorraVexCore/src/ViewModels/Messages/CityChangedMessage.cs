/*
 * Messenger message that tells subscribers which city entity was chosen; the entity is stored as
 * given and cannot be replaced later.
 */
using MvvmCross.Plugin.Messenger;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.ViewModels.Messages
{
    public class CityChangedMessage : MvxMessage
    {
        public CityChangedMessage(object sender, CityEntity cityEntity)
            : base(sender)
        {
            CityEntity = cityEntity;
        }

        public CityEntity CityEntity { get; }
    }
}
