/*
 * One order line seen from the product side: it links a downloaded order and one of its products
 * to the ProductWithOrders that groups them, and tracks how much of the line has been gathered.
 */
using JallaNor.Model.BaseLinker;
using JallaNor.Model.ProfileModels;

namespace JallaNor.Model
{
    public class OrderInProduct : OrderBase
    {
        public OrderInProduct(BaseLinkerOrder baseLinkerOrder, BaseLinkerProduct baseLinkerProduct, ProductWithOrders productWithOrders, PickUpStatus pickUpStatus) : base(baseLinkerOrder, pickUpStatus)
        {
            this.Product = productWithOrders;
            this.OrderProductId = baseLinkerProduct.OrderProductId;
            this.Location = new BlLocation(baseLinkerProduct.Location);
            this.Attributes = baseLinkerProduct.Attributes;
            Quantity = baseLinkerProduct.Quantity;
        }
        
        public ProductWithOrders Product { get; }
        public string OrderProductId { get; }
        public BlLocation Location { get; }
        public string Attributes { get; }

        public double Quantity { get; }
        public double GatherQuantity { get; set; }
        
        /// <summary>
        /// Exact double comparison, so the line counts as fully gathered only when the two values
        /// are equal; gathering more than ordered also gives false.
        /// </summary>
        public bool FullyGathered => GatherQuantity == Quantity;
    }
}
