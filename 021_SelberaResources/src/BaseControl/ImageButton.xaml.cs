/*
 * Holds three images for the button as ImageSource dependency properties: the normal, mouse-over
 * and disabled icons. Each starts as null. Each CLR property only forwards to GetValue or
 * SetValue, so binding and styling go straight to the dependency property store.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace Selbera.Resources.BaseControl
{
    /// <summary>
    /// ImageButton.xaml 的交互逻辑
    /// </summary>
    public partial class ImageButton
    {
        /// <summary>
        /// 默认图标
        /// </summary>
        public static readonly DependencyProperty ImgButtonProperty=
            DependencyProperty.Register("ImgButtonDefault",typeof(ImageSource),typeof(ImageButton));

        /// <summary>
        /// 鼠标放上去的图标
        /// </summary>
        public static readonly DependencyProperty OverImgButtonProperty =
            DependencyProperty.Register("ImgButtonMouse", typeof (ImageSource), typeof (ImageButton));

        /// <summary>
        /// 禁用的图标
        /// </summary>
        public static readonly DependencyProperty EnableImgButtonProperty =
            DependencyProperty.Register("ImgButtonEnable", typeof(ImageSource), typeof(ImageButton));

        public ImageButton()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 默认图标
        /// </summary>
        public ImageSource ImgButtonDefault
        {
            set { SetValue(ImgButtonProperty, value); }
            get { return (ImageSource)GetValue(ImgButtonProperty); }
        }
        /// <summary>
        /// 鼠标放上去的图标
        /// </summary>
        public ImageSource ImgButtonMouse
        {
            get { return (ImageSource)GetValue(OverImgButtonProperty); }
            set { SetValue(OverImgButtonProperty, value); }
        }
        /// <summary>
        /// 禁用的图标
        /// </summary>
        public ImageSource ImgButtonEnable
        {
            set { SetValue(EnableImgButtonProperty, value); }
            get { return (ImageSource)GetValue(EnableImgButtonProperty); }
        }
    }
}
