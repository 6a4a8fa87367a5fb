/*
 * Wraps one DICOM file on disk. The constructor parses it once, or takes a data set already
 * parsed, to cache header values such as size, frame count, slice position and orientation; image
 * reads later parse FilePath again on every call. GetImageData chains GetDimensions,
 * GetRawPixelData and GetWindow to give, per frame, a size, a display window and one ushort per
 * pixel. Erase records clipped rectangles in erasedAreas and undoStack, and the Anonymize methods
 * apply them to the pixel data while they rewrite tags. Anonymize and ExtractFrameFile both write
 * the preamble, then every element sorted by group and element, into a buffer sized exactly.
 * Serialization carries only FilePath.
 */
using RENTAREX.DataElements;
using static RENTAREX.Deidentification;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace RENTAREX
{
    /// <summary>
    /// Only FilePath goes through serialization (see GetObjectData and the SerializationInfo
    /// constructor), so a deserialized object has none of the cached header values.
    /// </summary>
    [Serializable]
    public class DICOM_File : ICloneable, ISerializable
    {
        public static readonly Tag.Identifier[] RequiredTags = { Tag.Identifier.PixelData, Tag.Identifier.SeriesInstanceUID, Tag.Identifier.StudyInstanceUID };

        public enum BirthdateAnonymization
        {
            Full,
            KeepBirthYear,
            None
        }

        /// <summary>
        /// Set only in the path-and-data-set constructor, from the presence of the PixelData tag.
        /// It is false when parsing failed or when the object was deserialized, and both
        /// GetImageData overloads then return no image.
        /// </summary>
        public readonly bool HasPixelData;
        /// <summary>
        /// Null unless the file has both pixel data and ImageOrientationPatient; holds whatever
        /// GetFloats returns for that tag.
        /// </summary>
        public readonly double[] Orientation;
        /// <summary>
        /// Taken from InstanceNumber, and only for files with pixel data; -1 means not found.
        /// </summary>
        public int SliceNumber { get; private set; } = -1;
        /// <summary>
        /// Set even when parsing failed, because every image read and ExtractFrameFile loads the
        /// file again from this path.
        /// </summary>
        public string FilePath { get; private set; }
        /// <summary>
        /// Keeps the leading separator, because Remove starts at the index of the separator itself.
        /// A path with no separator gives LastIndexOf of -1 and Remove throws.
        /// </summary>
        public string FileName => FilePath.Remove(0, FilePath.LastIndexOf(Path.DirectorySeparatorChar));
        /// <summary>
        /// May be null. GetWindow then takes inversion from the file's own tag, and Erase's
        /// notification at its end is skipped.
        /// </summary>
        public Series Series { get; private set; }
        /// <summary>
        /// -1 is the marker for an absent NumberOfFrames tag: it stores one frame and clears
        /// MultiFrame. Only more than one frame sets MultiFrame, which GetWindow then uses to
        /// pick per-frame values.
        /// </summary>
        public int NumberOfFrames { get { return _numberOfFrames; } private set { if (value == -1) { _numberOfFrames = 1; MultiFrame = false; } else { _numberOfFrames = value; MultiFrame = value > 1; } } }
        public bool MultiFrame { get; private set; }

        /// <summary>
        /// Starts at 1, so a file without the NumberOfFrames tag, or without pixel data, counts as
        /// a single frame.
        /// </summary>
        int _numberOfFrames = 1;
        /// <summary>
        /// -1 marks a value that was absent, or not read because the file has no pixel data.
        /// </summary>
        public readonly double SliceLocation = -1;
        public readonly double SliceThickness = -1;
        /// <summary>
        /// Cached Columns and Rows, used only by Erase to clip rectangles; both stay -1 when the
        /// tags are missing. GetDimensions reads its own values from the data set it is given.
        /// </summary>
        readonly int width = -1;
        readonly int height = -1;

        /// <summary>
        /// Every rectangle kept here is cleared from the pixel data by Anonymize(byte[], DataSet,
        /// Dictionary, bool). A multi-frame erase adds the same Erase object to the list of every
        /// file in the series.
        /// </summary>
        public List<Erase> erasedAreas = new List<Erase>();
        /// <summary>
        /// Erase adds to this list in the same call that adds to erasedAreas, so the two lists grow
        /// together with the same objects.
        /// </summary>
        public List<IUndoable> undoStack = new List<IUndoable>();

        /// <summary>
        /// When no data set is given, the file is parsed here and any exception is swallowed, so a
        /// file that cannot be read still yields an object, with its header fields at their
        /// defaults. Only files with pixel data have their header values read.
        /// </summary>
        public DICOM_File(string filePath, DataSet dataSet = null, Series series = null)
        {
            if (dataSet == null)
            {
                try
                {
                    // If DataSet.Parse throws partway, dataSet can already hold the partly filled
                    // set, because Parse(byte[]) assigns the out parameter before it parses. That
                    // partial set is still used below.
                    Parse(filePath, out dataSet, out _);
                }
                catch (Exception)
                { }
            }

            // Each tag is read only if present. A missing tag leaves the field initializer's
            // value, for example -1 for the slice location.
            if (dataSet != null)
            {
                HasPixelData = dataSet.ContainsKey(Tag.Identifier.PixelData);
                if (HasPixelData)
                {
                    if (dataSet.ContainsKey(Tag.Identifier.Columns))
                    {
                        width = (dataSet[Tag.Identifier.Columns] as ValueDataElement).GetInt();
                    }
                    if (dataSet.ContainsKey(Tag.Identifier.Rows))
                    {
                        height = (dataSet[Tag.Identifier.Rows] as ValueDataElement).GetInt();
                    }
                    if (dataSet.ContainsKey(Tag.Identifier.InstanceNumber))
                    {
                        SliceNumber = (dataSet[Tag.Identifier.InstanceNumber] as ValueDataElement).GetInt();
                    }
                    if (dataSet.ContainsKey(Tag.Identifier.NumberOfFrames))
                    {
                        NumberOfFrames = (dataSet[Tag.Identifier.NumberOfFrames] as ValueDataElement).GetInt();
                    }
                    if (dataSet.ContainsKey(Tag.Identifier.SliceLocation))
                    {
                        SliceLocation = (dataSet[Tag.Identifier.SliceLocation] as ValueDataElement).GetFloat();
                    }
                    if (dataSet.ContainsKey(Tag.Identifier.SliceThickness))
                    {
                        SliceThickness = (dataSet[Tag.Identifier.SliceThickness] as ValueDataElement).GetFloat();
                    }
                    if (dataSet.ContainsKey(Tag.Identifier.ImageOrientationPatient))
                    {
                        Orientation = (dataSet[Tag.Identifier.ImageOrientationPatient] as ValueDataElement).GetFloats();
                    }
                }
            }
            // Assigned whatever the parse gave, so FilePath and Series are always set.
            FilePath = filePath;
            Series = series;
        }

        /// <summary>
        /// Restores only FilePath. HasPixelData stays false, Orientation and Series stay null, and
        /// NumberOfFrames stays 1, so image reads on such an object return nothing until it is
        /// built again with the other constructor.
        /// </summary>
        public DICOM_File(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            FilePath = info.GetValue("FilePath", typeof(string)) as string;
        }

        /// <summary>
        /// Clips the rectangle to the cached width and height, then records it. When Columns or
        /// Rows was missing, width or height is -1, so clipping always gives a size of zero or less
        /// and nothing is recorded. Rectangles already inside the image are kept unchanged.
        /// </summary>
        public void Erase(Erase eraser)
        {
            // The area is replaced on the eraser itself, so the clipped rectangle is what is
            // stored in both lists.
            if (eraser.area.Left < 0 || eraser.area.Top < 0 || eraser.area.Right > width || eraser.area.Bottom > height)
            {
                // Left and Top are floored at zero. For example a rectangle at (-5, 10) gets its
                // corner at (0, 10).
                Point corner = new Point(Math.Max(eraser.area.Left, 0), Math.Max(eraser.area.Top, 0));
                // Right and Bottom are capped at width and height. For example Right 600 on a
                // 512-wide image gives a width of 512 minus the new X.
                Size size = new Size(Math.Min(eraser.area.Right, width) - corner.X, Math.Min(eraser.area.Bottom, height) - corner.Y);
                eraser.area = new Rectangle(corner, size);
            }
            // A rectangle left empty by clipping, for example one lying wholly to the right of the
            // image, is dropped without error.
            if (eraser.area.Width > 0 && eraser.area.Height > 0)
            {
                switch (eraser.EraseStyle)
                {
                    case RENTAREX.Erase.Style.SingleFrame:
                        erasedAreas.Add(eraser);
                        undoStack.Add(eraser);
                        break;
                    case RENTAREX.Erase.Style.MultiFrame:
                        // Each file listed in Series.Files receives the same eraser object, so
                        // each of them clears that rectangle when it is anonymized, and each gets
                        // its own undo entry.
                        foreach (DICOM_File df in Series.Files)
                        {
                            df.erasedAreas.Add(eraser);
                            df.undoStack.Add(eraser);
                        }
                        break;
                    default:
                        throw new Exception("Unknown Erase Style!");
                }
            }

            // Viewers are notified even when no rectangle was recorded.
            Series?.OnUpdateViewers?.Invoke();
        }

        /// <summary>
        /// Reads the whole file into memory, then splits it with the byte[] overload. A missing
        /// file throws; a file in an unrecognised format gives (null, null) rather than an
        /// exception.
        /// </summary>
        public static (byte[] preamble, byte[] buffer) OpenDicomFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new Exception("File does not exist.");
            }
            else
            {
                byte[] buffer = File.ReadAllBytes(filePath);
                return OpenDicomFile(buffer);
            }
        }

        /// <summary>
        /// The first branch matches the file layout with a 128-byte preamble followed by the
        /// four-byte "DICM" marker, read as one little-endian uint at offset 128. The returned
        /// preamble is 132 bytes: those 128 plus the marker. The buffer holds the rest, and must be
        /// at least 4 bytes longer than that prefix. For example a 1000-byte input gives a 132-byte
        /// preamble and an 868-byte buffer.
        /// </summary>
        public static (byte[] preamble, byte[] buffer) OpenDicomFile(byte[] buffer)
        {
            if (buffer.Length >= 136 && BitConverter.ToUInt32(buffer, 128) == (uint)Tag.Identifier.DICM)
            {
                byte[] preamble = new byte[132];
                Buffer.BlockCopy(buffer, 0, preamble, 0, preamble.Length);
                byte[] file = new byte[buffer.Length - preamble.Length];
                Buffer.BlockCopy(buffer, preamble.Length, file, 0, file.Length);
                return (preamble, file);
            }
            else if (buffer.Length >= 8 && BitConverter.ToUInt16(buffer, 0) == 8) // Find start of dicom, usually 8, group length tag
            {
                // Headerless data is returned whole with an empty preamble, unlike the null pair
                // returned for unrecognised input.
                return (new byte[0], buffer);
            }
            else
            {
                return (null, null);
            }
        }

        /// <summary>
        /// Wraps Parse(byte[]). Any exception, including a missing file, gets the path added under
        /// the "File Path" key in Exception.Data and is rethrown with its stack trace kept.
        /// </summary>
        public static void Parse(string filePath, out DataSet dataSet, out byte[] preamble)
        {
            try
            {
                if (!File.Exists(filePath)) { throw new FileNotFoundException(); }
                Parse(File.ReadAllBytes(filePath), out dataSet, out preamble);
            }
            catch (Exception ex)
            {
                // Data.Add throws if the key is already there, so this must stay the only place
                // that adds "File Path".
                ex.Data.Add("File Path", filePath);
                throw;
            }
        }

        /// <summary>
        /// Splits the input in the same way as OpenDicomFile(byte[]), but throws
        /// InvalidDataException for unrecognised input. A null buffer returns with both outputs
        /// null and no error. Headerless input leaves preamble null, not empty, which the writers
        /// treat the same as no preamble.
        /// </summary>
        public static void Parse(byte[] buffer, out DataSet dataSet, out byte[] preamble)
        {
            preamble = null;
            dataSet = null;
            if (buffer != null)
            {
                if (buffer.Length >= 136 && BitConverter.ToUInt32(buffer, 128) == (uint)Tag.Identifier.DICM)
                {
                    preamble = new byte[132];
                    Buffer.BlockCopy(buffer, 0, preamble, 0, preamble.Length);
                    byte[] file = new byte[buffer.Length - preamble.Length];
                    Buffer.BlockCopy(buffer, preamble.Length, file, 0, file.Length);

                    buffer = file;
                }
                else if (buffer.Length >= 8 && BitConverter.ToUInt16(buffer, 0) == 8) // Find start of dicom, usually 8, group length tag
                {
                }
                else
                {
                    // Thrown before dataSet is assigned, so callers that test for a null data set
                    // after catching treat this as a failed read.
                    throw new InvalidDataException("Not DICOM format");
                }

                if (buffer != null)
                {
                    // The set is assigned to the out parameter before parsing starts, so if
                    // DataSet.Parse throws, the caller still sees the elements read so far.
                    // GetImageData, ExtractFrameFile and the constructor rely on this.
                    dataSet = new DataSet(TransferSyntax.ImplicitVR_LittleEndian);
                    dataSet.Parse(buffer);
                }
            }
        }

        /// <summary>
        /// Builds the map from tag to IAction for the given options and passes it to the core
        /// overload. The birth date entry is always present, so newDateOfBirth must not be null,
        /// because Encoding.ASCII.GetBytes throws on null. newName and newId are optional and are
        /// skipped when null. ASCII encoding turns any non-ASCII character into '?'.
        /// </summary>
        public byte[] Anonymize(byte[] preamble, DataSet dataSet, string newName, string newId, string newDateOfBirth, bool anonymizeImageDates, bool removePatientDemographicTags, bool removeInstitutionTags, bool removePrivateTags)
        {
            // Each tag may appear only once in this map, and the option blocks below use Add, so a
            // tag listed in two groups would throw ArgumentException when both options are on.
            Dictionary<Tag.Identifier, IAction> changes = new Dictionary<Tag.Identifier, IAction>()
            {
                { Tag.Identifier.PatientsBirthDate, new Z(Tag.Identifier.PatientsBirthDate, Encoding.ASCII.GetBytes(newDateOfBirth), false) },
                { Tag.Identifier.PatientsInsurancePlanCodeSequence, new X() },
                { Tag.Identifier.OtherPatientIDs, new X() },
                { Tag.Identifier.OtherPatientNames, new X() },
                { Tag.Identifier.OtherPatientIDsSequence, new X() },
                { Tag.Identifier.PatientsBirthName, new X() },
                { Tag.Identifier.PatientsAddress, new X() },
                { Tag.Identifier.InsurancePlanIdentification, new X() },
                { Tag.Identifier.PatientsMothersBirthName, new X() },
                { Tag.Identifier.MilitaryRank, new X() },
                { Tag.Identifier.BranchOfService, new X() },
                { Tag.Identifier.MedicalRecordLocator, new X() },
                { Tag.Identifier.ReferencedPatientPhotoSequence, new X() },
                { Tag.Identifier.MedicalAlerts, new X() },
                { Tag.Identifier.Allergies, new X() },
                { Tag.Identifier.CountryOfResidence, new X() },
                { Tag.Identifier.RegionOfResidence, new X() },
                { Tag.Identifier.PatientsTelephoneNumbers, new X() },
                { Tag.Identifier.PatientsTelecomInformation, new X() },
                { Tag.Identifier.Occupation, new X() },
                { Tag.Identifier.AdditionalPatientHistory, new X() },
                { Tag.Identifier.LastMenstrualDate, new X() },
                { Tag.Identifier.PatientsReligiousPreference, new X() },
                { Tag.Identifier.PatientComments, new X() },
                { Tag.Identifier.ModifiedAttributesSequence, new X() },
                { Tag.Identifier.OriginalAttributesSequence, new X() },
            };
            if (newName != null)
            {
                changes.Add(Tag.Identifier.PatientsName, new Z(Tag.Identifier.PatientsName, Encoding.ASCII.GetBytes(newName), true));
            }
            if (newId != null)
            {
                changes.Add(Tag.Identifier.PatientID, new Z(Tag.Identifier.PatientID, Encoding.ASCII.GetBytes(newId), true));
            }
            if (anonymizeImageDates)
            {
                changes.Add(Tag.Identifier.StudyDate, new Z(Tag.Identifier.StudyDate));
                changes.Add(Tag.Identifier.StudyTime, new Z(Tag.Identifier.StudyTime));
                changes.Add(Tag.Identifier.SeriesDate, new X());
                changes.Add(Tag.Identifier.SeriesTime, new X());
                changes.Add(Tag.Identifier.AcquisitionDate, new Z(Tag.Identifier.AcquisitionDate));
                changes.Add(Tag.Identifier.AcquisitionTime, new Z(Tag.Identifier.AcquisitionTime));
                changes.Add(Tag.Identifier.AcquisitionDateTime, new Z(Tag.Identifier.AcquisitionDateTime));
                changes.Add(Tag.Identifier.ContentDate, new Z(Tag.Identifier.ContentDate));
                changes.Add(Tag.Identifier.ContentTime, new Z(Tag.Identifier.ContentTime));
            }
            if (removePatientDemographicTags)
            {
                changes.Add(Tag.Identifier.PatientsSex, new Z(Tag.Identifier.PatientsSex));
                changes.Add(Tag.Identifier.EthnicGroup, new X());
                changes.Add(Tag.Identifier.SmokingStatus, new X());
                changes.Add(Tag.Identifier.PregnancyStatus, new X());
            }
            if (removeInstitutionTags)
            {
                changes.Add(Tag.Identifier.InstitutionName, new X());
                changes.Add(Tag.Identifier.InstitutionAddress, new X());
                changes.Add(Tag.Identifier.InstitutionCodeSequence, new X());
                changes.Add(Tag.Identifier.ReferringPhysiciansName, new Z(Tag.Identifier.ReferringPhysiciansName));
                changes.Add(Tag.Identifier.ReferringPhysiciansAddress, new X());
                changes.Add(Tag.Identifier.ReferringPhysiciansTelephoneNumbers, new X());
                changes.Add(Tag.Identifier.ReferringPhysicianIdentificationSequence, new X());
                changes.Add(Tag.Identifier.ConsultingPhysiciansName, new X());
                changes.Add(Tag.Identifier.ConsultingPhysicianIdentificationSequence, new X());
                changes.Add(Tag.Identifier.InstitutionalDepartmentName, new X());
                changes.Add(Tag.Identifier.PhysiciansofRecord, new X());
                changes.Add(Tag.Identifier.PhysiciansofRecordIdentificationSequence, new X());
                changes.Add(Tag.Identifier.PerformingPhysiciansName, new X());
                changes.Add(Tag.Identifier.PerformingPhysicianIdentificationSequence, new X());
                changes.Add(Tag.Identifier.NameofPhysiciansReadingStudy, new X());
                changes.Add(Tag.Identifier.PhysiciansReadingStudyIdentificationSequence, new X());
                changes.Add(Tag.Identifier.OperatorsName, new X());
                changes.Add(Tag.Identifier.OperatorIdentificationSequence, new X());
                changes.Add(Tag.Identifier.RequestingPhysicianIdentificationSequence, new X());
                changes.Add(Tag.Identifier.RequestingPhysician, new X());
                changes.Add(Tag.Identifier.ScheduledPerformingPhysiciansName, new X());
                changes.Add(Tag.Identifier.ScheduledPerformingPhysicianIdentificationSequence, new X());
                changes.Add(Tag.Identifier.InterpretationTranscriptionDate, new X());
                changes.Add(Tag.Identifier.InterpretationTranscriptionTime, new X());
                changes.Add(Tag.Identifier.InterpretationTranscriber, new X());
                changes.Add(Tag.Identifier.InterpretationText, new X());
                changes.Add(Tag.Identifier.InterpretationAuthor, new X());
                changes.Add(Tag.Identifier.InterpretationApproverSequence, new X());
                changes.Add(Tag.Identifier.InterpretationApprovalDate, new X());
                changes.Add(Tag.Identifier.InterpretationApprovalTime, new X());
                changes.Add(Tag.Identifier.PhysicianApprovingInterpretation, new X());
                changes.Add(Tag.Identifier.InterpretationDiagnosisDescription, new X());
                changes.Add(Tag.Identifier.InterpretationDiagnosisCodeSequence, new X());
                changes.Add(Tag.Identifier.InterpretationIDIssuer, new X());
                changes.Add(Tag.Identifier.IssuerofAdmissionID, new X());
                changes.Add(Tag.Identifier.IssuerofPatientID, new X());
                changes.Add(Tag.Identifier.IssuerofServiceEpisodeID, new X());
                changes.Add(Tag.Identifier.ResultsIDIssuer, new X());
                changes.Add(Tag.Identifier.StudyIDIssuer, new X());
                changes.Add(Tag.Identifier.IssuerofAccessionNumberSequence, new X());
                changes.Add(Tag.Identifier.IssuerofAdmissionIDSequence, new X());
                changes.Add(Tag.Identifier.IssuerofPatientIDQualifiersSequence, new X());
                changes.Add(Tag.Identifier.IssuerofServiceEpisodeIDSequence, new X());
                changes.Add(Tag.Identifier.IssueroftheContainerIdentifierSequence, new X());
                changes.Add(Tag.Identifier.IssueroftheSpecimenIdentifierSequence, new X());
                changes.Add(Tag.Identifier.ImplantAssemblyTemplateIssuer, new X());
                changes.Add(Tag.Identifier.ImplantTemplateGroupIssuer, new X());
            }

            // The private-tag option is passed through unchanged; it takes effect in the element
            // loop of the core overload.
            return Anonymize(preamble, dataSet, changes, removePrivateTags);
        }

        /// <summary>
        /// Builds a new data set from the original's elements, skipping private groups when asked,
        /// clearing erased areas from the pixel data, and applying each element's action from
        /// changes, including inside sequences. It then adds elements that required actions create
        /// when their tag never appeared. It sums every kept element's byte length so the output
        /// buffer can be sized exactly. Elements go into the new set as the same objects, so
        /// changes made to them also show in original_dataSet.
        /// </summary>
        public byte[] Anonymize(byte[] preamble, DataSet original_dataSet, Dictionary<Tag.Identifier, IAction> changes, bool removePrivateTags)
        {
            // The preamble's length is counted first because it is copied to the front of the
            // output buffer.
            int dataLength = preamble == null ? 0 : preamble.Length;
            var dataSet = new DataSet(original_dataSet.TransferSyntax);

            foreach (DataElement element in original_dataSet.Values)
            {
                ushort tagGroup = element.TagGroup;
                // Odd group numbers are private in DICOM. With removePrivateTags set, only even
                // groups and groups 0x0001, 0x0003, 0x0005, 0x0007 and 0xFFFF survive. For example
                // group 0x0009 is dropped and 0x0008 is kept; with the flag off, every element
                // passes.
                if (!removePrivateTags || tagGroup % 2 == 0 || tagGroup == 0x0001 || tagGroup == 0x0003 || tagGroup == 0x0005 || tagGroup == 0x0007 || tagGroup == 0xFFFF)
                {
                    bool keep = true;
                    // Pixel data takes this branch only when something was erased, and it is then
                    // always kept without consulting changes. With no erased areas it falls
                    // through to the changes lookup like any other element.
                    if (element is PixelDataElement && erasedAreas.Count > 0)
                    {
                        // The fill value for cleared areas is the window center. Without one, it
                        // is the integer midpoint of the series' smallest and largest pixel
                        // values; for example 100 and 301 give (401) / 2 = 200.
                        double center = -1;
                        if (original_dataSet.SeekDicomTag(Tag.Identifier.WindowCenter, out DataElement windowCenterElement))
                        {
                            center = (windowCenterElement as ValueDataElement).GetFloat();
                        }

                        if (center == -1)
                        {
                            int smallestPixelValue = -1;
                            if (original_dataSet.SeekDicomTag(Tag.Identifier.SmallestPixelValueInSeries, out DataElement spviElement))
                            {
                                smallestPixelValue = (spviElement as ValueDataElement).GetInt();
                            }
                            int largestPixelValue = -1;
                            if (original_dataSet.SeekDicomTag(Tag.Identifier.LargestPixelValueInSeries, out DataElement lpviElement))
                            {
                                largestPixelValue = (lpviElement as ValueDataElement).GetInt();
                            }

                            if(smallestPixelValue != -1 && largestPixelValue != -1)
                            {
                                // The sum is divided as int before it is stored in the double, so
                                // the half is dropped. The value is cast to ushort when it is
                                // passed to ClearAreas, so a fractional window center such as 40.7
                                // also becomes 40.
                                center = (smallestPixelValue + largestPixelValue) / 2;
                            }
                        }

                        (element as PixelDataElement).ClearAreas(erasedAreas, (ushort)center);
                        // After clearing, compressed pixel data is expected to be written
                        // uncompressed, so the transfer syntax is rewritten to explicit
                        // little-endian. Its length change is charged to dataLength so the buffer
                        // size stays exact, and to the File Meta group length.
                        if ((element as PixelDataElement).Compressed)
                        {
                            // The TransferSyntaxUID element is changed in original_dataSet, and
                            // the same object is written out. dataLength moves by the change in
                            // value length: if the old value took 22 bytes and the new one 20, it
                            // drops by 2.
                            DataElement TransferSyntaxElement = original_dataSet[Tag.Identifier.TransferSyntaxUID];
                            int oldLength = TransferSyntaxElement.ValueLength;
                            dataLength -= TransferSyntaxElement.ValueLength;
                            (TransferSyntaxElement as ValueDataElement).Value = Encoding.ASCII.GetBytes(TransferSyntax.ExplicitVR_LittleEndian);
                            dataLength += TransferSyntaxElement.ValueLength;
                            if (original_dataSet.TryGetValue(Tag.Identifier.FileMetaInformationGroupLength, out DataElement groupLength))
                            {
                                // The File Meta group length is stored as a 4-byte value. It is
                                // adjusted by the same difference, so it keeps covering the
                                // changed meta group; it is written with BitConverter, that is, in
                                // the machine's byte order.
                                groupLength.Value = BitConverter.GetBytes((uint)(BitConverter.ToUInt32(groupLength.Value, 0) + TransferSyntaxElement.ValueLength - oldLength));
                            }
                        }
                    }
                    else if (changes.ContainsKey(element.Tag))
                    {
                        // The action's return value decides whether the element is written; false
                        // drops it from the output.
                        keep = changes[element.Tag].Anonymize(element);
                    }
                    else if (element.GetType() == typeof(SequenceDataElement))
                    {
                        (element as SequenceDataElement).Anonymize(changes);
                    }

                    // Only kept elements add to dataLength, so the buffer has room for exactly
                    // what is written.
                    if (keep)
                    {
                        dataSet.Add(element);
                        dataLength += element.DataElementLength;
                    }
                }
            }

            // Some actions also implement ICreateable. One that is Required and never met an
            // element in the walk above may create a new element, and a null result adds nothing.
            foreach (var change in changes)
            {
                if (change.Value is ICreateable elementCreator)
                {
                    if (elementCreator.Required && !elementCreator.Encountered)
                    {
                        DataElement element = elementCreator.CreateElement(dataSet);
                        if (element != null)
                        {
                            dataSet.Add(element);
                            dataLength += element.DataElementLength;
                        }
                    }
                }
            }

            // The buffer is filled in ascending group, then element order, whatever order the
            // elements were added in, which DICOM files need. Each element's RawDataElement is
            // copied for its DataElementLength bytes.
            byte[] buffer = new byte[dataLength];
            int i = 0;
            if (preamble != null && preamble.Length != 0)
            {
                i += preamble.Length;
                Buffer.BlockCopy(preamble, 0, buffer, 0, preamble.Length);
            }
            foreach (var kvp_element in dataSet.OrderBy(x => x.Value.TagGroup).ThenBy(x => x.Value.TagElement))
            {
                Buffer.BlockCopy(kvp_element.Value.RawDataElement, 0, buffer, i, kvp_element.Value.DataElementLength);
                i += kvp_element.Value.DataElementLength;
            }

            return buffer;
        }

        /// <summary>
        /// Re-reads and re-parses the file from disk on every call; a parse error that leaves no
        /// data set is thrown to the caller.
        /// </summary>
        public Tuple<Size, Window, ushort[]> GetImageData(int bitmapIndex = 0)
        {
            // Every frame is decoded even though only one is returned. A bitmapIndex outside 0 to
            // NumberOfFrames-1 throws IndexOutOfRangeException.
            Tuple<Size, Window, ushort[]> image = null;
            if (HasPixelData)
            {
                DataSet data = null;
                Size size;
                try
                {
                    Parse(FilePath, out data, out _);
                }
                catch (Exception)
                {
                    // A partly read data set is still used; a file that could not be read at all
                    // gives its own error.
                    if (data == null) throw;
                }
                size = GetDimensions(data);
                // A missing Rows or Columns tag gives -1 there, and the method returns null
                // instead of decoding.
                if (size.Width > -1 && size.Height > -1)
                {
                    ushort[][] imageData = GetRawPixelData(data, size, NumberOfFrames);
                    // A null result means no pixel data or no usable size. A file whose data set
                    // has no PixelData element gives an empty pixel array, not null.
                    if (imageData != null && imageData[bitmapIndex] != null)
                    {
                        image = new Tuple<Size, Window, ushort[]>(size, GetWindow(data, bitmapIndex), imageData[bitmapIndex]);
                    }
                }
            }
            return image;
        }

        /// <summary>
        /// Always returns an array with NumberOfFrames entries. Entries stay null when the file has
        /// no pixel data, no usable size, or when the object was deserialized. Each frame gets its
        /// own window, because GetWindow reads per-frame values for multi-frame files.
        /// </summary>
        public Tuple<Size, Window, ushort[]>[] GetImageData()
        {
            Tuple<Size, Window, ushort[]>[] images = new Tuple<Size, Window, ushort[]>[NumberOfFrames];
            if (HasPixelData)
            {
                DataSet data = null;
                Size size;
                try
                {
                    Parse(FilePath, out data, out _);
                }
                catch (Exception)
                {
                    if (data == null) throw;
                }
                size = GetDimensions(data);
                if (size.Width > -1 && size.Height > -1)
                {
                    // The frame count comes from the cached NumberOfFrames, not from this parse,
                    // so the count used when the file was first loaded governs decoding.
                    ushort[][] imageData = GetRawPixelData(data, size, NumberOfFrames);
                    if (imageData != null)
                    {
                        for (int i = 0; i < images.Length; i++)
                        {
                            if (imageData[i] == null) images[i] = null;
                            else images[i] = new Tuple<Size, Window, ushort[]>(size, GetWindow(data, i), imageData[i]);
                        }
                    }
                }
            }
            return images;
        }

        /// <summary>
        /// Columns gives the width and Rows the height; either is -1 when its tag is missing. These
        /// locals shadow the cached fields.
        /// </summary>
        public Size GetDimensions(DataSet dataElements)
        {
            int width = -1;
            if (dataElements.ContainsKey(Tag.Identifier.Columns))
            {
                width = (dataElements[Tag.Identifier.Columns] as ValueDataElement).GetInt();
            }
            int height = -1;
            if (dataElements.ContainsKey(Tag.Identifier.Rows))
            {
                height = (dataElements[Tag.Identifier.Rows] as ValueDataElement).GetInt();
            }
            return new Size(width, height);
        }

        /// <summary>
        /// Gathers the values Window needs. Missing tags give -1 for center, width and bits stored,
        /// slope 1, intercept 0, unsigned pixels and a LINEAR lookup. Only multi-frame files pass
        /// the frame index on to SeekDicomTag; single-frame files pass -1 whatever bitmapIndex is.
        /// </summary>
        public Window GetWindow(DataSet dataElements, int bitmapIndex = -1)
        {
            int index = (MultiFrame) ? bitmapIndex : -1;
            double center = -1;
            if (dataElements.SeekDicomTag(Tag.Identifier.WindowCenter, out DataElement element, index)) { center = (element as ValueDataElement).GetFloat(); }
            double width = -1;
            if (dataElements.SeekDicomTag(Tag.Identifier.WindowWidth, out element, index)) { width = (element as ValueDataElement).GetFloat(); }
            int bitsStored = -1;
            if (dataElements.SeekDicomTag(Tag.Identifier.BitsStored, out element, index)) { bitsStored = (element as ValueDataElement).GetInt(); }
            double slope = 1;
            if (dataElements.SeekDicomTag(Tag.Identifier.RescaleSlope, out element, index)) { slope = (element as ValueDataElement).GetFloat(@default: 1); }
            double intercept = 0;
            if (dataElements.SeekDicomTag(Tag.Identifier.RescaleIntercept, out element, index)) { intercept = (element as ValueDataElement).GetFloat(@default: 0); }
            bool signed = false;
            if (dataElements.SeekDicomTag(Tag.Identifier.PixelRepresentation, out element, index)) { signed = (element as ValueDataElement).GetInt(@default: 0) == 1; }

            Window.VOI_LUT lut = Window.VOI_LUT.LINEAR;
            // Enum.Parse is case-sensitive and throws ArgumentException when the stored text is
            // not a member name of Window.VOI_LUT.
            if (dataElements.SeekDicomTag(Tag.Identifier.VOILUTFunction, out element, index)) { lut = (Window.VOI_LUT)Enum.Parse(typeof(Window.VOI_LUT), (element as ValueDataElement).GetString()); }

            // A missing center or width is derived from the series' pixel range, but only when
            // both the smallest and the largest value are present. For example 0 and 4095 give
            // center 2047 by integer division, and width 4095. A value found in the file is kept
            // even when the other is derived.
            if (center == -1 || width == -1)
            {
                int smallestPixelValue = -1;
                if (dataElements.SeekDicomTag(Tag.Identifier.SmallestPixelValueInSeries, out element, index))
                {
                    smallestPixelValue = (element as ValueDataElement).GetInt();
                }
                int largestPixelValue = -1;
                if (dataElements.SeekDicomTag(Tag.Identifier.LargestPixelValueInSeries, out element, index))
                {
                    largestPixelValue = (element as ValueDataElement).GetInt();
                }
                if (smallestPixelValue != -1 && largestPixelValue != -1)
                {
                    if (center == -1)
                    {
                        center = (smallestPixelValue + largestPixelValue) / 2;
                    }
                    if (width == -1)
                    {
                        width = largestPixelValue - smallestPixelValue;
                    }
                }
            }

            // A file without a series is inverted by its own PhotometricInterpretation.
            bool inverted = Series != null ? Series.InvertedGrayscale : dataElements.SeekDicomTag(Tag.Identifier.PhotometricInterpretation, out element) && (element as ValueDataElement).GetString().Contains("MONOCHROME1");
            // When the file belongs to a series, the series' InvertedGrayscale setting is used and
            // the file's own PhotometricInterpretation is ignored.
            return new Window(center: center, width: width, bitsStored: bitsStored, rescaleSlope: slope, rescaleIntercept: intercept,signedPixels: signed, inverted, lookupTableFunction: lut);
        }

        /// <summary>
        /// Decodes each frame into one ushort per pixel. Whole frames are taken one after another
        /// from the PixelData value, each bytesPerFrame long. Only MONOCHROME1 and MONOCHROME2 with
        /// one sample of 8 or 16 bits, and RGB with three 8-bit samples, produce values.
        /// </summary>
        public ushort[][] GetRawPixelData(DataSet dataElements, Size size, int numberOfFrames)
        {
            ushort[][] bitmaps;

            // The defaults hold when a tag is missing: 1 bit, one sample and MONOCHROME1.
            int bitsAllocated = 1;
            if (dataElements.ContainsKey(Tag.Identifier.BitsAllocated))
            {
                bitsAllocated = (dataElements[Tag.Identifier.BitsAllocated] as ValueDataElement).GetInt();
            }
            int samplesPerPixel = 1;
            if (dataElements.ContainsKey(Tag.Identifier.SamplesPerPixel))
            {
                samplesPerPixel = (dataElements[Tag.Identifier.SamplesPerPixel] as ValueDataElement).GetInt();
            }
            string photometricInterpretation = "MONOCHROME1";
            if (dataElements.ContainsKey(Tag.Identifier.PhotometricInterpretation))
            {
                photometricInterpretation = (dataElements[Tag.Identifier.PhotometricInterpretation] as ValueDataElement).GetString();
            }

            long pixelsPerFrame = (long)size.Width * size.Height;
            // Integer division: 16 bits with one sample gives 2 bytes, and 8 bits with three
            // samples gives 3. Fewer than 8 bits gives 0, which skips the frame-count check below
            // and leaves every pixel at 0.
            long bytesPerPixel = (long)bitsAllocated * samplesPerPixel / 8;
            // pixelsPerFrame must fit in an int because it becomes the length of each frame's
            // array.
            if (size.Width < 0 || size.Height < 0 || pixelsPerFrame > int.MaxValue || bytesPerPixel < 0 || bytesPerPixel > int.MaxValue || numberOfFrames < 0)
            {
                throw new BadImageFormatException("Invalid image dimensions!");
            }
            long bytesPerFrame = pixelsPerFrame * bytesPerPixel;

            if (dataElements.ContainsKey(Tag.Identifier.PixelData))
            {
                byte[] rawPixelData = (dataElements[Tag.Identifier.PixelData] as PixelDataElement).Value;
                // Counts how many whole frames the value holds. For example 512 x 512 pixels at 2
                // bytes need 524288 bytes per frame, so a 1000000-byte value holds one frame and
                // asking for 2 throws.
                if (bytesPerFrame > 0 && numberOfFrames > rawPixelData.Length / bytesPerFrame)
                {
                    throw new BadImageFormatException("Not enough Pixel Data found!");
                }
                bitmaps = new ushort[numberOfFrames][];
                for (int frame = 0; frame < numberOfFrames; frame++)
                {
                    long index = bytesPerFrame * frame;
                    // Checks that this frame lies entirely inside the value, using long arithmetic
                    // so the offset cannot wrap.
                    if (index <= rawPixelData.Length && rawPixelData.Length - index >= bytesPerFrame)
                    {
                        bitmaps[frame] = new ushort[(int)pixelsPerFrame];
                        var offset = index;

                        for (int pixel = 0; pixel < bitmaps[frame].Length; pixel++, offset += bytesPerPixel)
                        {
                            switch (photometricInterpretation)
                            {
                                case "MONOCHROME1":
                                case "MONOCHROME2":
                                    if (samplesPerPixel == 1)
                                    {
                                        switch (bitsAllocated)
                                        {
                                            case 8:
                                                // 8-bit samples keep their value, in the units of
                                                // the window.
                                                bitmaps[frame][pixel] = rawPixelData[offset];
                                                break;
                                            case 16:
                                                // The two bytes are combined by BitConverter in the
                                                // machine's byte order. Signed samples keep their
                                                // raw bit pattern; GetWindow passes the
                                                // PixelRepresentation flag on to Window separately.
                                                bitmaps[frame][pixel] = BitConverter.ToUInt16(new byte[] { rawPixelData[offset], rawPixelData[offset + 1] }, 0);
                                                break;
                                        }

                                    }
                                    break;
                                case "RGB":
                                    if (samplesPerPixel == 3)
                                    {
                                        switch (bitsAllocated)
                                        {
                                            case 8:
                                                // The three samples of one pixel lie next to each
                                                // other, at offset, offset+1 and offset+2, because
                                                // bytesPerPixel is 3 here.
                                                var value = 0;
                                                for (int i = 0; i < samplesPerPixel; i++)
                                                {
                                                    value += rawPixelData[offset + i];
                                                }
                                                // RGB is reduced to grey by averaging the three
                                                // samples. Unsupported combinations leave the
                                                // pixel at 0.
                                                bitmaps[frame][pixel] = (ushort)(value / samplesPerPixel);
                                                break;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        throw new BadImageFormatException("Not enough Pixel Data found!");
                    }
                }
            }
            else
            {
                // Without a PixelData element, every frame gets an empty array, not null.
                bitmaps = new ushort[numberOfFrames][];
                for (int frame = 0; frame < numberOfFrames; frame++)
                {
                    bitmaps[frame] = new ushort[0];
                }
            }

            return bitmaps;
        }

        /// <summary>
        /// Builds a single-frame file by dropping NumberOfFrames, which makes the file count as one
        /// frame. The pixel data is cut down to the chosen frame.
        /// </summary>
        public byte[] ExtractFrameFile(int frame_index)
        {
            // Parses the file again from FilePath. A partly parsed data set is used, and only a
            // read that gave no data set is rethrown.
            DataSet dataSet = null;
            byte[] preamble = null;
            try
            {
                Parse(FilePath, out dataSet, out preamble);
            }
            catch (Exception)
            {
                if (dataSet == null) throw;
            }

            // The preamble's bytes are counted first because it is copied to the front of the
            // output buffer.
            int dataLength = 0;
            if (preamble != null && preamble.Length != 0)
            {
                dataLength += preamble.Length;
            }

            var new_dataSet = new DataSet(TransferSyntax.ImplicitVR_LittleEndian);
            foreach (DataElement element in dataSet.Values)
            {
                DataElement writeElement = null;
                // Leaving NumberOfFrames out is what turns the result into a single-frame file;
                // every other tag is kept.
                if (element.Tag != Tag.Identifier.NumberOfFrames)
                {
                    // Encapsulated pixel data changes the transfer syntax to explicit
                    // little-endian. The TransferSyntaxUID element is changed in the parsed set,
                    // and the same object is what gets written.
                    if (element is PixelDataElement.EncapsulatedDataElement)
                    {
                        DataElement TransferSyntaxElement = dataSet[Tag.Identifier.TransferSyntaxUID];
                        dataLength -= TransferSyntaxElement.ValueLength;
                        (TransferSyntaxElement as ValueDataElement).Value = Encoding.ASCII.GetBytes(TransferSyntax.ExplicitVR_LittleEndian);
                        dataLength += TransferSyntaxElement.ValueLength;
                    }
                    // Only pixel data is rebuilt, from the chosen entry of Frames; every other
                    // element is copied as the same object.
                    writeElement = element is PixelDataElement ? new PixelDataElement(element.Tag, (element as PixelDataElement).Frames[frame_index], new_dataSet, element.VR) : element;
                }

                if (writeElement != null)
                {
                    new_dataSet.Add(writeElement);
                    dataLength += writeElement.DataElementLength;
                }
            }

            // The buffer is sized to the counted length and filled in ascending group, then
            // element order, as in Anonymize.
            byte[] buffer = new byte[dataLength];
            int i = 0;
            if (preamble != null && preamble.Length != 0)
            {
                i += preamble.Length;
                Buffer.BlockCopy(preamble, 0, buffer, 0, preamble.Length);
            }
            foreach (var kvp_element in new_dataSet.OrderBy(x => x.Value.TagGroup).ThenBy(x => x.Value.TagElement))
            {
                Buffer.BlockCopy(kvp_element.Value.RawDataElement, 0, buffer, i, kvp_element.Value.DataElementLength);
                i += kvp_element.Value.DataElementLength;
            }

            return buffer;
        }

        /// <summary>
        /// A shallow copy: erasedAreas, undoStack, Orientation and Series are shared with the
        /// original, so an Erase on either object shows in both.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Writes only FilePath, the one value the SerializationInfo constructor reads back.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FilePath", FilePath);
        }
    }
}
