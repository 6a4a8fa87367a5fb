/*
 * Maps a stored pixel value to a display intensity. The value is rescaled by slope and intercept,
 * passed through a linear, exact linear or sigmoid window of center and width, and optionally
 * inverted. Width and center stay adjustable after construction; the rescale values, signedness,
 * inversion and function are fixed.
 */
using System;

namespace RENTAREX
{
    public class Window : ICloneable
    {
        private double _width;
        public double width
        {
            get { return _width; }
            // Linear widths below 1 become 1, and the exact and sigmoid functions keep widths at 0
            // or above. At width 1 lowValue and highValue coincide, so Calculate never reaches the
            // linear branch that divides by width - 1.
            set
            {
                if ((lookupTableFunction == VOI_LUT.LINEAR) && value < 1)
                {
                    _width = 1;
                }
                else if ((lookupTableFunction == VOI_LUT.LINEAR_EXACT || lookupTableFunction == VOI_LUT.SIGMOID) && value < 0)
                {
                    _width = 0;
                }
                else
                {
                    _width = value;
                }
            }
        }
        public double center { get; set; }

        private readonly double rescaleSlope;
        private readonly double rescaleIntercept;
        private readonly bool signedImagePixels;
        private readonly bool invertedColor;
        private readonly VOI_LUT lookupTableFunction;

        /// <summary>
        /// this value is the maximum value that outputs as the low value
        /// <para>/// Result: Truncate(C - 0.5 - (W - 1) / 2) For DICOM Images</para>
        /// <para>/// Result: (C - W / 2) For Exact Representations</para>
        /// </summary>
        private int lowValue 
        { 
            // With center 40 and width 400, linear gives (int)(39.5 - 199.5) = -160 and exact
            // gives (int)(40 - 200) = -160; the casts truncate toward zero.
            get
            {
                if (lookupTableFunction == VOI_LUT.LINEAR_EXACT)
                {
                    return (int)(center - width / 2);
                }
                else
                {
                    return (int)(center - 0.5 - (width - 1) / 2);
                }
            }
        }
        /// <summary>
        /// this value is the minimum value that outputs as the high value
        /// <para>/// Result: Truncate(C - 0.5 + (W - 1) / 2) For DICOM Images</para>
        /// <para>/// Result: (C + W / 2) For Exact Representations</para>
        /// </summary>
        private int highValue 
        { 
            // For the same window, linear gives (int)(39.5 + 199.5) = 239 and exact gives 240.
            get
            {
                if (lookupTableFunction == VOI_LUT.LINEAR_EXACT)
                {
                    return (int)(center + width / 2);
                }
                else
                {
                    return (int)(center - 0.5 + (width - 1) / 2);
                }
            }
        }

        public Window(double center, double width, int bitsStored, double rescaleSlope, double rescaleIntercept, bool signedPixels, bool invertedColor, VOI_LUT lookupTableFunction)
        {
            // The function is set first, since the width setter clamps by it.
            this.lookupTableFunction = lookupTableFunction;
            // A width of -1 means the full stored range and a center of -1 its middle, so 12 bits
            // stored gives width 4096 and center 2048.
            this.width = width == -1 ? Math.Pow(2, bitsStored) : width;
            this.center = center == -1 ? this.width / 2 : center;

            this.rescaleSlope = rescaleSlope;
            this.rescaleIntercept = rescaleIntercept;
            signedImagePixels = signedPixels;
            this.invertedColor = invertedColor;
        }
        public int Calculate(ushort rawPixel, int minOutput = 0, int maxOutput = 255)
        {
            double realValue;
            // Signed pixels reinterpret the 16 bits as two's complement, so 0xFFFF is -1 before
            // slope and intercept apply.
            if (signedImagePixels)
            {
                realValue = (short)rawPixel * rescaleSlope + rescaleIntercept;
            }
            else
            {
                realValue = rawPixel * rescaleSlope + rescaleIntercept;
            }
            int output = 0;
            // The sigmoid uses every input without clamping; the linear forms clamp at lowValue
            // and highValue first.
            if (lookupTableFunction == VOI_LUT.SIGMOID)
            {
                output = (int)((maxOutput - minOutput) / (1 + Math.Exp(-4 * (realValue - center) / width)) + minOutput);
            }
            else if (realValue <= lowValue)
            {
                output = minOutput;
            }
            else if (realValue > highValue)
            {
                output = maxOutput;
            }
            else
            {
                if (lookupTableFunction == VOI_LUT.LINEAR_EXACT)
                {
                    output = (int)((((realValue - center) / width + 0.5) * (maxOutput - minOutput)) + minOutput);
                }
                else
                {
                    // With center 40, width 400 and output 0 to 255, an input of 40 gives ((0.5 /
                    // 399) + 0.5) * 255 ≈ 127.8, truncated to 127.
                    output = (int)(((((realValue - (center - 0.5)) / (width - 1)) + 0.5) * (maxOutput - minOutput)) + minOutput);
                }
            }
            if (invertedColor)
            {
                // Mirrors the output within its range: with 0 to 255, 200 becomes 55.
                output = maxOutput + minOutput - output;
            }
            return output;
        }

        public override string ToString()
        {
            return ToString(false);
        }
        public string ToString(bool allInfo)
        {
            if (allInfo)
            {
                return string.Format("Window: {0} : {1}\n", Math.Round(center), Math.Round(width)) +
                       string.Format("Slope: {0} | Intercept: {1}\n", rescaleSlope, rescaleIntercept) +
                       "Function: " + lookupTableFunction.ToString() + "\n" +
                       string.Format("Low Value: {0} | High Value: {1}", lowValue, highValue);
            }
            else
            {
                // Prints the rounded width and then the center, e.g. "W:400 L:40".
                return string.Format("W:{0} L:{1}", Math.Round(width), Math.Round(center));
            }
        }
        public object Clone()
        {
            // Every field is a value type, so the shallow copy is fully independent.
            return MemberwiseClone();
        }
        public enum VOI_LUT
        {
            LINEAR,
            LINEAR_EXACT,
            SIGMOID,
        }
    }
}
