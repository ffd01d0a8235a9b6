/*
 * Gives the program managed access to the native library EM9118_3.dll; the class holds no state
 * and no managed logic, only static extern methods that the runtime binds by name on their first
 * call. EM9118_DeviceCreate alone takes no argument and yields an int, and that int is the handle
 * each other method takes as its first parameter, so it has to be obtained before anything else.
 * Callers allocate every array and ref variable, and the library reads or fills them in place
 * during the call.
 */
namespace DataCollectionSystem
{
    /// <summary>
    /// No declaration sets EntryPoint, so each C# method name is the export looked up in the
    /// library. Renaming a method makes its first call throw EntryPointNotFoundException, and a
    /// missing library file throws DllNotFoundException at the first call of any method.
    /// </summary>
    public class EM9118Wapper3
    {
        /// <summary>
        /// The returned int is the device handle; keep it unchanged and pass it as pDev or hDevice
        /// to the calls below, including EM9118_DeviceClose.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_DeviceCreate();

        /// <summary>
        /// These three close calls return void, so unlike the int-returning calls they give the
        /// caller no result to check.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern void EM9118_DeviceClose(int pDev);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern void EM9118_CmdClose(int pDev, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern void EM9118_DataClose(int pDev, int timeout);

        /// <summary>
        /// MarshalAs LPStr sends strIP as a null-terminated string of single-byte characters,
        /// overriding CharSet.Auto; no other parameter in this class is a string or char, so
        /// CharSet.Auto has no other effect on argument conversion.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_CmdConnect(int pDev, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string strIP, int ipBC, int port, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_DataConnect(int pDev, int dataPort, int timeout);

        /// <summary>
        /// realFreq and realDuty are passed by reference, so the library writes two doubles
        /// straight into the caller's variables, separate from the freq and duty passed in.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_PwmSetPulse(int pDev, int chNo, double freq, double duty, ref double realFreq, ref double realDuty, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_PwmStartOrStopAll(int pDev, byte startOrStop, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_EcClear(int pDev, int chNo, int timeout);

        /// <summary>
        /// Only the addresses of encoderAB and encoderZ reach native code, with no length. Both
        /// arrays must be allocated at least as long as the library writes, and the managed side
        /// cannot catch a short array.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_EcReadCodeAll(int pDev, int[] encoderAB, short[] encoderZ, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_IoSetDir(int pDev, byte[] dir, int timeout);

        /// <summary>
        /// iStatus carries no length either; the library decides how many elements to read for this
        /// set call or to write for the get call below.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_IoSetAll(int pDev, byte[] iStatus, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_IoGetAll(int pDev, byte[] iStatus, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_IoInFifo(int pDev, byte isInFifo, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_DaSetOutMode(int pDev, int chNo, int codeOrVal, int rangeInx, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_DaSet(int pDev, int chNo, short daValue, int timeout);

        /// <summary>
        /// EM9118_CtSetModeAll is declared again further down with a byte[] argument. Both
        /// overloads bind the same export, and the argument's array type chooses between them, so
        /// native code sees two-byte elements through this one and one-byte elements through the
        /// other.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_CtSetModeAll(int pDev, ushort[] ctMode, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_CtSetFreqBase(int pDev, int chNo, double freqBase_ms, double real_ms, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_CtReadCodeAll(int pDev, uint[] ctCode, int timeout);

        /// <summary>
        /// Takes no timeout and returns its result in ctValue by reference; ctCode has the uint
        /// type of the elements EM9118_CtReadCodeAll writes.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_CtCodeToValue(int pDev, int chNo, uint ctCode, ref double ctValue);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_CtClear(int pDev, int chNo, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdSetChRange(int pDev, int beginNo, int endNo, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdSetEndMode(int pDev, int endMode, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdSetRange(int pDev, int rangeInx, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdSetGain(int pDev, int gainInx, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdReadOnceCode(int pDev, int beginChNo, int endChNo, ushort[] adCode, int timeout);

        /// <summary>
        /// adCodeCount is the only size the library gets for either adCode or adValue; adCode has
        /// the ushort[] type that EM9118_AdReadOnceCode and EM9118_AdGetCode fill.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdGetValue(int pDev, ushort[] adCode, int adCodeCount, double[] adValue);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_TriSetSrc(int pDev, int triSrc, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_TriSetMode(int pDev, int triMode, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_HcSetChFreq(int pDev, double chFreq, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_HcSetGroupFreq(int pDev, double groupFreq, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_HcStart(int hDevice, int clkSrc, int triSrc, int edgeOrLevel, int upOrDown, int timeOutMS);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_HcStop(int pDev, int timeout);

        /// <summary>
        /// byteCount is the only size passed with codeBuffer, so it must not exceed the array's
        /// length; realByteCount is written back through its reference.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_HcReadData(int pDev, int byteCount, sbyte[] codeBuffer, ref int realByteCount, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118M_HcFifoStatus(int pDev, ref int fifoStatus1, ref int fifoStatus2, int timeout);

        /// <summary>
        /// codeCount sizes the usCode input, while adCodeCount goes by reference so the library can
        /// report a count back into the caller's variable.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdGetCode(int pDev, ushort[] usCode, int codeCount, ushort[] adCode, ref int adCodeCount);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_IoGetCode(int pDev, ushort[] usCode, int codeCount, ushort[] ioCode, ref int ioCodeCount);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdChIsInFifo(int pDev, int[] isInFifo, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_EcChIsInFifo(int pDev, bool[] _isEcInFifo, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_CtChIsInFifo(int pDev, bool[] _isCtInFifo, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_GetFifoGroupByteCount(int pDev, ref int byteCount);

        /// <summary>
        /// This query and the two after it take no timeout and hand back their int as the function
        /// result, while EM9118_GetFifoGroupByteCount above uses a ref parameter instead.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_GetFifoAdChCount(int pDev);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_GetFifoCtChCount(int pDev);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_GetFifoEcChCount(int pDev);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_CtSetModeAll(int hDevice, byte[] ctMode, int timeout);

        /// <summary>
        /// Sizes here are uint rather than int; codeBuffer has the sbyte[] type EM9118_HcReadData
        /// fills, and adCode has the short[] type EM9118_AdChBatchCodeToValue reads as pCode.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdChGetCode(int pDev, int chinx, uint byteCount, sbyte[] codeBuffer, short[] adCode, uint adCodeCount);

        [System.Runtime.InteropServices.DllImport("EM9118_3.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdChBatchCodeToValue(int hDevice, int chNo, short[] pCode, int codeCount, double[] adValue);
    
        

    }
}
