/*
 * SQLite row linking a product id to its image web link and local device path.
 */
using SQLite;

namespace JallaNor.Model
{
    public class ProductImageInformation
    {
        [PrimaryKey]
        public string ProductId { get; set; }
        public string ImageInternetLink { get; set; }
        public string ImageDevicePath { get; set; }
    }
}
