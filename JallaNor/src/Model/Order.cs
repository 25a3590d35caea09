/*
 * Builds a full order from a downloaded order, turning each product into an OrderProduct that
 * points back to this order and finds its inventory details in the supplied list.
 */
using System.Collections.Generic;
using System.Linq;
using JallaNor.Model.BaseLinker;
using JallaNor.Model.ProfileModels;
using JallaNor.Services;

namespace JallaNor.Model
{
    public class Order : OrderBase
    {
        public Order(BaseLinkerOrder baseLinkerOrder, List<BaseLinkerInventoryProductsData> baseLinkerProductDetails, PickUpStatus pickUpStatus) : base(baseLinkerOrder, pickUpStatus)
        {
            Products = baseLinkerOrder.Products.Select(blProduct => new OrderProduct(this, blProduct, baseLinkerProductDetails)).ToList();
        }

        public List<OrderProduct> Products { get; }
    }
}
