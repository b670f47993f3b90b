using TeldaTec;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace WpfApplication1
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        InterfaceAPIDevice dev;
        /// <summary>
        /// define a delegate object, 'delObj' is delegate method signature, 
        /// where the actual callback function will be called.
        /// </summary>
        MyCallBackDelegate delObj = myDelegateMethod;
        /// <summary>
        /// Holding the callback delegate in a field keeps it reachable for as long as the window
        /// lives, so it stays valid while the driver may still call it.
        /// </summary>
        public MainWindow()
        {
            dev = new APIDeviceCSharpClass();
            InitializeComponent();
        }

        /// <summary>
        /// Connect the device driver, passing the task result callback.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Connect(object sender, RoutedEventArgs e)
        {
            dev.ConnectFunc(delObj);
        }

        private void Button_Click_Home(object sender, RoutedEventArgs e)
        {
            dev.HomeFunc(0);
        }

        private void Button_Click_JogBy(object sender, RoutedEventArgs e)
        {
            REALTIME_INFO rtINFO = new REALTIME_INFO();
            dev.GetRTData(ref rtINFO);
            // The struct is declared without new, so every field must be assigned before it can be
            // passed by ref; adding a field to TARGET_JOG means setting it here too.
            TARGET_JOG newTarget;
            newTarget.Azimuth = 10;
            newTarget.Elevation = 10;
            newTarget.InPosition = true;
            newTarget.JogMode = false;
            dev.JogBy(ref newTarget);
        }

        private void Button_Click_Disconnect(object sender, RoutedEventArgs e)
        {
            dev.Disconnect();
        }

        /// <summary>
        /// Callback function of APIDevice, reads the returned task result from memory.
        /// </summary>
        public static void myDelegateMethod(IntPtr taskResultPtr, IntPtr ptr)
        {
            TASK_RESULT taskResult = new TASK_RESULT();

            // Offsets must match the native TASK_RESULT layout: the one-byte success flag at 8 is
            // padded, so the error code starts at 12.
            taskResult.dwSize = (uint)Marshal.ReadInt32(taskResultPtr,0);
            taskResult.iTaskID = Marshal.ReadInt32(taskResultPtr, 4);
            // Only a byte value of exactly 1 counts as success; any other non-zero value reads as
            // failure.
            taskResult.bSuccess = (Marshal.ReadByte(taskResultPtr, 8) == 1);
            taskResult.iErrorCode = Marshal.ReadInt32(taskResultPtr, 12);
            taskResult.iResult1 = Marshal.ReadInt32(taskResultPtr, 16);
            taskResult.iResult2 = Marshal.ReadInt32(taskResultPtr, 20);
            taskResult.fv3.x = Marshal.ReadInt32(taskResultPtr, 24);
            taskResult.fv3.y = Marshal.ReadInt32(taskResultPtr, 28);
            taskResult.fv3.z = Marshal.ReadInt32(taskResultPtr, 32);
        }
    }
}
