/*
 * String constants for the MvvmCross combiners Or, If, And and Not. The nameof expressions make
 * each value exactly the same as its constant's name, ready for use in binding descriptions.
 */
using FluentValidation.Results;
using MvvmCross.Converters;
using MvvmCross.IoC;
using DorraVex.Core.Converters;
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.NavigationArgs;
using Xamarin.Essentials;

namespace DorraVex.Core.Bindings
{
    public static class MvvmCrossCombiners
    {
        public const string Or = nameof(Or);

        public const string If = nameof(If);

        public const string And = nameof(And);

        public const string Not = nameof(Not);
    }
}
