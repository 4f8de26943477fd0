/*
 * Lets a fragment react to a back press asynchronously and return a bool result.
 */
using System.Threading.Tasks;

namespace DorraVex.Droid.Views.Fragments.Abstractions
{
    public interface IBackHandler
    {
        Task<bool> OnBackPressed();
    }
}
