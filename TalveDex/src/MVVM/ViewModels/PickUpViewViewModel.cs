/*
 * Describes one pick-up view in a selectable list, with its name, type and status text plus a
 * collapsible details section. The drop-down command flips ShowInformations and swaps the arrow
 * glyph to match. Both changes go through SetProperty, so the bound view updates.
 */
using JallaNor.Model.ProfileModels;
using MvvmHelpers;
using Xamarin.Forms;

namespace TalveDex.MVVM.ViewModels
{
    public class PickUpViewViewModel : ObservableObject
    {
        #region constructors

        public PickUpViewViewModel(PickUpView pickUpView)
        {
            PickUpView = pickUpView;
        }

        #endregion

        #region public properties

        public PickUpView PickUpView { get; }

        public string PickUpName
        {
            get => PickUpView.Name;
        }

        public string PickUpType
        {
            get => PickUpView.StatusType.ToString();
        }

        public string PickUpListType
        {
            get => PickUpView.ListType.ToString() ?? "";
        }

        public string PickUpStatusString
        {
            // Shows the present status, then an arrow, then the target status.
            get => PickUpView.Status.Present + " -> " + PickUpView.Status.Target;
        }

        private bool _showInformations = false;

        public bool ShowInformations
        {
            get { return _showInformations; }
            set { SetProperty(ref _showInformations, value); }
        }

        public Command DropDownCommand
        {
            get
            {
                // A new Command is created on every read, so each binding that reads it gets its
                // own instance.
                return new Command(DropDown);
            }
        }

        private void DropDown()
        {
            ShowInformations = !ShowInformations;
            // The glyph is chosen after the toggle, so it always matches the new state.
            ArrowIcon = ShowInformations ? "\uF106" : "\uF107";
        }

        /// <summary>
        /// This starts with the glyph used for the collapsed state, matching ShowInformations
        /// starting as false.
        /// </summary>
        private string _arrowIcon = "\uF107";

        public string ArrowIcon 
        { 
            get => _arrowIcon;
            set 
            { 
                SetProperty(ref _arrowIcon, value);
            } 
        }

        #endregion
    }
}
