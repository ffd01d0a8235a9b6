/*
 * Exposes the native library EM9118_4.dll to managed code through static extern methods with the
 * same names and signatures as EM9118Wapper3, differing only in the library each one binds to.
 * Because the file name differs, the runtime loads this library as its own module, apart from the
 * EM9118_3.dll module. The handle from this class's EM9118_DeviceCreate is the first argument each
 * other method here takes. Every buffer is allocated by the caller and filled in place.
 */
namespace DataCollectionSystem
{
    /// <summary>
    /// The class has no fields or instance members, so it is used only through its static methods.
    /// Each method binds lazily, on its first call, to the export named exactly like the method.
    /// </summary>
    public class EM9118Wapper4
    {
        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_DeviceCreate();

        /// <summary>
        /// The close calls return nothing; apart from the handle from EM9118_DeviceCreate, their
        /// only input is a timeout on the command and data closes.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern void EM9118_DeviceClose(int pDev);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern void EM9118_CmdClose(int pDev, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern void EM9118_DataClose(int pDev, int timeout);

        /// <summary>
        /// The LPStr attribute makes the runtime pass strIP as a temporary null-terminated
        /// single-byte copy, so native code never sees the managed string itself; CharSet.Auto
        /// would otherwise decide the character width.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_CmdConnect(int pDev, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string  strIP, int ipBC, int port, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_DataConnect(int pDev, int dataPort, int timeout);

        /// <summary>
        /// Only freq and duty are inputs; the two ref doubles let the library write results back,
        /// so callers read realFreq and realDuty after the call returns.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_PwmSetPulse(int pDev, int chNo, double freq, double duty, ref double realFreq, ref double realDuty, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_PwmStartOrStopAll(int pDev, byte startOrStop, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_EcClear(int pDev, int chNo, int timeout);

        /// <summary>
        /// encoderAB is int[] and encoderZ is short[], so the library writes four-byte and two-byte
        /// elements into them. Neither array's length crosses over, so the caller must size each
        /// one to what the library fills.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_EcReadCodeAll(int pDev, int[] encoderAB, short[] encoderZ, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_IoSetDir(int pDev, byte[] dir, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_IoSetAll(int pDev, byte[] iStatus, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_IoGetAll(int pDev, byte[] iStatus, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_IoInFifo(int pDev, byte isInFifo, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_DaSetOutMode(int pDev, int chNo, int codeOrVal, int rangeInx, int timeout);

        /// <summary>
        /// daValue is a short, so a value held in a wider integer type must be cast, and in the
        /// default unchecked context a value outside -32768 to 32767 wraps.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_DaSet(int pDev, int chNo, short daValue, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_CtSetModeAll(int pDev, ushort[] ctMode, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_CtSetFreqBase(int pDev, int chNo, double freqBase_ms, double real_ms, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_CtReadCodeAll(int pDev, uint[] ctCode, int timeout);

        /// <summary>
        /// ctCode here is a single uint, the same type as each element EM9118_CtReadCodeAll fills,
        /// and the converted double comes back through ctValue; this call takes no timeout.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_CtCodeToValue(int pDev, int chNo, uint ctCode, ref double ctValue);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_CtClear(int pDev, int chNo, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdSetChRange(int pDev, int beginNo, int endNo, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdSetEndMode(int pDev, int endMode, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdSetRange(int pDev, int rangeInx, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdSetGain(int pDev, int gainInx, int timeout);

        /// <summary>
        /// adCode's length is not passed, so the array has to cover whatever the library writes for
        /// the given beginChNo and endChNo.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdReadOnceCode(int pDev, int beginChNo, int endChNo, ushort[] adCode, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdGetValue(int pDev, ushort[] adCode, int adCodeCount, double[] adValue);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_TriSetSrc(int pDev, int triSrc, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_TriSetMode(int pDev, int triMode, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_HcSetChFreq(int pDev, double chFreq, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_HcSetGroupFreq(int pDev, double groupFreq, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_HcStart(int hDevice, int clkSrc, int triSrc, int edgeOrLevel, int upOrDown, int timeOutMS);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_HcStop(int pDev, int timeout);

        /// <summary>
        /// realByteCount is a ref int, so the library can report a byte count separate from the
        /// requested byteCount; codeBuffer's real length is never passed, only byteCount.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_HcReadData(int pDev, int byteCount, sbyte[] codeBuffer,ref int realByteCount, int timeout);
                
        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118M_HcFifoStatus(int pDev, ref int fifoStatus1, ref int  fifoStatus2, int timeout);

        /// <summary>
        /// The value of adCodeCount is passed in and can be written back by reference; codeCount is
        /// the only size given for usCode.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdGetCode(int pDev, ushort[] usCode, int codeCount, ushort[] adCode, ref int adCodeCount);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_IoGetCode(int pDev, ushort[] usCode, int codeCount, ushort[] ioCode, ref int ioCodeCount);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdChIsInFifo(int pDev, int[] isInFifo, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_EcChIsInFifo(int pDev, bool[] _isEcInFifo, int timeout);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_CtChIsInFifo(int pDev, bool[] _isCtInFifo, int timeout);

        /// <summary>
        /// byteCount comes back by reference; unlike the three count queries after it, the int
        /// result here is separate from the value requested.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_GetFifoGroupByteCount(int pDev, ref int byteCount);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_GetFifoAdChCount(int pDev);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_GetFifoCtChCount(int pDev);

        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_GetFifoEcChCount(int pDev);

        /// <summary>
        /// This overload of EM9118_CtSetModeAll takes byte[] instead of ushort[]. Both reach the
        /// same export, and the static type of the argument picks this one, so native code reads
        /// the array as one-byte elements.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_CtSetModeAll(int hDevice, byte[] ctMode, int timeout);

        /// <summary>
        /// byteCount and adCodeCount are uint, so callers holding int lengths need a cast; adCode
        /// is short[], matching pCode of EM9118_AdChBatchCodeToValue.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdChGetCode(int pDev, int chinx, uint byteCount, sbyte[] codeBuffer, short[] adCode, uint adCodeCount);

        /// <summary>
        /// codeCount is the only size passed for pCode and adValue, so both arrays need at least
        /// codeCount elements.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("EM9118_4.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int EM9118_AdChBatchCodeToValue(int hDevice, int chNo, short[] pCode, int codeCount, double[] adValue);
    
    
    }
}
