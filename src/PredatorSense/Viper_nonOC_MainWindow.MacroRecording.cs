/*
 * Records keyboard input into a macro list in listBoxView, loads a saved macro from XML into that
 * list, renames macro files, and switches the colour group shown on screen. Each list entry is a
 * dataItem whose state is "down", "up" or "delay". The key handlers share several fields. first
 * marks that nothing has been captured yet, lastTime holds the tick count of the last captured
 * event, keycount caps a recording at KEY_LIMIT, and insertCount is where insert-mode entries go.
 * recording_start_Button_Click attaches the append handlers to funcWindow;
 * recording_stop_Button_Click detaches every capture handler, resets the shared fields and starts
 * SubSaveThread and SubWriteThread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.IO;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using System.Threading;
using System.ServiceProcess;
using System.Management;
using static PredatorSense.CommonFunction;

namespace PredatorSense
{
    /// <summary>
    /// Viper_nonOC_MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class Viper_nonOC_MainWindow : Window
    {
        /// <summary>
        /// Appends a key-release entry while recording; recording_start_Button_Click attaches it to
        /// funcWindow.KeyUp. The first captured event goes in with no delay before it. Every later
        /// release is preceded by a delay entry chosen by the "radioState" application property.
        /// </summary>
        private void Window_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Keys rejected by exclude_keyinput and auto-repeat events return before the limit
                // check, so they never count toward KEY_LIMIT.
                if (exclude_keyinput(e.Key)) return;
                if (e.IsRepeat) { return; }
                // keycount is checked before it is raised, so KEY_LIMIT events are recorded and
                // the next one ends recording. For example, with a limit of 3, events one to three
                // raise keycount to 3 and the fourth stops recording. Stopping calls the click
                // handler of whichever recording button is visible; during recording that is the
                // stop button, whose handler resets keycount to 0 and detaches this handler.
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
                    Attention_window winAttention = new Attention_window("", 4);
                    winAttention.Owner = this;
                    // The mask rectangle stays visible only while the modal Attention_window is
                    // open, because ShowDialog blocks until the dialog closes.
                    bg_mask_Rectangle.Visibility = Visibility.Visible;
                    winAttention.ShowDialog();
                    bg_mask_Rectangle.Visibility = Visibility.Hidden;
                    return;
                }
                else
                {
                    keycount++;
                }
                // first is true only after the stop handler resets it. The first entry therefore
                // has no earlier timestamp to measure a delay from, so it gets no delay entry.
                if (first == true)
                {
                    first = false;
                    dataItem firKey = new dataItem();
                    // When Alt or F10 is involved, WPF reports e.Key as Key.System and puts the
                    // real key in SystemKey; Key.None is 0. The third argument is the virtual-key
                    // code in lowercase hex with a "0x" prefix. For example, Key.A gives virtual
                    // key 65, which becomes "0x41".
                    if ((int)e.SystemKey!=0)
                    {
                        firKey.setState("up", (e.SystemKey).ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                    }
                    else
                    {
                        // Non-system keys take their display text from key_mapping, but the stored
                        // code is still built from KeyInterop.
                        firKey.setState("up", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                    }
                    // Every item created in this file gets itself as its delete tag and routes
                    // ExecuteMethod to ParentWPF_method, whether it was recorded, inserted or
                    // loaded.
                    firKey.setDeleteBTag(firKey);
                    firKey.ExecuteMethod += this.ParentWPF_method;
                    listBoxView.Items.Add(firKey);
                    // Selecting the last index and scrolling keeps the newest entry in view while
                    // recording.
                    listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                    listBoxView.ScrollIntoView(firKey);
                    // Environment.TickCount counts milliseconds since system start; the next event
                    // measures its delay from this value.
                    lastTime = System.Environment.TickCount;
                    e.Handled = true;
                }
                else
                {
                    dataItem dataDelay = new dataItem();
                    // radioState 1 records the measured gap and 2 records the fixed value typed in
                    // delayTime. Any other value adds no delay entry, so keys are stored back to
                    // back. For example, a release at tick 10500 after an event at tick 10250
                    // gives a delay of "250".
                    if ((int)Application.Current.Properties["radioState"] == 1)
                    {
                        dataDelay.setState("delay", (System.Environment.TickCount - lastTime).ToString(), (System.Environment.TickCount - lastTime).ToString());
                        dataDelay.setDeleteBTag(dataDelay);
                        dataDelay.ExecuteMethod += this.ParentWPF_method;
                        listBoxView.Items.Add(dataDelay);
                        listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                        listBoxView.ScrollIntoView(dataDelay);
                    }
                    else if ((int)Application.Current.Properties["radioState"] == 2)
                    {
                        // Parsing as UInt32 normalises the text, so "007" becomes "7". Text that
                        // is not a non-negative number gives "0".
                        string convertToNumber = (uint.TryParse(delayTime.Text, out uint fixedDelay) ? fixedDelay : 0).ToString();
                        dataDelay.setState("delay", convertToNumber, convertToNumber);
                        dataDelay.setDeleteBTag(dataDelay);
                        dataDelay.ExecuteMethod += this.ParentWPF_method;
                        listBoxView.Items.Add(dataDelay);
                        listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                        listBoxView.ScrollIntoView(dataDelay);
                    }
                    lastTime = System.Environment.TickCount;
                    dataItem keyTemp = new dataItem();
                    if ((int)e.SystemKey != 0)
                    {
                        keyTemp.setState("up", (e.SystemKey).ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                    }
                    else
                    {
                        keyTemp.setState("up", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                    }
                    keyTemp.setDeleteBTag(keyTemp);
                    keyTemp.ExecuteMethod += this.ParentWPF_method;
                    listBoxView.Items.Add(keyTemp);
                    listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                    listBoxView.ScrollIntoView(keyTemp);
                    lastTime = System.Environment.TickCount;
                    // Marking the event handled stops it routing further, so the captured key does
                    // not also act on the focused control.
                    e.Handled = true;
                }
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Insert-mode version of key-down capture. It inserts at insertCount instead of appending
        /// and advances insertCount after each insert, so consecutive events keep their order.
        /// recording_stop_Button_Click detaches it when insertCount is nonzero.
        /// </summary>
        private void Window_insertKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (exclude_keyinput(e.Key)) return;
                if (e.IsRepeat) { return; }
                // This handler checks the limit but leaves keycount unchanged; in insert mode only
                // Window_insertKeyUp raises it.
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
                    Attention_window winAttention = new Attention_window("", 4);
                    winAttention.Owner = this;
                    bg_mask_Rectangle.Visibility = Visibility.Visible;
                    winAttention.ShowDialog();
                    bg_mask_Rectangle.Visibility = Visibility.Hidden;
                    return;
                }
                if (first == true)
                {
                    first = false;
                    dataItem firKey = new dataItem();
                    if ((int)e.SystemKey != 0)
                    {
                        firKey.setState("down", (e.SystemKey).ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                    }
                    else
                    {
                        firKey.setState("down", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                    }
                    firKey.setDeleteBTag(firKey);
                    firKey.ExecuteMethod += this.ParentWPF_method;
                    // The item goes at insertCount, and the selection then moves to the new
                    // insertCount, one past the item. For example, with insertCount 4 the key goes
                    // to index 4, insertCount becomes 5 and index 5 is selected.
                    listBoxView.Items.Insert(insertCount, firKey);
                    insertCount++;
                    listBoxView.SelectedIndex = insertCount;
                    listBoxView.ScrollIntoView(firKey);
                    lastTime = System.Environment.TickCount;
                    e.Handled = true;
                }
                else
                {
                    dataItem dataDelay = new dataItem();
                    // Same delay choice as the append handlers. A delay entry is inserted first,
                    // so it sits ahead of the key it precedes.
                    if ((int)Application.Current.Properties["radioState"] == 1)
                    {
                        dataDelay.setState("delay", (System.Environment.TickCount - lastTime).ToString(), (System.Environment.TickCount - lastTime).ToString());
                        dataDelay.setDeleteBTag(dataDelay);
                        dataDelay.ExecuteMethod += this.ParentWPF_method;
                        listBoxView.Items.Insert(insertCount, dataDelay);
                        insertCount++;
                        listBoxView.SelectedIndex = insertCount;
                        listBoxView.ScrollIntoView(dataDelay);
                    }
                    else if ((int)Application.Current.Properties["radioState"] == 2)
                    {
                        // In insert mode the fixed delay text is stored as typed, without the
                        // UInt32 parsing used by Window_KeyUp.
                        dataDelay.setState("delay", delayTime.Text, delayTime.Text);
                        dataDelay.setDeleteBTag(dataDelay);
                        dataDelay.ExecuteMethod += this.ParentWPF_method;
                        listBoxView.Items.Insert(insertCount, dataDelay);
                        insertCount++;
                        listBoxView.SelectedIndex = insertCount;
                        listBoxView.ScrollIntoView(dataDelay);
                    }
                    dataItem keyTemp = new dataItem();
                    if ((int)e.SystemKey != 0)
                    {
                        keyTemp.setState("down", (e.SystemKey).ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                    }
                    else
                    {
                        keyTemp.setState("down", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                    }
                    keyTemp.setDeleteBTag(keyTemp);
                    keyTemp.ExecuteMethod += this.ParentWPF_method;
                    listBoxView.Items.Insert(insertCount, keyTemp);
                    insertCount++;
                    listBoxView.SelectedIndex = insertCount;
                    listBoxView.ScrollIntoView(keyTemp);
                    // lastTime is set only after the key entry is inserted, so the next event
                    // measures its gap from this press.
                    lastTime = System.Environment.TickCount;
                    e.Handled = true;
                }
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Insert-mode counterpart of Window_KeyUp. It inserts "up" entries at insertCount, and
        /// unlike Window_insertKeyDown it counts each accepted release toward KEY_LIMIT.
        /// </summary>
        private void Window_insertKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (exclude_keyinput(e.Key)) return;
                if (e.IsRepeat) { return; }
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
                    Attention_window winAttention = new Attention_window("", 4);
                    winAttention.Owner = this;
                    bg_mask_Rectangle.Visibility = Visibility.Visible;
                    winAttention.ShowDialog();
                    bg_mask_Rectangle.Visibility = Visibility.Hidden;
                    return;
                }
                else
                {
                    keycount++;
                }
                // The first captured insert-mode event gets no delay entry, just as in the append
                // handlers.
                if (first == true)
                {
                    first = false;
                    dataItem firKey = new dataItem();
                    if ((int)e.SystemKey != 0)
                    {
                        firKey.setState("up", (e.SystemKey).ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                    }
                    else
                    {
                        firKey.setState("up", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                    }
                    firKey.setDeleteBTag(firKey);
                    firKey.ExecuteMethod += this.ParentWPF_method;
                    listBoxView.Items.Insert(insertCount, firKey);
                    insertCount++;
                    listBoxView.SelectedIndex = insertCount;
                    listBoxView.ScrollIntoView(firKey);
                    lastTime = System.Environment.TickCount;
                    e.Handled = true;
                }
                else
                {
                    dataItem dataDelay = new dataItem();
                    if ((int)Application.Current.Properties["radioState"] == 1)
                    {
                        dataDelay.setState("delay", (System.Environment.TickCount - lastTime).ToString(), (System.Environment.TickCount - lastTime).ToString());
                        dataDelay.setDeleteBTag(dataDelay);
                        dataDelay.ExecuteMethod += this.ParentWPF_method;
                        listBoxView.Items.Insert(insertCount, dataDelay);
                        insertCount++;
                        listBoxView.SelectedIndex = insertCount;
                        listBoxView.ScrollIntoView(dataDelay);
                    }
                    else if ((int)Application.Current.Properties["radioState"] == 2)
                    {
                        dataDelay.setState("delay", delayTime.Text, delayTime.Text);
                        dataDelay.setDeleteBTag(dataDelay);
                        dataDelay.ExecuteMethod += this.ParentWPF_method;
                        listBoxView.Items.Insert(insertCount, dataDelay);
                        insertCount++;
                        listBoxView.SelectedIndex = insertCount;
                        listBoxView.ScrollIntoView(dataDelay);
                    }
                    // lastTime is reset both before and after the key entry, so the next gap is
                    // measured from the end of this release.
                    lastTime = System.Environment.TickCount;
                    dataItem keyTemp = new dataItem();
                    if ((int)e.SystemKey != 0)
                    {
                        keyTemp.setState("up", (e.SystemKey).ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                    }
                    else
                    {
                        keyTemp.setState("up", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                    }
                    keyTemp.setDeleteBTag(keyTemp);
                    keyTemp.ExecuteMethod += this.ParentWPF_method;
                    listBoxView.Items.Insert(insertCount, keyTemp);
                    insertCount++;
                    listBoxView.SelectedIndex = insertCount;
                    listBoxView.ScrollIntoView(keyTemp);
                    lastTime = System.Environment.TickCount;
                    e.Handled = true;
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Single-key capture: it builds a matching down and up pair for one key press. It
        /// unsubscribes itself as its very first step, so only one event is taken. Even an
        /// auto-repeat event ends the capture, and it returns without adding anything.
        /// </summary>
        private void Window_singleKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                funcWindow.KeyDown -= Window_singleKeyDown;
                if (e.IsRepeat) { return; }
                dataItem firKey = new dataItem();
                if ((int)e.SystemKey != 0)
                {
                    firKey.setState("down", (e.SystemKey).ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                }
                else
                {
                    firKey.setState("down", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                }
                firKey.setDeleteBTag(firKey);
                firKey.ExecuteMethod += this.ParentWPF_method;
                dataItem keyTemp = new dataItem();
                if ((int)e.SystemKey != 0)
                {
                    keyTemp.setState("up", (e.SystemKey).ToString(), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.SystemKey), 16));
                }
                else
                {
                    keyTemp.setState("up", key_mapping(e.Key), "0x" + Convert.ToString(KeyInterop.VirtualKeyFromKey(e.Key), 16));
                }
                keyTemp.setDeleteBTag(keyTemp);
                keyTemp.ExecuteMethod += this.ParentWPF_method;
                // SelectedIndex of -1 means nothing is selected, so the pair is appended and the
                // up entry ends up selected.
                if (listBoxView.SelectedIndex == -1)
                {
                    listBoxView.Items.Add(firKey);
                    listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                    listBoxView.ScrollIntoView(firKey);
                    listBoxView.Items.Add(keyTemp);
                    listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                    listBoxView.ScrollIntoView(keyTemp);
                }
                else
                {
                    // Inserting after the selected item leaves its index unchanged, so the pair
                    // lands directly below it. For example, with index 2 selected, the down entry
                    // goes to 3 and the up entry to 4.
                    listBoxView.Items.Insert(listBoxView.SelectedIndex + 1, firKey);
                    listBoxView.Items.Insert(listBoxView.SelectedIndex + 2, keyTemp);
                }
                // SubWriteThread runs on a new thread, so this key handler returns at once.
                Thread thread = new Thread(SubWriteThread);
                thread.Start();
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Shows colour group groupIndex, which runs from 1 to 3, and its neighbours. Up is the
        /// next group and wraps from 3 to 1; down is the previous group and wraps from 1 to 3. For
        /// example, groupIndex 3 gives up = 1 and down = 2, and groupIndex 1 gives up = 2 and down
        /// = 3.
        /// </summary>
        private void UpdateMainGroup(int color)
        {
            try
            {
                int up = (groupIndex + 1) > 3 ? 1 : (groupIndex + 1),
                    down = (groupIndex - 1) < 1 ? 3 : (groupIndex - 1);
                // Image files are named "mp" plus the group number plus ".png"; the small image
                // uses the "min_mp" prefix.
                this.UpdateImage(img_up, "mp" + up + ".png");
                this.UpdateImage(img_down, "mp" + down + ".png");
                this.UpdateImage(img_center, "mp" + groupIndex + ".png");
                this.UpdateImage(Mimg, "min_mp" + groupIndex + ".png");
                // Exactly one of r, p and o is made visible. Any groupIndex other than 1 or 2
                // takes the last branch and shows "orangeName".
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

                // The color argument is stored as "currentGroup" as given; it is not derived from
                // groupIndex.
                Application.Current.Properties["currentGroup"] = color;

            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Starts a new recording, which replaces the selected macro's entries.
        /// </summary>
        private void recording_start_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Boolean isGO = true;
                // The Clear_history confirmation appears only if the list already has entries, the
                // Setting_HistoryRemind registry value exists, and TsDotNetLib.Registry.CheckLM
                // with 0 returns 0. In every other case recording starts without asking.
                if (listBoxView.Items.Count > 0 &&
                    TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense\\" + "setting", "Setting_HistoryRemind") &&
                    TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\" + "setting", "Setting_HistoryRemind", (uint)0) == 0)
                {
                    bg_mask_Rectangle.Visibility = Visibility.Visible;
                    Clear_history winAttention = new Clear_history();
                    winAttention.Owner = this;
                    winAttention.ShowDialog();
                    bg_mask_Rectangle.Visibility = Visibility.Hidden;
                    // If the dialog is not accepted, isGO is false and nothing changes.
                    isGO = winAttention.DialogResult.Value;
                }
                if (isGO == true) {
                    // An empty delay box is set to "0", so fixed-delay parsing in Window_KeyUp
                    // gets a number.
                    if (delayTime.Text == "") { delayTime.Text = "0"; }
                    keycount = 0;
                    // With no macro selected, only keycount is reset; the list and the handlers
                    // are left untouched.
                    if (selectBox.SelectedItem == null) { return; }
                    this.listBoxView.Items.Clear();
                    recording_start_Button.Visibility = System.Windows.Visibility.Collapsed;
                    recording_stop_Button.Visibility = System.Windows.Visibility.Visible;
                    // These subscriptions are balanced by the removals in
                    // recording_stop_Button_Click.
                    funcWindow.KeyDown += Window_KeyDown;
                    funcWindow.KeyUp += Window_KeyUp;
                    recording_animate.Visibility = Visibility.Visible;
                    recording_animate.Start();
                    // Disables editing, navigation and window buttons so the recorded macro cannot
                    // be changed or left mid-recording.
                    record_onoff(false);
                    logo.Focus();//this focus is just for avoid the enter be trigger the space.(it will make space function lose when you click space)
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Ends recording, or insert mode when insertCount is nonzero. It detaches the capture
        /// handlers, resets first and lastTime so the next capture starts fresh, re-enables the
        /// controls, then starts the save and write threads. In C#, removing a handler that is not
        /// subscribed does nothing, so detaching both sets is harmless.
        /// </summary>
        private void recording_stop_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                keycount = 0;
                // With no macro selected, only keycount is reset and the method returns early.
                if (selectBox.SelectedItem == null) { return; }
                if (insertCount != 0)
                {
                    insertCount = 0;
                    funcWindow.KeyDown -= Window_insertKeyDown;
                    funcWindow.KeyUp -= Window_insertKeyUp;
                }
                recording_start_Button.Visibility = System.Windows.Visibility.Visible;
                recording_stop_Button.Visibility = System.Windows.Visibility.Collapsed;
                funcWindow.KeyDown -= Window_KeyDown;
                funcWindow.KeyUp -= Window_KeyUp;
                lastTime = 0;
                // Setting first makes the next captured event start without a delay entry.
                first = true;
                record_onoff(true);
                recording_animate.Visibility = Visibility.Collapsed;
                recording_animate.Stop();
                listBoxView.Focus();
                recording_save_Rectangle.Visibility = Visibility.Visible;//start save animation
                Thread subSaveThread = new Thread(SubSaveThread);
                subSaveThread.Start();
                Thread subWriteThread = new Thread(SubWriteThread);
                subWriteThread.Start();
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Turns the editing controls on when check is true and off when false; recording calls it
        /// with false and stopping calls it with true.
        /// </summary>
        private void record_onoff(Boolean check)
        {
            try
            {
                this.selectBox.IsEnabled = check;
                // Reads the selected profile so deleteProfile can stay disabled for the profile
                // named Default_content_name, even when the other controls are re-enabled.
                ListBoxItem select_macro = ((ListBoxItem)this.profileList.Items[this.profileList.SelectedIndex]);
                if (check == true)
                {
                    if (select_macro.Content.ToString() == Default_content_name)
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

                if (check == true)
                {
                    // When fixed delay is chosen, fixDelayR_Checked is reused to restore the delay
                    // box state. Otherwise delayTime stays disabled because it is only used in
                    // fixed mode.
                    if (fixDelayR.IsChecked.Value)
                    {
                        fixDelayR_Checked(null, null);
                    }
                    else
                    {
                        delayTime.IsEnabled = false;
                    }
                }
                else
                {
                    delayTime.IsEnabled = false;
                }

                this.listBoxView.IsEnabled = check;
                this.profileList.IsEnabled = check;
                this.newProfile.IsEnabled = check;
                this.profileOption.IsEnabled = check;
                this.insertKey.IsEnabled = check;
                this.insertDelay.IsEnabled = check;
                this.returnMainB.IsEnabled = check;

                // Assign and Light
                this.recordDelayR.IsEnabled = check;
                this.fixDelayR.IsEnabled = check;
                this.noDelayR.IsEnabled = check;
                assignPage.IsEnabled = check;
                lightPage.IsEnabled = check;
                Animate_Close_Button.IsEnabled = check;
                Animate_Minimize_Button.IsEnabled = check;
                Animate_Setting_Button.IsEnabled = check;
                rename_macro_Button.IsEnabled = check;
                delete_macro_Button.IsEnabled = check;

            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Responds to a change of selected macro. Index -1 disables the macro controls and resets
        /// the delay to a fixed "0". Index 0 opens the new-macro popup, and any other index loads
        /// that macro's file into listBoxView.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (selectBox.SelectedIndex == -1)
                {
                    delayTime.Text = "0";
                    fixDelayR.IsChecked = true;
                    this.recording_start_Button.IsEnabled = false;
                    this.recording_stop_Button.IsEnabled = false;
                    insertKey.IsEnabled = false;
                    insertDelay.IsEnabled = false;
                    delayTime.IsEnabled = false;
                    this.listBoxView.IsEnabled = false;

                    // Assign and Light
                    this.recordDelayR.IsEnabled = false;
                    this.fixDelayR.IsEnabled = false;
                    this.noDelayR.IsEnabled = false;
                    this.rename_macro_Button.IsEnabled = false;
                    this.delete_macro_Button.IsEnabled = false;
                    // select_macro_rename is set just before the code below forces index -1 after
                    // a cancelled popup. That re-entry runs Combobox_Delay_ReText on a thread,
                    // clears the flag and returns before the list is cleared.
                    if (select_macro_rename == true)
                    {
                        // Start() is called without an argument, so the ParameterizedThreadStart
                        // target receives null.
                        Thread thead = new Thread(new ParameterizedThreadStart(Combobox_Delay_ReText));
                        thead.Start();
                        select_macro_rename = false;
                        return;
                    }
                }
                // The list is cleared before reloading so entries from the previously selected
                // macro do not remain.
                this.listBoxView.Items.Clear();
                if (selectBox.SelectedItem == null) { return; }
                if (selectBox.SelectedIndex >= 0)
                {
                    this.recording_start_Button.IsEnabled = true;
                    this.recording_stop_Button.IsEnabled = true;
                    insertKey.IsEnabled = true;
                    insertDelay.IsEnabled = true;
                    if (fixDelayR.IsChecked.Value == true)
                    {
                        fixDelayR_Checked(null, null);
                    }
                    this.listBoxView.IsEnabled = true;

                    // Assign & Light
                    this.recordDelayR.IsEnabled = true;
                    this.fixDelayR.IsEnabled = true;
                    this.noDelayR.IsEnabled = true;
                    this.rename_macro_Button.IsEnabled = true;
                    this.delete_macro_Button.IsEnabled = true;
                }
                // Index 0 is the new-macro entry. Accepting the popup passes the entered name to
                // newMacroFunc. Cancelling sets index -1, which raises this handler again and
                // takes the -1 branch above.
                if (selectBox.SelectedIndex == 0)
                {
                    bg_mask_Rectangle.Visibility = Visibility.Visible;
                    Popup_New_Hotkey_Profile popup = new Popup_New_Hotkey_Profile(selectBox.Tag.ToString(), 1, "");
                    popup.Owner = this;
                    popup.ShowDialog();
                    bg_mask_Rectangle.Visibility = Visibility.Hidden;
                    if (popup.DialogResult.Value == true)
                    {
                        this.newMacroFunc(popup.GetNewPorfileName());
                    }
                    else
                    {
                        this.select_macro_rename = true;
                        selectBox.SelectedIndex = -1;
                    }
                }
                else
                {
                    // subReadThread only queues readMacroKey on the dispatcher, so the file is
                    // read on the UI thread after this handler returns.
                    Thread subComboBoxThread = new Thread(subReadThread);
                    subComboBoxThread.Start();
                }
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// WPF controls may only be changed on their own thread, so the load is queued on this
        /// window's Dispatcher. readMacroKey does not use the "content" string.
        /// </summary>
        private void subReadThread()
        {
            try
            {
                this.Dispatcher.BeginInvoke(new ThreadsSynchronizationReader(readMacroKey), "content");
            }
            catch (Exception ex) { }
        }

        // Write appended to read for ComboBoxItem variable to display keys on the //  Right-Box(listView).
        private void readMacroKey(String yy)
        {
            // Loads the file at selectBox.Tag plus the item text plus ".xml", so Tag must end with
            // a path separator. Every KEYVALUE element in the document becomes an entry. For
            // "down" and "up", the inner text is a hex virtual-key code: Convert.ToInt32 accepts
            // the "0x" prefix, so "0x41" becomes 65 and is shown as "A". Delay text is used as-is.
            // Unknown states are skipped, and a missing state attribute throws, which stops the
            // load.
            try
            {
                ComboBoxItem ap = (ComboBoxItem)selectBox.SelectedItem;
                XmlDocument mainXML = new XmlDocument();
                mainXML.Load((string)selectBox.Tag + (string)ap.Content + ".xml");
                XmlNodeList nodeList = mainXML.SelectNodes("//KEYVALUE");
                foreach (XmlNode node in nodeList)
                {
                    dataItem keys2 = new dataItem();
                    string state = node.Attributes.GetNamedItem("state").Value;
                    string name = node.InnerText;
                    switch (state)
                    {
                        case "down":
                            dataItem keyDown = new dataItem();
                            // Loaded entries also get focus and mouse-capture handlers wired to
                            // listboxViewItems_GotFocus and listboxViewItems_LostFocus.
                            keyDown.Focusable = true;
                            keyDown.GotMouseCapture += this.listboxViewItems_GotFocus;
                            keyDown.LostMouseCapture += this.listboxViewItems_LostFocus;
                            keyDown.setState("down", KeyInterop.KeyFromVirtualKey(Convert.ToInt32(name, 16)).ToString(), name);
                            keyDown.setDeleteBTag(keyDown);
                            keyDown.ExecuteMethod += this.ParentWPF_method;
                            listBoxView.Items.Add(keyDown);
                            break;
                        case "up":
                            dataItem keyUp = new dataItem();
                            keyUp.Focusable = true;
                            keyUp.GotMouseCapture += this.listboxViewItems_GotFocus;
                            keyUp.LostMouseCapture += this.listboxViewItems_LostFocus;
                            keyUp.setState("up", KeyInterop.KeyFromVirtualKey(Convert.ToInt32(name, 16)).ToString(), name);
                            keyUp.setDeleteBTag(keyUp);
                            keyUp.ExecuteMethod += this.ParentWPF_method;
                            listBoxView.Items.Add(keyUp);
                            break;
                        case "delay":
                            dataItem keyDelay = new dataItem();
                            keyDelay.Focusable = true;
                            keyDelay.GotMouseCapture += this.listboxViewItems_GotFocus;
                            keyDelay.LostMouseCapture += this.listboxViewItems_LostFocus;
                            keyDelay.setState("delay", name, name);
                            keyDelay.setDeleteBTag(keyDelay);
                            keyDelay.ExecuteMethod += this.ParentWPF_method;
                            listBoxView.Items.Add(keyDelay);
                            break;
                    }
                }
            }
            catch (Exception ex) { }
        }

        // deal with the situation of rename the content of the combobox when it is selected 
        private void selectBox_KeyDown(object sender, KeyEventArgs e)
        {
            // The focused element is cast to TextBox, which is the editable text part of
            // selectBox. On Return, the macro file is renamed only if the new name differs
            // ignoring case. For example, "Macro1" to "MACRO1" keeps the file and only changes the
            // displayed text. Directory.Move also renames files, and it throws if the target
            // already exists; in that case the item text is not updated.
            try
            {
                comboBoxText = (TextBox)Keyboard.FocusedElement;
                comboBoxText.LostKeyboardFocus -= this.edited_LostKeyboardFocus;
                comboBoxText.LostKeyboardFocus += this.edited_LostKeyboardFocus;
                if (e.Key == Key.Return)
                {
                    selectBox.IsEditable = false;
                    ComboBoxItem ap = (ComboBoxItem)selectBox.Items[comboBoxSelectIndex];
                    if (String.Compare(ap.Content.ToString(), comboBoxText.Text, true) != 0)  //input is not the same...
                    {
                        Directory.Move((string)selectBox.Tag + (string)ap.Content + ".xml", (string)selectBox.Tag + comboBoxText.Text + ".xml");
                    }
                    rename_button_func((string)ap.Content, comboBoxText.Text);
                    ap.Content = comboBoxText.Text;
                    selectBox.SelectedIndex = comboBoxSelectIndex;
                }
            }
            catch (Exception ex) { }
        }

        // deal with the rename of closing the combobox when the mouse hover is over _the press button _a aerea and click it.
        private void selectBox_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // Moves keyboard focus from the ComboBox into the first TextBox in its visual tree. It
            // then attaches selectBoxText_LostFocus so leaving that box commits the rename. A
            // template with no TextBox leaves focus unchanged.
            try
            {
                ComboBox cb = (ComboBox)sender;
                TextBox tt = null;
                foreach (TextBox obj in FindVisualChildren<TextBox>(cb))
                {
                    tt = obj;
                    break;
                }
                if (tt != null)
                {
                    Keyboard.Focus(tt);
                    tt.LostKeyboardFocus -= this.selectBoxText_LostFocus;
                    tt.LostKeyboardFocus += this.selectBoxText_LostFocus;
                }
            }
            catch (Exception ex) { }
        }

        // deal with the event of changing the focus of the TextBox to another focus.
        private void selectBoxText_LostFocus(object sender, RoutedEventArgs e)
        {
            // Commits the rename when the edit box loses focus, using the same case-insensitive
            // comparison and file move as selectBox_KeyDown.
            try
            {
                selectBox.IsEditable = false;
                TextBox comboxTextBox = (TextBox)sender;
                ComboBoxItem selectedItem = (ComboBoxItem)selectBox.Items[comboBoxSelectIndex];
                if (String.Compare(selectedItem.Content.ToString(), comboxTextBox.Text, true) != 0)  //input is not the same...
                {
                    Directory.Move((string)selectBox.Tag + (string)selectedItem.Content + ".xml", (string)selectBox.Tag + comboxTextBox.Text + ".xml");
                }
                rename_button_func((string)selectedItem.Content, comboxTextBox.Text);
                selectedItem.Content = comboxTextBox.Text;
                selectBox.SelectedIndex = comboBoxSelectIndex;
                // A non-empty tempLoc names a key assignment that is waiting for this macro. Every
                // KEY element in Main.xml whose name equals tempLoc gets the macro name, the
                // localized macro type text and a path under macroKeyPool. The file is then saved
                // and setRegeditKey is called.
                if (tempLoc != string.Empty)
                {
                    setLabel(tempLoc, selectedItem.Content.ToString(), Startup.langRd["KUI_TAB_MACRO"].ToString(), Application.Current.Properties["currentProfilePath"] + "\\macroKeyPool\\" + selectedItem.Content);
                    XmlDocument doc = new XmlDocument();
                    doc.Load(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                    XmlNodeList nodeList = doc.SelectNodes("//KEY");
                    foreach (XmlNode node in nodeList)
                    {
                        XmlElement element = (XmlElement)node;
                        if (element.GetAttribute("name").Equals(tempLoc))
                        {
                            element.SetAttribute("userDefineName", selectedItem.Content.ToString());
                            element.SetAttribute("type", Startup.langRd["KUI_TAB_MACRO"].ToString());
                            element.SetAttribute("path", Application.Current.Properties["currentProfilePath"] + "\\macroKeyPool\\" + selectedItem.Content);
                        }
                    }
                    doc.Save(Application.Current.Properties["currentProfilePath"] + "\\" + "Main.xml");
                    setRegeditKey();
                    // Clearing tempLoc means the assignment is written once; later focus losses
                    // only rename.
                    tempLoc = string.Empty;
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Commits the rename like selectBoxText_LostFocus but never updates assignments, and it
        /// turns editing off only after reselecting the item.
        /// </summary>
        private void edited_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox comboxTextBox = (TextBox)sender;
                ComboBoxItem selectedItem = (ComboBoxItem)selectBox.Items[comboBoxSelectIndex];
                if (String.Compare(selectedItem.Content.ToString(), comboxTextBox.Text, true) != 0)  //input is not the same...
                {
                    Directory.Move((string)selectBox.Tag + (string)selectedItem.Content + ".xml", (string)selectBox.Tag + comboxTextBox.Text + ".xml");
                }
                rename_button_func((string)selectedItem.Content, comboxTextBox.Text);
                selectedItem.Content = comboxTextBox.Text;
                selectBox.SelectedIndex = comboBoxSelectIndex;
                selectBox.IsEditable = false;
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Same commit as edited_LostFocus. selectBox_KeyDown attaches this one to the edit
        /// TextBox, so it runs when keyboard focus leaves the box.
        /// </summary>
        private void edited_LostKeyboardFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox comboxTextBox = (TextBox)sender;
                ComboBoxItem selectedItem = (ComboBoxItem)selectBox.Items[comboBoxSelectIndex];
                if (String.Compare(selectedItem.Content.ToString(), comboxTextBox.Text, true) != 0)  //input is not the same...
                {
                    Directory.Move((string)selectBox.Tag + (string)selectedItem.Content + ".xml", (string)selectBox.Tag + comboxTextBox.Text + ".xml");
                }
                rename_button_func((string)selectedItem.Content, comboxTextBox.Text);
                selectedItem.Content = comboxTextBox.Text;
                selectBox.SelectedIndex = comboBoxSelectIndex;
                selectBox.IsEditable = false;
            }
            catch (Exception ex) { }
        }
    }
}
