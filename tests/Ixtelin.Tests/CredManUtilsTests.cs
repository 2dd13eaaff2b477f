/*
 * Checks CredManUtils against the real credential store: a second write to a key replaces the
 * first, a key never written reads as false with an empty string, and bad arguments throw.
 */
using System;

using Ixtelin.Daltevia.Common;
using Xunit;

namespace Ixtelin.Tests
{
    public class CredManUtilsTests
    {
        [Fact]
        public void WrittenSecretIsReadBack()
        {
            Assert.Equal(0, CredManUtils.WriteCred("Ixtelin.Tests.Key", "first"));
            // Non-ASCII text checks that the secret survives the round trip unchanged.
            Assert.Equal(0, CredManUtils.WriteCred("Ixtelin.Tests.Key", "s3cr\u00e9t"));

            string data;
            Assert.True(CredManUtils.ReadCred("Ixtelin.Tests.Key", out data));
            Assert.Equal("s3cr\u00e9t", data);
        }

        [Fact]
        public void KeyNeverWrittenIsNotFound()
        {
            string data;
            Assert.False(CredManUtils.ReadCred("Ixtelin.Tests.Unwritten", out data));
            // On a miss the out value is the empty string, not null.
            Assert.Equal(string.Empty, data);
        }

        [Fact]
        public void WriteRejectsBadArguments()
        {
            Assert.Throws<ArgumentNullException>(() => CredManUtils.WriteCred("", "secret"));
            Assert.Throws<ArgumentNullException>(() => CredManUtils.WriteCred("Ixtelin.Tests.Key", null));
            // An empty key throws ArgumentNullException, not ArgumentException, and a
            // 257-character secret is refused as out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => CredManUtils.WriteCred("Ixtelin.Tests.Key", new string('x', 257)));
        }
    }
}
