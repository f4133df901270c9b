/*
 * Produces normally distributed numbers with a settable mean and standard deviation by applying
 * the Box–Muller transform to two uniform draws.
 */
using System;

namespace DICOMViewer.Gaussian {
    public class Random {
        /// <summary>
        /// Reading Value draws a new sample, so two reads give different numbers.
        /// </summary>
        public double Value { get { return Next(); } }
        public double Ave {
            get { return av_; }
            set { av_ = value; }
        }
        public double SD {
            get { return sd_; }
            set { sd_ = value; }
        }

        private Uniform.Random rnd_;
        private double av_;
        private double sd_ = 1;

        public Random() {
            rnd_ = new Uniform.Random();
        }
        public Random(double ave, double sd) {
            rnd_ = new Uniform.Random();
            av_ = ave;
            sd_ = sd;
        }
        public Random(uint seed, double ave, double sd) {
            rnd_ = new Uniform.Random(seed);
            av_ = ave;
            sd_ = sd;
        }

        public void Initialize(uint seed) {
            rnd_.Initialize(seed);
        }

        public double Next() {
            // Each sample uses two uniform draws and only the cosine result, scaled by SD and
            // shifted by Ave.
            return sd_ * Math.Sqrt(-2 * Math.Log(1 - rnd_.Real2()))
                * Math.Cos(2 * Math.PI * (1 - rnd_.Real2())) + av_;
        }
    }
}
