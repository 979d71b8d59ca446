// Small stand-in for the part of the AForge.NET AForge.Math library that TallaLin/ScaleData.cs
// uses (the library is served by no package registry here): Complex with Re/Im, and a direct
// discrete Fourier transform with the progress-callback overload ScaleData calls.
using System;

namespace AForge.Math
{
    public struct Complex
    {
        public double Re;
        public double Im;

        public Complex(double re, double im)
        {
            Re = re;
            Im = im;
        }
    }

    public static class FourierTransform
    {
        public enum Direction
        {
            Forward = 1,
            Backward = -1
        };

        /// <summary>
        /// Direct DFT in place, O(n²). The forward result is divided by n (backward is not), so
        /// a constant signal of value w gives w in bin 0. progress receives the percentage of
        /// output bins done, 0..100, each time it grows by at least perc_step, and 100 at the end.
        /// </summary>
        public static void DFT(Complex[] data, Direction direction, Action<int> progress, int perc_step)
        {
            int n = data.Length;
            Complex[] dst = new Complex[n];
            int last_perc = 0;

            for (int i = 0; i < n; i++)
            {
                double arg = -(int)direction * 2.0 * System.Math.PI * i / n;
                double re = 0, im = 0;
                for (int j = 0; j < n; j++)
                {
                    double cos = System.Math.Cos(j * arg);
                    double sin = System.Math.Sin(j * arg);
                    re += data[j].Re * cos - data[j].Im * sin;
                    im += data[j].Re * sin + data[j].Im * cos;
                }
                dst[i] = new Complex(re, im);

                if (progress != null)
                {
                    int perc = (int)((long)(i + 1) * 100 / n);
                    if (perc == 100 || perc - last_perc >= perc_step)
                    {
                        last_perc = perc;
                        progress(perc);
                    }
                }
            }

            double scale = direction == Direction.Forward ? 1.0 / n : 1.0;
            for (int i = 0; i < n; i++)
            {
                data[i].Re = dst[i].Re * scale;
                data[i].Im = dst[i].Im * scale;
            }
        }
    }
}
