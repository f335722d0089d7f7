/*
 * Encodes three sample strings with Infragistics Encoding classes and decodes them again, printing
 * each encoder's type name, its reported code page, the bytes in hex and the round-tripped text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Infragistics;

class Program
{
    static void Main()
    {
        Show(new Windows1251Encoding(), "Привет, мир!");
        Show(new CodePage437Encoding(), "Größe: 25°C ±1");
        Show(new CodePageDoubleByte(942, Cp942Part()), "abc ありがとう");
    }

    static void Show(Encoding e, string text)
    {
        byte[] bytes = e.GetBytes(text);
        Console.WriteLine($"{e.GetType().Name} {CodePageEncoding.GetCodePage(e)}: \"{text}\" -> {BitConverter.ToString(bytes)} -> \"{e.GetString(bytes)}\"");
    }

    // Part of code page 942: the ASCII row and the hiragana row (lead byte 0x82, trail bytes 0x9F-0xF1).
    static Dictionary<int, char?[]> Cp942Part()
    {
        var single = new char?[256];
        var hiragana = new char?[256];
        for (int b = 0; b < 0x80; b++) single[b] = (char)b;
        // Trail 0x9F maps to U+3041 and each following trail byte to the next character, e.g. 0xA0
        // to U+3042.
        for (int t = 0x9F; t <= 0xF1; t++) hiragana[t] = (char)(0x3041 + t - 0x9F);
        return new Dictionary<int, char?[]> { [0] = single, [0x82] = hiragana };
    }
}
