/*
 * Writes text, then bytes, then lines over one existing file with SafeFile. It checks that each
 * call fully replaces the content and that the folder ends up holding only the target file.
 */
using System.IO;

using Ixtelin.Daltevia.Common;
using Xunit;

namespace Ixtelin.Tests
{
    public class SafeFileTests
    {
        [Fact]
        public void EachWriteReplacesTheContentAndLeavesNoTemporaryFile()
        {
            // A fresh random folder means the final file count sees only what these writes left
            // behind.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "data.txt");
            File.WriteAllText(file, "old content");

            SafeFile.WriteAllText(file, "text");
            Assert.Equal("text", File.ReadAllText(file));

            SafeFile.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file));

            SafeFile.WriteAllLines(file, new[] { "a", "b" });
            Assert.Equal(new[] { "a", "b" }, File.ReadAllLines(file));

            // Only data.txt remains, so none of the writes leaves a second file in the folder.
            Assert.Equal(new[] { file }, Directory.GetFiles(folder));
            Directory.Delete(folder, true);
        }
    }
}
