using System;
using System.IO;

namespace DataCollectionSystem
{
    /// <summary>
    /// 波形文件(.cap)读取类
    /// </summary>
    public class FIFO_IO_BaseClass
    {
        // 每次读取1毫秒的数据：20个double，共160字节
        private const int ChunkSize = 20 * 8;
        private BinaryReader reader = null;

        /// <summary>
        /// 打开文件，失败时返回false
        /// </summary>
        public bool InitFIFO_Read_FILE_Stream(string path)
        {
            try
            {
                reader = new BinaryReader(File.OpenRead(path));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 读取下一块数据，文件结束或未打开时返回空数组
        /// </summary>
        public byte[] Read_FIFO_DATA()
        {
            if (reader == null)
                return new byte[0];
            return reader.ReadBytes(ChunkSize);
        }

        public void CloseFile()
        {
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }
        }
    }
}
