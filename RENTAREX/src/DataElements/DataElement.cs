/*
 * Reads and writes DICOM data elements in a byte buffer. ParseAt peeks at the tag and hands the
 * shared position to PixelDataElement.Create, SequenceDataElement or ValueDataElement, whose
 * constructors read the tag, VR, length and value and move the position past the element. Byte
 * order and implicit VR come from the owning DataSet, but group 0x0002 is always read
 * little-endian with explicit VR. Big-endian values stay in file order until the first Value read
 * swaps them, and rawValue and RawDataElement rebuild the file bytes. Pixel subclasses size their
 * frames from tags already in the data set, and encapsulated ones decode their fragments on the
 * first Value read.
 */
using RENTAREX;
using RENTAREX.Extensions;
using JPEGLossless;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;

namespace RENTAREX.DataElements
{
    [DebuggerDisplay("Tag: ({TagGroup.ToString(\"X4\"), nq},{TagElement.ToString(\"X4\"), nq}), {RENTAREX.Tag.Tags[(uint)Tag].Description}, VR: {System.Text.Encoding.ASCII.GetString(System.BitConverter.GetBytes(VR)), nq}")]
    public abstract class DataElement
    {
        protected static readonly char[] trim_chars = { ' ', '\0' };

        /// <summary>
        /// Owning data set. Both constructors assign it first, because BigEndian, ImplicitVR and
        /// the pixel geometry all read it.
        /// </summary>
        internal DataSet dataSet;
        /// <summary>
        /// True while _value still holds the big-endian file bytes. The reading constructor sets it
        /// for tags outside group 0x0002, and it is cleared once the Value getter has swapped them.
        /// </summary>
        protected bool _bigEndian = false;
        /// <summary>
        /// Zero means no VR is known yet; the getter then fills it from the tag dictionary.
        /// </summary>
        private ushort _vr = 0x0000;
        /// <summary>
        /// Makes the dictionary lookup run at most once, even when the tag has no entry.
        /// </summary>
        private bool _triedVRLookup = false;
        /// <summary>
        /// Set when the length field held 0xFFFFFFFF. The value length is then measured up to the
        /// closing delimiter, whose 8 bytes DataElementLength counts and RawDataElement writes
        /// back.
        /// </summary>
        protected bool _undefinedLength = false;
        protected byte[] _value;

        /// <summary>
        /// Group 0x0002 elements and UN values are always treated as little-endian, whatever the
        /// data set says.
        /// </summary>
        public bool BigEndian { get { return dataSet.BigEndian && TagGroup != 0x0002 && !VR.Equals((ushort)RENTAREX.VR.UN); } }
        public bool ImplicitVR { get { return dataSet.ImplicitVR && !(TagGroup == 0x0002); } } //Group 2 is always Explicit.

        public Tag.Identifier Tag { get; protected set; }
        public string TagName
        {
            get
            {
                // Enum.GetName gives null for a tag value with no named member, so the numeric
                // text is used instead. Either way the hex group and element follow, e.g.
                // "(0008:0010)" for group 0x0008, element 0x0010.
                string name = System.Enum.GetName(typeof(Tag.Identifier), Tag);
                if (name == null)
                {
                    name = Tag.ToString();
                }
                return $"{name} ({TagGroup:X4}:{TagElement:X4})";
            }
        }
        /// <summary>
        /// Tag keeps the group in the low 16 bits and the element in the high 16, the value a
        /// little-endian read of the file order group-then-element produces: 0x00100008 is group
        /// 0x0008, element 0x0010.
        /// </summary>
        public ushort TagGroup { get { return (ushort)((uint)Tag & 0xffff); } } 
        public ushort TagElement { get { return (ushort)((uint)Tag >> 16); } } 

        /// <summary>
        /// The type of data this element holds. [A-Z]{2}
        /// </summary>
        public ushort VR
        {
            get
            {
                // Filled lazily because implicit-VR data carries no VR. Thanks to the zero-tag
                // guard, the BigEndian check made before the reading constructor has set Tag
                // neither looks anything up nor marks the lookup as tried.
                if (_vr == 0 && (uint)Tag != 0x00000000 && !_triedVRLookup)
                {
                    _triedVRLookup = true;
                    var success = RENTAREX.Tag.Tags.TryGetValue((uint)Tag, out Tag.Info info);
                    if (success)
                    {
                        _vr = info.DefaultVR;
                    }
                }
                return _vr;
            }
            protected set
            {
                // Passing 0 makes the check below read VR through the getter, so the dictionary
                // default is validated instead, and a tag with no dictionary entry then fails. The
                // two bytes are the VR letters in file order. ASCII decoding turns bytes above
                // 0x7F into '?', so only two letters A to Z pass.
                _vr = value;
                byte[] vr = BitConverter.GetBytes(VR);
                var stringVR = Encoding.ASCII.GetString(vr);
                if (stringVR == null || stringVR.Length != 2 || !char.IsUpper(stringVR, 0) || !char.IsUpper(stringVR, 1))
                {
                    throw new DicomException("An invalid Value Representation (VR) tag was encountered.")
                    {
                        Data =
                        {
                            {"VR", $"[{vr[0]:d3},{vr[1]:d3}]" },
                            {"Tag", TagName }
                        }
                    };
                }
            }
        }

        public virtual byte[] Value
        {
            get
            {
                if (_value != null)
                {
                    // On the first read of a big-endian value, bytes are swapped in place: in
                    // 2-byte units for AT, US, SS and OW, in 4-byte units for OF, UL, SL and FL,
                    // and not at all for other VRs. Clearing _bigEndian makes this happen once, so
                    // _value is little-endian from then on.
                    if (BigEndian && _bigEndian)
                    {
                        if (VR.Equals((ushort)RENTAREX.VR.AT) || VR.Equals((ushort)RENTAREX.VR.US) || VR.Equals((ushort)RENTAREX.VR.SS) || VR.Equals((ushort)RENTAREX.VR.OW))//16 bit
                        {
                            _value = _value.EndianReverse(2);
                        }
                        else if (VR.Equals((ushort)RENTAREX.VR.OF) || VR.Equals((ushort)RENTAREX.VR.UL) || VR.Equals((ushort)RENTAREX.VR.SL) || VR.Equals((ushort)RENTAREX.VR.FL))//32 bit
                        {
                            _value = _value.EndianReverse(4);
                        }
                        _bigEndian = false;
                    }
                }
                return _value;
            }
            set
            {
                if (value != null)
                {
                    // Odd lengths get one trailing zero byte, e.g. 5 bytes become 6, so stored
                    // values always have even length; null is stored as is.
                    if (value.Length % 2 == 1)
                    {
                        byte[] temp = value;
                        value = new byte[value.Length + 1];
                        Buffer.BlockCopy(temp, 0, value, 0, temp.Length);
                    }
                }
                _value = value;
            }
        }
        /// <summary>
        /// Gives the value in file byte order without changing _value. A big-endian set whose
        /// _value is already swapped gets a reswapped copy; bytes still in file order (_bigEndian
        /// true) and little-endian sets return _value itself.
        /// </summary>
        public virtual byte[] rawValue
        {
            get
            {
                if (BigEndian && !_bigEndian)
                {
                    if (VR.Equals((ushort)RENTAREX.VR.AT) || VR.Equals((ushort)RENTAREX.VR.US) || VR.Equals((ushort)RENTAREX.VR.SS) || VR.Equals((ushort)RENTAREX.VR.OW))
                    {
                        return _value.EndianReverse(2);
                    }
                    else if (VR.Equals((ushort)RENTAREX.VR.OF) || VR.Equals((ushort)RENTAREX.VR.UL) || VR.Equals((ushort)RENTAREX.VR.SL) || VR.Equals((ushort)RENTAREX.VR.FL))
                    {
                        return _value.EndianReverse(4);
                    }
                }
                return _value;
            }
        }

        public virtual int ValueLength { get { if (_value == null) { return 0; } return _value.Length; } }
        /// <summary>
        /// Total encoded size, matching RawDataElement's layout: 4 tag bytes; in explicit VR, 2 VR
        /// bytes plus 2 reserved for SQ, UN, OB, OW, OF and UT; a 4-byte length for implicit VR or
        /// those VRs, otherwise 2; the value; and 8 more for a closing delimiter. An explicit
        /// 2-byte US gives 4+2+2+2 = 10, a 10-byte explicit OB 4+2+2+4+10 = 22, and implicit VR 8
        /// plus the value length.
        /// </summary>
        public int DataElementLength
        {
            get
            {
                int size = 4;
                if (!ImplicitVR)
                {
                    size += 2;
                    //check for tags containing reserved 2 byte section
                    if (VR.Equals((ushort)RENTAREX.VR.SQ) || VR.Equals((ushort)RENTAREX.VR.UN) || VR.Equals((ushort)RENTAREX.VR.OB) || VR.Equals((ushort)RENTAREX.VR.OW) || VR.Equals((ushort)RENTAREX.VR.OF) || VR.Equals((ushort)RENTAREX.VR.UT))
                    {
                        size += 2;
                    }
                }
                if (ImplicitVR || VR.Equals((ushort)RENTAREX.VR.SQ) || VR.Equals((ushort)RENTAREX.VR.UN) || VR.Equals((ushort)RENTAREX.VR.OB) || VR.Equals((ushort)RENTAREX.VR.OW) || VR.Equals((ushort)RENTAREX.VR.OF) || VR.Equals((ushort)RENTAREX.VR.UT))
                {
                    size += 4;
                }
                else
                {
                    size += 2;
                }
                size += ValueLength;
                if (_undefinedLength)
                {
                    size += 8;
                }
                return size;
            }
        }
        /// <summary>
        /// Writes the element's bytes in the layout DataElementLength counts. Big-endian writes the
        /// group and then the element, each byte-swapped. Little-endian writes the stored uint,
        /// whose low half, the group, comes first. The VR letters are never swapped.
        /// </summary>
        public byte[] RawDataElement
        {
            get
            {
                List<byte> fileBytes = new List<byte>();
                if (BigEndian)
                {
                    fileBytes.Add(BitConverter.GetBytes(TagGroup.EndianReverse()));
                    fileBytes.Add(BitConverter.GetBytes(TagElement.EndianReverse()));
                }
                else
                {
                    fileBytes.Add(BitConverter.GetBytes((uint)Tag));
                }
                if (!ImplicitVR)
                {
                    fileBytes.Add(BitConverter.GetBytes(VR));
                    if (VR.Equals((ushort)RENTAREX.VR.SQ) || VR.Equals((ushort)RENTAREX.VR.UN) || VR.Equals((ushort)RENTAREX.VR.OB) || VR.Equals((ushort)RENTAREX.VR.OW) || VR.Equals((ushort)RENTAREX.VR.OF) || VR.Equals((ushort)RENTAREX.VR.UT))
                    {
                        //reserved
                        fileBytes.Add(new byte[2]);
                    }
                }
                if (ImplicitVR || VR.Equals((ushort)RENTAREX.VR.SQ) || VR.Equals((ushort)RENTAREX.VR.UN) || VR.Equals((ushort)RENTAREX.VR.OB) || VR.Equals((ushort)RENTAREX.VR.OW) || VR.Equals((ushort)RENTAREX.VR.OF) || VR.Equals((ushort)RENTAREX.VR.UT))
                {
                    // An undefined length is written back as 0xFFFFFFFF, and after the value come
                    // the delimiter tag and four zero length bytes.
                    if (_undefinedLength)
                    {
                        fileBytes.Add(BitConverter.GetBytes(uint.MaxValue));
                    }
                    else
                    {
                        fileBytes.Add(BitConverter.GetBytes(BigEndian ? ((uint)ValueLength).EndianReverse() : (uint)ValueLength));
                    }
                }
                else
                {
                    fileBytes.Add(BitConverter.GetBytes(BigEndian ? ((ushort)ValueLength).EndianReverse() : (ushort)ValueLength));
                }
                //Value
                fileBytes.Add(rawValue);
                if (_undefinedLength)
                {
                    fileBytes.Add(BitConverter.GetBytes(RENTAREX.Tag.Sequence.EndOfSequence));
                    fileBytes.Add(new byte[4]);
                }
                return fileBytes.ToArray();
            }
        }

        /// <summary>
        /// Stores value directly rather than through Value, so odd lengths are not padded here. Tag
        /// is set before VR because the VR setter's dictionary lookup and error text use it.
        /// </summary>
        public DataElement(Tag.Identifier tag, byte[] value, DataSet dataSet, ushort vr = 0x0000)
        {
            this.dataSet = dataSet;
            Tag = tag;
            VR = vr;
            _value = value;
        }
        //constructor reads tagdata
        protected DataElement(byte[] data, ref int position, DataSet dataSet, bool readValue = true)
        {
            // Expects position at the tag and leaves it after the element: tag, VR, length, value
            // and, for undefined length, the 8-byte delimiter. With readValue false it stops after
            // the VR, leaving the length and value for the caller.
            this.dataSet = dataSet;
            // Tag is still 0 when the byte-order check below runs, so BigEndian reduces to the
            // data set's flag. A raw first word of 0x0002 marks a group 0x0002 element, which
            // stays little-endian even in big-endian files.
            if (data != null && position < data.Length)
            {
                //read tag
                if (BigEndian && BitConverter.ToUInt16(data, position) != 0x0002)
                {
                    _bigEndian = true;

                    //byte flip 
                    ushort group = BitConverter.ToUInt16(data, position).EndianReverse();
                    ushort element = BitConverter.ToUInt16(data, position + 2).EndianReverse();
                    // Same packing as the little-endian read below: element high, group low.
                    Tag = (Tag.Identifier)((uint)(element * 0x00010000 + group));
                }
                else
                {
                    Tag = (Tag.Identifier)BitConverter.ToUInt32(data, position);
                }
                position += 4;

                //read VR
                if (!ImplicitVR)
                {
                    // ImplicitVR now sees the real tag, so group 0x0002 always reads a VR here;
                    // the setter rejects anything but two capital letters.
                    VR = BitConverter.ToUInt16(data, position);
                    position += 2;
                }
                if (readValue)
                {
                    //read valuelength
                    uint length = ReadValueLength(data, ref position);
                    // Compared as long so a length near 0xFFFFFFFF cannot wrap, and checked before
                    // the array is allocated.
                    if ((long)length > (long)data.Length - position)
                    {
                        throw new DicomException("A value length exceeds the remaining data.")
                        {
                            Data =
                            {
                                {"Tag", TagName }
                            }
                        };
                    }

                    //value
                    _value = new byte[length];
                    Buffer.BlockCopy(data, position, _value, 0, _value.Length);
                    position += _value.Length;

                    //advance past closing tag
                    if (_undefinedLength)
                    {
                        // The measured undefined length stops before the delimiter tag and its
                        // zero length, so those 8 bytes are skipped here.
                        position += 8;
                    }
                }
            }
            else
            {
                throw new Exception("Invalid");
            }
        }
        /// <summary>
        /// Reads the length field at position and leaves position at the value. The field is 4
        /// bytes for implicit VR, 2 reserved bytes then 4 for SQ, UN, OB, OW, OF and UT, and
        /// otherwise 2, each swapped when the file bytes are big-endian.
        /// </summary>
        protected uint ReadValueLength(byte[] data, ref int position)
        {
            uint valueLength = 0;
            if (ImplicitVR)
            {
                valueLength = BitConverter.ToUInt32(data, position);
                if (_bigEndian)
                {
                    valueLength = valueLength.EndianReverse();
                }
                position += 4;
            }
            else
            {
                if (VR.Equals((ushort)RENTAREX.VR.SQ) || VR.Equals((ushort)RENTAREX.VR.UN) || VR.Equals((ushort)RENTAREX.VR.OB) || VR.Equals((ushort)RENTAREX.VR.OW) || VR.Equals((ushort)RENTAREX.VR.OF) || VR.Equals((ushort)RENTAREX.VR.UT))
                {
                    position += 2;
                    valueLength = BitConverter.ToUInt32(data, position);
                    if (_bigEndian)
                    {
                        valueLength = valueLength.EndianReverse();
                    }
                    position += 4;
                }
                else
                {
                    valueLength = BitConverter.ToUInt16(data, position);
                    if (_bigEndian)
                    {
                        // Cast to ushort first so only two bytes swap: big-endian 00 0A reads as
                        // 0x0A00 and becomes 10, while a 32-bit swap would give 0x000A0000.
                        valueLength = ((ushort)valueLength).EndianReverse();
                    }
                    position += 2;
                }
            }
            //check if an undefined value length
            if (ImplicitVR || VR.Equals((ushort)RENTAREX.VR.SQ) || VR.Equals((ushort)RENTAREX.VR.UN) || VR.Equals((ushort)RENTAREX.VR.OB) || VR.Equals((ushort)RENTAREX.VR.OW))
            {
                // Only the 32-bit fields can hold 0xFFFFFFFF. It is replaced by the byte count up
                // to the closing delimiter, measured from the start of the value.
                if (valueLength == uint.MaxValue)
                {
                    _undefinedLength = true;
                    valueLength = LengthOfUndefined(data, ImplicitVR, position);
                }
            }
            return valueLength;
        }

        /// <summary>
        /// Peeks at the tag without moving position, then lets the chosen constructor advance it;
        /// with fewer than 8 bytes left it returns null and leaves position unchanged. Pixel data
        /// is checked before sequences. Since (ushort)tag is the group, the implicit flag given to
        /// IsSequence leaves out group 0x0002 just as ImplicitVR does.
        /// </summary>
        public static DataElement ParseAt(byte[] data, ref int position, DataSet dataSet)
        {
            if (position + 8 <= data.Length)
            {
                uint tag = BitConverter.ToUInt32(data, position).InterpretTag(dataSet.BigEndian);
                if (tag == 0x00000000)
                {
                    throw new DicomException("An invalid DICOM tag was encountered.")
                    {
                        Data =
                        {
                            {"Tag", tag }
                        }
                    };
                }
                else if (tag == (uint)RENTAREX.Tag.Identifier.PixelData)
                {
                    return PixelDataElement.Create(data, ref position, dataSet);
                }
                else if (IsSequence(data, dataSet.ImplicitVR && (ushort)tag != 0x0002, position))
                {
                    return new SequenceDataElement(data, ref position, dataSet);
                }
                else
                {
                    return new ValueDataElement(data, ref position, dataSet);
                }
            }
            return null;
        }
        /// <summary>
        /// In explicit VR, the two bytes after the tag must be the SQ code. Implicit VR has no VR,
        /// so a nonzero length (0xFFFFFFFF included) followed directly by an Item or EndOfSequence
        /// tag marks a sequence, and a zero-length implicit sequence is parsed as a value element.
        /// </summary>
        public static bool IsSequence(byte[] data, bool implicitVR, int position)
        {
            bool isSequence = false;
            if (implicitVR)
            {
                uint valueLength = BitConverter.ToUInt32(data, position + 4);
                if (valueLength == uint.MaxValue || valueLength > 0)
                {
                    uint nextTag = BitConverter.ToUInt32(data, position + 8);
                    isSequence = nextTag == RENTAREX.Tag.Sequence.Item || nextTag == RENTAREX.Tag.Sequence.EndOfSequence;
                }
            }
            else
            {
                isSequence = BitConverter.ToUInt16(data, position + 4) == (ushort)RENTAREX.VR.SQ;
            }
            return isSequence;
        }
        /// <summary>
        /// Scans from position, the value start, in 2-byte steps, tracking nesting depth from 1. A
        /// 0xFFFFFFFF word opens a deeper level when it is a nested length field: in explicit VR
        /// the two bytes four back must be SQ, in implicit VR the four bytes back must equal
        /// Tag.Sequence.EndOfSequence. Each EndOfSequence word closes a level, and at depth 0 the
        /// result stops before that delimiter.
        /// </summary>
        public static uint LengthOfUndefined(byte[] data, bool implicitVR, int position = 0)
        {
            uint nestedUndefineds = 1;
            uint startPosition = (uint)position;
            while (true)
            {
                uint chunk1 = BitConverter.ToUInt32(data, position);
                if (chunk1 == uint.MaxValue)
                {
                    //check for a sequence tag for nested length resolution
                    if (implicitVR)
                    {
                        uint possibleSeqTag = BitConverter.ToUInt32(data, position - 4);
                        if (possibleSeqTag == RENTAREX.Tag.Sequence.EndOfSequence)
                        {
                            nestedUndefineds++;
                        }
                    }
                    else
                    {
                        ushort possibleSeqTag = BitConverter.ToUInt16(data, position - 4);
                        if (possibleSeqTag == (ushort)RENTAREX.VR.SQ)
                        {
                            nestedUndefineds++;
                        }
                    }
                }
                position += 2;
                if (chunk1 == RENTAREX.Tag.Sequence.EndOfSequence)
                {
                    // The delimiter's tag and length take 8 bytes, 2 already stepped plus 6. With
                    // the value at 100 and the delimiter at 130, position reaches 138 and the
                    // result below is 138 - 8 - 100 = 30.
                    position += 6;
                    nestedUndefineds--;
                    // Data ending right after a delimiter also stops the scan; with levels still
                    // open that reaches the throw below.
                    if (nestedUndefineds <= 0 || position + 2 >= data.Length)
                    {
                        break;
                    }
                }
                else if (position + 4 >= data.Length)
                {
                    //the data ends before the closing tag
                    break;
                }
            }
            if (nestedUndefineds == 0)
            {
                //position is now the end of the closing tag, we are calculating the length of this undefined length value 
                return (uint)(position - 8) - startPosition;
            }
            else
            {
                throw new Exception("Closing tag not found!");
            }
        }
    }

    /// <summary>
    /// Native pixel data. Its geometry comes from the Columns, Rows, NumberOfFrames, BitsAllocated
    /// and SamplesPerPixel elements already in the data set when the constructor runs, so those
    /// must be parsed before this one.
    /// </summary>
    public class PixelDataElement : DataElement
    {
        private Size size;
        private int bytesPerPixel;
        private int numberOfFrames = 1;

        public virtual bool Compressed { get { return false; } }
        /// <summary>
        /// Splits Value into numberOfFrames consecutive chunks of Width*Height*bytesPerPixel bytes,
        /// copied anew on each read. For 512x512 at 2 bytes per pixel, the frames are 524288 bytes
        /// at offsets 0, 524288, 1048576 and so on. Reading Value decodes encapsulated data first.
        /// </summary>
        public List<byte[]> Frames
        {
            get
            {
                var returnMe = new List<byte[]>();
                for (int i = 0; i < numberOfFrames; i++)
                {
                    byte[] bytes = new byte[size.Width * size.Height * bytesPerPixel];
                    Buffer.BlockCopy(Value, bytes.Length * i, bytes, 0, bytes.Length);
                    returnMe.Add(bytes);
                }
                return returnMe;
            }
        }

        public PixelDataElement(Tag.Identifier tag, byte[] value, DataSet dataset, ushort vr = 0x0000) : base(tag, value, dataset, vr)
        {
            GetImageData();
        }
        public PixelDataElement(byte[] file, ref int position, DataSet dataSet) : base(file, ref position, dataSet)
        {
            GetImageData();
        }
        /// <summary>
        /// Missing tags keep the defaults: a 0x0 size, one frame, 1 bit and one sample.
        /// bytesPerPixel uses integer division: 16 bits x 1 sample gives 2, 8 bits x 3 samples
        /// gives 3, and the 1-bit default gives 0.
        /// </summary>
        private void GetImageData()
        {
            if (dataSet.ContainsKey(RENTAREX.Tag.Identifier.Columns))
            {
                size.Width = (dataSet[RENTAREX.Tag.Identifier.Columns] as ValueDataElement).GetInt();
            }
            if (dataSet.ContainsKey(RENTAREX.Tag.Identifier.Rows))
            {
                size.Height = (dataSet[RENTAREX.Tag.Identifier.Rows] as ValueDataElement).GetInt();
            }
            if (dataSet.ContainsKey(RENTAREX.Tag.Identifier.NumberOfFrames))
            {
                numberOfFrames = (dataSet[RENTAREX.Tag.Identifier.NumberOfFrames] as ValueDataElement).GetInt();
            }
            int bitsAllocated = 1;
            if (dataSet.ContainsKey(RENTAREX.Tag.Identifier.BitsAllocated))
            {
                bitsAllocated = (dataSet[RENTAREX.Tag.Identifier.BitsAllocated] as ValueDataElement).GetInt();
            }
            int pixelComponents = 1;
            if (dataSet.ContainsKey(RENTAREX.Tag.Identifier.SamplesPerPixel))
            {
                pixelComponents = (dataSet[RENTAREX.Tag.Identifier.SamplesPerPixel] as ValueDataElement).GetInt();
            }
            bytesPerPixel = bitsAllocated * pixelComponents / 8;
        }

        /// <summary>
        /// Fills each rectangle, clipped to the image, with color. SingleFrame covers one frame
        /// (index -1 meaning frame 0), MultiFrame covers every frame, and any other style covers
        /// none. Edits go into the Value buffer, which for encapsulated data is the decoded copy,
        /// and are stored back through the Value setter.
        /// </summary>
        public void ClearAreas(List<Erase> eraseAreas, ushort color)
        {
            byte[] colorbytes = BitConverter.GetBytes(color);
            byte[] bytes = Value;
            foreach (var area in eraseAreas)
            {
                int firstFrame = 0;
                int lastFrame = 0;
                switch (area.EraseStyle)
                {
                    case Erase.Style.SingleFrame:
                        firstFrame = area.multiFrameIndex == -1 ? 0 : area.multiFrameIndex;
                        lastFrame = firstFrame + 1;
                        break;
                    case Erase.Style.MultiFrame:
                        firstFrame = 0;
                        lastFrame = numberOfFrames;
                        break;
                }
                for (int frame = firstFrame; frame < lastFrame; frame++)
                {
                    for (int y = Math.Max(area.area.Top, 0); y < area.area.Bottom && y < size.Height; y++)
                    {
                        // The byte offset is (frame*W*H + y*W + x)*bytesPerPixel, so in a 10x10
                        // image at 2 bytes, frame 1, y 2, x 3 starts at 246. On a little-endian
                        // host, colour 0x1234 writes 34 12 per 16-bit sample and 34 in every byte
                        // for 8-bit samples.
                        for (int x = Math.Max(area.area.Left, 0); x < area.area.Right && x < size.Width; x++)
                        {
                            // One byte per 8-bit sample, the two bytes of the colour per 16-bit one.
                            for (int b = 0; b < bytesPerPixel; b++)
                                bytes[(frame * size.Width * size.Height + y * size.Width + x) * bytesPerPixel + b] = colorbytes[bytesPerPixel % 2 == 0 ? b % 2 : 0];
                        }
                    }
                }
            }
            Value = bytes;
        }

        /// <summary>
        /// Picks the element type from the data set's transfer syntax: JPEG2000LosslessOnly gets
        /// the JPEG 2000 decoder, every other compressed syntax the JPEG Lossless one, and
        /// uncompressed syntaxes the native class. The overload below makes the same choice for
        /// built elements.
        /// </summary>
        public static PixelDataElement Create(byte[] file, ref int position, DataSet dataSet)
        {
            PixelDataElement dataElement;
            if (TransferSyntax.IsCompressed(dataSet.TransferSyntax))
            {
                if (dataSet.TransferSyntax == TransferSyntax.JPEG2000LosslessOnly)
                {
                    dataElement = new JPEG2000DataElement(file, ref position, dataSet);
                }
                else
                {
                    dataElement = new JPEGLosslessDataElement(file, ref position, dataSet);
                }
            }
            else
            {
                dataElement = new PixelDataElement(file, ref position, dataSet);
            }
            return dataElement;
        }
        public static PixelDataElement Create(Tag.Identifier tag, byte[] value, DataSet dataSet)
        {
            PixelDataElement dataElement;
            if (TransferSyntax.IsCompressed(dataSet.TransferSyntax))
            {
                if (dataSet.TransferSyntax == TransferSyntax.JPEG2000LosslessOnly)
                {
                    dataElement = new JPEG2000DataElement(tag, value, dataSet);
                }
                else
                {
                    dataElement = new JPEGLosslessDataElement(tag, value, dataSet);
                }
            }
            else
            {
                dataElement = new PixelDataElement(tag, value, dataSet);
            }
            return dataElement;
        }
        /// <summary>
        /// Holds encapsulated pixel data. _value keeps the fragment items as read until the first
        /// Value read decodes them all and replaces _value with native pixels.
        /// </summary>
        public abstract class EncapsulatedDataElement : PixelDataElement
        {
            private bool _compressed = true;
            public override bool Compressed { get { return true; } }
            public override byte[] Value
            {
                get
                {
                    if (_compressed)
                    {
                        // The offset table item's 4-byte tag is skipped and its length read. Its
                        // entries are then stepped over, after their count is checked against the
                        // remaining bytes.
                        int position = 4;
                        uint offsetLength = BitConverter.ToUInt32(_value, position) / 4;
                        position += 4;
                        if ((long)offsetLength > ((long)_value.Length - position) / 4)
                        {
                            throw new DicomException("An offset table length exceeds the remaining data.");
                        }
                        uint[] offsets = new uint[offsetLength];
                        for (int i = 0; i < offsets.Length; i++)
                        {
                            offsets[i] = BitConverter.ToUInt32(_value, position);
                            position += 4;
                        }
                        int decompressedBytesTotal = 0;

                        byte[] data = new byte[size.Width * size.Height * bytesPerPixel * numberOfFrames];
                        // Each remaining item is a 4-byte tag, a 4-byte length and a fragment, and
                        // the decoded bytes are appended in order. The reading constructor ends
                        // the value before the delimiter, so the loop stops after the last
                        // fragment. The decoded total must fit the buffer sized for all frames.
                        while (position < _value.Length)
                        {
                            position += 4;
                            uint fragmentLength = BitConverter.ToUInt32(_value, position);
                            position += 4;
                            if ((long)fragmentLength > (long)_value.Length - position)
                            {
                                throw new DicomException("A fragment length exceeds the remaining data.");
                            }
                            byte[] compressedBytes = new byte[fragmentLength];
                            Buffer.BlockCopy(_value, position, compressedBytes, 0, compressedBytes.Length);
                            position += compressedBytes.Length;

                            compressedBytes = Decode(compressedBytes);
                            Buffer.BlockCopy(compressedBytes, 0, data, decompressedBytesTotal, compressedBytes.Length);
                            decompressedBytesTotal += compressedBytes.Length;
                        }
                        // The decoded data is native: of defined length, and OW for 16-bit samples.
                        _compressed = false;
                        _undefinedLength = false;
                        if (bytesPerPixel % 2 == 0)
                        {
                            VR = (ushort)RENTAREX.VR.OW;
                        }
                        // Stored through the base setter, which pads odd lengths; with _compressed
                        // false, later reads return it directly.
                        base.Value = data;
                    }
                    return _value;
                }
            }
            /// <summary>
            /// Takes one compressed fragment and returns its decoded bytes in the layout
            /// ToLittleEndian builds.
            /// </summary>
            protected abstract byte[] Decode(byte[] bytes);

            /// <summary>
            /// Decoded samples as little-endian bytes, bytesPerPixel to a sample, the layout of
            /// uncompressed pixel data.
            /// </summary>
            protected byte[] ToLittleEndian(int[] words)
            {
                // Byte i is byte i % bytesPerPixel of sample i / bytesPerPixel, low byte first, so
                // at 2 bytes per pixel the samples {0x1234, 0x0056} become 34 12 56 00.
                byte[] littleEndianBytes = new byte[words.Length * bytesPerPixel];
                for (int i = 0; i < littleEndianBytes.Length; i++)
                {
                    littleEndianBytes[i] = (byte)(words[i / bytesPerPixel] >> (8 * (i % bytesPerPixel)));
                }

                return littleEndianBytes;
            }

            public EncapsulatedDataElement(byte[] file, ref int position, DataSet dataSet) : base(file, ref position, dataSet)
            { }
            public EncapsulatedDataElement(Tag.Identifier tag, byte[] value, DataSet dataSet, ushort vr = 0) : base(tag, value, dataSet, vr)
            { }
        }
        public class JPEGLosslessDataElement : EncapsulatedDataElement
        {
            public JPEGLosslessDataElement(byte[] file, ref int position, DataSet dataSet) : base(file, ref position, dataSet)
            { }
            public JPEGLosslessDataElement(Tag.Identifier tag, byte[] value, DataSet dataSet, ushort vr = 0) : base(tag, value, dataSet, vr)
            { }
            protected override byte[] Decode(byte[] bytes)
            {
                JPEGLossless.JPEGLosslessDecoder decoder = new JPEGLosslessDecoder(bytes);
                // The decoder returns one sample array per component; only the first is kept.
                int[][] words = decoder.decode();

                return ToLittleEndian(words[0]);
            }
        }
        public class JPEG2000DataElement : EncapsulatedDataElement
        {
            public JPEG2000DataElement(byte[] file, ref int position, DataSet dataSet) : base(file, ref position, dataSet)
            { }
            public JPEG2000DataElement(Tag.Identifier tag, byte[] value, DataSet dataSet, ushort vr = 0) : base(tag, value, dataSet, vr)
            { }
            /// <summary>
            /// Decodes one JPEG 2000 codestream fragment through the managed OpenJPEG port into
            /// little-endian samples of component 0, as JPEGLosslessDataElement gives.
            /// </summary>
            protected override byte[] Decode(byte[] bytes)
            {
                OpenJpeg.CompressionInfo decompressor = new OpenJpeg.CompressionInfo(true, OpenJpeg.CodecFormat.Jpeg2K);
                OpenJpeg.CIO input = decompressor.OpenCIO(new System.IO.MemoryStream(bytes), true);
                // The steps short-circuit, so the first failing stage throws and the later stages
                // do not run.
                if (!decompressor.SetupDecoder(input, new OpenJpeg.DecompressionParameters()) || !decompressor.ReadHeader(out OpenJpeg.JPXImage image) || !decompressor.Decode(image) || !decompressor.EndDecompress())
                {
                    throw new DicomException("A JPEG 2000 fragment could not be decoded.");
                }
                return ToLittleEndian(image.Components[0].Data);
            }
        }
    }
}
