using System;
using System.Runtime.InteropServices;

namespace Windows.Utility.Win32.API.Structs
{
    /// <summary>
    /// Hook procedure that SetWindowsHookEx installs.
    /// </summary>
    public delegate int WindowProc(int code, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// KBDLLHOOKSTRUCT: what a low-level keyboard hook receives in lParam.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct KeyboardHookStruct
    {
        public int vkCode;
        public int scanCode;
        public int flags;
        public int time;
        public IntPtr dwExtraInfo;
    }

    /// <summary>
    /// Keyboard messages that a low-level keyboard hook receives in wParam.
    /// </summary>
    public enum InputNotificationEnum
    {
        WM_KEYDOWN = 0x100,
        WM_KEYUP = 0x101,
        WM_SYSKEYDOWN = 0x104,
        WM_SYSKEYUP = 0x105,
    }
}
