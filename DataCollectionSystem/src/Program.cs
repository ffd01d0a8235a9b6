using System;
using System.Windows.Forms;

namespace DataCollectionSystem
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new NewShow_FIFO_Line_Form());
        }
    }
}
