using System;

namespace DorraVex.Core.Data.Entity.Abstract
{
    /// <summary>
    /// An option of a select list, by id and name; one option of the list stands for "any" and
    /// says so through IsDefault.
    /// </summary>
    public abstract class IdNameDefaultableEntity
    {
        protected IdNameDefaultableEntity(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }
        public string Name { get; }

        /// <summary>
        /// True for the "any" option, which filters nothing and is not counted as a filter.
        /// </summary>
        public abstract bool IsDefault { get; }

        /// <summary>
        /// Equal when both id and name match, so an option restored from saved filters equals the
        /// one loaded from the server.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is IdNameDefaultableEntity other && Id == other.Id && Name == other.Name;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Id, Name);
        }
    }
}
