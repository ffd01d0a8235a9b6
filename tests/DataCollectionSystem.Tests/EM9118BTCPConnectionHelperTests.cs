using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using DataCollectionSystem.DLL;
using EM9118Board;
using Xunit;

namespace DataCollectionSystem.Tests
{
    // Runs against the stand-in board (stubs/EM9118Board) on 127.0.0.1.
    public class EM9118BTCPConnectionHelperTests : IDisposable
    {
        private readonly int port = FreePort();
        private readonly Board board;
        private readonly EM9118BTCPConnectionHelper helper = new EM9118BTCPConnectionHelper();

        public EM9118BTCPConnectionHelperTests()
        {
            // The helper reads its reply 20 ms after sending: a collection left over from other
            // tests must not pause the in-process board across that window.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            board = new Board(port);
            helper.Connection("127.0.0.1", port);
        }

        public void Dispose()
        {
            helper.DisConnection();
            board.Stop();
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int free = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return free;
        }

        [Fact]
        public void ConnectsAndDisconnects()
        {
            Assert.Equal(1, EM9118BTCPConnectionHelper.IPConnect);
            helper.DisConnection();
            Assert.Equal(0, EM9118BTCPConnectionHelper.IPConnect);
            helper.DisConnection();
            Assert.Equal(0, EM9118BTCPConnectionHelper.IPConnect);

            // Another helper's connection is neither closed nor broken by this one's.
            EM9118BTCPConnectionHelper other = new EM9118BTCPConnectionHelper();
            other.Connection("127.0.0.1", port);
            helper.DisConnection();
            Assert.Equal(1, EM9118BTCPConnectionHelper.IPConnect);
            Assert.True(other.SetADRanger(3));
            Assert.Equal(3, board.Registers[0x000A]);
            other.DisConnection();
        }

        [Fact]
        public void ConnectingToAClosedPortThrows()
        {
            helper.DisConnection();
            EM9118BTCPConnectionHelper other = new EM9118BTCPConnectionHelper();
            Assert.Throws<SocketException>(() => other.Connection("127.0.0.1", FreePort()));
            Assert.Equal(0, EM9118BTCPConnectionHelper.IPConnect);
        }

        [Fact]
        public void ConfigurationWritesLandInTheirRegisters()
        {
            Assert.True(helper.SetADRanger(3));
            Assert.Equal(3, board.Registers[0x000A]);
            Assert.True(helper.SetAdGain(2));
            Assert.Equal(2, board.Registers[0x000A]);
            Assert.True(helper.SetAHCStart_Stop(0x01, 0x02));
            Assert.Equal(0x0201, board.Registers[0x0016]);
            Assert.True(helper.SetIODir(0x01));
            Assert.Equal(0x0001, board.Registers[0x0022]);
            Assert.True(helper.SetDataConnect());
            Assert.Equal(0x1F41, board.Registers[0x0004]);
        }

        [Fact]
        public void AdReadOnceCodeTurnsSixRegistersIntoMillivolts()
        {
            ushort[] codes = { 0, 6553, 13107, 32768, 52428, 65535 };
            Array.Copy(codes, 0, board.Registers, 0x0064, 6);
            float[] mv = helper.AdReadOnceCode(0x00, 0x64, 6);
            Assert.Equal(new[] { 0f, 499.96f, 1000f, 2500.04f, 4000f, 5000f }, mv, new MillivoltComparer());

            // The board answers later than the helper's 20 ms pause: the reply is still this read's.
            Monitor.Enter(board.Registers);
            Task<float[]> late = Task.Run(() => helper.AdReadOnceCode(0x00, 0x64, 6));
            Thread.Sleep(100);
            Monitor.Exit(board.Registers);
            Assert.Equal(mv, late.Result);
            board.Registers[0x0064] = 65535;
            Assert.Equal(5000f, helper.AdReadOnceCode(0x00, 0x64, 6)[0], new MillivoltComparer());
            Assert.Null(helper.AdReadOnceCode(0x00, 0x64, 5));
        }

        private class MillivoltComparer : System.Collections.Generic.IEqualityComparer<float>
        {
            public bool Equals(float x, float y) { return Math.Abs(x - y) < 0.01f; }
            public int GetHashCode(float obj) { return 0; }
        }

        [Fact]
        public void DigitalOutAndIn()
        {
            byte[] doStatus = new byte[32];
            doStatus[24] = 1; doStatus[30] = 1; doStatus[1] = 1;
            helper.EM9118_IoSetAll(doStatus);
            Assert.Equal(0x41, board.Registers[0x0024]);
            Assert.Equal(0x02, board.Registers[0x0025]);

            board.Registers[0x012D] = 0x05;
            byte[] diStatus = new byte[24];
            helper.EM9118_IoGetAll(ref diStatus);
            Assert.Equal(new byte[] { 1, 0, 1, 0, 0, 0, 0, 0 }, diStatus.Skip(16).ToArray());
        }

        [Fact]
        public void AnalogOutModeAndValueByChannel()
        {
            Assert.True(helper.EM9118_DaSetOutMode(2, 1, 3));
            Assert.True(helper.EM9118_DaSetOutMode(1, 0, 2));
            Assert.True(helper.EM9118_DaSet(2, 0x1234));
            Assert.True(helper.EM9118_DaSet(1, 0x0FFF));
            Assert.Equal(0x0103, board.Registers[0x003A]);
            Assert.Equal(0x0002, board.Registers[0x003C]);
            Assert.Equal(0x1234, board.Registers[0x001A]);
            Assert.Equal(0x0FFF, board.Registers[0x001C]);
        }

        [Fact]
        public void SetDIORegister2WritesOneRegister()
        {
            Assert.True(helper.SetDIORegister2(0, 0));
            Assert.Equal(0x00FF, board.Registers[0x0025]);
            board.Registers[0x012D] = 0x80;
            byte[] diStatus = new byte[24];
            helper.EM9118_IoGetAll(ref diStatus);
            Assert.Equal(1, diStatus[23]);
        }
    }
}
