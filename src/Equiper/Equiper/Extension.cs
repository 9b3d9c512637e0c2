/*
 * Checks whether a stream holds a PNG, JPEG or BMP image by comparing its first bytes, up to
 * eight, with each known signature.
 */
using System.IO;
using System.Linq;

namespace Equiper
{
    public static class Extension
    {
        // сигнатуры PNG, JPEG и BMP - форматов, которые предлагает диалог Test
        private static readonly byte[][] signatures =
        {
            new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A },
            new byte[] { 0xFF, 0xD8, 0xFF },
            new byte[] { 0x42, 0x4D },
        };

        public static bool IsImage(Stream stream)
        {
            var head = new byte[8];
            int read = stream.Read(head, 0, head.Length);
            // The stream is rewound so the caller can then read the whole image from the start,
            // which needs a seekable stream.
            stream.Seek(0, SeekOrigin.Begin);
            // A short read, such as 2 bytes, can match only the 2-byte BMP signature, because
            // longer signatures fail the read >= s.Length test.
            return signatures.Any(s => read >= s.Length && s.SequenceEqual(head.Take(s.Length)));
        }
    }
}
