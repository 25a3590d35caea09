/*
 * Adapts an order product for the list view, adding storage-location text and quantity labels to
 * what the base view model provides. The location is split into a base part and an information
 * part using the current pick-up profile's separator. The information part is then shown either as
 * a colour or as text, depending on whether it parses as a hex colour. The gathering service comes
 * from the singleton so that the base constructor can use it.
 */
using JallaNor.Model;
using JallaNor.Modules;
using JallaNor.Services;
using System.Globalization;
using TalveDex.Utils;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace TalveDex.MVVM.ViewModels
{
    public class OrderProductViewModel : ProductBaseViewModel<OrderProduct, AtOrdersGatheringService>
    {
        #region constructors

        public OrderProductViewModel(OrderProduct orderProduct) : base(product: orderProduct)
        {
            try
            {
                // Any failure here, such as no current pick-up view, leaves an empty string
                // instead of stopping construction. The information part below is handled the same
                // way.
                ProductLocationBase = Product.Location.GetLocationBase(
                    separator: UtilityModule.Instance.CurrentPickUpView.Profile.LocationInfoSeparator);
            }
            catch
            {
                ProductLocationBase = "";
            }
            try
            {
                ProductLocationInformation = Product.Location.GetLocationInformations(
                    separator: UtilityModule.Instance.CurrentPickUpView.Profile.LocationInfoSeparator);
            }
            catch
            {
                ProductLocationInformation = "";
            }
            // Text that is not a hex code, including an empty string, gets the default colour, and
            // that switches the label into text mode below. Example: "#FF0000" is shown as a
            // colour, while "Rack A" is shown as text.
            LocationInformationColor = System.Text.RegularExpressions.Regex.IsMatch(ProductLocationInformation, "^#?[0-9A-Fa-f]+$")
                ? Color.FromHex(ProductLocationInformation) : Color.Default;
            IsLocationInformationString = LocationInformationColor.IsDefault;
            IsLocationInformationColor = !IsLocationInformationString;
        }

        #endregion

        #region private properties

        /// <summary>
        /// The base constructor calls this override before this constructor's body runs. That works
        /// only because the override reads the singleton and does not depend on anything set here.
        /// </summary>
        protected sealed override AtOrdersGatheringService GatheringService
        {
            get
            {
                return UtilityModule.Instance.AtOrdersGatheringService;
            }
        }

        #endregion

        #region public properties

        public bool IsLocationInformationString
        {
            get;
        }

        public bool IsLocationInformationColor
        {
            get;
        }

        public Color LocationInformationColor
        {
            get;
        }

        public string ProductQuantity
        {
            // An empty format string gives the general format in the current culture.
            get => $"{Product.Quantity.ToString("", CultureInfo.CurrentCulture)} szt."; 
        }

        public string ProductGatherQuantity
        {
            get => $"{Product.GatherQuantity.ToString("", CultureInfo.CurrentCulture)} szt.";
        }

        public Color GatherLabelColor
        {
            get
            {
                return Product.FullyGathered ? Color.Green : Color.Red;
            }
        }

        public string ProductLocationInformation
        {
            get;
        }

        public string ProductLocationBase
        {
            get;
        }

        #endregion
    }
}
