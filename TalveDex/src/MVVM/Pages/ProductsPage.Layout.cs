/*
 * Builds the page's whole view in code: toolbar and back-button commands, an edit popup, an error
 * message and the product list, all bound by property name to the binding context. The list sorts
 * by ProductName in descending order. Below the list, minus, edit and plus tap areas share one
 * handler and differ only in their string parameter.
 */
using Xamarin.Forms;
using DevExpress.Data;
using DevExpress.XamarinForms.CollectionView;
using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Popup;
using Xamarin.Forms.PancakeView;
using TalveDex.Interfaces;
using TalveDex.MVVM.CustomControls;
using TalveDex.MVVM.PageModels;
using TalveDex.MVVM.ViewModels;

namespace TalveDex.MVVM.Pages
{ 
    public partial class ProductsPage : BasePage<ProductsPageModel>, IScannerPage
    {
        /// <summary>
        /// Kept as a field, unlike the approve item, so page code outside InitializeComponent can
        /// reach it, and as a HideableToolbarItem it can leave and rejoin the toolbar.
        /// </summary>
        private HideableToolbarItem CameraToolbarItem;
        private TextEdit EditProductGatherValueTextEdit;
        private DXPopup EditProductGatherValuePopup;
        /// <summary>
        /// The product list. ApplyBindings also binds its ItemsSource and IsVisible to the same
        /// property names.
        /// </summary>
        private DXCollectionView ProductsCollectionView;

        /// <summary>
        /// The middle edit column is sized Auto and bound to IsOrderExpanded, so while it is hidden
        /// the two Star columns for minus and plus split the row.
        /// </summary>
        private void InitializeComponent()
        {
            this.SetBinding(Page.TitleProperty, "PickUpViewName");

            var approveToolbarItem = new ToolbarItem
            {
                Order = ToolbarItemOrder.Primary,
                Priority = 0,
                Text = "Dodaj profil",
                IconImageSource = CreateIcon("\uF058", 25d)
            };
            approveToolbarItem.SetBinding(MenuItem.CommandProperty, "ApproveCommand");
            ToolbarItems.Add(approveToolbarItem);

            CameraToolbarItem = new HideableToolbarItem
            {
                Order = ToolbarItemOrder.Primary,
                Priority = 0,
                Text = "Skanuj",
                IconImageSource = CreateIcon("\uF030", 25d)
            };
            CameraToolbarItem.SetBinding(MenuItem.CommandProperty, "ScanCommand");
            ToolbarItems.Add(CameraToolbarItem);

            var backButtonBehavior = new BackButtonBehavior();
            backButtonBehavior.SetBinding(BackButtonBehavior.CommandProperty, "BackCommand");
            Shell.SetBackButtonBehavior(this, backButtonBehavior);

            var rootLayout = new StackLayout();

            EditProductGatherValueTextEdit = new TextEdit
            {
                Keyboard = Keyboard.Numeric,
                Style = (Style)Application.Current.Resources["PopupTextEditStyle"],
                LabelText = "Zebrana ilość"
            };

            var cancelButton = new SimpleButton
            {
                BackgroundColor = Color.Red,
                Text = "Anuluj"
            };
            cancelButton.Clicked += CloseEditProductGatherValuePopup_OnClicked;

            var editButton = new SimpleButton
            {
                Text = "Edytuj ilość"
            };
            editButton.Clicked += EditGatherValue_OnClicked;

            var popupButtonsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            popupButtonsLayout.Children.Add(cancelButton);
            popupButtonsLayout.Children.Add(editButton);

            var popupContentLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            popupContentLayout.Children.Add(EditProductGatherValueTextEdit);
            popupContentLayout.Children.Add(popupButtonsLayout);

            var popupPancakeView = new PancakeView
            {
                CornerRadius = new CornerRadius(20d),
                BackgroundColor = new Color(1d, 1d, 1d, 0.9333333373069763),
                Padding = new Thickness(20d),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Content = popupContentLayout
            };

            EditProductGatherValuePopup = new DXPopup
            {
                BackgroundColor = Color.Transparent,
                AllowScrim = true,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Content = popupPancakeView
            };
            rootLayout.Children.Add(EditProductGatherValuePopup);

            var errorLayout = new StackLayout
            {
                Padding = new Thickness(20d),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            errorLayout.SetBinding(VisualElement.IsVisibleProperty, "IsErrorVisible");
            errorLayout.Children.Add(CreateErrorLabel("Nie znaleziono zamówień"));
            errorLayout.Children.Add(CreateErrorLabel("dla określonego widoku"));
            rootLayout.Children.Add(errorLayout);

            ProductsCollectionView = new DXCollectionView();
            ProductsCollectionView.SetBinding(VisualElement.IsVisibleProperty, "IsCollectionViewVisible");
            ProductsCollectionView.SetBinding(DXCollectionView.ItemsSourceProperty, "ProductViewModels");
            ProductsCollectionView.SortDescriptions.Add(new SortDescription
            {
                FieldName = "ProductName",
                SortOrder = ColumnSortOrder.Descending
            });
            ProductsCollectionView.ItemTemplate = new DataTemplate(CreateProductView);
            rootLayout.Children.Add(ProductsCollectionView);

            var gatherValueGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                ColumnSpacing = 0d
            };
            gatherValueGrid.SetBinding(VisualElement.IsVisibleProperty, "IsCollectionViewVisible");

            var decreaseLayout = new StackLayout
            {
                BackgroundColor = Color.Red,
                HeightRequest = 80d,
                Padding = new Thickness(20d, 0d)
            };
            Grid.SetColumn(decreaseLayout, 0);
            decreaseLayout.GestureRecognizers.Add(CreateGatherValueTap("-1"));
            decreaseLayout.Children.Add(CreateGatherValueImage("\uF068", 50d));
            gatherValueGrid.Children.Add(decreaseLayout);

            var editLayout = new StackLayout
            {
                BackgroundColor = Color.DimGray,
                HeightRequest = 80d,
                Padding = new Thickness(20d, 0d)
            };
            Grid.SetColumn(editLayout, 1);
            editLayout.SetBinding(VisualElement.IsVisibleProperty, "IsOrderExpanded");
            editLayout.GestureRecognizers.Add(CreateGatherValueTap("0"));
            editLayout.Children.Add(CreateGatherValueImage("\uF304", 20d));
            gatherValueGrid.Children.Add(editLayout);

            var increaseLayout = new StackLayout
            {
                BackgroundColor = Color.Green
            };
            Grid.SetColumn(increaseLayout, 2);
            increaseLayout.GestureRecognizers.Add(CreateGatherValueTap("1"));
            increaseLayout.Children.Add(CreateGatherValueImage("\uF067", 50d));
            gatherValueGrid.Children.Add(increaseLayout);

            rootLayout.Children.Add(gatherValueGrid);

            Content = rootLayout;
        }

        /// <summary>
        /// Glyphs come from the font registered under the FAS family name and are drawn white at
        /// the given size.
        /// </summary>
        private static FontImageSource CreateIcon(string glyph, double size)
        {
            return new FontImageSource
            {
                Color = Color.White,
                Size = size,
                FontFamily = "FAS",
                Glyph = glyph
            };
        }

        /// <summary>
        /// A centered bold label of size 20. The error block stacks two of them to form a two-line
        /// message.
        /// </summary>
        private static Label CreateErrorLabel(string text)
        {
            return new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = text,
                FontSize = 20d,
                FontAttributes = FontAttributes.Bold
            };
        }

        /// <summary>
        /// Every recognizer raises the same ChangeGatherValue_Tapped handler and carries its area's
        /// parameter as a string: "-1", "0" or "1", the Minus, Edit and Plus values of
        /// TypeOfChangingGatherValue.
        /// </summary>
        private TapGestureRecognizer CreateGatherValueTap(string parameter)
        {
            var tap = new TapGestureRecognizer
            {
                CommandParameter = parameter
            };
            // Tapped is wired instead of a Command, so the handler receives the recognizer, with
            // its CommandParameter, as the sender.
            tap.Tapped += ChangeGatherValue_Tapped;
            return tap;
        }

        /// <summary>
        /// Wraps a glyph icon in a centered Image. The layout uses size 50 for minus and plus and
        /// 20 for edit.
        /// </summary>
        private static Image CreateGatherValueImage(string glyph, double size)
        {
            return new Image
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = CreateIcon(glyph, size)
            };
        }
    }
}
