/*
 * Downloads a product's thumbnail, shrinks it and caches it on disk, then records the cached file
 * in the local database and points the product at it. SaveImage drives that path in order: it
 * takes the first link, downloads it, passes it through the platform resizer, writes the file and
 * adds the database entry. DeleteAllImages undoes this by clearing the database records and then
 * the cached files. Both methods use one thumbnails folder that is created on demand.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using JallaNor.Model;
using JallaNor.Modules;
using TalveDex.Interfaces;
using Xamarin.Forms;

namespace TalveDex.Utils
{
    public static class ImageConverter
    {
        public static async Task<bool> SaveImage(ProductBase productBase)
        {
            try
            {
                // Only the first link is used. A missing or empty link returns false before any
                // network access.
                var imageLink = productBase.ImageLinks.FirstOrDefault();
                if (string.IsNullOrEmpty(imageLink))
                {
                    return false;
                }
                var imageUri = new Uri(imageLink);
                using (var client = new WebClient())
                {
                    var imageBytesRaw = await client.DownloadDataTaskAsync(imageUri);
                    // Resizing goes through the platform-registered IImageResizer with a
                    // maxWidthHeight of 300.
                    var imageBytesResized = DependencyService.Get<IImageResizer>()
                        .ResizeImage(imageBytesRaw, maxWidthHeight: 300);
                    // The file name comes from the product id, so saving the same product again
                    // overwrites its earlier thumbnail.
                    File.WriteAllBytes(GetImageFilePath(productBase: productBase), imageBytesResized);
                }
                // This confirms that the write left a file before anything is recorded in the
                // database.
                if (!File.Exists(GetImageFilePath(productBase: productBase)))
                {
                    return false;
                }
                var productImageInformation = new ProductImageInformation
                {
                    ProductId = productBase.ProductId,
                    ImageDevicePath = GetImageFilePath(productBase: productBase),
                    ImageInternetLink = imageLink,
                };
                // The lambda rereads the file each time the image source opens a stream, so the
                // picture reflects the file on disk at display time.
                productBase.ImageSource = ImageSource.FromStream(() => new MemoryStream(File.ReadAllBytes(GetImageFilePath(productBase: productBase))));
                await UtilityModule.Instance.SqLiteService.SaveProductImageInformation(productImageInformation: productImageInformation);
            }
            catch { return false; }
            return true;
        }

        #region private/public methods

        private static string GetImageFilePath(ProductBase productBase)
        {
            // Example: product id 42 gives thumbnails/image_42, with no file extension.
            return Path.Combine(ImageDirectoryPath, $"image_{productBase.ProductId}");
        }

        public static bool DeleteAllImages()
        {
            // Database records are removed before the files. Only files directly inside the
            // thumbnails folder are deleted, not subfolders.
            UtilityModule.Instance.SqLiteService.DeleteProductImageInformations(
                productImageInformations: UtilityModule.Instance.SqLiteService.GetAllProductImageInformations());

            foreach (var file in Directory.GetFiles(ImageDirectoryPath))
            {
                File.Delete(file);
            }
            return true;
        }

        #endregion

        #region private/public properties

        private static string ImageDirectoryPath
        {
            get
            {
                // Creating the folder when it is read means every caller, including
                // GetImageFilePath, can write to it or list it without checking first.
                var imageDirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "thumbnails");
                if (!Directory.Exists(imageDirectoryPath))
                {
                    Directory.CreateDirectory(imageDirectoryPath);
                }
                return imageDirectoryPath;
            }
        }

        #endregion

    }
}
