/*
 * Maps one product line of an order from its JSON keys: the ids, name, price, codes, storage
 * location, attributes text and quantity, each bound by Newtonsoft to the key in its JsonProperty.
 */
using Newtonsoft.Json;

namespace JallaNor.Model.BaseLinker
{
    public class BaseLinkerProduct
    {
        [JsonProperty("order_product_id")]
        public string OrderProductId { get; set; }

        [JsonProperty("product_id")]
        public string ProductId { get; set; }

        [JsonProperty("storage_id")]
        public string StorageId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Held as decimal, so the price keeps its decimal digits exactly, without binary
        /// floating-point rounding.
        /// </summary>
        [JsonProperty("price_brutto")]
        public decimal PriceBrutto { get; set; }

        [JsonProperty("sku")]
        public string Sku { get; set; }

        [JsonProperty("ean")]
        public string Ean { get; set; }

        [JsonProperty("location")]
        public string Location { get; set; }

        [JsonProperty("attributes")]
        public string Attributes { get; set; }

        /// <summary>
        /// A double, so a quantity given with a fractional part is kept as it came.
        /// </summary>
        [JsonProperty("quantity")]
        public double Quantity { get; set; }
    }
}
