// Stand-in for the Android side of Acr.UserDialogs: UserDialogs.Init(Application), written as a
// static extension of the core's stand-in UserDialogs. A declaration only; nothing here runs.
using Android.App;

namespace Acr.UserDialogs
{
    public static class UserDialogsAndroid
    {
        extension(UserDialogs)
        {
            public static void Init(Application application) { }
        }
    }
}
