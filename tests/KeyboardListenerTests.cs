using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BELSADEX.KeyboardAssistant;
using Xunit;

namespace KeyboardAssistant.Tests
{
    /// <summary>
    /// Runs KeyboardListener against the user32 stand-in in stubs/, whose DeliverKeyMessage hands a
    /// key message to the first hook of the chain and says whether it reached the application.
    /// </summary>
    public class KeyboardListenerTests
    {
        const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105;
        const int ScanCodeA = 0x1E, ScanCodeF1 = 0x3B;

        [DllImport("user32.dll")]
        static extern bool DeliverKeyMessage(int code, int message, int virtualKey, int scanCode);

        // Stop is private, so every hook stays in the chain for the whole run: its listener is kept
        // here, since a collected listener's callback must not be called.
        static readonly List<KeyboardListener> started = new List<KeyboardListener>();

        readonly List<string> events = new List<string>();

        KeyboardListener Start()
        {
            var listener = new KeyboardListener();
            listener.KeyDownEvent += key => events.Add("down " + key);
            listener.KeyPressEvent += character => events.Add("press " + character);
            listener.KeyUpEvent += key => events.Add("up " + key);
            listener.Start();
            started.Add(listener);
            return listener;
        }

        [Fact]
        public void KeyDownAndUpRaiseTheirEventsAndReachTheApplication()
        {
            Start();
            Assert.True(DeliverKeyMessage(0, WM_KEYDOWN, (int)Keys.A, ScanCodeA));
            Assert.True(DeliverKeyMessage(0, WM_KEYUP, (int)Keys.A, ScanCodeA));
            Assert.Equal(new[] { "down A", "press a", "up A" }, events);
        }

        [Fact]
        public void KeyWithoutCharacterRaisesNoKeyPress()
        {
            Start();
            DeliverKeyMessage(0, WM_KEYDOWN, (int)Keys.F1, ScanCodeF1);
            Assert.Equal(new[] { "down F1" }, events);
        }

        [Fact]
        public void SystemKeysAreHandledLikePlainKeys()
        {
            Start();
            DeliverKeyMessage(0, WM_SYSKEYDOWN, (int)Keys.A, ScanCodeA);
            DeliverKeyMessage(0, WM_SYSKEYUP, (int)Keys.A, ScanCodeA);
            Assert.Equal(new[] { "down A", "press a", "up A" }, events);
        }

        [Fact]
        public void NegativeHookCodeRaisesNothingAndIsPassedOn()
        {
            Start();
            Assert.True(DeliverKeyMessage(-1, WM_KEYDOWN, (int)Keys.A, ScanCodeA));
            Assert.Empty(events);
        }

        [Fact]
        public void SecondStartInstallsNoSecondHook()
        {
            Start().Start();
            Assert.True(DeliverKeyMessage(0, WM_KEYDOWN, (int)Keys.A, ScanCodeA));
            Assert.Equal(new[] { "down A", "press a" }, events);
        }
    }
}
