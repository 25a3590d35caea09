/*
 * Debounces the write of a gathered quantity back to BaseLinker. Each order product keeps one
 * pending entry, and every new value restarts that entry's 5-second delay. When the delay ends,
 * the latest value goes to BaseLinkerModule and the entry is removed. InvokeOnTimerActions flushes
 * every pending entry at once on the calling thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JallaNor.Modules;

namespace JallaNor.Services
{
   public class BaseLinkerGatherSynchronizeService
   {
      private List<SetOrderProductAttributeParams> SetOrderProductAttributeParamsList { get; set; }
         = new List<SetOrderProductAttributeParams>();

      // The delay threads remove their entries while the main thread adds and flushes them.
      private readonly object _listLock = new object();

      public Task InvokeOnTimerActions()
      {
         List<SetOrderProductAttributeParams> list;
         // The list is copied under the lock and the actions run outside it, because each action
         // takes the same lock to remove its own entry.
         lock (_listLock) list = new List<SetOrderProductAttributeParams>(SetOrderProductAttributeParamsList);
         // Every delay thread is aborted before any action is forced, so a timer that is just
         // expiring cannot send the same entry a second time.
         list.ForEach(prms => prms.CancellableDelay.DelayThread.Abort());
         list.ForEach(prms => prms.CancellableDelay.DoBeforeTimeDelay());

         lock (_listLock) SetOrderProductAttributeParamsList = new List<SetOrderProductAttributeParams>();

         return Task.CompletedTask;
      }

      public void AddToTimer(string orderId, string orderProductId, string attributes, double gatherValue)
      {
         lock (_listLock)
         {
            // Entries are keyed by OrderProductId. For example, values 2 and then 3 within 5
            // seconds for one product give one send, carrying 3.
            var prms = SetOrderProductAttributeParamsList.FirstOrDefault(p => p.OrderProductId == orderProductId);
            if (prms == null)
            {
               prms = new SetOrderProductAttributeParams(orderId, orderProductId, attributes);
               SetOrderProductAttributeParamsList.Add(prms);
            }
            prms.GatherValue = gatherValue;

            // For a new entry CancellableDelay is still null, so this call throws and the empty
            // catch absorbs it.
            try { prms.CancellableDelay.Cancel(); } catch { }
            // The callback captures prms itself, so it sends whatever GatherValue holds when the
            // delay ends.
            prms.CancellableDelay = CancellableDelay.StartAfter(5000, () =>
            {
               BaseLinkerModule.SetAttributeOfOrderProduct(prms);
               lock (_listLock) SetOrderProductAttributeParamsList.RemoveAll(p => p.OrderProductId == prms.OrderProductId);
            });
         }
      }
   }
}
