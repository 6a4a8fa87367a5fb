// Stand-in for the third-party JPEG lossless decoder that RENTAREX calls (credited in the program's
// Attributions). It keeps only the members RENTAREX uses and hands the decoding to NuGet JpegLibrary.
using System.Runtime.CompilerServices;
using JpegLibrary;

namespace JPEGLossless
{
    public class JPEGLosslessDecoder
    {
        private readonly byte[] _data;

        public JPEGLosslessDecoder(byte[] data)
        {
            _data = data;
        }

        /// <summary>
        /// Decodes the whole image; result[c] holds the samples of component c, row by row.
        /// </summary>
        public int[][] decode()
        {
            JpegDecoder decoder = new JpegDecoder();
            decoder.SetInput(_data);
            decoder.Identify();
            SampleWriter writer = new SampleWriter(decoder.Width, decoder.Height, decoder.NumberOfComponents);
            decoder.SetOutputWriter(writer);
            decoder.Decode();
            return writer.Samples;
        }

        private class SampleWriter : JpegBlockOutputWriter
        {
            private readonly int _width;
            private readonly int _height;
            public readonly int[][] Samples;

            public SampleWriter(int width, int height, int components)
            {
                _width = width;
                _height = height;
                Samples = new int[components][];
                for (int c = 0; c < components; c++)
                {
                    Samples[c] = new int[width * height];
                }
            }

            public override void WriteBlock(ref short block, int componentIndex, int x, int y)
            {
                for (int row = 0; row < 8 && y + row < _height; row++)
                {
                    for (int col = 0; col < 8 && x + col < _width; col++)
                    {
                        Samples[componentIndex][(y + row) * _width + x + col] = (ushort)Unsafe.Add(ref block, row * 8 + col);
                    }
                }
            }
        }
    }
}
