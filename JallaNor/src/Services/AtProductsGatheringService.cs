/*
 * Tracks pickup progress in a view grouped by product, where each ProductWithOrders gathers the
 * lines of several orders as OrderInProduct entries. ConvertProducts rebuilds Products from
 * fetched BaseLinker orders and restores gathered counts. ChangeGatherValue works on
 * CurrentOrderInProduct, from which the current product is derived, and may first move that
 * selection to another order of the same product. The approve methods change remote statuses per
 * order, remove approved orders from every product, and then drop emptied products.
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
    public class AtProductsGatheringService : GatheringService<ProductWithOrders>
    {
        private static UtilityModule UtilityModule => UtilityModule.Instance;

        /// <summary>
        /// Null whenever no order entry is selected, so the selection is set only through
        /// CurrentOrderInProduct.
        /// </summary>
        public ProductWithOrders CurrentProductWithOrders => CurrentOrderInProduct?.Product;

        public List<ProductWithOrders> Products { get; set; } = new List<ProductWithOrders>();

        public OrderInProduct CurrentOrderInProduct { get; set; }

        public override ProductWithOrders GetCurrentProduct()
        {
            return CurrentProductWithOrders;
        }

        public bool IsOrderExpanded { get; set; }

        /// <summary>
        /// A shallow copy: the list is new, but the ProductWithOrders objects are shared with
        /// Products.
        /// </summary>
        protected override List<ProductWithOrders> GetProductBaseList()
        {
            return Products.ConvertAll(p => p);
        }

        /// <summary>
        /// Return codes match the order-based service: 0 applied and saved, 1 no selection, 2 Plus
        /// at Quantity, 3 Minus at zero, 4 Edit outside 0..Quantity.
        /// </summary>
        protected override int ChangeGatherValue(TypeOfChangingGatherValue typeOfChangingGatherOperation, int value = 1)
        {
            if (CurrentOrderInProduct == null || CurrentProductWithOrders == null)
                return 1;

            switch (typeOfChangingGatherOperation)
            {
                case TypeOfChangingGatherValue.Plus:
                {
                    // Plus on a fully gathered entry moves on to the least-gathered unfinished
                    // order. Example: A is full at 2, B has 1 and C has 0, so C becomes current
                    // and then goes from 0 to 1. With no candidate, the selection stays and the
                    // checks below decide.
                    if (CurrentOrderInProduct.FullyGathered)
                    {
                        var nextOrder = CurrentProductWithOrders.Orders
                            .OrderBy(o => o.GatherQuantity)
                            .FirstOrDefault(o => !o.FullyGathered);
                        if (nextOrder != null)
                            CurrentOrderInProduct = nextOrder;
                    }

                    break;
                }
                case TypeOfChangingGatherValue.Minus:
                {
                    // Minus at zero moves back to the order with the smallest positive count.
                    // Example: A has 2 and B has 1, so B is picked. On equal counts, fully
                    // gathered entries sort first because false orders before true.
                    if (CurrentOrderInProduct.GatherQuantity == 0)
                    {
                        var prevOrder = CurrentProductWithOrders.Orders
                            .OrderBy(o => o.GatherQuantity)
                            .ThenBy(o => !o.FullyGathered)
                            .FirstOrDefault(o => o.GatherQuantity > 0);
                        if (prevOrder != null)
                            CurrentOrderInProduct = prevOrder;
                    }

                    break;
                }
            }

            // Runs after the redirect above, so limits and the change apply to the possibly new
            // CurrentOrderInProduct. Edit never redirects.
            switch (typeOfChangingGatherOperation)
            {
                case TypeOfChangingGatherValue.Plus:
                    if (CurrentOrderInProduct.GatherQuantity >= CurrentOrderInProduct.Quantity)
                        return 2;
                    CurrentOrderInProduct.GatherQuantity += value;
                    break;
                case TypeOfChangingGatherValue.Minus:
                    if (CurrentOrderInProduct.GatherQuantity <= 0)
                        return 3;
                    CurrentOrderInProduct.GatherQuantity -= value;
                    break;
                case TypeOfChangingGatherValue.Edit:
                    if (CurrentOrderInProduct.Quantity < value || value < 0)
                        return 4;
                    CurrentOrderInProduct.GatherQuantity = value;
                    break;
            }

            // Progress is stored per order line, under the current view's PresentId, the same as
            // in the order-based view.
            var orderInformation =
                UtilityModule.SqLiteService.FindOrderProductGatherInformation(CurrentOrderInProduct.OrderProductId)
                ?? new OrderProductGatherInformation(CurrentOrderInProduct, UtilityModule.CurrentPickUpView.Status.PresentId);

            orderInformation.GatherQuantityValue = CurrentOrderInProduct.GatherQuantity;
            UtilityModule.SqLiteService.SaveOrderProductGatherInformation(orderInformation);

            SynchronizeBaselinkerStart(CurrentOrderInProduct.OrderId, CurrentOrderInProduct.OrderProductId, CurrentOrderInProduct.Attributes, CurrentOrderInProduct.GatherQuantity);
            return 0;
        }

        /// <summary>
        /// Products is rebuilt from scratch on each call. Example: order 1 with lines X and Y and
        /// order 2 with X give two products, and X holds two order entries.
        /// </summary>
        protected override void ConvertProducts(List<BaseLinkerOrder> baseLinkerOrders, List<BaseLinkerInventoryProductsData> baselinkerProductDetails)
        {
            Products = new List<ProductWithOrders>();
            foreach (var baseLinkerOrder in baseLinkerOrders)
            {
                foreach (var baseLinkerProduct in baseLinkerOrder.Products)
                {
                    // Detail is null when no inventory entry has the same ProductId.
                    var baseLinkerProductDetail =
                        baselinkerProductDetails.FirstOrDefault(p => p.ProductId == baseLinkerProduct.ProductId);
                    ConvertProduct(baseLinkerOrder, baseLinkerProduct, baseLinkerProductDetail);
                }
            }

            // With BaseLinker sync on, counts come from line attributes. Otherwise they come from
            // SQLite records saved under the current status, and entries with no record keep their
            // constructed value.
            if (UtilityModule.Settings.SynchronizeBaseLinker)
            {
                foreach (var product in Products)
                {
                    foreach (var orderInProduct in product.Orders)
                    {
                        orderInProduct.GatherQuantity = GetGatherValueFromAttribute(orderInProduct.Attributes);
                    }
                }
            }
            else
            {
                var gatherProductsInformationList = UtilityModule.SqLiteService
                    .GetAllOrderProductGatherInformations()
                    .Where(inf => inf.StatusId == UtilityModule.CurrentPickUpView.Status.PresentId)
                    .ToList();

                foreach (var product in Products)
                {
                    foreach (var orderInProduct in product.Orders)
                    {
                        var gatherProductsInformation = gatherProductsInformationList.FirstOrDefault(inf => inf.ProductOrderId == orderInProduct.OrderProductId);
                        if (gatherProductsInformation != null)
                            orderInProduct.GatherQuantity = gatherProductsInformation.GatherQuantityValue;
                    }
                }
            }
        }

        /// <summary>
        /// Groups by ProductId: the first line seen for a product creates its ProductWithOrders,
        /// with that line's details, and later lines only add order entries.
        /// </summary>
        private void ConvertProduct(BaseLinkerOrder baseLinkerOrder, BaseLinkerProduct baseLinkerProduct, BaseLinkerInventoryProductsData baseLinkerProductDetails)
        {
            var product = Products.FirstOrDefault(p => p.ProductId == baseLinkerProduct.ProductId);
            if (product == null)
            {
                product = new ProductWithOrders(baseLinkerProduct, baseLinkerProductDetails);
                Products.Add(product);
            }

            var pickUpView = UtilityModule.CurrentPickUpView;
            // Non-Standard views use the inside status matching the order's OrderStatusId, or null
            // if none matches.
            var orderInProduct = new OrderInProduct(baseLinkerOrder, baseLinkerProduct, product,
                pickUpView.StatusType == PickUpStatusType.Standard
                    ? pickUpView.Status
                    : pickUpView.InsideStatuses.FirstOrDefault(s => s.PresentId == baseLinkerOrder.OrderStatusId));
            product.Orders.Add(orderInProduct);
        }

        /// <summary>
        /// Processes ids one at a time and continues after a failed status change. Only successful
        /// orders are removed and have their stored progress deleted. It returns true only if every
        /// call succeeded, including for an empty input.
        /// </summary>
        public override async Task<bool> ApproveOrdersByStandard(IEnumerable<string> orderIds)
        {
            var results = new List<bool>();
            foreach (var orderId in orderIds)
            {
                var result = await BaseLinkerModule.SetStatusZamowienia(orderId, UtilityModule.CurrentPickUpView.Status.TargetId);
                results.Add(result);

                if (!result)
                    continue;

                foreach (var product in Products)
                {
                    product.Orders.RemoveAll(o => o.OrderId == orderId);
                }

                var gatherInformations = UtilityModule.SqLiteService.GetAllOrderProductGatherInformations().Where(inf => inf.OrderId == orderId);
                UtilityModule.SqLiteService.DeleteOrderProductGatherInformations(gatherInformations);
            }

            // The selection is cleared, and products that lost all their order entries are
            // removed.
            CurrentOrderInProduct = null;
            Products.RemoveAll(product => product.Orders.Count == 0);
            return results.All(v => v);
        }

        /// <summary>
        /// Same flow as ApproveOrdersByStandard, with each order's target taken from its paired
        /// PickUpStatus.
        /// </summary>
        public override async Task<bool> ApproveOrdersByGrouped(Dictionary<string, PickUpStatus> orderIdsWithStatus)
        {
            var results = new List<bool>();
            foreach (var orderIdWithStatus in orderIdsWithStatus)
            {
                var orderId = orderIdWithStatus.Key;
                var pickUpStatus = orderIdWithStatus.Value;
                var result = await BaseLinkerModule.SetStatusZamowienia(orderId, pickUpStatus.TargetId);
                results.Add(result);

                if (!result)
                    continue;

                foreach (var product in Products)
                {
                    product.Orders.RemoveAll(o => o.OrderId == orderId);
                }

                var gatherInformations = UtilityModule.SqLiteService.GetAllOrderProductGatherInformations().Where(inf => inf.OrderId == orderId);
                UtilityModule.SqLiteService.DeleteOrderProductGatherInformations(gatherInformations);
            }

            CurrentOrderInProduct = null;
            Products.RemoveAll(product => product.Orders.Count == 0);
            return results.All(v => v);
        }
    }
}
