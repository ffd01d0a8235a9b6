using System;
using System.Globalization;
using System.IO;

namespace DataCollectionSystem
{
    /// <summary>
    /// 导出数据到CSV文件
    /// </summary>
    public class ExcelHelper
    {
        /// <summary>
        /// 把data的前count个值逐行写入工作目录下的yyyyMMddHHmmss.csv
        /// </summary>
        public static void WriteCSV(double[] data, DateTime time, int count)
        {
            string path = Path.Combine(Environment.CurrentDirectory, time.ToString("yyyyMMddHHmmss") + ".csv");
            using (StreamWriter writer = new StreamWriter(path))
            {
                for (int i = 0; i < count; i++)
                {
                    writer.WriteLine(data[i].ToString(CultureInfo.InvariantCulture));
                }
            }
        }
    }
}
