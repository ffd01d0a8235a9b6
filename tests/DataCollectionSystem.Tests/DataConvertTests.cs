using System;
using System.Text;
using DataCollectionSystem.DLL;
using Xunit;

namespace DataCollectionSystem.Tests
{
    public class DataConvertTests
    {
        [Fact]
        public void HexStringsAndBytes()
        {
            Assert.Equal("0AFF", DataConvert.bytesToHexString(new byte[] { 0x0A, 0xFF }));
            Assert.Equal("0A FF ", DataConvert.ByteArrayToHexString(new byte[] { 0x0A, 0xFF }));
            Assert.Equal(new byte[] { 0x0A, 0xFF }, DataConvert.strToToHexByte("0A FF"));
            Assert.Equal("00FF", DataConvert.toHexString(255, 4));
            Assert.Equal("00", DataConvert.toHexString(0, 2));
            Assert.Equal("1FF", DataConvert.toHexString(511, 2));
        }

        [Fact]
        public void FloatsToAndFromHexAndBytes()
        {
            Assert.Equal("3F800000", DataConvert.FloatToIntString(1.0f));
            Assert.Equal(-2.5f, DataConvert.StringToFloat(DataConvert.FloatToIntString(-2.5f)));
            Assert.Equal(0f, DataConvert.StringToFloat("3F80"));
            Assert.Equal(1.0f, DataConvert.ByteToFloat(new byte[] { 0x3F, 0x80, 0x00, 0x00 }));
            Assert.Equal(0f, DataConvert.ByteToFloat(new byte[] { 0x3F, 0x80, 0x00 }));
            Assert.Equal(1.0f, DataConvert.mathFloat(0x3F80, 0));
            Assert.Equal(-10.5f, DataConvert.mathFloat(0xC128, 0));
        }

        [Fact]
        public void PaddingAndBaseConversion()
        {
            Assert.Equal("00000101", DataConvert.PatingStr("101", 8));
            Assert.Equal("10100000", DataConvert.AppendStr("101", 8));
            Assert.Equal("123456789", DataConvert.PatingStr("123456789", 8));
            Assert.Equal("5", DataConvert.ConvertString("00000101", 2, 10));
            Assert.Equal("ff", DataConvert.ConvertString("255", 10, 16));
        }

        [Fact]
        public void AsciiHelpers()
        {
            Assert.Equal(new byte[] { (byte)'3', (byte)'F' }, DataConvert.GetAsciiBytes(0x3F));
            Assert.Equal(new byte[] { 0x56, 0x78, 0x12, 0x34 }, DataConvert.GetByteByAsciiArray(Encoding.ASCII.GetBytes("12345678")));
            Assert.Equal("A", DataConvert.Chr(65));
            Assert.Throws<Exception>(() => DataConvert.Chr(256));
        }
    }
}
