using System;
using System.Collections.Generic;
using System.IO;
using JallaNor.Model;
using JallaNor.Model.BaseLinker;
using JallaNor.Model.ProfileModels;
using JallaNor.Modules;
using JallaNor.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TalveDex.Tests
{
    public class GatheringTests
    {
        internal static Order MakeOrder(string orderId, double quantity)
        {
            // OrderProductId is the order id plus "1", so order "11" gets product "111". That is
            // the key the first test reads back from the database.
            var blOrder = new BaseLinkerOrder
            {
                OrderId = orderId, DateAdd = 1000,
                Products = new[] { new BaseLinkerProduct { OrderProductId = orderId + "1", ProductId = "7", Name = "Kubek", Quantity = quantity, Location = "", Attributes = "" } }
            };
            return new Order(blOrder, new List<BaseLinkerInventoryProductsData>(), null);
        }

        internal static void UseFreshDatabase(bool synchronize)
        {
            var module = UtilityModule.Instance;
            // A GUID file name gives each call an empty database, so gathered values from earlier
            // tests are not seen.
            module.SqLiteService = new SqLiteService(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3"));
            module.Settings = new SettingsModule { SynchronizeBaseLinker = synchronize };
            module.BaseLinkerGatherSynchronizeService = new BaseLinkerGatherSynchronizeService();
            module.CurrentPickUpView = new PickUpView { StatusType = PickUpStatusType.Standard, Status = new PickUpStatus { PresentId = "1", TargetId = "2" } };
        }

        [Fact]
        public void PlusMinusAndEditKeepTheGatheredQuantityInRangeAndStoreIt()
        {
            // Synchronization is switched off and Device is never started, so this test runs
            // against the local database only.
            UseFreshDatabase(false);
            var service = new AtOrdersGatheringService();
            // With no current product selected, the service answers with this message instead of
            // changing anything.
            Assert.Equal("Nie wybrano pozycji", service.ChangeGatherValueOfCurrentProduct(TypeOfChangingGatherValue.Plus));

            var order = MakeOrder("11", 2);
            service.Orders.Add(order);
            service.CurrentOrder = order;
            service.CurrentProduct = order.Products[0];

            // Minus from the starting quantity is refused as not positive. Two Plus steps then
            // reach the ordered 2, and a third Plus is refused, leaving the product fully
            // gathered.
            Assert.Equal("Wartość musi być dodatnia", service.ChangeGatherValueOfCurrentProduct(TypeOfChangingGatherValue.Minus));
            Assert.Equal("", service.ChangeGatherValueOfCurrentProduct(TypeOfChangingGatherValue.Plus));
            Assert.Equal("", service.ChangeGatherValueOfCurrentProduct(TypeOfChangingGatherValue.Plus));
            Assert.Equal("Zebrano już odpowiednią ilość", service.ChangeGatherValueOfCurrentProduct(TypeOfChangingGatherValue.Plus));
            Assert.True(order.Products[0].FullyGathered);
            // Edit to 3 exceeds the ordered quantity of 2 and is refused. The Edit to 1 below is
            // accepted.
            Assert.Equal("Wartość nie mieści się w zakresie", service.ChangeGatherValueOfCurrentProduct(TypeOfChangingGatherValue.Edit, 3));
            System.Threading.Thread.Sleep(300);
            Assert.Equal("", service.ChangeGatherValueOfCurrentProduct(TypeOfChangingGatherValue.Edit, 1));

            System.Threading.Thread.Sleep(300);
            // The stored value for product 111 is the last accepted one, 1, not the 2 reached
            // before the edit.
            Assert.Equal(1, UtilityModule.Instance.SqLiteService.FindOrderProductGatherInformation("111").GatherQuantityValue);
        }

        [Fact]
        public void AfterAPartialApprovalOfProductsATapReachesNoApprovedOrder()
        {
            Device.Start();
            UseFreshDatabase(false);
            var view = UtilityModule.Instance.CurrentPickUpView;
            view.Status.TargetId = "1005";
            view.Profile = new Profile { ApiLink = Device.BaseLinker.ConnectorUrl, ApiToken = "demo-token" };
            lock (Device.BaseLinker.Data)
                foreach (var id in new[] { 9401, 9403 })
                    ((JArray)Device.BaseLinker.Data["orders"]).Add(new JObject { ["order_id"] = id, ["date_add"] = 1766000000, ["confirmed"] = true, ["order_status_id"] = 1005, ["products"] = new JArray() });
            var blProduct = new BaseLinkerProduct { OrderProductId = "1", ProductId = "7", Name = "Kubek", Quantity = 1, Location = "", Attributes = "" };
            var product = new ProductWithOrders(blProduct, null);
            foreach (var id in new[] { "9401", "9403" })
                product.Orders.Add(new OrderInProduct(new BaseLinkerOrder { OrderId = id }, blProduct, product, view.Status));
            // One product appears in two orders, with the first order selected. Plus raises its
            // gathered quantity to 1, the product's ordered quantity.
            var service = new AtProductsGatheringService { Products = { product }, CurrentOrderInProduct = product.Orders[0] };
            var approved = product.Orders[0];
            Assert.Equal("", service.ChangeGatherValueOfCurrentProduct(TypeOfChangingGatherValue.Plus));

            // Only 9401 is approved, so 9403 stays in the product.
            Assert.True(service.ApproveOrdersByStandard(new[] { "9401" }).Result);

            // After the approval the current selection no longer reaches an order, so Minus
            // answers that no position is selected. The approved order keeps its gathered quantity
            // of 1.
            Assert.Equal("Nie wybrano pozycji", service.ChangeGatherValueOfCurrentProduct(TypeOfChangingGatherValue.Minus));
            Assert.Equal(1, approved.GatherQuantity);
        }
    }
}
