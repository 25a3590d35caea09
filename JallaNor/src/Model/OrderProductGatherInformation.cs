/*
 * Stores the gathering progress of one order line as an SQLite row keyed by the order product id.
 * A row can be filled from either an OrderProduct or an OrderInProduct, copying the same ids and
 * ordered quantity.
 */
using SQLite;

namespace JallaNor.Model
{
    public class OrderProductGatherInformation
    {
        /// <summary>
        /// sqlite-net needs a parameterless constructor to create instances when it reads rows.
        /// </summary>
        public OrderProductGatherInformation()
        {
        }
        public OrderProductGatherInformation(OrderProduct orderProduct, string statusId)
        {
            this.ProductOrderId = orderProduct.OrderProductId;
            this.ProductId = orderProduct.ProductId;
            this.OrderId = orderProduct.Order.OrderId;
            this.QuantityValue = orderProduct.Quantity;
            this.StatusId = statusId;
        }
        
        public OrderProductGatherInformation(OrderInProduct orderInProduct, string statusId)
        {
            this.ProductOrderId = orderInProduct.OrderProductId;
            this.ProductId = orderInProduct.Product.ProductId;
            this.OrderId = orderInProduct.OrderId;
            this.QuantityValue = orderInProduct.Quantity;
            this.StatusId = statusId;
        }

        [PrimaryKey]
        public string ProductOrderId { get; set; }
        public string StatusId { get; set; }
        public string ProductId { get; set; }
        public string OrderId { get; set; }
        /// <summary>
        /// Neither filling constructor sets this value, so it starts at zero.
        /// </summary>
        public double GatherQuantityValue { get; set; }
        public double QuantityValue { get; set; }
    }
}
