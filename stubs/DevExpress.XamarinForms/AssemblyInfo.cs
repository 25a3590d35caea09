// Stand-in for the DevExpress Xamarin.Forms controls: maps their XAML namespaces to this library.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/xamarin/2014/forms/collectionview", "DevExpress.XamarinForms.CollectionView")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/xamarin/2014/forms/editors", "DevExpress.XamarinForms.Editors")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/xamarin/2014/forms/popup", "DevExpress.XamarinForms.Popup")]

namespace DevExpress.XamarinForms.Popup { public static class Initializer { public static void Init() { } } }
namespace DevExpress.XamarinForms.Editors { public static class Initializer { public static void Init() { } } }
namespace DevExpress.XamarinForms.DataForm { public static class Initializer { public static void Init() { } } }
namespace DevExpress.XamarinForms.CollectionView { public static class Initializer { public static void Init() { } } }
