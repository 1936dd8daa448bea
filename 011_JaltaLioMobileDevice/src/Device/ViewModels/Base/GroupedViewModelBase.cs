/*
 * Wraps a list of items with an upper-cased group name so a grouped list can show them under one
 * header.
 */
using System.Collections.Generic;

namespace JaltaLio.Mobile.Device.ViewModels.Base
{
    /// <summary>
    /// Base for entities in grouped list.
    /// </summary>
    public class GroupedViewModelBase<T> : List<T>
    {
        #region C'tor
        public GroupedViewModelBase(string groupName, IEnumerable<T> items) : base(items)
        {
            // groupName must not be null, because ToUpper is called on it.
            GroupName = groupName.ToUpper();
        }
        #endregion

        #region Properties
        public string GroupName { get; }
        #endregion
    }
}
