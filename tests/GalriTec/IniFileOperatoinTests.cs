using System;
using System.Collections.Generic;
using System.IO;
using GalriTec.InitConfiguration.FileHandle;
using Xunit;

namespace Tests.GalriTec
{
    /// <summary>
    /// IniFileOperatoin on real files, through the kernel32 stand-in under Mono.
    /// </summary>
    public class IniFileOperatoinTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own file in the temp folder, so tests never share INI contents.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini");

        public void Dispose()
        {
            File.Delete(path);
        }

        [Fact]
        public void WrittenValueIsReadBackAndMissingKeyIsEmpty()
        {
            IniFileOperatoin ini = new IniFileOperatoin(path);
            ini.WriteValueIniFle("ParameterConfig", "DefaultWriteSleep", "25");
            // The second write replaces the first value under the same key rather than adding one,
            // so the read below gets "30".
            ini.WriteValueIniFle("ParameterConfig", "DefaultWriteSleep", "30");

            // A fresh instance reads the file, so the value must have reached disk.
            Assert.Equal("30", new IniFileOperatoin(path).ReadValueIniFile("ParameterConfig", "DefaultWriteSleep"));
            Assert.Equal("", ini.ReadValueIniFile("ParameterConfig", "CheckedWriteSleep"));
        }

        [Fact]
        public void ListSectionGivesNumberedKeysUpToTheFirstGap()
        {
            // MachineModel2 is absent, so the list stops after 513 and MachineModel3=600 is never
            // returned.
            File.WriteAllText(path, "[AllMachineModel]\r\nMachineModel0=512\r\nMachineModel1=513\r\nMachineModel3=600\r\n");

            List<string> models = new IniFileOperatoin(path).GetUnKnowStringValueList("AllMachineModel", "MachineModel");

            Assert.Equal(new[] { "512", "513" }, models);
        }

        [Fact]
        public void DeletedSectionIsGoneAndOthersStay()
        {
            File.WriteAllText(path, "[AllMachineModel]\r\nMachineModel0=512\r\n[512ModeQuick]\r\n0NameCh0=a\r\n");
            IniFileOperatoin ini = new IniFileOperatoin(path);

            ini.DeleteSectionIniFile("AllMachineModel");

            // A section that no longer exists reads as an empty list, not an error.
            Assert.Empty(ini.GetUnKnowStringValueList("AllMachineModel", "MachineModel"));
            Assert.Equal("a", ini.ReadValueIniFile("512ModeQuick", "0NameCh0"));
        }
    }
}
