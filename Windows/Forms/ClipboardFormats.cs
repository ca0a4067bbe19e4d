/*
 * Clipboard format numbers for internal use; values 1 to 13 match the standard Windows predefined
 * clipboard format IDs with 3 left out, and 14 tags SerializableDimensionalValue data.
 */
namespace Valsara.Advantage.Windows.Forms
{
    internal enum ClipboardFormats
    {
        Text                            = 1,
        Bitmap                          = 2,
        SymbolicLink                    = 4,
        Dif                             = 5,
        Tiff                            = 6,
        OemText                         = 7,
        Dib                             = 8,
        Palette                         = 9,
        PenData                         = 10,
        Riff                            = 11,
        WaveAudio                       = 12,
        UnicodeText                     = 13,
        SerializableDimensionalValue    = 14
    }
}
