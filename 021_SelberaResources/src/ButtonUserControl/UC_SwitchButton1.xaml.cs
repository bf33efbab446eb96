/*
 * A two-state switch control. A left-button press on the border calls RaiseTapEvent, which flips
 * IsOpen and then raises a bubbling Click event. The IsOpen change callback moves
 * grid_TranslateTransform and swaps the visibility of Ellipse_Light and Rectangle_CloseState.
 * IsDisable shows or hides Border_Disable, and that overlay's own mouse-down handler consumes the
 * press without toggling the switch.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media.Animation;

namespace Selbera.Resources.ButtonUserControl
{
    /// <summary>
    /// UC_SwitchButton1.xaml 的交互逻辑
    /// </summary>
    public partial class UC_SwitchButton1 : UserControl
    {
        public UC_SwitchButton1()
        {
            InitializeComponent();

        }
        #region IsOpen Property 依赖属性
        /// 设置 灯泡 是否开启 开着为关 关着为开
        /// <summary>
        /// 设置 灯泡 是否开启 开着为关 关着为开
        /// </summary>
        [Category("公共属性")]
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
                "IsOpen",
                typeof(bool),
                typeof(UC_SwitchButton1),
                new PropertyMetadata(false, (s, e) =>
                {
                    // This callback runs only when the value actually changes. The open state sets
                    // Y to 9, shows the light and hides the closed rectangle. The closed state
                    // sets Y back to 0 and reverses both visibilities.
                    UC_SwitchButton1 control = (UC_SwitchButton1)s;
                    bool isopen = (bool)e.NewValue;
                    if(isopen)
                    {
                        control.grid_TranslateTransform.Y = 9;
                        control.Ellipse_Light.Visibility = Visibility.Visible;
                        control.Rectangle_CloseState.Visibility = Visibility.Hidden;
                    }else
                    {
                        control.grid_TranslateTransform.Y = 0;
                        control.Ellipse_Light.Visibility = Visibility.Hidden;
                        control.Rectangle_CloseState.Visibility =Visibility.Visible;
                    }
                }));
        #endregion
        #region Tap Event

        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEvent), typeof(UC_SwitchButton1));

        public event RoutedEventHandler Click
        {
            add { this.AddHandler(ClickEvent, value); }
            remove { this.RemoveHandler(ClickEvent, value); }
        }
        private void RaiseTapEvent()
        {
            // The state is flipped before the event is raised, so Click handlers already see the
            // new IsOpen. For example, going from false to true has already moved Y to 9 by the
            // time the handlers run.
            IsOpen = IsOpen ? false : true;
            RoutedEventArgs newEventArgs = new RoutedEventArgs(UC_SwitchButton1.ClickEvent);
            RaiseEvent(newEventArgs);
        }
        #endregion

        #region IsDisible Property 禁用义动 依赖属性
        //禁用 单击 双击 事件
        [Category("公共属性")]
        public bool IsDisable
        {
            get { return (bool)GetValue(IsDisableProperty); }
            set { SetValue(IsDisableProperty, value);}
        }
        public static readonly DependencyProperty IsDisableProperty = DependencyProperty.Register(
            "IsDisable",
            typeof(bool),
            typeof(UC_SwitchButton1),
            new PropertyMetadata(false, (s, e) =>
            {
                UC_SwitchButton1 control = (UC_SwitchButton1)s;
                bool isopen = (bool)e.NewValue;
               
                // Hidden elements are not hit-testable, so a hidden overlay never receives presses
                // and its handler stays inactive until IsDisable is true.
                control.Border_Disable.Visibility = isopen ? Visibility.Visible : Visibility.Hidden;
                
            })
        );

        #endregion

        #region UserControl Base Event
        /// <summary>
        /// user初始化完成后执行状态 
        /// 关@
        /// </summary>
        private void UserControl_Initialized(object sender, EventArgs e)
        {
            // The default value false never fires the IsOpen callback, so the closed look is
            // applied here so that the visuals match IsOpen from the start.
            grid_TranslateTransform.Y = 0;
            Rectangle_CloseState.Visibility = Visibility.Visible;
            Ellipse_Light.Visibility = Visibility.Hidden;
        }

        private void Border_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            RaiseTapEvent();
            // Marking the press handled stops it from bubbling, so ancestors' MouseLeftButtonDown
            // handlers do not also react to a toggle.
            e.Handled = true;
        }

        private void Border_Disable_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The press is consumed without calling RaiseTapEvent, so neither IsOpen nor Click
            // changes while the overlay is shown.
            e.Handled = true;
        }
        #endregion
    }
}
