/*
 * Checks whether a URI can be navigated and navigates to its section screen.
 */
using System;
using System.Threading.Tasks;

namespace DorraVex.Core.ViewModels.Abstractions
{
    public interface IMapNavigate
    {
        bool CheckNavigateUrl(Uri uri);

        Task NavigateToSectionScreen(Uri uri);
    }
}
