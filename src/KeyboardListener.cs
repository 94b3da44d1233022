using System;

// KeyboardListener.cs   
// C# wrapper for global keyboard hook.  
using Windows.Utility.Win32.API.Structs;
using Windows.Utility.Win32.API.DLLs;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
namespace BELSADEX.KeyboardAssistant
{
    /// <summary>
    /// Wraps a low-level keyboard hook and raises KeyDown, KeyPress and KeyUp from the hook
    /// callback on the thread that called Start.
    /// </summary>
    class KeyboardListener
    {
        private int hookID = 0;
        /// <summary>
        /// The delegate is held in a field so the garbage collector does not collect it while
        /// native code still holds the callback pointer.
        /// </summary>
        private Windows.Utility.Win32.API.Structs.WindowProc keyboardHookProcedure;
        public KeyboardListener()
        {

        }
        /// <summary>
        /// Stop is private, so this finalizer and a failed Start are the only places the hook is
        /// removed.
        /// </summary>
        ~KeyboardListener()
        {
            this.Stop();
        }
        public void Start()
        {
            // Start does nothing while a hook is installed, so repeated calls do not stack hooks.
            if (hookID == 0)
            {
                this.keyboardHookProcedure = new Windows.Utility.Win32.API.Structs.WindowProc(KeyboardHookProc);
                this.hookID = User32.SetWindowsHookEx((int)Windows.Utility.Win32.API.DLLs.User32.HookType.WH_KEYBOARD_LL,
                                                      this.keyboardHookProcedure,
                                                      Kernel32.GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName), 0);
            }
            if (hookID == 0)
            {
                this.Stop();
            }
        }
        private void Stop()
        {
            if (this.hookID != 0)
            {
               User32.UnhookWindowsHookEx(this.hookID);
            }
        }
        public event Action<Keys> KeyDownEvent;
        public event Action<char> KeyPressEvent;
        public event Action<Keys> KeyUpEvent;
        int KeyboardHookProc(int code, IntPtr wParam, IntPtr lParam)
        {
            // Negative codes must be passed straight on without processing, as the hook contract
            // requires.
            if (code >= 0)
            {
                Windows.Utility.Win32.API.Structs.KeyboardHookStruct KeyDataFromHook = (KeyboardHookStruct)Marshal.PtrToStructure(lParam, typeof(KeyboardHookStruct));
                Windows.Utility.Win32.API.Structs.InputNotificationEnum notification = (Windows.Utility.Win32.API.Structs.InputNotificationEnum)wParam.ToInt32();
               
                switch (notification)
                {
                    case Windows.Utility.Win32.API.Structs.InputNotificationEnum.WM_KEYDOWN:
                    case Windows.Utility.Win32.API.Structs.InputNotificationEnum.WM_SYSKEYDOWN:
                        {
                            Keys keyData = (Keys)KeyDataFromHook.vkCode;
                            if (this.KeyDownEvent != null)
                            {
                                this.KeyDownEvent(keyData);
                            }
                            byte[] keyState = new byte[256];
                            User32.GetKeyboardState(keyState);
                            byte[] inBuffer = new byte[2];
                            // KeyPressEvent fires only when ToAscii yields exactly one character.
                            // Dead keys and keys without a character raise nothing.
                            if (User32.ToAscii(KeyDataFromHook.vkCode,
                                                  KeyDataFromHook.scanCode,
                                                  keyState,
                                                  inBuffer,
                                                  KeyDataFromHook.flags) == 1)
                            {
                                if (this.KeyPressEvent != null)
                                {
                                    this.KeyPressEvent((char)inBuffer[0]);
                                }
                            }
                        }
                        break;
                    case Windows.Utility.Win32.API.Structs.InputNotificationEnum.WM_KEYUP:
                    case Windows.Utility.Win32.API.Structs.InputNotificationEnum.WM_SYSKEYUP:
                        {
                            Keys keyData = (Keys)KeyDataFromHook.vkCode;
                            if (this.KeyUpEvent != null)
                            {
                                this.KeyUpEvent(keyData);
                            }
                        }
                        break;
                }
            }
            // Every message is forwarded to the next hook, so the focused application still
            // receives all keys. This hook never swallows input.
            return User32.CallNextHookEx(this.hookID, code, wParam, lParam);
        }
    }
}
