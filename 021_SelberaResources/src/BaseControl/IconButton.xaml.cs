/*
 * Adds one ImageSource dependency property, IconImage, to the button. No metadata is given, so it
 * starts as null. Its wrapper only forwards to the dependency property store, so the icon can be
 * set from XAML, a style or a binding.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace Selbera.Resources.BaseControl
{
    /// <summary>
    /// IconButton.xaml 的交互逻辑
    /// </summary>
    public partial class IconButton
    {
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("IconImage", typeof(ImageSource), typeof(IconButton));

        public IconButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 图标
        /// </summary>
        public ImageSource IconImage
        {
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
    }
}
