/*
 * Holds the normal and mouse-over icons of a button as two ImageSource dependency properties, both
 * null until set. The wrappers only forward to GetValue and SetValue. Each registered name matches
 * its wrapper, so XAML attributes and binding paths use ImageIconLeftDefault and ImageIconMouse.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace Selbera.Resources.BaseControl
{
    /// <summary>
    /// ImageButtonLeft.xaml 的交互逻辑
    /// </summary>
    public partial class ImageButtonLeft 
    {
        /// <summary>
        /// 默认图标
        /// </summary>
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("ImageIconLeftDefault", typeof(ImageSource), typeof(ImageButtonLeft));

        /// <summary>
        /// 鼠标放上去的图标
        /// </summary>
        public static readonly DependencyProperty OverImageProperty =
            DependencyProperty.Register("ImageIconMouse",
                typeof (ImageSource),typeof (ImageButtonLeft));

        public ImageButtonLeft()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 默认图标
        /// </summary>
        public ImageSource ImageIconLeftDefault
        {
            set { SetValue(ImageProperty, value); }
            get { return (ImageSource)GetValue(ImageProperty); }
        }
        /// <summary>
        /// 鼠标放上去的图标
        /// </summary>
        public ImageSource ImageIconMouse
        {
            set { SetValue(OverImageProperty, value); }
            get { return (ImageSource)GetValue(OverImageProperty); }
        }
    }
}
