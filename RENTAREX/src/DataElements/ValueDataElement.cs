using System;
using System.Linq;
using System.Collections.Generic;
using RENTAREX.Extensions;

namespace RENTAREX.DataElements
{
    public class ValueDataElement : DataElement
    {
        public ValueDataElement(Tag.Identifier tag, byte[] value, DataSet dataSet, ushort vr = 0) : base(tag, value, dataSet, vr) { }

        public ValueDataElement(byte[] file, ref int position, DataSet dataSet) : base(file, ref position, dataSet, true) { }

        /// <summary>
        /// Returns the data as a single string joined by the default separator
        /// </summary>
        public string GetString() => string.Join("\\", GetStrings());
        
        /// <summary>
        /// Returns the data as an array of string object with either the default separator or a provided alternative
        /// </summary>
        public string[] GetStrings(char separator = '\\')
        {
            // Text values are trimmed of padding before any splitting or numeric parsing.
            string data = Value.CreateString().Trim(trim_chars);
            if(data != null)
            {
                // Some string objects must be converted to strings based off of their base type
                switch((VR)VR)
                {
                    case RENTAREX.VR.US:
                    case RENTAREX.VR.UL:
                    case RENTAREX.VR.SL:
                    case RENTAREX.VR.SS:
                    case RENTAREX.VR.IS:
                        // Numeric VRs are formatted from their parsed values, so binary integers
                        // come back as decimal text rather than raw bytes.
                        return Array.ConvertAll(GetInts(separator), x => x.ToString());
                    case RENTAREX.VR.FD:
                    case RENTAREX.VR.FL:
                    case RENTAREX.VR.DS:
                        return Array.ConvertAll(GetFloats(separator), x => x.ToString());
                    case RENTAREX.VR.AT:
                        // AT values are rendered from tag pairs rather than the raw bytes.
                        return GetAttributes().CreateStrings();
                    default:
                        return data.Split(separator);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first integer present in value. A default value can be returned if the element is null or not parsable.
        /// </summary>
        public int GetInt(int @default = -1, char separator = '\\')
        {
            int result = @default;
            byte[] value = Value;
            switch((VR)VR)
            {
                // IS is decimal text; only the first of the backslash-separated numbers is
                // returned.
                case RENTAREX.VR.IS:
                    string[] int_strings = GetStrings(separator);
                    if(int_strings.Length > 0)
                        result = int.Parse(int_strings[0].Trim());
                    break;
                case RENTAREX.VR.UL:
                case RENTAREX.VR.SL:
                    if(value.Length == 4)
                        switch((VR)VR)
                        {
                            case RENTAREX.VR.UL:
                                // UL values above int.MaxValue wrap to negative when cast to int.
                                result = (int)BitConverter.ToUInt32(value, 0);
                                break;
                            case RENTAREX.VR.SL:
                                result = BitConverter.ToInt32(value, 0);
                                break;
                        }
                    break;
                case RENTAREX.VR.US:
                case RENTAREX.VR.SS:
                    if(value.Length == 2)
                        switch((VR)VR)
                        {
                            case RENTAREX.VR.US:
                                result = BitConverter.ToUInt16(value, 0);
                                break;
                            case RENTAREX.VR.SS:
                                result = BitConverter.ToInt16(value, 0);
                                break;
                        }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns all integers present in value. An empty array will be returned if the element is null or not parsable.
        /// </summary>
        public int[] GetInts(char separator = '\\')
        {
            List<int> result = new List<int>();
            byte[] value = Value;
            switch((VR)VR) {
                case RENTAREX.VR.IS:
                    // Every IS entry must parse as an integer; an empty entry between separators
                    // throws.
                    if(Value.Length > 0) return Array.ConvertAll(Value.CreateString().Split(separator), x => int.Parse(x.Trim()));
                    else return new int[] { };
                case RENTAREX.VR.UL:
                case RENTAREX.VR.SL:
                    if(value.Length % 4 != 0)
                        break;
                    switch((VR)VR) {
                        case RENTAREX.VR.UL:
                            // BitConverter uses the machine's byte order; no endian swap is
                            // applied here.
                            for(int i = 0; i < value.Length; i += 4)
                                result.Add((int)BitConverter.ToUInt32(value, i));
                            break;
                        case RENTAREX.VR.SL:
                            for(int i = 0; i < value.Length; i += 4)
                                result.Add(BitConverter.ToInt32(value, i));
                            break;
                    }
                    break;
                case RENTAREX.VR.US:
                case RENTAREX.VR.SS:
                    if(value.Length % 2 != 0)
                        break;
                    switch((VR)VR) {
                        case RENTAREX.VR.US:
                            for(int i = 0; i < value.Length; i += 2)
                                result.Add(BitConverter.ToUInt16(value, i));
                            break;
                        case RENTAREX.VR.SS:
                            for(int i = 0; i < value.Length; i += 2)
                                result.Add(BitConverter.ToInt16(value, i));
                            break;
                    }
                    break;
            }
            return result.ToArray();
        }

        /// <summary>
        /// Returns the first float present in the data set. A default value will be returned if the element is empty or not parsable.
        /// </summary>
        public double GetFloat(float @default = -1, char separator = '\\')
        {
            double result = @default;
            byte[] value = Value;
            if(value != null && value.Length > 0) {
                switch((VR)VR) {
                    case RENTAREX.VR.DS:
                        string[] floats = Value.CreateString().Split(separator);
                        string input = floats[0].Trim();
                        // An empty first DS entry counts as zero, not the default.
                        if (input.Length == 0) result = 0;
                        else result = double.Parse(input, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case RENTAREX.VR.FD:
                        if(value.Length == 8) result = BitConverter.ToDouble(value, 0);
                        break;
                    case RENTAREX.VR.FL:
                        if(value.Length == 4) result = BitConverter.ToSingle(value, 0);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns an array of floats present in the data set. An empty array will be returned if the element is empty or not parsable.
        /// </summary>
        public double[] GetFloats(char separator = '\\')
        {
            List<double> result = new List<double>();
            byte[] value = Value;
            if(value != null && value.Length > 0) {
                switch((VR)VR) {
                    case RENTAREX.VR.DS:
                        foreach(string s in Value.CreateString().Split(separator)) {
                            string input = s.Trim();
                            // Blank entries between separators become zeros so the array keeps one
                            // entry per position.
                            if (input.Length == 0) result.Add(0);
                            else result.Add(double.Parse(input, System.Globalization.CultureInfo.InvariantCulture));
                        }
                        break;
                    case RENTAREX.VR.FD:
                        if(value.Length % 8 == 0)
                            for(int i = 0; i < value.Length; i += 8)
                                result.Add(BitConverter.ToDouble(value, i));
                        break;
                    case RENTAREX.VR.FL:
                        if(value.Length % 4 == 0)
                            for(int i = 0; i < value.Length; i += 4)
                                result.Add(BitConverter.ToSingle(value, i));
                        break;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Returns the first attribute found in value as a Tuple of ushorts. A null value will be returned if the element is empty or invalid.
        /// </summary>
        public Tuple<ushort, ushort> GetAttribute()
        {
            Tuple<ushort, ushort> result = null;
            byte[] value = Value;
            if(value != null && value.Length > 0 && value.Length % 4 == 0 && VR == (int)RENTAREX.VR.AT)
                result = new Tuple<ushort, ushort>(BitConverter.ToUInt16(value, 0), BitConverter.ToUInt16(value, 2));
            return result;
        }

        /// <summary>
        /// Returns an array of attributes found in value as a Tuple of ushort to ushort. An empty array will be returned if the element is empty or invalid.
        /// </summary>
        public Tuple<ushort, ushort>[] GetAttributes()
        {
            List<Tuple<ushort, ushort>> result = new List<Tuple<ushort, ushort>>();
            byte[] value = Value;
            if(value != null && value.Length % 4 == 0 && VR == (int)RENTAREX.VR.AT)
                for(int i = 0; i < value.Length; i += 4)
                    result.Add(new Tuple<ushort, ushort>(BitConverter.ToUInt16(Value, i), BitConverter.ToUInt16(Value, i + 2)));
            return result.ToArray();
        }
    }
}
