#pragma warning disable 1591

namespace PredatorSense {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Shapes;
    
    
    /// <summary>
    /// HotKeyUI
    /// </summary>
    public partial class HotKeyUI : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        
        #line 23 "..\..\..\HotKeyUI.xaml"
        internal PredatorSense.HotKeyUI funcWindow;
        
        #line default
        #line hidden
        
        
        #line 26 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Viewbox wndViewbox;
        
        #line default
        #line hidden
        
        
        #line 30 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image main_bg;
        
        #line default
        #line hidden
        
        
        #line 34 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image title;
        
        #line default
        #line hidden
        
        
        #line 36 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Border keyUI;
        
        #line default
        #line hidden
        
        
        #line 38 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image bg_inner;
        
        #line default
        #line hidden
        
        
        #line 43 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image Klogo;
        
        #line default
        #line hidden
        
        
        #line 46 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TabControl funcSwitch;
        
        #line default
        #line hidden
        
        
        #line 64 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TabItem assignPage;
        
        #line default
        #line hidden
        
        
        #line 65 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image keyAssignBackgroud;
        
        #line default
        #line hidden
        
        
        #line 66 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image img_center;
        
        #line default
        #line hidden
        
        
        #line 67 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image img_up;
        
        #line default
        #line hidden
        
        
        #line 68 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image img_down;
        
        #line default
        #line hidden
        
        
        #line 86 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.CheckBox OSD;
        
        #line default
        #line hidden
        
        
        #line 91 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Border KeyBG;
        
        #line default
        #line hidden
        
        
        #line 93 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Canvas p2_Key_assigment;
        
        #line default
        #line hidden
        
        
        #line 96 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Path background;
        
        #line default
        #line hidden
        
        
        #line 121 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock GroupNameTitle;
        
        #line default
        #line hidden
        
        
        #line 124 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Grid showGroupName_Grid;
        
        #line default
        #line hidden
        
        
        #line 128 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBox showGroupName;
        
        #line default
        #line hidden
        
        
        #line 137 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Border r;
        
        #line default
        #line hidden
        
        
        #line 149 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock r1Type;
        
        #line default
        #line hidden
        
        
        #line 151 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock r1Func;
        
        #line default
        #line hidden
        
        
        #line 154 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock r2Type;
        
        #line default
        #line hidden
        
        
        #line 157 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock r2Func;
        
        #line default
        #line hidden
        
        
        #line 159 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock r3Type;
        
        #line default
        #line hidden
        
        
        #line 161 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock r3Func;
        
        #line default
        #line hidden
        
        
        #line 164 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock r4Type;
        
        #line default
        #line hidden
        
        
        #line 166 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock r4Func;
        
        #line default
        #line hidden
        
        
        #line 168 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock r5Type;
        
        #line default
        #line hidden
        
        
        #line 170 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock r5Func;
        
        #line default
        #line hidden
        
        
        #line 174 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image r1;
        
        #line default
        #line hidden
        
        
        #line 176 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image r2;
        
        #line default
        #line hidden
        
        
        #line 178 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image r3;
        
        #line default
        #line hidden
        
        
        #line 180 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image r4;
        
        #line default
        #line hidden
        
        
        #line 182 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image r5;
        
        #line default
        #line hidden
        
        
        #line 188 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Border p;
        
        #line default
        #line hidden
        
        
        #line 201 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock p1Type;
        
        #line default
        #line hidden
        
        
        #line 203 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock p1Func;
        
        #line default
        #line hidden
        
        
        #line 206 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock p2Type;
        
        #line default
        #line hidden
        
        
        #line 209 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock p2Func;
        
        #line default
        #line hidden
        
        
        #line 211 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock p3Type;
        
        #line default
        #line hidden
        
        
        #line 213 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock p3Func;
        
        #line default
        #line hidden
        
        
        #line 216 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock p4Type;
        
        #line default
        #line hidden
        
        
        #line 218 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock p4Func;
        
        #line default
        #line hidden
        
        
        #line 220 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock p5Type;
        
        #line default
        #line hidden
        
        
        #line 222 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock p5Func;
        
        #line default
        #line hidden
        
        
        #line 227 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image p1;
        
        #line default
        #line hidden
        
        
        #line 229 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image p2;
        
        #line default
        #line hidden
        
        
        #line 231 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image p3;
        
        #line default
        #line hidden
        
        
        #line 233 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image p4;
        
        #line default
        #line hidden
        
        
        #line 235 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image p5;
        
        #line default
        #line hidden
        
        
        #line 241 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Border o;
        
        #line default
        #line hidden
        
        
        #line 254 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock o1Type;
        
        #line default
        #line hidden
        
        
        #line 256 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock o1Func;
        
        #line default
        #line hidden
        
        
        #line 259 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock o2Type;
        
        #line default
        #line hidden
        
        
        #line 262 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock o2Func;
        
        #line default
        #line hidden
        
        
        #line 264 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock o3Type;
        
        #line default
        #line hidden
        
        
        #line 266 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock o3Func;
        
        #line default
        #line hidden
        
        
        #line 269 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock o4Type;
        
        #line default
        #line hidden
        
        
        #line 271 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock o4Func;
        
        #line default
        #line hidden
        
        
        #line 273 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock o5Type;
        
        #line default
        #line hidden
        
        
        #line 275 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock o5Func;
        
        #line default
        #line hidden
        
        
        #line 280 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image o1;
        
        #line default
        #line hidden
        
        
        #line 282 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image o2;
        
        #line default
        #line hidden
        
        
        #line 284 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image o3;
        
        #line default
        #line hidden
        
        
        #line 286 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image o4;
        
        #line default
        #line hidden
        
        
        #line 288 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image o5;
        
        #line default
        #line hidden
        
        
        #line 298 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TabItem macroPage;
        
        #line default
        #line hidden
        
        
        #line 299 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image macroBackgroud;
        
        #line default
        #line hidden
        
        
        #line 300 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock macro_name_TextBlock;
        
        #line default
        #line hidden
        
        
        #line 301 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.ComboBox selectBox;
        
        #line default
        #line hidden
        
        
        #line 305 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button rename_macro_Button;
        
        #line default
        #line hidden
        
        
        #line 308 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button delete_macro_Button;
        
        #line default
        #line hidden
        
        
        #line 310 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.CheckBox fixDelayR;
        
        #line default
        #line hidden
        
        
        #line 313 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBox delayTime;
        
        #line default
        #line hidden
        
        
        #line 323 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.CheckBox recordDelayR;
        
        #line default
        #line hidden
        
        
        #line 326 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.CheckBox noDelayR;
        
        #line default
        #line hidden
        
        
        #line 329 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.ListBox listBoxView;
        
        #line default
        #line hidden
        
        
        #line 344 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Rectangle recording_save_Rectangle;
        
        #line default
        #line hidden
        
        
        #line 345 "..\..\..\HotKeyUI.xaml"
        internal PredatorSense.Controls.Start_Recording_Loading recording_animate;
        
        #line default
        #line hidden
        
        
        #line 362 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button recording_start_Button;
        
        #line default
        #line hidden
        
        
        #line 363 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button recording_stop_Button;
        
        #line default
        #line hidden
        
        
        #line 370 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button insertKey;
        
        #line default
        #line hidden
        
        
        #line 373 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button insertDelay;
        
        #line default
        #line hidden
        
        
        #line 385 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TabItem lightPage;
        
        #line default
        #line hidden
        
        
        #line 386 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image lightBackgroud;
        
        #line default
        #line hidden
        
        
        #line 392 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.TextBlock kbbl_notice;
        
        #line default
        #line hidden
        
        
        #line 396 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Path WASD_KB;
        
        #line default
        #line hidden
        
        
        #line 397 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Path TLDR_KB;
        
        #line default
        #line hidden
        
        
        #line 400 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Canvas lightA;
        
        #line default
        #line hidden
        
        
        #line 402 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Media.GradientStop gs_blockA_right_start;
        
        #line default
        #line hidden
        
        
        #line 404 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Media.GradientStop gs_blockA_right_end;
        
        #line default
        #line hidden
        
        
        #line 405 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Path WASD_zone1;
        
        #line default
        #line hidden
        
        
        #line 406 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Canvas lightB;
        
        #line default
        #line hidden
        
        
        #line 409 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Media.GradientStop gs_blockB_left_start;
        
        #line default
        #line hidden
        
        
        #line 411 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Media.GradientStop gs_blockB_left_end;
        
        #line default
        #line hidden
        
        
        #line 412 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Media.GradientStop gs_blockB_right_start;
        
        #line default
        #line hidden
        
        
        #line 414 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Media.GradientStop gs_blockB_right_end;
        
        #line default
        #line hidden
        
        
        #line 417 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Canvas lightC;
        
        #line default
        #line hidden
        
        
        #line 419 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Path key_light__zone_3;
        
        #line default
        #line hidden
        
        
        #line 421 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Media.GradientStop gs_blockC_left_start;
        
        #line default
        #line hidden
        
        
        #line 423 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Media.GradientStop gs_blockC_left_end;
        
        #line default
        #line hidden
        
        
        #line 424 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Media.GradientStop gs_blockC_right_start;
        
        #line default
        #line hidden
        
        
        #line 426 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Media.GradientStop gs_blockC_right_end;
        
        #line default
        #line hidden
        
        
        #line 428 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Path WASD_zone3;
        
        #line default
        #line hidden
        
        
        #line 429 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Canvas lightD;
        
        #line default
        #line hidden
        
        
        #line 431 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Path key_light_zone_4;
        
        #line default
        #line hidden
        
        
        #line 433 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Media.GradientStop gs_blockD_left_start;
        
        #line default
        #line hidden
        
        
        #line 435 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Media.GradientStop gs_blockD_left_end;
        
        #line default
        #line hidden
        
        
        #line 441 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.CheckBox onOffA;
        
        #line default
        #line hidden
        
        
        #line 442 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button onOffA_Color_Button;
        
        #line default
        #line hidden
        
        
        #line 445 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.CheckBox onOffB;
        
        #line default
        #line hidden
        
        
        #line 446 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button onOffB_Color_Button;
        
        #line default
        #line hidden
        
        
        #line 449 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.CheckBox onOffC;
        
        #line default
        #line hidden
        
        
        #line 450 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button onOffC_Color_Button;
        
        #line default
        #line hidden
        
        
        #line 453 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.CheckBox onOffD;
        
        #line default
        #line hidden
        
        
        #line 454 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button onOffD_Color_Button;
        
        #line default
        #line hidden
        
        
        #line 479 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Primitives.Popup color_Popup;
        
        #line default
        #line hidden
        
        
        #line 483 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Canvas color_select_item_1;
        
        #line default
        #line hidden
        
        
        #line 487 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Rectangle color_select_bg;
        
        #line default
        #line hidden
        
        
        #line 496 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Grid Basic_color_Grid;
        
        #line default
        #line hidden
        
        
        #line 501 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton basic_RadioButton1;
        
        #line default
        #line hidden
        
        
        #line 505 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton basic_RadioButton2;
        
        #line default
        #line hidden
        
        
        #line 513 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton basic_RadioButton3;
        
        #line default
        #line hidden
        
        
        #line 521 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton basic_RadioButton4;
        
        #line default
        #line hidden
        
        
        #line 529 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton basic_RadioButton5;
        
        #line default
        #line hidden
        
        
        #line 537 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton basic_RadioButton6;
        
        #line default
        #line hidden
        
        
        #line 545 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton basic_RadioButton7;
        
        #line default
        #line hidden
        
        
        #line 553 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton basic_RadioButton8;
        
        #line default
        #line hidden
        
        
        #line 561 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton basic_RadioButton9;
        
        #line default
        #line hidden
        
        
        #line 569 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton basic_RadioButton10;
        
        #line default
        #line hidden
        
        
        #line 575 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Grid Recent_color_Grid;
        
        #line default
        #line hidden
        
        
        #line 583 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton recent_RadioButton1;
        
        #line default
        #line hidden
        
        
        #line 587 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton recent_RadioButton2;
        
        #line default
        #line hidden
        
        
        #line 591 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton recent_RadioButton3;
        
        #line default
        #line hidden
        
        
        #line 599 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton recent_RadioButton4;
        
        #line default
        #line hidden
        
        
        #line 607 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton recent_RadioButton5;
        
        #line default
        #line hidden
        
        
        #line 615 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton recent_RadioButton6;
        
        #line default
        #line hidden
        
        
        #line 623 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton recent_RadioButton7;
        
        #line default
        #line hidden
        
        
        #line 631 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton recent_RadioButton8;
        
        #line default
        #line hidden
        
        
        #line 639 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton recent_RadioButton9;
        
        #line default
        #line hidden
        
        
        #line 647 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.RadioButton recent_RadioButton10;
        
        #line default
        #line hidden
        
        
        #line 651 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button Animate_Close_Button;
        
        #line default
        #line hidden
        
        
        #line 663 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button Animate_Minimize_Button;
        
        #line default
        #line hidden
        
        
        #line 665 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button Animate_Setting_Button;
        
        #line default
        #line hidden
        
        
        #line 670 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button returnMainB;
        
        #line default
        #line hidden
        
        
        #line 678 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image backB;
        
        #line default
        #line hidden
        
        
        #line 693 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.ListBox profileList;
        
        #line default
        #line hidden
        
        
        #line 699 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button newProfile;
        
        #line default
        #line hidden
        
        
        #line 700 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Viewbox button_add;
        
        #line default
        #line hidden
        
        
        #line 702 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Path icon_add;
        
        #line default
        #line hidden
        
        
        #line 705 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button deleteProfile;
        
        #line default
        #line hidden
        
        
        #line 706 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Viewbox button_delete;
        
        #line default
        #line hidden
        
        
        #line 708 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Path icon_delete;
        
        #line default
        #line hidden
        
        
        #line 711 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button profileOption;
        
        #line default
        #line hidden
        
        
        #line 712 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Viewbox button_more;
        
        #line default
        #line hidden
        
        
        #line 714 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Path icon_more;
        
        #line default
        #line hidden
        
        
        #line 723 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Canvas showOption;
        
        #line default
        #line hidden
        
        internal System.Windows.Shapes.Path bg;
        
        
        #line 732 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Rectangle div_line;
        
        #line default
        #line hidden
        
        
        #line 733 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Rectangle div_line_0;
        
        #line default
        #line hidden
        
        
        #line 734 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Rectangle div_line_1;
        
        #line default
        #line hidden
        
        
        #line 737 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Label copy;
        
        #line default
        #line hidden
        
        
        #line 738 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Label import;
        
        #line default
        #line hidden
        
        
        #line 739 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Label Export;
        
        #line default
        #line hidden
        
        
        #line 740 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Label exAll;
        
        #line default
        #line hidden
        
        
        #line 742 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Border mainUI;
        
        #line default
        #line hidden
        
        
        #line 745 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Grid Center_Grid;
        
        #line default
        #line hidden
        
        
        #line 747 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image armor;
        
        #line default
        #line hidden
        
        
        #line 751 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button Main_Close_Button;
        
        #line default
        #line hidden
        
        
        #line 758 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button Main_Minimize_Button;
        
        #line default
        #line hidden
        
        
        #line 760 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button Main_Setting_Button;
        
        #line default
        #line hidden
        
        
        #line 776 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image logo;
        
        #line default
        #line hidden
        
        
        #line 777 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image heart;
        
        #line default
        #line hidden
        
        
        #line 778 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Label cpu_frequency_label;
        
        #line default
        #line hidden
        
        
        #line 781 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image nb17;
        
        #line default
        #line hidden
        
        
        #line 783 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Grid Grid_Left;
        
        #line default
        #line hidden
        
        
        #line 784 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Path line;
        
        #line default
        #line hidden
        
        
        #line 785 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Viewbox circle;
        
        #line default
        #line hidden
        
        
        #line 786 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Path Path;
        
        #line default
        #line hidden
        
        
        #line 787 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Path Path_0;
        
        #line default
        #line hidden
        
        
        #line 798 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.ComboBox profileName;
        
        #line default
        #line hidden
        
        
        #line 802 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image Mimg;
        
        #line default
        #line hidden
        
        
        #line 807 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image ic_profile;
        
        #line default
        #line hidden
        
        
        #line 811 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Label profile_hotkey_title;
        
        #line default
        #line hidden
        
        
        #line 817 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Button edit;
        
        #line default
        #line hidden
        
        
        #line 824 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Grid Grid_Right;
        
        #line default
        #line hidden
        
        
        #line 831 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image ic_temp;
        
        #line default
        #line hidden
        
        
        #line 836 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image btn_DegreeC;
        
        #line default
        #line hidden
        
        
        #line 841 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image btn_DegreeF;
        
        #line default
        #line hidden
        
        
        #line 848 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Label CPU_temp;
        
        #line default
        #line hidden
        
        
        #line 849 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Label CPU_temp_unit;
        
        #line default
        #line hidden
        
        
        #line 852 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Label SYSTEM_temp;
        
        #line default
        #line hidden
        
        
        #line 853 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Label SYSTEM_temp_unit;
        
        #line default
        #line hidden
        
        
        #line 856 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image ic_div;
        
        #line default
        #line hidden
        
        
        #line 862 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Image ic_fan;
        
        #line default
        #line hidden
        
        
        #line 867 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Label CPU_rpm;
        
        #line default
        #line hidden
        
        
        #line 874 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Label SYSTEM_rpm;
        
        #line default
        #line hidden
        
        
        #line 880 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Label FROSTCORE_rpm_title;
        
        #line default
        #line hidden
        
        
        #line 882 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Label FROSTCORE_rpm;
        
        #line default
        #line hidden
        
        
        #line 885 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Controls.Label FROSTCORE_rpm_unit;
        
        #line default
        #line hidden
        
        
        #line 901 "..\..\..\HotKeyUI.xaml"
        internal System.Windows.Shapes.Rectangle bg_mask_Rectangle;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/PredatorSense;V1.0.3008.0000;component/hotkeyui.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\HotKeyUI.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.funcWindow = ((PredatorSense.HotKeyUI)(target));
            
            #line 23 "..\..\..\HotKeyUI.xaml"
            this.funcWindow.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Window_MouseDown);
            
            #line default
            #line hidden
            
            #line 25 "..\..\..\HotKeyUI.xaml"
            this.funcWindow.Loaded += new System.Windows.RoutedEventHandler(this.funcWindow_Loaded);
            
            #line default
            #line hidden
            
            #line 23 "..\..\..\HotKeyUI.xaml"
            this.funcWindow.Activated += new System.EventHandler(this.funcWindow_Activated);
            
            #line default
            #line hidden
            
            #line 23 "..\..\..\HotKeyUI.xaml"
            this.funcWindow.LocationChanged += new System.EventHandler(this.funcWindow_LocationChanged);
            
            #line default
            #line hidden
            
            #line 23 "..\..\..\HotKeyUI.xaml"
            this.funcWindow.Closing += new System.ComponentModel.CancelEventHandler(this.funcWindow_Closing);
            
            #line default
            #line hidden
            
            #line 23 "..\..\..\HotKeyUI.xaml"
            this.funcWindow.StateChanged += new System.EventHandler(this.mainWindow_StateChanged);
            
            #line default
            #line hidden
            return;
            case 2:
            this.wndViewbox = ((System.Windows.Controls.Viewbox)(target));
            return;
            case 3:
            this.main_bg = ((System.Windows.Controls.Image)(target));
            return;
            case 4:
            this.title = ((System.Windows.Controls.Image)(target));
            return;
            case 5:
            this.keyUI = ((System.Windows.Controls.Border)(target));
            return;
            case 6:
            this.bg_inner = ((System.Windows.Controls.Image)(target));
            return;
            case 7:
            this.Klogo = ((System.Windows.Controls.Image)(target));
            return;
            case 8:
            this.funcSwitch = ((System.Windows.Controls.TabControl)(target));
            return;
            case 9:
            this.assignPage = ((System.Windows.Controls.TabItem)(target));
            return;
            case 10:
            this.keyAssignBackgroud = ((System.Windows.Controls.Image)(target));
            return;
            case 11:
            this.img_center = ((System.Windows.Controls.Image)(target));
            return;
            case 12:
            this.img_up = ((System.Windows.Controls.Image)(target));
            return;
            case 13:
            this.img_down = ((System.Windows.Controls.Image)(target));
            return;
            case 14:
            
            #line 73 "..\..\..\HotKeyUI.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.up_Click);
            
            #line default
            #line hidden
            return;
            case 15:
            
            #line 77 "..\..\..\HotKeyUI.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.down_Click);
            
            #line default
            #line hidden
            return;
            case 16:
            this.OSD = ((System.Windows.Controls.CheckBox)(target));
            
            #line 88 "..\..\..\HotKeyUI.xaml"
            this.OSD.Checked += new System.Windows.RoutedEventHandler(this.OSD_on);
            
            #line default
            #line hidden
            
            #line 90 "..\..\..\HotKeyUI.xaml"
            this.OSD.Unchecked += new System.Windows.RoutedEventHandler(this.OSD_off);
            
            #line default
            #line hidden
            return;
            case 17:
            this.KeyBG = ((System.Windows.Controls.Border)(target));
            return;
            case 18:
            this.p2_Key_assigment = ((System.Windows.Controls.Canvas)(target));
            return;
            case 19:
            this.background = ((System.Windows.Shapes.Path)(target));
            return;
            case 20:
            this.GroupNameTitle = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 21:
            this.showGroupName_Grid = ((System.Windows.Controls.Grid)(target));
            return;
            case 22:
            this.showGroupName = ((System.Windows.Controls.TextBox)(target));
            
            #line 128 "..\..\..\HotKeyUI.xaml"
            this.showGroupName.GotMouseCapture += new System.Windows.Input.MouseEventHandler(this.showGroupName_GotMouseCapture);
            
            #line default
            #line hidden
            
            #line 128 "..\..\..\HotKeyUI.xaml"
            this.showGroupName.LostFocus += new System.Windows.RoutedEventHandler(this.showGroupName_LostFocus);
            
            #line default
            #line hidden
            
            #line 129 "..\..\..\HotKeyUI.xaml"
            this.showGroupName.KeyDown += new System.Windows.Input.KeyEventHandler(this.showGroupName_KeyDown);
            
            #line default
            #line hidden
            
            #line 129 "..\..\..\HotKeyUI.xaml"
            this.showGroupName.PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.showGroupName_PreviewTextInput);
            
            #line default
            #line hidden
            return;
            case 23:
            this.r = ((System.Windows.Controls.Border)(target));
            return;
            case 24:
            this.r1Type = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 25:
            this.r1Func = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 26:
            this.r2Type = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 27:
            this.r2Func = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 28:
            this.r3Type = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 29:
            this.r3Func = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 30:
            this.r4Type = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 31:
            this.r4Func = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 32:
            this.r5Type = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 33:
            this.r5Func = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 34:
            
            #line 180 "..\..\..\HotKeyUI.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.popAssignmentWindow);
            
            #line default
            #line hidden
            return;
            case 35:
            
            #line 182 "..\..\..\HotKeyUI.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.popAssignmentWindow);
            
            #line default
            #line hidden
            return;
            case 36:
            
            #line 184 "..\..\..\HotKeyUI.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.popAssignmentWindow);
            
            #line default
            #line hidden
            return;
            case 37:
            
            #line 186 "..\..\..\HotKeyUI.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.popAssignmentWindow);
            
            #line default
            #line hidden
            return;
            case 38:
            
            #line 188 "..\..\..\HotKeyUI.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.popAssignmentWindow);
            
            #line default
            #line hidden
            return;
            case 39:
            this.r1 = ((System.Windows.Controls.Image)(target));
            return;
            case 40:
            this.r2 = ((System.Windows.Controls.Image)(target));
            return;
            case 41:
            this.r3 = ((System.Windows.Controls.Image)(target));
            return;
            case 42:
            this.r4 = ((System.Windows.Controls.Image)(target));
            return;
            case 43:
            this.r5 = ((System.Windows.Controls.Image)(target));
            return;
            case 44:
            this.p = ((System.Windows.Controls.Border)(target));
            return;
            case 45:
            this.p1Type = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 46:
            this.p1Func = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 47:
            this.p2Type = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 48:
            this.p2Func = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 49:
            this.p3Type = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 50:
            this.p3Func = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 51:
            this.p4Type = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 52:
            this.p4Func = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 53:
            this.p5Type = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 54:
            this.p5Func = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 55:
            
            #line 260 "..\..\..\HotKeyUI.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.popAssignmentWindow);
            
            #line default
            #line hidden
            return;
            case 56:
            
            #line 262 "..\..\..\HotKeyUI.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.popAssignmentWindow);
            
            #line default
            #line hidden
            return;
            case 57:
            
            #line 264 "..\..\..\HotKeyUI.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.popAssignmentWindow);
            
            #line default
            #line hidden
            return;
            case 58:
            
            #line 265 "..\..\..\HotKeyUI.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.popAssignmentWindow);
            
            #line default
            #line hidden
            return;
            case 59:
            
            #line 266 "..\..\..\HotKeyUI.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.popAssignmentWindow);
            
            #line default
            #line hidden
            return;
            case 60:
            this.p1 = ((System.Windows.Controls.Image)(target));
            return;
            case 61:
            this.p2 = ((System.Windows.Controls.Image)(target));
            return;
            case 62:
            this.p3 = ((System.Windows.Controls.Image)(target));
            return;
            case 63:
            this.p4 = ((System.Windows.Controls.Image)(target));
            return;
            case 64:
            this.p5 = ((System.Windows.Controls.Image)(target));
            return;
            case 65:
            this.o = ((System.Windows.Controls.Border)(target));
            return;
            case 66:
            this.o1Type = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 67:
            this.o1Func = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 68:
            this.o2Type = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 69:
            this.o2Func = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 70:
            this.o3Type = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 71:
            this.o3Func = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 72:
            this.o4Type = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 73:
            this.o4Func = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 74:
            this.o5Type = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 75:
            this.o5Func = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 76:
            
            #line 304 "..\..\..\HotKeyUI.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.popAssignmentWindow);
            
            #line default
            #line hidden
            return;
            case 77:
            
            #line 306 "..\..\..\HotKeyUI.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.popAssignmentWindow);
            
            #line default
            #line hidden
            return;
            case 78:
            
            #line 308 "..\..\..\HotKeyUI.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.popAssignmentWindow);
            
            #line default
            #line hidden
            return;
            case 79:
            
            #line 309 "..\..\..\HotKeyUI.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.popAssignmentWindow);
            
            #line default
            #line hidden
            return;
            case 80:
            
            #line 310 "..\..\..\HotKeyUI.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.popAssignmentWindow);
            
            #line default
            #line hidden
            return;
            case 81:
            this.o1 = ((System.Windows.Controls.Image)(target));
            return;
            case 82:
            this.o2 = ((System.Windows.Controls.Image)(target));
            return;
            case 83:
            this.o3 = ((System.Windows.Controls.Image)(target));
            return;
            case 84:
            this.o4 = ((System.Windows.Controls.Image)(target));
            return;
            case 85:
            this.o5 = ((System.Windows.Controls.Image)(target));
            return;
            case 86:
            this.macroPage = ((System.Windows.Controls.TabItem)(target));
            return;
            case 87:
            this.macroBackgroud = ((System.Windows.Controls.Image)(target));
            return;
            case 88:
            this.macro_name_TextBlock = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 89:
            this.selectBox = ((System.Windows.Controls.ComboBox)(target));
            
            #line 301 "..\..\..\HotKeyUI.xaml"
            this.selectBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBox_SelectionChanged);
            
            #line default
            #line hidden
            
            #line 303 "..\..\..\HotKeyUI.xaml"
            this.selectBox.KeyDown += new System.Windows.Input.KeyEventHandler(this.selectBox_KeyDown);
            
            #line default
            #line hidden
            
            #line 303 "..\..\..\HotKeyUI.xaml"
            this.selectBox.GotKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(this.selectBox_GotKeyboardFocus);
            
            #line default
            #line hidden
            
            #line 311 "..\..\..\HotKeyUI.xaml"
            this.selectBox.DropDownOpened += new System.EventHandler(this.selectBox_DropDownOpened);
            
            #line default
            #line hidden
            return;
            case 90:
            this.rename_macro_Button = ((System.Windows.Controls.Button)(target));
            
            #line 306 "..\..\..\HotKeyUI.xaml"
            this.rename_macro_Button.Click += new System.Windows.RoutedEventHandler(this.rename_macro_Button_Click);
            
            #line default
            #line hidden
            return;
            case 91:
            this.delete_macro_Button = ((System.Windows.Controls.Button)(target));
            
            #line 309 "..\..\..\HotKeyUI.xaml"
            this.delete_macro_Button.Click += new System.Windows.RoutedEventHandler(this.delete_macro_Button_Click);
            
            #line default
            #line hidden
            return;
            case 92:
            this.fixDelayR = ((System.Windows.Controls.CheckBox)(target));
            
            #line 311 "..\..\..\HotKeyUI.xaml"
            this.fixDelayR.Checked += new System.Windows.RoutedEventHandler(this.fixDelayR_Checked);
            
            #line default
            #line hidden
            
            #line 312 "..\..\..\HotKeyUI.xaml"
            this.fixDelayR.Unchecked += new System.Windows.RoutedEventHandler(this.fixDelayR_Unchecked);
            
            #line default
            #line hidden
            return;
            case 93:
            this.delayTime = ((System.Windows.Controls.TextBox)(target));
            
            #line 315 "..\..\..\HotKeyUI.xaml"
            this.delayTime.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.delayTime_PreviewKeyDown);
            
            #line default
            #line hidden
            
            #line 320 "..\..\..\HotKeyUI.xaml"
            this.delayTime.LostFocus += new System.Windows.RoutedEventHandler(this.delayTime_LostFocus);
            
            #line default
            #line hidden
            return;
            case 94:
            this.recordDelayR = ((System.Windows.Controls.CheckBox)(target));
            
            #line 324 "..\..\..\HotKeyUI.xaml"
            this.recordDelayR.Checked += new System.Windows.RoutedEventHandler(this.recordDelayR_Checked);
            
            #line default
            #line hidden
            
            #line 325 "..\..\..\HotKeyUI.xaml"
            this.recordDelayR.Unchecked += new System.Windows.RoutedEventHandler(this.recordDelayR_Unchecked);
            
            #line default
            #line hidden
            return;
            case 95:
            this.noDelayR = ((System.Windows.Controls.CheckBox)(target));
            
            #line 328 "..\..\..\HotKeyUI.xaml"
            this.noDelayR.Checked += new System.Windows.RoutedEventHandler(this.noDelayR_Checked);
            
            #line default
            #line hidden
            
            #line 329 "..\..\..\HotKeyUI.xaml"
            this.noDelayR.Unchecked += new System.Windows.RoutedEventHandler(this.noDelayR_Unchecked);
            
            #line default
            #line hidden
            return;
            case 96:
            this.listBoxView = ((System.Windows.Controls.ListBox)(target));
            
            #line 334 "..\..\..\HotKeyUI.xaml"
            this.listBoxView.MouseMove += new System.Windows.Input.MouseEventHandler(this.listBoxView_MouseMove);
            
            #line default
            #line hidden
            
            #line 336 "..\..\..\HotKeyUI.xaml"
            this.listBoxView.Drop += new System.Windows.DragEventHandler(this.listBoxView_Drop);
            
            #line default
            #line hidden
            
            #line 337 "..\..\..\HotKeyUI.xaml"
            this.listBoxView.DragOver += new System.Windows.DragEventHandler(this.listBoxView_DragOver);
            
            #line default
            #line hidden
            
            #line 338 "..\..\..\HotKeyUI.xaml"
            this.listBoxView.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxView_SelectionChanged);
            
            #line default
            #line hidden
            
            #line 338 "..\..\..\HotKeyUI.xaml"
            this.listBoxView.DragLeave += new System.Windows.DragEventHandler(this.listBoxView_DragLeave);
            
            #line default
            #line hidden
            return;
            case 97:
            this.recording_save_Rectangle = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 98:
            this.recording_animate = ((PredatorSense.Controls.Start_Recording_Loading)(target));
            return;
            case 99:
            this.recording_start_Button = ((System.Windows.Controls.Button)(target));
            
            #line 361 "..\..\..\HotKeyUI.xaml"
            this.recording_start_Button.Click += new System.Windows.RoutedEventHandler(this.recording_start_Button_Click);
            
            #line default
            #line hidden
            return;
            case 100:
            this.recording_stop_Button = ((System.Windows.Controls.Button)(target));
            
            #line 365 "..\..\..\HotKeyUI.xaml"
            this.recording_stop_Button.Click += new System.Windows.RoutedEventHandler(this.recording_stop_Button_Click);
            
            #line default
            #line hidden
            return;
            case 101:
            this.insertKey = ((System.Windows.Controls.Button)(target));
            
            #line 370 "..\..\..\HotKeyUI.xaml"
            this.insertKey.Click += new System.Windows.RoutedEventHandler(this.insertKey_Click);
            
            #line default
            #line hidden
            return;
            case 102:
            this.insertDelay = ((System.Windows.Controls.Button)(target));
            
            #line 375 "..\..\..\HotKeyUI.xaml"
            this.insertDelay.Click += new System.Windows.RoutedEventHandler(this.insertDelay_Click);
            
            #line default
            #line hidden
            return;
            case 103:
            this.lightPage = ((System.Windows.Controls.TabItem)(target));
            return;
            case 104:
            this.lightBackgroud = ((System.Windows.Controls.Image)(target));
            return;
            case 105:
            this.kbbl_notice = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 106:
            this.WASD_KB = ((System.Windows.Shapes.Path)(target));
            return;
            case 107:
            this.TLDR_KB = ((System.Windows.Shapes.Path)(target));
            return;
            case 108:
            this.lightA = ((System.Windows.Controls.Canvas)(target));
            return;
            case 109:
            this.gs_blockA_right_start = ((System.Windows.Media.GradientStop)(target));
            return;
            case 110:
            this.gs_blockA_right_end = ((System.Windows.Media.GradientStop)(target));
            return;
            case 111:
            this.WASD_zone1 = ((System.Windows.Shapes.Path)(target));
            return;
            case 112:
            this.lightB = ((System.Windows.Controls.Canvas)(target));
            return;
            case 113:
            this.gs_blockB_left_start = ((System.Windows.Media.GradientStop)(target));
            return;
            case 114:
            this.gs_blockB_left_end = ((System.Windows.Media.GradientStop)(target));
            return;
            case 115:
            this.gs_blockB_right_start = ((System.Windows.Media.GradientStop)(target));
            return;
            case 116:
            this.gs_blockB_right_end = ((System.Windows.Media.GradientStop)(target));
            return;
            case 117:
            this.lightC = ((System.Windows.Controls.Canvas)(target));
            return;
            case 118:
            this.key_light__zone_3 = ((System.Windows.Shapes.Path)(target));
            return;
            case 119:
            this.gs_blockC_left_start = ((System.Windows.Media.GradientStop)(target));
            return;
            case 120:
            this.gs_blockC_left_end = ((System.Windows.Media.GradientStop)(target));
            return;
            case 121:
            this.gs_blockC_right_start = ((System.Windows.Media.GradientStop)(target));
            return;
            case 122:
            this.gs_blockC_right_end = ((System.Windows.Media.GradientStop)(target));
            return;
            case 123:
            this.WASD_zone3 = ((System.Windows.Shapes.Path)(target));
            return;
            case 124:
            this.lightD = ((System.Windows.Controls.Canvas)(target));
            return;
            case 125:
            this.key_light_zone_4 = ((System.Windows.Shapes.Path)(target));
            return;
            case 126:
            this.gs_blockD_left_start = ((System.Windows.Media.GradientStop)(target));
            return;
            case 127:
            this.gs_blockD_left_end = ((System.Windows.Media.GradientStop)(target));
            return;
            case 128:
            this.onOffA = ((System.Windows.Controls.CheckBox)(target));
            
            #line 441 "..\..\..\HotKeyUI.xaml"
            this.onOffA.Checked += new System.Windows.RoutedEventHandler(this.onOffA_Checked);
            
            #line default
            #line hidden
            
            #line 441 "..\..\..\HotKeyUI.xaml"
            this.onOffA.Unchecked += new System.Windows.RoutedEventHandler(this.onOffA_Unchecked);
            
            #line default
            #line hidden
            return;
            case 129:
            this.onOffA_Color_Button = ((System.Windows.Controls.Button)(target));
            
            #line 442 "..\..\..\HotKeyUI.xaml"
            this.onOffA_Color_Button.Click += new System.Windows.RoutedEventHandler(this.Color_Button_Click);
            
            #line default
            #line hidden
            return;
            case 130:
            this.onOffB = ((System.Windows.Controls.CheckBox)(target));
            
            #line 445 "..\..\..\HotKeyUI.xaml"
            this.onOffB.Checked += new System.Windows.RoutedEventHandler(this.onOffB_Checked);
            
            #line default
            #line hidden
            
            #line 445 "..\..\..\HotKeyUI.xaml"
            this.onOffB.Unchecked += new System.Windows.RoutedEventHandler(this.onOffB_Unchecked);
            
            #line default
            #line hidden
            return;
            case 131:
            this.onOffB_Color_Button = ((System.Windows.Controls.Button)(target));
            
            #line 446 "..\..\..\HotKeyUI.xaml"
            this.onOffB_Color_Button.Click += new System.Windows.RoutedEventHandler(this.Color_Button_Click);
            
            #line default
            #line hidden
            return;
            case 132:
            this.onOffC = ((System.Windows.Controls.CheckBox)(target));
            
            #line 449 "..\..\..\HotKeyUI.xaml"
            this.onOffC.Checked += new System.Windows.RoutedEventHandler(this.onOffC_Checked);
            
            #line default
            #line hidden
            
            #line 449 "..\..\..\HotKeyUI.xaml"
            this.onOffC.Unchecked += new System.Windows.RoutedEventHandler(this.onOffC_Unchecked);
            
            #line default
            #line hidden
            return;
            case 133:
            this.onOffC_Color_Button = ((System.Windows.Controls.Button)(target));
            
            #line 450 "..\..\..\HotKeyUI.xaml"
            this.onOffC_Color_Button.Click += new System.Windows.RoutedEventHandler(this.Color_Button_Click);
            
            #line default
            #line hidden
            return;
            case 134:
            this.onOffD = ((System.Windows.Controls.CheckBox)(target));
            
            #line 453 "..\..\..\HotKeyUI.xaml"
            this.onOffD.Checked += new System.Windows.RoutedEventHandler(this.onOffD_Checked);
            
            #line default
            #line hidden
            
            #line 453 "..\..\..\HotKeyUI.xaml"
            this.onOffD.Unchecked += new System.Windows.RoutedEventHandler(this.onOffD_Unchecked);
            
            #line default
            #line hidden
            return;
            case 135:
            this.onOffD_Color_Button = ((System.Windows.Controls.Button)(target));
            
            #line 454 "..\..\..\HotKeyUI.xaml"
            this.onOffD_Color_Button.Click += new System.Windows.RoutedEventHandler(this.Color_Button_Click);
            
            #line default
            #line hidden
            return;
            case 136:
            this.color_Popup = ((System.Windows.Controls.Primitives.Popup)(target));
            return;
            case 137:
            this.color_select_item_1 = ((System.Windows.Controls.Canvas)(target));
            return;
            case 138:
            this.color_select_bg = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 139:
            this.Basic_color_Grid = ((System.Windows.Controls.Grid)(target));
            return;
            case 140:
            this.basic_RadioButton1 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 501 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton1.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 501 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton1.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 141:
            this.basic_RadioButton2 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 505 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton2.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 505 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton2.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 142:
            this.basic_RadioButton3 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 513 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton3.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 513 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton3.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 143:
            this.basic_RadioButton4 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 521 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton4.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 521 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton4.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 144:
            this.basic_RadioButton5 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 529 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton5.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 529 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton5.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 145:
            this.basic_RadioButton6 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 537 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton6.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 537 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton6.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 146:
            this.basic_RadioButton7 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 545 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton7.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 545 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton7.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 147:
            this.basic_RadioButton8 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 553 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton8.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 553 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton8.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 148:
            this.basic_RadioButton9 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 561 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton9.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 561 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton9.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 149:
            this.basic_RadioButton10 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 569 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton10.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 569 "..\..\..\HotKeyUI.xaml"
            this.basic_RadioButton10.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 150:
            this.Recent_color_Grid = ((System.Windows.Controls.Grid)(target));
            return;
            case 151:
            this.recent_RadioButton1 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 583 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton1.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 583 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton1.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 152:
            this.recent_RadioButton2 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 587 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton2.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 587 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton2.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 153:
            this.recent_RadioButton3 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 591 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton3.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 591 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton3.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 154:
            this.recent_RadioButton4 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 599 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton4.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 599 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton4.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 155:
            this.recent_RadioButton5 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 607 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton5.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 607 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton5.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 156:
            this.recent_RadioButton6 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 615 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton6.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 615 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton6.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 157:
            this.recent_RadioButton7 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 623 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton7.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 623 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton7.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 158:
            this.recent_RadioButton8 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 631 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton8.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 631 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton8.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 159:
            this.recent_RadioButton9 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 639 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton9.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 639 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton9.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 160:
            this.recent_RadioButton10 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 647 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton10.Checked += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Checked);
            
            #line default
            #line hidden
            
            #line 647 "..\..\..\HotKeyUI.xaml"
            this.recent_RadioButton10.Click += new System.Windows.RoutedEventHandler(this.Color_RadioButtob_Click);
            
            #line default
            #line hidden
            return;
            case 161:
            
            #line 655 "..\..\..\HotKeyUI.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.More_color_pick_Click);
            
            #line default
            #line hidden
            return;
            case 162:
            this.Animate_Close_Button = ((System.Windows.Controls.Button)(target));
            
            #line 663 "..\..\..\HotKeyUI.xaml"
            this.Animate_Close_Button.Click += new System.Windows.RoutedEventHandler(this.cancelWindow);
            
            #line default
            #line hidden
            
            #line 664 "..\..\..\HotKeyUI.xaml"
            this.Animate_Close_Button.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.cancelWindow);
            
            #line default
            #line hidden
            return;
            case 163:
            this.Animate_Minimize_Button = ((System.Windows.Controls.Button)(target));
            
            #line 665 "..\..\..\HotKeyUI.xaml"
            this.Animate_Minimize_Button.Click += new System.Windows.RoutedEventHandler(this.withdrawWindows);
            
            #line default
            #line hidden
            
            #line 665 "..\..\..\HotKeyUI.xaml"
            this.Animate_Minimize_Button.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.withdrawWindows);
            
            #line default
            #line hidden
            return;
            case 164:
            this.Animate_Setting_Button = ((System.Windows.Controls.Button)(target));
            
            #line 667 "..\..\..\HotKeyUI.xaml"
            this.Animate_Setting_Button.Click += new System.Windows.RoutedEventHandler(this.configurationWindow);
            
            #line default
            #line hidden
            return;
            case 165:
            this.returnMainB = ((System.Windows.Controls.Button)(target));
            
            #line 674 "..\..\..\HotKeyUI.xaml"
            this.returnMainB.Click += new System.Windows.RoutedEventHandler(this.returnMainB_Click);
            
            #line default
            #line hidden
            
            #line 676 "..\..\..\HotKeyUI.xaml"
            this.returnMainB.MouseEnter += new System.Windows.Input.MouseEventHandler(this.returnMainB_MouseEnter);
            
            #line default
            #line hidden
            
            #line 677 "..\..\..\HotKeyUI.xaml"
            this.returnMainB.MouseLeave += new System.Windows.Input.MouseEventHandler(this.returnMainB_MouseLeave);
            
            #line default
            #line hidden
            return;
            case 166:
            this.backB = ((System.Windows.Controls.Image)(target));
            return;
            case 167:
            this.profileList = ((System.Windows.Controls.ListBox)(target));
            
            #line 693 "..\..\..\HotKeyUI.xaml"
            this.profileList.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.profileList_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 168:
            this.newProfile = ((System.Windows.Controls.Button)(target));
            
            #line 701 "..\..\..\HotKeyUI.xaml"
            this.newProfile.Click += new System.Windows.RoutedEventHandler(this.newProfile_Click);
            
            #line default
            #line hidden
            return;
            case 169:
            this.button_add = ((System.Windows.Controls.Viewbox)(target));
            return;
            case 170:
            this.icon_add = ((System.Windows.Shapes.Path)(target));
            return;
            case 171:
            this.deleteProfile = ((System.Windows.Controls.Button)(target));
            
            #line 706 "..\..\..\HotKeyUI.xaml"
            this.deleteProfile.Click += new System.Windows.RoutedEventHandler(this.deleteProfile_Click);
            
            #line default
            #line hidden
            return;
            case 172:
            this.button_delete = ((System.Windows.Controls.Viewbox)(target));
            return;
            case 173:
            this.icon_delete = ((System.Windows.Shapes.Path)(target));
            return;
            case 174:
            this.profileOption = ((System.Windows.Controls.Button)(target));
            
            #line 713 "..\..\..\HotKeyUI.xaml"
            this.profileOption.Click += new System.Windows.RoutedEventHandler(this.profileOption_Click);
            
            #line default
            #line hidden
            return;
            case 175:
            this.button_more = ((System.Windows.Controls.Viewbox)(target));
            return;
            case 176:
            this.icon_more = ((System.Windows.Shapes.Path)(target));
            return;
            case 177:
            this.showOption = ((System.Windows.Controls.Canvas)(target));
            
            #line 722 "..\..\..\HotKeyUI.xaml"
            this.showOption.LostFocus += new System.Windows.RoutedEventHandler(this.showOption_LostFocus);
            
            #line default
            #line hidden
            return;
            case 178:
            this.bg = ((System.Windows.Shapes.Path)(target));
            return;
            case 179:
            this.div_line = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 180:
            this.div_line_0 = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 181:
            this.div_line_1 = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 182:
            this.copy = ((System.Windows.Controls.Label)(target));
            
            #line 738 "..\..\..\HotKeyUI.xaml"
            this.copy.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.copy_MouseDown);
            
            #line default
            #line hidden
            return;
            case 183:
            this.import = ((System.Windows.Controls.Label)(target));
            
            #line 739 "..\..\..\HotKeyUI.xaml"
            this.import.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.import_MouseDown);
            
            #line default
            #line hidden
            return;
            case 184:
            this.Export = ((System.Windows.Controls.Label)(target));
            
            #line 740 "..\..\..\HotKeyUI.xaml"
            this.Export.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.Export_MouseDown);
            
            #line default
            #line hidden
            return;
            case 185:
            this.exAll = ((System.Windows.Controls.Label)(target));
            
            #line 741 "..\..\..\HotKeyUI.xaml"
            this.exAll.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.exAll_MouseDown);
            
            #line default
            #line hidden
            return;
            case 186:
            this.mainUI = ((System.Windows.Controls.Border)(target));
            
            #line 742 "..\..\..\HotKeyUI.xaml"
            this.mainUI.IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.mainUI_IsVisibleChanged);
            
            #line default
            #line hidden
            return;
            case 187:
            this.Center_Grid = ((System.Windows.Controls.Grid)(target));
            return;
            case 188:
            this.armor = ((System.Windows.Controls.Image)(target));
            return;
            case 189:
            this.Main_Close_Button = ((System.Windows.Controls.Button)(target));
            
            #line 755 "..\..\..\HotKeyUI.xaml"
            this.Main_Close_Button.Click += new System.Windows.RoutedEventHandler(this.cancelWindow);
            
            #line default
            #line hidden
            
            #line 757 "..\..\..\HotKeyUI.xaml"
            this.Main_Close_Button.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.cancelWindow);
            
            #line default
            #line hidden
            return;
            case 190:
            this.Main_Minimize_Button = ((System.Windows.Controls.Button)(target));
            
            #line 761 "..\..\..\HotKeyUI.xaml"
            this.Main_Minimize_Button.Click += new System.Windows.RoutedEventHandler(this.withdrawWindows);
            
            #line default
            #line hidden
            
            #line 763 "..\..\..\HotKeyUI.xaml"
            this.Main_Minimize_Button.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.withdrawWindows);
            
            #line default
            #line hidden
            return;
            case 191:
            this.Main_Setting_Button = ((System.Windows.Controls.Button)(target));
            
            #line 765 "..\..\..\HotKeyUI.xaml"
            this.Main_Setting_Button.Click += new System.Windows.RoutedEventHandler(this.configurationWindow);
            
            #line default
            #line hidden
            return;
            case 192:
            this.logo = ((System.Windows.Controls.Image)(target));
            return;
            case 193:
            this.heart = ((System.Windows.Controls.Image)(target));
            return;
            case 194:
            this.cpu_frequency_label = ((System.Windows.Controls.Label)(target));
            return;
            case 195:
            this.nb17 = ((System.Windows.Controls.Image)(target));
            return;
            case 196:
            this.Grid_Left = ((System.Windows.Controls.Grid)(target));
            return;
            case 197:
            this.line = ((System.Windows.Shapes.Path)(target));
            return;
            case 198:
            this.circle = ((System.Windows.Controls.Viewbox)(target));
            return;
            case 199:
            this.Path = ((System.Windows.Shapes.Path)(target));
            return;
            case 200:
            this.Path_0 = ((System.Windows.Shapes.Path)(target));
            return;
            case 201:
            this.profileName = ((System.Windows.Controls.ComboBox)(target));
            
            #line 799 "..\..\..\HotKeyUI.xaml"
            this.profileName.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.profileName_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 202:
            this.Mimg = ((System.Windows.Controls.Image)(target));
            return;
            case 203:
            this.ic_profile = ((System.Windows.Controls.Image)(target));
            return;
            case 204:
            this.profile_hotkey_title = ((System.Windows.Controls.Label)(target));
            return;
            case 205:
            this.edit = ((System.Windows.Controls.Button)(target));
            
            #line 818 "..\..\..\HotKeyUI.xaml"
            this.edit.Click += new System.Windows.RoutedEventHandler(this.edit_Click);
            
            #line default
            #line hidden
            return;
            case 206:
            this.Grid_Right = ((System.Windows.Controls.Grid)(target));
            return;
            case 207:
            this.ic_temp = ((System.Windows.Controls.Image)(target));
            return;
            case 208:
            this.btn_DegreeC = ((System.Windows.Controls.Image)(target));
            
            #line 838 "..\..\..\HotKeyUI.xaml"
            this.btn_DegreeC.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.btn_DegreeC_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 839 "..\..\..\HotKeyUI.xaml"
            this.btn_DegreeC.MouseEnter += new System.Windows.Input.MouseEventHandler(this.btn_DegreeC_MouseEnter);
            
            #line default
            #line hidden
            
            #line 840 "..\..\..\HotKeyUI.xaml"
            this.btn_DegreeC.MouseLeave += new System.Windows.Input.MouseEventHandler(this.btn_DegreeC_MouseLeave);
            
            #line default
            #line hidden
            return;
            case 209:
            this.btn_DegreeF = ((System.Windows.Controls.Image)(target));
            
            #line 843 "..\..\..\HotKeyUI.xaml"
            this.btn_DegreeF.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.btn_DegreeF_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 844 "..\..\..\HotKeyUI.xaml"
            this.btn_DegreeF.MouseEnter += new System.Windows.Input.MouseEventHandler(this.btn_DegreeF_MouseEnter);
            
            #line default
            #line hidden
            
            #line 845 "..\..\..\HotKeyUI.xaml"
            this.btn_DegreeF.MouseLeave += new System.Windows.Input.MouseEventHandler(this.btn_DegreeF_MouseLeave);
            
            #line default
            #line hidden
            return;
            case 210:
            this.CPU_temp = ((System.Windows.Controls.Label)(target));
            return;
            case 211:
            this.CPU_temp_unit = ((System.Windows.Controls.Label)(target));
            return;
            case 212:
            this.SYSTEM_temp = ((System.Windows.Controls.Label)(target));
            return;
            case 213:
            this.SYSTEM_temp_unit = ((System.Windows.Controls.Label)(target));
            return;
            case 214:
            this.ic_div = ((System.Windows.Controls.Image)(target));
            return;
            case 215:
            this.ic_fan = ((System.Windows.Controls.Image)(target));
            return;
            case 216:
            this.CPU_rpm = ((System.Windows.Controls.Label)(target));
            return;
            case 217:
            this.SYSTEM_rpm = ((System.Windows.Controls.Label)(target));
            return;
            case 218:
            this.FROSTCORE_rpm_title = ((System.Windows.Controls.Label)(target));
            return;
            case 219:
            this.FROSTCORE_rpm = ((System.Windows.Controls.Label)(target));
            return;
            case 220:
            this.FROSTCORE_rpm_unit = ((System.Windows.Controls.Label)(target));
            return;
            case 221:
            this.bg_mask_Rectangle = ((System.Windows.Shapes.Rectangle)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
