/*
 * Drives a hotkey settings window with three groups of five programmable keys, whose prefixes r, o
 * and p appear both as control names and as KEY names in a profile's Main.xml. The single-argument
 * setLabel fills one key's type text, label and Tag from the dataflow object stored under
 * Application.Current.Properties["sendData"], and overWriteObject2Main writes that same object's
 * name, type and data into the matching KEY element of the current profile. Both setLabel
 * overloads treat an empty type text as unassigned, showing a grey picture and grey label.
 * CreateNewProfile makes a profile folder with a MacroKeyPool subfolder and a default Main.xml
 * from newMainXML, then adds, selects and focuses a list entry for it. Nearly every method
 * swallows all exceptions, so a failure leaves the UI or file partly updated instead of raising an
 * error.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using static PredatorSense.CommonFunction;
using static PredatorSense.Win32API;

namespace PredatorSense
{
    /// <summary>
    /// HotKeyUI.xaml 的互動邏輯
    /// </summary>
    public partial class HotKeyUI : System.Windows.Window
    {
        /// <summary>
        /// xml檔更新符合的圖片
        /// </summary>
        /// <param name="sender">物件名稱</param>
        /// <param name="name">圖片檔名</param>
        private void UpdateImage(System.Windows.Controls.CheckBox sender, String name)
        {
            // Any failure, such as an unreadable or invalid image, is swallowed, and the control
            // keeps whatever background it had.
            try
            {
                // The name is appended straight onto _imagepath, so _imagepath must already end
                // with a path separator; for example, a folder path without a trailing backslash
                // followed by "r1.png" would point at a different file name and the check would
                // fail.
                if (File.Exists(_imagepath + name))
                {
                    // An ImageBrush stretches the picture over the whole background, which is how
                    // the key picture replaces the control's default look.
                    var b = new System.Windows.Media.ImageBrush();
                    b.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(_imagepath + name));
                    // Assigned only after the bitmap is built, so a file that exists but cannot be
                    // decoded throws before the old background is touched.
                    sender.Background = b;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Overload for Image controls that sets Source rather than Background and reports whether
        /// the picture was applied.
        /// </summary>
        private bool UpdateImage(System.Windows.Controls.Image sender, System.String name)
        {
            // Stays false when the file is missing or loading throws, so the caller can tell that
            // the previous Source was kept.
            bool t = false;
            try
            {
                if (File.Exists(_imagepath + name))
                {
                    // UriKind.Absolute makes the Uri constructor throw for a relative _imagepath;
                    // the catch below turns that into a false result.
                    var imagePath = new System.Uri(_imagepath + name, System.UriKind.Absolute);
                    sender.Source = new System.Windows.Media.Imaging.BitmapImage(imagePath);
                    t = true;
                }
            }
            catch (Exception)
            {

            }
            // Returns true only when File.Exists succeeded and the BitmapImage was assigned
            // without throwing.
            return t;
        }
        /// <summary>
        /// Vertical screen resolution in dots per logical inch from the Win32 GetDeviceCaps call on
        /// the screen device context; for example 96 at 100 percent scaling and 144 at 150 percent.
        /// </summary>
        internal static double GetDpiY
        {
            get
            {
                // GetDC with IntPtr.Zero asks for the device context of the whole screen, so the
                // result is the same for every window; it is read again on each property access.
                IntPtr hdc = GetDC(IntPtr.Zero);
                try
                {
                    return (double)GetDeviceCaps(hdc, LOGPIXELSY);
                }
                finally
                {
                    ReleaseDC(IntPtr.Zero, hdc);
                }
            }
        }
        /// <summary>
        /// Horizontal counterpart of GetDpiY, read the same way with LOGPIXELSX; on ordinary
        /// displays both values are equal.
        /// </summary>
        internal static double GetDpiX
        {
            get
            {
                IntPtr hdc = GetDC(IntPtr.Zero);
                try
                {
                    return (double)GetDeviceCaps(hdc, LOGPIXELSX);
                }
                finally
                {
                    ReleaseDC(IntPtr.Zero, hdc);
                }
            }
        }
        /// <summary>
        /// 查詢data，傳入此物件UI的按鍵代號 改變label 
        /// </summary>
        /// <param name="loc">物件名稱</param>
        public void setLabel(String loc)
        {
            // Any exception, including a failed cast or a null from one of the getters, is
            // swallowed; fields set before the failure keep their new values, so a key can end up
            // with a new type but an old label.
            try
            {
                // The shared dataflow object is read once per call; the caller must have stored
                // the assignment to show under "sendData" before calling, because all fifteen
                // cases copy from it.
                dataflow data = (dataflow)Application.Current.Properties["sendData"];
                switch (loc)
                {
                    // Every case follows one pattern: type text from getType, label from getName,
                    // and the action data kept in the label's Tag so later code can read it
                    // without parsing the label text.
                    case "r1":
                        r1Type.Text = data.getType();
                        r1Func.Text = data.getName();
                        r1Func.Tag = data.getdata();
                        // The check uses the type text just assigned, so a key with a name but an
                        // empty type is still drawn as unassigned.
                        if (!r1Type.Text.Equals(""))
                        {
                            UpdateImage(r1, "r1.png");
                            // Assigned keys get their coloured picture and a fully opaque white
                            // label; unlike the four-argument overload, this one leaves FontSize
                            // unchanged.
                            r1Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            // Unassigned keys get a grey picture chosen by key position, so r1, o1
                            // and p1 all share img_hotkey_p1_gray.png.
                            this.UpdateImage(r1, "img_hotkey_p1_gray.png");
                            r1Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "r2":
                        r2Type.Text = data.getType();
                        r2Func.Text = data.getName();
                        r2Func.Tag = data.getdata();
                        if (!r2Type.Text.Equals(""))
                        {
                            this.UpdateImage(r2, "r2.png");
                            r2Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            this.UpdateImage(r2, "img_hotkey_p2_gray.png");
                            r2Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "r3":
                        r3Type.Text = data.getType();
                        r3Func.Text = data.getName();
                        r3Func.Tag = data.getdata();
                        if (!r3Type.Text.Equals(""))
                        {
                            this.UpdateImage(r3, "r3.png");
                            r3Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            this.UpdateImage(r3, "img_hotkey_p3_gray.png");
                            r3Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "r4":
                        r4Type.Text = data.getType();
                        r4Func.Text = data.getName();
                        r4Func.Tag = data.getdata();
                        if (!r4Type.Text.Equals(""))
                        {
                            this.UpdateImage(r4, "r4.png");
                            r4Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            this.UpdateImage(r4, "img_hotkey_p4_gray.png");
                            r4Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "r5":
                        r5Type.Text = data.getType();
                        r5Func.Text = data.getName();
                        r5Func.Tag = data.getdata();
                        if (!r5Type.Text.Equals(""))
                        {
                            this.UpdateImage(r5, "r5.png");
                            r5Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            this.UpdateImage(r5, "img_hotkey_p5_gray.png");
                            r5Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    // The orange group reuses the red group's pictures, r1.png through r5.png, so
                    // only the label text distinguishes an assigned o-key from an assigned r-key.
                    case "o1":
                        o1Type.Text = data.getType();
                        o1Func.Text = data.getName();
                        o1Func.Tag = data.getdata();
                        if (!o1Type.Text.Equals(""))
                        {
                            // "r1.png" is deliberate here as the shared picture for position one
                            // in every group; changing it would give the orange group its own
                            // look.
                            this.UpdateImage(o1, "r1.png");
                            o1Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            // The grey label colour #666666 is the same for all groups, so the
                            // three groups look alike when empty.
                            this.UpdateImage(o1, "img_hotkey_p1_gray.png");
                            o1Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "o2":
                        o2Type.Text = data.getType();
                        o2Func.Text = data.getName();
                        o2Func.Tag = data.getdata();
                        if (!o2Type.Text.Equals(""))
                        {
                            this.UpdateImage(o2, "r2.png");
                            o2Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            this.UpdateImage(o2, "img_hotkey_p2_gray.png");
                            o2Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "o3":
                        o3Type.Text = data.getType();
                        o3Func.Text = data.getName();
                        o3Func.Tag = data.getdata();
                        if (!o3Type.Text.Equals(""))
                        {
                            this.UpdateImage(o3, "r3.png");
                            o3Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            this.UpdateImage(o3, "img_hotkey_p3_gray.png");
                            o3Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "o4":
                        o4Type.Text = data.getType();
                        o4Func.Text = data.getName();
                        o4Func.Tag = data.getdata();
                        if (!o4Type.Text.Equals(""))
                        {
                            this.UpdateImage(o4, "r4.png");
                            o4Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            this.UpdateImage(o4, "img_hotkey_p4_gray.png");
                            o4Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "o5":
                        o5Type.Text = data.getType();
                        o5Func.Text = data.getName();
                        o5Func.Tag = data.getdata();
                        if (!o5Type.Text.Equals(""))
                        {
                            this.UpdateImage(o5, "r5.png");
                            o5Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            this.UpdateImage(o5, "img_hotkey_p5_gray.png");
                            o5Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    // The purple group follows the same rules as orange, using the red pictures
                    // and the position-based grey pictures.
                    case "p1":
                        p1Type.Text = data.getType();
                        p1Func.Text = data.getName();
                        p1Func.Tag = data.getdata();
                        if (!p1Type.Text.Equals(""))
                        {
                            this.UpdateImage(p1, "r1.png");
                            p1Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            this.UpdateImage(p1, "img_hotkey_p1_gray.png");
                            p1Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "p2":
                        p2Type.Text = data.getType();
                        p2Func.Text = data.getName();
                        p2Func.Tag = data.getdata();
                        if (!p2Type.Text.Equals(""))
                        {
                            this.UpdateImage(p2, "r2.png");
                            p2Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            this.UpdateImage(p2, "img_hotkey_p2_gray.png");
                            p2Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "p3":
                        p3Type.Text = data.getType();
                        p3Func.Text = data.getName();
                        p3Func.Tag = data.getdata();
                        if (!p3Type.Text.Equals(""))
                        {
                            this.UpdateImage(p3, "r3.png");
                            p3Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            this.UpdateImage(p3, "img_hotkey_p3_gray.png");
                            p3Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "p4":
                        p4Type.Text = data.getType();
                        p4Func.Text = data.getName();
                        p4Func.Tag = data.getdata();
                        if (!p4Type.Text.Equals(""))
                        {
                            this.UpdateImage(p4, "r4.png");
                            p4Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            this.UpdateImage(p4, "img_hotkey_p4_gray.png");
                            p4Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "p5":
                        p5Type.Text = data.getType();
                        p5Func.Text = data.getName();
                        p5Func.Tag = data.getdata();
                        if (!p5Type.Text.Equals(""))
                        {
                            this.UpdateImage(p5, "r5.png");
                            p5Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            this.UpdateImage(p5, "img_hotkey_p5_gray.png");
                            p5Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    // An unknown key name changes nothing and raises no error, so a typo in loc
                    // fails silently.
                    default:
                        break;
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 改變label 名稱 格式
        /// 參照setLabel"UI名稱"
        /// </summary>
        /// <param name="loc">欲改變的按鍵UI名稱</param>
        /// <param name="name">顯示名稱</param>
        /// <param name="type">執行格式</param>
        /// <param name="data">執行路徑</param>
        public void setLabel(String loc, String name, String type, String data)
        {
            // Four-argument form: the caller gives name, type and data directly instead of going
            // through the shared dataflow object, which suits filling keys read from a saved
            // profile.
            try
            {
                dataflow data2 = (dataflow)Application.Current.Properties["sendData"];
                switch (loc)
                {
                    // Same fifteen cases as the other overload, and an empty type again marks the
                    // key as unassigned.
                    case "r1":
                        this.r1Type.Text = type;
                        this.r1Func.Text = name;
                        this.r1Func.Tag = data;
                        if (!r1Type.Text.Equals(""))
                        {
                            this.UpdateImage(r1, "r1.png");
                            r1Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            // Assigned labels are drawn at 15 and unassigned ones at 13, so a key
                            // switching state also changes size; the single-argument overload does
                            // not touch this.
                            r1Func.FontSize = 15;
                        }
                        else
                        {
                            this.UpdateImage(r1, "img_hotkey_p1_gray.png");
                            r1Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            // Each branch sets the size again, so a key set assigned and then
                            // cleared ends at 13 rather than keeping 15.
                            r1Func.FontSize = 13;
                        }
                        break;
                    case "r2":
                        r2Type.Text = type;
                        r2Func.Text = name;
                        r2Func.Tag = data;
                        if (!r2Type.Text.Equals(""))
                        {
                            this.UpdateImage(r2, "r2.png");
                            r2Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            r2Func.FontSize = 15;
                        }
                        else
                        {
                            this.UpdateImage(r2, "img_hotkey_p2_gray.png");
                            r2Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            r2Func.FontSize = 13;
                        }
                        break;
                    case "r3":
                        r3Type.Text = type;
                        r3Func.Text = name;
                        r3Func.Tag = data;
                        if (!r3Type.Text.Equals(""))
                        {
                            this.UpdateImage(r3, "r3.png");
                            r3Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            r3Func.FontSize = 15;
                        }
                        else
                        {
                            this.UpdateImage(r3, "img_hotkey_p3_gray.png");
                            r3Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            r3Func.FontSize = 13;
                        }
                        break;
                    case "r4":
                        r4Type.Text = type;
                        r4Func.Text = name;
                        r4Func.Tag = data;
                        if (!r4Type.Text.Equals(""))
                        {
                            this.UpdateImage(r4, "r4.png");
                            r4Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            r4Func.FontSize = 15;
                        }
                        else
                        {
                            this.UpdateImage(r4, "img_hotkey_p4_gray.png");
                            r4Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            r4Func.FontSize = 13;
                        }
                        break;
                    case "r5":
                        r5Type.Text = type;
                        r5Func.Text = name;
                        r5Func.Tag = data;
                        if (!r5Type.Text.Equals(""))
                        {
                            this.UpdateImage(r5, "r5.png");
                            r5Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            r5Func.FontSize = 15;
                        }
                        else
                        {
                            this.UpdateImage(r5, "img_hotkey_p5_gray.png");
                            r5Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            r5Func.FontSize = 13;
                        }
                        break;
                    // The orange cases use the red group's images just as the single-argument
                    // overload does, keeping both overloads visually consistent.
                    case "o1":
                        o1Type.Text = type;
                        o1Func.Text = name;
                        o1Func.Tag = data;
                        if (!o1Type.Text.Equals(""))
                        {
                            this.UpdateImage(o1, "r1.png");
                            o1Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            o1Func.FontSize = 15;
                        }
                        else
                        {
                            this.UpdateImage(o1, "img_hotkey_p1_gray.png");
                            o1Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            o1Func.FontSize = 13;
                        }
                        break;
                    case "o2":
                        o2Type.Text = type;
                        o2Func.Text = name;
                        o2Func.Tag = data;
                        if (!o2Type.Text.Equals(""))
                        {
                            this.UpdateImage(o2, "r2.png");
                            o2Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            o2Func.FontSize = 15;
                        }
                        else
                        {
                            this.UpdateImage(o2, "img_hotkey_p2_gray.png");
                            o2Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            o2Func.FontSize = 13;
                        }
                        break;
                    case "o3":
                        o3Type.Text = type;
                        o3Func.Text = name;
                        o3Func.Tag = data;
                        if (!o3Type.Text.Equals(""))
                        {
                            this.UpdateImage(o3, "r3.png");
                            o3Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            o3Func.FontSize = 15;
                        }
                        else
                        {
                            this.UpdateImage(o3, "img_hotkey_p3_gray.png");
                            o3Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            o3Func.FontSize = 13;
                        }
                        break;
                    case "o4":
                        o4Type.Text = type;
                        o4Func.Text = name;
                        o4Func.Tag = data;
                        if (!o4Type.Text.Equals(""))
                        {
                            this.UpdateImage(o4, "r4.png");
                            o4Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            o4Func.FontSize = 15;
                        }
                        else
                        {
                            this.UpdateImage(o4, "img_hotkey_p4_gray.png");
                            o4Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            o4Func.FontSize = 13;
                        }
                        break;
                    case "o5":
                        o5Type.Text = type;
                        o5Func.Text = name;
                        o5Func.Tag = data;
                        if (!o5Type.Text.Equals(""))
                        {
                            this.UpdateImage(o5, "r5.png");
                            o5Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            o5Func.FontSize = 15;
                        }
                        else
                        {
                            this.UpdateImage(o5, "img_hotkey_p5_gray.png");
                            o5Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            o5Func.FontSize = 13;
                        }
                        break;
                    // Purple cases mirror the red and orange ones; any change to the visual rules
                    // has to be repeated in all fifteen cases of both overloads.
                    case "p1":
                        p1Type.Text = type;
                        p1Func.Text = name;
                        p1Func.Tag = data;
                        if (!p1Type.Text.Equals(""))
                        {
                            this.UpdateImage(p1, "r1.png");
                            p1Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            p1Func.FontSize = 15;
                        }
                        else
                        {
                            this.UpdateImage(p1, "img_hotkey_p1_gray.png");
                            p1Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            p1Func.FontSize = 13;
                        }
                        break;
                    case "p2":
                        p2Type.Text = type;
                        p2Func.Text = name;
                        p2Func.Tag = data;
                        if (!p2Type.Text.Equals(""))
                        {
                            this.UpdateImage(p2, "r2.png");
                            p2Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            p2Func.FontSize = 15;
                        }
                        else
                        {
                            this.UpdateImage(p2, "img_hotkey_p2_gray.png");
                            p2Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            p2Func.FontSize = 13;
                        }
                        break;
                    case "p3":
                        p3Type.Text = type;
                        p3Func.Text = name;
                        p3Func.Tag = data;
                        if (!p3Type.Text.Equals(""))
                        {
                            this.UpdateImage(p3, "r3.png");
                            p3Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            p3Func.FontSize = 15;
                        }
                        else
                        {
                            this.UpdateImage(p3, "img_hotkey_p3_gray.png");
                            p3Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            p3Func.FontSize = 13;
                        }
                        break;
                    case "p4":
                        p4Type.Text = type;
                        p4Func.Text = name;
                        p4Func.Tag = data;
                        if (!p4Type.Text.Equals(""))
                        {
                            this.UpdateImage(p4, "r4.png");
                            p4Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            p4Func.FontSize = 15;
                        }
                        else
                        {
                            this.UpdateImage(p4, "img_hotkey_p4_gray.png");
                            p4Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            p4Func.FontSize = 13;
                        }
                        break;
                    case "p5":
                        p5Type.Text = type;
                        p5Func.Text = name;
                        p5Func.Tag = data;
                        if (!p5Type.Text.Equals(""))
                        {
                            this.UpdateImage(p5, "r5.png");
                            p5Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            p5Func.FontSize = 15;
                        }
                        else
                        {
                            this.UpdateImage(p5, "img_hotkey_p5_gray.png");
                            p5Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            p5Func.FontSize = 13;
                        }
                        break;
                    // A loc outside r1–r5, o1–o5 and p1–p5 is ignored without any change or error.
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
        //傳遞updateData 到xml檔
        public void overWriteObject2Main(String name)
        {
            // A missing profile path, missing or malformed Main.xml, or a failed save is
            // swallowed, so the caller cannot tell whether the assignment was stored.
            try
            {
                // The values written come from the same shared "sendData" object that the
                // single-argument setLabel shows, so setting it once lets the UI and the file both
                // be updated from it.
                dataflow updateData = (dataflow)Application.Current.Properties["sendData"];
                XmlDocument xml_doc = new XmlDocument();
                // The file is loaded from the folder held in Properties["currentProfilePath"], the
                // same place newMainXML writes a new profile's Main.xml.
                xml_doc.Load(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                // "//KEY" selects KEY elements at any depth, across the red, purple and orange
                // groups, so key names must be unique across the whole file; the r, p and o
                // prefixes keep them apart.
                XmlNodeList xmlNodeList = xml_doc.SelectNodes("//KEY");
                //找name鑑定目標
                foreach (XmlNode xn in xmlNodeList)
                {
                    XmlElement xe = (XmlElement)xn;
                    // Every match is updated, not only the first; when no KEY carries this name
                    // the file is saved again unchanged.
                    if (xe.GetAttribute("name").Equals(name))
                    {
                        // The three attributes match the ones newMainXML creates for every KEY, so
                        // the same element is overwritten each time rather than new ones being
                        // added.
                        xe.SetAttribute("userDefineName", updateData.getName());
                        xe.SetAttribute("type", updateData.getType());
                        xe.SetAttribute("path", updateData.getdata());
                    }
                }
                string dir = Application.Current.Properties["currentProfilePath"] + "\\Main.xml";
                // Save rewrites the whole document, so any other edits made to Main.xml since it
                // was loaded above would be replaced.
                xml_doc.Save(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
            }
            catch (Exception)
            {
            }
        }
        #region profile
        //新增一個profile
        private void newProfile_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from creating the profile is swallowed, so the button simply does
            // nothing visible on failure.
            try
            {
                // The flag is set before CreateNewProfile runs, so it is already true during the
                // rename that CreateNewProfile starts for button-created profiles.
                new_profile_click = true;
                CreateNewProfile(string.Empty, false);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Returns true once a list entry has been added; byMain true uses new_name as given, while
        /// false picks the first free numbered name and then opens the rename step.
        /// </summary>
        private bool CreateNewProfile(string new_name, bool byMain)
        {
            try
            {
                string mainRootDir = mainDir;
                string contennt_name = string.Empty;
                string dirPath = string.Empty;
                // Despite its name, false here means a free folder was found and must be created;
                // it stays true only when no free folder was found.
                bool needCreate = true;
                // With a given name, an existing folder makes the method return false at once,
                // with nothing created and no list entry added.
                if (byMain)
                {
                    contennt_name = new_name;
                    dirPath = System.IO.Path.Combine(mainRootDir, contennt_name);
                    if (!Directory.Exists(dirPath))
                    {
                        needCreate = false;
                    }
                    else
                    {
                        return false;
                    }

                }
                else
                {
                    // Tries suffixes 1 to 255 in order and takes the first folder that does not
                    // exist, so gaps are reused; for example, with suffixes 1 and 3 present,
                    // suffix 2 is chosen.
                    for (int i = 1; i < 256; i++)
                    {
                        // Plain string concatenation, so the number is added without padding or
                        // separator, for example Profile_content_name followed by 12.
                        contennt_name = Profile_content_name + i;
                        dirPath = System.IO.Path.Combine(mainRootDir, contennt_name);
                        if (!Directory.Exists(dirPath))
                        {
                            needCreate = false;
                            break;
                        }
                    }
                }
                if (!needCreate)
                {
                    Directory.CreateDirectory(dirPath);
                    // The MacroKeyPool subfolder is created alongside each profile so every
                    // profile folder has the same layout from the start.
                    Directory.CreateDirectory(dirPath + @"\MacroKeyPool");
                    // Writes the default Main.xml into the new folder, with the folder name stored
                    // as the ROOT name attribute.
                    newMainXML(dirPath, contennt_name);
                }
                // The list entry keeps the display name in Content and the full folder path in
                // Tag, so handlers can find the folder without rebuilding the path.
                ListBoxItem newItem = new ListBoxItem();
                newItem.Content = contennt_name;
                newItem.Tag = dirPath;
                newItem.Selected += selectedProfileItemFocus;
                // Only entries whose name differs from Default_content_name get the double-click
                // rename handler, so the default profile cannot be renamed this way.
                if (!newItem.Content.ToString().Equals(Default_content_name))
                {
                    newItem.MouseDoubleClick += reNameProfile;
                }
                // Style and template come from this window's resources, so new entries look like
                // the ones already in profileList.
                newItem.Style = (Style)Resources["MetroListBoxItemStyle"];
                newItem.ContentTemplate = (DataTemplate)Resources["MetroListBoxItemTemplate"];
                profileList.Items.Add(newItem);
                profileList.SelectedItem = newItem;
                // Sorting by Content is a string sort, so Profile10 is placed before Profile2;
                // selection, scroll and focus follow so the new entry is shown after re-sorting.
                profileList.Items.SortDescriptions.Add(new SortDescription("Content", ListSortDirection.Ascending));
                profileList.ScrollIntoView(newItem);
                newItem.Focus();
                // Only button-created profiles go straight into renaming; entries created with a
                // given name keep that name.
                if (!byMain)
                {
                    // The handler is called directly with null event arguments, so reNameProfile
                    // must not depend on its RoutedEventArgs.
                    reNameProfile(newItem, null);
                }
                return true;
            }
            catch (Exception)
            {
                // Any failure returns false, but a folder or Main.xml written before the failure
                // stays on disk.
                return false;
            }
        }
        /// <summary>
        /// Writes a default Main.xml holding three key groups of five empty KEY entries plus
        /// default light switches and colours, the layout that overWriteObject2Main and setLabel
        /// rely on.
        /// </summary>
        private void newMainXML(string path, string filename)
        {
            try
            {
                string FileName = path;
                if (!File.Exists(FileName))
                {
                    XmlDocument xml_doc = new XmlDocument();
                    xml_doc.CreateXmlDeclaration("1.0", "UTF-8", "yes");

                    // ROOT is the document element; its name attribute stores the profile name
                    // passed in by CreateNewProfile.
                    XmlElement ele = xml_doc.CreateElement("ROOT");
                    ele.SetAttribute("name", filename);
                    xml_doc.AppendChild(ele);

                    //red
                    XmlElement red = xml_doc.CreateElement("red");
                    // Group names are Group_contennt_name followed by 1, 2 or 3, for red, purple
                    // and orange in that order.
                    red.SetAttribute("name", Group_contennt_name + "1");
                    ele.AppendChild(red);
                    // Creates keys r1 to r5; the loop bounds must match the five r-cases in
                    // setLabel.
                    for (int i = 1; i <= 5; i++)
                    {
                        XmlElement KEY_red = xml_doc.CreateElement("KEY");
                        KEY_red.SetAttribute("name", "r" + i);
                        // The three attributes are created for every key so that
                        // overWriteObject2Main later only overwrites them; an empty type is how
                        // setLabel tells that a key is unassigned.
                        KEY_red.SetAttribute("userDefineName", null);
                        KEY_red.SetAttribute("type", null);
                        KEY_red.SetAttribute("path", null);
                        red.AppendChild(KEY_red);
                    }
                    //purple
                    XmlElement purple = xml_doc.CreateElement("purple");
                    purple.SetAttribute("name", Group_contennt_name + "2");
                    ele.AppendChild(purple);
                    for (int i = 1; i <= 5; i++)
                    {
                        XmlElement KEY_purple = xml_doc.CreateElement("KEY");
                        KEY_purple.SetAttribute("name", "p" + i);
                        KEY_purple.SetAttribute("userDefineName", null);
                        KEY_purple.SetAttribute("type", null);
                        KEY_purple.SetAttribute("path", null);
                        purple.AppendChild(KEY_purple);
                    }
                    //orange
                    XmlElement orange = xml_doc.CreateElement("orange");
                    orange.SetAttribute("name", Group_contennt_name + "3");
                    ele.AppendChild(orange);
                    for (int i = 1; i <= 5; i++)
                    {
                        XmlElement KEY_orange = xml_doc.CreateElement("KEY");
                        KEY_orange.SetAttribute("name", "o" + i);
                        KEY_orange.SetAttribute("userDefineName", null);
                        KEY_orange.SetAttribute("type", null);
                        KEY_orange.SetAttribute("path", null);
                        orange.AppendChild(KEY_orange);
                    }
                    //light(default)
                    XmlElement light = xml_doc.CreateElement("light");
                    light.SetAttribute("light1", "1");
                    light.SetAttribute("light2", "1");
                    light.SetAttribute("light3", "1");
                    light.SetAttribute("light4", "1");
                    ele.AppendChild(light);
                    //LightColor
                    XmlElement LightColor = xml_doc.CreateElement("LightColor");
                    LightColor.SetAttribute("current_color1", "#FF0000");
                    LightColor.SetAttribute("current_color2", "#0000FF");
                    LightColor.SetAttribute("current_color3", "#00FF00");
                    LightColor.SetAttribute("current_color4", "#FFFFFF");
                    ele.AppendChild(LightColor);
                    // Saved as Main.xml inside the profile folder, the same file name
                    // overWriteObject2Main loads from currentProfilePath.
                    xml_doc.Save(path + @"\Main.xml");
                }
                else
                {
                    return;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
    }
}
