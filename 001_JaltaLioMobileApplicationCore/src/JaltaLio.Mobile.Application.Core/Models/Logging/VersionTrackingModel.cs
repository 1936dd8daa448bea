/*
 * Immutable pair of current build and current version strings, both set only through the
 * constructor.
 */
namespace JaltaLio.Mobile.Application.Core.Models.Logging
{
    public class VersionTrackingModel
    {
        public VersionTrackingModel(string currentBuild, string currentVersion)
        {
            CurrentBuild = currentBuild;
            CurrentVersion = currentVersion;
        }

        public string CurrentBuild { get; }

        public string CurrentVersion { get; }
    }
}
