/*
 * A small dialog for a custom colour: it opens with the given red, green and blue in three text
 * boxes, previews what is typed, and allows OK only while each box holds a number from 0 to 255.
 * After ShowDialog the caller reads DialogResult and the three boxes' text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PredatorSense
{
    public partial class More_color_picker : Window
    {
        public More_color_picker(byte r, byte g, byte b)
        {
            InitializeComponent();
            if (Startup._TTFont)
            {
                this.FontFamily = new FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
            }

            color_r_TextBox.Text = r.ToString();
            color_g_TextBox.Text = g.ToString();
            color_b_TextBox.Text = b.ToString();
            color_r_TextBox.Focus();
            color_r_TextBox.SelectAll();
        }

        private void color_TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            byte r, g, b;
            bool valid = byte.TryParse(color_r_TextBox.Text, out r) & byte.TryParse(color_g_TextBox.Text, out g) & byte.TryParse(color_b_TextBox.Text, out b);
            ok_Button.IsEnabled = valid;
            if (valid)
            {
                color_preview_Rectangle.Fill = new SolidColorBrush(Color.FromRgb(r, g, b));
            }
        }

        private void ok_Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
