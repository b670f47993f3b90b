/*
 * Exercises the device interface end to end, one call sequence per test, checking return codes,
 * the task reports the driver sends back through the callback, and the state read back through
 * GetRTData and the getters. xUnit builds a new instance for each test. The constructor connects
 * and registers OnTaskResult, each test appends reports to its own results list, and Dispose
 * disconnects. AssertReported looks only at the newest report, so it must follow the call under
 * test before any other call that reports. The expected positions rely on each connection starting
 * at zero azimuth and elevation.
 */
using TeldaTec;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Xunit;

// The driver's state is process-wide, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TeldaTec.Tests
{
    /// <summary>
    /// Drives the device through InterfaceAPIDevice as the window does, against the driver's
    /// stand-in. Each test starts connected and ends disconnected.
    /// </summary>
    public class APIDeviceTests : IDisposable
    {
        InterfaceAPIDevice dev = new APIDeviceCSharpClass();
        /// <summary>
        /// Filled by OnTaskResult in arrival order and never cleared within a test.
        /// </summary>
        List<TASK_RESULT> results = new List<TASK_RESULT>();
        /// <summary>
        /// Kept in a field, as the window keeps delObj, so it stays valid while the driver calls it.
        /// </summary>
        MyCallBackDelegate delObj;

        public APIDeviceTests()
        {
            // ConnectFunc must return 0, and the first test checks that it has already added an
            // APIDEVICE_CONNECT report to results.
            delObj = OnTaskResult;
            Assert.Equal(0, dev.ConnectFunc(delObj));
        }

        public void Dispose()
        {
            // Runs after every test, including tests that already disconnected, and ignores the
            // return code.
            dev.Disconnect();
        }

        /// <summary>
        /// Reads the task result at the offsets the window's callback reads it.
        /// </summary>
        void OnTaskResult(IntPtr taskResultPtr, IntPtr ptr)
        {
            TASK_RESULT taskResult = new TASK_RESULT();
            // Offsets are bytes from the start of the native result: task ID at 4, a one-byte flag
            // at 8 and the error code at 12. The flag counts as success only when it is exactly 1,
            // so any other nonzero byte reads as failure.
            taskResult.iTaskID = Marshal.ReadInt32(taskResultPtr, 4);
            taskResult.bSuccess = (Marshal.ReadByte(taskResultPtr, 8) == 1);
            taskResult.iErrorCode = Marshal.ReadInt32(taskResultPtr, 12);
            results.Add(taskResult);
        }

        TASK_RESULT AssertReported(APIDEVICE_TASK task, bool bSuccess = true)
        {
            // With no report yet, index -1 throws ArgumentOutOfRangeException and the test fails.
            TASK_RESULT last = results[results.Count - 1];
            Assert.Equal(task, (APIDEVICE_TASK)last.iTaskID);
            Assert.Equal(bSuccess, last.bSuccess);
            return last;
        }

        REALTIME_INFO RTData()
        {
            REALTIME_INFO rtInfo = new REALTIME_INFO();
            Assert.Equal(0, dev.GetRTData(ref rtInfo));
            return rtInfo;
        }

        Int32 JogByTen()
        {
            TARGET_JOG newTarget;
            // A relative move of 10 on both axes; the return code is passed back so callers may
            // assert it or ignore it.
            newTarget.Azimuth = 10;
            newTarget.Elevation = 10;
            newTarget.InPosition = true;
            newTarget.JogMode = false;
            return dev.JogBy(ref newTarget);
        }

        [Fact]
        public void ConnectAndDisconnectReportTheirTasks()
        {
            AssertReported(APIDEVICE_TASK.APIDEVICE_CONNECT);
            Assert.Equal(0, dev.Disconnect());
            AssertReported(APIDEVICE_TASK.APIDEVICE_DISCONNECT);
            int reported = results.Count;

            // Once disconnected, HomeFunc must fail and send no report, so the count taken before
            // the call stays the same.
            Assert.NotEqual(0, dev.HomeFunc(0));
            Assert.Equal(reported, results.Count);
        }

        [Fact]
        public void HomeBringsThePositionBackToZero()
        {
            // Moving off zero first shows that Home resets the position rather than leaving it
            // untouched.
            JogByTen();
            Assert.Equal(0, dev.HomeFunc(0));
            AssertReported(APIDEVICE_TASK.APIDEVICE_HOME);
            REALTIME_INFO rtInfo = RTData();
            Assert.Equal(0f, rtInfo.Current_Position_AZ);
            Assert.Equal(0f, rtInfo.Current_Position_EL);
        }

        [Fact]
        public void JogByAddsAndJogToSetsThePosition()
        {
            RTData();
            Assert.Equal(0, JogByTen());
            AssertReported(APIDEVICE_TASK.APIDEVICE_JOGBY);
            JogByTen();
            REALTIME_INFO rtInfo = RTData();
            // Two relative jogs of 10 from zero give 20 on each axis.
            Assert.Equal(20f, rtInfo.Current_Position_AZ);
            Assert.Equal(20f, rtInfo.Current_Position_EL);

            TARGET_EXTENDED tarEx = new TARGET_EXTENDED { Azimuth = 45.5f, Elevation = -12.25f, UseCompensated = true };
            // JogTo is absolute: from 20, 20 the position becomes exactly 45.5 and -12.25, both
            // exact in float.
            Assert.Equal(0, dev.JogTo(ref tarEx));
            AssertReported(APIDEVICE_TASK.APIDEVICE_JOGTO);
            rtInfo = RTData();
            Assert.Equal(45.5f, rtInfo.Current_Position_AZ);
            Assert.Equal(-12.25f, rtInfo.Current_Position_EL);
        }

        [Fact]
        public void SearchesTrackTheTargetUntilAborted()
        {
            // While idle, AccSearch still returns 0, but its report carries failure with a nonzero
            // error code, and the mode stays idle.
            Assert.Equal(0, dev.AccSearch());
            Assert.NotEqual(0, AssertReported(APIDEVICE_TASK.APIDEVICE_ACC_SEARCH, false).iErrorCode);
            Assert.Equal(OPERATION_MODE.OP_Idle, RTData().Operation_Mode);

            Assert.Equal(0, dev.TargetSearch(2500.5f));
            AssertReported(APIDEVICE_TASK.APIDEVICE_TARGET_SEARCH);
            REALTIME_INFO rtInfo = RTData();
            // The distance passed to TargetSearch is read back as the laser distance, and the mode
            // becomes tracking; after that, the next AccSearch reports success.
            Assert.Equal(2500.5f, rtInfo.Laser_Distance);
            Assert.Equal(OPERATION_MODE.OP_Track, rtInfo.Operation_Mode);
            dev.AccSearch();
            AssertReported(APIDEVICE_TASK.APIDEVICE_ACC_SEARCH);

            // No report is asserted for AbortTask, only the return to idle.
            Assert.Equal(0, dev.AbortTask());
            Assert.Equal(OPERATION_MODE.OP_Idle, RTData().Operation_Mode);
        }

        [Fact]
        public void VirtualLevelFrameIsKeptAndReadBack()
        {
            Assert.Equal(0, dev.VirtualLevel());
            AssertReported(APIDEVICE_TASK.APIDEVICE_VIRTUAL_LEVEL);
            Assert.Equal(0, dev.applyVirtualLevel(0.5, -0.25));
            double xx = 0, yy = 0;
            Assert.Equal(0, dev.getVirtualLevelFrame(ref xx, ref yy));
            Assert.Equal(0.5, xx);
            Assert.Equal(-0.25, yy);
            REALTIME_INFO rtInfo = RTData();
            // 0.5 and -0.25 are exact in float, so the float fields compare equal to the doubles
            // applied.
            Assert.Equal(0.5f, rtInfo.Level_X);
            Assert.Equal(-0.25f, rtInfo.Level_Y);
        }

        [Fact]
        public void BacksightCheckingPassesOnlyOnceRun()
        {
            D_VECTOR4 dv4 = new D_VECTOR4();
            // The outputs are preset to 7 and true so that the assertions show the getter
            // overwrites them.
            D_VECTOR2 dv2 = new D_VECTOR2 { x = 7, y = 7 };
            bool chkPass = true;
            Assert.Equal(0, dev.getBKCheckingResult(ref dv4, ref dv2, ref chkPass));
            Assert.False(chkPass);

            JogByTen();
            Assert.Equal(0, dev.BKSightOperation());
            AssertReported(APIDEVICE_TASK.APIDEVICE_BKSIGHT_OPERATION);
            Assert.Equal(0, dev.BKSightChecking());
            AssertReported(APIDEVICE_TASK.APIDEVICE_BKSIGHT_CHECKING);
            dev.getBKCheckingResult(ref dv4, ref dv2, ref chkPass);
            Assert.True(chkPass);
            // After a jog by 10, all four components read 10, and the second vector is reset from
            // 7 to zero.
            Assert.Equal(new D_VECTOR4 { x = 10, y = 10, z = 10, w = 10 }, dv4);
            Assert.Equal(new D_VECTOR2(), dv2);
        }

        [Fact]
        public void SigmaMeasurementIsDoneOnlyOnceStarted()
        {
            D_VECTOR3 result = new D_VECTOR3();
            // Preset to true and 1 so that the false results show the getter writes them before
            // any measurement.
            bool bDone = true, bValid = true;
            double average = 1, max = 1, rms = 1;
            Assert.Equal(0, dev.getSigmaMeasurement(ref result, ref bDone, ref bValid, ref average, ref max, ref rms));
            Assert.False(bDone);
            Assert.False(bValid);

            JogByTen();
            dev.TargetSearch(3000f);
            Assert.Equal(0, dev.startSigmaMeasure(1000, new HandleRef(null, IntPtr.Zero), 2));
            dev.getSigmaMeasurement(ref result, ref bDone, ref bValid, ref average, ref max, ref rms);
            Assert.True(bDone);
            Assert.True(bValid);
            // x and y follow the jogged position of 10, and z is the 3000 passed to TargetSearch.
            Assert.Equal(new D_VECTOR3 { x = 10, y = 10, z = 3000 }, result);
            Assert.Equal(0.0, rms);
        }

        [Fact]
        public void StreamingStopsOnceAndTriggerReports()
        {
            Assert.Equal(0, dev.StartStreaming(IntPtr.Zero));
            Assert.Equal(0, dev.StopStreaming());
            // A second stop with nothing streaming must fail.
            Assert.NotEqual(0, dev.StopStreaming());
            Assert.Equal(0, dev.TrackerCommandTrigger());
            AssertReported(APIDEVICE_TASK.APIDEVICE_EXTERNAL_TRIGGER);
        }

        [Fact]
        public void CameraStartsOnlyOnceEnabled()
        {
            // StartCamera fails until EnableCamera has run.
            Assert.NotEqual(0, dev.StartCamera(1));
            Assert.Equal(0, dev.EnableCamera(100));
            Assert.Equal(0, dev.StartCamera(1));
            Assert.Equal(0, dev.OpenIVisionDlg(IntPtr.Zero));
        }

        [Fact]
        public void PassPathTakesAPathWithoutConnectionAndRefusesNone()
        {
            // Disconnecting first shows that PassPath needs no connection.
            dev.Disconnect();
            // The ANSI copy lives in unmanaged memory, so the finally frees it even when the
            // assertion throws.
            IntPtr path = Marshal.StringToHGlobalAnsi("/tmp/measurements");
            try
            {
                Assert.Equal(0, dev.PassPath(path));
            }
            finally
            {
                Marshal.FreeHGlobal(path);
            }
            // A null pointer must be refused with a nonzero code.
            Assert.NotEqual(0, dev.PassPath(IntPtr.Zero));
        }
    }
}
