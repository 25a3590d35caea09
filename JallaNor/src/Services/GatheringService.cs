/*
 * Base class for a picking view's product list. Subclasses supply the products, the current
 * product, the conversion of BaseLinker orders and the change of gathered amounts. The base class
 * turns change results into user messages and reads the gathered amount stored in attribute text.
 * It also queues changed amounts for BaseLinker synchronization. DownloadOrders first refreshes
 * grouped statuses, then fetches orders and inventory data and hands them to ConvertProducts. It
 * finally attaches cached images from SQLite to the resulting products.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using JallaNor.Model;
using JallaNor.Model.BaseLinker;
using JallaNor.Model.ProfileModels;
using JallaNor.Modules;
using Xamarin.Forms;

namespace JallaNor.Services
{
   public abstract class GatheringService<TProduct> where TProduct : ProductBase
   {
      protected abstract List<TProduct> GetProductBaseList();

      public abstract TProduct GetCurrentProduct();

      protected abstract void ConvertProducts(List<BaseLinkerOrder> baseLinkerOrders, List<BaseLinkerInventoryProductsData> responseBaselinkerProductDetails);

      protected abstract int ChangeGatherValue(TypeOfChangingGatherValue typeOfChangingGatherOperation, int value = 1);

      /// <summary>
      /// Codes 1 to 5 map to fixed Polish messages, and codes 3 and 5 share the same text. Any
      /// other code returns an empty string.
      /// </summary>
      public string ChangeGatherValueOfCurrentProduct(TypeOfChangingGatherValue typeOfChangingGatherOperation, int value = 1)
      {
         var result = ChangeGatherValue(typeOfChangingGatherOperation, value);
         var message = string.Empty;

         switch (result)
         {
            default:
               break;
            case 1:
               message = "Nie wybrano pozycji";
               break;
            case 2:
               message = "Zebrano już odpowiednią ilość";
               break;
            case 3:
               message = "Wartość musi być dodatnia";
               break;
            case 4:
               message = "Wartość nie mieści się w zakresie";
               break;
            case 5:
               message = "Wartość musi być dodatnia";
               break;
         }

         return message;
      }

      public abstract Task<bool> ApproveOrdersByGrouped(Dictionary<string, PickUpStatus> orderIdsWithStatus);

      public abstract Task<bool> ApproveOrdersByStandard(IEnumerable<string> orderIds);

      /// <summary>
      /// Does nothing when BaseLinker synchronization is switched off in settings. Otherwise the
      /// send is debounced by the synchronize service rather than made right away.
      /// </summary>
      protected void SynchronizeBaselinkerStart(string orderId, string orderProductId, string attributes, double gatherValue)
      {
         if (!UtilityModule.Instance.Settings.SynchronizeBaseLinker) { return; }

         UtilityModule.Instance.BaseLinkerGatherSynchronizeService.AddToTimer(orderId, orderProductId, attributes, gatherValue);
      }

      /// <summary>
      /// Finds the attribute name followed by digits and a comma, ignoring case, then takes that
      /// digit run. For example, "x, BL_Skaner_Zebrano: 12, y" gives 12. With no trailing comma or
      /// a decimal point, nothing matches and the result is 0. A bare comma right after the name
      /// leaves an empty string, which double.Parse rejects with a FormatException.
      /// </summary>
      protected static double GetGatherValueFromAttribute(string attributes)
      {
         var matchAttribute = Regex.Match(attributes, $"{SetOrderProductAttributeParams.AttributeName}\\d*,", RegexOptions.IgnoreCase);
         if (!matchAttribute.Success) { return 0; }

         var matchValue = Regex.Match(matchAttribute.Value, "\\d*,", RegexOptions.IgnoreCase);
         if (!matchValue.Success) { return 0; }

         return double.Parse(matchValue.Value.Replace(",", ""));
      }

      public async Task<bool> DownloadOrders()
      {
         // A failed status refresh stops the download before any orders are fetched.
         if (!await GetBaseLinkerStatuses()) { return false; }

         var selectedOrders = await BaseLinkerModule.DownloadOrders(false);
         if (selectedOrders == null) { return false; }
         // Orders without products are dropped, and the rest are sorted oldest first by DateAdd
         // before conversion.
         var blOrders = selectedOrders.Where(blOrder => blOrder.Products != null && blOrder.Products.Length != 0)
                         .OrderBy(blOrder => blOrder.DateAdd).ToList();

         var orderDetails = await BaseLinkerModule.GetInventoryProductsData(blOrders);
         if (orderDetails == null) { return false; }

         ConvertProducts(blOrders, orderDetails);

         // All cached image rows are loaded once and matched in memory for each product.
         var productImageInformations = UtilityModule.Instance.SqLiteService.GetAllProductImageInformations();
         foreach (var product in GetProductBaseList())
         {
            try
            {
               var dbProductInformation = productImageInformations.FirstOrDefault(inf => inf.ProductId == product.ProductId);
               if (dbProductInformation == null) { continue; }
               // The cached file is used only if the product's first image link still equals the
               // link it was saved from. Any exception, such as from null ImageLinks, skips the
               // product through the empty catch.
               if (product.ImageLinks.FirstOrDefault() != dbProductInformation.ImageInternetLink) { continue; }

               // FromStream takes a factory, so the file is read when the image loads, not inside
               // this try block.
               product.ImageSource = ImageSource.FromStream(() => new MemoryStream(File.ReadAllBytes(dbProductInformation.ImageDevicePath)));
            }
            catch
            {
            }
         }

         return true;
      }

      /// <summary>
      /// Only Grouped views need this step; other views return true right away. A fetch error, a
      /// null list or an empty list returns false.
      /// </summary>
      private async Task<bool> GetBaseLinkerStatuses()
      {
         if (UtilityModule.Instance.CurrentPickUpView.StatusType != PickUpStatusType.Grouped) { return true; }

         List<ResponseBaselinkerOrderStatusGetListStatus> pickUpStatuses;
         try
         {
            pickUpStatuses = await BaseLinkerModule.GetOrderStatusList("", "");
            if (pickUpStatuses == null || pickUpStatuses.Count == 0) { return false; }
         }
         catch
         {
            return false;
         }

         // A BaseLinker status belongs to a group when the first segment of its name, split on the
         // profile's StatusSeparator, equals the view's Present or Target value.
         var presents = new List<ResponseBaselinkerOrderStatusGetListStatus>();
         foreach (var status in pickUpStatuses)
         {
            if (status.name.Split(new []{ UtilityModule.Instance.CurrentPickUpView.Profile.StatusSeparator }, StringSplitOptions.RemoveEmptyEntries)[0] == UtilityModule.Instance.CurrentPickUpView.Status.Present)
            {
               presents.Add(status);
            }
         }

         var targets = new List<ResponseBaselinkerOrderStatusGetListStatus>();
         foreach (var status in pickUpStatuses)
         {
            if (status.name.Split(new[] { UtilityModule.Instance.CurrentPickUpView.Profile.StatusSeparator }, StringSplitOptions.RemoveEmptyEntries)[0] == UtilityModule.Instance.CurrentPickUpView.Status.Target)
            {
               targets.Add(status);
            }
         }

         var statuses = new List<PickUpStatus>();
         foreach (var present in presents)
         {
            var presentNameParts = present.name.Split(new[] { UtilityModule.Instance.CurrentPickUpView.Profile.StatusSeparator }, StringSplitOptions.RemoveEmptyEntries);
            if (presentNameParts.Length <= 1) { continue; }

            // Present and target statuses are paired when both names have at least two segments
            // and their last segments match. For example, with separator "|", Present "A" and
            // Target "B", "A|x" pairs with "B|x", and a bare "A" is skipped.
            foreach (var target in targets)
            {
               var targetNameParts = target.name.Split(new[] { UtilityModule.Instance.CurrentPickUpView.Profile.StatusSeparator }, StringSplitOptions.RemoveEmptyEntries);
               if (targetNameParts.Length <= 1) { continue; }

               if (presentNameParts.Last() != targetNameParts.Last()) { continue; }

               statuses.Add(new PickUpStatus()
               {
                  PresentId = present.id,
                  Present = present.name,
                  TargetId = target.id,
                  Target = target.name
               });
            }
         }

         // The previous InsideStatuses list is replaced wholesale. It may be empty while the
         // method still returns true.
         UtilityModule.Instance.CurrentPickUpView.InsideStatuses = statuses;
         return true;
      }
   }
}
