/*
 * Generic range contract with start and end bounds, plus containment checks for a single value or
 * another range.
 */
namespace DorraVex.Core.Data.Entity
{
	public interface IRange<T>
	{
		T Start { get; }
		T End { get; }
		bool Includes(T value);
		bool Includes(IRange<T> range);
	}
}
