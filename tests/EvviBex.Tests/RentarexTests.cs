/*
 * Exercises the RENTAREX DICOM library against small images built by the Dicom helpers and against
 * sample files under Data. Most tests write a file, parse it with DICOM_File.Parse and check the
 * resulting DataSet, or attach the file to a Patient, Study and Series chain through Open before
 * reading pixels, erasing areas or anonymizing. Erase only records areas on the DICOM_File; the
 * cleared pixels show up in the bytes Anonymize returns, which the tests parse again to check.
 * Built images are 4 columns by 3 rows, with window centre 300 and width 400, and frame f holds
 * pixel i as 100 * f + i.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using RENTAREX;
using RENTAREX.DataElements;
using Xunit;
using static EvviBex.Tests.Dicom;

namespace EvviBex.Tests
{
    public class RentarexTests
    {
        /// <summary>
        /// The as cast yields null for an element that is not a ValueDataElement, so such a tag
        /// fails with a NullReferenceException rather than an assertion message.
        /// </summary>
        static string Text(DataSet set, Tag.Identifier tag) => (set[tag] as ValueDataElement).GetString();

        /// <summary>
        /// Opens a file the way a viewer would see it. The parsed data set seeds a Series under a
        /// fixed patient and study, and the file is added to that series' Files so that methods
        /// reaching the series, such as a multi-frame erase, find it.
        /// </summary>
        static DICOM_File Open(string path)
        {
            DICOM_File.Parse(path, out DataSet set, out _);
            var patient = new Patient("Doe^John", "ID42");
            var study = new Study("1.2.3.1", "", patient);
            var series = new Series(Path.GetDirectoryName(path), "1.2.3.2", study, set);
            var file = new DICOM_File(path, null, series);
            series.Files.Add(file);
            return file;
        }

        [Theory]
        [InlineData(Explicit)]
        [InlineData(Implicit)]
        [InlineData(BigEndian)]
        public void Parse_ReadsEachTransferSyntax(string syntax)
        {
            // Each syntax gets its own encoding of the same 4 by 3 image, so every assertion below
            // must hold for all three.
            DICOM_File.Parse(File(syntax, Image(syntax, 4, 3)), out DataSet set, out byte[] preamble);

            // 132 bytes are the 128-byte preamble and the 4-byte DICM marker, returned together.
            Assert.Equal(132, preamble.Length);
            Assert.Equal("Doe^John", Text(set, Tag.Identifier.PatientsName));
            Assert.Equal(3, (set[Tag.Identifier.Rows] as ValueDataElement).GetInt());
            Assert.Equal(4, (set[Tag.Identifier.Columns] as ValueDataElement).GetInt());
            Assert.Equal((ushort)VR.PN, set[Tag.Identifier.PatientsName].VR);
            // Pixel i holds i, so pixel 5 lies at bytes 10 and 11; expecting {5, 0} means the
            // value comes back little-endian even from the big-endian file.
            Assert.Equal(new byte[] { 5, 0 }, set[Tag.Identifier.PixelData].Value.Skip(10).Take(2));
        }

        [Fact]
        public void Parse_FileWithoutPreamble_StartsAtGroup8()
        {
            // Concatenating the bare elements gives a stream with no preamble and no file meta
            // group, so parsing must start at the first data element.
            byte[] bytes = Image(Implicit, 2, 2).SelectMany(e => e).ToArray();

            DICOM_File.Parse(bytes, out DataSet set, out byte[] preamble);

            Assert.Null(preamble);
            Assert.Equal("ID42", Text(set, Tag.Identifier.PatientID));
        }

        [Theory]
        [InlineData(Explicit)]
        [InlineData(Implicit)]
        public void Parse_NestedSequencesOfDefinedAndUndefinedLength(string syntax)
        {
            // The innermost item holds a code value that only a nested search can reach.
            byte[] inner = Element(syntax, 0x0008, 0x0100, "SH", Str("CODE1"));
            // The last argument is true only under Implicit, so the two syntaxes encode this
            // sequence differently, covering both length forms named by the test.
            byte[] nested = Element(syntax, 0x0008, 0x1250, "SQ", Item(inner), syntax == Implicit);
            // The UID "1.9" is padded with a null byte to an even length of 4.
            byte[] outer = Element(syntax, 0x0008, 0x1140, "SQ", Item(nested.Concat(Element(syntax, 0x0008, 0x1155, "UI", Str("1.9\0"))).ToArray(), true), true);

            DICOM_File.Parse(File(syntax, Image(syntax, 2, 2, 1, outer)), out DataSet set, out _);

            var sequence = Assert.IsType<SequenceDataElement>(set[Tag.Identifier.ReferencedImageSequence]);
            Assert.True(set.SeekNestedDicomTag(Tag.Identifier.CodeValue, out DataElement code));
            Assert.Equal("CODE1", (code as ValueDataElement).GetString());
            // Patient ID lies after the sequences, so finding it shows that parsing resumed at the
            // right offset once they ended.
            Assert.Equal("ID42", Text(set, Tag.Identifier.PatientID));
        }

        [Fact]
        public void Parse_NonDicom_Throws()
        {
            // Text with no DICOM structure must raise InvalidDataException rather than yield an
            // empty set.
            Assert.Throws<InvalidDataException>(() => DICOM_File.Parse(Encoding.ASCII.GetBytes("just some text, not an image"), out _, out _));
        }

        [Fact]
        public void GetImageData_SingleAndMultiFrame()
        {
            string folder = TempFolder();
            DICOM_File single = Open(Write(folder, "single.dcm", File(Explicit, Image(Explicit, 4, 3))));
            DICOM_File multi = Open(Write(folder, "multi.dcm", File(Explicit, Image(Explicit, 4, 3, 3))));

            var image = single.GetImageData();
            Assert.Single(image);
            // Item1 is the image size, Item2 its window and Item3 the pixel values.
            Assert.Equal(new Size(4, 3), image[0].Item1);
            Assert.Equal(300, image[0].Item2.center);
            Assert.Equal(400, image[0].Item2.width);
            Assert.Equal(Enumerable.Range(0, 12).Select(i => (ushort)i), image[0].Item3);

            Assert.True(multi.MultiFrame);
            var frames = multi.GetImageData();
            Assert.Equal(3, frames.Length);
            // Frame f holds 100 * f + i, so frame 2, pixel 11 is 211, and frame 1, pixel 7 is 107.
            Assert.Equal(211, frames[2].Item3[11]);
            Assert.Equal(107, multi.GetImageData(1).Item3[7]);
        }

        [Fact]
        public void DecimalStrings_KeepTheirPrecision_AndAnEmptyAttributeGivesNull()
        {
            // Nine decimal places check that decimal strings keep every digit; the AT element has
            // zero length.
            byte[][] extra =
            {
                Element(Explicit, 0x0020, 0x0037, "DS", Str("0.123456789\\1\\0\\0\\0\\1")),
                Element(Explicit, 0x0020, 0x1041, "DS", Str("-12.3456789")),
                Element(Explicit, 0x0028, 0x0009, "AT", new byte[0]),
            };
            string path = Write(TempFolder(), "ds.dcm", File(Explicit, Image(Explicit, 4, 3, 1, extra)));
            DICOM_File.Parse(path, out DataSet set, out _);

            // Built without a series, so slice location and orientation are read from the file
            // itself.
            DICOM_File file = new DICOM_File(path);

            Assert.Equal(-12.3456789, file.SliceLocation);
            Assert.Equal(0.123456789, file.Orientation[0]);
            // A zero-length AT value yields null instead of an attribute.
            Assert.Null((set[Tag.Identifier.FrameIncrementPointer] as ValueDataElement).GetAttribute());
        }

        [Theory]
        [InlineData("jpegll.dcm", 4096)]
        [InlineData("j2k.dcm", 4096)]
        [InlineData("jpegll8.dcm", 256)]
        public void GetImageData_CompressedLossless(string name, int range)
        {
            // The sample files hold a 10 by 6 image whose pixel (x, y) is (x * 37 + y * 101)
            // modulo the range: 4096 for the 12-bit files and 256 for the 8-bit one. At (2, 1)
            // that gives 175.
            DICOM_File file = Open(Path.Combine("Data", name));

            ushort[] pixels = file.GetImageData()[0].Item3;

            Assert.Equal(60, pixels.Length);
            for (int y = 0; y < 6; y++)
                for (int x = 0; x < 10; x++)
                    Assert.Equal((x * 37 + y * 101) % range, pixels[y * 10 + x]);
        }

        /// <summary>A 4x3 8-bit image, grey or RGB; sample s of pixel i holds 10 * i + s, window centre 100.</summary>
        static byte[] Image8(int samples, string photometric) => File(Explicit, Image(Explicit, 4, 3).Select(e =>
        {
            // The first four bytes of an element, read little-endian, put its group in the low
            // half and its element in the high half, so 0x00020028 is (0028,0002). Matching
            // elements are replaced and all others are kept.
            switch (BitConverter.ToUInt32(e, 0))
            {
                case 0x00020028: return Element(Explicit, 0x0028, 0x0002, "US", US((ushort)samples));
                case 0x00040028: return Element(Explicit, 0x0028, 0x0004, "CS", Str(photometric));
                case 0x01000028: return Element(Explicit, 0x0028, 0x0100, "US", US(8));
                case 0x01010028: return Element(Explicit, 0x0028, 0x0101, "US", US(8));
                case 0x10500028: return Element(Explicit, 0x0028, 0x1050, "DS", Str("100"));
                // Byte i is sample i % samples of pixel i / samples; for RGB, pixel 2 is 20, 21,
                // 22.
                case 0x00107FE0: return Element(Explicit, 0x7FE0, 0x0010, "OB", Enumerable.Range(0, 12 * samples).Select(i => (byte)(10 * (i / samples) + i % samples)).ToArray());
                default: return e;
            }
        }).ToArray());

        [Theory]
        [InlineData(1, "MONOCHROME2")]
        [InlineData(3, "RGB")]
        public void EightBitImage_ShowsItsValues_AndErasesItsOwnSamples(int samples, string photometric)
        {
            string path = Write(TempFolder(), "8.dcm", Image8(samples, photometric));
            DICOM_File file = Open(path);

            // The shown value is sample samples / 2 of each pixel: sample 0 for grey and sample 1
            // for RGB, so pixel 2 reads 20 or 21.
            Assert.Equal(Enumerable.Range(0, 12).Select(i => (ushort)(10 * i + samples / 2)), file.GetImageData()[0].Item3);
            // Rectangle (1, 1, 2, 1) in a 4-wide image covers pixels 5 and 6.
            file.Erase(new Erase(new Rectangle(1, 1, 2, 1), -1, file, Erase.Style.SingleFrame));
            // The file is parsed afresh to give Anonymize a data set and a preamble.
            DICOM_File.Parse(path, out DataSet set, out byte[] preamble);
            DICOM_File.Parse(file.Anonymize(preamble, set, null, null, "", false, false, false, false), out DataSet output, out _);

            // Every sample of pixels 5 and 6 becomes 100, the window centre, while all other
            // samples keep their values.
            byte[] expected = Enumerable.Range(0, 12 * samples).Select(i => i / samples == 5 || i / samples == 6 ? (byte)100 : (byte)(10 * (i / samples) + i % samples)).ToArray();
            Assert.Equal(expected, output[Tag.Identifier.PixelData].Value.Take(12 * samples));
        }

        [Fact]
        public void GetImageData_FileWithoutSeries_InvertsByItsOwnPhotometricInterpretation()
        {
            // MONOCHROME1 comes only from the file here, because no series is attached.
            string path = Write(TempFolder(), "m1.dcm", Image8(1, "MONOCHROME1"));

            var image = new DICOM_File(path).GetImageData()[0];

            // The largest stored value maps to 0, so the window is inverted.
            Assert.Equal(0, image.Item2.Calculate(ushort.MaxValue));
        }

        [Fact]
        public void Anonymize_ErasedCompressedImage_IsWrittenUncompressedAndCleared()
        {
            DICOM_File file = Open(Path.Combine("Data", "jpegll.dcm"));
            // Rectangle (2, 1, 3, 2) covers x 2 to 4 on rows 1 and 2 of the 10 by 6 image.
            file.Erase(new Erase(new Rectangle(2, 1, 3, 2), -1, file, Erase.Style.SingleFrame));
            DICOM_File.Parse(file.FilePath, out DataSet set, out byte[] preamble);

            byte[] saved = file.Anonymize(preamble, set, null, null, "", false, false, false, false);
            DICOM_File.Parse(saved, out DataSet output, out _);

            // The output names the Explicit transfer syntax; TrimEnd drops the UID's padding null.
            Assert.Equal(Explicit, Text(output, Tag.Identifier.TransferSyntaxUID).TrimEnd('\0'));
            // The meta group length must equal the summed lengths of the other group 2 elements,
            // so it has to match after the transfer syntax UID was rewritten.
            uint metaLength = (uint)output.Values.Where(e => e.TagGroup == 2 && e.TagElement != 0).Sum(e => e.DataElementLength);
            Assert.Equal(metaLength, BitConverter.ToUInt32(output[Tag.Identifier.FileMetaInformationGroupLength].Value, 0));
            // 120 bytes is 60 pixels of 2 bytes each, showing the pixels were written
            // decompressed.
            Assert.Equal(120, output[Tag.Identifier.PixelData].ValueLength);
            Assert.Equal((ushort)VR.OW, output[Tag.Identifier.PixelData].VR);
            ushort[] pixels = Enumerable.Range(0, 60).Select(i => BitConverter.ToUInt16(output[Tag.Identifier.PixelData].Value, i * 2)).ToArray();
            for (int y = 0; y < 6; y++)
                for (int x = 0; x < 10; x++)
                    if (x >= 2 && x < 5 && y >= 1 && y < 3)
                        Assert.Equal(pixels[12], pixels[y * 10 + x]);
                    else
                        Assert.Equal((x * 37 + y * 101) % 4096, pixels[y * 10 + x]);
            // Untouched, pixel 12 would be 175, so this shows the area was filled rather than left
            // as is.
            Assert.NotEqual((2 * 37 + 101) % 4096, pixels[12]);
        }

        [Fact]
        public void Anonymize_ReplacesPatientAndDropsOptionalTags()
        {
            // A study date, institution name, sex and a private element in the odd group 0009 are
            // each kept, emptied or removed depending on the flags.
            byte[][] extra =
            {
                Element(Explicit, 0x0008, 0x0020, "DA", Str("20200101")),
                Element(Explicit, 0x0008, 0x0080, "LO", Str("General Hospital")),
                Element(Explicit, 0x0010, 0x0040, "CS", Str("M")),
                Element(Explicit, 0x0009, 0x0010, "LO", Str("PRIVATE")),
            };
            string path = Write(TempFolder(), "a.dcm", File(Explicit, Image(Explicit, 4, 3, 1, extra)));
            DICOM_File file = Open(path);
            DICOM_File.Parse(path, out DataSet set, out byte[] preamble);

            // With all four flags false, the patient values are replaced and everything else is
            // kept.
            DICOM_File.Parse(file.Anonymize(preamble, set, "New^Name", "NEW1", "19850101", false, false, false, false), out DataSet kept, out _);
            // The file is parsed again so the second Anonymize starts from a data set the first
            // call has not used.
            DICOM_File.Parse(path, out set, out preamble);
            DICOM_File.Parse(file.Anonymize(preamble, set, "New^Name", "NEW1", "19850101", true, true, true, true), out DataSet removed, out _);

            Assert.Equal("New^Name", Text(kept, Tag.Identifier.PatientsName));
            Assert.Equal("NEW1", Text(kept, Tag.Identifier.PatientID));
            Assert.Equal("19850101", Text(kept, Tag.Identifier.PatientsBirthDate));
            Assert.Equal("20200101", Text(kept, Tag.Identifier.StudyDate));
            Assert.True(kept.ContainsKey(Tag.Identifier.InstitutionName));
            // Tag keys put the element in the high 16 bits and the group in the low 16, so
            // 0x00100009 is (0009,0010).
            Assert.True(kept.ContainsKey((Tag.Identifier)0x00100009));
            // With all four flags true, the date and sex stay present but empty, while the
            // institution and private element are removed.
            Assert.Equal("", Text(removed, Tag.Identifier.StudyDate));
            Assert.Equal("", Text(removed, Tag.Identifier.PatientsSex));
            Assert.False(removed.ContainsKey(Tag.Identifier.InstitutionName));
            Assert.False(removed.ContainsKey((Tag.Identifier)0x00100009));
        }

        [Fact]
        public void Anonymize_CreatesMissingNameAndIdAndClearsErasedAreas()
        {
            // Drops every group 0x0010 element, so the file has no patient name or ID for
            // Anonymize to replace.
            byte[][] elements = Image(Explicit, 4, 3).Where(e => BitConverter.ToUInt16(e, 0) != 0x0010).ToArray();
            string path = Write(TempFolder(), "b.dcm", File(Explicit, elements));
            DICOM_File file = Open(path);
            file.Erase(new Erase(new Rectangle(1, 1, 2, 1), -1, file, Erase.Style.SingleFrame));
            DICOM_File.Parse(path, out DataSet set, out byte[] preamble);

            DICOM_File.Parse(file.Anonymize(preamble, set, "New^Name", "NEW1", "", false, false, false, false), out DataSet output, out _);

            Assert.Equal("New^Name", Text(output, Tag.Identifier.PatientsName));
            Assert.Equal("NEW1", Text(output, Tag.Identifier.PatientID));
            ushort[] pixels = Enumerable.Range(0, 12).Select(i => BitConverter.ToUInt16(output[Tag.Identifier.PixelData].Value, i * 2)).ToArray();
            // Pixels 5 and 6, under the erased rectangle, become 300, the window centre.
            Assert.Equal(new ushort[] { 0, 1, 2, 3, 4, 300, 300, 7, 8, 9, 10, 11 }, pixels);
        }

        [Fact]
        public void ExtractFrameFile_GivesOneFrame()
        {
            string folder = TempFolder();
            DICOM_File multi = Open(Write(folder, "multi.dcm", File(Explicit, Image(Explicit, 4, 3, 3))));

            // The bytes from ExtractFrameFile are written and reopened like any other file.
            DICOM_File extracted = Open(Write(folder, "frame.dcm", multi.ExtractFrameFile(1)));

            Assert.False(extracted.MultiFrame);
            Assert.Equal(1, extracted.NumberOfFrames);
            // Frame 1 holds 100 to 111, so the extracted frame is the middle one.
            Assert.Equal(Enumerable.Range(100, 12).Select(i => (ushort)i), extracted.GetImageData(0).Item3);
        }

        [Fact]
        public void Window_Calculate_ClampsScalesAndInverts()
        {
            // The expected values fit a linear window with centre 100 and width 51. Inputs up to
            // 74.5 give 0 and inputs above 124.5 give 255, while 100 gives (0.5 / 50 + 0.5) * 255
            // = 130 after truncation.
            var window = new Window(100, 51, 12, 1, 0, false, false, Window.VOI_LUT.LINEAR);
            var inverted = new Window(100, 51, 12, 1, 0, false, true, Window.VOI_LUT.LINEAR);
            // Slope 2 and intercept -100 map a stored 100 back to 100, hence the same 130.
            var rescaled = new Window(100, 51, 12, 2, -100, false, false, Window.VOI_LUT.LINEAR);
            // As a signed value, ushort.MaxValue is -1, which lies at the bottom edge of a window
            // centred on 0 with width 2.
            var signed = new Window(0, 2, 16, 1, 0, true, false, Window.VOI_LUT.LINEAR);
            // For linear exact, (50 - 100) / 200 + 0.5 = 0.25, and a quarter of 255 truncates to
            // 63.
            var exact = new Window(100, 200, 12, 1, 0, false, false, Window.VOI_LUT.LINEAR_EXACT);
            // For sigmoid, 255 / (1 + exp(-4 * (x - 100) / 50)) truncated gives 127 at 100, 175 at
            // 110 and 9 at 60.
            var sigmoid = new Window(100, 50, 12, 1, 0, false, false, Window.VOI_LUT.SIGMOID);

            Assert.Equal(0, window.Calculate(74));
            Assert.Equal(255, window.Calculate(126));
            Assert.Equal(130, window.Calculate(100));
            Assert.Equal(255, inverted.Calculate(74));
            Assert.Equal(130, rescaled.Calculate(100));
            Assert.Equal(0, signed.Calculate(ushort.MaxValue));
            Assert.Equal(63, exact.Calculate(50));
            // The three-argument form maps into the range 10 to 200; inverted, an input at the
            // bottom of the window lands on the top, 200.
            Assert.Equal(200, inverted.Calculate(74, 10, 200));
            Assert.Equal(127, sigmoid.Calculate(100));
            Assert.Equal(175, sigmoid.Calculate(110));
            Assert.Equal(9, sigmoid.Calculate(60));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SyncScroll_SeriesWithoutOrientation_DoNotFollow(bool frameOfReference)
        {
            // The image has no orientation, and a frame of reference UID is present in only one of
            // the two cases; neither case may let the other series follow.
            byte[][] extra = { frameOfReference ? Element(Explicit, 0x0020, 0x0052, "UI", Str("1.2.9\0")) : new byte[0] };
            string path = Write(TempFolder(), "s.dcm", File(Explicit, Image(Explicit, 4, 3, 1, extra)));
            DICOM_File.Parse(path, out DataSet set, out _);
            var study = new Study("1.2.3.1", "", new Patient("Doe^John", "ID42"));
            bool followed = false;
            foreach (string uid in new[] { "1.2.3.2", "1.2.3.3" })
            {
                var series = new Series(Path.GetDirectoryName(path), uid, study, set);
                // Each series gets one frame built by hand, so DoScroll can run without loading
                // any images.
                series.Frames = new System.Collections.Generic.List<Series.DefaultFrameData> { new Series.DefaultFrameData(new Size(4, 3), null, new ushort[12], new DICOM_File(path, null, series), 0) };
                // followed turns true if any series other than the scrolled one raises
                // OnScrollIndex.
                series.OnScrollIndex += (sender, index) => followed |= !ReferenceEquals(sender, study.Series["1.2.3.2"]);
                study.Series.Add(uid, series);
            }

            study.Series["1.2.3.2"].DoScroll(0, true, new System.Collections.Generic.List<Study>());

            Assert.False(followed);
        }

        [Fact]
        public void Modalities_Contains_MatchesSelectedFlagsExactly()
        {
            var all = new Modalities();
            var some = new Modalities { SelectedModalities = Modalities.Modality.Mri | Modalities.Modality.CT };

            // A default Modalities accepts any code.
            Assert.True(all.Contains("anything"));
            Assert.True(some.Contains("NM"));
            Assert.True(some.Contains("CT"));
            Assert.False(some.Contains("CR"));
            // Codes compare case-sensitively, and NM counts as selected under this pair of flags.
            Assert.False(some.Contains("ct"));
        }

        [Fact]
        public void Patient_GetAnonymizedBirthdate_FollowsEachOption()
        {
            var patient = new Patient("A", "1") { DateOfBirth = "19851230" };
            var unknown = new Patient("B", "2");

            // KeepBirthYear keeps the year and moves the date to January 1; with no known
            // birthdate, the year 1900 is used.
            Assert.Equal("19850101", patient.GetAnonymizedBirthdate(DICOM_File.BirthdateAnonymization.KeepBirthYear));
            Assert.Equal("19000101", unknown.GetAnonymizedBirthdate(DICOM_File.BirthdateAnonymization.KeepBirthYear));
            Assert.Equal("", patient.GetAnonymizedBirthdate(DICOM_File.BirthdateAnonymization.Full));
            Assert.Equal("19851230", patient.GetAnonymizedBirthdate(DICOM_File.BirthdateAnonymization.None));
        }

        [Fact]
        public void Erase_ClampsToImage_MultiFrameCoversSeries_AndUndoTakesItBack()
        {
            string folder = TempFolder();
            DICOM_File first = Open(Write(folder, "1.dcm", File(Explicit, Image(Explicit, 4, 3))));
            DICOM_File second = new DICOM_File(Write(folder, "2.dcm", File(Explicit, Image(Explicit, 4, 3))), null, first.Series);
            first.Series.Files.Add(second);

            // (-5, 1, 20, 2) is clipped to the 4 by 3 image, leaving (0, 1, 4, 2).
            first.Erase(new Erase(new Rectangle(-5, 1, 20, 2), -1, first, Erase.Style.SingleFrame));
            var multi = new Erase(new Rectangle(0, 0, 2, 2), -1, first, Erase.Style.MultiFrame);
            // A multi-frame erase is recorded on every file of the series, including second.
            first.Erase(multi);

            Assert.Equal(new Rectangle(0, 1, 4, 2), first.erasedAreas[0].area);
            Assert.Contains(multi, second.erasedAreas);
            // Undoing it removes the area from the other file as well.
            multi.Undo();
            Assert.Empty(second.erasedAreas);
            // Undoing the last entry on the first file's undo stack leaves that file with no
            // erased area.
            first.undoStack.Last().Undo();
            Assert.Empty(first.erasedAreas);
        }
    }
}
