/*
 * Reads and writes LED settings for three LED areas, and a system configuration word, by sending
 * packed 64-bit requests over a local named pipe to a service. It also keeps a registry copy of
 * each LED setting. GetLedSettomgsFromBiosOrRegistryToSave fills the shared Save array from the
 * registry first and falls back to querying the service. Each set method packs its fields into one
 * byte each of a 64-bit word and opens a new pipe connection per attempt. It reads a 13-byte reply
 * whose byte 5 onward holds the result, and retries up to five times while that result is 3.
 * SaveLedSettingToRegistry and GetLastLedSettingFromRegistry share one byte layout, so the two
 * must change together.
 */
using System;
using System.Reflection;
using System.IO.Pipes;
using System.Threading;
using TsDotNetLib;

namespace GCUI
{
    /// <summary>
    /// LED control class to turn on and off the LED. (for BIOS setting only)
    /// </summary>
    public static class LedControl
    {
        /// <summary>
        /// Seventeen-slot working copy of LED settings, shared by every caller of this static
        /// class. GetLedSettomgsFromBiosOrRegistryToSave fills only slots 4, 8 and 16. Every other
        /// slot keeps the struct default: Area 0, which is not a named LedAreas member, and all
        /// numbers zero.
        /// </summary>
        public static LedSetting[] Save = new LedSetting[17];
        /// <summary>
        /// Second seventeen-slot array with the same shape as Save, usable as either side of
        /// CopyLedSettings; nothing in this class writes to it.
        /// </summary>
        public static LedSetting[] Temp = new LedSetting[17];

        /// <summary>
        /// Get LED settings from bios or register to save
        /// </summary>
        public static void GetLedSettomgsFromBiosOrRegistryToSave()
        {
            Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Start");

            // logo led
            Save[4] = GetLastLedSettingFromRegistry(LedAreas.Logo);
            // GetLastLedSettingFromRegistry sets Area only as the last step of a full decode. A
            // mismatch here therefore means a missing key, a parse failure or a stored area byte
            // for another area, and in each case the service is asked instead.
            if (Save[4].Area != LedAreas.Logo)
            {
                // The service query always returns Area equal to the requested area, even when
                // both pipe calls fail. After this branch the slot's Area matches, and only the
                // other fields show whether any data arrived.
                Save[4] = GetAlririoGamingLedBehaviorAndRgbSetting(LedAreas.Logo);
            }

            // V-badge led
            Save[8] = GetLastLedSettingFromRegistry(LedAreas.VBadge);
            // Same registry-then-service fallback as the logo slot, kept in slot 8; the highlights
            // area below uses slot 16.
            if (Save[8].Area != LedAreas.VBadge)
            {
                Save[8] = GetAlririoGamingLedBehaviorAndRgbSetting(LedAreas.VBadge);
            }

            // highlights led
            Save[16] = GetLastLedSettingFromRegistry(LedAreas.Highlights);
            if (Save[16].Area != LedAreas.Highlights)
            {
                Save[16] = GetAlririoGamingLedBehaviorAndRgbSetting(LedAreas.Highlights);
            }

            Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "End");
        }

        /// <summary>
        /// Copy LED settings
        /// </summary>
        /// <param name="fromArray">Copy from the array</param> 
        /// <param name="toArray">Copy to the array</param>
        public static void CopyLedSettings(LedSetting[] fromArray, LedSetting[] toArray)
        {
            Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Start");
            // The loop bound comes from fromArray, so toArray must be at least as long. Otherwise
            // an IndexOutOfRangeException stops the copy partway, with earlier slots already
            // overwritten. LedSetting is a struct, so each field assignment writes straight into
            // the target array element.
            for (int i = 0; i < fromArray.Length; i++)
            {
                toArray[i].Area = fromArray[i].Area;
                toArray[i].Status = fromArray[i].Status;
                toArray[i].Pattern = fromArray[i].Pattern;
                toArray[i].Type = fromArray[i].Type;
                toArray[i].Red = fromArray[i].Red;
                toArray[i].Green = fromArray[i].Green;
                toArray[i].Blue = fromArray[i].Blue;
                toArray[i].Speed = fromArray[i].Speed;
                toArray[i].Delay = fromArray[i].Delay;
                toArray[i].Luminance = fromArray[i].Luminance;
            }
            Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "End");
        }

        /// <summary>
        /// Set special area LED behavior
        /// </summary>
        /// <param name="area">specific area to set LED behavior</param>
        /// <param name="status">LED status (ON or OFF)</param>
        /// <param name="pattern">LED pattern to set</param>
        /// <param name="speed">LED speed to set</param>
        /// <param name="delay">LED delay(for breathing) to set</param>
        /// <param name="type">LED type (for alririo-gaming system)</param>
        /// <returns>Return value from dll "kSvcCmdWMISetAlririoGamingLedBehavior" command</returns>
        public static long SetAlririoGamingLedBehavior(LedAreas area, LedStatus status, LedPatterns pattern, ulong speed, ulong delay, LedTypes type)
        {
            Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "area:" + area + " status:" + status + " pattern:" + pattern + " speed:" + speed + " delay:" + delay + " type:" + type);
            ulong inputArea = (ulong)area;
            ulong statusInput = (ulong)status;
            ulong patternInput = (ulong)pattern;
            // Byte 4 of the command word carries this value: 4 for Static or Music, 6 for
            // Breathing, 7 for any other pattern, including None.
            ulong duration = 0x07;

            if (pattern == LedPatterns.Static || pattern == LedPatterns.Music)
            {
                duration = 0x04;
            }
            else if (pattern == LedPatterns.Breathing)
            {
                duration = 0x06;
            }

            ulong typeInput = (ulong)type;

            // Layout from least significant byte: area in bytes 0-1, then status, pattern,
            // duration, speed, delay and type in bytes 2 to 7. Example: Logo 99, LedStatusOn 0,
            // Breathing 3, speed 5, delay 2, Gentle 2 gives bytes 99,0,0,3,6,5,2,2. Speed and
            // delay must fit in 8 bits or they spill into the next field. A None value (-1) casts
            // to all ones and sets every bit from its offset upward.
            ulong input = inputArea | (statusInput << 16) | (patternInput << 24) | (duration << 32) | (speed << 40) | (delay << 48) | (typeInput << 56);

            Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Input: " + input);

            // The reply is 13 bytes; the result is taken as a little-endian Int64 over bytes 5 to
            // 12.
            byte[] kSvcCmdWMISetAlririoGamingLedBehaviorResult = new byte[13];
            // 99999 marks that no reply has been parsed yet. It can only appear in the exception
            // log, because the catch returns 999.
            long returnValue = 99999;
            try
            {
                // At most five attempts, each on a fresh connection. The loop repeats only while
                // the service answers 3, so five answers of 3 in a row return 3.
                for (int i = 0; i < 5; i++)
                {
                    using (NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", "gamingcenter_service", PipeDirection.InOut))
                    {
                        // Connect waits up to 3000 ms; a timeout throws and the catch below
                        // returns 999.
                        pipeClient.Connect(3000);
                        // Command id 18 selects the behavior write. WaitForPipeDrain blocks until
                        // the service has read the request, and only then is the reply read into
                        // the same buffer on every attempt.
                        IPCMethods.SendCommandByNamedPipe(pipeClient, 18, input);
                        pipeClient.WaitForPipeDrain();
                        pipeClient.Read(kSvcCmdWMISetAlririoGamingLedBehaviorResult, 0, kSvcCmdWMISetAlririoGamingLedBehaviorResult.Length);
                        returnValue = BitConverter.ToInt64(kSvcCmdWMISetAlririoGamingLedBehaviorResult, 5);
                        pipeClient.Close();
                    }

                    Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Output: " + returnValue);
                    string buf = "";
                    foreach (byte b in kSvcCmdWMISetAlririoGamingLedBehaviorResult)
                    {
                        buf = buf + b + " ";
                    }
                    Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Buffer: " + buf);

                    // 3 is the only value that triggers another try. Any other value, including 0,
                    // ends the loop and is returned unchanged.
                    if (returnValue != 3)
                    {
                        break;
                    }

                    Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Retry");
                    Thread.Sleep(10);
                }

                return returnValue;
            }
            catch (Exception e)
            {
                Log.LogWrite(Function._log, LogType.FileAndConsole, MethodBase.GetCurrentMethod().Name, "Exception: " + e);
                Log.LogWrite(Function._log, LogType.FileAndConsole, MethodBase.GetCurrentMethod().Name, "Output: " + returnValue);
                string buf = "";
                foreach (byte b in kSvcCmdWMISetAlririoGamingLedBehaviorResult)
                {
                    buf = buf + b + " ";
                }
                Log.LogWrite(Function._log, LogType.FileAndConsole, MethodBase.GetCurrentMethod().Name, "Buffer: " + buf);
                // Any exception, whether on connect, send or read, returns 999 instead of
                // propagating. Callers cannot tell which step failed except from the log.
                return 999;
            }
        }

        /// <summary>
        /// Set AlririoGaming RGB setting
        /// </summary>
        /// <param name="area">specific area to set LED behavior</param>
        /// <param name="red">LED red setting to set</param>
        /// <param name="green">LED green setting to set</param>
        /// <param name="blue">LED blue setting to set</param>
        /// <param name="luminance">LED luminance setting to set</param>
        /// <returns>Return value from dll "kSvcCmdWMISetAlririoGamingRgbSetting" command</returns>
        public static long SetAlririoGamingRgbSetting(LedAreas area, ulong red, ulong green, ulong blue, ulong luminance)
        {
            Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "area:" + area + " red:" + red + " green:" + green + " blue:" + blue + " luminance:" + luminance);
            ulong inputArea = (ulong)area;
            // Area sits in bytes 0-1, then red, green, blue and luminance in bytes 2 to 5.
            // Example: VBadge 98, red 255, green 128, blue 0, luminance 100 gives bytes
            // 98,0,255,128,0,100,0,0. Each color value must fit in 8 bits.
            ulong input = inputArea | (red << 16) | (green << 24) | (blue << 32) | (luminance << 40);

            Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Input: " + input);

            byte[] kSvcCmdWMISetAlririoGamingRgbSettingResult = new byte[13];
            long returnValue = 99999;
            try
            {
                // Same retry scheme as SetAlririoGamingLedBehavior, using command id 19: up to
                // five fresh connections, repeating only on a reply of 3, with 999 on any
                // exception.
                for (int i = 0; i < 5; i++)
                {
                    using (NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", "gamingcenter_service", PipeDirection.InOut))
                    {
                        pipeClient.Connect(3000);
                        IPCMethods.SendCommandByNamedPipe(pipeClient, 19, input);
                        pipeClient.WaitForPipeDrain();
                        pipeClient.Read(kSvcCmdWMISetAlririoGamingRgbSettingResult, 0, kSvcCmdWMISetAlririoGamingRgbSettingResult.Length);
                        returnValue = BitConverter.ToInt64(kSvcCmdWMISetAlririoGamingRgbSettingResult, 5);
                        pipeClient.Close();
                    }

                    Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Output: " + returnValue);
                    string buf = "";
                    foreach (byte b in kSvcCmdWMISetAlririoGamingRgbSettingResult)
                    {
                        buf = buf + b + " ";
                    }
                    Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Buffer: " + buf);

                    if (returnValue != 3)
                    {
                        break;
                    }

                    Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Retry");
                    Thread.Sleep(10);
                }

                return returnValue;
            }
            catch (Exception e)
            {
                Log.LogWrite(Function._log, LogType.FileAndConsole, MethodBase.GetCurrentMethod().Name, "Exception: " + e);
                Log.LogWrite(Function._log, LogType.FileAndConsole, MethodBase.GetCurrentMethod().Name, "Output: " + returnValue);
                string buf = "";
                foreach (byte b in kSvcCmdWMISetAlririoGamingRgbSettingResult)
                {
                    buf = buf + b + " ";
                }
                Log.LogWrite(Function._log, LogType.FileAndConsole, MethodBase.GetCurrentMethod().Name, "Buffer: " + buf);
                return 999;
            }
        }

        /// <summary>
        /// Get special area LED behavior and RGB setting
        /// </summary>
        /// <param name="area">specific area to get LED behavior and RGB setting. 99:Logo, 98:V-Badge, 97:highlights</param>
        /// <returns>Return all settings on specific area</returns>
        public static LedSetting GetAlririoGamingLedBehaviorAndRgbSetting(LedAreas area)
        {
            Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Start area:" + area);
            ulong input = (ulong)area;

            Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Input: " + input);

            byte[] kSvcCmdWMIGetAlririoGamingRgbSettingResult = new byte[13];
            long returnValue = 99999;
            LedSetting ledSetting;
            // All fields start at None or zero while Area is preset to the requested area. A
            // failed or partial query therefore still yields a setting tagged with the right area.
            ledSetting.Status = LedStatus.None;
            ledSetting.Area = area;
            ledSetting.Pattern = LedPatterns.None;
            ledSetting.Type = LedTypes.None;
            ledSetting.Speed = 0;
            ledSetting.Delay = 0;
            ledSetting.Red = 0;
            ledSetting.Green = 0;
            ledSetting.Blue = 0;
            ledSetting.Luminance = 0;

            try
            {
                // Get LED RGB setting
                using (NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", "gamingcenter_service", PipeDirection.InOut))
                {
                    // The first request uses command 17 with only the area in the input. In the
                    // reply, byte 5 is a status, and 0 means bytes 6 to 9 hold red, green, blue
                    // and luminance.
                    pipeClient.Connect(3000);
                    IPCMethods.SendCommandByNamedPipe(pipeClient, 17, input);
                    pipeClient.WaitForPipeDrain();
                    pipeClient.Read(kSvcCmdWMIGetAlririoGamingRgbSettingResult, 0, kSvcCmdWMIGetAlririoGamingRgbSettingResult.Length);
                    pipeClient.Close();
                }
                // This Int64 spans bytes 5 to 12, so it mixes the status byte with the data bytes.
                // It is only logged and decides nothing.
                returnValue = BitConverter.ToInt64(kSvcCmdWMIGetAlririoGamingRgbSettingResult, 5);

                Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "kSvcCmdWMIGetAlririoGamingRgbSetting Output: " + returnValue);

                // A non-zero status leaves the color fields at 0, and the method still goes on to
                // the behavior query.
                if (kSvcCmdWMIGetAlririoGamingRgbSettingResult[5] == 0)
                {
                    ledSetting.Red = kSvcCmdWMIGetAlririoGamingRgbSettingResult[6];
                    ledSetting.Green = kSvcCmdWMIGetAlririoGamingRgbSettingResult[7];
                    ledSetting.Blue = kSvcCmdWMIGetAlririoGamingRgbSettingResult[8];
                    ledSetting.Luminance = kSvcCmdWMIGetAlririoGamingRgbSettingResult[9];
                }

                string buf = "";
                foreach (byte b in kSvcCmdWMIGetAlririoGamingRgbSettingResult)
                {
                    buf = buf + b + " ";
                }
                Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "kSvcCmdWMIGetAlririoGamingRgbSetting Buffer: " + buf);

                // Get LED behavior setting
                using (NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", "gamingcenter_service", PipeDirection.InOut))
                {
                    pipeClient.Connect(3000);
                    // The second request uses command 16. The same buffer is reused, and the read
                    // writes into it from byte 0.
                    IPCMethods.SendCommandByNamedPipe(pipeClient, 16, input);
                    pipeClient.WaitForPipeDrain();
                    pipeClient.Read(kSvcCmdWMIGetAlririoGamingRgbSettingResult, 0, kSvcCmdWMIGetAlririoGamingRgbSettingResult.Length);
                    pipeClient.Close();
                }
                returnValue = BitConverter.ToInt64(kSvcCmdWMIGetAlririoGamingRgbSettingResult, 5);

                Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "kSvcCmdWMIGetAlririoGamingLedBehavior Output: " + returnValue);

                // On status 0, bytes 6 to 10 give status, pattern, speed, delay and type. The enum
                // casts accept any byte, so values with no named member pass through as plain
                // numbers.
                if (kSvcCmdWMIGetAlririoGamingRgbSettingResult[5] == 0)
                {
                    ledSetting.Status = (LedStatus)kSvcCmdWMIGetAlririoGamingRgbSettingResult[6];
                    ledSetting.Pattern = (LedPatterns)kSvcCmdWMIGetAlririoGamingRgbSettingResult[7];
                    ledSetting.Speed = kSvcCmdWMIGetAlririoGamingRgbSettingResult[8];
                    ledSetting.Delay = kSvcCmdWMIGetAlririoGamingRgbSettingResult[9];
                    ledSetting.Type = (LedTypes)kSvcCmdWMIGetAlririoGamingRgbSettingResult[10];
                }

                buf = "";
                foreach (byte b in kSvcCmdWMIGetAlririoGamingRgbSettingResult)
                {
                    buf = buf + b + " ";
                }
                Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "kSvcCmdWMIGetAlririoGamingLedBehavior Buffer: " + buf);
            }
            catch (Exception e)
            {
                // Fields already filled from the first reply stay set and the rest keep their
                // defaults. The method returns that setting rather than throwing.
                Log.LogWrite(Function._log, LogType.FileAndConsole, MethodBase.GetCurrentMethod().Name, "Exception: " + e);
                Log.LogWrite(Function._log, LogType.FileAndConsole, MethodBase.GetCurrentMethod().Name, "Output: " + returnValue);
                string buf = "";
                foreach (byte b in kSvcCmdWMIGetAlririoGamingRgbSettingResult)
                {
                    buf = buf + b + " ";
                }
                Log.LogWrite(Function._log, LogType.FileAndConsole, MethodBase.GetCurrentMethod().Name, "Buffer: " + buf);
            }

            Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, LedSettingToString(ledSetting));
            Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "End");
            return ledSetting;
        }

        /// <summary>
        /// Save LED setting to register
        /// </summary>
        /// <param name="ledSetting">LED setting to save</param>
        public static void SaveLedSettingToRegistry(LedSetting ledSetting)
        {
            Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Start ledsetting, " + LedSettingToString(ledSetting));
            try
            {
                ulong inputArea = (ulong)ledSetting.Area;
                ulong statusInput = (ulong)ledSetting.Status;
                ulong patternInput = (ulong)ledSetting.Pattern;
                // Here Static and Music store 0, Breathing 6 and every other pattern 7.
                // GetLastLedSettingFromRegistry skips byte 4 when decoding, so this stored value
                // is never read back by this class.
                ulong duration = 0x07;

                if (ledSetting.Pattern == LedPatterns.Static || ledSetting.Pattern == LedPatterns.Music)
                {
                    duration = 0x00;
                }
                else if (ledSetting.Pattern == LedPatterns.Breathing)
                {
                    duration = 0x06;
                }

                ulong typeInput = (ulong)ledSetting.Type;

                // Same byte layout as the behavior command word in SetAlririoGamingLedBehavior, so
                // a stored value decodes by byte position.
                ulong input = inputArea | (statusInput << 16) | (patternInput << 24) | (duration << 32) | (ledSetting.Speed << 40) | (ledSetting.Delay << 48) | (typeInput << 56);

                // The value name ends with the enum's name, for example LastLedBehavior_Logo, and
                // the word is stored as a decimal string.
                Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense", "LastLedBehavior_" + ledSetting.Area, input.ToString());
                Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Write LastLedBehavior_" + ledSetting.Area + ":" + input.ToString());

                // The area stays in byte 0 here because GetLastLedSettingFromRegistry sets Area
                // from byte 0 of this RGB value. That byte drives the mismatch check in
                // GetLedSettomgsFromBiosOrRegistryToSave.
                input = inputArea | (ledSetting.Red << 16) | (ledSetting.Green << 24) | (ledSetting.Blue << 32) | (ledSetting.Luminance << 40);

                Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense", "LastLedRgb_" + ledSetting.Area, input.ToString());
                Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Write LastLedRgb_" + ledSetting.Area + ":" + input.ToString());
            }
            catch (Exception e)
            {
                // Failures are only logged. If the second write fails, the behavior value has
                // already been stored without its matching RGB value.
                Log.LogWrite(Function._log, LogType.FileAndConsole, MethodBase.GetCurrentMethod().Name, "Exception: " + e);
            }
            Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "End");
        }

        /// <summary>
        /// Get last LED setting from register
        /// </summary>
        /// <param name="area">specific area to get settings</param>
        /// <returns>Return the LED setting stored in registry</returns>
        private static LedSetting GetLastLedSettingFromRegistry(LedAreas area)
        {
            Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Start area:" + area);
            LedSetting ledSetting = new LedSetting();
            ledSetting.Status = LedStatus.None;
            // Area None is the signal of an incomplete read. It changes only after both values
            // have been found and parsed.
            ledSetting.Area = LedAreas.None;
            ledSetting.Pattern = LedPatterns.None;
            ledSetting.Type = LedTypes.None;
            ledSetting.Speed = 0;
            ledSetting.Delay = 0;
            ledSetting.Red = 0;
            ledSetting.Green = 0;
            ledSetting.Blue = 0;
            ledSetting.Luminance = 0;

            try
            {
                string value = Registry.GetStringLM("SOFTWARE\\OEM\\PredatorSense", "LastLedBehavior_" + area);
                Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "LastLedBehavior_" + area + ":" + value);
                // A missing or empty behavior value returns the all-default setting with Area
                // None.
                if (String.IsNullOrEmpty(value))
                {
                    Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Cannot get LastLedBehavior_" + area);
                    return ledSetting;
                }
                // ulong.Parse throws on non-numeric or out-of-range text. The catch below then
                // leaves Area None, and any fields set before the throw remain.
                ulong input = ulong.Parse(value);
                // GetBytes follows machine byte order. On a little-endian machine, bytes[0] is the
                // least significant byte, matching the shift offsets used when saving. For
                // example, a stored value with bytes 99,0,0,3,6,5,2,2 decodes to status 0, pattern
                // 3, speed 5, delay 2 and type 2.
                byte[] bytes = System.BitConverter.GetBytes(input);
                ledSetting.Status = (LedStatus)bytes[2];
                ledSetting.Pattern = (LedPatterns)bytes[3];
                ledSetting.Speed = bytes[5];
                ledSetting.Delay = bytes[6];
                ledSetting.Type = (LedTypes)bytes[7];

                value = Registry.GetStringLM("SOFTWARE\\OEM\\PredatorSense", "LastLedRgb_" + area);
                Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "LastLedRgb_" + area + ":" + value);
                // A missing RGB value returns with the behavior fields filled but Area still None,
                // so the caller treats it as unusable.
                if (String.IsNullOrEmpty(value))
                {
                    Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Cannot get LastLedRgb_" + area);
                    return ledSetting;
                }
                input = ulong.Parse(value);
                bytes = System.BitConverter.GetBytes(input);
                // Area comes from the stored byte rather than the area parameter. The caller
                // compares the two to accept or reject the registry copy.
                ledSetting.Area = (LedAreas)bytes[0];
                ledSetting.Red = bytes[2];
                ledSetting.Green = bytes[3];
                ledSetting.Blue = bytes[4];
                ledSetting.Luminance = bytes[5];
            }
            catch (Exception e)
            {
                Log.LogWrite(Function._log, LogType.FileAndConsole, MethodBase.GetCurrentMethod().Name, "Exception: " + e);
            }
            Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, LedSettingToString(ledSetting));
            Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "End");
            return ledSetting;
        }

        /// <summary>
        /// LED setting parameters to string
        /// </summary>
        public static string LedSettingToString(LedSetting ledSetting)
        {
            // Enum fields print their member names; values with no named member, such as a byte
            // cast from a reply, print as numbers.
            return "Area:" + ledSetting.Area + ", Status:" + ledSetting.Status + ", Pattern:" + ledSetting.Pattern + ", Type:" + ledSetting.Type + ", Speed:" + ledSetting.Speed + ", Delay:" + ledSetting.Delay + ", Red:" + ledSetting.Red + ", Green:" + ledSetting.Green + ", Blue:" + ledSetting.Blue + ", Luminance:" + ledSetting.Luminance;
        }

        /// <summary>
        /// Get Gaming system config
        /// </summary>
        /// <param name="ReturnCode">The return value from dll 'kSvcCmdWMIGetAlririoGamingSysConfig' command</param>
        /// <param name="TurboButtonControlSetting">Turbo button control 0:Disable, 1:Enable</param>
        /// <param name="CpuFanSpeedSetting">CPU fan speed setting 0:Manual, 1:Auto</param>
        /// <param name="SystemFanSpeedSetting">System fan speed setting 0:Manual, 1:Auto</param>
        /// <param name="LightingInS3Setting">Lighting in S3 setting 0:Disable, 1:Enable</param>
        public static void GetGamingSysConfig(out int ReturnCode, out int TurboButtonControlSetting, out int CpuFanSpeedSetting, out int SystemFanSpeedSetting, out int LightingInS3Setting)
        {
            // -1 in every out parameter marks "no reply"; all of them stay -1 if any exception
            // occurs before the buffer is read.
            ReturnCode = -1;
            TurboButtonControlSetting = -1;
            CpuFanSpeedSetting = -1;
            SystemFanSpeedSetting = -1;
            LightingInS3Setting = -1;

            // Input 14 is sent with command 21, and only reply bytes 5 to 9 are used.
            long input = 14;
            Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Input: " + input);

            byte[] kSvcCmdWMIGetAlririoGamingSysConfigResult = new byte[13];
            try
            {
                using (NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", "gamingcenter_service", PipeDirection.InOut))
                {
                    pipeClient.Connect(3000);
                    IPCMethods.SendCommandByNamedPipe(pipeClient, 21, input);
                    pipeClient.WaitForPipeDrain();
                    pipeClient.Read(kSvcCmdWMIGetAlririoGamingSysConfigResult, 0, kSvcCmdWMIGetAlririoGamingSysConfigResult.Length);
                    pipeClient.Close();
                }
                // Byte 5 is the return code and bytes 6 to 9 are the four settings. Unlike the LED
                // query, the settings are copied without checking the return code first.
                ReturnCode = (int)kSvcCmdWMIGetAlririoGamingSysConfigResult[5];
                TurboButtonControlSetting = (int)kSvcCmdWMIGetAlririoGamingSysConfigResult[6];
                CpuFanSpeedSetting = (int)kSvcCmdWMIGetAlririoGamingSysConfigResult[7];
                SystemFanSpeedSetting = (int)kSvcCmdWMIGetAlririoGamingSysConfigResult[8];
                LightingInS3Setting = (int)kSvcCmdWMIGetAlririoGamingSysConfigResult[9];

                string buf = "";
                foreach (byte b in kSvcCmdWMIGetAlririoGamingSysConfigResult)
                {
                    buf = buf + b + " ";
                }
                Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "kSvcCmdWMIGetAlririoGamingSysConfig Buffer: " + buf);
            }
            catch (Exception e)
            {
                Log.LogWrite(Function._log, LogType.FileAndConsole, MethodBase.GetCurrentMethod().Name, "Exception: " + e);
            }
        }

        /// <summary>
        /// Set Gaming system config
        /// </summary>
        /// <param name="TurboButtonControlSetting">Turbo button control 0:Disable, 1:Enable</param>
        /// <param name="CpuFanSpeedSetting">CPU fan speed setting 0:Manual, 1:Auto</param>
        /// <param name="SystemFanSpeedSetting">System fan speed setting 0:Manual, 1:Auto</param>
        /// <param name="LightingInS3Setting">Lighting in S3 setting 0:Disable, 1:Enable</param>
        /// <returns>Return value from dll 'kSvcCmdWMISetAlririoGamingSysConfig' command</returns>
        public static int SetGamingSysConfig(int TurboButtonControlSetting, int CpuFanSpeedSetting, int SystemFanSpeedSetting, int LightingInS3Setting)
        {
            // Stays -1 only if the first attempt throws before a reply is read. A later exception
            // returns the code from the last completed attempt.
            int returnValue = -1;
            try
            {
                for (int i = 0; i < 5; i++)
                {
                    ulong inputBase = 14;
                    // Byte 0 is fixed at 14, then turbo, CPU fan, system fan and S3 lighting take
                    // bytes 1 to 4. Example: 1,1,1,0 gives 14 + 256 + 65536 + 16777216 = 16843022.
                    ulong input = inputBase | ((ulong)TurboButtonControlSetting << 8) | ((ulong)CpuFanSpeedSetting << 16) | ((ulong)SystemFanSpeedSetting << 24) | ((ulong)LightingInS3Setting << 32);

                    Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Input: " + input);

                    byte[] kSvcCmdWMISetAlririoGamingSysConfigResult = new byte[13];
                    using (NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", "gamingcenter_service", PipeDirection.InOut))
                    {
                        pipeClient.Connect(3000);
                        IPCMethods.SendCommandByNamedPipe(pipeClient, 22, input);
                        pipeClient.WaitForPipeDrain();
                        pipeClient.Read(kSvcCmdWMISetAlririoGamingSysConfigResult, 0, kSvcCmdWMISetAlririoGamingSysConfigResult.Length);
                        pipeClient.Close();
                    }
                    returnValue = (int)kSvcCmdWMISetAlririoGamingSysConfigResult[5];

                    string buf = "";
                    foreach (byte b in kSvcCmdWMISetAlririoGamingSysConfigResult)
                    {
                        buf = buf + b + " ";
                    }

                    // The registry value Settings is overwritten with the request word on every
                    // attempt, whatever code the service returned.
                    Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense", "Settings", input.ToString());
                    Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "kSvcCmdWMISetAlririoGamingSysConfig Buffer: " + buf);

                    // Same retry rule as the LED writes: only a reply code of 3 causes another try
                    // after 10 ms, up to five attempts.
                    if (returnValue != 3)
                    {
                        break;
                    }

                    Log.LogWrite(Function._log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Retry");
                    Thread.Sleep(10);
                }
            }
            catch (Exception e)
            {
                Log.LogWrite(Function._log, LogType.FileAndConsole, MethodBase.GetCurrentMethod().Name, "Exception: " + e);
            }
            return returnValue;
        }
    }
}
