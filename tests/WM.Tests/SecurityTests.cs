/*
 * Checks that Security gives back the original text after encryption. It covers the string pair
 * Encrypt/Decrypt, the pair Encrypt256/Decrypt256, and the file pair
 * EncryptFile256/DecryptFile256, which works through a temporary folder.
 */
using System.IO;
using Bralerio.Shared;
using Xunit;

namespace WM.Tests
{
    public class SecurityTests
    {
        [Fact]
        public void Encryption_RoundTrips()
        {
            Security security = new Security();

            string des = security.Encrypt("key", "plain text");
            Assert.NotEqual("plain text", des);
            Assert.Equal("plain text", security.Decrypt("key", des));
            Assert.Equal("plain text", security.Decrypt256("key", security.Encrypt256("key", "plain text")));

            string folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(folder, "in.txt"), "file text");
            // out.txt already holds 200 characters, more than the decrypted text. The final
            // equality holds only if DecryptFile256 leaves no old bytes behind at the end of the
            // file.
            File.WriteAllText(Path.Combine(folder, "out.txt"), new string('x', 200));
            security.EncryptFile256("key", Path.Combine(folder, "in.txt"), Path.Combine(folder, "enc.bin"));
            security.DecryptFile256("key", Path.Combine(folder, "enc.bin"), Path.Combine(folder, "out.txt"));
            Assert.Equal("file text", File.ReadAllText(Path.Combine(folder, "out.txt")));
            Directory.Delete(folder, true);
        }
    }
}
