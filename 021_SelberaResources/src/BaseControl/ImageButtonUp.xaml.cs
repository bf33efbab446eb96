/*
 * Adds one ImageSource dependency property, DefaultImageIcon, to the button. It starts as null.
 * Its wrapper only forwards to GetValue and SetValue, so the icon can be set from XAML, a style or
 * a binding.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace Selbera.Resources.BaseControl
{
    /// <summary>
    /// ImageButtonUp.xaml 的交互逻辑
    /// </summary>
    public partial class ImageButtonUp 
    {
        /// <summary>
        /// 默认图标
        /// </summary>
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("DefaultImageIcon",typeof(ImageSource),typeof(ImageButtonUp));

        public ImageButtonUp()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 默认图标
        /// </summary>
        public ImageSource DefaultImageIcon
        {
            set { SetValue(ImageProperty, value); }
            get { return (ImageSource)GetValue(ImageProperty); }
        }
    }
}
