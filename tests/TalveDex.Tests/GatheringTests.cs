using System;
using System.Collections.Generic;
using System.IO;
using JallaNor.Model;
using JallaNor.Model.BaseLinker;
using JallaNor.Model.ProfileModels;
using JallaNor.Modules;
using JallaNor.Services;
using Xunit;

namespace TalveDex.Tests
{
    public class GatheringTests
    {
        internal static Order MakeOrder(string orderId, double quantity)
        {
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
            module.SqLiteService = new SqLiteService(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3"));
            module.Settings = new SettingsModule { SynchronizeBaseLinker = synchronize };
            module.BaseLinkerGatherSynchronizeService = new BaseLinkerGatherSynchronizeService();
            module.CurrentPickUpView = new PickUpView { StatusType = PickUpStatusType.Standard, Status = new PickUpStatus { PresentId = "1", TargetId = "2" } };
        }

        [Fact]
        public void PlusMinusAndEditKeepTheGatheredQuantityInRangeAndStoreIt()
        {
            UseFreshDatabase(false);
            var service = new AtOrdersGatheringService();
            Assert.Equal("Nie wybrano pozycji", service.ChangeGatherValueOfCurrentProduct(TypeOfChangingGatherValue.Plus));

            var order = MakeOrder("11", 2);
            service.Orders.Add(order);
            service.CurrentOrder = order;
            service.CurrentProduct = order.Products[0];

            Assert.Equal("Wartość musi być dodatnia", service.ChangeGatherValueOfCurrentProduct(TypeOfChangingGatherValue.Minus));
            Assert.Equal("", service.ChangeGatherValueOfCurrentProduct(TypeOfChangingGatherValue.Plus));
            Assert.Equal("", service.ChangeGatherValueOfCurrentProduct(TypeOfChangingGatherValue.Plus));
            Assert.Equal("Zebrano już odpowiednią ilość", service.ChangeGatherValueOfCurrentProduct(TypeOfChangingGatherValue.Plus));
            Assert.True(order.Products[0].FullyGathered);
            Assert.Equal("Wartość nie mieści się w zakresie", service.ChangeGatherValueOfCurrentProduct(TypeOfChangingGatherValue.Edit, 3));
            System.Threading.Thread.Sleep(300);
            Assert.Equal("", service.ChangeGatherValueOfCurrentProduct(TypeOfChangingGatherValue.Edit, 1));

            System.Threading.Thread.Sleep(300);
            Assert.Equal(1, UtilityModule.Instance.SqLiteService.FindOrderProductGatherInformation("111").GatherQuantityValue);
        }
    }
}
