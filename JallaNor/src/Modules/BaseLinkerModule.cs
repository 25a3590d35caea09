/*
 * Calls the BaseLinker HTTP API with the link and token of the current pick-up view's profile. It
 * downloads orders for one status or for each status inside a grouped view, fetches inventory
 * product data, changes an order's status, rewrites a product attribute, checks a token and lists
 * statuses. Every call goes through PostAsync, which posts the token, method name and JSON
 * parameters as a form and returns the body text, or an empty string on failure. Most public
 * methods catch exceptions and return null, false or an empty list instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using JallaNor.Model;
using JallaNor.Model.BaseLinker;
using JallaNor.Model.ProfileModels;
using JallaNor.Services;
using Newtonsoft.Json;

namespace JallaNor.Modules
{
    public static class BaseLinkerModule
    {
        /// <summary>
        /// Page size the paging loop relies on: a page of exactly this many orders means more may
        /// follow.
        /// </summary>
        private const int Limit = 100;
        
        /// <summary>
        /// Read on every access, so changing CurrentPickUpView changes the profile that later calls
        /// use.
        /// </summary>
        private static PickUpView PickUpView => UtilityModule.Instance.CurrentPickUpView;

        private static string ApiUrl => PickUpView.Profile.ApiLink;
        private static string ApiToken => PickUpView.Profile.ApiToken;

        /// <summary>
        /// Standard views load one status and Grouped views load each inside status; any other
        /// status type returns null, and so does a failed download.
        /// </summary>
        public static async Task<List<BaseLinkerOrder>> DownloadOrders(bool tylkoZatwierdzone)
        {
            if (PickUpView.StatusType == PickUpStatusType.Standard)
            {
                return await DownloadAllOrdersByStatus(PickUpView.Status.PresentId,
                    tylkoZatwierdzone);
            }
            if (PickUpView.StatusType == PickUpStatusType.Grouped)
            {
                return await DownloadOrdersByGrouped(tylkoZatwierdzone);
            }
            return null;
        }

        /// <summary>
        /// Pages by date, starting each request just after the newest DateAdd seen so far, so a
        /// newest value of 500 gives date_from 501. The loop stops on an empty page or on one
        /// shorter than Limit.
        /// </summary>
        private static async Task<List<BaseLinkerOrder>> DownloadAllOrdersByStatus(string statusId, bool tylkoZatwierdzone)
        {
            var result = new List<BaseLinkerOrder>();
            int fromDateUnix = 0;
            List<BaseLinkerOrder> blOrders;
            do
            {
                blOrders = await DownloadOrdersByStatus(statusId, tylkoZatwierdzone, fromDateUnix);
                // A null page means the request or its parsing failed, so the partial result is
                // dropped and null is returned.
                if (blOrders == null)
                {
                    return null;
                }
                if (blOrders.Count == 0)
                {
                    break;
                }

                fromDateUnix = blOrders.Max(order => order.DateAdd) + 1;
                result.AddRange(blOrders);
            } while (blOrders.Count == Limit);

            // Removes duplicate OrderIds, keeping the first occurrence.
            result = result.GroupBy(order => order.OrderId).Select(group => group.First()).ToList();
            return result;
        }

        /// <summary>
        /// Builds the getOrders JSON by hand. date_from is added only when fromDateUnix is
        /// positive, and statusId goes in unquoted, so it must be numeric text.
        /// </summary>
        private static async Task<List<BaseLinkerOrder>> DownloadOrdersByStatus(string statusId, bool tylkoZatwierdzone, int fromDateUnix = 0)
        {
            string from = string.Empty;
            if (fromDateUnix > 0)
            {
                from = $"\"date_from\":{fromDateUnix},";
            }
            
            string requestParams =
                $"{{\"status_id\":{statusId},{from}\"get_unconfirmed_orders\":{(!tylkoZatwierdzone).ToString().ToLower()}}}";
            var response = await PostAsync("getOrders", requestParams);
            var ordersResult = JsonConvert.DeserializeObject<BaseLinkerReponse>(response);
            // An empty or failed response deserializes to null, and null is returned.
            return ordersResult?.orders?.ToList();
        }
        
        /// <summary>
        /// Adds each inside status's orders in turn; one failed status makes the whole result null,
        /// and orders are not deduplicated across statuses.
        /// </summary>
        private static async Task<List<BaseLinkerOrder>> DownloadOrdersByGrouped(bool tylkoZatwierdzone)
        {
            var orders = new List<BaseLinkerOrder>();
            foreach (var status in PickUpView.InsideStatuses)
            {
                var ordersById = await DownloadAllOrdersByStatus(status.PresentId, tylkoZatwierdzone);
                if (ordersById == null)
                {
                    return null;
                }
                orders.AddRange(ordersById);
            }

            return orders.ToList();
        }

        /// <summary>
        /// Groups all order products by StorageId and requests inventory data once per storage,
        /// leaving out empty and "0" product ids.
        /// </summary>
        public static async Task<List<BaseLinkerInventoryProductsData>> GetInventoryProductsData(
            IEnumerable<BaseLinkerOrder> blOrders)
        {
            try
            {
                var products = blOrders.SelectMany(order => order.Products);
                var inventoryGroup = products.GroupBy(product => product.StorageId);
                List<BaseLinkerInventoryProductsData> results = new List<BaseLinkerInventoryProductsData>();
                foreach (var inventory in inventoryGroup)
                {
                    var productIds = inventory.Select(p => p.ProductId).Distinct().Where(p => p != "" && p != "0");
                    var productIdList = string.Join(",", productIds);
                    // inventory_id is quoted, while the product ids are joined unquoted into a
                    // JSON array such as [12,34].
                    var parameters = "{\"inventory_id\": \"" + inventory.Key + "\",\"products\": [" + productIdList + "]}";
                    var productResponse = await PostAsync("getInventoryProductsData", parameters);
                    // An empty response, which is PostAsync's failure value, throws; the outer
                    // catch then turns the whole result into null.
                    if (string.IsNullOrEmpty(productResponse))
                    {
                        throw new Exception("Błąd przy pobieraniu grafik");
                    }

                    var productDataResponse =
                        JsonConvert.DeserializeObject<ResponseBaseLinkerInventoryProductsData>(productResponse);
                    // A status other than SUCCESS skips only this storage and keeps the results
                    // already collected.
                    if (productDataResponse.Status.ToUpper() != "SUCCESS")
                    {
                        continue;
                    }

                    foreach (var product in productDataResponse.Products)
                    {
                        // The response keys products by id, so each key is copied into its value;
                        // OrderProduct later matches details by this ProductId.
                        product.Value.ProductId = product.Key;
                    }

                    results.AddRange(productDataResponse.Products.Select(d => d.Value));
                }

                return results;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true only when the response status is exactly SUCCESS; both ids are inserted
        /// into the JSON unquoted.
        /// </summary>
        public static async Task<bool> SetStatusZamowienia(string orderId, string statusTargetId)
        {
            try
            {
                var response = await PostAsync("setOrderStatus", "{\"order_id\":" + orderId + ",\"status_id\":" + statusTargetId + "}");
                return JsonConvert.DeserializeObject<BaseLinkerReponse>(response)?.Status == "SUCCESS";
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or observe its outcome, and every
        /// exception is swallowed.
        /// </summary>
        public static async void SetAttributeOfOrderProduct(SetOrderProductAttributeParams prms)
        {
            try
            {
                // Matches the attribute name, optional digits and a comma, ignoring case. A match
                // is replaced by the new value plus a comma; with no match, the new value and ", "
                // are put in front of the existing attributes.
                var match = Regex.Match(prms.Attributes, $"{SetOrderProductAttributeParams.AttributeName}\\d*,", RegexOptions.IgnoreCase);
                var attributes = match.Success
                    ? prms.Attributes.Replace(match.Value, prms.GetAttributeValue() + ",")
                    : prms.GetAttributeValue() + ", " + prms.Attributes;
                // JsonConvert.ToString quotes and escapes the attribute text so it is a valid JSON
                // string.
                var parameters = "{\"order_id\":" + prms.OrderId + ",\"order_product_id\":" + prms.OrderProductId +
                        ",\"attributes\":" + JsonConvert.ToString(attributes) + "}";
                await PostAsync("setOrderProductFields", parameters);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends getOrders with no parameters. An empty link or token falls back to the current
        /// profile's value; when both are given, the current profile is not read.
        /// </summary>
        public static async Task<bool> CheckToken(string apiLink = "", string apiToken = "")
        {
            try
            {
                var response = await PostAsync("getOrders", "", apiLink, apiToken);
                var ordersResult = JsonConvert.DeserializeObject<BaseLinkerReponse>(response);
                // A failed post gives an empty body, which deserializes to null, and the exception
                // raised here is caught and returned as false.
                return ordersResult.Status == "SUCCESS";
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Any failure, including an empty response, gives an empty list rather than null.
        /// </summary>
        public static async Task<List<ResponseBaselinkerOrderStatusGetListStatus>> GetOrderStatusList(string apiLink = "", string apiToken = "")
        {
            try
            {
                var link = string.IsNullOrEmpty(apiLink) ? ApiUrl : apiLink;
                var token = string.IsNullOrEmpty(apiToken) ? ApiToken : apiToken;
                var response = await PostAsync("getOrderStatusList", null, link, token);
                if (string.IsNullOrEmpty(response))
                {
                    throw new Exception("Błąd przy pobieraniu statusów");
                }

                var values = JsonConvert.DeserializeObject<ResponseBaselinkerOrderStatusGetList>(response);
                return values != null ? values.statuses.ToList() : new List<ResponseBaselinkerOrderStatusGetListStatus>();
            }
            catch
            {
                return new List<ResponseBaselinkerOrderStatusGetListStatus>();
            }
        }

        /// <summary>
        /// Posts the token, method name and optional parameters as form-encoded content, creating
        /// and disposing an HttpClient on each call. Any exception inside the try, including an
        /// invalid URI, becomes an empty string.
        /// </summary>
        private static async Task<string> PostAsync(string methodName, string parameters = null, string apiLink = "", string apiToken = "")
        {
            var link = string.IsNullOrEmpty(apiLink) ? ApiUrl : apiLink;
            var token = string.IsNullOrEmpty(apiToken) ? ApiToken : apiToken;
            try
            {
                using var client = new HttpClient();
                var uri = new Uri(link);
                var values = new Dictionary<string, string>
                {
                    {"token", token},
                    {"method", methodName}
                };
                if (parameters != null)
                {
                    values.Add("parameters", parameters);
                }

                var content = new FormUrlEncodedContent(values);
                using var response = await client.PostAsync(uri, content);
                
                return await response.Content.ReadAsStringAsync();
            }
            catch
            {
                return String.Empty;
            }
        }
    }
}
