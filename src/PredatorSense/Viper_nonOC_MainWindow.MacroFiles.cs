/*
 * Keeps the window's macros in step with their files, the active profile's Main.xml and the
 * registry. Each macro is an XML file in the folder held in selectBox.Tag, and the combo box lists
 * a "new macro" entry followed by one item per file. Creating, renaming or deleting a macro
 * changes that file first. It then rewrites the KEY elements of Main.xml for the programmable keys
 * (r, o and p groups of five) that point at the macro, and setRegeditKey copies group names, key
 * assignments and lighting values from Main.xml into the registry. Background threads only wait,
 * then hand focus, input hooks, macro saving and the save indicator back to the UI dispatcher.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Drawing.Imaging;
using System.ServiceProcess;
using System.Management;
using System.Xml;
using System.Threading;
using TsDotNetLib;
using System.IO.Compression;
using System.Windows.Interop;
using static PredatorSense.CommonFunction;
    
namespace PredatorSense
{
    /// <summary>
    /// Viper_nonOC_MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class Viper_nonOC_MainWindow : Window
    {
        #region delete_macro_Button_Click: 刪除巨集
        /// <summary>
        /// Asks for confirmation in Attention_window (mode 1) while bg_mask_Rectangle dims the
        /// window. On OK it deletes the macro file, clears every key assignment that used the macro
        /// through EraseMacro, and rebuilds the list with reLoad(true), which also puts the prompt
        /// text back.
        /// </summary>
        private void delete_macro_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedItem is null when nothing is chosen, so there is nothing to delete and
                // no dialog is shown.
                ComboBoxItem item = (ComboBoxItem)selectBox.SelectedItem;                 
                if (item == null)
                    return;

                Attention_window attention_window = new Attention_window((string)item.Content, 1);
                attention_window.Owner = this;
                // ShowDialog blocks until the dialog closes, so the mask is visible only while the
                // question is on screen.
                bg_mask_Rectangle.Visibility = Visibility.Visible;
                attention_window.ShowDialog();
                bg_mask_Rectangle.Visibility = Visibility.Hidden;

                // Only an OK answer reaches the deletion; Cancel returns at once and skips the
                // empty-list check below.
                if (attention_window.DialogResult.Value) // 按下確定
                {
                    // The path is built by plain concatenation, so Tag must end with a separator:
                    // Tag "D:\m\" plus item "Macro1" gives "D:\m\Macro1.xml". If no such file
                    // exists, Main.xml and the list are left as they are.
                    if (File.Exists((string)selectBox.Tag + (string)item.Content + ".xml"))
                    {
                        File.Delete((string)selectBox.Tag + (string)item.Content + ".xml");
                        // Runs after the file is gone and before reLoad, while item.Content still
                        // holds the name that the KEY elements reference.
                        EraseMacro((string)item.Content);
                        reLoad(true);
                    }
                }
                else // 按下取消
                {
                    return;
                }

                // With no entries in the list, every macro control is disabled, so no recording,
                // insertion or rename can target a file that does not exist.
                if (selectBox.Items.IsEmpty)
                {
                    {
                        #region disable select / buttom / radio ...(當下拉選單沒有選項時，不允許操作巨集功能)
                        selectBox.IsEnabled             = false;
                        recording_start_Button.IsEnabled= false;
                        recording_stop_Button.IsEnabled = false;
                        recordDelayR.IsEnabled          = false;
                        fixDelayR.IsEnabled             = false;
                        noDelayR.IsEnabled              = false;
                        insertKey.IsEnabled             = false;
                        insertDelay.IsEnabled           = false;
                        rename_macro_Button.IsEnabled   = false;
                        delete_macro_Button.IsEnabled   = false;
                        delayTime.IsEnabled             = false;
                        listBoxView.IsEnabled           = false;
                        #endregion
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region rename_macro_Button_Click: 變更巨集 --> 用於原先巨集選單中的變更功能
        /// <summary>
        /// Opens Popup_New_Hotkey_Profile in mode 2 with the macro folder and the current combo
        /// text. Only when the user confirms is the name returned by GetNewPorfileName passed to
        /// RenameMacro.
        /// </summary>
        private void rename_macro_Button_Click(object sender, RoutedEventArgs e)
        {
            bg_mask_Rectangle.Visibility = Visibility.Visible;
            Popup_New_Hotkey_Profile popup_input_hotkeyProfile_name = new Popup_New_Hotkey_Profile(selectBox.Tag.ToString(), 2, selectBox.Text);
            popup_input_hotkeyProfile_name.Owner = this;
            popup_input_hotkeyProfile_name.ShowDialog();
            bg_mask_Rectangle.Visibility = Visibility.Hidden;

            if (popup_input_hotkeyProfile_name.DialogResult.Value) // 按下確定
            {
                RenameMacro(popup_input_hotkeyProfile_name.GetNewPorfileName());
            }
        }
        #endregion

        #region RenameMacro: 變更與清除 跟巨集有關的Button與Xml群組
        /// <summary>
        /// Renames the selected macro in three places, in order: the file in the Tag folder, the
        /// key labels together with Main.xml and the registry, and finally the combo item itself.
        /// Any exception stops the remaining steps without a message.
        /// </summary>
        public void RenameMacro(string macroName)
        {
            try
            {
                // A SelectedIndex of -1 makes this indexer throw, so nothing is renamed when no
                // macro is selected.
                ComboBoxItem item = (ComboBoxItem)selectBox.Items[selectBox.SelectedIndex];

                // 舊巨集檔與新巨集不同才需要 檔名變更
                if (String.Compare(item.Content.ToString(), macroName, true) != 0) // 不同名稱
                    Directory.Move((string)selectBox.Tag + (string)item.Content + ".xml", (string)selectBox.Tag + macroName + ".xml");

                // Must run before item.Content is overwritten, because the old name is read from
                // the item and used to find matching labels and KEY elements.
                rename_button_func(item.Content.ToString(), macroName);

                item.Content = macroName;
                selectBox.SelectedIndex = selectBox.SelectedIndex;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Swaps old_name for new_name on each of the fifteen key labels (r1–r5, o1–o5, p1–p5),
        /// then does the same in Main.xml and refreshes the registry. All matches are exact and
        /// case-sensitive, so "macro1" does not match a label reading "Macro1".
        /// </summary>
        public void rename_button_func(string old_name, string new_name)
        {
            try
            {
                if (r1Func.Text == old_name) { r1Func.Text = new_name; }
                if (r2Func.Text == old_name) { r2Func.Text = new_name; }
                if (r3Func.Text == old_name) { r3Func.Text = new_name; }
                if (r4Func.Text == old_name) { r4Func.Text = new_name; }
                if (r5Func.Text == old_name) { r5Func.Text = new_name; }
                if (o1Func.Text == old_name) { o1Func.Text = new_name; }
                if (o2Func.Text == old_name) { o2Func.Text = new_name; }
                if (o3Func.Text == old_name) { o3Func.Text = new_name; }
                if (o4Func.Text == old_name) { o4Func.Text = new_name; }
                if (o5Func.Text == old_name) { o5Func.Text = new_name; }
                if (p1Func.Text == old_name) { p1Func.Text = new_name; }
                if (p2Func.Text == old_name) { p2Func.Text = new_name; }
                if (p3Func.Text == old_name) { p3Func.Text = new_name; }
                if (p4Func.Text == old_name) { p4Func.Text = new_name; }
                if (p5Func.Text == old_name) { p5Func.Text = new_name; }

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                // Main.xml lives directly under currentProfilePath. Setting XmlResolver to null
                // stops the loader from fetching external resources that the document references.
                doc.Load((string)Application.Current.Properties["currentProfilePath"] + "\\" + "Main.xml");
                XmlNodeList xmlNodeList = doc.SelectNodes("//KEY"); //找到所有標記KEY的element
                foreach (XmlNode xn in xmlNodeList)
                {
                    XmlElement xe = (XmlElement)xn;
                    // The stored type is the localized macro-tab text, so only keys saved under
                    // the current language's text are renamed. Keys that merely share the name but
                    // hold another type are left untouched.
                    if (xe.GetAttribute("type") == ((string)Startup.langRd["KUI_TAB_MACRO"]) && xe.GetAttribute("userDefineName") == old_name)
                    {
                        xe.SetAttribute("userDefineName", new_name);
                        xe.SetAttribute("type", ((string)Startup.langRd["KUI_TAB_MACRO"]));
                        // The path is the profile folder plus macroKeyPool\ plus the name, with no
                        // extension. This is the same form that new_macro_direct_select_check
                        // writes, so later renames still match.
                        xe.SetAttribute("path", ((string)Application.Current.Properties["currentProfilePath"] + "\\" + "macroKeyPool\\" + new_name).ToString());
                    }
                }

                string currentProfileXMlpath = (string)Application.Current.Properties["currentProfilePath"] + "\\" + "Main.xml";

                // The save has to happen before setRegeditKey, which reloads Main.xml from disk
                // rather than using this in-memory document.
                doc.Save((string)Application.Current.Properties["currentProfilePath"] + "\\" + "Main.xml");

                setRegeditKey();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Clears userDefineName, type and path on every KEY whose userDefineName equals macroName
        /// exactly. Unlike a rename, it does not check the type, so any key holding that name is
        /// emptied. It saves, then refreshes the key page and the registry.
        /// </summary>
        public void EraseMacro(string macroName)
        {
            try
            {
                dataflow f = (dataflow)Application.Current.Properties["sendData"];

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load((string)Application.Current.Properties["currentProfilePath"] + "\\" + "Main.xml");
                XmlNodeList xmlNodeList = doc.SelectNodes("//KEY"); //找到所有標記KEY的element
                foreach (XmlNode xn in xmlNodeList)
                {
                    XmlElement xe = (XmlElement)xn;
                    if (xe.GetAttribute("userDefineName").Equals(macroName))
                    {
                        xe.SetAttribute("userDefineName", "");
                        xe.SetAttribute("type", "");
                        xe.SetAttribute("path", "");
                    }
                }

                doc.Save((string)Application.Current.Properties["currentProfilePath"] + "\\" + "Main.xml");
                // Called only after the save, so the cleared assignments are already on disk when
                // the page and the registry are refreshed.
                loadMain2Page();

                setRegeditKey();
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region reLoad: 重新load被更動過的巨集
        /*
         * reLoad: 重新load被更動過的巨集
         * 1.參數 viperNonOC下的tempFolder為存取巨集的所有巨集檔路徑
         */
        public void reLoad(bool retext)
        {
            // Rebuilds the list from scratch. Index 0 is always the "+ new macro" entry, and each
            // file in the Tag folder follows, shown without its extension. Every file is listed
            // whatever its extension, in the order GetFiles returns them.
            try
            {
                selectBox.Items.Clear();
                // Passing true restores the Select_macro prompt. The create paths pass false
                // because they select the new item right afterwards.
                if(retext) selectBox.Text = Select_macro; //startup 的 Select_macro

                string fileName = string.Empty;

                ComboBoxItem newItem = new ComboBoxItem();
                newItem.Content = "+ " + Startup.langRd["MUI_NEW_MARCO"];
                newItem.HorizontalContentAlignment = HorizontalAlignment.Center;
                selectBox.Items.Add(newItem);

                DirectoryInfo folder = new DirectoryInfo(((string)selectBox.Tag));

                FileInfo[] Files = folder.GetFiles();
                foreach (FileInfo file in Files) //遍歷檔案夾
                {
                    ComboBoxItem tempItem = new ComboBoxItem();
                    tempItem.Focusable = true;
                    fileName = System.IO.Path.GetFileNameWithoutExtension(file.FullName);
                    tempItem.Content = fileName;
                    selectBox.Items.Add(tempItem);
                }

                if (!selectBox.Items.IsEmpty) //如果所有巨集檔都有，則需要重新定位游標位置。
                {
                    // The list always holds at least the new-macro entry here, so every successful
                    // reload ends with no selection, and the caller decides what to select.
                    selectBox.SelectedIndex = -1; //重新定位游標位置
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region newmacro_Click: 新增巨集
        /// <summary>
        /// Creates an empty macro under the first free name Macro_content_name + i, for i from 1 to
        /// 255. For example, if files 1 and 2 exist, it creates file 3. It then reloads and selects
        /// the new file, assigns it to a pending key if one is waiting, enables the macro controls
        /// and resets the delay to a fixed 0.
        /// </summary>
        private void newMacroFunc()
        {
            try
            {
                string fileName = string.Empty;
                string filePath = string.Empty;

                string path = (string)selectBox.Tag; //得到viperNonOC的tempFolder路徑
                // Tag null means there is no macro folder, so nothing is created and the controls
                // stay as they are.
                if (path == null) return; //如果巨集檔的資料夾不存在則終止

                for (int i = 1; i < 256; i++)
                {
                    fileName = Macro_content_name + i + ".xml";
                    // The existence check uses Path.Combine, while the save below concatenates Tag
                    // and fileName. Both name the same file only when Tag ends with a separator.
                    filePath = System.IO.Path.Combine(path, fileName);
                    if (!File.Exists(filePath)) //如果巨集檔名稱不存在(之後存檔就不會覆蓋掉原先的檔案)
                    {
                        //創建xml檔
                        XmlDocument doc = new XmlDocument();
                        doc.CreateXmlDeclaration("1.0", "UTF-8", "yes");

                        XmlElement root = doc.CreateElement("ROOT");
                        root.SetAttribute("name", "");
                        doc.AppendChild(root);

                        XmlElement data = doc.CreateElement("DATA");
                        data.SetAttribute("type", "macro");
                        root.AppendChild(data);

                        XmlElement key = doc.CreateElement("KEY");
                        root.AppendChild(key);
                        // The file gets the same ROOT/DATA/KEY layout that writeMacroKey produces,
                        // with an empty KEY because no keystrokes have been recorded yet.
                        doc.Save(selectBox.Tag + fileName);

                        break;
                    }
                }

                // reLoad clears the selection, so the loop below finds the new file by comparing
                // each item name plus ".xml" with fileName.
                reLoad(false);

                for (int i = 0; i < selectBox.Items.Count; i++)
                {
                    ComboBoxItem item = (ComboBoxItem)selectBox.Items[i];
                    if ((string)item.Content + ".xml" == fileName)
                    {
                        selectBox.SelectedIndex = i;
                        // comboBoxSelectIndex must hold the new item's index before
                        // new_macro_direct_select_check runs, because that method reads the item
                        // through it.
                        comboBoxSelectIndex = i;
                        // Focus is given from a worker thread after a 100 ms wait, not at once.
                        new Thread(new ThreadStart(ComboBoxDelayFocus)).Start();
                        break;
                    }
                }

                // If a key was waiting for a macro (tempLoc set), it is assigned to this new macro
                // here.
                new_macro_direct_select_check();

                #region 新增時同時也對下拉清單與所有功能按鈕做一些預處理
                {
                    selectBox.IsEditable            = false;
                    selectBox.IsEnabled             = true;
                    recording_start_Button.IsEnabled= true;
                    recording_stop_Button.IsEnabled = true;
                    recordDelayR.IsEnabled          = true;
                    fixDelayR.IsEnabled             = true;
                    noDelayR.IsEnabled              = true;
                    insertKey.IsEnabled             = true;
                    insertDelay.IsEnabled           = true;
                    rename_macro_Button.IsEnabled   = true;
                    delete_macro_Button.IsEnabled   = true;
                    listBoxView.IsEnabled           = true;

                    // Setting fixDelayR checked below raises fixDelayR_Checked. Because this flag
                    // is false, that handler does not focus and select delayTime.
                    fixDelay_need_SelectAll = false; //目的在於 使完 autoSelectAll功能後，關閉textBox
                    delayTime.Text = "0";
                    fixDelayR.IsChecked = true;
                }
                #endregion

                remove_textbox_focus(); //讓textbox失去focus
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same steps as the parameterless version, but it uses the caller's name with no existence
        /// check, so a file of that name is replaced by the empty skeleton. It gives no delayed
        /// focus and makes no pending-key assignment.
        /// </summary>
        private void newMacroFunc(string filename)
        {
            try
            {
                //創建xml檔
                XmlDocument doc = new XmlDocument();
                doc.CreateXmlDeclaration("1.0", "UTF-8", "yes");

                XmlElement root = doc.CreateElement("ROOT");
                root.SetAttribute("name", "");
                doc.AppendChild(root);

                XmlElement data = doc.CreateElement("DATA");
                data.SetAttribute("type", "macro");
                root.AppendChild(data);

                XmlElement key = doc.CreateElement("KEY");
                root.AppendChild(key);
                doc.Save(selectBox.Tag + filename + ".xml");

                reLoad(false);

                for (int i = 0; i < selectBox.Items.Count; i++)
                {
                    ComboBoxItem item = (ComboBoxItem)selectBox.Items[i];
                    // Matching is an exact, case-sensitive string comparison, so the item only
                    // gets selected if the listed name equals filename character for character.
                    if (filename == item.Content.ToString())
                    {
                        selectBox.SelectedIndex = i;
                        comboBoxSelectIndex = i;
                        break;
                    }
                }

                #region 新增時同時也對下拉清單與所有功能按鈕做一些預處理
                {
                    selectBox.IsEditable = false;
                    selectBox.IsEnabled = true;
                    recording_start_Button.IsEnabled = true;
                    recording_stop_Button.IsEnabled = true;
                    recordDelayR.IsEnabled = true;
                    fixDelayR.IsEnabled = true;
                    noDelayR.IsEnabled = true;
                    insertKey.IsEnabled = true;
                    insertDelay.IsEnabled = true;
                    rename_macro_Button.IsEnabled = true;
                    delete_macro_Button.IsEnabled = true;
                    listBoxView.IsEnabled = true;

                    fixDelay_need_SelectAll = false; //目的在於 使完 autoSelectAll功能後，關閉textBox
                    delayTime.Text = "0";
                    fixDelayR.IsChecked = true;
                }
                #endregion

                remove_textbox_focus(); //讓textbox失去focus
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// When tempLoc holds a key name, assigns the macro at comboBoxSelectIndex to that key. It
        /// updates the label through setLabel and the matching KEY element in Main.xml, then
        /// refreshes the registry. Clearing tempLoc at the end means each pending key is filled
        /// only once.
        /// </summary>
        private void new_macro_direct_select_check()
        {
            if (tempLoc != string.Empty)
            {
                // comboBoxSelectIndex must point at a valid item; the callers set it just before
                // making this call.
                ComboBoxItem item = (ComboBoxItem)selectBox.Items[comboBoxSelectIndex];
                setLabel(tempLoc, item.Content.ToString(), Startup.langRd["KUI_TAB_MACRO"].ToString(), ((string)Application.Current.Properties["currentProfilePath"] + "\\" + "macroKeyPool\\" + item.Content).ToString());

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load((string)Application.Current.Properties["currentProfilePath"] + "\\" + "Main.xml");
                XmlNodeList xmlNodeList = doc.SelectNodes("//KEY"); //找到所有標記KEY的element
                foreach (XmlNode xn in xmlNodeList)
                {
                    XmlElement xe = (XmlElement)xn;
                    // KEY elements are matched by their name attribute, which is the key
                    // identifier such as the r/o/p plus digit form that setRegeditKey reads.
                    if (xe.GetAttribute("name").Equals(tempLoc))
                    {
                        xe.SetAttribute("userDefineName", item.Content.ToString());
                        xe.SetAttribute("type", Startup.langRd["KUI_TAB_MACRO"].ToString());
                        xe.SetAttribute("path", ((string)Application.Current.Properties["currentProfilePath"] + "\\" + "macroKeyPool\\" + item.Content).ToString());
                    }
                }
                
                doc.Save((string)Application.Current.Properties["currentProfilePath"] + "\\" + "Main.xml");
                setRegeditKey();

                tempLoc = string.Empty;
            }
        }
        private void newmacro_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                newMacroFunc();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 巨集更名功能
        /// <summary>
        /// Makes the combo editable for renaming, keeps the current index and focuses it. Handlers
        /// that check typed characters are attached to its inner text box from a worker thread
        /// after a short wait.
        /// </summary>
        private void reMacroName_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                selectBox.IsEditable = true;
                new Thread(new ThreadStart(DelaySetEventHandlerToTextBoxInComboBox)).Start();
                this.comboBoxSelectIndex = selectBox.SelectedIndex;
                Keyboard.Focus(selectBox);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Waits 100 ms, then finds the combo's PART_EditableTextBox and attaches the character
        /// checks. They cover IME composition start and update (preview events) and TextChanged for
        /// pasted or dragged text.
        /// </summary>
        private void DelaySetEventHandlerToTextBoxInComboBox()
        {
            try
            { 
                Thread.Sleep(100);

                // When this runs on the worker thread started by reMacroName_Click, CheckAccess is
                // false and the Invoke branch does the work. The first branch covers a call made
                // on the UI thread.
                if (this.Dispatcher.CheckAccess() == true)
                {
                    #region 處理下拉選單文字框的輸入檢查事件
                    // FindName returns null when the template holds no part of that name, in which
                    // case no handler is attached.
                    TextBox selectBox_TextBox = (TextBox)selectBox.Template.FindName("PART_EditableTextBox", selectBox);

                    if (selectBox_TextBox != null)
                    {
                        // 使用Preview是為了覆蓋Template中預設處理中文輸入事件的部份
                        // Input language change event (中文輸入)
                        TextCompositionManager.RemovePreviewTextInputStartHandler(selectBox_TextBox, PreviewTextInput_CheckInvalidCharacters);
                        TextCompositionManager.RemovePreviewTextInputUpdateHandler(selectBox_TextBox, PreviewTextInput_CheckInvalidCharacters);
                        selectBox_TextBox.TextChanged -= TextChanged_CheckInvalidCharacters;
                        TextCompositionManager.AddPreviewTextInputStartHandler(selectBox_TextBox, PreviewTextInput_CheckInvalidCharacters);

                        // Composing Chinese character event. (中文輸入)
                        TextCompositionManager.AddPreviewTextInputUpdateHandler(selectBox_TextBox, PreviewTextInput_CheckInvalidCharacters);

                        // Listen TextChanged for part mouse drag-drop or right-click paste operation from clipboard (滑鼠拖拉)
                        selectBox_TextBox.TextChanged += TextChanged_CheckInvalidCharacters;
                    }
                    #endregion
                }
                else
                {
                    // Invoke blocks the worker thread until the UI thread has attached the
                    // handlers.
                    this.Dispatcher.Invoke(() =>
                    {
                        TextBox selectBox_TextBox = (TextBox)selectBox.Template.FindName("PART_EditableTextBox", selectBox);

                        if (selectBox_TextBox != null)
                        {
                            // 使用Preview是為了覆蓋Template中預設處理中文輸入事件的部份
                            // Input language change event (中文輸入)
                            TextCompositionManager.RemovePreviewTextInputStartHandler(selectBox_TextBox, PreviewTextInput_CheckInvalidCharacters);
                            TextCompositionManager.RemovePreviewTextInputUpdateHandler(selectBox_TextBox, PreviewTextInput_CheckInvalidCharacters);
                            selectBox_TextBox.TextChanged -= TextChanged_CheckInvalidCharacters;
                            TextCompositionManager.AddPreviewTextInputStartHandler(selectBox_TextBox, PreviewTextInput_CheckInvalidCharacters);

                            // Composing Chinese character event. (中文輸入)
                            TextCompositionManager.AddPreviewTextInputUpdateHandler(selectBox_TextBox, PreviewTextInput_CheckInvalidCharacters);

                            // Listen TextChanged for part mouse drag-drop or right-click paste operation from clipboard (滑鼠拖拉)
                            selectBox_TextBox.TextChanged += TextChanged_CheckInvalidCharacters;
                        }
                    });
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Waits 100 ms, then focuses selectBox on the UI thread, directly or through Invoke
        /// depending on the calling thread.
        /// </summary>
        private void ComboBoxDelayFocus()
        {
            try
            {
                Thread.Sleep(100);

                if (this.Dispatcher.CheckAccess() == true)
                {
                    selectBox.Focus();
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        selectBox.Focus();
                    });
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region (Funtion Radio) recordDelayR_Checked & fixDelayR_Checked & noDelayR_Checked & recordDelayR_Unchecked & fixDelayR_Unchecked & noDelayR_Unchecked
        /// <summary>
        /// The three radios act as one exclusive group, and the chosen mode is published in
        /// Application.Current.Properties["radioState"]: 1 for recorded delays, 2 for a fixed
        /// delay, 3 for no delay. Each Checked handler unchecks the other two and lights its own
        /// image.
        /// </summary>
        private void recordDelayR_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Marks that a later switch to fixed delay should focus delayTime and select its
                // text for quick replacement.
                fixDelay_need_SelectAll = true; // 目的在於如果直至fixDelayR被Checked時textBox才有需要執行SelectAll()功能
                fixDelayR.IsChecked = false;
                delayTime.IsEnabled = false;
                noDelayR.IsChecked = false;
                Application.Current.Properties["radioState"] = 1;

                UpdateImage(recordDelayR, "btn_radiobtn_on.png");
            }
            catch (Exception)
            {
            }
        }

        private void fixDelayR_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                recordDelayR.IsChecked = false;
                delayTime.IsEnabled = true;

                // The flag is true only after leaving record or no-delay mode. newMacroFunc clears
                // it, so checking fixed delay there does not take the focus.
                if (fixDelay_need_SelectAll)
                {
                    delayTime.Focus();
                    delayTime.SelectAll();
                    fixDelay_need_SelectAll = false;
                }

                noDelayR.IsChecked = false;
                Application.Current.Properties["radioState"] = 2;

                UpdateImage(fixDelayR, "btn_radiobtn_on.png");
            }
            catch (Exception)
            {
            }
        }

        private void noDelayR_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                fixDelay_need_SelectAll = true; // 目的在於如果直至fixDelayR被Checked時textBox才有需要執行SelectAll()功能

                recordDelayR.IsChecked = false;
                fixDelayR.IsChecked = false;
                delayTime.IsEnabled = false;
                Application.Current.Properties["radioState"] = 3;

                UpdateImage(noDelayR, "btn_radiobtn_on.png");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each Unchecked handler re-checks its own radio when neither of the other two is checked,
        /// so the group can never be left with nothing selected. Otherwise it only switches its
        /// image to the off state.
        /// </summary>
        private void recordDelayR_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // For example, if recorded delays are on and the user picks fixed delay,
                // fixDelayR_Checked unchecks this radio. Fixed is already checked at that point,
                // so only the image changes.
                if ((!(bool)fixDelayR.IsChecked) && (!(bool)noDelayR.IsChecked))
                {
                    recordDelayR.IsChecked = true;
                }
                else
                {
                    UpdateImage(recordDelayR, "btn_radiobtn.png");
                }
            }
            catch (Exception)
            {
            }
        }

        private void fixDelayR_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((!(bool)recordDelayR.IsChecked) && (!(bool)noDelayR.IsChecked))
                {
                    fixDelayR.IsChecked = true;
                }
                else
                {
                    UpdateImage(fixDelayR, "btn_radiobtn.png");
                }
            }
            catch (Exception)
            {
            }
        }

        private void noDelayR_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((!(bool)recordDelayR.IsChecked) && (!(bool)fixDelayR.IsChecked))
                {
                    noDelayR.IsChecked = true;
                }
                else
                {
                    UpdateImage(noDelayR, "btn_radiobtn.png");
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region delayTime_PreviewKeyDown
        /// <summary>
        /// Limits delayTime to digits typed without modifiers. Enter ends editing by removing
        /// focus, and Backspace, Left and Right still work. Anything else is blocked, including
        /// Shift+5, Delete, Tab and Ctrl+V.
        /// </summary>
        private void delayTime_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    remove_textbox_focus(); //讓textbox失去focus
                    e.Handled = true;
                }
                else if (((e.Key >= Key.NumPad0) && (e.Key <= Key.NumPad9)) || ((e.Key >= Key.D0) && (e.Key <= Key.D9)) || ((e.Key == Key.Back) || (e.Key == Key.Left) || (e.Key == Key.Right)))
                {
                    // Digit and editing keys are blocked when any modifier is held, so shifted
                    // symbols on the number row cannot be typed.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        e.Handled = true;
                }
                else
                {
                    e.Handled = true;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region SubWriteThread & SubSaveThread
        /// <summary>
        /// Queues writeMacroKey on the UI dispatcher without waiting. This lets a worker thread
        /// request a save of the current macro, since the save reads listBoxView and selectBox.
        /// </summary>
        public void SubWriteThread()
        {
            try
            {
                this.Dispatcher.BeginInvoke(new ThreadsSynchronizationWriter(writeMacroKey), (string)"content");
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Hides the save indicator 1.2 s after the last save request. Each call increments
        /// current_index_number, keeps its own value, sleeps, then queues show_save with that
        /// value. For two calls 0.5 s apart, the first passes "1" while the counter is 2, so only
        /// the second hides the indicator.
        /// </summary>
        public void SubSaveThread()
        {
            try
            {
                current_index_number++;
                int current_index_number_tmp = current_index_number;
                Thread.Sleep(1200);
                this.Dispatcher.BeginInvoke(new ThreadsSynchronizationWriter(show_save), current_index_number_tmp.ToString());
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region writeMacroKey & show_save
        /// <summary>
        /// Rewrites the whole file of the selected macro from listBoxView. Each dataItem becomes a
        /// KEYVALUE element whose state attribute comes from dataState.Tag and whose text is
        /// getVirsualKey().
        /// </summary>
        private void writeMacroKey(string content)
        {
            try
            {
                XmlDocument doc = new XmlDocument();

                doc.CreateXmlDeclaration("1.0", "UTF-8", "yes");

                XmlElement root = doc.CreateElement("ROOT");
                root.SetAttribute("name", "");
                doc.AppendChild(root);

                XmlElement data = doc.CreateElement("DATA");
                data.SetAttribute("name", "");
                data.SetAttribute("type", "macro");
                root.AppendChild(data);

                XmlElement key = doc.CreateElement("KEY");
                root.AppendChild(key);

                for (int i = 0; i < listBoxView.Items.Count; i++)
                {
                    XmlElement virtualKeyCode = doc.CreateElement("KEYVALUE");
                    dataItem item = (dataItem)listBoxView.Items[i];

                    virtualKeyCode.SetAttribute("state", ((string)item.dataState.Tag));
                    virtualKeyCode.InnerText = item.getVirsualKey();
                    key.AppendChild(virtualKeyCode);
                }

                // With no selected item, reading Content throws and nothing is written, so the
                // macro file stays as it was.
                ComboBoxItem selectedItem = (ComboBoxItem)selectBox.SelectedItem;
                doc.Save((string)selectBox.Tag + (string)selectedItem.Content + ".xml");

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Acts only when content matches the latest counter value. It then hides the indicator and
        /// resets the counter to 0, so numbering restarts with the next save.
        /// </summary>
        private void show_save(string content)
        {
            if (content == current_index_number.ToString())
            {
                recording_save_Rectangle.Visibility = Visibility.Collapsed;
                current_index_number = 0;
            }
        }
        #endregion

        #region setRegeditKey
        /// <summary>
        /// Copies the current profile's settings from Main.xml into the registry for other
        /// components. It writes group names, every key's name, type and path, four light values
        /// and four colour strings, then the profile name, and finally calls
        /// RefreshCustomKeyBKLight. Any failure stops the remaining writes.
        /// </summary>
        public void setRegeditKey()
        {
            try
            {
                //CC重要的關鍵key
                //CC 紀錄當kui檔案讀取完時紀錄在Reg內，以讓program使用與存取。
                pre_check_LightColor_note(Application.Current.Properties["currentProfileName"].ToString()); //將colorSet讀出來用，用以記錄光色狀態，也就是之後要對記錄檔進行key設定
                // Main.xml is read from disk, so callers must save their edits before calling this
                // method.
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load((string)Application.Current.Properties["currentProfilePath"] + "\\" + "Main.xml");

                // The red, purple and orange nodes give the names of group1, group2 and group3. If
                // one of them is missing, the cast yields null, GetAttribute throws, and no later
                // value is written.
                XmlNode xnGR = doc.SelectSingleNode("ROOT/red");
                XmlElement xeGR = (XmlElement)xnGR;
                string redGRName = xeGR.GetAttribute("name");
                Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group1", "groupName", redGRName);

                XmlNode xnGP = doc.SelectSingleNode("ROOT/purple");
                XmlElement xeGP = (XmlElement)xnGP;
                string purpleGPName = xeGP.GetAttribute("name");
                Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group2", "groupName", purpleGPName);

                XmlNode xnGO = doc.SelectSingleNode("ROOT/orange");
                XmlElement xeGO = (XmlElement)xnGO;
                string orangeGOName = xeGO.GetAttribute("name");
                Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group3", "groupName", orangeGOName);

                XmlNodeList xmlNodeList = doc.SelectNodes("//KEY"); //找到所有標記KEY的element
                foreach (XmlNode xn in xmlNodeList)
                {
                    XmlElement xe = (XmlElement)xn;
                    // The first character of a KEY name selects the group and the second becomes
                    // the value suffix. For example, name="p3" writes name3, type3 and 3 under
                    // group2. Names shorter than two characters make Substring throw, ending the
                    // method.
                    string index1 = xe.GetAttribute("name").Substring(0, 1);
                    string index2 = xe.GetAttribute("name").Substring(1, 1);
                    // The mapping is r to group1, p to group2 and o to group3, matching red,
                    // purple and orange above.
                    if (index1.Equals("r"))
                    {
                        Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group1", "name" + index2 + "", xe.GetAttribute("userDefineName"));
                        Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group1", "type" + index2 + "", xe.GetAttribute("type"));
                        Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group1", "" + index2 + "", xe.GetAttribute("path"));
                    }
                    else if (index1.Equals("p"))
                    {
                        Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group2", "name" + index2 + "", xe.GetAttribute("userDefineName"));
                        Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group2", "type" + index2 + "", xe.GetAttribute("type"));
                        Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group2", "" + index2 + "", xe.GetAttribute("path"));
                    }
                    else if (index1.Equals("o"))
                    {
                        Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group3", "name" + index2 + "", xe.GetAttribute("userDefineName"));
                        Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group3", "type" + index2 + "", xe.GetAttribute("type"));
                        Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\group3", "" + index2 + "", xe.GetAttribute("path"));
                    }
                }

                xmlNodeList = doc.SelectNodes("//light"); //找到所有light 設定值
                foreach (XmlNode xn in xmlNodeList)
                {
                    XmlElement xe = (XmlElement)xn;
                    // Each light element must carry light1 to light4 as unsigned integer text.
                    // Convert.ToUInt32 throws on text that is not a number and on negative values,
                    // which stops all later writes.
                    for (int i = 1; i <= 4; i++)
                    {
                        string lightSettingTmp_UInt32 = xe.GetAttribute("light" + i.ToString()); // light值
                        Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "light" + i.ToString(), Convert.ToUInt32(xe.GetAttribute("light" + i.ToString())));
                    }
                }

                xmlNodeList = doc.SelectNodes("//LightColor"); //找到所有LightColor 設定值
                foreach (XmlNode xn in xmlNodeList)
                {
                    XmlElement xe = (XmlElement)xn;
                    for (int i = 1; i <= 4; i++)
                    {
                        string lightSettingTmp_UInt32 = xe.GetAttribute("current_color" + i.ToString()); // LightColor值
                        // Colour values are written as plain strings, with no conversion or check.
                        Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "current_color" + i.ToString(), xe.GetAttribute("current_color" + i.ToString()));
                    }
                }

                Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense", "currentProfileName", (string)Application.Current.Properties["currentProfileName"]);

                // Runs only after every value above has been written.
                RefreshCustomKeyBKLight();
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
