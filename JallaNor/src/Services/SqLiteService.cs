/*
 * Wraps one SQLite connection, using sqlite-net and SQLiteNetExtensions, for profiles, pick-up
 * views, gather information and product image information. Reads run straight away on the caller's
 * thread. Writes are queued on an exclusive scheduler, and callers await their completion.
 * SaveProfilesFromApi replaces all stored profiles and views with ones built from an API settings
 * response.
 */
using JallaNor.Model;
using JallaNor.Model.ProfileModels;
using SQLite;
using SQLiteNetExtensions.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JallaNor.Model.WebService.Model;

namespace JallaNor.Services
{
   public class SqLiteService
   {
      /// <summary>
      /// One connection is shared by direct reads on caller threads and by the queued writes.
      /// </summary>
      private SQLiteConnection Connection { get; }

      // The connection's writes run one at a time, in the order they were started.
      private TaskFactory Writes { get; } = new TaskFactory(new ConcurrentExclusiveSchedulerPair().ExclusiveScheduler);

      public SqLiteService(string dbFilePath)
      {
         // In sqlite-net the second argument stores DateTime values as ticks.
         Connection = new SQLiteConnection(dbFilePath, true);
         // Each CreateTable call creates its table only if it does not already exist, so existing
         // data survives a restart.
         Connection.CreateTable<Profile>();
         Connection.CreateTable<PickUpView>();
         Connection.CreateTable<OrderProductGatherInformation>();
         Connection.CreateTable<ProductImageInformation>();
      }

      public Profile FindProfile(int id)
      {
         // The true flag asks SQLiteNetExtensions to load related children recursively.
         return Connection.FindWithChildren<Profile>(id, true);
      }

      public List<Profile> GetAllProfiles()
      {
         // A null filter returns every row, each with its children loaded recursively.
         return Connection.GetAllWithChildren<Profile>(null, true);
      }

      public async Task SaveProfiles(IEnumerable<Profile> profiles)
      {
         // ToList runs inside the queued task, so the sequence is enumerated on the write
         // scheduler, not at the call site.
         await Writes.StartNew(() => profiles.ToList()
            .ForEach(p => Connection.InsertOrReplaceWithChildren(p, true)));
      }

      public async Task SaveProfile(Profile profile)
      {
         await Writes.StartNew(() => Connection.InsertOrReplaceWithChildren(profile, true));
      }

      public async Task DeleteProfile(Profile profile)
      {
         // The true flag requests a recursive delete through SQLiteNetExtensions.
         await Writes.StartNew(() => Connection.Delete(profile, true));
      }

      public async Task SaveProfilesFromApi(RespSettings respSettings)
      {
         // Both clears are separate writes, and their failures are swallowed, so the import still
         // runs after a failed delete.
         try { await Writes.StartNew(() => Connection.DeleteAll<Profile>()); } catch { }
         try { await Writes.StartNew(() => Connection.DeleteAll<PickUpView>()); } catch { }

         foreach (var apiProfile in respSettings.Profiles)
         {
            var profile = new Profile()
            {
               Name = apiProfile.Name,
               ApiLink = apiProfile.ApiLink,
               ApiToken = apiProfile.ApiToken,
               StatusSeparator = apiProfile.StatusSeparator,
               LocationSeparator = apiProfile.LocationSeparator,
               LocationInfoSeparator = apiProfile.LocationInfoSeparator,
               PickUpViews = new List<PickUpView>()
            };

            // Unrecognized status or list type strings match no case and leave those properties as
            // PickUpView sets them.
            foreach (var apiPickUp in apiProfile.ViewList)
            {
               var pickUpView = new PickUpView
               {
                  Profile = profile,
                  Name = apiPickUp.Name,
               };

               switch (apiPickUp.StatusType)
               {
                  case "standard":
                     pickUpView.StatusType = PickUpStatusType.Standard;
                     break;
                  case "group":
                     pickUpView.StatusType = PickUpStatusType.Grouped;
                     break;
               }

               switch (apiPickUp.ListType)
               {
                  case "orders":
                     pickUpView.ListType = PickUpListType.AtOrders;
                     break;
                  case "positions":
                     pickUpView.ListType = PickUpListType.AtPositions;
                     break;
               }

               // Standard views keep both ids and names. Grouped views keep the from and to ids in
               // Present and Target, which GetBaseLinkerStatuses compares with the first segment
               // of BaseLinker status names. Any other status type gets no status.
               pickUpView.Status =
                  pickUpView.StatusType == PickUpStatusType.Standard ? new PickUpStatus()
                  {
                     PresentId = apiPickUp.StatusFromId,
                     Present = apiPickUp.StatusFromName,
                     TargetId = apiPickUp.StatusToId,
                     Target = apiPickUp.StatusToName,
                  }
               :
                  pickUpView.StatusType == PickUpStatusType.Grouped ? new PickUpStatus()
                  {
                     Present = apiPickUp.StatusFromId,
                     Target = apiPickUp.StatusToId,
                  }
               :
                  null;

               // The view points to its profile and the profile lists the view, so the recursive
               // save writes both sides.
               profile.PickUpViews.Add(pickUpView);
            }

            // Each profile's write is awaited before the next profile is built, keeping the saves
            // in API order.
            await SaveProfile(profile);
         }
      }

      public OrderProductGatherInformation FindOrderProductGatherInformation(string id)
      {
         // Looked up by a string key, with children loaded recursively.
         return Connection.FindWithChildren<OrderProductGatherInformation>(id, true);
      }

      public List<OrderProductGatherInformation> GetAllOrderProductGatherInformations()
      {
         return Connection.GetAllWithChildren<OrderProductGatherInformation>(null, true);
      }

      public async Task SaveOrderProductGatherInformations(IEnumerable<OrderProductGatherInformation> informations)
      {
         // Each item is inserted or replaced along with its children, inside one queued write
         // task.
         await Writes.StartNew(() => informations.ToList()
            .ForEach(i => Connection.InsertOrReplaceWithChildren(i, true)));
      }

      public async Task SaveOrderProductGatherInformation(OrderProductGatherInformation information)
      {
         await Writes.StartNew(() => Connection.InsertOrReplaceWithChildren(information, true));
      }

      public async Task DeleteOrderProductGatherInformation(OrderProductGatherInformation information)
      {
         await Writes.StartNew(() => Connection.Delete(information, true));
      }

      public async Task DeleteOrderProductGatherInformations(IEnumerable<OrderProductGatherInformation> informations)
      {
         // All deletions run within a single queued task, one item at a time.
         await Writes.StartNew(() => informations.ToList()
            .ForEach(i => Connection.Delete(i, true)));
      }

      public ProductImageInformation FindProductImageInformation(string id)
      {
         return Connection.FindWithChildren<ProductImageInformation>(id, true);
      }

      public List<ProductImageInformation> GetAllProductImageInformations()
      {
         return Connection.GetAllWithChildren<ProductImageInformation>(null, true);
      }

      public async Task SaveProductImageInformations(IEnumerable<ProductImageInformation> productImageInformations)
      {
         // An insert-or-replace on an existing key overwrites the stored image information, such
         // as its link and device path.
         await Writes.StartNew(() => productImageInformations.ToList()
            .ForEach(i => Connection.InsertOrReplaceWithChildren(i, true)));
      }

      public async Task SaveProductImageInformation(ProductImageInformation productImageInformation)
      {
         await Writes.StartNew(() => Connection.InsertOrReplaceWithChildren(productImageInformation, true));
      }

      public async Task DeleteProductImageInformation(ProductImageInformation productImageInformation)
      {
         await Writes.StartNew(() => Connection.Delete(productImageInformation, true));
      }

      public async Task DeleteProductImageInformations(IEnumerable<ProductImageInformation> productImageInformations)
      {
         // As with the other batch methods, the sequence is enumerated only when the queued task
         // runs.
         await Writes.StartNew(() => productImageInformations.ToList()
            .ForEach(i => Connection.Delete(i, true)));
      }
   }
}
