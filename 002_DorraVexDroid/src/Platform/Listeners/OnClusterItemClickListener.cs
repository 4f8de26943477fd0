/*
 * Turns a tap on a map cluster item into a view-model command. The clicked Java object is cast to
 * CustomClusterMarker, and its DataContext is cast to MapSearchResultItemViewModel and passed to
 * the command.
 */
using Android.Runtime;
using MvvmCross.Commands;
using DorraVex.Core.ViewModels.SearchResults.Search;
using DorraVex.Droid.Views.Controls;
using Object = Java.Lang.Object;

namespace DorraVex.Droid.Platform.Listeners
{
    public class OnClusterItemClickListener : Object, Android.Gms.Maps.Utils.Clustering.ClusterManager.IOnClusterItemClickListener
    {
        private readonly IMvxCommand<MapSearchResultItemViewModel> selectItemCommand;

        public OnClusterItemClickListener(IMvxCommand<MapSearchResultItemViewModel> selectItemCommand) =>
            this.selectItemCommand = selectItemCommand;

        public bool OnClusterItemClick(Object p0)
        {
            var mapItem = p0.JavaCast<CustomClusterMarker>();
            selectItemCommand?.Execute((MapSearchResultItemViewModel)mapItem.DataContext);
            // Returning true marks the click as handled, even when the command is null.
            return true;
        }
    }
}
