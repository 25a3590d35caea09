/*
 * Copies the order fields common to both order views from a downloaded order into read-only
 * properties, together with the pick-up status passed by the caller; none can change after
 * construction.
 */
using System;
using JallaNor.Model.BaseLinker;
using JallaNor.Model.ProfileModels;

namespace JallaNor.Model
{
    public abstract class OrderBase
    {
        public OrderBase(BaseLinkerOrder baseLinkerOrder, PickUpStatus pickUpStatus)
        {
            this.PickUpStatus = pickUpStatus;

            OrderId = baseLinkerOrder.OrderId;
            // Uses DateAddDt, not the numeric DateAdd that BaseLinkerModule compares when paging
            // through orders.
            DateAdd = baseLinkerOrder.DateAddDt;
            DeliveryPackageNr = baseLinkerOrder.DeliveryPackageNr;
            UserLogin = baseLinkerOrder.UserLogin;
            Currency = baseLinkerOrder.Currency;
            ExtraField1 = baseLinkerOrder.ExtraField1;
        }

        public PickUpStatus PickUpStatus { get; }
        public string OrderId { get; }
        public DateTime DateAdd { get; }
        public string DeliveryPackageNr { get; }
        public string UserLogin { get; }
        public string Currency { get; }
        public string ExtraField1 { get; }
        
    }
}
