/*
 * Shapes of three JSON answers: an order list with a status, product data with each product's
 * images, and a list of order statuses as id and name pairs. Properties without JsonProperty bind
 * by their own names, which Newtonsoft matches without regard to case.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JallaNor.Model.BaseLinker
{
    public class BaseLinkerReponse
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        public BaseLinkerOrder[] orders { get; set; }
    }

    public class BaseLinkerInventoryProductsData
    {
        /// <summary>
        /// Never filled from JSON, since the product's key is the key of the Products dictionary;
        /// it stays null after deserialization unless code sets it.
        /// </summary>
        [JsonIgnore]
        public string ProductId { get; set; }

        /// <summary>
        /// Starts empty, so a product whose JSON lacks the images key still gives an empty
        /// dictionary instead of null.
        /// </summary>
        public Dictionary<string, string> images { get; set; } = new Dictionary<string, string>();
    }

    public class ResponseBaseLinkerInventoryProductsData
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("products")]
        public Dictionary<string, BaseLinkerInventoryProductsData> Products { get; set; }
    }

    public class ResponseBaselinkerOrderStatusGetList
    {
        public ResponseBaselinkerOrderStatusGetListStatus[] statuses { get; set; }
    }

    public class ResponseBaselinkerOrderStatusGetListStatus
    {
        public string id { get; set; }

        public string name { get; set; }
    }
}
