/*
 * Low-pass and band-pass filters a small 2D grid of values in the frequency domain. A public
 * filter call copies the row-major input into a 2D array and pads it to a 32 x 32 buffer whose
 * border holds the input minimum. It also lists half the buffer positions, sorted by distance from
 * the centre. BandPassFilter then takes the centred 2D transform and walks that list nearest
 * first. It inverse-transforms each position together with its mirror and sums the real parts of
 * those whose rank lies in the chosen range. The sum is cropped back to the input size and written
 * over the caller's array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;

using System.Windows;


namespace Shared.FFT
{
    /// <summary>
    /// One instance keeps the buffers of the last call in its fields, so the input, filter and
    /// output steps of one call must run on the same instance with no other call in between.
    /// </summary>
    public class TwoD_FFT
    {
        /// <summary>
        /// Both start at plus or minus 10000 and are reset in Set2DInput; if every input is above
        /// 10000 the minimum stays 10000, and if every input is below -10000 the maximum stays
        /// -10000.
        /// </summary>
        private double _2DInputDataMaxValue = -10000;
        private double _2DInputDataMinValue = 10000;
        private double[,] _2DInputData;
        private double[,] _2DOutputData;
        private int _width;
        private int _height;
        /// <summary>
        /// The 32 x 32 sum of the real parts of each accepted pair's inverse transform, before
        /// cropping.
        /// </summary>
        private double[,] _reconstructedImage;
        /// <summary>
        /// The offset of the input inside the 32 x 32 buffer; for 20 columns _placex is (32 - 20) /
        /// 2 = 6, so the data fills columns 6 to 25.
        /// </summary>
        private int _placex;
        private int _placey;
        /// <summary>
        /// The padded 32 x 32 copy of the input that is actually transformed.
        /// </summary>
        private double[,] _image2DArray;
        private int _image2DArraySize;
        /// <summary>
        /// Positions with X as the first index (0 to 31) and Y as the second (0 to 16), sorted
        /// nearest to the centre first.
        /// </summary>
        private System.Windows.Point[] _coordinateLeftHalf;
        /// <summary>
        /// Index 16, where the centred transform puts zero frequency.
        /// </summary>
        private int _image2DArrayCentre;
        /// <summary>
        /// These indices are positions in _frequencies, that is, in the distance-sorted half-plane
        /// list of 32*17 = 544 entries, and not bin numbers. BandPassFilterMaxFrequencyIndex of 384
        /// must stay below 544.
        /// </summary>
        public const int DefaultMaxFrequencyIndex = 64;
        public const int SmoothingMaxFrequencyIndex = 48;
        public const int BandPassFilterMinFrequencyIndex = 4;
        public const int BandPassFilterMaxFrequencyIndex = 384;

        /// <summary>
        /// The constructor always overwrites this with its frequencyIndex argument.
        /// </summary>
        private int MaxFrequencyIndex = DefaultMaxFrequencyIndex;
        private int BandPassMaxFrequencyIndex = BandPassFilterMaxFrequencyIndex;
        private int BandPassMinFrequencyIndex = BandPassFilterMinFrequencyIndex;
        private double _sampleRate;
        /// <summary>
        /// Holds one entry per list position, rising linearly with that position rather than with
        /// the position's actual distance.
        /// </summary>
        private double[] _frequencies;


        /// <summary>
        /// frequencyIndex becomes the upper list rank used by LowPassFilter and must be 0 to 543,
        /// since it indexes _frequencies. The fixed sample rate scales the bounds and the
        /// _frequencies entries alike, so it does not change which positions pass.
        /// </summary>
        public TwoD_FFT(int frequencyIndex)
        {
            double sampleRate = 12000;
            MaxFrequencyIndex = frequencyIndex;
            BandPassMaxFrequencyIndex = BandPassFilterMaxFrequencyIndex;
            BandPassMinFrequencyIndex = BandPassFilterMinFrequencyIndex;
            _sampleRate = sampleRate;
        }

        /// <summary>
        /// Keeps ranks 0 to MaxFrequencyIndex. With the default of 64 the bounds are 0 and 64 *
        /// 12000 / 543 / 2, about 707.2, so 65 list entries and their mirrors are summed, including
        /// the zero-frequency centre. values must hold rows * columns items in row-major order and
        /// is overwritten in place.
        /// </summary>
        public void LowPassFilter(ref double[] values, int rows, int columns)
        {
            Set2DInput(values, rows, columns);
            double a = _frequencies[0];
            double b = _frequencies[MaxFrequencyIndex];
            BandPassFilter(a, b);
            Get2DOutput(ref values, rows, columns);
        }

        /// <summary>
        /// Keeps ranks 4 to 384: the four entries nearest the centre, the zero-frequency term among
        /// them, are dropped, and the first rank above 384 ends the walk.
        /// </summary>
        public void BandPassFilter(ref double[] values, int rows, int columns)
        {
            Set2DInput(values, rows, columns);
            double minFrequency = _frequencies[BandPassMinFrequencyIndex];
            double maxFrequency = _frequencies[BandPassMaxFrequencyIndex];
            BandPassFilter(minFrequency, maxFrequency);
            Get2DOutput(ref values, rows, columns);
        }

        /// <summary>
        /// Filters by rank in the distance-sorted list rather than by true radius; each list entry
        /// that is not skipped advances ind by one. Set2DInput must first have filled
        /// _image2DArray, _coordinateLeftHalf and _frequencies.
        /// </summary>
        private void BandPassFilter(double minFrequency, double maxFrequency)
        {
            System.Windows.Point coordinateRightMatch = new System.Windows.Point(0, 0);
            int imageArraySize = _image2DArray.GetLength(0);
            Complex[,] FilteredImage = new Complex[imageArraySize, imageArraySize];

            _reconstructedImage = new double[imageArraySize, imageArraySize];

            // The forward transform is divided by 32 * 32, with zero frequency at [16,16].
            Complex[,] FT2 = Calculate2DFT(_image2DArray);
            int ind = 0;
            foreach (System.Windows.Point coordinateLeftHalf in _coordinateLeftHalf)
            {
                // On the centre row, a position right of the centre has its mirror on the same row
                // left of the centre, which the walk already reaches, so these entries are
                // skipped.
                if (coordinateLeftHalf.Y == _image2DArrayCentre && coordinateLeftHalf.X > _image2DArrayCentre) { continue; }
                // (32 - X) % 32 gives the partner position in the centred layout: X = 20 pairs
                // with 12, the centre 16 pairs with itself, and 0 maps back to 0.
                coordinateRightMatch.X = (imageArraySize - coordinateLeftHalf.X) % imageArraySize;
                coordinateRightMatch.Y = (imageArraySize - coordinateLeftHalf.Y) % imageArraySize;

                // FilteredImage is zero everywhere except this position and its mirror, so its
                // inverse is the contribution of this one pair alone.
                FilteredImage[(int)coordinateLeftHalf.X, (int)coordinateLeftHalf.Y] = FT2[(int)coordinateLeftHalf.X, (int)coordinateLeftHalf.Y];
                FilteredImage[(int)coordinateRightMatch.X, (int)coordinateRightMatch.Y] =
                    FT2[(int)coordinateRightMatch.X, (int)coordinateRightMatch.Y];

                // The inverse is not normalized while the forward transform was divided by 1024,
                // so each contribution comes out at the scale of the input.
                Complex[,] iFT2 = Calculate2DIFT(FilteredImage);

                // _frequencies rises with ind, so the first entry above maxFrequency ends the
                // loop, and entries below minFrequency are cleared and skipped. For
                // BandPassFilter, ind 0 to 3 are skipped, 4 to 384 are summed and 385 breaks.
                if (_frequencies[ind] > maxFrequency || _frequencies[ind]<minFrequency)
                {
                    if (_frequencies[ind] > maxFrequency) break;
                    FilteredImage[(int)coordinateLeftHalf.X, (int)coordinateLeftHalf.Y] = Complex.Zero;
                    FilteredImage[(int)coordinateRightMatch.X, (int)coordinateRightMatch.Y] =
                        Complex.Zero;
                    ind++;

                    continue;
                }

                // The imaginary part is dropped; only the real part of each pair's inverse is
                // added.
                for (int i = 0; i < imageArraySize; i++)
                {
                    for (int j = 0; j < imageArraySize; j++)
                    {
                        _reconstructedImage[i, j] += iFT2[i, j].Real;
                    }
                }
                
                // Clearing both positions returns FilteredImage to all zeros before the next pair
                // is placed.
                FilteredImage[(int)coordinateLeftHalf.X, (int)coordinateLeftHalf.Y] = Complex.Zero;
                FilteredImage[(int)coordinateRightMatch.X, (int)coordinateRightMatch.Y] =
                    Complex.Zero;
                ind++;
            }

            // Crops the centred input region back out of the 32 x 32 result.
            _2DOutputData = new double[_height, _width];

            for (int i = _placey; i < imageArraySize; i++)
            {
                for (int j = _placex; j < imageArraySize; j++)
                {
                    if (j < _width + _placex && i < _height + _placey)
                    {
                        _2DOutputData[i - _placey, j - _placex] = _reconstructedImage[i, j];
                    }
                }
            }
        }

        /// <summary>
        /// Returns false and changes nothing when values.Length is not rows * columns. Otherwise it
        /// reads values[i * columns + j] into row i, column j, records the minimum and maximum, and
        /// rebuilds the padded buffer, the sorted list and _frequencies.
        /// </summary>
        private bool Set2DInput(double[] values, int rows, int columns)
        {
            if (rows * columns == values.Length)
            {
                _height = rows;
                _width = columns;
                _2DInputDataMaxValue = -10000;
                _2DInputDataMinValue = 10000;
                _2DInputData = new double[_height, _width];
                for (int i = 0; i < _height; i++)
                {
                    for (int j = 0; j < _width; j++)
                    {
                        double val = values[i * _width + j];
                        _2DInputData[i, j] = val;

                        if (val > _2DInputDataMaxValue)
                        {
                            _2DInputDataMaxValue = val;
                        }
                        if (val < _2DInputDataMinValue)
                        {
                            _2DInputDataMinValue = val;
                        }
                    }
                }
                // This must follow the scan above, because the padding uses _2DInputDataMinValue.
                CopyToImageBuffer();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Crops _reconstructedImage again and copies it back in row-major order. It returns false
        /// and leaves values untouched unless rows and columns equal those given to Set2DInput.
        /// </summary>
        private bool Get2DOutput(ref double[] values, int rows, int columns)
        {
            CopyFromReconstructedImageBuffer();
            if (_2DOutputData != null && rows * columns == values.Length && columns == _width && rows == _height && _2DInputData != null)
            {
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < columns; j++)
                    {
                        values[i * columns + j] = _2DOutputData[i, j];
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The buffer is always 32 x 32. Input wider or taller than 32 makes _placex or _placey
        /// negative, and the copy then indexes outside the buffer.
        /// </summary>
        private void CopyToImageBuffer()
        {
            _image2DArraySize = 32;
            _image2DArray = new double[_image2DArraySize, _image2DArraySize];
            for (int i = 0; i < _image2DArraySize; i++)
            {
                for (int j = 0; j < _image2DArraySize; j++)
                {
                    _image2DArray[i, j] = _2DInputDataMinValue;
                }
            }
            // Integer division puts an odd margin's extra cell after the data: 31 columns give
            // _placex 0 and leave column 31 as padding.
            _placex = (_image2DArraySize - _width) / 2;
            _placey = (_image2DArraySize - _height) / 2;
            for (int i = _placey; i < _image2DArraySize; i++)
            {
                for (int j = _placex; j < _image2DArraySize; j++)
                {
                    if (j < _width + _placex && i < _height + _placey)
                    {
                        _image2DArray[i, j] = _2DInputData[i - _placey, j - _placex];
                    }
                }
            }
            _image2DArrayCentre = _image2DArraySize / 2;
            // Holds the half plane with Y up to the centre: 32 * 17 = 544 points, which Array.Sort
            // then orders by distance from (16,16).
            _coordinateLeftHalf = new System.Windows.Point[_image2DArraySize * (_image2DArrayCentre + 1)];
            int ind = 0;
            for (int i = 0; i < _image2DArraySize; i++)
            {
                for (int j = 0; j <= _image2DArrayCentre; j++)
                {
                    _coordinateLeftHalf[ind].X = i;
                    _coordinateLeftHalf[ind].Y = j;
                    ind++;
                }
            }

            // Array.Sort is not stable, so entries at equal distance, such as (16,15), (15,16) and
            // (17,16), come out in an unspecified order, and that order decides which of them fall
            // inside a rank cut-off.
            IComparer myComparer = new PointDistanceFromCenterComparer(_image2DArrayCentre);
            Array.Sort(_coordinateLeftHalf, myComparer);

            // Needs the finished list, because the length of _frequencies is taken from it.
            Frequencies(_sampleRate);
        }

        /// <summary>
        /// Uses the same crop as the end of BandPassFilter, taking rows _placey to _placey +
        /// _height - 1 and columns _placex to _placex + _width - 1.
        /// </summary>
        private void CopyFromReconstructedImageBuffer()
        {
            _2DOutputData = new double[_height, _width];

            for (int i = _placey; i < _image2DArraySize; i++)
            {
                for (int j = _placex; j < _image2DArraySize; j++)
                {
                    if (j < _width + _placex && i < _height + _placey)
                    {
                        _2DOutputData[i - _placey, j - _placex] = _reconstructedImage[i, j];
                    }
                }
            }
        }

        /// <summary>
        /// Shifts the centre to the origin, runs the forward 2D FFT in place, then shifts back so
        /// zero frequency sits at the middle index.
        /// </summary>
        private Complex[,] Calculate2DFT(double[,] values)
        {
            Complex[,] F2 = IFFTShift(values);
            F_FFT2(F2);
            return FFTShift(F2);
        }

        /// <summary>
        /// Mirrors Calculate2DFT with the backward transform, which is not divided by the size.
        /// </summary>
        private Complex[,] Calculate2DIFT(Complex[,] values)
        {
            Complex[,] f2 = IFFTShift(values);
            I_FFT2(f2);
            f2 = FFTShift(f2);
            return f2;
        }

        /// <summary>
        /// _frequencies[i] depends only on i, so the values are ranks times a fixed step, not
        /// values derived from each position's distance.
        /// </summary>
        private void Frequencies(double sampleRate)
        {
            int n = _coordinateLeftHalf.Length;
            _frequencies = new double[n];
            // Spreads n values evenly from 0 to about sampleRate/2. For n = 544 the step is
            // 12000/543/2, about 11.05.
            double inc = sampleRate / (n - 1) / 2;
            for (int i = 0; i < n; i++)
            {
                _frequencies[i] = i * inc;
            }
        }



        /// <summary>
        /// The numeric value is the sign of the rotation angle, and Forward or Backward also
        /// selects the cache column.
        /// </summary>
        private enum Direction : int
        {
            Forward = 1,
            Backward = -1
        }

        /// <summary>
        /// Transforms data in place and divides by the element count.
        /// </summary>
        public void F_FFT2(Complex[,] data)
        {
            FFT2(data, Direction.Forward);
        }

        public void I_FFT2(Complex[,] data)
        {
            FFT2(data, Direction.Backward);
        }

        /// <summary>
        /// Transforms in place, rows first and then each column of that result. Both sizes must be
        /// powers of two from 2 to 16384, or ArgumentException is thrown. Since FFT scales each
        /// forward pass, a forward 2D transform divides by n * m overall, which is 1024 for 32 x
        /// 32.
        /// </summary>
        private void FFT2(Complex[,] data, Direction direction)
        {
            int n = data.GetLength(0);
            int m = data.GetLength(1);

            if ((!IsPowerOf2(n)) || (!IsPowerOf2(m)) || (n < minLength) || (n > maxLength) || (m < minLength) || (m > maxLength))
            {
                throw new ArgumentException("Incorrect data length.");
            }
            // A single row buffer is reused for every row, and likewise a single column buffer for
            // every column.
            Complex[] row = new Complex[m];
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < m; j++)
                {
                    row[j] = data[i, j];
                }
                FFT(row, direction);
                for (int j = 0; j < m; j++)
                {
                    data[i, j] = row[j];
                }
            }
            Complex[] col = new Complex[n];
            for (int j = 0; j < m; j++)
            {
                for (int i = 0; i < n; i++)
                {
                    col[i] = data[i, j];
                }
                FFT(col, direction);
                for (int i = 0; i < n; i++)
                {
                    data[i, j] = col[i];
                }
            }
            
        }

        /// <summary>
        /// Runs an iterative radix-2 transform: a bit-reversal reorder, then Log2(n) butterfly
        /// levels whose span mmax doubles 1, 2, 4 and so on. Only the forward direction divides by
        /// n, so a forward pass followed by a backward pass returns the input.
        /// </summary>
        private void FFT(Complex[] data, Direction direction)
        {
            int n = data.Length;
            int m = Log2(n);

            ReorderData(data);

            int mmax = 1;
            int istep;
            for (int level = 1; level <= m; level++)
            {
                // The table for this level has mmax = 2^(level - 1) entries, one per butterfly
                // offset i.
                Complex[] rotation = GetComplexRotation(level, direction);
                istep = mmax << 1;
                for (int i = 0; i < mmax; i++)
                {
                    Complex w = rotation[i];
                    // Each butterfly gives v + w·u and v - w·u; real and imag are the product w·u
                    // written out by hand.
                    for (int j = i; j < n; j += istep)
                    {
                        int k = j + mmax;
                        Complex v = data[j];
                        Complex u = data[k];
                        double real = u.Real * w.Real - u.Imaginary * w.Imaginary;
                        double imag = u.Real * w.Imaginary + u.Imaginary * w.Real;

                        data[j] = new Complex( data[j].Real + real, data[j].Imaginary + imag);
                        data[k] = new Complex( v.Real - real, v.Imaginary - imag);
                    }
                }
                mmax = istep;
            }
            // Example: 32 ones give 32 at index 0 before this step and 1 after it.
            if (direction == Direction.Forward)
            {
                // normalization
                for (int i = 0; i < n; i++)
                {
                    data[i] = new Complex(data[i].Real / n, data[i].Imaginary / n);
                }
            }
        }

        /// <summary>
        /// maxBits of 14 matches 16384 = 2^14 and the 14 slots of both caches below.
        /// </summary>
        private const int minLength = 2;
        private const int maxLength = 16384;
        private const int minBits = 1;
        private const int maxBits = 14;

        /// <summary>
        /// Indexed by [level - 1, direction column] and filled on first use, then kept for the life
        /// of the instance.
        /// </summary>
        private Complex[,][] complexRotation = new Complex[14, 2][];
        /// <summary>
        /// Indexed by bit count minus one and filled on first use.
        /// </summary>
        private int[][] reversedBits = new int[14][];

        /// <summary>
        /// Shifts each dimension circularly by half, moving index 0 to the middle; for 32, index i
        /// goes to (i + 16) % 32. When both sizes are odd every element moves once; otherwise each
        /// step swaps a pair, with j covering the first half of the columns. Here the arrays are
        /// always square, so width taking GetLength(0) does not matter.
        /// </summary>
        private Complex[,] FFTShift(Complex[,] values)
        {
            int width = values.GetLength(0);
            int height = values.GetLength(1);
            int hw = width / 2;
            int hh = height / 2;
            Complex[,] shifted = new Complex[height, width];

            if ((width * height) % 2 != 0)
            { // it is odd
                for (int i = 0; i < height; ++i)
                {
                    int ri = (i + hh) % height;
                    for (int j = 0; j < width; ++j)
                    {
                        int rj = (j + hw) % width;
                        shifted[ri, rj] = values[i, j];
                    }
                }
            }
            else
            {
                for (int i = 0; i < height; ++i)
                {
                    int ri = (i + hh) % height;
                    for (int j = 0; j < hw; ++j)
                    {
                        int rj = (j + hw) % width;
                        shifted[i, j] = values[ri, rj];
                        shifted[ri, rj] = values[i, j];
                    }
                }
            }


            // The result is copied into a second array of the same shape, and that array is
            // returned.
            Complex[,] shifted2 = new Complex[height, width];
            for (int i = 0; i < height; ++i)
            {
                for (int j = 0; j < width; ++j)
                {
                    shifted2[i, j] = shifted[i, j];
                }
            }

            return shifted2;
        }

        /// <summary>
        /// Converts each value to a Complex with a zero imaginary part before shifting.
        /// </summary>
        private Complex[,] IFFTShift(double[,] values)
        {
            int width = values.GetLength(0);
            int height = values.GetLength(1);
            int hw = width / 2;
            int hh = height / 2;
            Complex[,] complexValues = new Complex[height, width];

            for (int x = 0; x <= height - 1; x++)
            {
                for (int y = 0; y <= width - 1; y++)
                {
                    complexValues[x, y] = new Complex(values[x, y], 0);
                }
            }

            return IFFTShift(complexValues);
        }

        /// <summary>
        /// Rounds the half sizes up when odd so that it undoes FFTShift: for length 5, FFTShift
        /// moves by 2 and this by 3, a total of 5. For even sizes both move by exactly half and act
        /// the same.
        /// </summary>
        private Complex[,] IFFTShift(Complex[,] values)
        {
            int width = values.GetLength(0);
            int height = values.GetLength(1);
            int hw = width / 2;
            if (width % 2 != 0) hw += 1;
            int hh = height / 2;
            if (height % 2 != 0) hh += 1;
            Complex[,] shifted = new Complex[height, width];

            if ((width * height) % 2 != 0)
            { // it is odd
                for (int i = 0; i < height; ++i)
                {
                    int ri = (i + hh) % height;
                    for (int j = 0; j < width; ++j)
                    {
                        int rj = (j + hw) % width;
                        shifted[ri, rj] = values[i, j];
                    }
                }
            }
            else
            {
                for (int i = 0; i < height; ++i)
                {
                    int ri = (i + hh) % height;
                    for (int j = 0; j < hw; ++j)
                    {
                        int rj = (j + hw) % width;
                        shifted[i, j] = values[ri, rj];
                        shifted[ri, rj] = values[i, j];
                    }
                }
            }


            Complex[,] shifted2 = new Complex[height, width];
            for (int i = 0; i < height; ++i)
            {
                for (int j = 0; j < width; ++j)
                {
                    shifted2[i, j] = shifted[i, j];
                }
            }

            return shifted2;
        }

        /// <summary>
        /// For n = 2^(numberOfBits - 1) this returns w^0 to w^(n-1), where w = cos(π/n) +
        /// i·direction·sin(π/n). The powers come from repeated multiplication, so rounding builds
        /// up along the table. Example: level 2 gives n = 2 and the forward values 1 and i.
        /// </summary>
        private Complex[] GetComplexRotation(int numberOfBits, Direction direction)
        {
            int directionIndex = (direction == Direction.Forward) ? 0 : 1;

            // check if the array is already calculated
            if (complexRotation[numberOfBits - 1, directionIndex] == null)
            {
                int n = 1 << (numberOfBits - 1);
                double uR = 1.0;
                double uI = 0.0;
                double angle = Math.PI / n * (int)direction;
                double wR = Math.Cos(angle);
                double wI = Math.Sin(angle);
                double t;
                Complex[] rotation = new Complex[n];
                
                for (int i = 0; i < n; i++)
                {
                    rotation[i] = new Complex(uR, uI);
                    t = uR * wI + uI * wR;
                    uR = uR * wR - uI * wI;
                    uI = t;
                }
                
                complexRotation[numberOfBits - 1, directionIndex] = rotation;
            }

            return complexRotation[numberOfBits - 1, directionIndex];
        }

        /// <summary>
        /// Builds the table of i with its lowest numberOfBits bits reversed. For 5 bits, 1 (00001)
        /// maps to 16 (10000) and 6 (00110) maps to 12 (01100). Bit counts outside 1 to 14 throw.
        /// </summary>
        private int[] GetReversedBits(int numberOfBits)
        {
            if ((numberOfBits < 1) || (numberOfBits > maxBits))
                throw new ArgumentOutOfRangeException();

            // check if the array is already calculated
            if (reversedBits[numberOfBits - 1] == null)
            {
                int n = Pow2(numberOfBits);
                int[] rBits = new int[n];

                for (int i = 0; i < n; i++)
                {
                    int oldBits = i;
                    int newBits = 0;

                    for (int j = 0; j < numberOfBits; j++)
                    {
                        newBits = (newBits << 1) | (oldBits & 1);
                        oldBits = (oldBits >> 1);
                    }
                    rBits[i] = newBits;
                }
                reversedBits[numberOfBits - 1] = rBits;
            }
            return reversedBits[numberOfBits - 1];
        }

        /// <summary>
        /// Swapping only when s &gt; i exchanges each pair once and leaves indices that reverse to
        /// themselves in place.
        /// </summary>
        private void ReorderData(Complex[] data)
        {
            int len = data.Length;

            if ((len < 2) || (len > maxLength) || (!IsPowerOf2(len)))
                   throw new ArgumentException("Incorrect data length.");

            int[] rBits = GetReversedBits(Log2(len));

            for (int i = 0; i < len; i++)
            {
                int s = rBits[i];

                if (s > i)
                {
                    Complex t = data[i];
                    data[i] = data[s];
                    data[s] = t;
                }
            }
        }

        /// <summary>
        /// Returns 0 instead of throwing for powers outside 0 to 30, since 1 &lt;&lt; 31 would be
        /// negative.
        /// </summary>
        public int Pow2(int power)
        {
            if ((power < 0) || (power > 30))
                return 0;
            return (1 << power);
        }

        /// <summary>
        /// Returns the smallest k with 2^k at least x, so it is exact for powers of two and rounds
        /// up otherwise: 32 gives 5, 33 gives 6, and x of 1 or less gives 0.
        /// </summary>
        private int Log2(int x)
        {
            if (x <= 65536)
            {
                if (x <= 256)
                {
                    if (x <= 16)
                    {
                        if (x <= 4)
                        {
                            if (x <= 2)
                            {
                                if (x <= 1)
                                    return 0;
                                return 1;
                            }
                            return 2;
                        }
                        if (x <= 8)
                            return 3;
                        return 4;
                    }
                    if (x <= 64)
                    {
                        if (x <= 32)
                            return 5;
                        return 6;
                    }
                    if (x <= 128)
                        return 7;
                    return 8;
                }
                if (x <= 4096)
                {
                    if (x <= 1024)
                    {
                        if (x <= 512)
                            return 9;
                        return 10;
                    }
                    if (x <= 2048)
                        return 11;
                    return 12;
                }
                if (x <= 16384)
                {
                    if (x <= 8192)
                        return 13;
                    return 14;
                }
                if (x <= 32768)
                    return 15;
                return 16;
            }
            if (x <= 16777216)
            {
                if (x <= 1048576)
                {
                    if (x <= 262144)
                    {
                        if (x <= 131072)
                            return 17;
                        return 18;
                    }
                    if (x <= 524288)
                        return 19;
                    return 20;
                }
                if (x <= 4194304)
                {
                    if (x <= 2097152)
                        return 21;
                    return 22;
                }
                if (x <= 8388608)
                    return 23;
                return 24;
            }
            if (x <= 268435456)
            {
                if (x <= 67108864)
                {
                    if (x <= 33554432)
                        return 25;
                    return 26;
                }
                if (x <= 134217728)
                    return 27;
                return 28;
            }
            if (x <= 1073741824)
            {
                if (x <= 536870912)
                    return 29;
                return 30;
            }
            return 31;
        }
        
        /// <summary>
        /// x &amp; (x - 1) clears the lowest set bit, which leaves zero only when x had a single
        /// bit set.
        /// </summary>
        private bool IsPowerOf2(int x)
        {
            if (x <= 0)
                return false;
            return (x & (x - 1)) == 0;
        }
    }

    /// <summary>
    /// Orders points by Euclidean distance from (centre, centre), nearest first. It goes through
    /// the non-generic IComparer, so the items arrive as objects and are unboxed to Point.
    /// </summary>
    class PointDistanceFromCenterComparer : IComparer
    {
        private int _centre;

        public PointDistanceFromCenterComparer(int centre)
        {
            _centre = centre;
        }

        public int Compare(Object x, Object y)
        {
            if (x == null && y == null) return 0;

            Point a = (Point)x;
            Point b = (Point)y;
            double aDistance = CalculateDistanceFromCentre(a);
            double bDistance = CalculateDistanceFromCentre(b);
            if (aDistance < bDistance)
                return -1;
            else if (aDistance == bDistance)
                return 0;
            else return 1;
        }

        private double CalculateDistanceFromCentre(Point coordinates)
        {
            return Math.Sqrt(Math.Pow(coordinates.X - _centre, 2) + Math.Pow(coordinates.Y - _centre, 2));
        }
    }
}
