/*
 * Adds a typed navigation parameter that each concrete page must handle in Prepare.
 */
using MvvmCross.ViewModels;

namespace DorraVex.Core.ViewModels.Abstractions
{
    public abstract class BasePageModel<TParameter>: BasePageModel,  IMvxViewModel<TParameter>
    {
        public abstract void Prepare(TParameter parameter);
    }
}
