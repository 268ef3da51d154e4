/*
 * Checks that NhBaseConfig.ComExceptionLoger appends each text as its own line to ComException.log
 * in the user folder.
 */
using System;
using System.IO;
using Xunit;

namespace NhBaseConfig.Tests
{
    public class UserFolderTests
    {
        [Fact]
        public void ComExceptionLogerAppendsEachTextAsALine()
        {
            string log = Path.Combine(NhBaseConfig.GetUserFolder(), "ComException.log");
            // Deleting first means the log holds only this test's two lines; File.Delete does not
            // throw when the file is missing.
            File.Delete(log);
            try
            {
                NhBaseConfig.ComExceptionLoger("first COM exception");
                NhBaseConfig.ComExceptionLoger("second COM exception");

                Assert.Equal(new string[] { "first COM exception", "second COM exception" }, File.ReadAllLines(log));
            }
            finally
            {
                File.Delete(log);
            }
        }
    }
}
