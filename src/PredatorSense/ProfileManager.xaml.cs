/*
 * A dialog that manages the profiles of a profile type (pLighting, the only type, keeps one folder
 * per profile under lighting_profile_path): it lists the user's profiles (not the default one),
 * renames the selected one to the name typed and deletes it after the user confirms. The profile in
 * use (LightSetting\LightingProfile) follows a rename, and falls back to the default one when it is
 * deleted.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TsDotNetLib;

namespace PredatorSense
{
    public partial class ProfileManager : Window
    {
        /// <summary>
        /// Lists, renames and deletes the profile folders under lighting_profile_path and keeps the
        /// LightSetting\LightingProfile registry value in step. Each change acts on the file system
        /// first and updates the registry only if that step succeeded. The list is then rebuilt
        /// from disk, so it shows the folders as they are after the attempt.
        /// </summary>
        private const string LIGHT_SETTING_PATH = @"SOFTWARE\OEM\PredatorSense\LightSetting";
        private string profile_path;

        public ProfileManager(CommonFunction.Profile_Type profile_type)
        {
            InitializeComponent();
            if (Startup._TTFont)
            {
                this.FontFamily = new FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
            }

            // profile_path is joined to names by plain concatenation, both here and in the
            // handlers, so it has to end with a directory separator.
            profile_path = CommonFunction.lighting_profile_path;
            load_profile_list();
        }

        private void load_profile_list()
        {
            profile_ListBox.Items.Clear();
            if (!Directory.Exists(profile_path))
            {
                return;
            }
            foreach (string profile_dir in Directory.GetDirectories(profile_path))
            {
                // Directory.GetDirectories returns each path with profile_path in front, so
                // removing that many characters leaves the folder name: "…\Game" becomes "Game".
                string profile_name = profile_dir.Remove(0, profile_path.Length);
                if (profile_name != CommonFunction.default_content_name)
                {
                    profile_ListBox.Items.Add(profile_name);
                }
            }
        }

        private void profile_ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With nothing selected, the box is cleared and both buttons are disabled. The click
            // handlers rely on this, because they read SelectedItem without a null check.
            bool selected = profile_ListBox.SelectedItem != null;
            name_TextBox.Text = selected ? profile_ListBox.SelectedItem.ToString() : "";
            rename_Button.IsEnabled = selected;
            delete_Button.IsEnabled = selected;
        }

        private void rename_Button_Click(object sender, RoutedEventArgs e)
        {
            string old_name = profile_ListBox.SelectedItem.ToString();
            string new_name = name_TextBox.Text.Trim();
            // Empty, unchanged or file-name-invalid names are ignored with no message. The name is
            // trimmed first, so " Game " becomes "Game".
            if (new_name == "" || new_name == old_name || new_name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return;
            }

            // The default profile's name is reserved, and an existing folder with the new name
            // counts as a clash. Either case shows Attention_window with code 2 and changes
            // nothing.
            if (new_name == CommonFunction.default_content_name || Directory.Exists(profile_path + new_name))
            {
                Attention_window same_name = new Attention_window(new_name, 2);
                same_name.Owner = this;
                same_name.ShowDialog();
                return;
            }

            try
            {
                // If Move throws, the registry is left unchanged and the exception is swallowed,
                // and the list is reloaded either way.
                Directory.Move(profile_path + old_name, profile_path + new_name);
                if (Registry.GetStringLM(LIGHT_SETTING_PATH, "LightingProfile") == old_name)
                {
                    Registry.SetStringLM(LIGHT_SETTING_PATH, "LightingProfile", new_name);
                }
            }
            catch (Exception)
            {
            }
            load_profile_list();
        }

        private void delete_Button_Click(object sender, RoutedEventArgs e)
        {
            string profile_name = profile_ListBox.SelectedItem.ToString();
            Attention_window confirm = new Attention_window(profile_name, 0);
            confirm.Owner = this;
            // ShowDialog returns a nullable bool, so a dialog closed without a result counts as a
            // cancel.
            if (confirm.ShowDialog() != true)
            {
                return;
            }

            try
            {
                // Deletes the folder with all its contents, and the fallback to the default
                // profile runs only if this succeeded.
                Directory.Delete(profile_path + profile_name, true);
                if (Registry.GetStringLM(LIGHT_SETTING_PATH, "LightingProfile") == profile_name)
                {
                    Registry.SetStringLM(LIGHT_SETTING_PATH, "LightingProfile", CommonFunction.default_content_name);
                }
            }
            catch (Exception)
            {
            }
            load_profile_list();
        }

        private void close_Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
