using System;
using System.Linq;
using GalriTec.BasicCommunication;
using Xunit;

namespace Tests.Drive
{
    /// <summary>
    /// The jobs that talk to the drive, through SerialPortCommumication, ModbusSend, ModbusReceive
    /// and CrcVerity as CommunicationControl joins them, against the stand-in drive.
    /// </summary>
    public class DriveTests : IClassFixture<DriveLine>, IDisposable
    {
        private const int PortTimeOut = 1000;
        private readonly DriveLine line;
        /// <summary>
        /// xUnit builds a new DriveTests for every test, so each test opens its own port here and
        /// closes it in Dispose, while the DriveLine fixture and its registers are shared by the
        /// whole class.
        /// </summary>
        private readonly SerialPortCommumication port = new SerialPortCommumication();

        public DriveTests(DriveLine line)
        {
            this.line = line;
            Assert.True(port.SerialPortOpen(line.Port, "19200", "8", "1", "None", PortTimeOut));
        }

        public void Dispose()
        {
            port.SerialClose();
        }

        /// <summary>
        /// One exchange as CommunicationControl.Commumication makes it: the frame ModbusSend builds
        /// for the command, SendModbusData waiting for ResponseNumber bytes, the CRC over the whole
        /// reply, then ModbusReceive. Null where the program counts a failed exchange.
        /// </summary>
        private ModbusMssage Exchange(CommModel cmd, ushort address, ushort count, params ushort[] values)
        {
            ModbusMssage request = new ModbusMssage { SlaveAddress = DriveLine.Station, Cmd = cmd, RegisterAddress = address, RegistersNumber = count, RegisterValue = values };
            ModbusSend modbusSend = new ModbusSend();
            // Any command other than 03 or 06 is built as a function 10 write-multiple frame.
            byte[] frame = cmd == CommModel.Read_03 ? modbusSend.ReadHoldRegisters_03(request)
                : cmd == CommModel.Write_06 ? modbusSend.WriteSingleRegister_06(request)
                : modbusSend.WriteMultipleRegisters_10(request);
            byte[] reply = new byte[0];
            // SendModbusData returns true on failure, so it is checked first. The length check
            // keeps CRC16 off an empty reply. An intact Modbus frame run through CRC16, its own
            // trailing CRC included, yields 0.
            if (port.SendModbusData(frame, ref reply, modbusSend.ResponseNumber) || reply.Length == 0 || new CrcVerity().CRC16(reply) != 0)
            {
                return null;
            }
            return new ModbusReceive().Receive(reply);
        }

        private ushort[] Read(ushort address, ushort count)
        {
            ModbusMssage reply = Exchange(CommModel.Read_03, address, count);
            Assert.Equal(CommModel.Read_03, reply.Cmd);
            return reply.RegisterValue;
        }

        [Fact]
        public void ConnectProbeReadsTheIdentification()
        {
            Assert.Equal(DriveLine.Identification, Read(2150, 5));
        }

        [Fact]
        public void StatusPollReadsFaultWarningAndServoBits()
        {
            line.Set(2020, 0xC000);
            line.Set(2021, 0x0008);

            ushort[] status = Read(2020, 2);

            Assert.Equal(new ushort[] { 0xC000, 0x0008 }, status);
        }

        [Fact]
        public void ParameterWrittenAtAddressOr0x8000IsReadBackAtTheAddress()
        {
            // 0x0017 | 0x8000 is 0x8017; the echo keeps that address, while the value reads back
            // at plain 0x0017.
            ModbusMssage echo = Exchange(CommModel.Write_06, 0x0017 | 0x8000, 1, 1234);

            Assert.Equal(0x8017, echo.RegisterAddress);
            Assert.Equal(new ushort[] { 1234 }, Read(0x0017, 1));
        }

        [Fact]
        public void ServoOnAndOffShowInTheStatus()
        {
            Exchange(CommModel.Write_06, 2000, 1, 0);
            // Writing 0 to 2000 leaves bit 0x0008 of the second status word (2021) set; writing 1
            // clears it.
            Assert.Equal(0x0008, Read(2020, 2)[1] & 0x0008);

            Exchange(CommModel.Write_06, 2000, 1, 1);
            Assert.Equal(0, Read(2020, 2)[1] & 0x0008);
        }

        [Fact]
        public void HistoryAlarmIsSelectedThenRead()
        {
            // Sixteen words 0x0100..0x010F go to 0x370..0x37F; writing 0x370, 0 and 4 to
            // 2050..2052 makes the block at 2055 return them.
            ushort[] entry = Enumerable.Range(0, 16).Select(i => (ushort)(0x0100 + i)).ToArray();
            for (int i = 0; i < entry.Length; i++)
            {
                line.Set((ushort)(0x370 + i), entry[i]);
            }

            ModbusMssage selected = Exchange(CommModel.WriteMultiple_10, 2050, 3, 0x370, 0x0000, 0x0004);

            Assert.Equal(2050, selected.RegisterAddress);
            Assert.Equal(3, selected.RegistersNumber);
            Assert.Equal(entry, Read(2055, 16));
        }

        [Fact]
        public void ScopeModeIsWrittenAndItsDataRead()
        {
            ushort[] samples = Enumerable.Range(0, 30).Select(i => (ushort)(1000 + i)).ToArray();
            for (int i = 0; i < samples.Length; i++)
            {
                line.Set((ushort)(2220 + i), samples[i]);
            }

            // Bits 0x30 of word 2020 are clear before the eight-register write to 2210 and set
            // after it, when the 30 samples at 2220..2249 read back.
            Exchange(CommModel.Write_06, 2217, 1, 1);
            Assert.Equal(0, Read(2020, 2)[0] & 0x30);
            Assert.NotNull(Exchange(CommModel.WriteMultiple_10, 2210, 8, 3, 0x0201, 0x0403, 0, 100, 0x0281, 0, 2));

            Assert.Equal(0x30, Read(2020, 2)[0] & 0x30);
            Assert.Equal(samples, Read(2220, 30));
        }

        [Fact]
        public void ReplyWithABadCrcFailsTheExchange()
        {
            line.Noise();
            ModbusSend modbusSend = new ModbusSend();
            byte[] reply = new byte[0];

            bool failed = port.SendModbusData(modbusSend.ReadHoldRegisters_03(DriveLine.Station, 2020, 2), ref reply, modbusSend.ResponseNumber);

            Assert.False(failed);
            Assert.Equal(9, reply.Length);
            Assert.NotEqual(0, new CrcVerity().CRC16(reply));
        }

        [Fact]
        public void ExceptionReplyIsReportedAsItsErrorCode()
        {
            // Station 1 refuses a read of 2020 with exception 02 (illegal data address).
            byte[] reply = { (byte)DriveLine.Station, 0x83, 0x02, 0, 0 };
            // The CRC covers the first three bytes and is stored low byte first; 0x83 is function
            // 03 with the Modbus exception bit 0x80.
            ushort crc = new CrcVerity().CRC16(ref reply, 3);
            reply[3] = (byte)crc;
            reply[4] = (byte)(crc >> 8);

            Assert.Equal(ModbusError.ExceptionAddress, new ModbusReceive().Receive(reply).ErrorCode);
        }

        [Fact]
        public void NoReplyTimesOut()
        {
            ModbusSend modbusSend = new ModbusSend();
            byte[] reply = new byte[0];

            // No device answers station 9, so the send fails with AllError and leaves the reply
            // empty.
            bool failed = port.SendModbusData(modbusSend.ReadHoldRegisters_03(9, 2020, 2), ref reply, modbusSend.ResponseNumber);

            Assert.True(failed);
            Assert.Equal(SerialPortErrorEnum.AllError, port.seriportError);
            Assert.Empty(reply);
        }

        [Fact]
        public void PortThatDoesNotExistFailsToOpenAndCannotSend()
        {
            SerialPortCommumication missing = new SerialPortCommumication();
            byte[] reply = new byte[0];

            // Opening a nonexistent name returns false and records SerialPortOpenFailed; a later
            // send returns true with InvalidOperationException instead of throwing.
            Assert.False(missing.SerialPortOpen(line.Port + "-missing", "19200", "8", "1", "None", PortTimeOut));
            Assert.Equal(ConnectionFailedEnum.SerialPortOpenFailed, missing.commFailedEnum);
            Assert.True(missing.SendModbusData(new ModbusSend().ReadHoldRegisters_03(DriveLine.Station, 2020, 2), ref reply, 9));
            Assert.Equal(SerialPortErrorEnum.InvalidOperationException, missing.seriportError);
        }
    }
}
