/*
 * Shared base for product rows. It takes a snapshot of the name, SKU, image and barcode at
 * construction and splits the barcode into three display groups. Derived classes supply the
 * gathering service. The constructor queries that service to decide whether this product is the
 * current one, and so whether it gets a highlight border. Apart from NameColor and the EAN labels,
 * all values are fixed at construction.
 */
using JallaNor.Model;
using JallaNor.Services;
using MvvmHelpers;
using System.Collections.Generic;
using TalveDex.Utils;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace TalveDex.MVVM.ViewModels
{
    public abstract class ProductBaseViewModel<T, TService> : ObservableObject 
        where T : ProductBase
        where TService: GatheringService<T>
    {
        #region constructors

        protected ProductBaseViewModel(T product)
        {
            Product = product;
            ImageSource = Product.ImageSource;
            ProductName = Product.Name;
            ProductSku = Product.Sku;
            var eanParts = new List<string>();
            try
            {
                var ean = Product.Ean;
                // The split is the first character, then everything except the first character and
                // the last six, then the last six. Example: 1234567890123 gives 1, 234567 and
                // 890123. A null barcode fails here and leaves no parts. A barcode shorter than
                // seven characters fails on the middle part and keeps only the first.
                eanParts.Add(ean.Substring(0, 1));
                eanParts.Add(ean.Substring(1, ean.Length - 7));
                eanParts.Add(ean.Substring(ean.Length - 6, 6));
            }
            catch { }

            // Only the parts actually collected are joined, so a failed split yields a shorter
            // string or an empty one.
            ProductEan = string.Join(" ", eanParts);
            try
            {
                EanPart1 = eanParts[0];
            }
            catch
            {
                EanPart1 = "";
            }
            try
            {
                EanPart2 = eanParts[1];
            }
            catch 
            {
                EanPart2 = "";
            }
            try
            {
                EanPart3 = eanParts[2];
            }
            catch
            {
                EanPart3 = "";
            }


            // An image counts as loaded only when the product has a non-empty source and image
            // downloads are enabled in settings.
            IsImageLoaded = Product.ImageSource != null && !Product.ImageSource.IsEmpty && Config.DownloadImages;
            IsImageNotLoaded = !IsImageLoaded;
            try
            {
                // This calls the virtual GatheringService from the constructor. Without an
                // override it returns null, and the catch then marks the product as not selected.
                IsProductSelected = GatheringService.GetCurrentProduct().ProductId == Product.ProductId;
            }
            catch
            {
                IsProductSelected = false;
            }
            // A selected product gets a yellow border of thickness 5, and any other product gets
            // no border.
            PancakeBorder = IsProductSelected 
                ? new Border 
                { 
                    Thickness = IsProductSelected ? 5 : 0, 
                    Color = Color.Yellow 
                } 
                : null;
        }

        #endregion

        #region protected properies

        protected virtual TService GatheringService { get; }

        #endregion

        #region public properties

        public T Product { get; }

        public string EanLabel1
        {
            get => EanPart1 + " " + EanPart2;
        }

        public string EanLabel2
        {
            get => EanPart3;
        }

        public string ProductName { get; }

        public string ProductSku { get; }

        public ImageSource ImageSource { get; }

        public bool IsImageLoaded { get; }

        public bool IsImageNotLoaded { get; }

        protected bool IsProductSelected { get; }

        public string ProductEan { get; }

        public string EanPart1 { get; }

        public string EanPart2 { get; }

        public string EanPart3 { get; }

        public Border PancakeBorder { get; }

        public Color NameColor
        {
            get
            {
                return Product.IsIdFilled ? Color.White : Color.Red;
            }
        }

        #endregion
    }
}
