/*
 * Defines de-identification actions applied per data element through IAction.Anonymize, which
 * returns a bool. D and Z write a replacement value and return true, while X returns false without
 * touching the element. D and Z also implement ICreateable: they report whether they were marked
 * required and whether Anonymize has run on them, and they can build a new element for their tag.
 */
using System;
using System.IO;
using RENTAREX.DataElements;

namespace RENTAREX
{
    public static class Deidentification
    {
        /// <summary>
        /// Lets a caller see whether an action was flagged required and whether it has been
        /// applied, and create a new element for its tag.
        /// </summary>
        public interface ICreateable
        {
            bool Required { get; }
            bool Encountered { get; }
            DataElement CreateElement(DataSet dataSet);
        }

        public class D : IAction, ICreateable // adds or replaces a tag with a value
        {
            readonly bool _required;
            bool _encountered;

            /// <summary>
            /// Implemented explicitly, so these flags are reachable only through an ICreateable
            /// reference.
            /// </summary>
            bool ICreateable.Required => _required;
            bool ICreateable.Encountered => _encountered;


            readonly Tag.Identifier tag;
            readonly byte[] value;

            public D(Tag.Identifier tag, byte[] value, bool required = false)
            {
                this.tag = tag;
                // An empty replacement is rejected with ArgumentException; Z covers the empty
                // case.
                if(value.Length == 0)
                    throw new ArgumentException();
                this.value = value;
                this._required = required;
            }

            public bool Anonymize(DataElement element)
            {
                element.Value = value;
                _encountered = true;
                return true;
            }
            /// <summary>
            /// Pixel Data goes through PixelDataElement.Create; every other tag becomes a
            /// ValueDataElement with its VR argument left at 0.
            /// </summary>
            public DataElement CreateElement(DataSet dataSet)
            {
                DataElement element;
                if(tag == Tag.Identifier.PixelData)
                    element = PixelDataElement.Create(tag, value, dataSet);
                else
                    element = new ValueDataElement(tag, value, dataSet);
                return element;
            }
        }

        public class Z : IAction, ICreateable // empties a value
        {
            readonly bool _required;
            bool _encountered;

            bool ICreateable.Required => _required;
            bool ICreateable.Encountered => _encountered;

            readonly Tag.Identifier tag;
            readonly byte[] value;

            public Z(Tag.Identifier tag, byte[] value = null, bool required = false)
            {
                this.tag = tag;
                // A null value becomes an empty array, so Anonymize and CreateElement never pass
                // null on.
                this.value = value == null ? new byte[] { } : value;
                this._required = required;
            }

            public bool Anonymize(DataElement element)
            {
                element.Value = value;
                _encountered = true;
                return true;
            }
            public DataElement CreateElement(DataSet dataSet)
            {
                DataElement element;
                if(tag == Tag.Identifier.PixelData)
                    element = PixelDataElement.Create(tag, value, dataSet);
                else
                    element = new ValueDataElement(tag, value, dataSet);
                return element;
            }
        }

        public class X : IAction
        { // deletes tag
            /// <summary>
            /// Leaves the element unchanged; returning false is the only way X differs from D and
            /// Z.
            /// </summary>
            public bool Anonymize(DataElement element)
            {
                return false;
            }
        }

        public interface IAction // Main interface for all deidentification actions
        {
            bool Anonymize(DataElement element);
        }
    }
}
