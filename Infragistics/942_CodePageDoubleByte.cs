using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Infragistics
{
    /// <summary>
    /// Represents a character encoding for double-byte code pages.
    /// </summary>
    public class CodePageDoubleByte : CodePageEncoding
    {
        /// <summary>
        /// These fields are set only in the constructor. The layouts map a lead byte to a row of
        /// characters, and key 0 holds the single-byte row.
        /// </summary>
        private int _codePage;
        private Dictionary<int, char?[]> _codePageLayouts;
        /// <summary>
        /// This is the reverse map from a character to its byte pair. A first byte of 0 marks a
        /// single-byte character, and the byte that is written is the second one.
        /// </summary>
        private Dictionary<char, byte[]> _reverseCodePages;

        /// <summary>
        /// Initializes a new instance of the <see cref="CodePageDoubleByte"/> class using the specified code page and the code page's layout.
        /// </summary>
        /// <param name="codePage">The specified code page.</param>
        /// <param name="codePageLayouts">The specified codepage's layouts.</param>
        public CodePageDoubleByte(int codePage, Dictionary<int, char?[]> codePageLayouts)
        {
            _codePage = codePage;
            _codePageLayouts = codePageLayouts;

            // With null layouts no reverse map is built, and the encode methods then fall back or
            // fail when they read it.
            if (codePageLayouts == null) return;
            // In a constructor the field is always null at this point, so this check never returns
            // early.
            if (_reverseCodePages != null) return;

            _reverseCodePages = new Dictionary<char, byte[]>();

            // Dictionary order decides which byte pair wins when a character appears more than
            // once, because only the first one found is kept.
            foreach (int codePageByte in codePageLayouts.Keys)
            {
                char?[] codePageLayout = codePageLayouts[codePageByte];

                for (int anotherCodePageByte = 0; anotherCodePageByte < codePageLayout.Length; anotherCodePageByte++)
                {
                    char? c = codePageLayout[anotherCodePageByte];

                    // Null entries are unassigned slots and are skipped. Duplicates are skipped
                    // instead of added, so a repeated character never throws here.
                    if (c != null && !_reverseCodePages.ContainsKey(c.Value))
                        _reverseCodePages.Add(c.Value, new[] { (byte)codePageByte, (byte)anotherCodePageByte });
                }
            }
        }

        /// <summary>
        /// Gets the code page used by the encoding.
        /// </summary>
        public override int CodePage => _codePage;

        /// <summary>
        /// Decodes a range of bytes from a byte array into a range of characters in a character array.
        /// </summary>
        /// <param name="bytes">The byte array containing the sequence of bytes to decode.</param>
        /// <param name="byteIndex">The index of the first byte to decode.</param>
        /// <param name="byteCount">The number of bytes to decode.</param>
        /// <param name="chars">The character array to contain the resulting set of characters.</param>
        /// <param name="charIndex">The index at which to start writing the resulting set of characters.</param>
        /// <returns>The number of elements, which are all chars, written into the <paramref name="chars"/> array.</returns>
        /// <exception cref="ArgumentNullException">The <paramref name="bytes"/> is null.</exception>
        /// <exception cref="ArgumentNullException">The specified character sequence is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The <paramref name="byteIndex"/> is out of range.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The specified <paramref name="byteCount"/> is out of range.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="byteCount"/> is greater than the number of available bytes.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="charIndex"/> is less than zero.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="charIndex"/> is greater than the length of <paramref name="chars"/>.</exception>
        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            if (bytes == null || chars == null)
                throw new ArgumentNullException(bytes == null ? "bytes are Null" : "chars are Null");

            if (byteIndex < 0 || byteCount < 0)
                throw new ArgumentOutOfRangeException(byteIndex < 0 ? "byteIndex is out of Range" : "byteCount is out of Range");

            // Subtracting first keeps the check clear of integer overflow. For example, Length 10,
            // byteIndex 8 and byteCount 3 leaves 2 bytes, which is fewer than 3, so it throws.
            if (bytes.Length - byteIndex < byteCount)
                throw new ArgumentOutOfRangeException(nameof(bytes));

            if (charIndex < 0 || charIndex > chars.Length)
                throw new ArgumentOutOfRangeException(nameof(charIndex));

            // The length check is on the whole array, not on byteCount, so a zero byteCount over a
            // non-empty array still decodes nothing and returns 0.
            if (bytes.Length == 0)
                return 0;

            if (chars.Length == 0)
                return 0;

            // charsCount counts every decoded character, even ones that do not fit, so the return
            // value can be larger than what was written.
            int charsCount = 0;
            int currentCharIndex = charIndex;

            // Breaking decode into two steps:
            // 1) Decode bytes into a string
            // 2) From the string retrieve the chars

            foreach (char currentChar in GetString(bytes, byteIndex, byteCount).ToCharArray())
            {
                // Writing starts at index charIndex of chars.
                if (currentCharIndex < chars.Length)
                {
                    chars[currentCharIndex] = currentChar;
                    currentCharIndex += 1;
                }

                charsCount += 1;
            }
            return charsCount;
        }

        /// <summary>
        /// Calculates the maximum number of bytes produced by encoding the specified number of characters.
        /// </summary>
        /// <param name="charCount">The number of characters to encode.</param>
        /// <returns>The maximum number of bytes produced by encoding the specified number of characters.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="charCount" /> is less than zero.</exception>
        public override int GetMaxByteCount(int charCount)
        {
            // Every character takes at most a lead byte and a trail byte. For example, 5
            // characters need at most 10 bytes.
            return charCount * 2;
        }

        /// <summary>
        /// Calculates the maximum number of characters produced by decoding the specified number of bytes.
        /// </summary>
        /// <param name="byteCount">The number of bytes to decode.</param>
        /// <returns>The maximum number of characters produced by decoding the specified number of bytes.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="byteCount" /> is less than zero.</exception>
        public override int GetMaxCharCount(int byteCount)
        {
            // Each character takes at least one byte, so byteCount characters is the upper limit.
            return byteCount;
        }

        /// <summary>
        /// Calculates the number of bytes produced by encoding a set of characters from the specified character array.
        /// </summary>
        /// <param name="chars">Represents the character array containing the set of characters to encode.</param>
        /// <param name="index">Represents the index of the first character to encode.</param>
        /// <param name="count">Represents the number of characters to encode.</param>
        /// <returns>The number of bytes produced by encoding the specified characters.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index" /> or <paramref name="count" /> is less than zero.</exception>
        public override int GetByteCount(char[] chars, int index, int count)
        {
            var reverseCodePages = _reverseCodePages;

            // With no reverse map, the count is taken as one byte per character.
            if (chars == null || reverseCodePages == null)
                return count;

            int byteCount = 0;

            for (int x = index; x < index + count; x++)
            {
                byte[] codePageBytes;

                // A character that cannot be mapped is counted as '?'. If '?' is also missing, the
                // character adds nothing.
                if (reverseCodePages.TryGetValue(chars[x], out codePageBytes) ||
                    reverseCodePages.TryGetValue('?', out codePageBytes))
                {
                    // A first byte of 0 means a single byte is written. This must match the branch
                    // in GetBytes, or the counted size and the written size will differ.
                    byteCount += codePageBytes[0] == 0 ? 1 : 2;
                }
            }

            return byteCount;
        }

        /// <summary>
        /// Encodes a set of characters from the specified character array into the specified byte array.
        /// </summary>
        /// <param name="chars">The character array containing the set of characters to encode.</param>
        /// <param name="charIndex">The index of the first character to encode.</param>
        /// <param name="charCount">The number of characters to encode.</param>
        /// <param name="bytes">The byte array to contain the resulting sequence of bytes.</param>
        /// <param name="byteIndex">The index at which to start writing the resulting sequence of bytes.</param>
        /// <returns>The actual number of bytes written into <paramref name="bytes" />.</returns>
        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            var reverseCodePages = _reverseCodePages;
            int startByteIndex = byteIndex;

            // charIndex is moved forward as the loop cursor, and the end is fixed before the loop
            // starts.
            for (int x = charIndex + charCount; charIndex < x; charIndex++)
            {
                byte[] codePageBytes;

                if (reverseCodePages.TryGetValue(chars[charIndex], out codePageBytes) ||
                    reverseCodePages.TryGetValue('?', out codePageBytes))
                {
                    // Single-byte characters write only their second byte, so a character stored
                    // under lead byte 0 takes one output byte.
                    if (codePageBytes[0] == 0)
                        bytes[byteIndex++] = codePageBytes[1];
                    else
                    {
                        bytes[byteIndex++] = codePageBytes[0];
                        bytes[byteIndex++] = codePageBytes[1];
                    }
                }
            }

            // The return value is the number of bytes actually written, so characters with no
            // mapping and no '?' fallback are not counted.
            return byteIndex - startByteIndex;
        }

        /// <summary>
        /// Calculates the number of characters produced by decoding a sequence of bytes from the specified byte array.
        /// </summary>
        /// <param name="bytes">The byte array containing the sequence of bytes to decode.</param>
        /// <param name="index">The index of the first byte to decode.</param>
        /// <param name="count">The number of bytes to decode.</param>
        /// <returns>The number of characters produced by decoding the specified sequence of bytes.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index" /> or <paramref name="count" /> is less than zero.</exception>
        public override int GetCharCount(byte[] bytes, int index, int count)
        {
            // Returns one character per byte, which is too high for lead/trail pairs that decode
            // to one character.
            return count;
        }

        /// <summary>
        /// Decodes a sequence of bytes from the specified byte array into a string.
        /// </summary>
        /// <param name="bytes">The byte array containing the sequence of bytes to decode.</param>
        /// <param name="index">The index of the first byte to decode.</param>
        /// <param name="count">The number of bytes to decode.</param>
        /// <returns>A <see cref="string"/> that contains the result of decoding the specified sequence of bytes.</returns>
        public override string GetString(byte[] bytes, int index, int count)
        {
            StringBuilder sb = new StringBuilder();

            int currentByte = index;

            while (currentByte < index + count)
            {
                // A nonzero byte that is a key in the layouts is taken as a lead byte and reads the
                // next byte as its trail, when that byte is inside the range.
                if (bytes[currentByte] != 0 && currentByte + 1 < index + count && _codePageLayouts.ContainsKey(bytes[currentByte]))
                {
                    char?[] codePageLayouts = _codePageLayouts[bytes[currentByte]];
                    // Appending a null char? adds nothing, so unassigned slots vanish from the
                    // string.
                    sb.Append(codePageLayouts[bytes[currentByte + 1]]);
                    currentByte += 2;
                }
                else
                {
                    // Any byte that is not a lead byte is looked up in the key 0 row, so the
                    // layouts must include key 0.
                    char?[] codePageLayouts = _codePageLayouts[0];
                    sb.Append(codePageLayouts[bytes[currentByte]]);
                    currentByte += 1;
                }
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Represents the base class for code page character encodings.
    /// </summary>
    public abstract class CodePageEncoding : Encoding
    {
        /// <summary>
        /// Get an array of <see cref="Nullable{Char}" /> representing the character data corresponding to an encoding's code page.
        /// </summary>
        /// <param name="nullCharacter">Represents the default character for unassigned codepage.</param>
        /// <param name="charCodes">Represents an array of UTF-16 code points corresponding to an encoding code page's characters.</param>
        /// <returns>An array of <see cref="Nullable{Char}" /> representing the character data corresponding to an encoding's code page.</returns>
        internal static Char?[] GetCharacters(UInt16 nullCharacter, UInt16[] charCodes)
        {
            // Makes one entry per code, keeping the order, so the array index stays the byte
            // value.
            Char?[] characters = new Char?[charCodes.Length];
            Char? nullChar = null;

            for (int index = 0; index < charCodes.Length; index++)
            {
                // Any code equal to nullCharacter becomes null, which marks that slot as
                // unassigned for the encode and decode tables.
                characters[index] = charCodes[index] == nullCharacter ? nullChar : (Char)charCodes[index];
            }

            return characters;
        }

        /// <summary>
        /// Gets the Code Page value for the character encoding. <para />
        /// Uses the <see cref="CodePageEncoding.CodePage" /> for custom character encodings, <para />
        /// 1200 for Unicode, <para />
        /// 1201 for Big-endian Unicode, <para />
        /// 65001 for UTF8.
        /// </summary>
        /// <param name="encoding">The character encoding for which the code page is to be returned.</param>
        /// <returns>An <see cref="int">integer</see> for the code page. Returns 0 when the code page is unavailable.</returns>
        public static int GetCodePage(Encoding encoding)
        {
            // Encoding.Equals compares by value, so any instance equal to the shared UTF-16
            // little-endian encoding matches here, not only the shared instance itself.
            if (encoding.Equals(System.Text.Encoding.Unicode))
                return 1200;
            if (encoding.Equals(System.Text.Encoding.BigEndianUnicode))
                return 1201;
            // UTF-8 is matched by comparing ToString results, not by Equals.
            if (encoding.ToString().Equals(System.Text.Encoding.UTF8.ToString()))
                return 65001;

            // Any other encoding that does not derive from this class gives 0.
            if (!(encoding is CodePageEncoding codePageEncoding))
                return 0;

            return codePageEncoding.CodePage;
        }
    }

    /// <summary>
    /// Represents a character encoding for single-byte code pages.
    /// </summary>
    public class CodePageSingleByte : CodePageEncoding
    {
        /// <summary>
        /// The index is the byte value and the entry is the character. A null entry means the byte
        /// is unassigned.
        /// </summary>
        private readonly char?[] _codePageLayout;
        private Dictionary<char, byte> _reverseCodePage;
        private int _codePage;

        /// <summary>
        /// Initializes a new instance of the <see cref="CodePageSingleByte"/> class using the specified codepage and the codepage's layout.
        /// </summary>
        /// <param name="codePage">The specified codepage.</param>
        /// <param name="codePageLayout">The specified codepage's layout</param>
        public CodePageSingleByte(int codePage, char?[] codePageLayout)
        {
            _codePage = codePage;
            _codePageLayout = codePageLayout;

            if (codePageLayout == null) return;
            // In a constructor the field is always null at this point, so this check never returns
            // early.
            if (_reverseCodePage != null) return;

            _reverseCodePage = new Dictionary<char, byte>();

            for (int codepageByte = 0; codepageByte < codePageLayout.Length; codepageByte++)
            {
                var c = codePageLayout[codepageByte];
                if (c == null)
                    continue;

                // Dictionary.Add throws on a repeated character, so every non-null character in a
                // layout must be unique.
                _reverseCodePage.Add(c.Value, (byte)codepageByte);
            }
        }

        /// <summary>
        /// Gets the code page used by the encoding.
        /// </summary>
        public override int CodePage => _codePage;

        /// <summary>
        /// Decodes a range of bytes from a byte array into a range of characters in a character array.
        /// </summary>
        /// <param name="bytes">The byte array containing the sequence of bytes to decode.</param>
        /// <param name="byteIndex">The index of the first byte to decode.</param>
        /// <param name="byteCount">The number of bytes to decode.</param>
        /// <param name="chars">The character array to contain the resulting set of characters.</param>
        /// <param name="charIndex">The index at which to start writing the resulting set of characters.</param>
        /// <returns>The number of elements, which are all chars, written into the <paramref name="chars"/> array.</returns>
        /// <exception cref="ArgumentNullException">The <paramref name="bytes"/> is null.</exception>
        /// <exception cref="ArgumentNullException">The specified character sequence is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The <paramref name="byteIndex"/> is out of range.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The specified <paramref name="byteCount"/> is out of range.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="byteCount"/> is greater than the number of available bytes.</exception>
        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            if (bytes == null || chars == null)
                throw new ArgumentNullException(bytes == null ? "bytes are Null" : "chars are Null");

            if (byteIndex < 0 || byteCount < 0)
                throw new ArgumentOutOfRangeException(byteIndex < 0 ? "byteIndex is out of Range" : "byteCount is out of Range");

            if (bytes.Length - byteIndex < byteCount)
                throw new ArgumentOutOfRangeException(nameof(bytes));

            if (charIndex < 0 || charIndex > chars.Length)
                throw new ArgumentOutOfRangeException(nameof(charIndex));

            // This checks the whole array, not byteCount, as in the double-byte version.
            if (bytes.Length == 0)
                return 0;

            if (chars.Length == 0)
                return 0;

            var codePageLayout = _codePageLayout;
            var reverseCodePage = _reverseCodePage;
            var charsCount = 0;
            var currentCharIndex = charIndex;

            // Each byte indexes the layout directly, so the layout must have an entry for every
            // possible byte value, 256 in all.
            for (int currentByte = byteIndex; currentByte < byteIndex + byteCount; currentByte++)
            {
                var currentChar = codePageLayout[bytes[currentByte]];

                // Null slots are skipped. Output starts at index charIndex of chars.
                if (currentChar != null && reverseCodePage.ContainsKey(currentChar.Value))
                {
                    if (currentCharIndex < chars.Length)
                    {
                        chars[currentCharIndex] = currentChar.Value;
                        currentCharIndex += 1;
                    }
                    charsCount += 1;
                }
            }
            return charsCount;
        }

        /// <summary>
        /// Decodes a sequence of bytes from the specified byte array into the default character array.
        /// </summary>
        /// <param name="bytes">The byte array containing the sequence of bytes to decode.</param>
        /// <param name="index">The index of the first byte to decode.</param>
        /// <param name="count">The number of bytes to decode.</param>
        /// <returns>The contents of the default character array create by decoding the specified sequence of bytes.</returns>
        public override char[] GetChars(byte[] bytes, int index, int count)
        {
            // The array is sized to one character per byte, and any dropped bytes leave '\0' at
            // the end.
            char[] chars = new char[count];
            GetChars(bytes, index, count, chars, 0);

            return chars;
        }

        /// <summary>
        /// Decodes all the bytes in the specified byte array into the default character array.
        /// </summary>
        /// <param name="bytes">The byte array containing the sequence of bytes to decode.</param>
        /// <returns>The contents of the default character array createdby decoding the specified sequence of bytes.</returns>
        public override char[] GetChars(byte[] bytes)
        {
            return GetChars(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Calculates the maximum number of bytes produced by encoding the specified number of characters.
        /// </summary>
        /// <param name="charCount">The number of characters to encode.</param>
        /// <returns>The maximum number of bytes produced by encoding the specified number of characters.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="charCount" /> is less than zero.</exception>
        public override int GetMaxByteCount(int charCount)
        {
            return charCount;
        }

        /// <summary>
        /// Calculates the maximum number of characters produced by decoding the specified number of bytes.
        /// </summary>
        /// <param name="byteCount">The number of bytes to decode.</param>
        /// <returns>The maximum number of characters produced by decoding the specified number of bytes.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="byteCount" /> is less than zero.</exception>
        public override int GetMaxCharCount(int byteCount)
        {
            return byteCount;
        }

        /// <summary>
        /// Calculates the number of bytes produced by encoding a set of characters from the specified character array.
        /// </summary>
        /// <param name="chars">Represents the character array containing the set of characters to encode.</param>
        /// <param name="index">Represents the index of the first character to encode.</param>
        /// <param name="count">Represents the number of characters to encode.</param>
        /// <returns>The number of bytes produced by encoding the specified characters.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index" /> or <paramref name="count" /> is less than zero.</exception>
        public override int GetByteCount(char[] chars, int index, int count)
        {
            // One byte per character is counted, including characters that fall back to '?'.
            return count;
        }

        /// <summary>
        /// Encodes a set of characters from the specified character array into the specified byte array.
        /// </summary>
        /// <param name="chars">The character array containing the set of characters to encode.</param>
        /// <param name="charIndex">The index of the first character to encode.</param>
        /// <param name="charCount">The number of characters to encode.</param>
        /// <param name="bytes">The byte array to contain the resulting sequence of bytes.</param>
        /// <param name="byteIndex">The index at which to start writing the resulting sequence of bytes.</param>
        /// <returns>The actual number of bytes written into <paramref name="bytes" />.</returns>
        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            var reverseCodePage = _reverseCodePage;

            for (int x = charIndex; x < charIndex + charCount; x++)
            {
                byte codePageBites;

                // A character that cannot be mapped becomes '?'. If '?' is missing too, that
                // output byte is left as it was.
                if (reverseCodePage.TryGetValue(chars[x], out codePageBites) ||
                    reverseCodePage.TryGetValue('?', out codePageBites))
                {
                    // The output position moves in step with the input, so it stays at one byte
                    // per character even when nothing is written.
                    bytes[byteIndex + x - charIndex] = codePageBites;
                }
            }

            // This always returns charCount, whether or not each byte was written.
            return charCount;
        }

        /// <summary>
        /// Calculates the number of characters produced by decoding a sequence of bytes from the specified byte array.
        /// </summary>
        /// <param name="bytes">The byte array containing the sequence of bytes to decode.</param>
        /// <param name="index">The index of the first byte to decode.</param>
        /// <param name="count">The number of bytes to decode.</param>
        /// <returns>The number of characters produced by decoding the specified sequence of bytes.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index" /> or <paramref name="count" /> is less than zero.</exception>
        public override int GetCharCount(byte[] bytes, int index, int count)
        {
            return count;
        }

        /// <summary>
        /// Decodes a sequence of bytes from the specified byte array into a string.
        /// </summary>
        /// <param name="bytes">The byte array containing the sequence of bytes to decode.</param>
        /// <param name="index">The index of the first byte to decode.</param>
        /// <param name="count">The number of bytes to decode.</param>
        /// <returns>A <see cref="string"/> that contains the result of decoding the specified sequence of bytes.</returns>
        public override string GetString(byte[] bytes, int index, int count)
        {
            var codePageLayout = _codePageLayout;
            var sb = new StringBuilder();

            for (int x = index; x < index + count; x++)
            {
                // An unassigned byte appends nothing, so the string can be shorter than count.
                sb.Append(codePageLayout[bytes[x]]);
            }

            return sb.ToString();
        }
    }
}
