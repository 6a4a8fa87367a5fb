/*
 * Builds DICOM byte streams for tests element by element. Element encodes one tag in the chosen
 * transfer syntax, and Item wraps content as a sequence item. Image returns a small 16-bit image's
 * elements in tag order, and File puts the preamble and meta group in front. Write and TempFolder
 * put the bytes on disk in unique temp folders. Element and Key must agree on byte order, because
 * Image sorts the encoded elements by the tag read back from their first four bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace EvviBex.Tests
{
    /// <summary>
    /// Writes small DICOM files for the tests: a meta group in explicit little endian, then the
    /// data set in the chosen transfer syntax.
    /// </summary>
    public static class Dicom
    {
        /// <summary>
        /// Transfer syntax UIDs passed as syntax; only whether syntax equals one of these constants
        /// picks the encoding.
        /// </summary>
        public const string Implicit = "1.2.840.10008.1.2";
        public const string Explicit = "1.2.840.10008.1.2.1";
        public const string BigEndian = "1.2.840.10008.1.2.2";
        /// <summary>
        /// In explicit form these VRs get two reserved zero bytes and a 4-byte length; every other
        /// VR gets a 2-byte length.
        /// </summary>
        static readonly string[] LongVRs = { "OB", "OW", "OF", "SQ", "UT", "UN" };

        /// <summary>
        /// Pads odd-length text with a space so every value has even length: "MR" stays two bytes,
        /// and "300" becomes "300 ".
        /// </summary>
        public static byte[] Str(string s) => Encoding.ASCII.GetBytes(s.Length % 2 == 1 ? s + " " : s);
        /// <summary>
        /// Writes each value as two bytes in BitConverter's (machine) byte order.
        /// </summary>
        public static byte[] US(params ushort[] v) => v.SelectMany(BitConverter.GetBytes).ToArray();

        /// <summary>
        /// Writes the tag, then the VR and length, then the value. Group 2 is always explicit
        /// little endian whatever the syntax, because the meta group must be. Example:
        /// Element(Explicit, 0x0028, 0x0010, "US", US(3)) gives 28 00 10 00 'U' 'S' 02 00 03 00.
        /// </summary>
        public static byte[] Element(string syntax, ushort group, ushort element, string vr, byte[] value, bool undefinedLength = false)
        {
            bool big = syntax == BigEndian && group != 2;
            bool implicitVR = syntax == Implicit && group != 2;
            var bytes = new List<byte>();
            bytes.AddRange(Word(group, big));
            bytes.AddRange(Word(element, big));
            // An undefined length is written as 0xFFFFFFFF and closed by the delimiter added
            // below.
            uint length = undefinedLength ? uint.MaxValue : (uint)value.Length;
            if (implicitVR)
                bytes.AddRange(Long(length, big));
            else
            {
                bytes.AddRange(Encoding.ASCII.GetBytes(vr));
                if (LongVRs.Contains(vr)) { bytes.AddRange(new byte[2]); bytes.AddRange(Long(length, big)); }
                else bytes.AddRange(Word((ushort)length, big));
            }
            // In big endian only US and OW values are byte-swapped, one 2-byte word at a time;
            // other values, such as text, are written as given.
            if (big && (vr == "US" || vr == "OW"))
                for (int i = 0; i < value.Length; i += 2) { bytes.Add(value[i + 1]); bytes.Add(value[i]); }
            else
                bytes.AddRange(value);
            // The sequence delimitation item (FFFE,E0DD), with zero length, ends an
            // undefined-length value.
            if (undefinedLength)
                bytes.AddRange(new byte[] { 0xFE, 0xFF, 0xDD, 0xE0, 0, 0, 0, 0 });
            return bytes.ToArray();
        }

        /// <summary>An item of a sequence, little endian as the library reads it.</summary>
        public static byte[] Item(byte[] content, bool undefinedLength = false)
        {
            // Item tag (FFFE,E000) in little endian, whatever the data set's syntax.
            var bytes = new List<byte> { 0xFE, 0xFF, 0x00, 0xE0 };
            bytes.AddRange(BitConverter.GetBytes(undefinedLength ? uint.MaxValue : (uint)content.Length));
            bytes.AddRange(content);
            // The item delimitation item (FFFE,E00D) closes an item of undefined length.
            if (undefinedLength)
                bytes.AddRange(new byte[] { 0xFE, 0xFF, 0x0D, 0xE0, 0, 0, 0, 0 });
            return bytes.ToArray();
        }

        /// <summary>A file with preamble and meta group around the given data set elements.</summary>
        public static byte[] File(string syntax, params byte[][] elements)
        {
            // 128 zero bytes of preamble, then the DICM marker.
            var bytes = new List<byte>(new byte[128]);
            bytes.AddRange(Encoding.ASCII.GetBytes("DICM"));
            bytes.AddRange(Element(syntax, 2, 0x0002, "UI", Str("1.2.840.10008.5.1.4.1.1.4\0")));
            // The transfer syntax UID is NUL-padded when its length is odd; Explicit has 19
            // characters, so it gets one NUL.
            bytes.AddRange(Element(syntax, 2, 0x0010, "UI", Str(syntax + (syntax.Length % 2 == 1 ? "\0" : ""))));
            foreach (var e in elements) bytes.AddRange(e);
            return bytes.ToArray();
        }

        /// <summary>
        /// The elements of a 16-bit MR image of the given size and frame count; pixel i of frame f
        /// holds 100 * f + i.
        /// </summary>
        public static byte[][] Image(string syntax, int width, int height, int frames = 1, params byte[][] extra)
        {
            var pixels = new ushort[width * height * frames];
            // Fills the pixels frame by frame: index i lies in frame i/(w*h) at position i%(w*h).
            // For 4x3 with two frames, index 13 is frame 1, position 1, value 101.
            for (int i = 0; i < pixels.Length; i++) pixels[i] = (ushort)(100 * (i / (width * height)) + i % (width * height));
            var list = new List<byte[]>
            {
                Element(syntax, 0x0008, 0x0060, "CS", Str("MR")),
                Element(syntax, 0x0010, 0x0010, "PN", Str("Doe^John")),
                Element(syntax, 0x0010, 0x0020, "LO", Str("ID42")),
                Element(syntax, 0x0010, 0x0030, "DA", Str("19851230")),
                Element(syntax, 0x0020, 0x000D, "UI", Str("1.2.3.1\0")),
                Element(syntax, 0x0020, 0x000E, "UI", Str("1.2.3.2\0")),
                Element(syntax, 0x0028, 0x0002, "US", US(1)),
                Element(syntax, 0x0028, 0x0004, "CS", Str("MONOCHROME2")),
                Element(syntax, 0x0028, 0x0010, "US", US((ushort)height)),
                Element(syntax, 0x0028, 0x0011, "US", US((ushort)width)),
                Element(syntax, 0x0028, 0x0100, "US", US(16)),
                Element(syntax, 0x0028, 0x0101, "US", US(12)),
                Element(syntax, 0x0028, 0x1050, "DS", Str("300")),
                Element(syntax, 0x0028, 0x1051, "DS", Str("400")),
                Element(syntax, 0x7FE0, 0x0010, "OW", US(pixels)),
            };
            // The frame count element is added only when there is more than one frame.
            if (frames > 1) list.Add(Element(syntax, 0x0028, 0x0008, "IS", Str(frames.ToString())));
            // Extra elements are added before sorting, so callers may pass them in any tag order.
            list.AddRange(extra);
            // Elements in ascending tag order, as a file holds them.
            return list.OrderBy(e => e.Length < 4 ? 0 : Key(e, syntax)).ToArray();
        }

        /// <summary>
        /// Sort key from an encoded element's first four bytes, with the group in the high half:
        /// (0028,0010) gives 0x00280010. For big endian the bytes are read high byte first,
        /// matching what Element wrote.
        /// </summary>
        static uint Key(byte[] e, string syntax)
        {
            bool big = syntax == BigEndian;
            ushort g = big ? (ushort)(e[0] << 8 | e[1]) : BitConverter.ToUInt16(e, 0);
            ushort el = big ? (ushort)(e[2] << 8 | e[3]) : BitConverter.ToUInt16(e, 2);
            return (uint)g << 16 | el;
        }

        /// <summary>
        /// Creates the folder as needed, writes the bytes and returns the full path.
        /// </summary>
        public static string Write(string folder, string name, byte[] bytes)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            System.IO.File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>
        /// Creates a new GUID-named folder under the temp path's evvibex-tests folder on each call,
        /// so no two tests share one; nothing here deletes it.
        /// </summary>
        public static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "evvibex-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Word and Long write big endian by hand and otherwise use BitConverter's byte order.
        /// </summary>
        static byte[] Word(ushort v, bool big) => big ? new[] { (byte)(v >> 8), (byte)v } : BitConverter.GetBytes(v);
        static byte[] Long(uint v, bool big) => big ? Enumerable.Reverse(BitConverter.GetBytes(v)).ToArray() : BitConverter.GetBytes(v);
    }
}
