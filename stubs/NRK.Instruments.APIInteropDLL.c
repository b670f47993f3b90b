/*
 * A plain stand-in for the measuring device's native driver NRK.Instruments.APIInteropDLL.dll,
 * so that the C# wrapper APIDeviceCSharpClass runs on this machine. It is not the driver: no
 * device is moved or read. Each task ends at once and reports its TASK_RESULT to the callback
 * given to Connect; position, distance, level and modes are kept in static variables.
 * Built with: gcc -shared -fPIC -o NRK.Instruments.APIInteropDLL.dll NRK.Instruments.APIInteropDLL.c
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

enum { OP_Idle = 0, OP_Track = 2 };
enum
{
    APIDEVICE_CONNECT = 1, APIDEVICE_DISCONNECT = 2, APIDEVICE_HOME = 3, APIDEVICE_JOGBY = 4,
    APIDEVICE_JOGTO = 5, APIDEVICE_TARGET_SEARCH = 9, APIDEVICE_ACC_SEARCH = 10,
    APIDEVICE_VIRTUAL_LEVEL = 11, APIDEVICE_BKSIGHT_OPERATION = 15, APIDEVICE_BKSIGHT_CHECKING = 16,
    APIDEVICE_EXTERNAL_TRIGGER = 36
};
/* Non-zero results; NO_DISTANCE is the error code of an AccSearch with no distance known. */
enum { NOT_CONNECTED = 1, REFUSED = 2, NO_DISTANCE = 3 };

#pragma pack(push, 1)
typedef struct { uint8_t JogMode; float Azimuth; float Elevation; uint8_t InPosition; } TARGET_JOG;
typedef struct
{
    uint8_t JogMode, InPosition;
    float Azimuth, Elevation;
    uint8_t ApplyOffset, UseCompensated;
} TARGET_EXTENDED;
typedef struct { double x, y; } D_VECTOR2;
typedef struct { double x, y, z; } D_VECTOR3;
typedef struct { double x, y, z, w; } D_VECTOR4;
/* REALTIME_INFO as far as Level_Y, the last field written here. */
typedef struct
{
    uint8_t Warm_Up_Time, Laser_Path_Error, Laser_Dist_Error, External_Switch,
        Filtering_Switch, TrueIFM, bWeather, bFrontSight;
    int32_t Operation_Mode;
    uint32_t Time_Stamp;
    float Laser_Intensity, Laser_Distance, Laser_Distance_Filter;
    float Current_Position_AZ, Current_Position_EL, Current_Position_AZ_Filter, Current_Position_EL_Filter;
    float Air_Temperature, Air_Pressure, Air_Humidity, Body_Temperature;
    uint32_t ADM_Frequency;
    float Current_Position_X, Current_Position_Y, Current_Position_Z;
    float Current_Position_X_Filte, Current_Position_Y_Filte, Current_Position_Z_Filte;
    float Target_Velocity, Photo_X, Photo_Y, MatTemp[3], fUncalibratedDistance;
    float Level_X, Level_Y;
} REALTIME_INFO;
#pragma pack(pop)

/* Natural alignment, as the window's callback reads it: bSuccess at 8, iErrorCode at 12. */
typedef struct
{
    uint32_t dwSize;
    int32_t iTaskID;
    uint8_t bSuccess;
    int32_t iErrorCode, iResult1, iResult2;
    float fv3[3];
} TASK_RESULT;

typedef void (*TASK_CALLBACK)(void *taskResult, void *p);

static struct
{
    TASK_CALLBACK callback;
    int connected, mode, streaming, camera, sigmaStarted, bkChecked;
    float azimuth, elevation, distance;
    double levelX, levelY;
} dev;
static char path[4096];

static int32_t report(int32_t task, int success, int32_t error)
{
    TASK_RESULT result = { sizeof result, task, (uint8_t)success, error };
    dev.callback(&result, NULL);
    return 0;
}

/* Each connection starts afresh: OP_Idle, at azimuth and elevation 0, no distance known. */
int32_t Connect(TASK_CALLBACK callback)
{
    memset(&dev, 0, sizeof dev);
    dev.callback = callback;
    dev.connected = 1;
    return report(APIDEVICE_CONNECT, 1, 0);
}

int32_t Disconnect(void)
{
    if (!dev.connected) return NOT_CONNECTED;
    report(APIDEVICE_DISCONNECT, 1, 0);
    dev.connected = 0;
    return 0;
}

int32_t Home(int32_t x)
{
    if (!dev.connected) return NOT_CONNECTED;
    dev.azimuth = dev.elevation = 0;
    return report(APIDEVICE_HOME, 1, 0);
}

int32_t JogBy(TARGET_JOG *jog)
{
    if (!dev.connected) return NOT_CONNECTED;
    dev.azimuth += jog->Azimuth;
    dev.elevation += jog->Elevation;
    return report(APIDEVICE_JOGBY, 1, 0);
}

int32_t JogTo(TARGET_EXTENDED *target)
{
    if (!dev.connected) return NOT_CONNECTED;
    dev.azimuth = target->Azimuth;
    dev.elevation = target->Elevation;
    return report(APIDEVICE_JOGTO, 1, 0);
}

int32_t GetRTData(REALTIME_INFO *rtInfo)
{
    if (!dev.connected) return NOT_CONNECTED;
    rtInfo->Operation_Mode = dev.mode;
    rtInfo->Laser_Distance = dev.distance;
    rtInfo->Current_Position_AZ = dev.azimuth;
    rtInfo->Current_Position_EL = dev.elevation;
    rtInfo->Level_X = (float)dev.levelX;
    rtInfo->Level_Y = (float)dev.levelY;
    return 0;
}

int32_t TargetSearch(float fEstDis)
{
    if (!dev.connected) return NOT_CONNECTED;
    dev.distance = fEstDis;
    dev.mode = OP_Track;
    return report(APIDEVICE_TARGET_SEARCH, 1, 0);
}

int32_t AccSearch(void)
{
    if (!dev.connected) return NOT_CONNECTED;
    if (dev.distance <= 0) return report(APIDEVICE_ACC_SEARCH, 0, NO_DISTANCE);
    dev.mode = OP_Track;
    return report(APIDEVICE_ACC_SEARCH, 1, 0);
}

int32_t AbortTask(void)
{
    if (!dev.connected) return NOT_CONNECTED;
    dev.mode = OP_Idle;
    return 0;
}

int32_t VirtualLevel(void)
{
    if (!dev.connected) return NOT_CONNECTED;
    return report(APIDEVICE_VIRTUAL_LEVEL, 1, 0);
}

int32_t applyVirtualLevel(double xx, double yy)
{
    if (!dev.connected) return NOT_CONNECTED;
    dev.levelX = xx;
    dev.levelY = yy;
    return 0;
}

int32_t getVirtualLevelFrame(double *xx, double *yy)
{
    if (!dev.connected) return NOT_CONNECTED;
    *xx = dev.levelX;
    *yy = dev.levelY;
    return 0;
}

int32_t BKSightOperation(void)
{
    if (!dev.connected) return NOT_CONNECTED;
    return report(APIDEVICE_BKSIGHT_OPERATION, 1, 0);
}

int32_t BKSightChecking(void)
{
    if (!dev.connected) return NOT_CONNECTED;
    dev.bkChecked = 1;
    return report(APIDEVICE_BKSIGHT_CHECKING, 1, 0);
}

/* chkPass is the 4-byte BOOL that a ref bool parameter marshals as. */
int32_t getBKCheckingResult(D_VECTOR4 *dv4, D_VECTOR2 *dv2, int32_t *chkPass)
{
    if (!dev.connected) return NOT_CONNECTED;
    *dv4 = (D_VECTOR4){ dev.azimuth, dev.elevation, dev.azimuth, dev.elevation };
    *dv2 = (D_VECTOR2){ 0, 0 };
    *chkPass = dev.bkChecked;
    return 0;
}

int32_t startSigmaMeasure(uint64_t avgTime, void *hDone, int32_t sigma)
{
    if (!dev.connected) return NOT_CONNECTED;
    dev.sigmaStarted = 1;
    return 0;
}

int32_t getSigmaMeasurement(D_VECTOR3 *result, int32_t *bDone, int32_t *bValid,
                            double *average, double *max, double *rms)
{
    if (!dev.connected) return NOT_CONNECTED;
    *bDone = *bValid = dev.sigmaStarted;
    if (dev.sigmaStarted) *result = (D_VECTOR3){ dev.azimuth, dev.elevation, dev.distance };
    *average = *max = *rms = 0;
    return 0;
}

int32_t TrackerCommandTrigger(void)
{
    if (!dev.connected) return NOT_CONNECTED;
    return report(APIDEVICE_EXTERNAL_TRIGGER, 1, 0);
}

int32_t StartStreaming(void *p)
{
    if (!dev.connected) return NOT_CONNECTED;
    dev.streaming = 1;
    return 0;
}

int32_t StopStreaming(void)
{
    if (!dev.connected) return NOT_CONNECTED;
    if (!dev.streaming) return REFUSED;
    dev.streaming = 0;
    return 0;
}

int32_t EnableCamera(int64_t avgTime)
{
    if (!dev.connected) return NOT_CONNECTED;
    dev.camera = 1;
    return 0;
}

int32_t StartCamera(int32_t numberOfTimes)
{
    if (!dev.connected) return NOT_CONNECTED;
    return dev.camera ? 0 : REFUSED;
}

/* No dialog is shown here. */
int32_t OpenIVisionDlg(void *p)
{
    if (!dev.connected) return NOT_CONNECTED;
    return 0;
}

/* The caller owns the memory p points to, so the path is copied. */
int32_t PassPath(void *p)
{
    if (!p) return REFUSED;
    snprintf(path, sizeof path, "%s", (const char *)p);
    return 0;
}
