using System;
using System.Runtime.InteropServices;
using Windows.Utility.Win32.API.Structs;

namespace Windows.Utility.Win32.API.DLLs
{
    public static class User32
    {
        public enum HookType
        {
            WH_KEYBOARD_LL = 13,
        }

        [DllImport("user32.dll")]
        public static extern int SetWindowsHookEx(int idHook, WindowProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll")]
        public static extern bool UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll")]
        public static extern int CallNextHookEx(int idHook, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool GetKeyboardState(byte[] pbKeyState);

        [DllImport("user32.dll")]
        public static extern int ToAscii(int uVirtKey, int uScanCode, byte[] lpbKeyState, byte[] lpwTransKey, int fuState);
    }

    public static class Kernel32
    {
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetModuleHandle(string lpModuleName);
    }
}
