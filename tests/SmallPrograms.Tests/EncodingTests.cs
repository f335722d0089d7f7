/*
 * Tests the code page encodings by decoding and encoding small byte and character sequences and
 * comparing against expected results. The double-byte encoding is built from a dictionary of
 * 256-entry rows: key 0 holds the single-byte characters, and each other key is a lead byte whose
 * row is indexed by the trail byte.
 */
using System.Collections.Generic;
using System.Linq;
using Infragistics;
using Xunit;

public class EncodingTests
{
    [Fact]
    public void Cp437EveryByteRoundTrips()
    {
        var e = new CodePage437Encoding();
        byte[] all = Enumerable.Range(0, 256).Select(b => (byte)b).ToArray();
        // Decoding all 256 byte values and encoding them back can only give the same array if each
        // byte maps to a distinct character that maps back to it.
        Assert.Equal(all, e.GetBytes(e.GetString(all)));
    }

    [Fact]
    public void Cp1251UnassignedByteIsDroppedAndUnmappedCharBecomesQuestionMark()
    {
        var e = new Windows1251Encoding();
        // The middle byte is expected to vanish rather than become a replacement character, while
        // the byte after it still decodes normally.
        Assert.Equal("AБ", e.GetString(new byte[] { 0x41, 0x98, 0xC1 }));
        Assert.Equal(new byte[] { 0x41, 0x3F }, e.GetBytes("A☺"));
    }

    [Fact]
    public void DoubleByteLeadByteTakesTrailByte()
    {
        var single = new char?[256];
        var row = new char?[256];
        for (int b = 0; b < 0x80; b++) single[b] = (char)b;
        row[0xA0] = 'あ';
        var e = new CodePageDoubleByte(942, new Dictionary<int, char?[]> { [0] = single, [0x82] = row });
        // 0x82 has a row, so it consumes the following 0xA0 as its trail byte, while 0x61 and 0x62
        // come from the single-byte row.
        Assert.Equal("aあb", e.GetString(new byte[] { 0x61, 0x82, 0xA0, 0x62 }));
        // The row for 0x82 has no entry at 0x40, so the pair yields no character at all.
        Assert.Equal("", e.GetString(new byte[] { 0x82, 0x40 }));
        Assert.Equal(new byte[] { 0x61, 0x82, 0xA0 }, e.GetBytes("aあ"));
    }

    // A zero byte is a character of the single-byte row, a lead byte at the end of the range has no
    // trail to read, and GetChars writes from the index it is given.
    [Fact]
    public void DoubleByteZeroByteLastLeadByteAndCharIndex()
    {
        var single = new char?[256];
        for (int b = 0; b < 0x80; b++) single[b] = (char)b;
        var e = new CodePageDoubleByte(942, new Dictionary<int, char?[]> { [0] = single, [0x82] = new char?[256] });
        Assert.Equal("a\0b", e.GetString(new byte[] { 0x61, 0x00, 0x62 }));
        Assert.Equal("a", e.GetString(new byte[] { 0x61, 0x82 }));
        var chars = new char[4];
        Assert.Equal(1, e.GetChars(new byte[] { 0x61 }, 0, 1, chars, 2));
        Assert.Equal(new[] { '\0', '\0', 'a', '\0' }, chars);
    }
}
