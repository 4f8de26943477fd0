/*
 * Feed item bound to one entity; the constructor checks the entity with ThrowIfNull before storing
 * it, and Entity cannot change afterwards.
 */
using System;
using DorraVex.Core.Extensions;

namespace DorraVex.Core.ViewModels.Abstractions
{
    public abstract class FeedItemViewModel<TEntity> : FeedItemViewModel
    {
        public TEntity Entity { get; }

        public FeedItemViewModel(TEntity entity)
        {
            entity.ThrowIfNull<NullReferenceException>(nameof(entity));

            Entity = entity;
        }
    }
}
