// Stand-in for the EM9118 acquisition board, which is a device and is not here: a plain
// Modbus TCP server on 127.0.0.1 holding 65,536 16-bit registers. It answers function 0x03
// (read holding registers), 0x06 (write single register) and 0x10 (write multiple registers)
// for any unit id; any other function gets exception 01. The registers stand for the board's
// settings, analog inputs and digital inputs: a test sets them through Registers, and the
// command line as address=value pairs.
// Requests are taken from the stream one frame at a time, by the length in their header.
//   mono EM9118Board.exe <port> [address=value ...]   (numbers decimal or 0x hex)
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace EM9118Board
{
    public class Board
    {
        public readonly ushort[] Registers = new ushort[65536];
        private readonly TcpListener listener;

        public Board(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                byte[] buffer = new byte[6 + 65535];
                try
                {
                    while (ReadFully(stream, buffer, 0, 6))
                    {
                        int n = 6 + ((buffer[4] << 8) | buffer[5]);
                        if (!ReadFully(stream, buffer, 6, n - 6))
                            break;
                        byte[] reply = Answer(buffer, n);
                        if (reply != null)
                            stream.Write(reply, 0, reply.Length);
                    }
                }
                catch (System.IO.IOException) { }
            }
        }

        private static bool ReadFully(NetworkStream stream, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int n = stream.Read(buffer, offset, count);
                if (n == 0)
                    return false;
                offset += n;
                count -= n;
            }
            return true;
        }

        /// <summary>
        /// The reply to one request frame, or null for a frame too short to answer.
        /// </summary>
        private byte[] Answer(byte[] request, int length)
        {
            if (length < 12)
                return null;
            int function = request[7];
            int address = (request[8] << 8) | request[9];
            int count = (request[10] << 8) | request[11]; // the value, for 0x06
            byte[] pdu;
            lock (Registers)
            {
                if (function == 0x03 && count >= 1 && count <= 125 && address + count <= 65536)
                {
                    pdu = new byte[2 + count * 2];
                    pdu[1] = (byte)(count * 2);
                    for (int i = 0; i < count; i++)
                    {
                        pdu[2 + i * 2] = (byte)(Registers[address + i] >> 8);
                        pdu[3 + i * 2] = (byte)Registers[address + i];
                    }
                }
                else if (function == 0x06)
                {
                    Registers[address] = (ushort)count;
                    pdu = new byte[5];
                    Array.Copy(request, 8, pdu, 1, 4);
                }
                else if (function == 0x10 && count >= 1 && length >= 13 + count * 2 && address + count <= 65536)
                {
                    for (int i = 0; i < count; i++)
                        Registers[address + i] = (ushort)((request[13 + i * 2] << 8) | request[14 + i * 2]);
                    pdu = new byte[5];
                    Array.Copy(request, 8, pdu, 1, 4);
                }
                else
                {
                    pdu = new byte[] { 0, (byte)(function == 0x03 || function == 0x06 || function == 0x10 ? 0x03 : 0x01) };
                    function |= 0x80;
                }
            }
            pdu[0] = (byte)function;
            byte[] reply = new byte[7 + pdu.Length];
            Array.Copy(request, 0, reply, 0, 4);
            reply[4] = (byte)((pdu.Length + 1) >> 8);
            reply[5] = (byte)(pdu.Length + 1);
            reply[6] = request[6];
            Array.Copy(pdu, 0, reply, 7, pdu.Length);
            return reply;
        }

        static void Main(string[] args)
        {
            Board board = new Board(int.Parse(args[0]));
            for (int i = 1; i < args.Length; i++)
            {
                string[] pair = args[i].Split('=');
                board.Registers[Number(pair[0])] = (ushort)Number(pair[1]);
            }
            Console.WriteLine("EM9118 stand-in board on 127.0.0.1:{0}; Ctrl+C stops it.", args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        private static int Number(string text)
        {
            return text.StartsWith("0x") ? Convert.ToInt32(text.Substring(2), 16) : int.Parse(text);
        }
    }
}
