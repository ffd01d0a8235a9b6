/*
 * A TCP client drives the device with Modbus TCP frames. Each command fills a 7-byte MBAP header
 * (transaction and protocol id 0, a big-endian length, unit id 1), followed by a function code and
 * register data. Connection must run first to open clientSocket. Every command then sends its
 * frame, sleeps 20 ms and reads one whole reply through ReceiveReply before decoding it. The
 * commands turn failures, including a null socket or a receive timeout, into false, null or 0,
 * while Connection rethrows socket errors.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
namespace DataCollectionSystem.DLL
{
    public class EM9118BTCPConnectionHelper
    {
        //0: Disconnection, 1:Connection
        public static int IPConnect = 0;

        //創建端口對象
        private IPAddress IP = null;
        private IPEndPoint hostEP = null;

        //創建Socket對象
        private Socket clientSocket = null;
        //端口連接
        public void Connection(string hostName, int port)   
        {
            // Closes any socket this instance already holds, so a repeated call replaces the old
            // connection.
            DisConnection();
            // IPAddress.Parse accepts only a literal address, and its FormatException is not
            // caught here.
            IP = IPAddress.Parse(hostName);
            hostEP = new IPEndPoint(IP, port);
            clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            //設置接收時間
            clientSocket.ReceiveTimeout = 200;

            // Because of the 200 ms receive timeout, each Receive in ReceiveReply throws a
            // SocketException when the device stays silent that long, and the commands turn that
            // into a failure result.
            try
            {
                clientSocket.Connect(hostEP);
                // IPConnect is static, so this flag is shared by every instance; the failure path
                // and DisConnection set it back to 0.
                IPConnect = 1;
            }
            catch (SocketException ex)
            {
                // On a failed connect the socket is closed and cleared, so later commands fail at
                // Send, and the SocketException goes on to the caller.
                IPConnect = 0;
                clientSocket.Close();
                clientSocket = null;
                throw ex;
            }
        }
        //端口斷開連接
        public void DisConnection()                              
        {
            // Only this instance's own open socket is shut down.
            if (clientSocket != null)
            {
                clientSocket.Shutdown(SocketShutdown.Both);      //禁用Socket的發送和接收
                clientSocket.Close();                            //關閉Socket，并釋放所有的內存
                // Clearing the field makes a second DisConnection do nothing.
                clientSocket = null;
                IPConnect = 0;
            }
        }
        /// <param name="rangeValue">
        /// 振幅範圍
        /// </param>
        public bool SetADRanger(byte rangeValue)
        {
            //EM9118 set range
            byte[] byt = new byte[15];
            // Builds a Write Multiple Registers frame (function 0x10) for one register at 0x000A,
            // with the value sent as 0x00 then rangeValue. The length 0x0009 counts the unit id,
            // the function, the address (2), the count (2), the byte count and the two data bytes.
            byt[0] = 0x00; byt[1] = 0x00; byt[2] = 0x00; byt[3] = 0x00;
            byt[4] = 0x00; byt[5] = 0x09; byt[6] = 0x01; byt[7] = 0x10;
            byt[8] = 0x00; byt[9] = 0x0A; byt[10] = 0x00; byt[11] = 0x01;
            byt[12] = 0x02; byt[13] = 0x00; byt[14] = rangeValue;
            try
            {
                clientSocket.Send(byt, byt.Length, SocketFlags.None);
            }
            catch (Exception)
            {
                return false;
            }
            // The whole reply is read by the length in its header, so a late reply is awaited
            // (up to the receive timeout) and never left for the next command.
            Thread.Sleep(20);//延時20毫秒以上
            try
            {
                // True means a complete reply was read within the timeout; a timeout or a closed
                // connection gives false.
                byte[] bytResponse = ReceiveReply();
                string strReceive = string.Empty;
                for (int i = 0; i < bytResponse.Length; i++)
                {
                    string strHex = Convert.ToString(bytResponse[i], 16);
                    if (strHex.Length < 2)
                        strHex = '0' + strHex;
                    strReceive += strHex + ' ';
                }
                strReceive = strReceive.ToUpper();
                return true;
            }
            catch (Exception) { return false; }
        }
        public bool SetAHCStart_Stop(byte startFlag, byte sd_Switch)
        {
            //EM9118 set AHC start or stop
            byte[] byt = new byte[15];
            // Uses the same layout to write register 0x0016, with sd_Switch as the high byte and
            // startFlag as the low byte.
            byt[0] = 0x00; byt[1] = 0x00; byt[2] = 0x00; byt[3] = 0x00;
            byt[4] = 0x00; byt[5] = 0x09; byt[6] = 0x01; byt[7] = 0x10;
            byt[8] = 0x00; byt[9] = 0x16; byt[10] = 0x00; byt[11] = 0x01;
            byt[12] = 0x02; byt[13] = sd_Switch; byt[14] = startFlag;
            try
            {
                clientSocket.Send(byt, byt.Length, SocketFlags.None);
            }
            catch (Exception)
            {
                return false;
            }
            Thread.Sleep(20);//延時20毫秒以上
            try
            {
                byte[] bytResponse = ReceiveReply();
                string strReceive = string.Empty;
                for (int i = 0; i < bytResponse.Length; i++)
                {
                    string strHex = Convert.ToString(bytResponse[i], 16);
                    if (strHex.Length < 2)
                        strHex = '0' + strHex;
                    strReceive += strHex + ' ';
                }
                strReceive = strReceive.ToUpper();
                return true;
            }
            catch (Exception) { return false; }
        }
        public bool SetAdGain(byte adGain)
        {
            //EM9118 set AD Gain
            byte[] byt = new byte[15];
            // Writes register 0x000A, the address and layout SetADRanger uses, with adGain as the
            // low byte.
            byt[0] = 0x00; byt[1] = 0x00; byt[2] = 0x00; byt[3] = 0x00;
            byt[4] = 0x00; byt[5] = 0x09; byt[6] = 0x01; byt[7] = 0x10;
            byt[8] = 0x00; byt[9] = 0x0A; byt[10] = 0x00; byt[11] = 0x01;
            byt[12] = 0x02; byt[13] = 0x00; byt[14] = adGain;
            try
            {
                clientSocket.Send(byt, byt.Length, SocketFlags.None);
            }
            catch (Exception)
            {
                return false;
            }
            Thread.Sleep(20);//延時20毫秒以上
            try
            {
                byte[] bytResponse = ReceiveReply();
                string strReceive = string.Empty;
                for (int i = 0; i < bytResponse.Length; i++)
                {
                    string strHex = Convert.ToString(bytResponse[i], 16);
                    if (strHex.Length < 2)
                        strHex = '0' + strHex;
                    strReceive += strHex + ' ';
                }
                strReceive = strReceive.ToUpper();
                return true;
            }
            catch (Exception) { return false; }
        }
        public bool SetIODir(byte ioDir)
        {
            //EM9118 set I/O XREG34 reg.
            byte[] byt = new byte[15];
            // Writes register 0x0022, with ioDir as the low byte.
            byt[0] = 0x00; byt[1] = 0x00; byt[2] = 0x00; byt[3] = 0x00;
            byt[4] = 0x00; byt[5] = 0x09; byt[6] = 0x01; byt[7] = 0x10;
            byt[8] = 0x00; byt[9] = 0x22; byt[10] = 0x00; byt[11] = 0x01;
            byt[12] = 0x02; byt[13] = 0x00; byt[14] = ioDir;//0x00 or 0x01
            try
            {
                clientSocket.Send(byt, byt.Length, SocketFlags.None);
            }
            catch (Exception)
            {
                return false;
            }
            Thread.Sleep(20);//延時20毫秒以上
            try
            {
                byte[] bytResponse = ReceiveReply();
                string strReceive = string.Empty;
                for (int i = 0; i < bytResponse.Length; i++)
                {
                    string strHex = Convert.ToString(bytResponse[i], 16);
                    if (strHex.Length < 2)
                        strHex = '0' + strHex;
                    strReceive += strHex + ' ';
                }
                strReceive = strReceive.ToUpper();
                return true;
            }
            catch (Exception) { return false; }
        }
        public bool SetDataConnect()
        {
            byte[] byt = new byte[15];
            // Writes the fixed value 0x1F41 to register 0x0004.
            byt[0] = 0x00; byt[1] = 0x00; byt[2] = 0x00; byt[3] = 0x00;
            byt[4] = 0x00; byt[5] = 0x09; byt[6] = 0x01; byt[7] = 0x10;
            byt[8] = 0x00; byt[9] = 0x04; byt[10] = 0x00; byt[11] = 0x01;
            byt[12] = 0x02; byt[13] = 0x1F; byt[14] = 0x41;
            try
            {
                clientSocket.Send(byt, byt.Length, SocketFlags.None);
            }
            catch (Exception)
            {
                return false;
            }
            Thread.Sleep(20);//延時20毫秒以上
            try
            {
                byte[] bytResponse = ReceiveReply();
                string strReceive = string.Empty;
                for (int i = 0; i < bytResponse.Length; i++)
                {
                    string strHex = Convert.ToString(bytResponse[i], 16);
                    if (strHex.Length < 2)
                        strHex = '0' + strHex;
                    strReceive += strHex + ' ';
                }
                strReceive = strReceive.ToUpper();
                return true;
            }
            catch (Exception) { return false; }
        }
        public float[] AdReadOnceCode(byte channel1, byte channel2, byte regNumber)
        {
            // Six readings are filled from the reply, so regNumber should be at least 6. A shorter
            // reply makes the indexing below throw, and the method returns null.
            float[] bResult = new float[6];
            #region AD Read Once

            byte[] byt = new byte[12];
            byt[0] = 0x00; byt[1] = 0x00; byt[2] = 0x00; byt[3] = 0x00;
            byt[4] = 0x00; byt[5] = 0x06; byt[6] = 0x01; byt[7] = 0x03;
            // Read Holding Registers (function 0x03): the start address has channel1 as its high
            // byte and channel2 as its low byte, and regNumber is the count. The length 0x0006
            // covers the unit id, the function, the address and the count.
            byt[8] = channel1; byt[9] = channel2; byt[10] = 0x00; byt[11] = regNumber;
            try
            {
                clientSocket.Send(byt, byt.Length, SocketFlags.None);
            }
            catch (Exception)
            {
                return null;
            }
            Thread.Sleep(20);//延時20毫秒以上
            try
            {
                byte[] bytResponse = ReceiveReply();
                string strReceive = string.Empty;
                for (int i = 0; i < bytResponse.Length; i++)
                {
                    string strHex = Convert.ToString(bytResponse[i], 16);
                    if (strHex.Length < 2)
                        strHex = '0' + strHex;
                    strReceive += strHex + ' ';
                }
                byte[] bResponse = new byte[4];

                // Reply data starts at byte 9, after the 6-byte header, the unit id, the function
                // and the byte count. Each register is big-endian, and 0..65535 maps linearly onto
                // 0..5000, so 0x8000 (32768) gives about 2500.04.
                int tVal1 = (bytResponse[9] * 256) + bytResponse[10];
                bResult[0] = (float)(tVal1 * 5000.0 / 65535.0);
                int tVal2 = (bytResponse[11] * 256) + bytResponse[12];
                bResult[1] = (float)(tVal2 * 5000.0 / 65535.0);
                int tVal3 = (bytResponse[13] * 256) + bytResponse[14];
                bResult[2] = (float)(tVal3 * 5000.0 / 65535.0);
                int tVal4 = (bytResponse[15] * 256) + bytResponse[16];
                bResult[3] = (float)(tVal4 * 5000.0 / 65535.0);
                int tVal5 = (bytResponse[17] * 256) + bytResponse[18];
                bResult[4] = (float)(tVal5 * 5000.0 / 65535.0);
                int tVal6 = (bytResponse[19] * 256) + bytResponse[20];
                bResult[5] = (float)(tVal6 * 5000.0 / 65535.0);
                strReceive = strReceive.ToUpper();
                return bResult;
            }
            catch (Exception) { return null; }
            #endregion
        }
        public byte RedDIORegister()
        {
            byte[] byt = new byte[12];

            byt[0] = 0x00; byt[1] = 0x00; byt[2] = 0x00; byt[3] = 0x00;
            byt[4] = 0x00; byt[5] = 0x06; byt[6] = 0x01; byt[7] = 0x03;
            // Reads one holding register at 0x012D.
            byt[8] = 0x01; byt[9] = 0x2D; byt[10] = 0x00; byt[11] = 0x01;

            try
            {
                clientSocket.Send(byt, byt.Length, SocketFlags.None);
            }
            catch (Exception)
            {
                // A failed send or read returns 0, the same value as a register whose low byte is
                // 0.
                return 0;
            }
            Thread.Sleep(20);//延時20毫秒以上
            try
            {
                byte[] bytResponse = ReceiveReply();
                string strReceive = string.Empty;
                for (int i = 0; i < bytResponse.Length; i++)
                {
                    string strHex = Convert.ToString(bytResponse[i], 16);
                    if (strHex.Length < 2)
                        strHex = '0' + strHex;
                    strReceive += strHex + ' ';
                }
                // Byte 9 is the register's high byte; only the low byte, at index 10, is returned.
                return bytResponse[10];

            }
            catch (Exception) { return 0; }
        }
        /// <summary>
        /// EM9118_IoSetAll
        /// </summary>
        public void EM9118_IoSetAll(byte[] DoStatus)
        {
            byte bit1 = 0, bit2 = 0;
            string result1 = string.Empty, result2 = string.Empty;
            //>>>1, Make data        
            //1st    
            for (int i = 24; i < DoStatus.Length; i++)
            {//delete unused,'DUMMY', 24,25...31
                // With a 32-entry DoStatus, i runs from 24 to 31 and reads DoStatus[31] down to
                // DoStatus[24], so DoStatus[31] becomes the most significant digit of bit1. A
                // shorter array puts index 55 - i out of range.
                result1 += DoStatus[55 - i].ToString();
            }
            for (int i = 0; i < 8; i++)
            {
                // DoStatus[7] down to DoStatus[0] form bit2, with DoStatus[0] as bit 0: if only
                // DoStatus[0] is 1, this gives "00000001" and bit2 is 1.
                result2 += DoStatus[7 - i].ToString();
            }
            result1 = DataConvert.AppendStr(result1, 8);
            result2 = DataConvert.AppendStr(result2, 8);
            // Every entry must be 0 or 1, because the digit strings are parsed in base 2.
            bit1 = byte.Parse(DataConvert.ConvertString(result1, 2, 10));
            bit2 = byte.Parse(DataConvert.ConvertString(result2, 2, 10));
            //>>>2, Set Data
            SetDIORegister(bit1, bit2);            
        }
        /// <summary>
        /// EM9118_IoGetAll
        /// </summary>
        public void EM9118_IoGetAll(ref byte[] DiStatus)
        {            
            // The low byte of register 0x012D is spread over DiStatus[16] to DiStatus[23], so
            // DiStatus needs at least 24 entries.
            byte diValue = RedDIORegister();
            string strTemp = DataConvert.PatingStr(DataConvert.ConvertString(diValue.ToString(), 10, 2), 8);
            for (int i = 0; i < strTemp.Length; i++)
            {
                // Character 7 - i holds bit i. For example, diValue 5 gives "00000101", so
                // DiStatus[16] is 1, DiStatus[17] is 0, DiStatus[18] is 1 and the rest are 0.
                DiStatus[16 + i] = byte.Parse(strTemp.Substring(7 - i, 1));
            }
        }
        public bool SetDIORegister(byte bit1, byte bit2)
        {
            byte[] byt = new byte[17];

            byt[0] = 0x00; byt[1] = 0x00; byt[2] = 0x00; byt[3] = 0x00;
            // Writes two registers from 0x0024 (function 0x10, count 2, byte count 4): 0x0024 gets
            // 0x00 and bit1, and 0x0025 gets 0x00 and bit2. The length 0x000B is 1 + 1 + 2 + 2 + 1
            // + 4.
            byt[4] = 0x00; byt[5] = 0x0B; byt[6] = 0x01; byt[7] = 0x10;
            byt[8] = 0x00; byt[9] = 0x24; byt[10] = 0x00; byt[11] = 0x02;
            byt[12] = 0x04; byt[13] = 0x00; byt[14] = bit1; byt[15] = 0x00;
            byt[16] = bit2;

            try
            {
                clientSocket.Send(byt, byt.Length, SocketFlags.None);
            }
            catch (Exception)
            {
                return false;
            }
            Thread.Sleep(20);//延時20毫秒以上
            try
            {
                byte[] bytResponse = ReceiveReply();
                string strReceive = string.Empty;
                for (int i = 0; i < bytResponse.Length; i++)
                {
                    string strHex = Convert.ToString(bytResponse[i], 16);
                    if (strHex.Length < 2)
                        strHex = '0' + strHex;
                    strReceive += strHex + ' ';
                }
                strReceive = strReceive.ToUpper();
                return true;
            }
            catch (Exception) { return false; }
        }

        public bool EM9118_DaSetOutMode(int chNo, int codeOrVal, int rangeInx)
        {
            byte bytRegAddress;
            // Channel 2 selects register 0x3A, and every other chNo, not only 1, selects 0x3C.
            if (chNo == 2)
            {
                bytRegAddress = 0x3A;
            }
            else
            {
                bytRegAddress = 0x3C;
            }
            //EM9118 Set Analog Out mode
            byte[] byt = new byte[15];
            byt[0] = 0x00; byt[1] = 0x00; byt[2] = 0x00; byt[3] = 0x00;
            byt[4] = 0x00; byt[5] = 0x09; byt[6] = 0x01; byt[7] = 0x10;
            byt[8] = 0x00; byt[9] = bytRegAddress; byt[10] = 0x00; byt[11] = 0x01;
            // Only the low byte of each int is sent: codeOrVal becomes the high byte of the
            // register value and rangeInx the low byte.
            byt[12] = 0x02; byt[13] = (byte)codeOrVal; byt[14] = (byte)rangeInx;
            try
            {
                clientSocket.Send(byt, byt.Length, SocketFlags.None);
            }
            catch (Exception)
            {
                return false;
            }
            Thread.Sleep(20);//延時20毫秒以上
            try
            {
                byte[] bytResponse = ReceiveReply();
                string strReceive = string.Empty;
                for (int i = 0; i < bytResponse.Length; i++)
                {
                    string strHex = Convert.ToString(bytResponse[i], 16);
                    if (strHex.Length < 2)
                        strHex = '0' + strHex;
                    strReceive += strHex + ' ';
                }
                strReceive = strReceive.ToUpper();
                return true;
            }
            catch (Exception) { return false; }

        }

        public bool EM9118_DaSet(int chNo, int daValue)
        {
            byte bytRegAddress;
            // Channel 2 writes register 0x1A, and any other chNo writes 0x1C.
            if (chNo == 2)
            {
                bytRegAddress = 0x1A;
            }
            else
            {
                bytRegAddress = 0x1C;
            }
            //EM9118 SET DA
            byte[] byt = new byte[15];
            byt[0] = 0x00; byt[1] = 0x00; byt[2] = 0x00; byt[3] = 0x00;
            byt[4] = 0x00; byt[5] = 0x09; byt[6] = 0x01; byt[7] = 0x10;
            byt[8] = 0x00; byt[9] = bytRegAddress; byt[10] = 0x00; byt[11] = 0x01;
            // daValue goes out as 16 big-endian bits: 0x1234 sends 0x12 then 0x34, and any higher
            // bits are dropped.
            byt[12] = 0x02; byt[13] = (byte)(daValue >> 8); byt[14] = (byte)(daValue);
            try
            {
                clientSocket.Send(byt, byt.Length, SocketFlags.None);
            }
            catch (Exception)
            {
                return false;
            }
            Thread.Sleep(20);//延時20毫秒以上
            try
            {
                byte[] bytResponse = ReceiveReply();
                string strReceive = string.Empty;
                for (int i = 0; i < bytResponse.Length; i++)
                {

                    string strHex = Convert.ToString(bytResponse[i], 16);
                    if (strHex.Length < 2)
                        strHex = '0' + strHex;
                    strReceive += strHex + ' ';
                }
                strReceive = strReceive.ToUpper();
                return true;
            }
            catch (Exception) { return false; }

        }

        public bool SetDIORegister2(byte bit1, byte bit2)
        {
            byte[] byt = new byte[12];

            byt[0] = 0x00; byt[1] = 0x00; byt[2] = 0x00; byt[3] = 0x00;
            // Function 0x06 writes a single register, 0x0025. The length 0x06 counts the unit id,
            // function, address (2) and value (2).
            byt[4] = 0x00; byt[5] = 0x06; byt[6] = 0x01; byt[7] = 0x06;
            // The value written is the fixed 0x00FF.
            byt[8] = 0x00; byt[9] = 0x25; byt[10] = 0x00; byt[11] = 0xFF;


            try
            {
                clientSocket.Send(byt, byt.Length, SocketFlags.None);
            }
            catch (Exception)
            {
                return false;
            }
            Thread.Sleep(20);//延時20毫秒以上
            try
            {
                byte[] bytResponse = ReceiveReply();
                string strReceive = string.Empty;
                for (int i = 0; i < bytResponse.Length; i++)
                {
                    string strHex = Convert.ToString(bytResponse[i], 16);
                    if (strHex.Length < 2)
                        strHex = '0' + strHex;
                    strReceive += strHex + ' ';
                }
                strReceive = strReceive.ToUpper();
                return true;
            }
            catch (Exception) { return false; }
        }
        //按報文頭中的長度接收一條完整的回覆
        private byte[] ReceiveReply()
        {
            // The MBAP header is read first. While the buffer is only six bytes long, no Receive
            // can read past it, so received lands exactly on 6 before the resize.
            byte[] reply = new byte[6];
            int received = 0;
            while (received < reply.Length)
            {
                int n = clientSocket.Receive(reply, received, reply.Length - received, SocketFlags.None);
                // A zero-byte read means the peer closed the connection, so it is raised as a
                // SocketException, just as a timeout is.
                if (n == 0)
                    throw new SocketException((int)SocketError.ConnectionReset);
                received += n;
                // At six bytes the buffer grows to 6 plus the big-endian length in bytes 4 and 5,
                // keeping the header, and the loop reads the rest. For example, length 0x0009
                // gives a 15-byte reply, and length 0 ends the loop at once.
                if (received == 6)
                    Array.Resize(ref reply, 6 + reply[4] * 256 + reply[5]);
            }
            return reply;
        }
    }
}
