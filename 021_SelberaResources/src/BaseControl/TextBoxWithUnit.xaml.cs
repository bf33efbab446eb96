/*
 * A text box that shows a unit label beside its text, narrows its text area to leave room for that
 * label, and checks on losing focus that the text is a signed decimal number. The control keeps
 * its latest ActualWidth in a field through a value-changed subscription on ActualWidth. The
 * subscription is added in the constructor, re-added on Loaded and removed on Unloaded. The
 * content host's Loaded handler reads that width to size itself. Focus selects all text; after
 * focus is lost, a mouse-down handler makes the next click only focus the box, and gaining focus
 * detaches it again.
 */
namespace Selbera.Resources.BaseControl
{
    using System;
    using System.ComponentModel;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Common;

    /// <summary>
    /// TextBoxWithUnit.xaml 的交互逻辑
    /// </summary>
    public partial class TextBoxWithUnit : TextBox
    {
        /// <summary>
        /// Defaults to an empty string, so the content host keeps the full width until a unit is
        /// set.
        /// </summary>
        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register("Unit", typeof(string), typeof(TextBoxWithUnit), new PropertyMetadata(""));

        /// <summary>
        /// Latest ActualWidth of the control; the content host width is derived from it.
        /// </summary>
        private double stackWith;
        
        public TextBoxWithUnit()
        {
            InitializeComponent();
            LocalNewsControl();
            this.Loaded += TextBoxWithUnit_Loaded;
            this.Unloaded += TextBoxWithUnit_Unloaded;
        }

        private void TextBoxWithUnit_Loaded(object sender, RoutedEventArgs e)
        {
            DependencyPropertyDescriptor _dependencyDescriptor = DependencyPropertyDescriptor.FromProperty(TextBox.ActualWidthProperty, typeof(TextBox));
            if (_dependencyDescriptor != null)
            {
                // Removing before adding keeps exactly one subscription, even though the
                // constructor already subscribed and Loaded can fire again after an unload.
                _dependencyDescriptor.RemoveValueChanged(this, ActualWidth_ValueChanged);
                _dependencyDescriptor.AddValueChanged(this, ActualWidth_ValueChanged);
            }
            this.stackWith = ActualWidth;
        }

        private void TextBoxWithUnit_Unloaded(object sender, RoutedEventArgs e)
        {
            DependencyPropertyDescriptor _dependencyDescriptor = DependencyPropertyDescriptor.FromProperty(TextBox.ActualWidthProperty, typeof(TextBox));
            if (_dependencyDescriptor != null)
            {
                // Unsubscribes so the descriptor stops calling back into this control while it is
                // unloaded.
                _dependencyDescriptor.RemoveValueChanged(this, ActualWidth_ValueChanged);
            }
        }

        private void LocalNewsControl()
        {
            DependencyPropertyDescriptor _dependencyDescriptor = DependencyPropertyDescriptor.FromProperty(TextBox.ActualWidthProperty, typeof(TextBox));
            if (_dependencyDescriptor != null)
            {
                _dependencyDescriptor.AddValueChanged(this, ActualWidth_ValueChanged);
            }
        }

        private void ActualWidth_ValueChanged(object a_sender, EventArgs a_e)
        {
            this.stackWith = ActualWidth;
        }

        /// <summary>
        /// 获取或设置计量单位。
        /// </summary>
        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ContainMsg(string strMsg)
        {
            this.Text = strMsg;
        }

        private void tb_Loaded(object sender, RoutedEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            // The label is filled once when it loads, so a later change to Unit does not reach it
            // through this handler.
            tb.Text = this.Unit;
        }

        private void PART_ContentHost_Loaded(object sender, RoutedEventArgs e)
        {
            ScrollViewer sv = sender as ScrollViewer;
            // Reserves 16, 23 or 28 pixels for a unit of 1, 2 or 3 characters. For example, a
            // width of 100 with unit "kg" gives 77. If the width is smaller than the reserve, or
            // the unit is longer than three characters, the width is left unchanged.
            if (this.Unit != null && this.Unit.Length > 0)
            {
                if (this.Unit.Length == 1)
                {
                    if (this.stackWith < 16)
                    {
                        return;
                    }

                    sv.Width = this.stackWith - 16;
                }
                else if (this.Unit.Length == 2)
                {
                    if (this.stackWith < 23)
                    {
                        return;
                    }

                    sv.Width = this.stackWith - 23;
                }
                else if (this.Unit.Length == 3)
                {
                    if (this.stackWith < 28)
                    {
                        return;
                    }

                    sv.Width = this.stackWith - 28;
                }
            }
            else
            {
                // With no unit, the text area takes the whole width.
                sv.Width = this.stackWith;
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            textbox.SelectAll();
            // Detaching here lets later clicks inside the focused box place the caret normally.
            textbox.PreviewMouseDown -= TextBox_PreviewMouseDown;
            
        }
        public void TextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBoxWithUnit textbox = sender as TextBoxWithUnit;
            textbox.Focus();
            // Marking the click handled keeps it from reaching the box's own mouse handling, so
            // the selection made on focus stays.
            e.Handled = true;
        }
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBoxWithUnit textbox = sender as TextBoxWithUnit;
            string text = textbox.Text.Trim();

            // After trimming, blank input is replaced with "0", which passes the number check.
            if(text == null || text.Length <= 0)
            {
                textbox.Text = "0";
                text = "0";
            }
            if (!IsValideNumber(text))
            {
                // The dialog and refocus are posted at Render priority, so they run after the
                // current focus change has finished.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Render, (Action)delegate
                {
                    MessageBoxNew.ShowDialog("提示", "", "请输入有效值");
                    textbox.Focus();
                });
                // The click handler is attached in both branches.
                textbox.PreviewMouseDown += TextBox_PreviewMouseDown;
            }
            else
                textbox.PreviewMouseDown += TextBox_PreviewMouseDown;
        }
        public bool IsValideNumber(string input)
        {
            if (input != null && input.Length > 0)
            {
                // Accepts an optional sign, digits and an optional fraction. For example, "-12.5"
                // and "+3" match, while ".5", "1." and "1e3" do not.
                string strRegex = @"^(-|\+)?\d+(\.\d+)?$";
                Regex r = new Regex(strRegex);
                return r.IsMatch(input);
            }
            return false;
        }
    }
}
