/*
 * Read-only shape of one order as shown in order lists. It combines title labels, status, order
 * type, modification and creation times, origin and destination, origin verification progress and
 * a cancel flag with selection from ISelectable. GetModel returns the underlying order as a
 * requested OrderModel type.
 */
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Presentation.Contracts.Models;
using System;
using JaltaLio.Constant.Enums;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    public interface IOrderViewModel : ISelectable
    {
        #region -- Public properties --
        
        string OrderNameTitle { get; }
        string OrderStatusTitle { get; }
        string OrderModifiedTitle { get; }
        string OrderOriginTitle { get; }
        string Name { get; }
        OrderStatusViewModel Status { get; }
        OrderType OrderType { get; }
        string ModifiedDate { get; }
        string ModifiedTime { get; }
        string Origin { get; }
        string OriginVerified { get; }
        string TotalOrigin { get; }
        double PercentOrigin { get; }
        DateTime CreateDate { get; }
        string OrderDestinationTitle { get; }
        string Destination { get; }
        bool IsCanCancellOrder { get; }

        /// <summary>
        /// Returns the wrapped order model as TModel, which is constrained to OrderModel or a type
        /// derived from it.
        /// </summary>
        TModel GetModel<TModel>() where TModel : OrderModel;
        
        #endregion
    }
}
