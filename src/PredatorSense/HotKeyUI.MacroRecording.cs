/*
 * Records, edits and loads keyboard macros as a list of "down", "up" and "delay" items in
 * listBoxView. recording_start_Button_Click attaches Window_KeyDown and Window_KeyUp to
 * funcWindow, and each accepted key event adds an optional delay item followed by a key item. The
 * insert handlers build the same items but place them at insertCount. recording_stop_Button_Click
 * detaches every capture handler, resets the shared state (keycount, lastTime, first, insertCount)
 * and starts the save and write threads. Choosing a macro in selectBox reloads its XML file on the
 * dispatcher, and the rename handlers move that file and can point a key assignment in Main.xml at
 * the new name.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Xml;
using System.Threading;
using TsDotNetLib;
using static PredatorSense.CommonFunction;

namespace PredatorSense
{
    public partial class HotKeyUI : Window, IComponentConnector
    {
        /// <summary>
        /// Handles a key release during normal recording. It is attached to funcWindow by
        /// recording_start_Button_Click and detached by recording_stop_Button_Click. Each accepted
        /// release appends up to two items: a delay item, measured or fixed according to
        /// radioState, and then an "up" item holding the key name and its virtual-key code in hex.
        /// The first event of a recording has no delay in front of it, because first is still true
        /// at that point.
        /// </summary>
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Keys rejected by exclude_keyinput are dropped before any counting, so they
                // neither count toward KEY_LIMIT nor appear in the list.
                if (exclude_keyinput(e.Key))
                {
                    return;
                }
                dataItem dataItem;
                // Events flagged as repeats are ignored, so holding a key adds nothing beyond the
                // first event.
                if (e.IsRepeat)
                {
                    return;
                }
                // At the limit no item is added. Recording ends by invoking whichever of the start
                // or stop buttons is showing. Both handlers are passed nulls because neither reads
                // its sender or event arguments.
                if (keycount >= KEY_LIMIT)
                {
                    if (recording_start_Button.Visibility == Visibility.Visible)
                    {
                        recording_start_Button_Click(null, null);
                    }
                    else if (recording_stop_Button.Visibility == Visibility.Visible)
                    {
                        recording_stop_Button_Click(null, null);
                    }
                    Attention_window attention_window = new Attention_window("", 4);
                    attention_window.Owner = this;
                    // The mask rectangle covers this window only while the modal attention dialog
                    // is open. ShowDialog blocks until the dialog closes, so the mask is hidden
                    // again right after.
                    this.bg_mask_Rectangle.Visibility = Visibility.Visible;
                    attention_window.ShowDialog();
                    this.bg_mask_Rectangle.Visibility = Visibility.Hidden;
                }
                else
                {
                    // This handler increments keycount once per accepted release. With KEY_LIMIT
                    // n, the nth release is still recorded and the next one takes the limit
                    // branch.
                    keycount++;
                    if (!first)
                    {
                        dataItem = new dataItem();
                        // radioState 1 records the real gap. For example, with lastTime 10000 and
                        // TickCount 10250 the delay item holds "250" as both its label and its
                        // value. A radioState other than 1 or 2 adds no delay item.
                        if ((int)Application.Current.Properties["radioState"] == 1)
                        {
                            dataItem.setState("delay", (Environment.TickCount - lastTime).ToString(), (Environment.TickCount - lastTime).ToString());
                            dataItem.setDeleteBTag(dataItem);
                            dataItem.ExecuteMethod += new EventHandler(ParentWPF_method);
                            listBoxView.Items.Add(dataItem);
                            listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                            listBoxView.ScrollIntoView(dataItem);
                        }
                        else if ((int)Application.Current.Properties["radioState"] == 2)
                        {
                            // A fixed delay is read from delayTime and parsed through UInt32,
                            // which normalises it: "050" is stored as "50". A non-numeric or
                            // negative entry is stored as "0".
                            string text = (uint.TryParse(delayTime.Text, out uint fixedDelay) ? fixedDelay : 0).ToString();
                            dataItem.setState("delay", text, text);
                            dataItem.setDeleteBTag(dataItem);
                            dataItem.ExecuteMethod += new EventHandler(ParentWPF_method);
                            listBoxView.Items.Add(dataItem);
                            listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                            listBoxView.ScrollIntoView(dataItem);
                        }
                        // lastTime is reset before the key item is built, so the next delay is
                        // measured from this release.
                        lastTime = Environment.TickCount;
                        dataItem dataItem2 = new dataItem();
                        // When WPF reports Key.System, for example while Alt is held, the real key
                        // is in SystemKey. Its enum name is then used directly instead of
                        // key_mapping.
                        if (e.SystemKey != Key.None)
                        {
                            // The value is "0x" followed by the lowercase hex virtual-key code, so
                            // the A key (code 65) becomes "0x41". readMacroKey parses this form
                            // back with base 16.
                            dataItem2.setState("up", e.SystemKey.ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                        }
                        else
                        {
                            dataItem2.setState("up", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                        }
                        dataItem2.setDeleteBTag(dataItem2);
                        dataItem2.ExecuteMethod += new EventHandler(ParentWPF_method);
                        listBoxView.Items.Add(dataItem2);
                        listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                        listBoxView.ScrollIntoView(dataItem2);
                        lastTime = Environment.TickCount;
                        // Marking the event handled stops the release from being processed further
                        // by other handlers in the window.
                        e.Handled = true;
                    }
                    else
                    {
                        // Clearing first here means every later event in this recording gets a
                        // delay item in front of it.
                        first = false;
                        dataItem = new dataItem();
                        if (e.SystemKey != Key.None)
                        {
                            dataItem.setState("up", e.SystemKey.ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                        }
                        else
                        {
                            dataItem.setState("up", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                        }
                        dataItem.setDeleteBTag(dataItem);
                        dataItem.ExecuteMethod += new EventHandler(ParentWPF_method);
                        listBoxView.Items.Add(dataItem);
                        listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                        listBoxView.ScrollIntoView(dataItem);
                        lastTime = Environment.TickCount;
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Handles key presses while steps are being inserted into an existing macro. It follows
        /// the same delay-plus-key pattern as normal recording, but places items at insertCount
        /// instead of the end. insertCount advances after each insert, so steps keep their recorded
        /// order. For example, with insertCount 3 a delay lands at 3, the "down" item at 4, and
        /// insertCount ends at 5. SelectedIndex is then set to insertCount, the position just past
        /// the newest item.
        /// </summary>
        private void Window_insertKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (exclude_keyinput(e.Key))
                {
                    return;
                }
                if (e.IsRepeat)
                {
                    return;
                }
                dataItem dataItem;
                // KEY_LIMIT is checked here, but keycount is only incremented by the key-up
                // handlers shown in this class.
                if (keycount >= KEY_LIMIT)
                {
                    if (recording_start_Button.Visibility == Visibility.Visible)
                    {
                        recording_start_Button_Click(null, null);
                    }
                    else if (recording_stop_Button.Visibility == Visibility.Visible)
                    {
                        recording_stop_Button_Click(null, null);
                    }
                    Attention_window attention_window = new Attention_window("", 4);
                    attention_window.Owner = this;
                    this.bg_mask_Rectangle.Visibility = Visibility.Visible;
                    attention_window.ShowDialog();
                    this.bg_mask_Rectangle.Visibility = Visibility.Hidden;
                }
                else if (!first)
                {
                    dataItem = new dataItem();
                    if ((int)Application.Current.Properties["radioState"] == 1)
                    {
                        dataItem.setState("delay", (Environment.TickCount - lastTime).ToString(), (Environment.TickCount - lastTime).ToString());
                        dataItem.setDeleteBTag(dataItem);
                        dataItem.ExecuteMethod += new EventHandler(ParentWPF_method);
                        listBoxView.Items.Insert(insertCount, dataItem);
                        insertCount++;
                        listBoxView.SelectedIndex = insertCount;
                        listBoxView.ScrollIntoView(dataItem);
                    }
                    else if ((int)Application.Current.Properties["radioState"] == 2)
                    {
                        // In this handler the fixed delay text is stored exactly as typed, with no
                        // numeric conversion.
                        dataItem.setState("delay", delayTime.Text, delayTime.Text);
                        dataItem.setDeleteBTag(dataItem);
                        dataItem.ExecuteMethod += new EventHandler(ParentWPF_method);
                        listBoxView.Items.Insert(insertCount, dataItem);
                        insertCount++;
                        listBoxView.SelectedIndex = insertCount;
                        listBoxView.ScrollIntoView(dataItem);
                    }
                    // The key item always follows its delay item, so the delay describes the wait
                    // before this press.
                    dataItem dataItem2 = new dataItem();
                    if (e.SystemKey != Key.None)
                    {
                        dataItem2.setState("down", e.SystemKey.ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                    }
                    else
                    {
                        dataItem2.setState("down", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                    }
                    dataItem2.setDeleteBTag(dataItem2);
                    dataItem2.ExecuteMethod += new EventHandler(ParentWPF_method);
                    listBoxView.Items.Insert(insertCount, dataItem2);
                    insertCount++;
                    listBoxView.SelectedIndex = insertCount;
                    listBoxView.ScrollIntoView(dataItem2);
                    // lastTime is set only after the key item is placed, so the next delay covers
                    // the time since this press.
                    lastTime = Environment.TickCount;
                    e.Handled = true;
                }
                else
                {
                    // With no earlier event in this session there is nothing to measure a delay
                    // from, so only the "down" item is inserted.
                    first = false;
                    dataItem = new dataItem();
                    if (e.SystemKey != Key.None)
                    {
                        dataItem.setState("down", e.SystemKey.ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                    }
                    else
                    {
                        dataItem.setState("down", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                    }
                    dataItem.setDeleteBTag(dataItem);
                    dataItem.ExecuteMethod += new EventHandler(ParentWPF_method);
                    listBoxView.Items.Insert(insertCount, dataItem);
                    insertCount++;
                    listBoxView.SelectedIndex = insertCount;
                    listBoxView.ScrollIntoView(dataItem);
                    lastTime = Environment.TickCount;
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Release counterpart of Window_insertKeyDown. It inserts at insertCount in the same way,
        /// but records "up" items and, like Window_KeyUp, increments keycount toward KEY_LIMIT.
        /// </summary>
        private void Window_insertKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (exclude_keyinput(e.Key))
                {
                    return;
                }
                if (e.IsRepeat)
                {
                    return;
                }
                dataItem dataItem;
                if (keycount >= KEY_LIMIT)
                {
                    if (recording_start_Button.Visibility == Visibility.Visible)
                    {
                        recording_start_Button_Click(null, null);
                    }
                    else if (recording_stop_Button.Visibility == Visibility.Visible)
                    {
                        recording_stop_Button_Click(null, null);
                    }
                    Attention_window attention_window = new Attention_window("", 4);
                    attention_window.Owner = this;
                    this.bg_mask_Rectangle.Visibility = Visibility.Visible;
                    attention_window.ShowDialog();
                    this.bg_mask_Rectangle.Visibility = Visibility.Hidden;
                }
                else
                {
                    // Only accepted releases are counted, after the exclusion, repeat and limit
                    // checks.
                    keycount++;
                    if (!first)
                    {
                        dataItem = new dataItem();
                        if ((int)Application.Current.Properties["radioState"] == 1)
                        {
                            dataItem.setState("delay", (Environment.TickCount - lastTime).ToString(), (Environment.TickCount - lastTime).ToString());
                            dataItem.setDeleteBTag(dataItem);
                            dataItem.ExecuteMethod += new EventHandler(ParentWPF_method);
                            listBoxView.Items.Insert(insertCount, dataItem);
                            insertCount++;
                            listBoxView.SelectedIndex = insertCount;
                            listBoxView.ScrollIntoView(dataItem);
                        }
                        else if ((int)Application.Current.Properties["radioState"] == 2)
                        {
                            dataItem.setState("delay", delayTime.Text, delayTime.Text);
                            dataItem.setDeleteBTag(dataItem);
                            dataItem.ExecuteMethod += new EventHandler(ParentWPF_method);
                            listBoxView.Items.Insert(insertCount, dataItem);
                            insertCount++;
                            listBoxView.SelectedIndex = insertCount;
                            listBoxView.ScrollIntoView(dataItem);
                        }
                        // lastTime is reset between the delay item and the key item, and again
                        // after the key item, so the next delay starts from this release.
                        lastTime = Environment.TickCount;
                        dataItem dataItem2 = new dataItem();
                        if (e.SystemKey != Key.None)
                        {
                            dataItem2.setState("up", e.SystemKey.ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                        }
                        else
                        {
                            dataItem2.setState("up", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                        }
                        dataItem2.setDeleteBTag(dataItem2);
                        dataItem2.ExecuteMethod += new EventHandler(ParentWPF_method);
                        listBoxView.Items.Insert(insertCount, dataItem2);
                        insertCount++;
                        listBoxView.SelectedIndex = insertCount;
                        listBoxView.ScrollIntoView(dataItem2);
                        lastTime = Environment.TickCount;
                        e.Handled = true;
                    }
                    else
                    {
                        // The first event of an insert session clears first, so later events get
                        // delay items in front of them.
                        first = false;
                        dataItem = new dataItem();
                        if (e.SystemKey != Key.None)
                        {
                            dataItem.setState("up", e.SystemKey.ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                        }
                        else
                        {
                            dataItem.setState("up", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                        }
                        dataItem.setDeleteBTag(dataItem);
                        dataItem.ExecuteMethod += new EventHandler(ParentWPF_method);
                        listBoxView.Items.Insert(insertCount, dataItem);
                        insertCount++;
                        listBoxView.SelectedIndex = insertCount;
                        listBoxView.ScrollIntoView(dataItem);
                        lastTime = Environment.TickCount;
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Adds one complete key stroke from a single press: a "down" item and an "up" item for the
        /// same key, with no delay items.
        /// </summary>
        private void Window_singleKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // The handler detaches itself first, so it runs for one key press only and has to
                // be attached again for each stroke. The detach happens before the repeat check,
                // so a repeat event also ends the capture without adding anything.
                funcWindow.KeyDown -= new KeyEventHandler(Window_singleKeyDown);
                if (e.IsRepeat)
                {
                    return;
                }
                // Both items are built before placement, so they go into the list together as a
                // pair.
                dataItem dataItem = new dataItem();
                if (e.SystemKey != Key.None)
                {
                    dataItem.setState("down", e.SystemKey.ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                }
                else
                {
                    dataItem.setState("down", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                }
                dataItem.setDeleteBTag(dataItem);
                dataItem.ExecuteMethod += new EventHandler(ParentWPF_method);
                dataItem dataItem2 = new dataItem();
                if (e.SystemKey != Key.None)
                {
                    dataItem2.setState("up", e.SystemKey.ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                }
                else
                {
                    dataItem2.setState("up", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                }
                dataItem2.setDeleteBTag(dataItem2);
                dataItem2.ExecuteMethod += new EventHandler(ParentWPF_method);
                // With no selection the pair is appended. Otherwise both items go right after the
                // selected item. Inserting below the selection does not shift SelectedIndex, so
                // with item 2 selected the down item lands at 3 and the up item at 4.
                if (listBoxView.SelectedIndex == -1)
                {
                    listBoxView.Items.Add(dataItem);
                    listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                    listBoxView.ScrollIntoView(dataItem);
                    listBoxView.Items.Add(dataItem2);
                    listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                    listBoxView.ScrollIntoView(dataItem2);
                }
                else
                {
                    listBoxView.Items.Insert(listBoxView.SelectedIndex + 1, dataItem);
                    listBoxView.Items.Insert(listBoxView.SelectedIndex + 2, dataItem2);
                }
                // SubWriteThread is started on a separate thread after the list changes, as
                // recording_stop_Button_Click does when a recording ends.
                new Thread(new ThreadStart(SubWriteThread)).Start();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows the group carousel for groupIndex, which cycles through 1 to 3. The up image uses
        /// the next group and the down image the previous one, wrapping at both ends. With
        /// groupIndex 3, num is 1 and num2 is 2; with groupIndex 1, num is 2 and num2 is 3.
        /// </summary>
        private void UpdateMainGroup(int color)
        {
            try
            {
                int num = groupIndex + 1 > 3 ? 1 : (groupIndex + 1);
                int num2 = groupIndex - 1 < 1 ? 3 : (groupIndex - 1);
                UpdateImage(img_up, "mp" + num + ".png");
                UpdateImage(img_down, "mp" + num2 + ".png");
                UpdateImage(img_center, "mp" + groupIndex + ".png");
                UpdateImage(Mimg, "min_mp" + groupIndex + ".png");
                // Exactly one of r, p and o is made visible, and the shown group name is read from
                // application properties. Any groupIndex other than 1 or 2 takes the last branch.
                if (groupIndex == 1)
                {
                    r.Visibility = Visibility.Visible;
                    p.Visibility = Visibility.Collapsed;
                    o.Visibility = Visibility.Collapsed;
                    showGroupName.Text = (string)Application.Current.Properties["redName"];
                }
                else if (groupIndex == 2)
                {
                    p.Visibility = Visibility.Visible;
                    o.Visibility = Visibility.Collapsed;
                    r.Visibility = Visibility.Collapsed;
                    showGroupName.Text = (string)Application.Current.Properties["purpleName"];
                }
                else
                {
                    o.Visibility = Visibility.Visible;
                    r.Visibility = Visibility.Collapsed;
                    p.Visibility = Visibility.Collapsed;
                    showGroupName.Text = (string)Application.Current.Properties["orangeName"];
                }
                // The color argument, not groupIndex, is what gets stored as the application-wide
                // currentGroup.
                Application.Current.Properties["currentGroup"] = color;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Starts a new recording, which always replaces the current list. If the list has items
        /// and the history-reminder registry value exists and equals 0, the Clear_history dialog
        /// asks first, and its result decides whether to go on.
        /// </summary>
        private void recording_start_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // flag stays true when no confirmation is required, so recording starts straight
                // away.
                bool flag = true;
                if (listBoxView.Items.Count > 0 && Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_HistoryRemind") && Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_HistoryRemind", 0u) == 0)
                {
                    this.bg_mask_Rectangle.Visibility = Visibility.Visible;
                    Clear_history clear_history = new Clear_history();
                    clear_history.Owner = this;
                    clear_history.ShowDialog();
                    this.bg_mask_Rectangle.Visibility = Visibility.Hidden;
                    flag = clear_history.DialogResult.Value;
                }
                if (flag)
                {
                    // An empty delay box is set to "0" so that fixed-delay recording has a number
                    // to use.
                    if (delayTime.Text == "")
                    {
                        delayTime.Text = "0";
                    }
                    // keycount restarts at zero even when no macro is selected. In that case the
                    // method returns without changing anything else.
                    keycount = 0;
                    if (selectBox.SelectedItem == null)
                    {
                        return;
                    }
                    // The list is emptied before capture starts, so the new recording replaces the
                    // old steps.
                    listBoxView.Items.Clear();
                    recording_start_Button.Visibility = Visibility.Collapsed;
                    recording_stop_Button.Visibility = Visibility.Visible;
                    // Attaching Window_KeyDown and Window_KeyUp to funcWindow begins capture.
                    // recording_stop_Button_Click removes this same pair.
                    funcWindow.KeyDown += new KeyEventHandler(Window_KeyDown);
                    funcWindow.KeyUp += new KeyEventHandler(Window_KeyUp);
                    recording_animate.Visibility = Visibility.Visible;
                    recording_animate.Start();
                    // record_onoff(false) locks the other controls during capture, and focus then
                    // moves to logo.
                    record_onoff(false);
                    logo.Focus();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Ends recording or insertion. It detaches whichever capture handlers may be attached,
        /// resets keycount, lastTime, first and insertCount, and unlocks the controls. It then
        /// starts SubSaveThread and SubWriteThread on separate threads.
        /// </summary>
        private void recording_stop_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                keycount = 0;
                if (selectBox.SelectedItem == null)
                {
                    return;
                }
                // A non-zero insertCount marks insert mode, so the insert handlers are removed as
                // well. Removing through a new delegate works because delegates compare equal by
                // target and method, and removing a handler that is not attached does nothing.
                if (insertCount != 0)
                {
                    insertCount = 0;
                    funcWindow.KeyDown -= new KeyEventHandler(Window_insertKeyDown);
                    funcWindow.KeyUp -= new KeyEventHandler(Window_insertKeyUp);
                }
                recording_start_Button.Visibility = Visibility.Visible;
                recording_stop_Button.Visibility = Visibility.Collapsed;
                funcWindow.KeyDown -= new KeyEventHandler(Window_KeyDown);
                funcWindow.KeyUp -= new KeyEventHandler(Window_KeyUp);
                // Resetting first and lastTime means the next recording starts with no leading
                // delay.
                lastTime = 0;
                first = true;
                record_onoff(true);
                recording_animate.Visibility = Visibility.Collapsed;
                recording_animate.Stop();
                listBoxView.Focus();
                // recording_save_Rectangle is shown before the save thread starts.
                recording_save_Rectangle.Visibility = Visibility.Visible;
                Thread thread = new Thread(new ThreadStart(SubSaveThread));
                thread.Start();
                Thread thread2 = new Thread(new ThreadStart(SubWriteThread));
                thread2.Start();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Enables (check true) or disables (check false) the controls that could change the macro,
        /// switch profiles or leave the page while capture runs. profileList must have a selection,
        /// because its selected item is read by index.
        /// </summary>
        private void record_onoff(bool check)
        {
            try
            {
                selectBox.IsEnabled = check;
                ListBoxItem listBoxItem = (ListBoxItem)profileList.Items[profileList.SelectedIndex];
                // deleteProfile stays disabled for the profile whose content equals
                // Default_content_name, even when everything else is re-enabled.
                if (check)
                {
                    if (listBoxItem.Content.ToString() == Default_content_name)
                    {
                        deleteProfile.IsEnabled = false;
                    }
                    else
                    {
                        deleteProfile.IsEnabled = check;
                    }
                }
                else
                {
                    deleteProfile.IsEnabled = check;
                }
                // delayTime is re-enabled only through fixDelayR_Checked, when fixed delay is
                // chosen and controls are being unlocked. In every other case it stays disabled.
                if (check && fixDelayR.IsChecked.Value)
                {
                    fixDelayR_Checked(null, null);
                }
                else
                {
                    delayTime.IsEnabled = false;
                }
                listBoxView.IsEnabled = check;
                profileList.IsEnabled = check;
                newProfile.IsEnabled = check;
                profileOption.IsEnabled = check;
                insertKey.IsEnabled = check;
                insertDelay.IsEnabled = check;
                returnMainB.IsEnabled = check;
                recordDelayR.IsEnabled = check;
                fixDelayR.IsEnabled = check;
                noDelayR.IsEnabled = check;
                assignPage.IsEnabled = check;
                lightPage.IsEnabled = check;
                Animate_Close_Button.IsEnabled = check;
                Animate_Minimize_Button.IsEnabled = check;
                Animate_Setting_Button.IsEnabled = check;
                rename_macro_Button.IsEnabled = check;
                delete_macro_Button.IsEnabled = check;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Reacts to a new macro choice in selectBox. Index -1 resets the delay to "0", selects
        /// fixed delay and disables recording and editing. Index 0 opens the new-macro dialog. Any
        /// higher index loads the macro's XML through subReadThread.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (selectBox.SelectedIndex == -1)
                {
                    delayTime.Text = "0";
                    fixDelayR.IsChecked = new bool?(true);
                    recording_start_Button.IsEnabled = false;
                    recording_stop_Button.IsEnabled = false;
                    insertKey.IsEnabled = false;
                    insertDelay.IsEnabled = false;
                    delayTime.IsEnabled = false;
                    listBoxView.IsEnabled = false;
                    recordDelayR.IsEnabled = false;
                    fixDelayR.IsEnabled = false;
                    noDelayR.IsEnabled = false;
                    rename_macro_Button.IsEnabled = false;
                    delete_macro_Button.IsEnabled = false;
                    // select_macro_rename is set when the new-macro dialog is cancelled. Setting
                    // the index to -1 then re-enters this handler, which starts
                    // Combobox_Delay_ReText and returns before the list is cleared.
                    if (select_macro_rename)
                    {
                        new Thread(new ParameterizedThreadStart(Combobox_Delay_ReText)).Start();
                        select_macro_rename = false;
                        return;
                    }
                }
                // For every other change the list is cleared, so the loaded or newly created macro
                // starts from an empty view.
                listBoxView.Items.Clear();
                if (selectBox.SelectedItem == null)
                {
                    return;
                }
                if (selectBox.SelectedIndex >= 0)
                {
                    recording_start_Button.IsEnabled = true;
                    recording_stop_Button.IsEnabled = true;
                    insertKey.IsEnabled = true;
                    insertDelay.IsEnabled = true;
                    // With fixed delay chosen, fixDelayR_Checked runs again, the path through
                    // which delayTime is re-enabled.
                    bool? isChecked = fixDelayR.IsChecked;
                    if (isChecked.Value)
                    {
                        fixDelayR_Checked(null, null);
                    }
                    listBoxView.IsEnabled = true;
                    recordDelayR.IsEnabled = true;
                    fixDelayR.IsEnabled = true;
                    noDelayR.IsEnabled = true;
                    rename_macro_Button.IsEnabled = true;
                    delete_macro_Button.IsEnabled = true;
                }
                // Item 0 is the entry for creating a macro. The popup receives the folder from
                // selectBox.Tag, and if the user confirms, newMacroFunc receives the entered name.
                if (selectBox.SelectedIndex == 0)
                {
                    this.bg_mask_Rectangle.Visibility = Visibility.Visible;
                    Popup_New_Hotkey_Profile popup_New_Hotkey_Profile = new Popup_New_Hotkey_Profile(selectBox.Tag.ToString(), 1, "");
                    popup_New_Hotkey_Profile.Owner = this;
                    popup_New_Hotkey_Profile.ShowDialog();
                    this.bg_mask_Rectangle.Visibility = Visibility.Hidden;
                    if (popup_New_Hotkey_Profile.DialogResult.Value)
                    {
                        newMacroFunc(popup_New_Hotkey_Profile.GetNewPorfileName());
                    }
                    else
                    {
                        select_macro_rename = true;
                        selectBox.SelectedIndex = -1;
                    }
                }
                else
                {
                    // Loading is handed to a worker thread, which only queues readMacroKey back
                    // onto the dispatcher.
                    Thread thread = new Thread(new ThreadStart(subReadThread));
                    thread.Start();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs on a worker thread and queues readMacroKey on the window's dispatcher, because
        /// readMacroKey touches selectBox and listBoxView, which belong to the UI thread.
        /// BeginInvoke returns at once, so this thread ends before the list is filled.
        /// </summary>
        private void subReadThread()
        {
            try
            {
                base.Dispatcher.BeginInvoke(new ThreadsSynchronizationReader(readMacroKey), new object[]
                {
                    "content"
                });
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Fills listBoxView from the selected macro's XML file, whose path is selectBox.Tag plus
        /// the item content plus ".xml". Each KEYVALUE element becomes one item in document order.
        /// Its state attribute chooses down, up or delay, and any other state is skipped.
        /// </summary>
        private void readMacroKey(string yy)
        {
            try
            {
                // The file name comes from the selected item's content, so a rename must move the
                // file before this runs again.
                ComboBoxItem comboBoxItem = (ComboBoxItem)selectBox.SelectedItem;
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load((string)selectBox.Tag + comboBoxItem.Content + ".xml");
                XmlNodeList xmlNodeList = xmlDocument.SelectNodes("//KEYVALUE");
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    new dataItem();
                    string value = xmlNode.Attributes.GetNamedItem("state").Value;
                    string innerText = xmlNode.InnerText;
                    string text = value;
                    if (text != null)
                    {
                        if (!(text == "down"))
                        {
                            if (!(text == "up"))
                            {
                                if (!(text == "delay"))
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                dataItem dataItem = new dataItem();
                                // Loaded items are made focusable and hooked to
                                // listboxViewItems_GotFocus and listboxViewItems_LostFocus through
                                // the mouse-capture events. The items built while recording are
                                // not given these hooks.
                                dataItem.Focusable = true;
                                dataItem.GotMouseCapture += new MouseEventHandler(listboxViewItems_GotFocus);
                                dataItem.LostMouseCapture += new MouseEventHandler(listboxViewItems_LostFocus);
                                // The element text holds the hex code. Convert.ToInt32 with base
                                // 16 accepts the "0x" prefix, so "0x41" gives 65 and the label
                                // becomes A, while the raw text is kept as the value.
                                dataItem.setState("up", KeyInterop.KeyFromVirtualKey(Convert.ToInt32(innerText, 16)).ToString(), innerText);
                                dataItem.setDeleteBTag(dataItem);
                                dataItem.ExecuteMethod += new EventHandler(ParentWPF_method);
                                listBoxView.Items.Add(dataItem);
                                continue;
                            }
                        }
                        else
                        {
                            dataItem dataItem = new dataItem();
                            dataItem.Focusable = true;
                            dataItem.GotMouseCapture += new MouseEventHandler(listboxViewItems_GotFocus);
                            dataItem.LostMouseCapture += new MouseEventHandler(listboxViewItems_LostFocus);
                            dataItem.setState("down", KeyInterop.KeyFromVirtualKey(Convert.ToInt32(innerText, 16)).ToString(), innerText);
                            dataItem.setDeleteBTag(dataItem);
                            dataItem.ExecuteMethod += new EventHandler(ParentWPF_method);
                            listBoxView.Items.Add(dataItem);
                            continue;
                        }
                        // Reached only for state "delay": the stored text is used unchanged as
                        // both label and value.
                        dataItem delayItem = new dataItem();
                        delayItem.Focusable = true;
                        delayItem.GotMouseCapture += new MouseEventHandler(listboxViewItems_GotFocus);
                        delayItem.LostMouseCapture += new MouseEventHandler(listboxViewItems_LostFocus);
                        delayItem.setState("delay", innerText, innerText);
                        delayItem.setDeleteBTag(delayItem);
                        delayItem.ExecuteMethod += new EventHandler(ParentWPF_method);
                        listBoxView.Items.Add(delayItem);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Handles typing while selectBox is editable for a rename. The focused element is assumed
        /// to be the combo box's text box. Return commits the name at comboBoxSelectIndex: the
        /// macro file is moved to the new name, and the item content is updated.
        /// </summary>
        private void selectBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                comboBoxText = (TextBox)Keyboard.FocusedElement;
                // A single LostKeyboardFocus handler is kept on the text box, so leaving the box
                // also commits through edited_LostKeyboardFocus.
                comboBoxText.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(edited_LostKeyboardFocus);
                comboBoxText.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(edited_LostKeyboardFocus);
                if (e.Key == Key.Return)
                {
                    selectBox.IsEditable = false;
                    ComboBoxItem comboBoxItem = (ComboBoxItem)selectBox.Items[comboBoxSelectIndex];
                    // The comparison ignores case, so changing "Macro1" to "macro1" updates the
                    // shown name without moving the file.
                    if (string.Compare(comboBoxItem.Content.ToString(), comboBoxText.Text, true) != 0)
                    {
                        // The old and new paths are both built from selectBox.Tag, so the file
                        // stays in the same folder and only its name changes.
                        Directory.Move((string)selectBox.Tag + comboBoxItem.Content + ".xml", (string)selectBox.Tag + comboBoxText.Text + ".xml");
                    }
                    rename_button_func(comboBoxItem.Content.ToString(), comboBoxText.Text);
                    comboBoxItem.Content = comboBoxText.Text;
                    // Reselecting comboBoxSelectIndex raises ComboBox_SelectionChanged if the
                    // index differs, which reloads the macro under its new file name.
                    selectBox.SelectedIndex = comboBoxSelectIndex;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Moves keyboard focus into the first TextBox among the combo box's visual children, if
        /// one exists. It also attaches selectBoxText_LostFocus, so leaving that box commits the
        /// rename.
        /// </summary>
        private void selectBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                ComboBox comboBox = (ComboBox)sender;
                TextBox textBox = null;
                foreach (TextBox current in FindVisualChildren<TextBox>(comboBox))
                {
                    textBox = current;
                    break;
                }
                if (textBox != null)
                {
                    Keyboard.Focus(textBox);
                    textBox.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(selectBoxText_LostFocus);
                    textBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(selectBoxText_LostFocus);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Commits a rename when the text box loses focus, in the same way as selectBox_KeyDown.
        /// Then, if tempLoc names a key assignment, it points that assignment at the renamed macro.
        /// </summary>
        private void selectBoxText_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                selectBox.IsEditable = false;
                TextBox textBox = (TextBox)sender;
                ComboBoxItem comboBoxItem = (ComboBoxItem)selectBox.Items[comboBoxSelectIndex];
                if (string.Compare(comboBoxItem.Content.ToString(), textBox.Text, true) != 0)
                {
                    Directory.Move((string)selectBox.Tag + comboBoxItem.Content + ".xml", (string)selectBox.Tag + textBox.Text + ".xml");
                }
                rename_button_func(comboBoxItem.Content.ToString(), textBox.Text);
                comboBoxItem.Content = textBox.Text;
                selectBox.SelectedIndex = comboBoxSelectIndex;
                // A non-empty tempLoc means a key assignment is waiting for this macro. The label
                // is updated, and every KEY element in Main.xml whose name equals tempLoc gets the
                // new display name, the macro type and the macroKeyPool path. The file is saved,
                // setRegeditKey runs, and tempLoc is cleared so this happens only once.
                if (tempLoc != string.Empty)
                {
                    setLabel(tempLoc, comboBoxItem.Content.ToString(), Startup.langRd["KUI_TAB_MACRO"].ToString(), (Application.Current.Properties["currentProfilePath"] + "\\macroKeyPool\\" + comboBoxItem.Content).ToString());
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.Load(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                    XmlNodeList xmlNodeList = xmlDocument.SelectNodes("//KEY");
                    foreach (XmlNode xmlNode in xmlNodeList)
                    {
                        // Matching uses exact, case-sensitive equality on the name attribute, and
                        // every matching KEY element is updated.
                        XmlElement xmlElement = (XmlElement)xmlNode;
                        if (xmlElement.GetAttribute("name").Equals(tempLoc))
                        {
                            xmlElement.SetAttribute("userDefineName", comboBoxItem.Content.ToString());
                            xmlElement.SetAttribute("type", Startup.langRd["KUI_TAB_MACRO"].ToString());
                            xmlElement.SetAttribute("path", (Application.Current.Properties["currentProfilePath"] + "\\macroKeyPool\\" + comboBoxItem.Content).ToString());
                        }
                    }
                    xmlDocument.Save(string.Concat(Application.Current.Properties["currentProfilePath"], "\\Main.xml"));
                    setRegeditKey();
                    tempLoc = string.Empty;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Commits a rename from a TextBox losing focus in the same way as selectBox_KeyDown.
        /// IsEditable is turned off last, after the selection is restored.
        /// </summary>
        private void edited_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox textBox = (TextBox)sender;
                ComboBoxItem comboBoxItem = (ComboBoxItem)selectBox.Items[comboBoxSelectIndex];
                if (string.Compare(comboBoxItem.Content.ToString(), textBox.Text, true) != 0)
                {
                    Directory.Move((string)selectBox.Tag + comboBoxItem.Content + ".xml", (string)selectBox.Tag + textBox.Text + ".xml");
                }
                rename_button_func(comboBoxItem.Content.ToString(), textBox.Text);
                comboBoxItem.Content = textBox.Text;
                selectBox.SelectedIndex = comboBoxSelectIndex;
                selectBox.IsEditable = false;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Attached by selectBox_KeyDown to the combo box's text box. It commits the rename on loss
        /// of keyboard focus, in the same way as edited_LostFocus.
        /// </summary>
        private void edited_LostKeyboardFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox textBox = (TextBox)sender;
                ComboBoxItem comboBoxItem = (ComboBoxItem)selectBox.Items[comboBoxSelectIndex];
                if (string.Compare(comboBoxItem.Content.ToString(), textBox.Text, true) != 0)
                {
                    Directory.Move((string)selectBox.Tag + comboBoxItem.Content + ".xml", (string)selectBox.Tag + textBox.Text + ".xml");
                }
                rename_button_func(comboBoxItem.Content.ToString(), textBox.Text);
                comboBoxItem.Content = textBox.Text;
                selectBox.SelectedIndex = comboBoxSelectIndex;
                selectBox.IsEditable = false;
            }
            catch (Exception ex)
            {
            }
        }
    }
}
