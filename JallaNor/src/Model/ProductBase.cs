/*
 * Holds the product fields shared by the order-side and product-side views, copied from a
 * downloaded product. Image links come from the matching inventory detail when one was found.
 */
using System.Linq;
using Xamarin.Forms;
using JallaNor.Model.BaseLinker;

namespace JallaNor.Model
{
    public abstract class ProductBase
    {
        protected ProductBase(BaseLinkerProduct baseLinkerProduct, BaseLinkerInventoryProductsData baseLinkerProductDetails)
        {
            OrderProductId = baseLinkerProduct.OrderProductId;
            ProductId = baseLinkerProduct.ProductId;
            Name = baseLinkerProduct.Name;
            PriceBrutto = baseLinkerProduct.PriceBrutto;
            Sku = baseLinkerProduct.Sku;
            Ean = baseLinkerProduct.Ean;
            if (baseLinkerProductDetails != null)
            {
                // Keeps only each entry's Value, in enumeration order; when the details are null,
                // ImageLinks stays null.
                ImageLinks = baseLinkerProductDetails.images.Select(d => d.Value).ToArray();
            }
        }

        public string OrderProductId { get; }
        public string ProductId { get; }
        public string Name { get; }
        public string Sku { get; }
        public string Ean { get; }
        public decimal PriceBrutto { get; }
        public string[] ImageLinks { get; }
        public ImageSource ImageSource { get; set; }
        /// <summary>
        /// An empty ProductId or "0" counts as unfilled, the same ids that GetInventoryProductsData
        /// leaves out of its request.
        /// </summary>
        public bool IsIdFilled => !string.IsNullOrEmpty(ProductId) && ProductId != "0";
    }
}
