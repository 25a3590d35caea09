/*
 * Application-wide singleton holding shared services, settings and the pick-up views. The
 * CurrentPickUpView set here decides which profile's API link and token BaseLinkerModule uses.
 */
using System.Collections.Generic;
using JallaNor.Model.ProfileModels;
using JallaNor.Services;

namespace JallaNor.Modules
{
    public class UtilityModule: SingletonBase<UtilityModule>
    {
        /// <summary>
        /// The two gathering services are created with the singleton, while the settable services,
        /// settings and views stay null until assigned.
        /// </summary>
        public AtOrdersGatheringService AtOrdersGatheringService { get; } = new AtOrdersGatheringService();
        public AtProductsGatheringService AtProductsGatheringService { get; } = new AtProductsGatheringService();

        protected UtilityModule()
        {
        }

        public SqLiteService SqLiteService { get; set; }
        public BaseLinkerGatherSynchronizeService BaseLinkerGatherSynchronizeService { get; set; }

        public SettingsModule Settings { get; set; }
        
        public List<PickUpView> PickUpViewList { get; set;}
        
        public PickUpView CurrentPickUpView { get; set; }
    }
}
