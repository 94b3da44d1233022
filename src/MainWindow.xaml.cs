using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using Windows.Utility.Win32.API.DLLs;
using System.Threading;
using System.Windows.Forms;
using Windows.Utility.Win32.API.Structs;
using System.Management;

namespace BELSADEX.KeyboardAssistant
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        [DllImport("user32.dll", EntryPoint = "GetKeyState")]
        public static extern short GetKeyState(int nVirtKey);
        [DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
        public static extern int SetWindowLong(IntPtr hwnd, int nIndex, IntPtr dwNewLong);
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        public static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(
    IntPtr hWnd,                 // window handle
    IntPtr hWndInsertAfter,    // placement-order handle
    int X,                     // horizontal position
    int Y,                     // vertical position
    int cx,                    // width
    int cy,                    // height
    uint Flags);
        /// <summary>
        /// Writes come from the polling thread. Dispatcher.Invoke runs SetIcon on the UI thread and
        /// blocks the poller until it finishes.
        /// </summary>
        public bool CapsLockPassed {
            get 
            {
                bool ret = false;
                lock (locker)
                {
                    ret = capsLockPassed;
                }
                return ret;

            }
            set 
            {
                // An unchanged value returns early, so the picture is shown only when the state
                // flips, not on every poll.
                if (value == this.capsLockPassed)
                {
                    return;
                }
                lock (locker)
                {
                    this.capsLockPassed = value;
                }
                this.Dispatcher.Invoke(() => 
                {
                    this.SetIcon(capsLockPassed);
                });
              

            }
        }


        private const double rate = 0.02;
        private bool capsLockPassed = false;
        readonly object locker = new object();
        private System.Threading.Timer keyboardTimer;
        private System.Threading.Thread keyboardListenerThread;
        
        private System.Windows.Media.ImageBrush openImageBrush;
        private System.Windows.Media.ImageBrush closeImageBrush;
        private double screenWidth;
        private double screenHeight;
        private static MainWindow mainWindow;
        public MainWindow()
        {
            InitializeComponent();
            mainWindow = this;
            mainWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            screenWidth = SystemParameters.PrimaryScreenWidth;
            screenHeight = SystemParameters.PrimaryScreenHeight;
            // Centred horizontally, with the top edge at 65% of the primary screen height. For
            // example, a 1280x800 screen and a 200-wide window give Left 540 and Top 519,
            // as the float 0.65f is a little under 0.65.
            mainWindow.Left = (int)(screenWidth * 0.5 - this.Width * 0.5);
            mainWindow.Top = (int)(screenHeight * 0.65f);
            SourceInitialized += new EventHandler(MainWindow_SourceInitialized);
            Closed += MainWindow_Closed;



        }
        IntPtr WS_EX_TOOLWINDOW = (IntPtr)128;
        void HideAltTab()
        {
            WindowInteropHelper helper = new WindowInteropHelper(this);
            IntPtr extendStyle = MainWindow.GetWindowLong(helper.Handle, -20);
            SetWindowLong(helper.Handle, -20, WS_EX_TOOLWINDOW);
            

        }
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            // Hiding, image loading and the polling thread are all set up only when LostInputFocus
            // returns true.
            if (LostInputFocus())
            {
                mainWindow.Hide();
                
                LoadImage();
                this.CapsLockPassed = false;
               
                try
                {
                    // The polling loop never returns, so this thread runs until it is aborted in
                    // MainWindow_Closed.
                    keyboardListenerThread = new System.Threading.Thread(this.KeyboardTimerCallback);
                    keyboardListenerThread.Start(keyboardListenerThread);
                }
                catch (Exception ex)
                {
                    System.Console.Write(ex.Message);
                }
            }
        }
        bool LostInputFocus()
        {
            WindowInteropHelper helper = new WindowInteropHelper(this);
            IntPtr WindowHandle = helper.Handle;
            int extendStyle = SetWindowLong(WindowHandle, -20, WS_EX_TOOLWINDOW);
            extendStyle = Marshal.GetLastWin32Error();
            return extendStyle == 0;
           
        }

        private void MainWindow_Closed(object sender, EventArgs e)
        {
            mainWindow.Hide();
            mainWindow.Close();
            
            keyboardTimer?.Dispose();
            // The thread is a foreground thread by default, so without Abort its endless loop
            // would keep the process alive after the window closes.
            keyboardListenerThread?.Abort();
          
        }


        /// <summary>
        /// Polls every 16 ms. GetKeyState sets the low bit for the toggle and the high bit while
        /// the key is held. Only 0 and 1 change the state, and negative values while the key is
        /// down are ignored until release.
        /// </summary>
        private void KeyboardTimerCallback(object state)
        {          
            while (true)
            {
                short keyState = GetKeyState((int)Keys.CapsLock);
                switch (keyState)
                {
                    case 0:
                        CapsLockPassed = false;
                        break;
                    case 1:
                        CapsLockPassed = true;
                        break;
                    default:
                        break;
                }
                System.Threading.Thread.Sleep(16);
            }
        }
       
        private void LoadImage()
        {
            // Paths resolve against the application base directory. lock.png goes to
            // openImageBrush and unlock.png to closeImageBrush.
            openImageBrush = new ImageBrush(new BitmapImage(new Uri(AppDomain.CurrentDomain.SetupInformation.ApplicationBase+"lock.png")));
            closeImageBrush = new ImageBrush(new BitmapImage(new Uri(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "unlock.png")));
        }
        private void SetIcon(bool ispressed)
        {

            // true selects closeImageBrush, which holds unlock.png. false selects openImageBrush,
            // which holds lock.png.
            if (ispressed)
            {      
                mainWindow.Background = mainWindow.closeImageBrush;
            }
            else
            {
                mainWindow.Background = mainWindow.openImageBrush;
            }



            WindowInteropHelper helper = new WindowInteropHelper(this);
            IntPtr WindowHandle = helper.Handle;
            SetWindowPos(WindowHandle, IntPtr.Zero, 0, 0, 0, 0, 1043u);
            Storyboard storyBoard = this.Resources["WindowStoryboard"] as Storyboard;
            mainWindow.Show();
            // Stopping before Begin restarts the storyboard from the start when a new change
            // arrives mid-animation.
            storyBoard?.Stop();
            
            storyBoard?.Begin();

        }

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            mainWindow.Hide();
        }
    }
}
