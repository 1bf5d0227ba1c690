/*
 * Implements the main window's code-behind: the macro list, the profile picker, four keyboard
 * backlight zone switches, and the live temperature, fan and CPU frequency readouts. A zone switch
 * updates its own UI first, then writes the zone flag to the current profile's Main.xml and the
 * registry, then rebuilds all four zones into one array and sends it to the service through a
 * named pipe. Loading the window reads the registry for the temperature unit, first-launch state,
 * recent colours and RGB support, then starts a background task. Every five seconds that task
 * queries services over named pipes and posts the results to the UI thread. Closing the window
 * cancels the task through the shared token source. The two window messages handled in WndProc let
 * other processes trigger a backlight refresh or add a new macro.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using Microsoft.Win32;
using TsDotNetLib;
using static PredatorSense.CommonFunction;
using static PredatorSense.Win32API;
using static TsDotNetLib.RunCmd;

namespace PredatorSense
{
    /// <summary>
    /// MainUI.xaml 的互動邏輯
    /// </summary>
    public partial class HotKeyUI : Window
    {
        /// <summary>
        /// Adds an entry to the macro list right after the selected row, or at the end when nothing
        /// is selected. For example, with row 2 selected the new item goes in at index 3 and
        /// becomes the selection. Recording is switched off and both recording buttons are disabled
        /// first, so a time entry is never inserted while keys are still being recorded. The item's
        /// delete tag and oldValue are set, and its two events are wired to this window's handlers,
        /// before it is added. That way the item can report edits and removals as soon as it
        /// appears.
        /// </summary>
        public void insertTimeFunc(string oldTime)
        {
            try
            {
                record_onoff(false);
                recording_start_Button.IsEnabled = false;
                recording_stop_Button.IsEnabled = false;

                listBoxView.IsEnabled = true;
                dataItem newItem = new dataItem(0);
                newItem.keyin.Text = oldTime;
                newItem.setDeleteBTag(newItem);
                newItem.oldValue = oldTime;
                newItem.ExecuteMethod += new EventHandler(ParentWPF_method);
                newItem.ExecuteMethod_callBackreWrite += new EventHandler(callback_rewriteXML);
                if (listBoxView.SelectedIndex == -1)
                {
                    listBoxView.Items.Add(newItem);
                    listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
                }
                else
                {
                    listBoxView.Items.Insert((listBoxView.SelectedIndex + 1), newItem);
                    listBoxView.SelectedIndex = (listBoxView.SelectedIndex + 1);
                }
                listBoxView.ScrollIntoView(newItem);
                newItem.Focus();

                //delay for select item removing highlight.
                new Thread(new ParameterizedThreadStart(ListViewItemDelayFocus)).Start(listBoxView.SelectedItem);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Runs on a worker thread, so CheckAccess is false here and the focus change always goes
        /// through Dispatcher.Invoke. The 100 ms sleep lets the list finish its own selection
        /// handling before the item's text box takes focus.
        /// </summary>
        private void ListViewItemDelayFocus(object data)
        {
            try
            {
                dataItem selectData = (dataItem)data;
                Thread.Sleep(100);
                if (Dispatcher.CheckAccess())
                {
                    selectData.keyin.Focus();
                }
                else
                {
                    Dispatcher.Invoke(() =>
                    {
                        selectData.keyin.Focus();
                    });
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Restores the combo box text to Select_macro 100 ms after being started on a worker
        /// thread. Invoke is required because WPF controls may only be touched on the dispatcher
        /// thread.
        /// </summary>
        private void Combobox_Delay_ReText(object data)
        {
            try
            {
                Thread.Sleep(100);
                Dispatcher.Invoke(() =>
                {
                    selectBox.Text = Select_macro;
                });
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Saves one zone flag only while the registry value KBBackLight_State equals 1 and a
        /// current profile path has been set. It writes "1" or "0" into the attribute named by
        /// light on the ROOT/light node of the profile's Main.xml, then writes the same flag as a
        /// DWORD under light_setting. The XML file is saved before the registry is written, so a
        /// failure while saving leaves the registry value unchanged.
        /// </summary>
        private void SaveXmlKBBL(CheckBox Item, string light)
        {
            try
            {
                if (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense", "KBBackLight_State") == 1)
                {
                    if (System.Windows.Application.Current.Properties["currentProfilePath"] == null)
                    {
                        return;
                    }
                    XmlDocument doc = new XmlDocument();
                    // With a null resolver, Load resolves no external DTDs or entities referenced
                    // by the profile file.
                    doc.XmlResolver = null;
                    doc.Load(System.Windows.Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                    XmlNode n = doc.SelectSingleNode("ROOT/light");
                    if (n == null)
                    {
                        return;
                    }
                    XmlElement ele_volume = (XmlElement)n;
                    // The attribute named by light must already exist on the node. If it does not,
                    // the null node throws when its Value is set, and the catch ends the method
                    // before the file or the registry is written.
                    XmlAttribute a = ele_volume.GetAttributeNode(light);
                    if (Item.IsChecked.Value)
                    {
                        a.Value = "1";
                    }
                    else
                    {
                        a.Value = "0";
                    }
                    doc.Save(System.Windows.Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                    uint enable = (uint)((Item.IsChecked.Value) ? 1 : 0);
                    TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", light, enable);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// The four zone switches share one pattern, and each Checked/Unchecked pair differs only
        /// in its zone letter and its attribute name, light1 to light4. The UI is updated first,
        /// then the flag is persisted, then setKBBL pushes all four zones at once. IsChecked
        /// already holds the new state when these events fire, so both the save and the hardware
        /// array see the switch's new value.
        /// </summary>
        private void onOffA_Checked(Object sender, RoutedEventArgs e)
        {
            try
            {

                lightA.Visibility = Visibility.Visible;

                onOffA_Color_Button.IsEnabled = true;
                UpdateImage(onOffA, "btn_switch_bg_on.png");
                     
                
                SaveXmlKBBL((CheckBox)sender, "light1");
                
                
                setKBBL();

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Unchecking collapses the zone's highlight and disables its colour button, so a colour
        /// cannot be picked for a zone that is off.
        /// </summary>
        private void onOffA_Unchecked(Object sender, RoutedEventArgs e)
        {
            try
            {

                lightA.Visibility = Visibility.Collapsed;

                onOffA_Color_Button.IsEnabled = false;
                UpdateImage(onOffA, "btn_switch_bg_off.png");

                SaveXmlKBBL((CheckBox)sender, "light1");

                setKBBL();


            }
            catch (Exception ex)
            {
            }
        }

        private void onOffB_Checked(Object sender, RoutedEventArgs e)
        {
            try
            {
                lightB.Visibility = Visibility.Visible;

                onOffB_Color_Button.IsEnabled = true;
                UpdateImage(onOffB, "btn_switch_bg_on.png");

                SaveXmlKBBL((CheckBox)sender, "light2");

                setKBBL();



            }
            catch (Exception ex)
            {
            }
        }

        private void onOffB_Unchecked(Object sender, RoutedEventArgs e)
        {
            try
            {

                lightB.Visibility = Visibility.Collapsed;

                onOffB_Color_Button.IsEnabled = false;
                UpdateImage(onOffB, "btn_switch_bg_off.png");

                SaveXmlKBBL((CheckBox)sender, "light2");

                setKBBL();


            }
            catch (Exception ex)
            {
            }
        }

        private void onOffC_Checked(Object sender, RoutedEventArgs e)
        {
            try
            {
                lightC.Visibility = Visibility.Visible;

                onOffC_Color_Button.IsEnabled = true;
                UpdateImage(onOffC, "btn_switch_bg_on.png");

                SaveXmlKBBL((CheckBox)sender, "light3");

                setKBBL();

            }
            catch (Exception ex)
            {
            }
        }

        private void onOffC_Unchecked(Object sender, RoutedEventArgs e)
        {
            try
            {

                lightC.Visibility = Visibility.Collapsed;

                onOffC_Color_Button.IsEnabled = false;
                UpdateImage(onOffC, "btn_switch_bg_off.png");

                SaveXmlKBBL((CheckBox)sender, "light3");

                setKBBL();
            }
            catch (Exception ex)
            {
            }
        }

        private void onOffD_Checked(Object sender, RoutedEventArgs e)
        {
            try
            {
                lightD.Visibility = Visibility.Visible;

                onOffD_Color_Button.IsEnabled = true;
                UpdateImage(onOffD, "btn_switch_bg_on.png");

                SaveXmlKBBL((CheckBox)sender, "light4");

                setKBBL();

            }
            catch (Exception ex)
            {
            }
        }

        private void onOffD_Unchecked(Object sender, RoutedEventArgs e)
        {
            try
            {

                lightD.Visibility = Visibility.Collapsed;

                onOffD_Color_Button.IsEnabled = false;
                UpdateImage(onOffD, "btn_switch_bg_off.png");

                SaveXmlKBBL((CheckBox)sender, "light4");

                setKBBL();


            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds the 16-value payload in zone order A, B, C, D, with four values per zone. Each
        /// zone gives its on/off flag (1 or 0) followed by its R, G and B components, each reduced
        /// by 0x80. For example, the default red #B40000 gives R = 0xB4 - 0x80 = 180 - 128 = 52.
        /// The default blue #0053E3 for zone D gives B = 227 - 128 = 99. The colours are read from
        /// the KB_Color_Line fields, so those must be set (see funcWindow_Loaded) before any switch
        /// is toggled. setKBBL(ulong) takes the four on/off flags packed as selectedProfileItemFocus
        /// packs them: zone A to D in bits 40 to 43, with 8 in the low byte.
        /// </summary>
        private async void setKBBL()
        {

            ulong[] intput = new ulong[]{
                  (onOffA.IsChecked == true)?(uint)1:(uint)0,
                  (uint)(KB_Color_Line_A.R-0x80),(uint)(KB_Color_Line_A.G-0x80), (uint)(KB_Color_Line_A.B-0x80),//RGB A
               	  (onOffB.IsChecked == true)?(uint)1:(uint)0,
                  (uint)(KB_Color_Line_B.R-0x80), (uint)(KB_Color_Line_B.G-0x80), (uint)(KB_Color_Line_B.B-0x80),//RGB B
               	  (onOffC.IsChecked == true)?(uint)1:(uint)0,
                  (uint)(KB_Color_Line_C.R-0x80), (uint)(KB_Color_Line_C.G-0x80), (uint)(KB_Color_Line_C.B-0x80),//RGB C
                  (onOffD.IsChecked == true)?(uint)1:(uint)0,
                  (uint)(KB_Color_Line_D.R-0x80), (uint)(KB_Color_Line_D.G-0x80), (uint)(KB_Color_Line_D.B-0x80),//RGB D
             };

            setKBBL((intput[0] | intput[4] << 1 | intput[8] << 2 | intput[12] << 3) << 40 | 8);


        }

        /// <summary>
        /// Sends backlight data to the service named by ite_oc_service_name in a fixed sequence. It
        /// stops any running instance with CMD_CLOSE and waits until the service reports Stopped.
        /// It then relaunches the executable elevated with "-next", retries the pipe connection
        /// until it succeeds (five times at most), sends CMD_SET_KBBL, logs the reply and closes the service again. No
        /// await comes before the final delay, so every wait and retry loop here runs on the
        /// calling thread.
        /// </summary>
        private async void setKBBL(ulong intput)
        {
            
                
            try
            {                   
                    if (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense", "KBBackLight_State") == 1)
                    {
                        
                            if (System.Windows.Application.Current.Properties["currentProfilePath"] == null)
                            {
                                return;
                            }

                            // This first controller is only used for a Status check before the
                            // close command is sent.
                            ServiceController sc = new ServiceController(ite_oc_service_name);

                            sc.Close();

                            try
                            {
                                //ite_OC_service.exe check
                            
                                if (sc.Status == ServiceControllerStatus.Running) {

                                    //close ite_OC_service.exe
                                    NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", sPipeName, PipeDirection.InOut);
                                    pipeClient.Connect(3000);
                                    IPCMethods.SendCommandByNamedPipe(pipeClient, IPCMethods.IPCCMD_TYPE.CMD_CLOSE);
                                    pipeClient.WaitForPipeDrain();
                                    pipeClient.Close();
                                }
                            }
                            catch (Exception e)
                            {
                            }

                            
                        // Polls every 200 ms and leaves only once the service reports Stopped. A
                        // fresh ServiceController is created on each pass so that Status reflects
                        // the current state.
                        while (true)
                        {
                            sc = new ServiceController(ite_oc_service_name);

                            if (sc.Status != ServiceControllerStatus.Stopped)
                            {
                                Debug.Print("1111111"); Thread.Sleep(200);
                            }
                            else
                            {
                                sc.Close();
                                break;
                            }
                        }
                     
                        // The path is resolved one directory above the application's base
                        // directory. The "runas" verb requests elevation for the launched process.
                        TsDotNetLib.RunCmd.ShellExecute(IntPtr.Zero, "runas", System.AppDomain.CurrentDomain.BaseDirectory + @"\..\ite_OC_service.exe", "-next", null, (int)ProcessWindowStyle.Normal);

                  
                            NamedPipeClientStream pipeClient_kb;
                            // Retries every 200 ms while the relaunched service is still starting,
                            // five times at most; the fifth failure ends the update. Only a
                            // connection that reports IsConnected leaves the loop.
                            for (int attempt = 1; ; attempt++)
                            {
                                try
                                {
                                    pipeClient_kb= new NamedPipeClientStream(".", sPipeName, PipeDirection.InOut);
                                    
                                    //connect ite_OC_service.exe
                                    pipeClient_kb.Connect(3000);                              

                                    if (pipeClient_kb.IsConnected == true)
                                    {
                                        break;
                                    }                                        
                                }
                                catch (Exception ee)
                                {
                                    
                                    System.Diagnostics.Debug.Print(ee.ToString());
                                    if (attempt == 5)
                                        throw;
                                    Thread.Sleep(200);
                                    continue;
                                }
                            }

                            //Set KB BL command
                            IPCMethods.SendCommandByNamedPipe(pipeClient_kb, IPCMethods.IPCCMD_TYPE.CMD_SET_KBBL, new object[] { intput });

                            // The reply buffer is sized from the payload's marshalled size, and
                            // the bytes read are logged as hex for diagnosis only. Nothing else
                            // reads them.
                            int size = Marshal.SizeOf(intput);
                            byte[] buf = new byte[size];
                            //Create blank buffer
                            pipeClient_kb.WaitForPipeDrain();
                            pipeClient_kb.Read(buf, 0, buf.Length);
                            TsDotNetLib.Log.LogWrite(_log, LogType.INFO, MethodBase.GetCurrentMethod().Name, "Set KBBL buf : " + System.BitConverter.ToString(buf).ToString());

                            // The last payload sent is kept in g_kbbl_data_intput, and the
                            // exception path below stores it the same way.
                            g_kbbl_data_intput = intput;
                            pipeClient_kb.Close();

                            sc = new ServiceController(ite_oc_service_name);

                        // Keeps retrying CMD_CLOSE every 200 ms until one send succeeds, so the
                        // service is closed again after each update.
                        if (sc.Status != ServiceControllerStatus.Stopped)
                        {
                       
                            while (true)
                            {
                                try
                                {
                                    //close ite_OC_service.exe
                                    NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", sPipeName, PipeDirection.InOut);
                                    pipeClient.Connect(3000);
                                    IPCMethods.SendCommandByNamedPipe(pipeClient, IPCMethods.IPCCMD_TYPE.CMD_CLOSE);
                                    pipeClient.WaitForPipeDrain();
                                    pipeClient.Close();
                               
                                    break;

                                }
                                catch (Exception ee)
                                {
                                
                                    System.Diagnostics.Debug.Print(ee.ToString());
                                    Thread.Sleep(200);
                                    continue;
                                }
                            }
                        }


                    }
                    else
                    {
                        return;
                    }
           
            }
            catch (Exception ex)
            {
                // The exception text is matched as a string, so this recovery only runs when the
                // message contains that exact English phrase. Recovery sends CMD_CLOSE and polls
                // every 200 ms until the service is Stopped. It then records the payload and calls
                // the parameterless setKBBL, which rebuilds the array from the current switches
                // and colours and sends it again.
                if (ex.ToString().Contains("The pipe has been ended"))
                {
                    try
                    {
                        ServiceController sc = new ServiceController(ite_oc_service_name);
                        if (sc.Status == ServiceControllerStatus.Running)
                        {
                            //close ite_OC_service.exe
                            NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", sPipeName, PipeDirection.InOut);
                            try
                            {
                                pipeClient.Connect(3000);
                                IPCMethods.SendCommandByNamedPipe(pipeClient, IPCMethods.IPCCMD_TYPE.CMD_CLOSE);
                                pipeClient.WaitForPipeDrain();
                            }
                            finally
                            {
                                pipeClient.Close();
                            }
                        }
                        sc.Close();

                        while (true)
                        {
                            Debug.Print("22222222");
                            sc = new ServiceController(ite_oc_service_name);

                            if (sc.Status != ServiceControllerStatus.Stopped)
                            {
                                sc.Close();
                                Thread.Sleep(200);
                                
                            }else
                            {
                                sc.Close();
                                break;
                            }
                        }

                        g_kbbl_data_intput = intput;
                        setKBBL();
                    }
                    catch (Exception)
                    {
                    }

                }
            }

            await Task.Delay(100);

        }
        /// <summary>
        /// Index 0 of the profile combo stands for creating a new profile. When Select_New_Profile
        /// returns true it has already handled the choice, either by creating a profile or by
        /// cancelling, so nothing more happens here. When it returns false, strX holds the name of
        /// an existing profile. That name becomes the current profile, and its edit view is opened.
        /// </summary>
        private void profileName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                string strX = string.Empty;
                System.Windows.Controls.ComboBox cmbBox = (System.Windows.Controls.ComboBox)sender;

                if (cmbBox.SelectedIndex == 0)
                {
                    if (Select_New_Profile(ref strX))
                        return;

                    System.Windows.Application.Current.Properties["currentProfileName"] = strX;
                    profileName_SelectionChanged_Action(strX);
                    edit_Click(null, null);
                }
                else
                {
                    ListBoxItem tmpX = (ListBoxItem)cmbBox.SelectedItem;
                    // The name is cut from the item's ToString, starting two characters after the
                    // last colon. For example, "System.Windows.Controls.ListBoxItem: Gaming" gives
                    // "Gaming". A name that itself contains ": " would be cut at its own last
                    // colon.
                    string name = profileName.SelectedItem.ToString().Substring(profileName.SelectedItem.ToString().LastIndexOf(":") + 2);
                    System.Windows.Application.Current.Properties["currentProfileName"] = name;
                    profileName_SelectionChanged_Action(tmpX.Content.ToString());
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the new-profile dialog modally behind a visible mask rectangle and hides the mask
        /// afterwards. It returns false when the entered name already exists as a directory under
        /// mainDir, and ref_name then receives that name. It also returns false when an exception
        /// occurs, leaving ref_name as it was. It returns true after creating a new profile or
        /// after the dialog is cancelled, in which case the profile list is reloaded.
        /// </summary>
        private bool Select_New_Profile(ref string ref_name)
        {
            try
            {
                string new_name = string.Empty;

                bg_mask_Rectangle.Visibility = Visibility.Visible;
                Popup_New_Hotkey_Profile newWindows = new Popup_New_Hotkey_Profile(mainDir, 0, "");

                newWindows.Owner = this;
                newWindows.ShowDialog();

                bg_mask_Rectangle.Visibility = Visibility.Hidden;

                if (newWindows.DialogResult.Value)
                {
                    new_name = newWindows.GetNewPorfileName();

                    string profilePath = string.Empty;
                    profilePath = System.IO.Path.Combine(mainDir, new_name);

                    if (System.IO.Directory.Exists(profilePath))
                    {
                        // Names are compared without case, using the text after ": " as in
                        // profileName_SelectionChanged. Setting SelectedIndex raises
                        // SelectionChanged again, and that call goes through the handler's
                        // non-zero branch for the matching profile.
                        for (int i = 0; i < profileName.Items.Count; i++)
                        {
                            if (profileName.Items[i].ToString().Substring(profileName.Items[i].ToString().LastIndexOf(":") + 2).ToLower() == new_name.ToLower())
                            {
                                profileName.SelectedIndex = i;
                                break;
                            }
                        }
                        ref_name = new_name;
                        return false;
                    }
                    else
                    {
                        edit_Click(null, null);
                        CreateNewProfile(new_name, true);
                    }
                }
                else
                {
                    reloadProfileName();
                }
                newWindows.Close();
                return true;

            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Window start-up runs in a fixed order. It registers for events, picks the temperature
        /// unit and paints images. It then starts polling and handles a first launch. Finally it
        /// loads recent colours and sets the backlight colours. Polling begins before the
        /// KB_Color_Line fields are assigned. An exception at any step is swallowed and skips every
        /// later step, including the colour setup.
        /// </summary>
        private void funcWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Get_Gaming_Sys_info(0);
                WMIRegisterEvent();

                mainUI.Visibility = Visibility.Visible;

                // A missing DegreeC value is created as 1, so Celsius is the default. Otherwise
                // only an exact value of 1 selects Celsius, and ReadReg returns 0 for anything it
                // cannot read, which selects Fahrenheit.
                if (!TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense", "DegreeC"))
                {
                    TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense", "DegreeC", 1);
                    _degreeC = true;
                }
                else if (1 == ReadReg("SOFTWARE\\OEM\\PredatorSense", "DegreeC"))
                {
                    _degreeC = true;
                }
                else
                {
                    _degreeC = false;
                }

                if (_degreeC)
                {
                    UpdateImage(btn_DegreeC, "btn_cf_c_on.png");
                    UpdateImage(btn_DegreeF, "btn_cf_f_off.png");
                }
                else
                {
                    UpdateImage(btn_DegreeC, "btn_cf_c_off.png");
                    UpdateImage(btn_DegreeF, "btn_cf_f_on.png");
                }
                CPU_temp_unit.Content = _degreeC ? "˚C" : "˚F";
                SYSTEM_temp_unit.Content = _degreeC ? "˚C" : "˚F";

                UpdateImage(main_bg, "bg.png");
                UpdateImage(title, "title.png");
                UpdateImage(armor, "bg_armor.png");
                UpdateImage(logo, "logo.png");
                UpdateImage(Klogo, "logo.png");
                UpdateImage(heart, "heart.png");

                if (TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense", "Model_Name_1st"))
                {
                    string model_name = TsDotNetLib.Registry.GetStringLM("SOFTWARE\\OEM\\PredatorSense", "Model_Name_1st");
                    // UpdateImage reports whether it could apply the image. A model-specific
                    // picture is tried first, and the fixed fallback image is used when it fails.
                    if (!UpdateImage(nb17, model_name + ".png"))
                    {
                        UpdateImage(nb17, "Predator G9-791.png");
                    }
                }
                else
                {
                    UpdateImage(nb17, "Predator G9-791.png");
                }

                UpdateImage(ic_profile, "ic_profile.png");
                UpdateImage(ic_temp, "ic_temp.png");
                UpdateImage(ic_fan, "ic_fan.png");
                UpdateImage(ic_div, "ic_div.png");

                UpdateImage(recordDelayR, "btn_radiobtn.png");
                UpdateImage(fixDelayR, "btn_radiobtn.png");
                UpdateImage(noDelayR, "btn_radiobtn.png");

                UpdateImage(bg_inner, "inner.png");
                UpdateImage(Klogo, "logo.png.png");
                UpdateImage(keyAssignBackgroud, "keyAssignBackgroud.png");
                UpdateImage(macroBackgroud, "keyAssignBackgroud.png");
                UpdateImage(backB, "back.png");
                UpdateImage(lightBackgroud, "keyAssignBackgroud.png");
                UpdateImage(onOffA, "btn_switch_bg_off.png");
                UpdateImage(onOffB, "btn_switch_bg_off.png");
                UpdateImage(onOffC, "btn_switch_bg_off.png");
                UpdateImage(onOffD, "btn_switch_bg_off.png");

                // The token source is kept in a field so that PollingStop can cancel this task
                // when the window closes.
                tokenSource = new CancellationTokenSource();
                pollingMainWindowsStatus(tokenSource.Token);

                // The first-launch branch runs only when First_Launch exists and equals 0. It then
                // calls SetWMI with a fixed value and opens the configuration window.
                if (TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense", "First_Launch"))
                {
                    if (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense", "First_Launch") == 0)
                    {
                        SetWMI(0x100000004);
                        configurationWindow(null, null);
                    }
                }
                GroupNameTitle.Text = GroupNameTitle.Text + " :";


                // Fills g_recent_color from the values recent_color1 up to recent_color{Length}.
                // The index is shifted by one because the registry names start at 1.
                for (int i = 0; i < g_recent_color.Length; i++)
                {
                    g_recent_color[i] = TsDotNetLib.Registry.GetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", ("recent_color" + (i + 1).ToString()));
                }
                #region RGB Keyboard Support
                // When RGB_Keyboard_Support is absent, rgb_keyboard_support keeps its existing
                // value, and only a value of 1 turns support on.
                if (TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense", "RGB_Keyboard_Support"))
                {
                    rgb_keyboard_support = (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense", "RGB_Keyboard_Support") == 1) ? true : false;
                }
              
                // Without RGB support the colour buttons are hidden, the switches move 20 units
                // left to fill the gap, and fixed colours are used: red for zones A to C and blue
                // for zone D. With support, each zone's colour comes from its button background.
                // That background must be a SolidColorBrush, or the cast throws and the catch
                // skips the rest of start-up.
                if (!rgb_keyboard_support)
                {
                    onOffA_Color_Button.Visibility = Visibility.Hidden;
                    onOffB_Color_Button.Visibility = Visibility.Hidden;
                    onOffC_Color_Button.Visibility = Visibility.Hidden;
                    onOffD_Color_Button.Visibility = Visibility.Hidden;
                    onOffA.Margin = new Thickness(-20, 0, 0, 0);
                    onOffB.Margin = new Thickness(-20, 0, 0, 0);
                    onOffC.Margin = new Thickness(-20, 0, 0, 0);
                    onOffD.Margin = new Thickness(-20, 0, 0, 0);
                    KB_Color_Line_A = ColorFromString("#B40000");
                    KB_Color_Line_B = ColorFromString("#B40000");
                    KB_Color_Line_C = ColorFromString("#B40000");
                    KB_Color_Line_D = ColorFromString("#0053E3");
                    WASD_zone1.Fill = new SolidColorBrush(ColorFromString("#B40000"));
                    WASD_zone3.Fill = new SolidColorBrush(ColorFromString("#B40000"));
                    WASD_KB.Fill = new SolidColorBrush(ColorFromString("#700808"));
                    TLDR_KB.Fill = new SolidColorBrush(ColorFromString("#700808"));
                }
                else
                {
                    KB_Color_Line_A = ((SolidColorBrush)onOffA_Color_Button.Background).Color;
                    KB_Color_Line_B = ((SolidColorBrush)onOffB_Color_Button.Background).Color;
                    KB_Color_Line_C = ((SolidColorBrush)onOffC_Color_Button.Background).Color;
                    KB_Color_Line_D = ((SolidColorBrush)onOffD_Color_Button.Background).Color;
                }
                #endregion Hide

                // The current profile is applied once the keyboard's colour support and zone
                // colours are known.
                reloadProfileName();
            }
            catch (Exception ex)
            {
            }
        }

        
        private void funcWindow_Activated(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Counts three helper processes, starting at 3 and subtracting one for each that is found:
        /// one found by process name, two found by window class and title. If any is missing, it
        /// starts the launcher beside the executing assembly. The launcher gets "-noui" plus one
        /// "-no..." flag for each helper already running. For example, if only the first helper is
        /// found, the arguments are "-noui -nopssvc" and the count of 2 triggers the launch.
        /// </summary>
        private void EnsureProcessesAlive()
        {
            try
            {
                string launcher_args = "-noui";
                int isWatcherAlive = 3;

                {
                    Process[] processes = Process.GetProcessesByName("PSSvc");
                    if (processes.Length != 0)
                    {
                        launcher_args += " -nopssvc";
                        isWatcherAlive--;
                    }
                }

                if (FindWindow("PSADMINAGENT", "PSAdminAgent") != IntPtr.Zero)
                {
                    launcher_args += " -nopsadminagent";
                    isWatcherAlive--;
                }

                if (FindWindow("PSAGENT", "PSAgent") != IntPtr.Zero)
                {
                    launcher_args += " -nopsagent";
                    isWatcherAlive--;
                }

                if (isWatcherAlive > 0)
                {
                    ShellExecute(IntPtr.Zero, null, System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\PSLauncher.exe", launcher_args, null, 0);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stores the window's position in application properties "x" and "y" on every move, so
        /// that other code in the application can read the latest position.
        /// </summary>
        private void funcWindow_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Application.Current.Properties["x"] = Left;
                System.Windows.Application.Current.Properties["y"] = Top;
            }
            catch (Exception)
            {

            }
        }
        private void returnMainB_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                UpdateImage(backB, "back_h.png");
            }
            catch (Exception)
            {

            }
        }
        private void returnMainB_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                UpdateImage(backB, "back.png");
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Focused rows get an opaque grey of 64,64,64, and the LostFocus handler restores the
        /// darker 37,37,37. The sender must be a dataItem, or the cast throws and nothing changes.
        /// </summary>
        private void listboxViewItems_GotFocus(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                dataItem child = (dataItem)sender;
                child.setBackground((byte)(255), (byte)(64), (byte)(64), (byte)(64));
            }
            catch (Exception)
            {

            }
        }
        private void listboxViewItems_LostFocus(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                dataItem child = (dataItem)sender;
                child.setBackground((byte)(255), (byte)(37), (byte)(37), (byte)(37));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The OSD checkbox writes Setting_OSD as 1 when checked and 0 when unchecked, and swaps
        /// its image to match.
        /// </summary>
        private void OSD_on(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                UpdateImage(OSD, "btn_checkbox_on.png");
                TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_OSD", 1);
            }
            catch (Exception)
            {

            }
        }
        private void OSD_off(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                UpdateImage(OSD, "btn_checkbox.png");
                TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_OSD", 0);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// The first time the window becomes visible, the two storyboards start 200 ms later from a
        /// worker thread through the dispatcher. first_storyboard is cleared on that worker thread.
        /// Every later visibility change starts them at once on the UI thread.
        /// </summary>
        private void mainUI_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (first_storyboard)
                {
                    new Thread(new ThreadStart(() =>
                    {
                        first_storyboard = false;
                        Thread.Sleep(200);
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate ()
                        {
                            this.BeginStoryboard((System.Windows.Media.Animation.Storyboard)this.Resources["LeftStoryBoard"]);
                            this.BeginStoryboard((System.Windows.Media.Animation.Storyboard)this.Resources["RightStoryBoard"]);
                        });
                    })).Start();
                }
                else
                {
                    this.BeginStoryboard((System.Windows.Media.Animation.Storyboard)this.Resources["LeftStoryBoard"]);
                    this.BeginStoryboard((System.Windows.Media.Animation.Storyboard)this.Resources["RightStoryBoard"]);
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Switches to Celsius, saves DegreeC = 1, and redraws the cached readings immediately
        /// instead of waiting for the next poll. A cached value of -1 means no valid reading has
        /// arrived yet, so that label is left alone. The TT Squares font is applied only when
        /// Startup._TTFont is set.
        /// </summary>
        private void btn_DegreeC_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                _degreeC = true;
                TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense", "DegreeC", 1);
                UpdateImage(btn_DegreeC, "btn_cf_c_on.png");
                UpdateImage(btn_DegreeF, "btn_cf_f_off.png");
                CPU_temp_unit.Content = _degreeC ? "˚C" : "˚F";
                SYSTEM_temp_unit.Content = _degreeC ? "˚C" : "˚F";
                if (_Temp_CPU != -1)
                {
                   if(Startup._TTFont) CPU_temp.FontFamily = new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
                    CPU_temp.Content = TempratureString(_Temp_CPU);
                }
                if (_Temp_SYS != -1)
                {
                    if (Startup._TTFont) SYSTEM_temp.FontFamily = new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
                    SYSTEM_temp.Content = TempratureString(_Temp_SYS);
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// The hover images change only on the inactive unit button, so the selected button always
        /// keeps its "on" image.
        /// </summary>
        private void btn_DegreeC_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (_degreeC)
                {
                    return;
                }
                else
                {
                    UpdateImage(btn_DegreeC, "btn_cf_c_off_hover.png");
                }

            }
            catch (Exception)
            {

            }
        }
        private void btn_DegreeC_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (_degreeC)
                {
                    return;
                }
                else
                {
                    UpdateImage(btn_DegreeC, "btn_cf_c_off.png");
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Mirror of the Celsius handler: it saves DegreeC = 0 and redraws both cached readings in
        /// Fahrenheit.
        /// </summary>
        private void btn_DegreeF_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                _degreeC = false;
                TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense", "DegreeC", 0);
                UpdateImage(btn_DegreeC, "btn_cf_c_off.png");
                UpdateImage(btn_DegreeF, "btn_cf_f_on.png");
                CPU_temp_unit.Content = _degreeC ? "˚C" : "˚F";
                SYSTEM_temp_unit.Content = _degreeC ? "˚C" : "˚F";
                if (_Temp_CPU != -1)
                {
                    if (Startup._TTFont) CPU_temp.FontFamily = new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
                    CPU_temp.Content = TempratureString(_Temp_CPU);
                }
                if (_Temp_SYS != -1)
                {
                    if (Startup._TTFont) SYSTEM_temp.FontFamily = new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
                    SYSTEM_temp.Content = TempratureString(_Temp_SYS);
                }
            }
            catch (Exception)
            {

            }
        }
        private void btn_DegreeF_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (!_degreeC)
                {
                    return;
                }
                else
                {
                    UpdateImage(btn_DegreeF, "btn_cf_f_off_hover.png");
                }
            }
            catch (Exception)
            {
            }
        }
        private void btn_DegreeF_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (!_degreeC)
                {
                    return;
                }
                else
                {
                    UpdateImage(btn_DegreeF, "btn_cf_f_off.png");
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Takes a value in Celsius and formats it in the current unit. It also resets both unit
        /// labels as a side effect. Fahrenheit is computed as C × 9 / 5 + 32 and truncated toward
        /// zero. For example, 37 becomes 98.6 and is shown as 98, and 50 becomes exactly 122.
        /// Because it writes to labels, it must run on the UI thread.
        /// </summary>
        private string TempratureString(int degreeC)
        {
            try
            {
                string strTempretrue = string.Empty;

                if (_degreeC)
                {
                    strTempretrue = degreeC.ToString();
                    CPU_temp_unit.Content = "˚C";
                    SYSTEM_temp_unit.Content = "˚C";
                }
                else
                {
                    float fTempretrue = degreeC * 9.0f / 5.0f + 32;
                    strTempretrue = ((int)fTempretrue).ToString();
                    CPU_temp_unit.Content = "˚F";
                    SYSTEM_temp_unit.Content = "˚F";
                }
                return strTempretrue;
            }
            catch (Exception)
            {

            }
            return string.Empty;
        }
        /// <summary>
        /// Reads a value through the 32-bit view of HKEY_LOCAL_MACHINE and converts it to int. A
        /// missing value converts from null to 0, and a missing key throws and is also returned as
        /// 0. Callers therefore cannot tell a stored 0 apart from an absent value.
        /// </summary>
        public int ReadReg(string path, string key)
        {
            try
            {
                int result = 0;
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (RegistryKey subKey = baseKey.OpenSubKey(path))
                {
                    result = Convert.ToInt32(subKey.GetValue(key));
                }

                return result;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Requests command 15 on the service pipe and reads a 61-byte reply. The reply holds five
        /// 8-byte fields at offsets 5, 17, 29, 41 and 53, twelve bytes apart. In each field the low
        /// byte must be 0 for the reading to be used, and bits 8 to 23 hold the value. For example,
        /// 0x0BB800 passes the check and gives 0x0BB8 = 3000. A field with a non-zero low byte
        /// leaves its label showing the previous value.
        /// </summary>
        private void GetTemperatureAndFanSpeed()
        {
            NamedPipeClientStream pipeClient = null;
            try
            {
                pipeClient = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                pipeClient.Connect();
                IPCMethods.SendCommandByNamedPipe(pipeClient, 15);
                pipeClient.WaitForPipeDrain();
                byte[] cmd = new byte[61];
                pipeClient.Read(cmd, 0, cmd.Length);


                ulong cpu_temperature = System.BitConverter.ToUInt64(cmd, 5);
                ulong cpu_fan_speed = System.BitConverter.ToUInt64(cmd, 17);
                ulong sys_temperature = System.BitConverter.ToUInt64(cmd, 29);
                ulong sys_fan1_speed = System.BitConverter.ToUInt64(cmd, 41);
                ulong sys_fan2_speed = System.BitConverter.ToUInt64(cmd, 53);

                // This runs on the polling task, so the label updates are posted to the
                // dispatcher. The values are captured as locals before the pipe is closed, so the
                // posted code does not depend on the pipe.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)delegate ()
                {
                    if ((cpu_temperature & 0xFF) == 0)
                    {
                        // The cached Celsius value lets a unit switch redraw the reading without
                        // waiting for the next poll.
                        _Temp_CPU = (int)((cpu_temperature >> 8) & 0xFFFF);
                        CPU_temp.Content = TempratureString((int)((cpu_temperature >> 8) & 0xFFFF));
                    }
                    if ((cpu_fan_speed & 0xFF) == 0)
                    {
                        CPU_rpm.Content = ((cpu_fan_speed >> 8) & 0xFFFF).ToString();
                    }
                    if ((sys_temperature & 0xFF) == 0)
                    {
                        _Temp_SYS = (int)((sys_temperature >> 8) & 0xFFFF);
                        SYSTEM_temp.Content = TempratureString((int)((sys_temperature >> 8) & 0xFFFF));
                    }
                    if ((sys_fan1_speed & 0xFF) == 0)
                    {
                        SYSTEM_rpm.Content = ((sys_fan1_speed >> 8) & 0xFFFF).ToString();
                    }
                    // The second system fan label is updated only when sys_fan2_support is set.
                    if (sys_fan2_support && (sys_fan2_speed & 0xFF) == 0)
                    {
                        FROSTCORE_rpm.Content = ((sys_fan2_speed >> 8) & 0xFFFF).ToString();
                    }
                });

                pipeClient.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (pipeClient != null)
                {
                    pipeClient.Close();
                }
            }
        }
        /// <summary>
        /// Queries only while the service named by ite_oc_service_name reports Running, but the
        /// request goes over the same pipe used for temperatures, as command 13 with argument 2.
        /// The 9-byte reply holds an Int32 at offset 5. A value of 0 leaves the frequency label
        /// unchanged.
        /// </summary>
        private void GetCPUFrequency()
        {
            ServiceController sc = null;
            NamedPipeClientStream pipeClient = null;
            try
            {
                sc = new ServiceController(ite_oc_service_name);

                if (sc.Status == ServiceControllerStatus.Running)
                {
                    pipeClient = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                    pipeClient.Connect();
                    IPCMethods.SendCommandByNamedPipe(pipeClient, 13, new object[] { (UInt32)2 });
                    pipeClient.WaitForPipeDrain();
                    byte[] cmd = new byte[9];
                    pipeClient.Read(cmd, 0, cmd.Length);


                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)delegate ()
                    {
                        if (System.BitConverter.ToInt32(cmd, 5) != 0)
                        {
                            cpu_frequency_label.Content = System.BitConverter.ToInt32(cmd, 5).ToString();
                        }

                    });
                    pipeClient.Close();
                }
                sc.Close();

            }
            catch (Exception)
            {

            }
            finally
            {
                if (pipeClient != null)
                {
                    pipeClient.Close();
                }
                if (sc != null)
                {
                    sc.Close();
                }
            }

        }
        /// <summary>
        /// Runs the three queries in a background task every 5 seconds until the token is
        /// cancelled. Cancellation is checked only between rounds, so after Cancel the task can
        /// still finish the current round and its 5-second sleep. Each query's pipe Connect has no
        /// timeout, so a missing pipe server holds the loop at that call.
        /// </summary>
        private void pollingMainWindowsStatus(System.Threading.CancellationToken token)
        {
            try
            {
                pollingTask = new Task<int>(() =>
                {
                    while (!token.IsCancellationRequested)
                    {
                        if (!token.IsCancellationRequested)
                        {
                            GetCPUFrequency();
                            Get_Gaming_Sys_info(0);
                            GetTemperatureAndFanSpeed();
                        }
                        else
                        {
                            return 0;
                        }
                        System.Threading.Thread.Sleep(5000);
                    }
                    return 0;
                });
                pollingTask.Start();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Stops polling before stopping the watcher. PollingStop returns at its first await, so
        /// the task may still be finishing its current round when this handler returns.
        /// </summary>
        private void funcWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                PollingStop();
                if (watcher != null)
                {
                    watcher.Stop();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The hook is added at SourceInitialized because the window's HwndSource exists from then
        /// on. WndProc can then receive the custom messages described below.
        /// </summary>
        private void MainWindows_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(this); System.Windows.Interop.HwndSource source = (PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource);
                source.AddHook(new System.Windows.Interop.HwndSourceHook(WndProc));
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Handles two application-defined messages, named in the log text. For the first, the
        /// backlight state passed in wParam is applied through RefreshKBBackLight. For the second,
        /// a macro is created from the name held by g_window, and the macro combo is cleared back
        /// to its Select_macro text. handled is never set, so WPF still processes every message
        /// after this hook.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 32773:
                    TsDotNetLib.Log.LogWrite(_log, LogType.INFO, MethodBase.GetCurrentMethod().Name,"Message: UICMD_KBBL_STATE_CHANGE");
                    RefreshKBBackLight((int)wParam);
                    break;
                case 32774:
                    TsDotNetLib.Log.LogWrite(_log, LogType.INFO, MethodBase.GetCurrentMethod().Name,"Message: UICMD_ADD_NEW_MACRO");
                    
                    newMacroFunc(g_window.GetNewName());
                    selectBox.SelectedIndex = -1;
                    selectBox.Text = Select_macro;
                    break;
                default:
                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Sets g_cancel_processing before cancelling the shared token, so code reading that flag
        /// and the polling loop both see the stop request. The 10 ms delay only yields, because no
        /// caller waits on this async void method.
        /// </summary>
        private async void PollingStop()
        {
            try{
                g_cancel_processing = true;
                tokenSource.Cancel();
                await Task.Delay(10);
            }catch(Exception ex)
            {
               
            }

        }
    }
}
