/*
 * Shows an on/off state by swapping the brush held in the CenterColor dependency property. Setting
 * IsOpen stores the flag in a plain field and assigns a new brush every time: #00EE00 when true,
 * #CCCCCC when false.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace Selbera.Resources.BaseControl
{
    /// <summary>
    /// PilotLight.xaml 的交互逻辑
    /// </summary>
    public partial class PilotLight 
    {
        private bool isOpen;

        public PilotLight()
        {
            InitializeComponent();
        }

        public SolidColorBrush CenterColor
        {
            get { return (SolidColorBrush) GetValue(CenterColorProperty); }
            set { SetValue(CenterColorProperty, value); }
        }

        /// <summary>
        /// IsOpen is a plain CLR property, not a dependency property, so it cannot be the target of
        /// a binding. CenterColor stays null until IsOpen is first set.
        /// </summary>
        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                isOpen = value;
                if (isOpen)
                    this.CenterColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00EE00"));
                else
                    this.CenterColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CCCCCC"));
            }
        }

        public static readonly DependencyProperty CenterColorProperty =
             DependencyProperty.Register("CenterColor", typeof(SolidColorBrush), typeof(PilotLight));
    }
}
