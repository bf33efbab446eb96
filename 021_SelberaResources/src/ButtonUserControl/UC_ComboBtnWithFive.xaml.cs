/*
 * A user control that offers five text properties and five bubbling routed events, one pair for
 * each of its buttons. Each ButtonN_Click handler takes the clicked Button's Name and passes it to
 * the matching ButtonNClick method. That method wraps the name in a
 * RoutedPropertyChangedEventArgs<string> and raises BtnClickN from this control, so the control
 * itself or any ancestor can handle it. The text properties and the events do not depend on each
 * other, so setting BtnContentN never changes what a click reports.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selbera.Resources.ButtonUserControl
{
    /// <summary>
    /// UC_ComboBtnWithFive.xaml 的交互逻辑
    /// </summary>
    public partial class UC_ComboBtnWithFive : UserControl
    {
        public UC_ComboBtnWithFive()
        {
            InitializeComponent();
        }

        #region BtnContent1 Property 依赖属性
        /// <summary>
        /// 设置\获取 BtnContent1
        /// </summary>
        public string BtnContent1
        {
            // The wrapper only forwards to GetValue and SetValue. Bindings, styles and XAML
            // setters write BtnContent1Property directly and skip this setter, so any logic added
            // here would not always run.
            get { return (string)GetValue(BtnContent1Property); }
            set { SetValue(BtnContent1Property, value); }
        }

        /// <summary>
        /// Registered with no change callback and no validation, so any string is accepted,
        /// including null. Every instance reads "Btn1" until a value is set.
        /// </summary>
        public static readonly DependencyProperty BtnContent1Property = DependencyProperty.Register(
                "BtnContent1",
                typeof(string),
                typeof(UC_ComboBtnWithFive),
                new PropertyMetadata("Btn1")
        );
        #endregion

        #region BtnContent2 Property 依赖属性
        /// <summary>
        /// 设置\获取 BtnContent2
        /// </summary>
        public string BtnContent2
        {
            get { return (string)GetValue(BtnContent2Property); }
            set { SetValue(BtnContent2Property, value); }
        }

        /// <summary>
        /// Same pattern as BtnContent1Property, with the default "Btn2".
        /// </summary>
        public static readonly DependencyProperty BtnContent2Property = DependencyProperty.Register(
                "BtnContent2",
                typeof(string),
                typeof(UC_ComboBtnWithFive),
                new PropertyMetadata("Btn2")
        );
        #endregion

        #region BtnContent3 Property 依赖属性
        /// <summary>
        /// 设置\获取 BtnContent3
        /// </summary>
        public string BtnContent3
        {
            get { return (string)GetValue(BtnContent3Property); }
            set { SetValue(BtnContent3Property, value); }
        }

        /// <summary>
        /// Same pattern as BtnContent1Property, with the default "Btn3".
        /// </summary>
        public static readonly DependencyProperty BtnContent3Property = DependencyProperty.Register(
                "BtnContent3",
                typeof(string),
                typeof(UC_ComboBtnWithFive),
                new PropertyMetadata("Btn3")
        );
        #endregion

        #region BtnContent4 Property 依赖属性
        /// <summary>
        /// 设置\获取 BtnContent4
        /// </summary>
        public string BtnContent4
        {
            get { return (string)GetValue(BtnContent4Property); }
            set { SetValue(BtnContent4Property, value); }
        }

        /// <summary>
        /// Same pattern as BtnContent1Property, with the default "Btn4".
        /// </summary>
        public static readonly DependencyProperty BtnContent4Property = DependencyProperty.Register(
                "BtnContent4",
                typeof(string),
                typeof(UC_ComboBtnWithFive),
                new PropertyMetadata("Btn4")
        );
        #endregion

        #region BtnContent5 Property 依赖属性
        /// <summary>
        /// 设置\获取 BtnContent5
        /// </summary>
        public string BtnContent5
        {
            get { return (string)GetValue(BtnContent5Property); }
            set { SetValue(BtnContent5Property, value); }
        }

        /// <summary>
        /// Same pattern as BtnContent1Property, with the default "Btn5".
        /// </summary>
        public static readonly DependencyProperty BtnContent5Property = DependencyProperty.Register(
                "BtnContent5",
                typeof(string),
                typeof(UC_ComboBtnWithFive),
                new PropertyMetadata("Btn5")
        );
        #endregion

        #region BtnClickEvent

        /// <summary>
        /// Because the strategy is Bubble, handlers on this control run first and the event then
        /// travels up to its ancestors until a handler sets Handled. The handler type means
        /// subscribers read the clicked button's name from e.NewValue.
        /// </summary>
        public static readonly RoutedEvent BtnClick1Event = EventManager.RegisterRoutedEvent("BtnClick1", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(UC_ComboBtnWithFive));

/// <summary>
/// <param name="sender">触发事件对象</param>
/// <param name="string">string 返回当前 Button的Name</param>
/// </summary>
        public event RoutedPropertyChangedEventHandler<string> BtnClick1
        {
            // The delegate goes into the element's routed handler store rather than a backing
            // field. A subscriber here and an ancestor that calls AddHandler(BtnClick1Event, ...)
            // therefore both receive the same raised event.
            add { this.AddHandler(BtnClick1Event, value); }
            remove { this.RemoveHandler(BtnClick1Event, value); }
        }
        private void Button1Click(string value)
        {
            // OldValue is always null and NewValue carries the name. For example, a button named
            // "btnA" gives handlers e.OldValue == null and e.NewValue == "btnA".
            RoutedPropertyChangedEventArgs<string> newEventArgs = new RoutedPropertyChangedEventArgs<string>(null, value);
            // RaiseEvent needs the args to name their routed event, so this assignment must happen
            // before the call on the next line.
            newEventArgs.RoutedEvent = UC_ComboBtnWithFive.BtnClick1Event;
            RaiseEvent(newEventArgs);
        }


        /// <summary>
        /// Same as BtnClick1Event, and it is raised only by Button2Click.
        /// </summary>
        public static readonly RoutedEvent BtnClick2Event = EventManager.RegisterRoutedEvent("BtnClick2", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(UC_ComboBtnWithFive));

        public event RoutedPropertyChangedEventHandler<string> BtnClick2
        {
            add { this.AddHandler(BtnClick2Event, value); }
            remove { this.RemoveHandler(BtnClick2Event, value); }
        }
        private void Button2Click(string value)
        {
            RoutedPropertyChangedEventArgs<string> newEventArgs = new RoutedPropertyChangedEventArgs<string>(null, value);
            newEventArgs.RoutedEvent = UC_ComboBtnWithFive.BtnClick2Event;
            RaiseEvent(newEventArgs);
        }


        /// <summary>
        /// Same as BtnClick1Event, and it is raised only by Button3Click.
        /// </summary>
        public static readonly RoutedEvent BtnClick3Event = EventManager.RegisterRoutedEvent("BtnClick3", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(UC_ComboBtnWithFive));

        public event RoutedPropertyChangedEventHandler<string> BtnClick3
        {
            add { this.AddHandler(BtnClick3Event, value); }
            remove { this.RemoveHandler(BtnClick3Event, value); }
        }
        private void Button3Click(string value)
        {
            RoutedPropertyChangedEventArgs<string> newEventArgs = new RoutedPropertyChangedEventArgs<string>(null, value);
            newEventArgs.RoutedEvent = UC_ComboBtnWithFive.BtnClick3Event;
            RaiseEvent(newEventArgs);
        }


        /// <summary>
        /// Same as BtnClick1Event, and it is raised only by Button4Click.
        /// </summary>
        public static readonly RoutedEvent BtnClick4Event = EventManager.RegisterRoutedEvent("BtnClick4", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(UC_ComboBtnWithFive));

        public event RoutedPropertyChangedEventHandler<string> BtnClick4
        {
            add { this.AddHandler(BtnClick4Event, value); }
            remove { this.RemoveHandler(BtnClick4Event, value); }
        }
        private void Button4Click(string value)
        {
            RoutedPropertyChangedEventArgs<string> newEventArgs = new RoutedPropertyChangedEventArgs<string>(null, value);
            newEventArgs.RoutedEvent = UC_ComboBtnWithFive.BtnClick4Event;
            RaiseEvent(newEventArgs);
        }


        /// <summary>
        /// Same as BtnClick1Event, and it is raised only by Button5Click.
        /// </summary>
        public static readonly RoutedEvent BtnClick5Event = EventManager.RegisterRoutedEvent("BtnClick5", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(UC_ComboBtnWithFive));

        public event RoutedPropertyChangedEventHandler<string> BtnClick5
        {
            add { this.AddHandler(BtnClick5Event, value); }
            remove { this.RemoveHandler(BtnClick5Event, value); }
        }
        private void Button5Click(string value)
        {
            RoutedPropertyChangedEventArgs<string> newEventArgs = new RoutedPropertyChangedEventArgs<string>(null, value);
            newEventArgs.RoutedEvent = UC_ComboBtnWithFive.BtnClick5Event;
            RaiseEvent(newEventArgs);
        }
        #endregion


        /// <summary>
        /// The sender must be a Button. For any other sender the as-cast gives null and reading
        /// Name throws a NullReferenceException. The incoming e is left unhandled, so the Button's
        /// own Click keeps bubbling alongside BtnClick1.
        /// </summary>
        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            Button1Click((sender as System.Windows.Controls.Button).Name);
        }

        /// <summary>
        /// Same as Button1_Click but raises BtnClick2.
        /// </summary>
        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            Button2Click((sender as System.Windows.Controls.Button).Name);
        }

        /// <summary>
        /// Same as Button1_Click but raises BtnClick3.
        /// </summary>
        private void Button3_Click(object sender, RoutedEventArgs e)
        {
            Button3Click((sender as System.Windows.Controls.Button).Name);
        }

        /// <summary>
        /// Same as Button1_Click but raises BtnClick4.
        /// </summary>
        private void Button4_Click(object sender, RoutedEventArgs e)
        {
            Button4Click((sender as System.Windows.Controls.Button).Name);
        }

        /// <summary>
        /// Same as Button1_Click but raises BtnClick5.
        /// </summary>
        private void Button5_Click(object sender, RoutedEventArgs e)
        {
            Button5Click((sender as System.Windows.Controls.Button).Name);
        }
    }
}
