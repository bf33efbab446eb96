/*
 * A numeric spin box whose number lives in two dependency properties, one holding the text and one
 * holding a double, each clamped to MinValue..MaxValue. The up and down buttons, arrow keys, mouse
 * wheel and focus loss all go through the private SetValue(double). That method clamps the number,
 * truncates it when Integer is set, and assigns Value, which writes both properties and raises
 * PropertyChanged for "StrValue" only. Focusing the text box selects all of its text, and each
 * text change is passed on through the ValueChanged event.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Selbera.Resources.BaseControl
{
    /// <summary>
    /// NumericUpDown.xaml 的交互逻辑
    /// </summary>
    public partial class NumericUpDown : UserControl,INotifyPropertyChanged
    {
        public NumericUpDown()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A parsed number outside the range is replaced by the bound it crossed, in both
        /// properties; with the defaults, "-5000" stores "-2000" and -2000. Text that fails to
        /// parse is stored as it is, and the numeric property keeps its old value.
        /// </summary>
        public String StrValue
        {
            get
            {
                return (string)this.GetValue(NumericUpDown.StrNameProperty);
            }
            set
            {
                try
                {

                    if (Double.Parse(value) < this.MinValue)
                    {
                        this.SetValue(NumericUpDown.StrNameProperty, this.MinValue.ToString());
                        this.SetValue(NumericUpDown.NameProperty, this.MinValue);
                    }
                    else
                    {
                        if (Double.Parse(value) > this.MaxValue)
                        {
                            this.SetValue(NumericUpDown.StrNameProperty, this.MaxValue.ToString());
                            this.SetValue(NumericUpDown.NameProperty, this.MaxValue);
                        }
                        else
                        {
                            this.SetValue(NumericUpDown.StrNameProperty, value);
                            this.SetValue(NumericUpDown.NameProperty, double.Parse(value));
                        }

                    }
                    this.NotifyPropertyChanged("StrValue");
                }
                catch
                {
                    this.SetValue(NumericUpDown.StrNameProperty, value);
                    this.NotifyPropertyChanged("StrValue");
                }


            }
        }
        /// <summary>
        /// Reads back from the text property rather than the numeric one, so unparseable text, or
        /// the initial null text, yields 0.
        /// </summary>
        public double Value
        {
            get
            {
                try
                {
                    return double.Parse(this.StrValue);
                }
                catch (Exception)
                {
                    
                    return 0;
                }
            }
            // Writes the numeric property first and then the text built from it with ToString;
            // only the "StrValue" change is announced to PropertyChanged listeners.
            set
            {
                if (value < this.MinValue)
                {
                    this.SetValue(NumericUpDown.NameProperty, this.MinValue);
                    this.SetValue(NumericUpDown.StrNameProperty, this.MinValue.ToString());
                }
                else
                {
                    if (value > this.MaxValue)
                    {
                        this.SetValue(NumericUpDown.NameProperty, this.MaxValue);
                        this.SetValue(NumericUpDown.StrNameProperty, this.MaxValue.ToString());
                    }
                    else
                    {
                        this.SetValue(NumericUpDown.NameProperty, value);
                        this.SetValue(NumericUpDown.StrNameProperty, value.ToString());
                    }

                }

                this.NotifyPropertyChanged("StrValue");
            }
        }
        /// <summary>
        /// Registered without metadata, so it starts at 0.0 while the text property starts as null.
        /// </summary>
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Value", typeof(double),
            typeof(NumericUpDown));
        public static readonly DependencyProperty StrNameProperty =
            DependencyProperty.Register("StrValue", typeof(string),
            typeof(NumericUpDown));

        /// <summary>
        /// Added or subtracted once per wheel event, whatever the size of Delta.
        /// </summary>
        double wheelNumber = 3.0;
        public double WheelNumber
        {
            get
            {
                return this.wheelNumber;
            }
            set
            {
                this.wheelNumber = value;
            }
        }
        /// <summary>
        /// Used only by the up and down buttons; the arrow keys step by a fixed 1.
        /// </summary>
        double increment = 1.0;
        public double Increment
        {
            get
            {
                return this.increment;
            }
            set
            {
                this.increment = value;
            }
        }
        /// <summary>
        /// Changing either bound does not re-clamp the value already shown.
        /// </summary>
        double maxValue = 10000000;
        public double MaxValue
        {
            get
            {
                return this.maxValue;
            }
            set
            {
                this.maxValue = value;
            }
        }
        double minValue = -2000;
        public double MinValue
        {
            get
            {
                return this.minValue;
            }
            set
            {
                this.minValue = value;
            }
        }
        /// <summary>
        /// When true, SetValue truncates toward zero with an int cast, so 2.7 becomes 2 and -2.7
        /// becomes -2; values assigned directly to Value or StrValue are not truncated.
        /// </summary>
        bool integer = false;
        public bool Integer
        {
            get
            {
                return this.integer;
            }
            set
            {
                this.integer = value;
            }
        }

        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            // Value here is parsed from the current text, so a step from unparseable text starts
            // at 0.
            Double d = Value + Increment;
            this.SetValue(d);

        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            Double D = Value - Increment;
            SetValue(D);
        }
        /// <summary>
        /// Text that fails to parse on leaving the box is replaced by 0, which the Value setter
        /// still clamps.
        /// </summary>
        private void ValueText_LostFocus(object sender, RoutedEventArgs e)
        {

            try
            {
                SetValue(double.Parse(ValueText.Text));
            }
            catch (Exception)
            {

                Value = 0;
            }
        }
        /// <summary>
        /// Makes the text transparent rather than hiding the box, so the layout, the text and the
        /// editing stay as they are.
        /// </summary>
        public void ShowHideValueText(bool isShow)
        {
            if (isShow)
                ValueText.Foreground = new SolidColorBrush(Colors.Black);
            else
                ValueText.Foreground = new SolidColorBrush(Colors.Transparent);
        }
        public event   PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged!=null)
            {
                this.PropertyChanged(this,new PropertyChangedEventArgs(propertyName));
            }
        }

        private void ValueText_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta>0)
            {
                 this.SetValue(this.Value + this.WheelNumber);
            }
            if (e.Delta<0 )
            {
                this.SetValue(this.Value - this.WheelNumber);
            }
        }
        /// <summary>
        /// This overload takes one double, so it sits alongside DependencyObject.SetValue(property,
        /// value) and is chosen only by single-argument calls. Example: with Integer on and
        /// MaxValue 10.5, newValue 12 is clamped to 10.5 and then cast to 10.
        /// </summary>
        private void SetValue(double newValue)
        {
            if (newValue < MinValue)
            { 
                if (!integer)
                {
                    Value = MinValue;
                }
                else
                {
                    Value = (int)MinValue;
                }
            }
            else
            {
                if (newValue > this.MaxValue)
                {
                    if (!integer)
                    {
                        Value = MaxValue;
                    }
                    else
                    {
                        Value = (int)MaxValue;
                    }
                }
                else
                {
                    if (!integer)
                    {
                        Value = newValue;
                    }
                    else
                    {
                        Value = (int)newValue;
                    }
                }
            }
        }

        /// <summary>
        /// Set on GotFocus so the mouse-up from the click that focused the box re-selects all of
        /// the text instead of leaving a caret; any mouse-up clears it.
        /// </summary>
        bool isAllSelect = false;
        private void ValueText_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton==MouseButton.Left && isAllSelect )
            {
                this.ValueText.SelectAll();
            }
            isAllSelect = false;
        }

        private void ValueText_GotFocus(object sender, RoutedEventArgs e)
        {
            isAllSelect = true;
            this.ValueText.SelectAll();
        }

        /// <summary>
        /// The event is raised with this control as its sender and the original
        /// TextChangedEventArgs.
        /// </summary>
        private void OnValueChanged(object sender, TextChangedEventArgs e)
        {
            if (ValueChanged!=null)
            {
                this.ValueChanged(this, e);
            }
        } 
        public event EventHandler ValueChanged;
        private void ValueText_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // An exception thrown by a ValueChanged subscriber is swallowed here, and Value is
                // reset to 0.
                OnValueChanged(sender, e);

            }
            catch
            {

                Value = 0;
            }
        }

        /// <summary>
        /// The key is not marked handled, so the text box still receives Up and Down after the
        /// value has stepped.
        /// </summary>
        private void ValueText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Up)
            {
                SetValue(Value + 1);
            }
            if (e.Key==Key.Down)
            {
                SetValue(Value - 1);
            }
        }


        /// <summary>
        /// Write-only: true focuses the text box and selects its text, and false does nothing.
        /// </summary>
        public bool SelectAll
        {
            set
            {
                if (value)
                {
                    this.ValueText.Focus();
                    this.ValueText.SelectAll();
                }
            }
        }
    }
}
