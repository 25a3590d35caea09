/*
 * Holds one pending attribute update for an order product, plus the CancellableDelay that will
 * send it. CancellableDelay runs an action on its own thread after sleeping. Cancel ends it by
 * aborting that thread. DoBeforeTimeDelay runs the action right away on the caller's thread.
 */
using System.Threading;

namespace JallaNor.Services
{
   public class SetOrderProductAttributeParams
   {
      public const string AttributeName = "BL_Skaner_Zebrano: ";

      public SetOrderProductAttributeParams(string orderId, string orderProductId, string attributes)
      {
         OrderId = orderId;
         OrderProductId = orderProductId;
         Attributes = attributes;
      }

      public CancellableDelay CancellableDelay { get; set; }

      public string OrderId { get; }

      public string OrderProductId { get; }

      public string Attributes { get; }

      public double GatherValue { get; set; }

      /// <summary>
      /// For example, a GatherValue of 3 yields "BL_Skaner_Zebrano: 3".
      /// </summary>
      public string GetAttributeValue() => $"{AttributeName}{GatherValue}";
   }

   public class CancellableDelay
   {
      public Thread DelayThread { get; set; }

      private System.Action _action;

      private int _ms;

      /// <summary>
      /// The thread starts before the instance is returned, so the countdown begins at creation.
      /// </summary>
      public static CancellableDelay StartAfter(int milliseconds, System.Action action)
      {
         var instance = new CancellableDelay();
         instance._ms = milliseconds;
         instance._action = action;
         instance.DelayThread = new Thread(instance.Delay);
         instance.DelayThread.Start();
         return instance;
      }

      private CancellableDelay()
      { }

      /// <summary>
      /// An abort during the sleep or the action ends the thread quietly through this catch.
      /// </summary>
      private void Delay()
      {
         try
         {
            Thread.Sleep(_ms);
            _action.Invoke();
         }
         catch (ThreadAbortException) { }
      }

      public void DoBeforeTimeDelay()
      {
         // Exceptions from the action are swallowed, so a failed send does not stop the remaining
         // flushes.
         try { _action.Invoke(); } catch { }
      }

      public void Cancel() => DelayThread.Abort();
   }
}
