/*
 * An id/name entity that counts as the default when its Id is "none" in any letter case, and
 * equals only other KeysDateEntity objects that the base also judges equal.
 */
using DorraVex.Core.Data.Entity.Abstract;
using System;

namespace DorraVex.Core.Data.Entity
{
    public class KeysDateEntity : IdNameDefaultableEntity
    {
        public KeysDateEntity(string id, string name) : base(id, name) { }

        public override bool IsDefault
        {
            get
            {
                // A null Id gives false here rather than throwing.
                return string.Equals(Id, "none", StringComparison.InvariantCultureIgnoreCase);
            }
        }

        public override bool Equals(object obj)
        {
            return obj is KeysDateEntity && base.Equals(obj);
        }
    }
}
