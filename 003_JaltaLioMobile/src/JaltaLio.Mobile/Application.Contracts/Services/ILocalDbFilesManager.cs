using System.Collections.Generic;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    /// <summary>
    /// The other member carries Obsolete, so callers get a warning. GetLocalDbFilesPaths has no
    /// such restriction.
    /// </summary>
    public interface ILocalDbFilesManager
    {
        System.Collections.Generic.IList<string> GetLocalDbFilesPaths();

        /// <summary>
        /// Android Only. Requires additional external storage permissions
        /// </summary>
        [System.Obsolete("Only for Android and requires additional external storage permissions")]
        void CopyLocalDbFilesToExternalStorage();
    }
}
