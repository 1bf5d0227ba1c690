/*
 * The "recording" indicator of the macro editor: a pulsing dot, running between Start and Stop.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace PredatorSense.Controls
{
    public partial class Start_Recording_Loading : UserControl
    {
        /// <summary>
        /// The opacity runs from 1 down to 0.2 over 0.6 s and back again, so one full pulse takes
        /// 1.2 s and repeats until Stop.
        /// </summary>
        private readonly DoubleAnimation pulse = new DoubleAnimation(1, 0.2, TimeSpan.FromSeconds(0.6))
        {
            AutoReverse = true,
            RepeatBehavior = RepeatBehavior.Forever
        };

        public Start_Recording_Loading()
        {
            InitializeComponent();
        }

        public void Start()
        {
            dot.BeginAnimation(Ellipse.OpacityProperty, pulse);
        }

        public void Stop()
        {
            // Passing null removes the running animation, so the dot's opacity returns to its base
            // value.
            dot.BeginAnimation(Ellipse.OpacityProperty, null);
        }
    }
}
