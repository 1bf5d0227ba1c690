/*
 * Asks before a new recording replaces the steps of a macro. DialogResult is true to go on. The
 * check box stops the question from coming back (Setting_HistoryRemind = 1), as the macro-page
 * reminder's does for its own setting.
 */
using System;
using System.Windows;
using TsDotNetLib;

namespace PredatorSense
{
    public partial class Clear_history : Window
    {
        public Clear_history()
        {
            InitializeComponent();
            if (Startup._TTFont)
            {
                this.FontFamily = new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
            }
        }

        private void remind_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_HistoryRemind", 1u);
        }

        private void remind_CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_HistoryRemind", 0u);
        }

        private void yes_Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void no_Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
