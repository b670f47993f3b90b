/*
 * Declares the managed side of a native device interop layer. It holds enums whose numeric values
 * are exchanged with native code, packed structs that mirror native memory layouts, a callback
 * delegate type, and an interface whose implementation forwards each call to an exported function
 * of a native library. A call goes through an InterfaceAPIDevice reference into a private static
 * P/Invoke stub, and the native Int32 result comes back unchanged. Structs passed by ref are read
 * and written by the native side. The managed class keeps no state of its own, so any required
 * order of calls is enforced only by the native library.
 */
using System;
using System.Runtime.InteropServices;
using System.Timers;

namespace TeldaTec
{
    // API (Device)'s Return Types Start Here
    public enum OPERATION_MODE { OP_Idle, OP_Position, OP_Track, OP_TIdle, OP_IndexSearch = 5, OP_SpiralSearch = 7, OP_CameraSearch = 9 };
    public enum API_IP_BUTTON_STATUS
    {
        /// <summary>
        /// BUTTON_UNDEFINED is pinned to -1, so the remaining members count on from 0: UP is 0,
        /// DOWN is 1, DCLICKED is 2 and HOLDING is 3.
        /// </summary>
        BUTTON_UNDEFINED = -1, BUTTON_UP, BUTTON_DOWN, BUTTON_DCLICKED, BUTTON_HOLDING
    }
    /// <summary>
    /// Values are spelled out from 0 to 4, so reordering the members does not change what each
    /// number means.
    /// </summary>
    public enum LEDSTATUS { NOREADY = 0, ON = 1, OFF = 2, BLINKING = 3, ADMFLY = 4 }
    /// <summary>
    /// No values are given, so the members take 0 to 3 in declaration order, and reordering them
    /// changes their numbers.
    /// </summary>
    public enum LEDSTATE { GREENLIGHT_ON, GREENLIGHT_BLINKING, RED_ON, RED_BLINKING }
    /// <summary>
    /// Members are numbered implicitly from 0 in declaration order. For example, IDLE is 0, CONNECT
    /// is 1, HOME is 3 and GENERIC is 41. Inserting or removing a member shifts every later value.
    /// </summary>
    public enum APIDEVICE_TASK
    {
        APIDEVICE_IDLE,
        APIDEVICE_CONNECT,
        APIDEVICE_DISCONNECT,
        APIDEVICE_HOME,
        APIDEVICE_JOGBY,
        APIDEVICE_JOGTO,
        APIDEVICE_POINTTO,
        APIDEVICE_SPIRAL_SEARCH,
        APIDEVICE_ADM_SEARCH,
        APIDEVICE_TARGET_SEARCH,
        APIDEVICE_ACC_SEARCH,
        APIDEVICE_VIRTUAL_LEVEL,
        APIDEVICE_NESTREADING,
        APIDEVICE_ADMBEAMOFFSET,
        APIDEVICE_REMOTEHOME,
        APIDEVICE_BKSIGHT_OPERATION,
        APIDEVICE_BKSIGHT_CHECKING,
        APIDEVICE_QVC,
        APIDEVICE_SWITCH_IDLE,
        APIDEVICE_SWITCH_POSITION,
        APIDEVICE_SWITCH_TRACK,
        APIDEVICE_SWITCH_TRACK_TUNE,
        APIDEVICE_POWER_ENABLE,
        APIDEVICE_POWER_DISABLE,
        APIDEVICE_INDEX_SEARCH,
        APIDEVICE_STS_INDEX,
        APIDEVICE_STS_JOGBY,
        APIDEVICE_STS_JOGTO,
        APIDEVICE_IP_SINGLEMEAS,
        APIDEVICE_IP_OFFSETCAL,
        APIDEVICE_IP_GLBMODEL,
        APIDEVICE_IS_SCAN,
        APIDEVICE_IP_SCAN,
        APIDEVICE_HOLD_POSITION,
        APIDEVICE_IP_INSPECT,
        APIDEVICE_JOG_SEARCH,
        APIDEVICE_EXTERNAL_TRIGGER,
        APIDEVICE_WIRELESS_LOOPBACK,
        APIDEVICE_DISABLE_WIRELESS_LOOPBACK,
        APIDEVICE_SWITCH_PRELOAD,
        APIDEVICE_INNOVO_DATA,
        APIDEVICE_GENERIC
    }
    /// <summary>
    /// The model codes are explicit and sparse (320, 330, 331, 340, 350), so a model number has to
    /// match one of these exactly to map to a named member.
    /// </summary>
    public enum APIDEVICE_MODEL
    {
        APIDEVICE_TRACKER = 320
    , APIDEVICE_IPROBE = 330
    , APIDEVICE_IPROBE3 = 331
    , APIDEVICE_STS = 340
    , APIDEVICE_ISCANNER = 350
    }
    /// <summary>
    /// Tracker generations use explicit, widely spaced codes, with 1000 reserved for
    /// TRACKER_UNKNOWN.
    /// </summary>
    public enum TRACKER_TYPE
    {
        TRACKER_OLD_DEV = 1
     , TRACKER_OT_PLUS = 10
     , TRACKER_T3 = 20
     , TRACKER_T3_PLUS = 30
     , TRACKER_RADIAN = 40
     , TRACKER_NEWEST = 50
     , TRACKER_OT_TWO = 60
     , TRACKER_UNKNOWN = 1000
    }

    /// <summary>
    /// The members take 0 to 8 in declaration order. For example, INNOVO_OFF is 0 and VIDEO_MODE_ON
    /// is 8.
    /// </summary>
    public enum INNOVO_CAMERA_MODE
    {
        INNOVO_OFF, SINGLE_SMR_ON, MULTI_SMR_ON, MANUAL_SMR_MODE_ON, INNOVO_CALIB_ON, SHAKE2DRIVE_ON, TEACHING_ON, TEACH_EXECUTE_ON, VIDEO_MODE_ON
    }

    /// <summary>
    /// Implicit numbering gives IDLE 0 through PRELOAD 10. For example, TACH_TUNE is 4 and
    /// SERVO_FIRSTUSE is 6, and these two codes have no counterpart in OPERATION_MODE.
    /// </summary>
    public enum TRACKEROPMODE
    {
        IDLE ,
        TPOSITION,
        TRACK ,
        TRACK_IDLE ,
        TACH_TUNE ,
        IDX_SEARCHING ,
        SERVO_FIRSTUSE ,
        SEARCH  ,
        ADM_SEARCH ,
        CAM_SEARCH,
        PRELOAD
    }
    /// <summary>
    /// The members are numbered 0 to 15 in declaration order. The two rate-filter modes that come
    /// last in the list, 14 and 15, are not covered by the block comment below.
    /// </summary>
    public enum TCK_CAPTUREMODE
    {
        /**
         * This enum type is used for setting different ways to take up the tracker's measurement.
         *
         * TCK_CAPTURE_IDLE           Keep standby.
         * TCK_CAPTURE_FIFO           Fifo mode, store up to 10 measurements.
         * TCK_CAPTURE_STATIC_FSIGHT  Set the first sighting to be the standard for static points.
         * TCK_CAPTURE_STATIC_FBSIGHT Set the front and back sighting. Ready for Laser Tracker Sighting(LTS).
         * TCK_CAPTURE_STATIC_FSIGHT_AUTO Set the first sighting to be the standard for static points with 5 times sampling and statistical anaylsis.
         * TCK_CAPTURE_STATIC_FBSIGHT_AUTO Set the front and back sighting. Ready for Laser Tracker Sighting(LTS) with 5 times sampling and statistical anaylsis.
         * TCK_CAPTURE_DYNAMIC_TEMPORAL Set the measurement as temporal trigger. (deprecated)
         * TCK_CAPTURE_DYNAMIC_SPATIAL  Set the measrement as spatial trigger. (deprecated)
         * TCK_CAPTURE_STATIC_SIGMA     Activate the calculation of the total standard deviation in T3 hardware.
         * TCK_CAPTURE_DYNAMIC_DISTANCE Measure points collected continuously based on the specified distance.
         * TCK_CAPTURE_DYNAMIC_TIME     Measure points collected continuously based on the specified time period.
         * TCK_CAPTURE_NEST_READING     Using the station tracker for stations alignment.
         * TCK_CAPTURE_SCAN             Set the scanning measurements.
         * TCK_CAPTURE_EVENT_ONLY       Fixed event number.
         */
        TCK_CAPTURE_IDLE
     , TCK_CAPTURE_FIFO
     , TCK_CAPTURE_STATIC_FSIGHT
     , TCK_CAPTURE_STATIC_FBSIGHT
     , TCK_CAPTURE_STATIC_FSIGHT_AUTO
     , TCK_CAPTURE_STATIC_FBSIGHT_AUTO
     , TCK_CAPTURE_DYNAMIC_TEMPORAL
     , TCK_CAPTURE_DYNAMIC_SPATIAL
     , TCK_CAPTURE_STATIC_SIGMA
     , TCK_CAPTURE_DYNAMIC_DISTANCE
     , TCK_CAPTURE_DYNAMIC_TIME
     , TCK_CAPTURE_NEST_READING
     , TCK_CAPTURE_SCAN
     , TCK_CAPTURE_EVENT_ONLY
     , TCK_CAPTURE_TEMPORAL_RATEFILTER
     , TCK_CAPTURE_DYNAMIC_RATEFILTER
    }

    /// <summary>
    /// With Pack = 1 there is no padding, and the one-byte bool shifts every later field. The
    /// offsets are dwSize 0, iTaskID 4, bSuccess 8, iErrorCode 9, iResult1 13, iResult2 17 and fv3
    /// 21, for 33 bytes in total. The field order and types must match the native struct exactly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TASK_RESULT
    {
        public uint dwSize;
        public int iTaskID;
        [MarshalAs(UnmanagedType.U1)]
        public bool bSuccess;
        public int iErrorCode;
        public int iResult1;
        public int iResult2;
        [MarshalAs(UnmanagedType.Struct)]
        public F_VECTOR3 fv3;
    }
    /// <summary>
    /// The Cdecl attribute fixes how native code invokes the callback, and both arguments arrive as
    /// raw pointers. Native code holds only a function pointer, so the delegate instance passed to
    /// Connect must stay referenced from managed code for as long as native code may call it.
    /// Otherwise the garbage collector can reclaim it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void MyCallBackDelegate(IntPtr taskResultPtr, IntPtr ptr);

    /// <summary>
    /// Two 32-bit ints, 8 bytes, with no padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct I_VECTOR2
    {
        public Int32 x;
        public Int32 y;
    }
    /// <summary>
    /// Two floats, 8 bytes in total.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct F_VECTOR2
    {
        public float x;
        public float y;
    };
    /// <summary>
    /// Three floats, 12 bytes. It is embedded inline in TASK_RESULT and REALTIME_INFO.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct F_VECTOR3
    {
        public float x;
        public float y;
        public float z;
    };
    /// <summary>
    /// Four floats, 16 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct F_VECTOR4
    {
        public float x;
        public float y;
        public float z;
        public float w;
    };

    /// <summary>
    /// Two doubles, 16 bytes. getBKCheckingResult fills one of these.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct D_VECTOR2
    {
        public double x;
        public double y;
    };
    /// <summary>
    /// Three doubles, 24 bytes. It is used inline in REALTIME_INFO and filled by
    /// getSigmaMeasurement.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct D_VECTOR3
    {
        public double x;
        public double y;
        public double z;
    };
    /// <summary>
    /// Four doubles, 32 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct D_VECTOR4
    {
        public double x;
        public double y;
        public double z;
        public double w;
    };

    /// <summary>
    /// The layout is bool 1, float 4, float 4, bool 1, which comes to 10 bytes. Each bool is forced
    /// to one byte by U1 rather than the four-byte default. Because of the bool fields the struct
    /// is not blittable, so JogBy copies it to native memory and back.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TARGET_JOG
    {
        [MarshalAs(UnmanagedType.U1)]
        public bool JogMode;
        public float Azimuth;
        public float Elevation;
        [MarshalAs(UnmanagedType.U1)]
        public bool InPosition;
    }
    /// <summary>
    /// The field order differs from TARGET_JOG (both leading bools come before the angles), giving
    /// 12 bytes. The two structs therefore cannot be swapped even though they share field names.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TARGET_EXTENDED
    {
        [MarshalAs(UnmanagedType.U1)]
        public bool JogMode;
        [MarshalAs(UnmanagedType.U1)]
        public bool InPosition;
        public float Azimuth;
        public float Elevation;
        [MarshalAs(UnmanagedType.U1)]
        public bool ApplyOffset;
        [MarshalAs(UnmanagedType.U1)]
        public bool UseCompensated;
    }
    /// <summary>
    /// Two floats, 8 bytes, with the same pair of values as Level_X and Level_Y in REALTIME_INFO.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DUAL_LEVEL {
        public float level_x;
        public float level_y;
    }
    /// <summary>
    /// A flat snapshot filled by GetRTData, and its layout must match the native struct byte for
    /// byte. With Pack = 1, the eight leading one-byte bools occupy offsets 0 to 7, Operation_Mode
    /// takes 8 to 11 and Time_Stamp starts at 12. Adding, removing or retyping any field shifts
    /// everything after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REALTIME_INFO
    {
        [MarshalAs(UnmanagedType.U1)]
        public bool Warm_Up_Time;
        [MarshalAs(UnmanagedType.U1)]
        public bool Laser_Path_Error;
        [MarshalAs(UnmanagedType.U1)]
        public bool Laser_Dist_Error;
        [MarshalAs(UnmanagedType.U1)]
        public bool External_Switch;
        [MarshalAs(UnmanagedType.U1)]
        public bool Filtering_Switch;
        [MarshalAs(UnmanagedType.U1)]
        public bool TrueIFM;
        [MarshalAs(UnmanagedType.U1)]
        public bool bWeather;
        [MarshalAs(UnmanagedType.U1)]
        public bool bFrontSight;
        /// <summary>
        /// Marshalled as the enum's underlying int, 4 bytes.
        /// </summary>
        public OPERATION_MODE Operation_Mode;
        public UInt32 Time_Stamp;
        public float Laser_Intensity;
        public float Laser_Distance;
        public float Laser_Distance_Filter;
        public float Current_Position_AZ;
        public float Current_Position_EL;
        public float Current_Position_AZ_Filter;
        public float Current_Position_EL_Filter;
        public float Air_Temperature;
        public float Air_Pressure;
        public float Air_Humidity;
        public float Body_Temperature;
        public UInt32 ADM_Frequency;
        public float Current_Position_X;
        public float Current_Position_Y;
        public float Current_Position_Z;
        public float Current_Position_X_Filte;
        public float Current_Position_Y_Filte;
        public float Current_Position_Z_Filte;
        public float Target_Velocity;
        public float Photo_X;
        public float Photo_Y;
        /// <summary>
        /// ByValArray embeds exactly three floats (12 bytes) inline in the struct instead of a
        /// pointer to an array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public float[] MatTemp;
        public float fUncalibratedDistance;

        public float Level_X; //Dual axis result
        public float Level_Y;  //Dual axis result
        [MarshalAs(UnmanagedType.U1)]
        public bool LevelX_OverLimit;
        [MarshalAs(UnmanagedType.U1)]
        public bool LevelY_OverLimit;
        public float ADM_Intensity;
        public float ADM_Temp1;
        public float ADM_Temp2;
        public float ADM_Tube_Intensity;
        public float ADM_Tube_Temp;
        public float ADM_Distance;
        public int admstate;
        [MarshalAs(UnmanagedType.U1)]
        public bool AdmIntensityLow; // ADM distance intensity indicator
        [MarshalAs(UnmanagedType.U1)]
        public bool AdmNoReading;
        [MarshalAs(UnmanagedType.U1)]
        public bool AdmHWFail;
        [MarshalAs(UnmanagedType.U1)]
        public bool AdmReferenceWarning;
        [MarshalAs(UnmanagedType.U1)]
        public bool TGLevelX_OverLimit;
        [MarshalAs(UnmanagedType.U1)]
        public bool TGLevelY_OverLimit;
        /// <summary>
        /// Int16 takes two bytes, so the floats that follow are not four-byte aligned. Pack = 1
        /// allows this.
        /// </summary>
        public Int16 Status; 
        public float TgTilt_X;
        public float TgTilt_Y;
        public float TgPos_AZ;
        public float TgPos_EL;
        public float NormalVec_I;
        public float NormalVec_J;
        public float NormalVec_K;
        public float dpitch;
        public float dyaw;
        public float droll;
        public float HzAngle;
        public float VtAngle;
        public float tgAirTemp;
        /// <summary>
        /// Nested structs are laid out inline. The doubles here add 24, 32 and 24 bytes, and the
        /// two F_VECTOR3 values add 12 bytes each.
        /// </summary>
        [MarshalAs(UnmanagedType.Struct)]
        public D_VECTOR3 Probe_Attitude;
        [MarshalAs(UnmanagedType.Struct)]
        public D_VECTOR4 PhotoReading;
        [MarshalAs(UnmanagedType.Struct)]
        public D_VECTOR3 ProbeTip_Position;
        [MarshalAs(UnmanagedType.Struct)]
        public F_VECTOR3 IP_RTTip;
        [MarshalAs(UnmanagedType.Struct)]
        public F_VECTOR3 ResetPosition;
        /// <summary>
        /// A 64-bit field, the widest scalar in the struct.
        /// </summary>
        public Int64 ProbeTS;
        public Int32 wCmd;

        public Int32 status_ind;
        public float fEncRoll;
        public float fEncYaw;
        public float fCentroidX;
        public float fCentroidY;
        public Int16 sTriggerIP;
        public Int16 sTriggerT3;
        [MarshalAs(UnmanagedType.U1)]
        public bool bProbeTrigger;
        [MarshalAs(UnmanagedType.U1)]
        public bool b_ValidTip;
        [MarshalAs(UnmanagedType.U1)]
        public bool bIsLaserLockonIP;
        /// <summary>
        /// The struct ends with a ushort and six single bytes, so its total size is not a multiple
        /// of four.
        /// </summary>
        public UInt16 usCamFrameCounter;
        public byte camStatus;
        public byte auxStatus;
        public byte pwrStatus;
        public byte pciStatus;
        public byte encStatus;
        public byte probeTip;
    };

    /// <summary>
    /// Each member returns the native library's Int32 result without interpreting it. ref
    /// parameters are passed in and read back after the call.
    /// </summary>
    public interface InterfaceAPIDevice
    {
        Int32 PassPath(IntPtr p);
        Int32 ConnectFunc(MyCallBackDelegate del);
        Int32 HomeFunc(Int32 x);
        Int32 Disconnect();
        Int32 OpenIVisionDlg(IntPtr p);
        Int32 EnableCamera(Int64 avgTime);
        Int32 StartCamera(Int32 numberOfTimes);  
        Int32 JogBy(ref TARGET_JOG jog);
        Int32 GetRTData(ref REALTIME_INFO rtInfo);
        Int32 JogTo(ref TARGET_EXTENDED tarEx);
        Int32 TargetSearch(float fEstDis);
        Int32 AccSearch();
        Int32 VirtualLevel();
        Int32 AbortTask();
        Int32 BKSightOperation();
        Int32 BKSightChecking();
        Int32 getBKCheckingResult(ref D_VECTOR4 dv4, ref D_VECTOR2 dv2, ref bool chkPass);
        /// <summary>
        /// HandleRef keeps the wrapper object that owns hDone alive until the native call returns.
        /// </summary>
        Int32 startSigmaMeasure(UInt64 avgTime, HandleRef hDone, Int32 sigma);
        /// <summary>
        /// The bool parameters have no MarshalAs, so they use the default four-byte BOOL
        /// representation rather than the one-byte form used in the structs.
        /// </summary>
        Int32 getSigmaMeasurement(ref D_VECTOR3 result, ref bool bDone, ref bool bValid, ref Double average, ref Double max, ref Double rms);
        Int32 TrackerCommandTrigger();
        Int32 StartStreaming(IntPtr p);
        Int32 StopStreaming();
        Int32 getVirtualLevelFrame(ref double xx, ref double yy);
        Int32 applyVirtualLevel(double xx, double yy);
    }

    /// <summary>
    /// The interface is implemented explicitly, so its methods can be called only through an
    /// InterfaceAPIDevice reference. Inside each explicit method, a simple name such as
    /// Disconnect() binds to the private static extern of the same name, not back to the interface
    /// method, so no recursion occurs.
    /// </summary>
    public class APIDeviceCSharpClass : InterfaceAPIDevice
    {
        #region "pInvoke functions"

        /// <summary>
        /// This is the only import with a CharSet, and it has no string parameters for that setting
        /// to affect. The delegate is passed as an unmanaged function pointer.
        /// </summary>
        [DllImport("NRK.Instruments.APIInteropDLL.dll", CharSet = CharSet.Unicode, EntryPoint = "Connect")]
        private static extern Int32 Connect([MarshalAs(UnmanagedType.FunctionPtr)]MyCallBackDelegate del);

        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "Home")]
        private static extern Int32 Home(Int32 x);
        /// <summary>
        /// Because TARGET_JOG is non-blittable, the marshaller copies it into a native buffer and
        /// back, so changes made by native code reach the caller's variable.
        /// </summary>
        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "JogBy")]
        private static extern Int32 JogBy(ref TARGET_JOG jog);

        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "Disconnect")]
        private static extern Int32 Disconnect();

        /// <summary>
        /// The pointer is passed through untouched, and its meaning and lifetime are up to the
        /// caller.
        /// </summary>
        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "OpenIVisionDlg")]
        private static extern Int32 OpenIVisionDlg(IntPtr p);
        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "EnableCamera")]
        private static extern Int32 EnableCamera(Int64 avgTime);

        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "StartCamera")]
        private static extern Int32 StartCamera(Int32 numberOfTimes);

        /// <summary>
        /// The whole REALTIME_INFO is copied out and back, including the inline three-float MatTemp
        /// array.
        /// </summary>
        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "GetRTData")]
        private static extern Int32 GetRTData(ref REALTIME_INFO rtInfo);

        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "JogTo")]
        private static extern Int32 JogTo(ref TARGET_EXTENDED tarEx);

        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "TargetSearch")]
        private static extern Int32 TargetSearch(float fEstDis);

        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "AccSearch")]
        private static extern Int32 AccSearch();

        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "VirtualLevel")]
        private static extern Int32 VirtualLevel();

        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "AbortTask")]
        private static extern Int32 AbortTask();

        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "BKSightOperation")]
        private static extern Int32 BKSightOperation();

        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "BKSightChecking")]
        private static extern Int32 BKSightChecking();

        /// <summary>
        /// chkPass is marshalled as a four-byte BOOL, while the struct arguments are copied in and
        /// out by reference.
        /// </summary>
        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "getBKCheckingResult")]
        private static extern Int32 getBKCheckingResult(ref D_VECTOR4 dv4, ref D_VECTOR2 dv2, ref bool chkPass);

        /// <summary>
        /// The averaging time is an unsigned 64-bit value here, whereas EnableCamera takes a signed
        /// Int64.
        /// </summary>
        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "startSigmaMeasure")]
        private static extern Int32 startSigmaMeasure(UInt64 avgTime, HandleRef hDone, Int32 sigma);

        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "getSigmaMeasurement")]
        private static extern Int32 getSigmaMeasurement(ref D_VECTOR3 result, ref bool bDone, ref bool bValid, ref Double average, ref Double max, ref Double rms);

        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "TrackerCommandTrigger")]
        private static extern Int32 TrackerCommandTrigger();

        /// <summary>
        /// The raw pointer crosses the boundary unchanged, and no managed object is pinned or kept
        /// alive for it after the call.
        /// </summary>
        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "StartStreaming")]
        private static extern Int32 StartStreaming(IntPtr p);

        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "StopStreaming")]
        private static extern Int32 StopStreaming();
        /// <summary>
        /// Both doubles are blittable, so the native code writes straight into the caller's
        /// variables.
        /// </summary>
        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "getVirtualLevelFrame")]
        private static extern Int32 getVirtualLevelFrame(ref double xx, ref double yy);
        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "applyVirtualLevel")]
        private static extern Int32 applyVirtualLevel(double xx, double yy);
        /// <summary>
        /// The import name matches the interface member exactly, as it does for most stubs here,
        /// apart from Connect and Home.
        /// </summary>
        [DllImport("NRK.Instruments.APIInteropDLL.dll", EntryPoint = "PassPath")]
        private static extern Int32 PassPath(IntPtr p);
        #endregion
        Int32 InterfaceAPIDevice.PassPath(IntPtr p)
        {
            return PassPath(p);
        }
        /// <summary>
        /// The interface name differs from the native entry point, so this method forwards to
        /// Connect. The caller must keep del reachable after the call returns.
        /// </summary>
        Int32 InterfaceAPIDevice.ConnectFunc(MyCallBackDelegate del)
        {
            return Connect(del); 
        }

        /// <summary>
        /// Forwards to the native Home export. The meaning of the integer argument is decided
        /// entirely by native code.
        /// </summary>
        Int32 InterfaceAPIDevice.HomeFunc(Int32 x)
        {
            return Home(x);
        }

        /// <summary>
        /// With no argument, the simple name resolves to the static extern because explicit
        /// interface members cannot be reached by simple name.
        /// </summary>
        int InterfaceAPIDevice.Disconnect()
        {
            return Disconnect();
        }

        int InterfaceAPIDevice.OpenIVisionDlg(IntPtr p)
        {
            return OpenIVisionDlg(p);
        }

        int InterfaceAPIDevice.EnableCamera(Int64 avgTime)
        {
            return EnableCamera(avgTime);
        }

        Int32 InterfaceAPIDevice.StartCamera(Int32 numberOfTimes)
        {
            return StartCamera(numberOfTimes);
        }

        /// <summary>
        /// ref is passed through, so any native update to jog is visible to the caller.
        /// </summary>
        Int32 InterfaceAPIDevice.JogBy(ref TARGET_JOG jog)
        {
            return JogBy(ref jog);
        }

        /// <summary>
        /// Forwards the caller's REALTIME_INFO by ref so the native side fills it in place.
        /// </summary>
        Int32 InterfaceAPIDevice.GetRTData(ref REALTIME_INFO rtInfo)
        {
            return GetRTData(ref rtInfo);
        }

        /// <summary>
        /// Forwards TARGET_EXTENDED, whose field order differs from TARGET_JOG.
        /// </summary>
        Int32 InterfaceAPIDevice.JogTo(ref TARGET_EXTENDED tarEx)
        {
            return JogTo(ref tarEx);
        }

        Int32 InterfaceAPIDevice.TargetSearch(float fEstDis)
        {
            return TargetSearch(fEstDis);
        }

        Int32 InterfaceAPIDevice.AccSearch()
        {
            return AccSearch();
        }

        Int32 InterfaceAPIDevice.VirtualLevel()
        {
            return VirtualLevel();
        }

        Int32 InterfaceAPIDevice.AbortTask()
        {
            return AbortTask();
        }

        Int32 InterfaceAPIDevice.BKSightOperation()
        {
            return BKSightOperation();
        }

        Int32 InterfaceAPIDevice.BKSightChecking()
        {
            return BKSightChecking();
        }

        /// <summary>
        /// The three ref arguments are forwarded in order, so results written by native code flow
        /// back to the caller.
        /// </summary>
        Int32 InterfaceAPIDevice.getBKCheckingResult(ref D_VECTOR4 dv4, ref D_VECTOR2 dv2, ref bool chkPass)
        {
            return getBKCheckingResult(ref dv4, ref dv2, ref chkPass);
        }

        Int32 InterfaceAPIDevice.startSigmaMeasure(UInt64 avgTime, HandleRef hDone, Int32 sigma)
        {
            return startSigmaMeasure(avgTime, hDone, sigma);
        }

        /// <summary>
        /// All six outputs are forwarded by ref, and the caller reads them after the return value.
        /// </summary>
        Int32 InterfaceAPIDevice.getSigmaMeasurement(ref D_VECTOR3 result, ref bool bDone, ref bool bValid, ref Double average, ref Double max, ref Double rms)
        {
            return getSigmaMeasurement(ref result, ref bDone, ref bValid, ref average, ref max, ref rms);
        }

        Int32 InterfaceAPIDevice.TrackerCommandTrigger()
        {
            return TrackerCommandTrigger();
        }

        /// <summary>
        /// The pointer goes to native code unchanged. StopStreaming takes no argument to identify
        /// which stream to stop.
        /// </summary>
        Int32 InterfaceAPIDevice.StartStreaming(IntPtr p)
        {
            return StartStreaming(p);
        }

        Int32 InterfaceAPIDevice.StopStreaming()
        {
            return StopStreaming();
        }

        int InterfaceAPIDevice.getVirtualLevelFrame(ref double xx, ref double yy)
        {
            return getVirtualLevelFrame(ref xx, ref yy);
        }

        /// <summary>
        /// Passes the two doubles by value, so nothing is written back. Unlike
        /// getVirtualLevelFrame, this call only sends values to native code.
        /// </summary>
        int InterfaceAPIDevice.applyVirtualLevel(double xx, double yy)
        {
            return applyVirtualLevel(xx, yy);
        }
    }
}
