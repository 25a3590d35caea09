using System.Linq;
using JallaNor.Model.ProfileModels;
using JallaNor.Modules;
using JallaNor.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TalveDex.Tests
{
    public class BaseLinkerTests
    {
        [Fact]
        public void OrdersAreDownloadedInPagesOfAHundredFromTheLastDateOnwards()
        {
            Device.Start();
            lock (Device.BaseLinker.Data)
            {
                var orders = (JArray)Device.BaseLinker.Data["orders"];
                // Adds 150 orders, ids 9000 to 9149, with date_add rising by one second each. All
                // are confirmed and in status 1003, the PresentId the pick-up view below selects.
                for (var i = 0; i < 150; i++)
                    orders.Add(new JObject { ["order_id"] = 9000 + i, ["date_add"] = 1766000000 + i, ["confirmed"] = true, ["order_status_id"] = 1003, ["products"] = new JArray() });
            }
            UtilityModule.Instance.CurrentPickUpView = new PickUpView
            {
                StatusType = PickUpStatusType.Standard,
                Status = new PickUpStatus { PresentId = "1003", TargetId = "1001" },
                Profile = new Profile { ApiLink = Device.BaseLinker.ConnectorUrl, ApiToken = "demo-token" }
            };

            var downloaded = BaseLinkerModule.DownloadOrders(false).Result;

            // Both the count of distinct ids and the raw count are 150. Together they show that no
            // order was dropped and none was returned twice across pages.
            Assert.Equal(150, downloaded.Select(o => o.OrderId).Distinct().Count());
            Assert.Equal(150, downloaded.Count);
        }

        [Fact]
        public void RefusedCallsAreFailuresNotEmptyResults()
        {
            Device.Start();
            var profile = new Profile { ApiLink = Device.BaseLinker.ConnectorUrl, ApiToken = "demo-token" };
            UtilityModule.Instance.CurrentPickUpView = new PickUpView
            {
                StatusType = PickUpStatusType.Standard, Status = new PickUpStatus { PresentId = "1001", TargetId = "1002" }, Profile = profile
            };
            Assert.False(new AtOrdersGatheringService().ApproveOrdersByStandard(new[] { "999999" }).Result);

            profile.ApiToken = "zly-token";
            Assert.False(new AtOrdersGatheringService().DownloadOrders().Result);
        }
    }
}
