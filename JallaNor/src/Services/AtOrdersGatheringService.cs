/*
 * Tracks pickup progress per order line in a view that lists whole orders. ConvertProducts builds
 * Orders from fetched BaseLinker data and restores each line's gathered count. ChangeGatherValue
 * edits the line selected through CurrentOrder and CurrentProduct, which must both be set first,
 * and stores the result. The approve methods move one order to its target status and then drop it
 * locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JallaNor.Model;
using JallaNor.Model.BaseLinker;
using JallaNor.Model.ProfileModels;
using JallaNor.Modules;

namespace JallaNor.Services
{
    public class AtOrdersGatheringService : GatheringService<OrderProduct>
    {
        private static UtilityModule UtilityModule => UtilityModule.Instance;

        public Order CurrentOrder { get; set; }

        public List<Order> Orders { get; set; } = new List<Order>();

        public OrderProduct CurrentProduct { get; set; }

        public override OrderProduct GetCurrentProduct()
        {
            return CurrentProduct;
        }

        /// <summary>
        /// Returns a new flat list of every order's lines, but the OrderProduct objects are the
        /// same ones held in Orders, so edits to them show in both.
        /// </summary>
        protected override List<OrderProduct> GetProductBaseList()
        {
            return Orders.SelectMany(o => o.Products.ConvertAll(p => p)).ToList();
        }

        /// <summary>
        /// Returns 0 once a change is applied and stored. It returns 1 with no selection, 2 when
        /// Plus finds the line full, 3 when Minus finds it at zero, and 4 for an Edit value outside
        /// 0..Quantity. Nothing is saved on a non-zero result.
        /// </summary>
        protected override int ChangeGatherValue(TypeOfChangingGatherValue typeOfChangingGatherOperation, int value = 1)
        {
            if (CurrentOrder == null || CurrentProduct == null)
                return 1;
            switch (typeOfChangingGatherOperation)
            {
                case TypeOfChangingGatherValue.Plus:
                    // The limit is checked before adding: with Quantity 5 and GatherQuantity 4, a
                    // Plus gives 5, and the next Plus returns 2.
                    if (CurrentProduct.GatherQuantity >= CurrentProduct.Quantity)
                        return 2;
                    CurrentProduct.GatherQuantity += value;
                    break;
                case TypeOfChangingGatherValue.Minus:
                    if (CurrentProduct.GatherQuantity <= 0)
                        return 3;
                    CurrentProduct.GatherQuantity -= value;
                    break;
                case TypeOfChangingGatherValue.Edit:
                    if (CurrentProduct.Quantity < value || value < 0)
                        return 4;
                    CurrentProduct.GatherQuantity = value;
                    break;
            }

            // Reuses this line's stored record, or creates one tagged with the current view's
            // PresentId, which is the only status id ConvertProducts restores from.
            var orderInformation = UtilityModule.SqLiteService.FindOrderProductGatherInformation(CurrentProduct.OrderProductId)
                                   ?? new OrderProductGatherInformation(CurrentProduct, UtilityModule.CurrentPickUpView.Status.PresentId);

            orderInformation.GatherQuantityValue = CurrentProduct.GatherQuantity;
            UtilityModule.SqLiteService.SaveOrderProductGatherInformation(orderInformation);
            SynchronizeBaselinkerStart(CurrentOrder.OrderId, CurrentProduct.OrderProductId, CurrentProduct.Attributes, CurrentProduct.GatherQuantity);
            return 0;
        }

        protected override void ConvertProducts(List<BaseLinkerOrder> baseLinkerOrders, List<BaseLinkerInventoryProductsData> baselinkerProductDetails)
        {
            var pickUpView = UtilityModule.CurrentPickUpView;
            // In a Standard view every order gets the view's Status. Otherwise each order gets the
            // inside status whose PresentId equals its OrderStatusId, or null when none matches.
            Orders = baseLinkerOrders.ConvertAll(blOrder => new Order(blOrder, baselinkerProductDetails,
                pickUpView.StatusType == PickUpStatusType.Standard
                    ? pickUpView.Status
                    : pickUpView.InsideStatuses.FirstOrDefault(s => s.PresentId == blOrder.OrderStatusId)));

            // With BaseLinker sync on, counts are read back from each line's attributes instead of
            // from the local records.
            if (UtilityModule.Settings.SynchronizeBaseLinker)
            {
                foreach (var order in Orders)
                {
                    foreach (var orderProduct in order.Products)
                    {
                        orderProduct.GatherQuantity = GetGatherValueFromAttribute(orderProduct.Attributes);
                    }
                }
            }
            else
            {
                // Progress saved under another status id is ignored, and lines without a record
                // keep their constructed GatherQuantity.
                var gatherProductsInformationList = UtilityModule.SqLiteService
                    .GetAllOrderProductGatherInformations()
                    .Where(inf => inf.StatusId == UtilityModule.CurrentPickUpView.Status.PresentId)
                    .ToList();

                foreach (var order in Orders)
                {
                    foreach (var orderProduct in order.Products)
                    {
                        var gatherProductsInformation = gatherProductsInformationList.FirstOrDefault(inf => inf.ProductOrderId == orderProduct.OrderProductId);
                        if (gatherProductsInformation != null)
                            orderProduct.GatherQuantity = gatherProductsInformation.GatherQuantityValue;
                    }
                }
            }
        }

        /// <summary>
        /// More than one id returns false without any remote call. The status change comes first,
        /// so a failed call leaves the order, the selection and the stored progress in place.
        /// </summary>
        public override async Task<bool> ApproveOrdersByStandard(IEnumerable<string> orderIds)
        {
            var orderIdList = orderIds.ToList();
            if (orderIdList.Count > 1)
                return false;

            var orderIdValue = orderIdList.FirstOrDefault();
            if (!await BaseLinkerModule.SetStatusZamowienia(orderIdValue, UtilityModule.CurrentPickUpView.Status.TargetId))
                return false;

            CurrentOrder = null;
            CurrentProduct = null;
            Orders.RemoveAll(o => o.OrderId == orderIdValue);

            // Deletes stored progress for every line of the approved order, whatever status it was
            // saved under.
            var gatherInformations = UtilityModule.SqLiteService.GetAllOrderProductGatherInformations().Where(inf => inf.OrderId == orderIdValue);
            UtilityModule.SqLiteService.DeleteOrderProductGatherInformations(gatherInformations);

            return true;
        }

        /// <summary>
        /// Same flow as ApproveOrdersByStandard, but the target comes from the PickUpStatus paired
        /// with the single id.
        /// </summary>
        public override async Task<bool> ApproveOrdersByGrouped(Dictionary<string, PickUpStatus> orderIdsWithStatus)
        {
            if (orderIdsWithStatus.Count > 1)
                return false;

            var orderIdValue = orderIdsWithStatus.FirstOrDefault().Key;
            var pickUpStatus = orderIdsWithStatus.FirstOrDefault().Value;
            if (!await BaseLinkerModule.SetStatusZamowienia(orderIdValue, pickUpStatus.TargetId))
                return false;

            CurrentOrder = null;
            CurrentProduct = null;
            Orders.RemoveAll(o => o.OrderId == orderIdValue);

            var gatherInformations = UtilityModule.SqLiteService.GetAllOrderProductGatherInformations().Where(inf => inf.OrderId == orderIdValue);
            UtilityModule.SqLiteService.DeleteOrderProductGatherInformations(gatherInformations);

            return true;
        }
    }
}
