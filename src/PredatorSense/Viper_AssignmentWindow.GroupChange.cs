/*
 * Viper_AssignmentWindow's update for a change of the laptop's active key group while the window
 * is open: it then shows the same button of the new group.
 */
using System;
using System.Windows;
using TsDotNetLib;

namespace PredatorSense
{
    public partial class Viper_AssignmentWindow : Window
    {
        /// <summary>
        /// Shows the button of the new active group (1 to 3 for r, p and o) as the constructor does
        /// for its group: the location becomes that group's, and the group's stored assignment of
        /// the button is preselected. The main window calls this from a worker thread, so the work
        /// runs on this window's dispatcher.
        /// </summary>
        public void UpdateAssignmentWindow(byte group)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    string button_number = profileName.Substring(1, 1);
                    profileName = "rpo".Substring(group - 1, 1) + button_number;

                    SelectAssignment(Registry.GetStringLM(@"SOFTWARE\OEM\PredatorSense\group" + group, button_number));
                }
                catch (Exception)
                {
                }
            }));
        }
    }
}
