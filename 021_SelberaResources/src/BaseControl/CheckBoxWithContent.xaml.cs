/*
 * Gives the check box two string dependency properties that hold the text for its checked and
 * unchecked states, defaulting to "On" and "off" until a value is set. The CLR wrappers only
 * forward to GetValue and SetValue, so XAML setters, styles and bindings all write to the same
 * property store.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Selbera.Resources.BaseControl
{
    public partial class CheckBoxWithContent
    {
        public static readonly DependencyProperty CheckedContentProperty =
            DependencyProperty.Register("CheckedContent", typeof(string),
                typeof(CheckBoxWithContent), new PropertyMetadata("On"));


        public static readonly DependencyProperty UncheckedContentProperty =
            DependencyProperty.Register("UncheckedContent", typeof(string),
                typeof(CheckBoxWithContent), new PropertyMetadata("off"));


        public CheckBoxWithContent()
        {
            InitializeComponent();
        }

        public string CheckedContent
        {
            get { return (string)GetValue(CheckedContentProperty); }
            set { SetValue(CheckedContentProperty, value); }
        }

        public string UncheckedContent
        {
            get { return (string)GetValue(UncheckedContentProperty); }
            set { SetValue(UncheckedContentProperty, value); }
        }
    }
}
