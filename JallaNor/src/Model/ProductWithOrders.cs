/*
 * Combines product data with the order lines that contain it; the list starts empty and callers
 * fill it.
 */
using System.Collections.Generic;
using JallaNor.Model.BaseLinker;

namespace JallaNor.Model
{
    public class ProductWithOrders : ProductBase
    {
        public ProductWithOrders(BaseLinkerProduct baseLinkerProduct, BaseLinkerInventoryProductsData baseLinkerProductDetails) : base(baseLinkerProduct, baseLinkerProductDetails)
        {
            Orders = new List<OrderInProduct>();
        }

        public List<OrderInProduct> Orders { get; }
    }
}
