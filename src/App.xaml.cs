/*
 * Holds the drawing settings shared by the pages as public fields on the application object. It
 * sets their defaults when the app starts fresh, and carries them across tombstoning through
 * PhoneApplicationService state. Application_Deactivated packs eleven values into an int array
 * under the "settings" key, and Application_Activated unpacks them by the same positions when the
 * process was not preserved. The constructor builds the root frame, which becomes the visible root
 * only after its first navigation completes.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace HandPaint
{
    public partial class App : Application
    {
        /// <summary>
        /// Canvas size in pixels; Page1 clamps each value to 1–4000 before writing it here.
        /// </summary>
        public int pubwith;
        public int pubheight;
        /// <summary>
        /// Pen width and height in pixels; Page2 clamps each to 1–100.
        /// </summary>
        public int pubpenw;
        public int pubpenh;
        /// <summary>
        /// Background color channels, with no alpha stored; Page1 previews them with alpha 255.
        /// </summary>
        public byte backred;
        public byte backgreen;
        public byte backblue;
        /// <summary>
        /// Pen color channels plus alpha. At launch only alpha is set, so the pen starts as opaque
        /// black.
        /// </summary>
        public byte penred;
        public byte pengreen;
        public byte penblue;
        public byte penalpha;
        /// <summary>
        /// Raised by Page1 (background) and Page2 (pen) when the user confirms; newpencheck is also
        /// raised after restoring from tombstone.
        /// </summary>
        public bool newbackchec;
        public bool newpencheck;
        public bool kidoucheck;
        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            // Global handler for uncaught exceptions. 
            UnhandledException += Application_UnhandledException;

            // 标准 XAML 初始化
            InitializeComponent();

            // 特定于电话的初始化
            InitializePhoneApplication();

            // 显示当前的图形分析信息。
            if (Debugger.IsAttached)
            {
                // 显示当前帧速率计数器。
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                // 禁用用户空闲检测的应用程序闲置检测模式。
                // 在向设备安全性指定的所有区域中一定要进行该更改，而不必在应用程序
                // 正为零售应用程序市场做好准备的情况下禁用用户空闲检测。
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }

        }
        // 应用程序启动(例如，从“开始”菜单启动)时执行的代码
        // 此代码在重新激活应用程序时不执行
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // Defaults for a fresh start: a 480x800 canvas, a 5x5 pen and a white background, with
            // the pen fully opaque.
            pubwith = 480;
            pubheight = 800;
            pubpenw = pubpenh = 5;
            backred = backgreen = backblue = 255;
            penalpha = 255;
        }

        // 应用程序激活(将其切换到前台)时执行的代码
        // 此代码在首次启动应用程序时不执行
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // After tombstoning this is a new App object and Launching did not run, so the
            // settings come back from what Application_Deactivated stored. The main page is new
            // too, so it takes the pen settings again on its next load.
            if (!e.IsApplicationInstancePreserved)
            {
                // The indices must follow the order written in Application_Deactivated, and the
                // byte casts undo the widening done there.
                int[] s = (int[])PhoneApplicationService.Current.State["settings"];
                pubwith = s[0];
                pubheight = s[1];
                pubpenw = s[2];
                pubpenh = s[3];
                backred = (byte)s[4];
                backgreen = (byte)s[5];
                backblue = (byte)s[6];
                penred = (byte)s[7];
                pengreen = (byte)s[8];
                penblue = (byte)s[9];
                penalpha = (byte)s[10];
                // The existing comment explains why this flag is raised after a restore;
                // newbackchec is not saved or restored.
                newpencheck = true;
            }
        }

        // 应用程序停用(将其切换到后台)时执行的代码
        // 此代码在应用程序关闭时不执行
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // The bytes widen to int so that one array can hold every value. Reordering this list
            // needs the same change in Application_Activated.
            PhoneApplicationService.Current.State["settings"] = new int[] { pubwith, pubheight, pubpenw, pubpenh,
                backred, backgreen, backblue, penred, pengreen, penblue, penalpha };
        }

        // 应用程序关闭(例如，用户点击“后退”)时执行的代码
        // 此代码在应用程序停用时不执行
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        // 导航失败时执行的代码
        private void RootFrame_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // 导航已失败；中断到调试器
                Debugger.Break();
            }
        }

        // 出现未处理的异常时执行的代码
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // 出现未处理的异常；中断到调试器
                Debugger.Break();
            }
        }

        #region 特定于电话的应用程序初始化

        // 避免双重初始化
        private bool phoneApplicationInitialized = false;

        // 请勿向此方法中添加任何其他代码
        private void InitializePhoneApplication()
        {
            // Guard so that a second call cannot create another frame or attach the handlers
            // twice.
            if (phoneApplicationInitialized)
                return;

            // 创建框架，但先不将其设置为 RootVisual；这允许初始
            // 屏幕保持活动状态，直到准备呈现应用程序。
            RootFrame = new TransitionFrame();
            // This handler runs on the first completed navigation, when the frame has a page to
            // show.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // 处理导航故障
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // 确保我们未再次初始化
            phoneApplicationInitialized = true;
        }

        // 请勿向此方法中添加任何其他代码
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // 设置 RootVisual，以便允许应用程序呈现。
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // 取消新建框架的订阅以防止 RootVisual 意外更改。
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
