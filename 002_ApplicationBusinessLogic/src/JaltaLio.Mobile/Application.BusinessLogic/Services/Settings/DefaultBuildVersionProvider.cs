/*
 * Works out the app version once, when the provider is built. On iOS the build string is parsed
 * directly; on other platforms the version string gets a build number appended. Version.Parse
 * throws if the resulting string is not a valid version.
 */
using System;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Enums;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Settings
{
    internal class DefaultBuildVersionProvider : IBuildVersionProvider
    {
        //Magic versions
        const Int32 csAPPCENTER_ANDROID_PROD_VERSION_CODE_SHIFT = 200700;


        public DefaultBuildVersionProvider(IEssentialsService essentialsService)
        {
            string buildAsStr;
            if(essentialsService.DevicePlatform == RuntimeDevicePlatform.iOS)
            {
                buildAsStr = essentialsService.VersionTracking.CurrentBuild;
            }
            else
            {
                buildAsStr = essentialsService.VersionTracking.CurrentVersion;
                // A version "2.3" with build 200715 becomes "2.3.15" and build 150 gives
                // "2.3.150". Build 200700 itself is not reduced, and an unparsable or zero build
                // leaves "2.3".
                if (Int32.TryParse(essentialsService.VersionTracking.CurrentBuild, out var buildNumber) && buildNumber > 0)
                {
                    // convert versionCode to BuildVersion
                    var shrinkedBuild = (buildNumber) > csAPPCENTER_ANDROID_PROD_VERSION_CODE_SHIFT ? (buildNumber) - csAPPCENTER_ANDROID_PROD_VERSION_CODE_SHIFT : (buildNumber);
                    buildAsStr =  buildAsStr + $".{shrinkedBuild}";
                }
            }

            CurrentVersion = Version.Parse(buildAsStr);
        }

        public Version CurrentVersion { get; }
    }
}
