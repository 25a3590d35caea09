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

      public Task InvokeOnTimerActions()
      {
         var list = new List<SetOrderProductAttributeParams>(SetOrderProductAttributeParamsList);
         list.ForEach(prms => prms.CancellableDelay.DelayThread.Abort());
         list.ForEach(prms => prms.CancellableDelay.DoBeforeTimeDelay());

         SetOrderProductAttributeParamsList = new List<SetOrderProductAttributeParams>();

         return Task.CompletedTask;
      }

      public void AddToTimer(string orderId, string orderProductId, string attributes, double gatherValue)
      {
         var prms = SetOrderProductAttributeParamsList.FirstOrDefault(p => p.OrderProductId == orderProductId);
         if (prms == null)
         {
            prms = new SetOrderProductAttributeParams(orderId, orderProductId, attributes);
            SetOrderProductAttributeParamsList.Add(prms);
         }
         prms.GatherValue = gatherValue;

         try { prms.CancellableDelay.Cancel(); } catch { }
         prms.CancellableDelay = CancellableDelay.StartAfter(5000, () =>
         {
            BaseLinkerModule.SetAttributeOfOrderProduct(prms);
            SetOrderProductAttributeParamsList.RemoveAll(p => p.OrderProductId == prms.OrderProductId);
         });
      }
   }
}
