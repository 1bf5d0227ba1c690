/*
 * Builds the window, whose named elements and event handlers are wired up from its markup when the
 * constructor runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Drawing;
using Color = System.Windows.Media.Color;
using PointCollection = System.Windows.Media.PointCollection;
using WinForms = System.Windows.Forms;
using PredatorSense.Controls;

namespace PredatorSense
{
    /// <summary>
    /// HotKeyUI.xaml 的互動邏輯
    /// </summary>
    public partial class HotKeyUI : System.Windows.Window
    {
        public HotKeyUI()
        {
            // Loads the markup and assigns the element fields; a second call returns at once
            // because _contentLoaded is already set.
            InitializeComponent();
            InitializeWindow();
        }
    }
}
