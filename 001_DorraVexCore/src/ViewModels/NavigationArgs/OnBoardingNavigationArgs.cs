namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// Which stories OnBoardingViewModel shows and where it goes after the last one.
    /// </summary>
    public class OnBoardingNavigationArgs
    {
        /// <summary>
        /// True for the tutorial stories, false for the advertising ones.
        /// </summary>
        public bool ShowTutorial { get; set; }

        /// <summary>
        /// Also shows the stories already viewed.
        /// </summary>
        public bool ShowViewed { get; set; }

        /// <summary>
        /// Closes after the last story; otherwise the launch goes on to update info or the main
        /// screen.
        /// </summary>
        public bool CloseAfterShow { get; set; }

        /// <summary>
        /// Set when the running version differs from the last started one.
        /// </summary>
        public bool NavigateToUpdateInfo { get; set; }

        /// <summary>
        /// Passed on to the main screen; null when the main screen loads the user itself.
        /// </summary>
        public SearchBuildingsNavigationArgs SearchBuildingsArgs { get; set; }
    }
}
