/*
 * Maps one order from a JSON answer. Newtonsoft binds each property to the snake_case key named in
 * its JsonProperty, and the order's product lines come in as an array of BaseLinkerProduct.
 */
using System;
using Newtonsoft.Json;

namespace JallaNor.Model.BaseLinker
{
    public class BaseLinkerOrder
    {
        [JsonProperty("order_id")]
        public string OrderId { get; set; }

        [JsonProperty("date_add")]
        public int DateAdd { get; set; }

        /// <summary>
        /// Never read from or written to JSON. It is recomputed from DateAdd by
        /// ToolsModel.ParseIntToUnixDateTime on every read, so it always follows the current
        /// DateAdd.
        /// </summary>
        [JsonIgnore]
        public DateTime DateAddDt => ToolsModel.ParseIntToUnixDateTime(DateAdd);

        [JsonProperty("order_status_id")]
        public string OrderStatusId { get; set; }

        [JsonProperty("delivery_package_nr")]
        public string DeliveryPackageNr { get; set; }

        [JsonProperty("user_login")]
        public string UserLogin { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("extra_field_1")]
        public string ExtraField1 { get; set; }

        [JsonProperty("products")]
        public BaseLinkerProduct[] Products { get; set; }
    }
}
