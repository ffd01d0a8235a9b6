// 示例：连接板卡，设置量程，读一次六个AD通道，输出DA，读数字输入，然后断开。
//   mono EM9118Example.exe <host> <port>
using System;
using DataCollectionSystem.DLL;

namespace EM9118Example
{
    class Program
    {
        static void Main(string[] args)
        {
            EM9118BTCPConnectionHelper helper = new EM9118BTCPConnectionHelper();
            helper.Connection(args[0], int.Parse(args[1]));
            helper.SetADRanger(0x00);
            // 六个AD通道从寄存器100(0x0064)开始
            float[] mv = helper.AdReadOnceCode(0x00, 0x64, 6);
            if (mv == null)
                Console.WriteLine("AD读取失败");
            else
                for (int i = 0; i < mv.Length; i++)
                    Console.WriteLine("AD{0}: {1:F2} mV", i + 1, mv[i]);
            helper.EM9118_DaSet(2, 0x0800);
            byte[] diStatus = new byte[24];
            helper.EM9118_IoGetAll(ref diStatus);
            for (int i = 16; i < 24; i++)
                Console.WriteLine("DI{0}: {1}", i, diStatus[i] == 1 ? "on" : "off");
            helper.DisConnection();
        }
    }
}
