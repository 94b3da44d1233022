using System;
using System.Windows;
using System.Management;
using System.Threading;

namespace BELSADEX.KeyboardAssistant
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        public const string APPFLAG = "GDP_KEYBOARDASSISTANT_FLAG";
        public static System.IO.StreamWriter writer;

        /// <summary>
        /// GPD板子的Manufacturer
        /// </summary>
        private const string BoardManufacturer = "BELSADEX";

        private static readonly DateTime Time = new DateTime(2020, 9, 30);

        void DateTimeCheck()
        {
            // 到期
            if (DateTime.Now.Date > Time.Date)
            {
                MessageBox.Show("BELSADEX KeyboardAssistant 已到期，请联系管理员");
                Environment.Exit(0);
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
          
            // If the WMI query throws, the exception is swallowed and startup goes on whatever the
            // board maker.
            try
            {
                // Only an exact, case-sensitive match passes. Any other maker, including the empty
                // string returned when none is found, ends the process before a window opens.
                if (Manufacturer().Equals(BoardManufacturer))
                {
                    
                }
                else
                {
                    Environment.Exit(0);
                }

            }
            catch (Exception) { }
            bool ret = false;
           
            try
            {
                // With initiallyOwned true, ret comes back true only when this call created the
                // named mutex. A second instance gets false and exits below.
                appMutex = new Mutex(true, APPFLAG, out ret);
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
                MessageBox.Show("appMutex fail");
                Environment.Exit(0);
            }
            if (!ret)
            {
                Environment.Exit(0);
            }
            base.OnStartup(e);
        }
        /// <summary>
        /// Kept in a static field so the mutex stays reachable for the whole process lifetime and
        /// the name stays held.
        /// </summary>
        private static Mutex appMutex = null;



        /// <summary>
        /// 获取系统板的Manufacturer(System Manufacturer)
        /// </summary>
        public static string Manufacturer()
        {
            // Returns the Manufacturer of the first base board instance that carries that
            // property, or an empty string when none does.
            var bbs = new ManagementClass("Win32_BaseBoard");
            var board = bbs.GetInstances();
            foreach (ManagementBaseObject item in board)
            {
                foreach (PropertyData prop in item.Properties)
                {
                    if (prop.Name.Equals("Manufacturer"))
                    {
                        return prop.Value.ToString();
                    }
                }
            }
            return "";

        }
        protected override void OnExit(ExitEventArgs e)
        {
            

            base.OnExit(e);
        }
    }
}
