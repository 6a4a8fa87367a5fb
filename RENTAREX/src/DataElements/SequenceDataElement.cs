/*
 * Parses a sequence element's value into a list of items, each a nested data set of elements, and
 * rebuilds the same layout when encoding. The constructor walks item headers until the declared
 * length or an end-of-sequence tag. It hands every element inside an item to DataElement.ParseAt,
 * so nested sequences come back through this class. Items take their byte order and transfer
 * syntax from the enclosing data set, and GetNestedElement and Anonymize descend through the items
 * in list order.
 */
using System;
using System.Collections.Generic;
using RENTAREX.Extensions;
using static RENTAREX.Deidentification;

namespace RENTAREX.DataElements
{
    public class SequenceDataElement : DataElement
    {
        public List<Sequence> Sequences;

        /// <summary>
        /// When Value is null the length is found by re-encoding every item through rawValue, so it
        /// always reflects the current item contents.
        /// </summary>
        public override int ValueLength => Value?.Length ?? rawValue.Length;

        /// <summary>
        /// Builds the value by appending each item's full encoding, header and any delimiter
        /// included, in list order.
        /// </summary>
        public override byte[] rawValue
        {
            get
            {
                List<byte> data = new List<byte>();
                foreach(Sequence sequence in Sequences)
                    data.Add(sequence.RawDataElements);
                return data.ToArray();
            }
        }

        public SequenceDataElement(byte[] file, ref int position, DataSet dataSet) : base(file, ref position, dataSet, false)
        {
            Sequences = new List<Sequence>();
            bool sequenceDelimiter = false;
            // vl is declared first so ReadValueLength has run before _undefinedLength is tested;
            // the sum is taken in ulong so a huge length cannot wrap, e.g. position 100, vl 50 and
            // file length 120 clamp endPos to 120.
            UInt32
                vl = ReadValueLength(file, ref position),
                endPos = _undefinedLength || (ulong)position + vl > (ulong)file.Length ? (uint)file.Length : (uint)position + vl;
            while(position < endPos && !sequenceDelimiter)
                switch(BitConverter.ToUInt32(file, position).InterpretTag(_bigEndian))
                {
                    case RENTAREX.Tag.Sequence.Item:
                        // An item header is a 4-byte tag followed by a 4-byte length, so eight
                        // bytes must remain before it is read.
                        if((long)position + 8 > file.Length)
                            throw new Exception("Encountered an item header that extends past the end of the data while parsing a sequence.");
                        position += 4;
                        UInt32
                            length = BitConverter.ToUInt32(file, position);
                        if(_bigEndian)
                            length = length.EndianReverse();
                        position += 4;
                        // An undefined-length item is bounded only by the file end and stops at
                        // its delimiter; a defined length is clamped to the file the same way as
                        // endPos.
                        UInt32
                            itemEnd = length == RENTAREX.Tag.Sequence.UndefinedLength || (ulong)position + length > (ulong)file.Length ? (UInt32)file.Length : (UInt32)position + length;
                        Sequences.Add(new Sequence(length == RENTAREX.Tag.Sequence.UndefinedLength, this));
                        Sequence sequence = Sequences[Sequences.Count - 1];
                        while((length == RENTAREX.Tag.Sequence.UndefinedLength || position < itemEnd) && position < file.Length)
                        { // Sequences with a length of '0xFFFFFFFF' have a sentinal for their end
                            // The delimiter's 8 bytes, tag plus length, are skipped so the next
                            // pass starts at the following item or end tag.
                            if(length == RENTAREX.Tag.Sequence.UndefinedLength && BitConverter.ToUInt32(file, position).InterpretTag(_bigEndian) == RENTAREX.Tag.Sequence.ItemDelimiter)
                            {
                                position += 8;
                                break;
                            }
                            // Each element is parsed with the item as its data set, so it picks up
                            // the item's byte order and VR settings.
                            sequence.Add(DataElement.ParseAt(file, ref position, sequence));
                        }
                        break;
                    case RENTAREX.Tag.Sequence.EndOfSequence: // Sequence Delimiter Tag
                        sequenceDelimiter = true;
                        // Skips the delimiter tag and its length field; the flag ends the loop
                        // even if endPos has not been reached.
                        position += 8;
                        break;
                    // Anything other than an item or end tag at item level aborts the whole parse.
                    default:
                        throw new Exception("Encountered an unexpected tag found while parsing a sequence.");
                }
        }

        /// <summary>
        /// Looks first in the item at index frame; failing that, scans every item's elements in
        /// order, searching inside a nested sequence before checking that element's own tag.
        /// Returns the first match or null.
        /// </summary>
        public DataElement GetNestedElement(Tag.Identifier tag, int frame = 0)
        {
            DataElement result = null;
            if(frame < Sequences.Count)
                result = Sequences[frame].GetElement(tag, frame);
            if(result == null)
                foreach(var seq in Sequences)
                    foreach(DataElement element in seq.Values) {
                        if(element.VR == (ushort)RENTAREX.VR.SQ) {
                            result = ((SequenceDataElement)element).GetNestedElement(tag, frame);
                            if(result != null) return result;
                        }
                        if(element.Tag == tag) return element;
                    }
            return result;
        }

        public void Anonymize(Dictionary<Tag.Identifier, IAction> changeTag)
        {
            foreach(var sequence in Sequences)
                sequence.Anonymize(changeTag);
        }

        /// <summary>
        /// One item of the sequence. Its byte order, VR mode and transfer syntax follow the
        /// enclosing element's data set rather than the syntax given to the base constructor, and
        /// an item under a UN element is always read as implicit VR.
        /// </summary>
        public class Sequence : DataSet
        {
            readonly DataElement dataElement;
            bool _undefinedLength = false;

            public override bool BigEndian => dataElement.dataSet.BigEndian;

            public override bool ImplicitVR => dataElement.dataSet.ImplicitVR || dataElement.VR == (ushort)RENTAREX.VR.UN;

            public override string TransferSyntax => dataElement.dataSet.TransferSyntax;

            /// <summary>
            /// Encodes the item as tag, length and contents. An undefined-length item writes the
            /// undefined marker in place of its size and ends with an item delimiter tag and a zero
            /// length, matching what the constructor's parser stops on.
            /// </summary>
            public byte[] RawDataElements {
                get {
                    List<byte> data = new List<byte>();
                    data.Add(BitConverter.GetBytes(dataElement.BigEndian ? RENTAREX.Tag.Sequence.Item.EndianReverseWords() : RENTAREX.Tag.Sequence.Item));
                    if(_undefinedLength)
                        data.Add(BitConverter.GetBytes(RENTAREX.Tag.Sequence.UndefinedLength));
                    else
                        data.Add(BitConverter.GetBytes(dataElement.BigEndian ? ((uint)DataElementLength).EndianReverse() : (uint)DataElementLength));
                    data.Add(base.RawDataElements);
                    if(_undefinedLength) {
                        data.Add(BitConverter.GetBytes(dataElement.BigEndian ? RENTAREX.Tag.Sequence.ItemDelimiter.EndianReverseWords() : RENTAREX.Tag.Sequence.ItemDelimiter));
                        data.Add(new byte[4]); // Length is zero bytes
                    }
                    return data.ToArray();
                }
            }

            public Sequence(bool undefinedLength, DataElement dataElement) : base(RENTAREX.TransferSyntax.ImplicitVR_LittleEndian)
            {
                this.dataElement = dataElement;
                _undefinedLength = undefinedLength;
            }
        }
    }
}
