/*
 * Shared enumerations: SHOWWINDOWFLAG follows the Win32 ShowWindow command values, FileTypes
 * numbers from 1, and PowerPlan lists three plans from 0.
 */
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Library
{
    public enum SHOWWINDOWFLAG
    {
        SW_HIDE = 0,
        SW_SHOWNORMAL = 1,
        SW_NORMAL = 1,
        SW_SHOWMINIMIZED = 2,
        SW_SHOWMAXIMIZED = 3,
        SW_MAXIMIZE = 3,
        SW_SHOWNOACTIVATE = 4,
        SW_SHOW = 5,
        SW_MINIMIZE = 6,
        SW_SHOWMINNOACTIVE = 7,
        SW_SHOWNA = 8,
        SW_RESTORE = 9,
        SW_SHOWDEFAULT = 10,
        SW_FORCEMINIMIZE = 11,
        /// <summary>
        /// Shares 11 with SW_FORCEMINIMIZE as the highest command, in the same way as the aliases
        /// SW_NORMAL and SW_MAXIMIZE.
        /// </summary>
        SW_MAX = 11

    }


    public enum FileTypes
    {
        LM = 1,
        Normal = 2,
        Metro = 3,
        Special = 4,
        URL = 5
    }


    public enum PowerPlan
    {
        Automatic = 0,
        HighPerformance = 1,
        PowerSaver = 2
    }
}
