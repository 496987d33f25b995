// Stand-in for the MahApps.Metro.IconPacks icon control, which no registry serves here.
// Icons are art: the control keeps its Kind and shows a blank placeholder.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/iconpacks", "MahApps.Metro.IconPacks")]

namespace MahApps.Metro.IconPacks
{
    public enum PackIconMaterialKind
    {
        None,
        Cancel,
        CheckDecagram,
        Lan,
        Update
    }

    public class PackIconMaterial : Control
    {
        public static readonly DependencyProperty KindProperty =
            DependencyProperty.Register("Kind", typeof(PackIconMaterialKind), typeof(PackIconMaterial), new PropertyMetadata(PackIconMaterialKind.None));

        public PackIconMaterialKind Kind
        {
            get => (PackIconMaterialKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }
    }
}
