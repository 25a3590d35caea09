/*
 * One product line within an Order: it takes its base data plus the first inventory detail whose
 * ProductId matches, and tracks the gathered quantity against the ordered quantity.
 */
using System.Collections.Generic;
using System.Linq;
using JallaNor.Model.BaseLinker;

namespace JallaNor.Model
{
    public class OrderProduct: ProductBase
    {
        /// <summary>
        /// When no detail matches, null is passed to the base constructor and ImageLinks stays
        /// unset.
        /// </summary>
        public OrderProduct(Order order, BaseLinkerProduct baseLinkerProduct, List<BaseLinkerInventoryProductsData> baseLinkerProductDetails): base(baseLinkerProduct, baseLinkerProductDetails.FirstOrDefault(p => p.ProductId == baseLinkerProduct.ProductId))
        {
            Order = order;
            Quantity = baseLinkerProduct.Quantity;
            Location = new BlLocation(baseLinkerProduct.Location);
            Attributes = baseLinkerProduct.Attributes;
        }
        public Order Order { get; }

        public string Attributes { get; set; }
        public BlLocation Location { get; }
        public double Quantity { get; }
        public double GatherQuantity { get; set; }

        public bool FullyGathered => GatherQuantity == Quantity;
    }
}
