/*
 * Holds the data elements of a DICOM data set, keyed by tag, and tracks the transfer syntax that
 * decides byte order and VR encoding. Parse reads elements one after another from a byte array,
 * and each one goes through Add. Add makes this set the element's owner and switches
 * TransferSyntax when the transfer syntax UID element arrives. Lookups check the top level and
 * nested sequences. Anonymize rebuilds the set through a map of per-tag actions.
 */
using RENTAREX.DataElements;
using RENTAREX.Extensions;
using static RENTAREX.Deidentification;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RENTAREX
{
    public class DataSet : Dictionary<Tag.Identifier, DataElement>
    {
        public virtual string TransferSyntax { get; protected set; } = RENTAREX.TransferSyntax.ImplicitVR_LittleEndian;
        /// <summary>
        /// True only when the transfer syntax string begins with the explicit-VR big-endian UID.
        /// </summary>
        public virtual bool BigEndian { get { return TransferSyntax.IndexOf(RENTAREX.TransferSyntax.ExplicitVR_BigEndian) == 0; } }
        /// <summary>
        /// The length limit of 18 rejects longer syntax strings that merely start with the
        /// implicit-VR little-endian UID.
        /// </summary>
        public virtual bool ImplicitVR { get { return TransferSyntax.IndexOf(RENTAREX.TransferSyntax.ImplicitVR_LittleEndian) == 0 && TransferSyntax.Length <= 18; } }
        /// <summary>
        /// Sum of each element's own DataElementLength; 0 for an empty set.
        /// </summary>
        public int DataElementLength
        {
            get
            {
                int l = 0;
                foreach (var x in this.Values)
                    l += x.DataElementLength;
                return l;
            }
        }

        public byte[] RawDataElements
        {
            get
            {
                var list = new List<byte>();
                foreach (var de in this.Values)
                    list.Add(de.RawDataElement);
                return list.ToArray();
            }
        }
        /// <summary>
        /// An empty set is invalid. Otherwise every tag in DICOM_File.RequiredTags must be a key,
        /// and the loop stops at the first one missing.
        /// </summary>
        public bool IsValid
        {
            get
            {
                bool valid = true;
                if (this != null && this.Count > 0)
                {
                    foreach (var t in DICOM_File.RequiredTags)
                    {
                        if (!this.ContainsKey(t))
                        {
                            valid = false;
                            break;
                        }
                    }
                }
                else
                    valid = false;
                return valid;
            }
        }

        /// <summary>
        /// Same check as IsValid, but collects every absent required tag instead of stopping. An
        /// empty set reports all of them.
        /// </summary>
        public Tag.Identifier[] MissingTags { get
            {
                var missing = new List<Tag.Identifier>();
                foreach (var t in DICOM_File.RequiredTags)
                {
                    if (!this.ContainsKey(t))
                    {
                        missing.Add(t);
                    }
                }
                return missing.ToArray();
            } }

        public DataSet(string transferSyntax = RENTAREX.TransferSyntax.ImplicitVR_LittleEndian)
        {
            this.TransferSyntax = transferSyntax;
        }

        /// <summary>
        /// Elements are added as they are parsed, so a transfer syntax UID element changes
        /// TransferSyntax for the elements after it. ParseAt advances position by ref and receives
        /// this set.
        /// </summary>
        public void Parse(byte[] data)
        {
            int position = 0;
            try
            {
                while (position < data.Length)
                    this.Add(DataElement.ParseAt(data, ref position, this));
            }
            catch (Exception e)
            {
                // The diagnostics go into the exception's Data. The exception is rethrown only
                // when required tags are missing; otherwise it is swallowed and the elements
                // parsed so far are kept.
                e.Data.Add("DataSet IsValid", IsValid);
                e.Data.Add("Pointer Position", position);
                e.Data.Add("Unread Bytes", data.Length - position);
                if (!IsValid)
                {
                    e.Data.Add("Missing Tags", "[" + string.Join(", ", MissingTags) + "]");
                    throw;
                }
            }
        }
        /// <summary>
        /// A top-level match wins. Otherwise sequences are searched in enumeration order and the
        /// first nested hit is returned, or null when nothing matches.
        /// </summary>
        public DataElement GetElement(Tag.Identifier tag, int frame)
        {
            if (this.ContainsKey(tag))
                return this[tag];
            foreach (var x in this.Values)
                if (x.VR == (ushort)VR.SQ)
                {
                    var y = (x as SequenceDataElement).GetNestedElement(tag, frame);
                    if (y != null)
                        return y;
                }
            return null;
        }
        public bool SeekNestedDicomTag(Tag.Identifier tag, out DataElement found, int frame = 0)
        {
            foreach (var x in this.Values)
                if (x is SequenceDataElement)
                {
                    found = (x as SequenceDataElement).GetNestedElement(tag, frame);
                    if (found != null)
                        return true;
                }
            found = null;
            return false;
        }

        /// <summary>
        /// With the default frame of -1, only top-level keys are checked. With frame 0 or more,
        /// nested sequences are searched first and the top level is the fallback.
        /// </summary>
        public bool SeekDicomTag(Tag.Identifier tag, out DataElement found, int frame = -1)
        {
            if (frame > -1 && SeekNestedDicomTag(tag, out found, frame))
                return true;
            else if (this.ContainsKey(tag))
                return this.TryGetValue(tag, out found);

            found = null;
            return false;
        }

        public void Anonymize(Dictionary<Tag.Identifier, IAction> changeTag)
        {
            // The values are copied before Clear so the loop can re-add the kept elements to this
            // same dictionary.
            var tmp = this.Values.ToList();
            this.Clear();
            foreach (var de in tmp)
            {
                var isAllowed = true;
                // The action's return value decides whether the element stays. A sequence is only
                // recursed into when its own tag has no action.
                if (changeTag.ContainsKey(de.Tag))
                    isAllowed = changeTag[de.Tag].Anonymize(de);
                else if (de.VR == (ushort)VR.SQ)
                    (de as SequenceDataElement).Anonymize(changeTag);
                if (isAllowed)
                    this.Add(de);
            }
        }

        new public void Add(Tag.Identifier key, DataElement value)
        {
            // The owner is set before base.Add, so it is already set even when a duplicate key
            // throws.
            value.dataSet = this;
            try
            {
                base.Add(key, value);
            }
            catch (ArgumentException e)
            {
                // The duplicate key is attached to the ArgumentException before it is rethrown.
                e.Data.Add("Key", key);
                throw;
            }
            // Runs only after a successful insert, so a duplicate transfer syntax element leaves
            // TransferSyntax unchanged.
            if (value.Tag == Tag.Identifier.TransferSyntaxUID)
                this.TransferSyntax = (value as ValueDataElement).GetString();
        }

        public void Add(DataElement dataElement)
        {
            Add(dataElement.Tag, dataElement);
        }
    }
}
