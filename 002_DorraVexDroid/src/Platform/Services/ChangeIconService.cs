/*
 * Switches the launcher icon between two activity aliases by enabling one component and disabling
 * the other through the PackageManager of the current top activity. Each recognized id sets both
 * aliases, so exactly one of the pair is left enabled after the call; any other id changes
 * nothing.
 */
using Android.Content;
using Android.Content.PM;
using MvvmCross;
using MvvmCross.Platforms.Android;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Services;

namespace DorraVex.Droid.Platform.Services
{
    public class ChangeIconService : IChangeIconService
    {
        /// <summary>
        /// iconId is compared with IconId values cast to int. DontKillApp keeps the process running
        /// while component states change, so switching does not close the app.
        /// </summary>
        public void ChangeIcon(int iconId)
        {
            var current = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            if (iconId == (int) IconId.Standart)
            {
                current.PackageManager.SetComponentEnabledSetting(
                    new ComponentName(current,
                        "com.meldevo.AgentPn.StandartIconAlias"),
                    ComponentEnabledState.Enabled,
                    ComponentEnableOption.DontKillApp);
                
                current.PackageManager.SetComponentEnabledSetting(
                    new ComponentName(current,
                        "com.meldevo.AgentPn.SnowIconAlias"),
                    ComponentEnabledState.Disabled,
                    ComponentEnableOption.DontKillApp);
            }

            if (iconId == (int) IconId.Snowman)
            {
                current.PackageManager.SetComponentEnabledSetting(
                    new ComponentName(current,
                        "com.meldevo.AgentPn.StandartIconAlias"),
                    ComponentEnabledState.Disabled,
                    ComponentEnableOption.DontKillApp);
                
                current.PackageManager.SetComponentEnabledSetting(
                    new ComponentName(current,
                        "com.meldevo.AgentPn.SnowIconAlias"),
                    ComponentEnabledState.Enabled,
                    ComponentEnableOption.DontKillApp);
            }
        }
    }
}
