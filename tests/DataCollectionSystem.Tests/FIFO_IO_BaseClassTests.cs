using System.IO;
using Xunit;

namespace DataCollectionSystem.Tests
{
    public class FIFO_IO_BaseClassTests
    {
        [Fact]
        public void ReadsOneMillisecondAChunkUntilTheEndOfTheFile()
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, new byte[170]);
            FIFO_IO_BaseClass reader = new FIFO_IO_BaseClass();
            Assert.Empty(reader.Read_FIFO_DATA());
            Assert.True(reader.InitFIFO_Read_FILE_Stream(path));
            Assert.Equal(160, reader.Read_FIFO_DATA().Length);
            Assert.Equal(10, reader.Read_FIFO_DATA().Length);
            Assert.Empty(reader.Read_FIFO_DATA());
            reader.CloseFile();
            reader.CloseFile();
            Assert.Empty(reader.Read_FIFO_DATA());
            File.Delete(path);
            Assert.False(reader.InitFIFO_Read_FILE_Stream(path));
        }
    }
}
