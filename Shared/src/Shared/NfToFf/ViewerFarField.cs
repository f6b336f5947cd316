/*
 * Turns planar near-field samples of two tangential field components, given as amplitude and phase
 * on an Nx by Ny grid, into far-field directivity, circular-polarization and axial-ratio patterns,
 * total radiated power and derived gain figures. Per-caller state lives in SessionInfo objects
 * kept in a static dictionary keyed by a counter-issued id and guarded by a semaphore. Calls run
 * in the order OpenSession, SetSessionInfo, SetNearField, then GetFarField, whose TRP_dBm and
 * Di_dB feed GetFarFieldParameters and the single-phi cut. Each public operation dispatches either
 * to a plane-decomposition path that integrates the samples directly, or to a
 * source-reconstruction path that iteratively solves for equivalent surface currents and stores
 * them in the session for its cut function to reuse.
 */
using System;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Diagnostics;

namespace Shared.NfToFf
{
    ///////////////////////////////////
    ///////  DLL MAIN FUNCTIONS  //////
    ///////////////////////////////////

    public static class ViewerFarField
    {
        /// <summary>
        /// Holds one session's grid geometry, near-field samples and, for the source-reconstruction
        /// path, the reconstructed source positions, cell areas and currents. SetSessionInfo sizes
        /// the six per-source arrays to Nx * Ny, GetFarFieldSRM fills them, and
        /// GetFarFieldLinearPolarizationBiSectionSRM reads them back, so that cut only has data
        /// after a full SRM run on the same session.
        /// </summary>
        private class SessionInfo
        {
            /// <summary>
            /// Distance in millimetres between the source plane and the sampling plane; divided by
            /// 1000 it becomes the probe z coordinate in the SRM path and the z0 phase distance in
            /// NF_FF_planar_v2.
            /// </summary>
            public double aut_separation_mm;
            /// <summary>
            /// Both paths divide CSPEED by this value to get lambda, e.g. 1e9 gives 0.3; zero makes
            /// every far-field pattern call return false.
            /// </summary>
            public double frequency;
            /// <summary>
            /// Grid counts along x and y. Near-field arrays are read y-major, index = y * Nx + x,
            /// and a zero in either count blocks SetNearField and every pattern call.
            /// </summary>
            public ushort Nx, Ny;
            public double x_spacing_mm;
            public double y_spacing_mm;
            /// <summary>
            /// Amplitude and phase pairs that are combined with Complex.FromPolarCoordinates, so
            /// the phases are read as radians; each array is indexed up to Nx * Ny entries.
            /// </summary>
            public double[] hx_amplitude;
            public double[] hy_amplitude;
            public double[] hx_phase;
            public double[] hy_phase;
            /// <summary>
            /// Reconstructed x and y current per source, rewritten on every SRM iteration and read
            /// by the SRM cut.
            /// </summary>
            public Complex[] Jx;
            public Complex[] Jy;
            /// <summary>
            /// Source coordinates in metres, one per sample; GetFarFieldSRM places them under the
            /// probes with z set to 0.
            /// </summary>
            public double[] xprima;
            public double[] yprima;
            public double[] zprima;
            /// <summary>
            /// Area of each source cell; every entry receives the same value, the smallest x step
            /// times the smallest y step.
            /// </summary>
            public double[] dSup;
        }

        // Support to Multiple Session
        static Dictionary<ulong, SessionInfo> _sessionsList = new Dictionary<ulong, SessionInfo>();
        /// <summary>
        /// Last id issued. Ids start at 1 and the value 0 is skipped on wraparound, so 0 can stand
        /// for no open session.
        /// </summary>
        static ulong sessionsListIdCounter = 0;
        /// <summary>
        /// Binary semaphore guarding _sessionsList and the counter. Only the id issue, insert,
        /// removal and lookup run under it; the SessionInfo returned by GetSession is used
        /// afterwards outside it.
        /// </summary>
        private static Semaphore semaphore = new Semaphore(1, 1);
        #region Support to Multiple Session

        /// <summary>
        /// The SessionInfo is built before the semaphore is taken, so only the counter step and the
        /// insert are held under it.
        /// </summary>
        private static void AddSession(ref ulong sessionID)
        {
            SessionInfo newSession = new SessionInfo();

            semaphore.WaitOne();
            sessionsListIdCounter++;
            // The unchecked ulong increment wraps from ulong.MaxValue to 0; this moves it on to 1
            // so 0 is never issued.
            if (sessionsListIdCounter == 0)
                sessionsListIdCounter = 1;
            sessionID = sessionsListIdCounter;

            _sessionsList.Add(sessionID, newSession);
            semaphore.Release();
        }

        /// <summary>
        /// Sets the caller's id to 0 only when a session was actually removed; an unknown id is
        /// left as it was, so the caller can tell from the value whether anything was closed.
        /// </summary>
        private static void RemoveSession(ref ulong sessionID)
        {
            semaphore.WaitOne();
            if (_sessionsList.ContainsKey(sessionID))
            {
                _sessionsList.Remove(sessionID);
                sessionID = 0;
            }
            semaphore.Release();
        }

        /// <summary>
        /// Returns false and leaves sessionInfo untouched for an unknown id. SetSessionInfo,
        /// SetNearField and the four pattern methods return false when this fails, before touching
        /// their outputs.
        /// </summary>
        private static bool GetSession(ulong sessionID, ref SessionInfo sessionInfo)
        {
            bool ok = false;

            semaphore.WaitOne();
            if (_sessionsList.ContainsKey(sessionID))
            {
                sessionInfo = _sessionsList[sessionID];
                ok = true;
            }
            semaphore.Release();
            return ok;
        }

        /// <summary>
        /// Writes a new id into sessionID and returns true; any exception from AddSession is
        /// rethrown to the caller rather than turned into a false result.
        /// </summary>
        public static bool OpenSession(ref ulong sessionID)
        {
            try
            {
                AddSession(ref sessionID);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// After a successful close sessionID holds 0, which is never issued, so closing again
        /// through the same variable does nothing.
        /// </summary>
        public static void CloseSession(ref ulong sessionID)
        {
            RemoveSession(ref sessionID);
        }
        #endregion

        /// <summary>
        /// Propagation speed used for lambda and the wavenumber. It is an int, but each use divides
        /// it by or into a double, so no integer division occurs.
        /// </summary>
        static private int CSPEED = 300000000;
        /// <summary>
        /// Observation radius for the SRM path. It sets the 1/Rff scale and phase of Tw, and the
        /// intensity formulas multiply by Rff squared, so the magnitude scale cancels and neither
        /// directivity nor TRP depends on its value.
        /// </summary>
        static private double Rff = 1000;
        /// <summary>
        /// Angular window in degrees shared by both paths. A negative theta at phi in 0..180 is the
        /// same direction as the positive theta at phi + 180, so this grid reaches every azimuth
        /// out to 80 degrees from the axis.
        /// </summary>
        static private double minTh = -80, maxTh = 80 , minPh = 0, maxPh = 180;

        /// <summary>
        /// Selects the transformation in the three dispatching methods; a cast integer outside
        /// these two values makes them return false.
        /// </summary>
        public enum TransformationType : int
        {
            PlaneDecomposition = 0,
            SourceReconstruction = 1,
        }

        /// <summary>
        /// Stores the grid geometry and allocates the per-source SRM arrays with Nx * Ny entries,
        /// replacing any currents from an earlier SRM run. Samples and frequency are not touched,
        /// so after a grid change SetNearField has to run again for the sample counts to match the
        /// new Nx * Ny.
        /// </summary>
        public static bool SetSessionInfo(ulong sessionID, ushort Nx, ushort Ny, float x_spacing_mm, float y_spacing_mm, float aut_separation_mm)
        {
            SessionInfo session = null;
            if (GetSession(sessionID, ref session))
            {
                session.Nx = Nx;
                session.Ny = Ny;
                session.aut_separation_mm = aut_separation_mm;
                session.Nx = Nx;
                session.Ny = Ny;
                session.x_spacing_mm = x_spacing_mm;
                session.y_spacing_mm = y_spacing_mm;

                session.xprima = new double[Nx * Ny];
                session.yprima = new double[Nx * Ny];
                session.zprima = new double[Nx * Ny];
                session.dSup = new double[Nx * Ny];
                session.Jx = new Complex[Nx * Ny];
                session.Jy = new Complex[Nx * Ny];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Requires a prior SetSessionInfo with nonzero Nx and Ny; otherwise it returns false and
        /// stores nothing. The four Values arrays are kept in the session and later read up to Nx *
        /// Ny entries each, amplitudes linear and phases in radians.
        /// </summary>
        public static bool SetNearField(ulong sessionID, Int64 frequency, in ValuesArray hx_amplitude, in ValuesArray hy_amplitude, in ValuesArray hx_phase, in ValuesArray hy_phase)
        {
            SessionInfo session = null;
            if (GetSession(sessionID, ref session)) 
            {
                if ((session.Nx == 0) || (session.Ny == 0))
                    return false;

                session.hx_amplitude = hx_amplitude.Values;
                session.hy_amplitude = hy_amplitude.Values;
                session.hx_phase = hx_phase.Values;
                session.hy_phase = hy_phase.Values;
                // The Int64 frequency is widened to double; zero is stored but makes every later
                // pattern call fail its validation.
                session.frequency = frequency;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Dispatches on transformationType. Both paths produce the same layout: Ntheta * Nphi
        /// pattern values in theta-major order (index theta * Nphi + phi), theta and phi vectors in
        /// degrees, AR in dB, gamma in degrees and TRP in dBm.
        /// </summary>
        public static bool GetFarField(ulong sessionID, TransformationType transformationType, ushort Ntheta, ushort Nphi,
            ref ValuesArray Di_dB, ref ValuesArray Di_theta_dB, ref ValuesArray Di_phi_dB, ref ValuesArray Di_rhcp_dB, ref ValuesArray Di_lhcp_dB,
            ref ValuesArray AR, ref ValuesArray gamma, ref ValuesArray handness, ref ValuesArray theta, ref ValuesArray phi,
            ref double TRP_dBm)
        {
            switch (transformationType)
            {
                case TransformationType.PlaneDecomposition:
                    return GetFarFieldPW(sessionID, Ntheta, Nphi, ref Di_dB, ref Di_theta_dB, ref Di_phi_dB, ref Di_rhcp_dB, ref Di_lhcp_dB, ref AR, ref gamma, ref handness, ref theta, ref phi, ref TRP_dBm);
                case TransformationType.SourceReconstruction:
                    return GetFarFieldSRM(sessionID, Ntheta, Nphi, ref Di_dB, ref Di_theta_dB, ref Di_phi_dB, ref Di_rhcp_dB, ref Di_lhcp_dB, ref AR, ref gamma, ref handness, ref theta, ref phi, ref TRP_dBm);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Dispatches the gain and efficiency calculation. TRP_dBm and Di_dB are expected to be the
        /// values GetFarField returned for the same transformation and grid, because the peak
        /// directivity is searched over Ntheta * Nphi entries of Di_dB.
        /// </summary>
        public static bool GetFarFieldParameters(ulong sessionID, TransformationType transformationType, ushort Ntheta, ushort Nphi,
            double Pin_dBm, double S11_dB, double TRP_dBm, in ValuesArray Di_dB,
            ref double gain_dB, ref double realized_gain_dB, ref double eirp_dBm, ref double antenna_efficiency, ref double radiation_efficiency)
        {
            switch (transformationType)
            {
                case TransformationType.PlaneDecomposition:
                    return GetFarFieldParametersPW(sessionID, Ntheta, Nphi, Pin_dBm, S11_dB, TRP_dBm, in Di_dB, ref gain_dB, ref realized_gain_dB, ref eirp_dBm, ref antenna_efficiency, ref radiation_efficiency);
                case TransformationType.SourceReconstruction:
                    return GetFarFieldParametersSRM(sessionID, Ntheta, Nphi, Pin_dBm, S11_dB, TRP_dBm, in Di_dB, ref gain_dB, ref realized_gain_dB, ref eirp_dBm, ref antenna_efficiency, ref radiation_efficiency);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Dispatches the single-phi cut; phi_cut is in degrees for both paths. TRP_dBm normalizes
        /// the cut's directivity, so it comes from a full GetFarField run, and the SRM variant also
        /// needs that run to have filled the session currents.
        /// </summary>
        public static bool GetFarFieldLinearPolarizationBiSection(ulong sessionID, TransformationType transformationType, ushort Ntheta, double phi_cut, double TRP_dBm,
            ref ValuesArray Di_dB_cut, ref ValuesArray Di_theta_dB, ref ValuesArray Di_phi_dB, ref ValuesArray Di_rhcp_dB, ref ValuesArray Di_lhcp_dB,
            ref ValuesArray AR, ref ValuesArray gamma, ref ValuesArray handness, ref ValuesArray theta_cut)
        {
            switch (transformationType)
            {
                case TransformationType.PlaneDecomposition:
                    return GetFarFieldLinearPolarizationBiSectionPW(sessionID, Ntheta, phi_cut, TRP_dBm, ref Di_dB_cut, ref Di_theta_dB, ref Di_phi_dB, ref Di_rhcp_dB, ref Di_lhcp_dB, ref AR, ref gamma, ref handness, ref theta_cut);
                case TransformationType.SourceReconstruction:
                    return GetFarFieldLinearPolarizationBiSectionSRM(sessionID, Ntheta, phi_cut, TRP_dBm, ref Di_dB_cut, ref Di_theta_dB, ref Di_phi_dB, ref Di_rhcp_dB, ref Di_lhcp_dB, ref AR, ref gamma, ref handness, ref theta_cut);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Replaces each value v with 20 * log10(v) in place: an axial ratio of 2 becomes about
        /// 6.02 dB and 1 becomes 0 dB, while 0 becomes negative infinity.
        /// </summary>
        private static void ConvertTo20Log10(ref ValuesArray array)
        {
            // The bounds are reseeded before the converted values go through UpdateMinMax, so
            // bounds gathered on the linear scale are dropped.
            array.MaxValue = -10000;
            array.MinValue = 10000;
            for (int n= 0; n < array.Values.Length; n++)
            {
                array.Values[n] = 20 * Math.Log10(array.Values[n]);
                array.UpdateMinMax(array.Values[n]);
            }
        }
        /// <summary>
        /// Multiplies each value by 180 / π in place, e.g. π / 4 becomes 45. Every caller runs it
        /// only after all steps that read the array in radians.
        /// </summary>
        private static void ConvertToDegrees(ref ValuesArray array)
        {
            array.MaxValue = -10000;
            array.MinValue = 10000;
            for (int n = 0; n < array.Values.Length; n++)
            {
                array.Values[n] = (180 / Math.PI) * array.Values[n];
                array.UpdateMinMax(array.Values[n]);
            }
        }

        #region Plane Decomposition Transformation

        /// <summary>
        /// Plane-decomposition path: sets the sample coordinates, rebuilds complex samples from
        /// amplitude and phase, lays out the theta and phi grids in radians, integrates the samples
        /// for every direction in NF_FF_planar_v2, and derives directivities, circular components,
        /// axial ratio and TRP in calc_directivity.
        /// </summary>
        public static bool GetFarFieldPW(ulong sessionID, ushort Ntheta, ushort Nphi,
            ref ValuesArray Di_dB, ref ValuesArray Di_theta_dB, ref ValuesArray Di_phi_dB, ref ValuesArray Di_rhcp_dB, ref ValuesArray Di_lhcp_dB,
            ref ValuesArray AR, ref ValuesArray gamma, ref ValuesArray handness, ref ValuesArray theta, ref ValuesArray phi,
            ref double TRP_dBm)
        {
            bool ok = false;

            SessionInfo session = null;
            if (GetSession(sessionID, ref session))
            {
                // Validation runs before any output is reset, so a rejected call leaves the
                // caller's arrays as they were.
                if ((session.Nx == 0) || (session.Ny == 0) || (session.x_spacing_mm == 0) || (session.y_spacing_mm == 0) || (session.hx_amplitude.Length == 0) || (session.hy_amplitude.Length == 0) || (session.hx_phase.Length == 0) || (session.hy_phase.Length == 0) || (session.frequency == 0))
                {
                    return false;
                }

                // Pattern outputs are reset for Ntheta * Nphi entries, while theta and phi get one
                // entry per grid line.
                Di_dB.ResetValues((Ntheta * Nphi));
                Di_theta_dB.ResetValues((Ntheta * Nphi));
                Di_phi_dB.ResetValues((Ntheta * Nphi));
                Di_rhcp_dB.ResetValues((Ntheta * Nphi));
                Di_lhcp_dB.ResetValues((Ntheta * Nphi));
                AR.ResetValues((Ntheta * Nphi));
                gamma.ResetValues((Ntheta * Nphi));
                handness.ResetValues((Ntheta * Nphi));
                theta.ResetValues((Ntheta));
                phi.ResetValues((Nphi));

                double frequency = session.frequency;
                double aut_separation_m = session.aut_separation_mm / 1000;
                int Nx = session.Nx;
                int Ny = session.Ny;

                Complex[] hx, hy;
                double[] x, y;

                x = new double[Nx];
                y = new double[Ny];

                hx = new Complex[Nx * Ny];
                hy = new Complex[Nx * Ny];

                Complex[] Etheta_autFF;
                Complex[] Ephi_autFF;

                Etheta_autFF = new Complex[Nphi * Ntheta];
                Ephi_autFF = new Complex[Nphi * Ntheta];

                // Sample positions in metres: x starts at -0.1 and y at 0.1, each advancing by its
                // spacing, e.g. 5 mm gives x = -0.1, -0.095, -0.09 and so on. NF_FF_planar_v2 uses
                // the first step as the integration width and the values in the phase term.
                linspace(-0.1, 0.05, session.x_spacing_mm / 1000, Nx, ref x);
                linspace(0.1, 0.33, session.y_spacing_mm / 1000, Ny, ref y);

                // Complex samples are rebuilt in the session's y-major order; all Nx * Ny entries
                // are read.
                for (int i = 0; i < (Nx * Ny); i++)
                {
                    hx[i] = Complex.FromPolarCoordinates(session.hx_amplitude[i], session.hx_phase[i]);
                    hy[i] = Complex.FromPolarCoordinates(session.hy_amplitude[i], session.hy_phase[i]);
                }

                // Grid steps in radians. With Ntheta = 161 the theta step is 160 degrees / 160 = 1
                // degree, about 0.01745 rad, and Nphi = 181 gives a 1 degree phi step. Both divide
                // by N - 1, so each axis needs at least two points.
                double theta_step = (maxTh - minTh) * Math.PI / 180 / (Ntheta - 1);
                double phi_step = (maxPh - minPh) * Math.PI / 180 / (Nphi - 1);

                // theta.Values and phi.Values are filled here in radians and read in that unit by
                // the integration and directivity helpers.
                linspace(minTh * Math.PI / 180, maxTh * Math.PI / 180, theta_step, Ntheta, ref theta.Values);
                linspace(minPh * Math.PI / 180, maxPh * Math.PI / 180, phi_step, Nphi, ref phi.Values);

                // Produces Etheta and Ephi at Ntheta * Nphi directions in theta-major order; the
                // arrays allocated above are replaced by the ones the helper builds.
                NF_FF_planar_v2(frequency, hx, hy, x, Nx, y, Ny, aut_separation_m, theta.Values, phi.Values, Ntheta, Nphi, ref Etheta_autFF, ref Ephi_autFF);

                // Also writes TRP_dBm, derived from the same integral that normalizes the
                // directivities.
                calc_directivity(
                    Etheta_autFF, Ephi_autFF,
                    ref theta, ref phi,
                    Ntheta, Nphi,
                    ref Di_dB,
                    ref Di_theta_dB,
                    ref Di_phi_dB,
                    ref Di_rhcp_dB,
                    ref Di_lhcp_dB,
                    ref AR,
                    ref gamma,
                    ref handness,
                    ref TRP_dBm);

                // AR arrives as a linear ratio and gamma and the axis vectors in radians;
                // converting them last keeps the helpers above working in radians.
                ConvertTo20Log10(ref AR);
                ConvertToDegrees(ref gamma);
                ConvertToDegrees(ref theta);
                ConvertToDegrees(ref phi);

                ok = true;
            }
            return ok;
        }

        //  Input
        // in ValuesArray Di_dB : Array with directiviy in the far field
        // inputs as described in GetFarField 
        public static bool GetFarFieldParametersPW(ulong sessionID, ushort Ntheta, ushort Nphi, double Pin_dBm, double S11_dB, double TRP_dBm, in ValuesArray Di_dB, 
            ref double gain_dB, ref double realized_gain_dB, ref double eirp_dBm, ref double antenna_efficiency, ref double radiation_efficiency)
        {
            bool ok = true;

            // Mismatch loss in dB: |S11| = 10^(S11_dB / 20) and the loss is -10 * log10(1 -
            // |S11|²). For S11_dB = -10, |S11|² = 0.1 and the loss is about 0.458 dB, so Pin_dBm =
            // 10 leaves an accepted power of about 9.54 dBm.
            double Pref_dBm = -10 * Math.Log10(1 - Math.Pow(Math.Pow(10, S11_dB / 20),2));
            double Pacc_dBm = Pin_dBm - Pref_dBm;

            // Efficiencies as linear power ratios of radiated to input power and of radiated to
            // accepted power. With TRP_dBm = 7 and Pin_dBm = 10, antenna_efficiency is about
            // 0.501; against the 9.54 dBm above, radiation_efficiency is about 0.557.
            antenna_efficiency = Math.Pow(10, (TRP_dBm - Pin_dBm) / 10);
            radiation_efficiency = Math.Pow(10, (TRP_dBm - Pacc_dBm) / 10);

            // Peak directivity over the first Ntheta * Nphi entries, seeded from Values[0], so at
            // least one entry has to exist.
            double Dimax = Di_dB.Values[0];
            for (int n = 1; n < (Ntheta * Nphi); n++)
            {
                if (Di_dB.Values[n] > Dimax)
                {
                    Dimax = Di_dB.Values[n];
                }
            }
            // Gains add each efficiency in dB to the peak: with Dimax = 5 dB and the efficiencies
            // above, gain is about 5 - 2.54 = 2.46 dB and realized gain about 5 - 3.00 = 2.00 dB.
            // EIRP adds the input power to the gain.
            gain_dB = Dimax + 10 * Math.Log10(radiation_efficiency);
            realized_gain_dB = Dimax + 10 * Math.Log10(antenna_efficiency);
            eirp_dBm = gain_dB + Pin_dBm;

            // Infinite values are replaced by 0 only after everything has been derived. With
            // S11_dB = 0 the mismatch loss and radiation efficiency become +Infinity, which makes
            // gain and EIRP infinite too; those three end up 0 while realized gain stays finite. A
            // zero efficiency gives a -Infinity gain, also reset to 0.
            if (Double.IsInfinity(gain_dB))
            {
                gain_dB = 0;
            }

            if (Double.IsInfinity(realized_gain_dB))
            {
                realized_gain_dB = 0;
            }

            if (Double.IsInfinity(eirp_dBm))
            {
                eirp_dBm = 0;
            }

            if (Double.IsInfinity(antenna_efficiency))
            {
                antenna_efficiency = 0;
            }

            if (Double.IsInfinity(radiation_efficiency))
            {
                radiation_efficiency = 0;
            }
            return ok;
        }

        /// <summary>
        /// Plane-decomposition cut: the same integration as GetFarFieldPW restricted to one phi
        /// angle and Ntheta theta samples. Directivities are normalized by the TRP_dBm passed in,
        /// because a single cut holds too little of the sphere to integrate the total power.
        /// </summary>
        public static bool GetFarFieldLinearPolarizationBiSectionPW(ulong sessionID, ushort Ntheta, double phi, double TRP_dBm,
            ref ValuesArray Di_dB, ref ValuesArray Di_theta_dB, ref ValuesArray Di_phi_dB, ref ValuesArray Di_rhcp_dB, ref ValuesArray Di_lhcp_dB,
            ref ValuesArray AR, ref ValuesArray gamma, ref ValuesArray handness, ref ValuesArray theta)
        {
            bool ok = false;
            SessionInfo session = null;
            if (GetSession(sessionID, ref session))
            {
                // Checked before any output is reset, as in GetFarFieldPW.
                if ((session.Nx == 0) || (session.Ny == 0) || (session.x_spacing_mm == 0) || (session.y_spacing_mm == 0) || (session.hx_amplitude.Length == 0) || (session.hy_amplitude.Length == 0) || (session.hx_phase.Length == 0) || (session.hy_phase.Length == 0) || (session.frequency == 0))
                {
                    return false;
                }

                Di_dB.ResetValues(Ntheta);
                Di_theta_dB.ResetValues(Ntheta);
                Di_phi_dB.ResetValues(Ntheta);
                Di_rhcp_dB.ResetValues(Ntheta);
                Di_lhcp_dB.ResetValues(Ntheta);
                AR.ResetValues(Ntheta);
                gamma.ResetValues(Ntheta);
                handness.ResetValues(Ntheta);
                theta.ResetValues(Ntheta);

                double frequency = session.frequency;
                double aut_separation_m = session.aut_separation_mm / 1000;
                int Nx = session.Nx;
                int Ny = session.Ny;

                // A single phi column makes NF_FF_planar_v2's index m * Nphi + n equal to the
                // theta index, so the outputs below are read with n alone; the cut angle is
                // converted from degrees here.
                ushort Nphi = 1;
                double[] phi_cut = { phi * Math.PI / 180 };

                double[] x, y;
                x = new double[Nx];
                y = new double[Ny];

                Complex[] hx, hy;
                Complex[] Etheta_autFF;
                Complex[] Ephi_autFF;

                hx = new Complex[Nx * Ny];
                hy = new Complex[Nx * Ny];

                Etheta_autFF = new Complex[Nphi * Ntheta];
                Ephi_autFF = new Complex[Nphi * Ntheta];

                // Same sample positions as GetFarFieldPW, so both calls integrate the same grid.
                linspace(-0.1, 0.05, session.x_spacing_mm / 1000, Nx, ref x);
                linspace(0.1, 0.33, session.y_spacing_mm / 1000, Ny, ref y);

                for (int n = 0; n < Nx * Ny; n++)
                {
                    hx[n] = Complex.FromPolarCoordinates(session.hx_amplitude[n], session.hx_phase[n]);
                    hy[n] = Complex.FromPolarCoordinates(session.hy_amplitude[n], session.hy_phase[n]);
                } 

                // This is the same -80..80 degree grid as minTh..maxTh.
                double theta_step = maxTh * Math.PI / 180 * 2 / (Ntheta - 1);

                // theta.Values is filled in radians for NF_FF_planar_v2 and converted to degrees
                // only after the loop.
                linspace(minTh * Math.PI / 180, maxTh * Math.PI / 180, theta_step, Ntheta, ref theta.Values);

                NF_FF_planar_v2(frequency, hx, hy, x, Nx, y, Ny, aut_separation_m, theta.Values, phi_cut, Ntheta, Nphi, ref Etheta_autFF, ref Ephi_autFF);

                // AFTER _autFF are calculated we have the Etheta and Ephi components in the far field for the specific cut
                // And ready to start the process to get the axial ratio, directivity in theta and in phi

                double totalPower = Math.Pow(10, ((TRP_dBm - 30) / 10)) * 2 * 376.73031346177;

                // totalPower is the TRP in watts times 2 * 376.73031346177, which equals the
                // BeamArea from which calc_directivity derives its TRP_dBm. A TRP_dBm taken from
                // GetFarFieldPW therefore makes each cut value match the full-pattern directivity
                // in the same direction; TRP_dBm = 0 gives 1e-3 W and a divisor of about 0.7535.
                for (int n = 0; n < Ntheta; n++)
                {
                    double component;
                    double Dx_cp, Dy_cp;

                    // Calculate Directivities
                    component = Math.Pow(Complex.Abs(Etheta_autFF[n]), 2) + Math.Pow(Complex.Abs(Ephi_autFF[n]), 2);
                    // Directivity is 10 * log10(4π |E|² / totalPower) for the total, theta-only
                    // and phi-only parts; a direction with zero field gives negative infinity.
                    Di_dB.Values[n] = 10 * Math.Log10(4 * Math.PI * component / (totalPower));
                    Di_dB.UpdateMinMax(Di_dB.Values[n]);

                    Di_theta_dB.Values[n] = 10 * Math.Log10(4 * Math.PI * Math.Pow(Complex.Abs(Etheta_autFF[n]), 2) / (totalPower));
                    Di_theta_dB.UpdateMinMax(Di_theta_dB.Values[n]);

                    Di_phi_dB.Values[n] = 10 * Math.Log10(4 * Math.PI * Math.Pow(Complex.Abs(Ephi_autFF[n]), 2) / (totalPower));
                    Di_phi_dB.UpdateMinMax(Di_phi_dB.Values[n]);

                    // RHCP
                    Dx_cp = (Etheta_autFF[n].Real - Ephi_autFF[n].Imaginary) / Math.Sqrt(2);
                    Dy_cp = (Etheta_autFF[n].Imaginary + Ephi_autFF[n].Real) / Math.Sqrt(2);

                    // Dx_cp and Dy_cp are the real and imaginary parts of (Etheta + i * Ephi) /
                    // √2, used as the right-hand component; the LHCP block uses (Etheta - i *
                    // Ephi) / √2. For Etheta = 1 and Ephi = -i the RHCP part is √2 and the LHCP
                    // part is 0.
                    component = Math.Pow(Complex.Abs(new Complex(Dx_cp, Dy_cp)), 2);
                    Di_rhcp_dB.Values[n] = 10 * Math.Log10(4 * Math.PI * component / (totalPower));
                    Di_rhcp_dB.UpdateMinMax(Di_rhcp_dB.Values[n]);

                    //LHCP
                    Dx_cp = (Etheta_autFF[n].Real + Ephi_autFF[n].Imaginary) / Math.Sqrt(2);
                    Dy_cp = (Etheta_autFF[n].Imaginary - Ephi_autFF[n].Real) / Math.Sqrt(2);

                    component = Math.Pow(Complex.Abs(new Complex(Dx_cp, Dy_cp)), 2);
                    Di_lhcp_dB.Values[n] = 10 * Math.Log10(4 * Math.PI * component / (totalPower));
                    Di_lhcp_dB.UpdateMinMax(Di_lhcp_dB.Values[n]);

                    // Axial Ratio/gamma/handness
                    GetAxialRatio(Etheta_autFF[n].Real, Etheta_autFF[n].Imaginary, Ephi_autFF[n].Real, Ephi_autFF[n].Imaginary, ref AR.Values[n], ref gamma.Values[n], ref handness.Values[n]);

                }

                // theta is returned in degrees; the cut angle needs no conversion because the
                // caller passed it in degrees.
                ConvertTo20Log10(ref AR);
                ConvertToDegrees(ref gamma);
                ConvertToDegrees(ref theta);

                ok = true;
            }
            return ok;
        }


        #endregion
        #region Source Reconstruction Transformation
        /// <summary>
        /// Complex product written out: (a + bi)(c + di) = (ac - bd) + (ad + bc)i, e.g. (1 + 2i)(3
        /// + 4i) = -5 + 10i; the result goes to z.
        /// </summary>
        private static void c_prod(Complex x, Complex y, ref Complex z)
        {
            z = new Complex(x.Real * y.Real - x.Imaginary * y.Imaginary, x.Real * y.Imaginary + x.Imaginary * y.Real);
        }

        /// <summary>
        /// Source-reconstruction path in three stages: place one source per sample on the plane z =
        /// 0 and the probes at the separation distance; iterate for currents whose field reproduces
        /// the samples; then radiate those currents to every far-field direction and derive
        /// directivity, polarization and TRP. Currents and positions stay in the session for the
        /// SRM cut.
        /// </summary>
        public static bool GetFarFieldSRM(ulong sessionID, ushort Ntheta, ushort Nphi,
                    ref ValuesArray Di_dB, ref ValuesArray Di_theta_dB, ref ValuesArray Di_phi_dB, ref ValuesArray Di_rhcp_dB, ref ValuesArray Di_lhcp_dB,
                    ref ValuesArray AR, ref ValuesArray gamma, ref ValuesArray handness, ref ValuesArray theta_vec, ref ValuesArray phi_vec,
                    ref double TRP_dBm)
        {
            SessionInfo session = null;
            if (GetSession(sessionID, ref session))
            {
                if ((session.Nx == 0) || (session.Ny == 0) || (session.x_spacing_mm == 0) || (session.y_spacing_mm == 0) || (session.hx_amplitude.Length == 0) || (session.hy_amplitude.Length == 0) || (session.hx_phase.Length == 0) || (session.hy_phase.Length == 0) || (session.frequency == 0))
                    return false;

                Di_dB.ResetValues((Ntheta * Nphi));
                Di_theta_dB.ResetValues((Ntheta * Nphi));
                Di_phi_dB.ResetValues((Ntheta * Nphi));
                Di_rhcp_dB.ResetValues((Ntheta * Nphi));
                Di_lhcp_dB.ResetValues((Ntheta * Nphi));
                AR.ResetValues((Ntheta * Nphi));
                gamma.ResetValues((Ntheta * Nphi));
                handness.ResetValues((Ntheta * Nphi));
                theta_vec.ResetValues((Ntheta));
                phi_vec.ResetValues((Nphi));

                // These locals refer to the same array objects as the session fields, so writes
                // below update the session; SetSessionInfo sized them to Nx * Ny.
                double[] xprima = session.xprima;
                double[] yprima = session.yprima;
                double[] zprima = session.zprima;
                double[] dSup = session.dSup;
                Complex[] Jx = session.Jx;
                Complex[] Jy = session.Jy;

                // Iteration cap; the per-iteration error arrays are sized by it, so k never
                // indexes past them.
                int Nmax = 10000;
                double error_min_ext = 0.1;    // Minimum value to be reached by the external convergence loop
                double error_step_ext = 0.01;  // Minimum difference of error between two sucessive iterations

                int Ny = session.Ny;
                int Nx = session.Nx;
                int N = Ny * Nx;

                Complex[] hx, hy;
                hx = new Complex[N];
                hy = new Complex[N];

                for (int n = 0; n < N; n++)
                {
                    hx[n] = Complex.FromPolarCoordinates(session.hx_amplitude[n], session.hx_phase[n]);
                    hy[n] = Complex.FromPolarCoordinates(session.hy_amplitude[n], session.hy_phase[n]);
                }

                double[] x = new double[N], y = new double[N], z = new double[N];
                int count = 0;

                double scan_step_y = session.y_spacing_mm / 1000;
                double scan_step_x = session.x_spacing_mm / 1000;
                double near_field_z = session.aut_separation_mm / 1000;

                // Probe positions centred on the origin in the same y-major order as the samples.
                // With Nx = 3, Ny = 2 and 10 mm spacing, each row has x = -0.01, 0, 0.01, the
                // first row has y = -0.005 and the second 0.005, all at z equal to the separation.
                for (int i = 0; i < Ny; i++)
                {
                    for (int j = 0; j < Nx; j++)
                    {
                        y[count] = (i * scan_step_y) - ((Ny - 1) / 2.0) * scan_step_y;
                        x[count] = (j * scan_step_x) - ((Nx - 1) / 2.0) * scan_step_x;
                        z[count] = near_field_z;
                        count++;
                    }
                }

                // lambda = CSPEED / frequency, e.g. 1e9 gives 0.3 and betaField = 2π / 0.3, about
                // 20.94.
                double lambda = CSPEED / session.frequency;
                double betaField = 2 * Math.PI / lambda;
                double factor_J = 1 / ((4 * Math.PI));

                // One unknown source per sample, so the system is square with M = N.
                int M = N;

                double minx = double.MaxValue;
                double miny = double.MaxValue;

                // Cell size comes from the smallest nonzero step between consecutive x values in
                // the y-major list, and likewise for y. In the 3 by 2 example x differences are
                // 0.01, 0.01, 0.02, 0.01, 0.01 and y differences 0, 0, 0.01, 0, 0, so both minima
                // are 0.01 and each cell's area is 1e-4.
                double[] coord_diff = new double[N - 1];

                for (int i = 0; i < N - 1; i++)
                {
                    coord_diff[i] = Math.Abs(x[i + 1] - x[i]);
                }

                for (int i = 0; i < N - 1; i++)
                {
                    if ((coord_diff[i] > 0) && (coord_diff[i] < minx))
                    {
                        minx = coord_diff[i];
                    }
                }

                for (int i = 0; i < N - 1; i++)
                {
                    coord_diff[i] = Math.Abs(y[i + 1] - y[i]);
                }

                for (int i = 0; i < N - 1; i++)
                {
                    if ((coord_diff[i] > 0) && (coord_diff[i] < miny))
                    {
                        miny = coord_diff[i];
                    }
                }

                double dS_supinf = minx * miny;

                // Unitary Vectors
                double[] dux = new double[M], duy = new double[M], duz = new double[M];
                double[] dvx = new double[M], dvy = new double[M], dvz = new double[M];

                // Sources sit directly under the probes on z = 0, each with the same area. The u
                // and v directions are fixed to x and y, so Ju and Jv end up as the x and y
                // current components.
                for (int n = 0; n < M; n++)
                {
                    xprima[n] = x[n];
                    yprima[n] = y[n];
                    zprima[n] = 0;
                    dSup[n] = dS_supinf;

                    dux[n] = 1;
                    duy[n] = 0;
                    duz[n] = 0;

                    dvx[n] = 0;
                    dvy[n] = 1;
                    dvz[n] = 0;
                }

                // Error histories for each pass; only rel_error_pct decides when the iteration
                // stops.
                double[] ext_error = new double[Nmax];
                double[] int_error = new double[Nmax];

                double[] ext_error_y = new double[Nmax];
                double[] rel_error_x_pct = new double[Nmax];
                double[] rel_error_pct = new double[Nmax];
                double[] rel_error_y_pct = new double[Nmax];

                // Induced surface currents
                Complex[] Ju = new Complex[0], Jv = new Complex[0];

                // Validation makes N at least 1, so M is positive here and these arrays get M
                // entries.
                if (M > 0)
                {
                    Ju = new Complex[M];
                    Jv = new Complex[M];
                }

                // Field of the current solution at each probe, recomputed on every pass.
                Complex[] HxEst = new Complex[N];
                Complex[] HyEst = new Complex[N];
                // Residuals, samples minus modelled field; they start equal to the samples because
                // the currents start at zero.
                Complex[] r1 = new Complex[N];
                Complex[] r2 = new Complex[N];
                // Residual before each update, used to form the previous gradient for the
                // direction update.
                Complex[] r1_prev = new Complex[N];
                Complex[] r2_prev = new Complex[N];
                // Search directions for Ju and Jv, one entry per source.
                Complex[] p1 = new Complex[0], p2 = new Complex[0];

                if (M > 0)
                {
                    p1 = new Complex[M];
                    p2 = new Complex[M];
                }

                // Adjoint of the field operator applied to the residual, i.e. the gradient for
                // each source.
                Complex[] u1 = new Complex[0], u2 = new Complex[0];

                if (M > 0)
                {
                    u1 = new Complex[M];
                    u2 = new Complex[M];
                }

                // Field at each probe produced by the current search direction.
                Complex[] v1 = new Complex[N];
                Complex[] v2 = new Complex[N];
                // Gradient formed from the previous residual.
                Complex[] w1 = new Complex[0], w2 = new Complex[0];

                if (M > 0)
                {
                    w1 = new Complex[M];
                    w2 = new Complex[M];
                }
                
                for (int n = 0; n < M; n++)
                {
                    Ju[n] = new Complex(0, 0);
                    Jv[n] = new Complex(0, 0);
                }

                for (int n = 0; n < Nmax; n++)
                {
                    ext_error[n] = 0;
                    int_error[n] = 0;
                    ext_error_y[n] = 0;
                    rel_error_x_pct[n] = 0;
                    rel_error_pct[n] = 0;
                    rel_error_y_pct[n] = 0;
                }

                for (int n = 0; n < N; n++)
                {
                    r1[n] = new Complex(hx[n].Real, hx[n].Imaginary);
                    r2[n] = new Complex(hy[n].Real, hy[n].Imaginary);
                }
                for (int n = 0; n < M; n++)
                {
                    p1[n] = new Complex(0, 0);
                    p2[n] = new Complex(0, 0);
                }

                double var_1 = 0;
                double var_2 = 0;
                // A semaphore separate from the session one; it serializes the accumulation steps
                // inside the parallel loops below.
                Semaphore semaphore = new Semaphore(1, 1);

                // Initial search direction: for each source m, the conjugated kernel times the
                // residual is summed over all probes, giving p = Aᴴ r with r equal to the samples.
                // Each parallel iteration owns index m of p1 and p2.
                Parallel.For(0, N, m =>
                {
                    Complex soma2, soma3;
                    Complex h_estimation = new Complex(0, 0);
                    Complex h_estimation2 = new Complex(0, 0);
                    Complex soma1 = new Complex(0, 0);

                    for (int i = 0; i < N; i++)
                    {
                        // Kernel between source m and probe i at distance t: soma = (1/t³ + iβ/t²)
                        // * e^(-iβt) * dSup, then scaled by a geometry factor and 1/(4π). The four
                        // Jx entries map (Ju, Jv) at the source to (Hx, Hy) at the probe.
                        double t = Math.Sqrt((xprima[m] - x[i]) * (xprima[m] - x[i]) + (yprima[m] - y[i]) * (yprima[m] - y[i]) + (zprima[m] - z[i]) * (zprima[m] - z[i]));
                        Complex u = new Complex(Math.Cos(-betaField * t) * dSup[m], Math.Sin(-betaField * t) * dSup[m]);
                        Complex v = new Complex(1 / (t * t * t), betaField / (t * t));

                        Complex soma = new Complex(0, 0);
                        c_prod(v, u, ref soma);

                        double rz = z[i] - zprima[m];
                        double ry = yprima[m] - y[i];
                        double rz_n = zprima[m] - z[i];
                        double rx = x[i] - xprima[m];

                        // With u along x and v along y, cx1 and cy2 are zero, so Hx depends only
                        // on Jv through rz and Hy only on Ju through -rz: Jx12 = rz * soma / (4π)
                        // and Jx21 = -rz * soma / (4π).
                        double cx1 = rz * duy[m] + ry * duz[m];
                        double cx2 = rz * dvy[m] + ry * dvz[m];
                        double cy1 = rz_n * dux[m] + rx * duz[m];
                        double cy2 = rz_n * dvx[m] + rx * dvz[m];

                        Complex Jx11 = new Complex(factor_J * cx1 * soma.Real, factor_J * cx1 * soma.Imaginary);
                        Complex Jx12 = new Complex(factor_J * cx2 * soma.Real, factor_J * cx2 * soma.Imaginary);
                        Complex Jx21 = new Complex(factor_J * cy1 * soma.Real, factor_J * cy1 * soma.Imaginary);
                        Complex Jx22 = new Complex(factor_J * cy2 * soma.Real, factor_J * cy2 * soma.Imaginary);

                        // soma1 totals the squared kernel magnitudes, for Hx in its real part and
                        // for Hy in its imaginary part.
                        double hx_kernel_norm_sq = Jx11.Real * Jx11.Real + Jx11.Imaginary * Jx11.Imaginary + Jx12.Real * Jx12.Real + Jx12.Imaginary * Jx12.Imaginary;
                        double hy_kernel_norm_sq = Jx21.Real * Jx21.Real + Jx21.Imaginary * Jx21.Imaginary + Jx22.Real * Jx22.Real + Jx22.Imaginary * Jx22.Imaginary;

                        soma1 = new Complex(soma1.Real + hx_kernel_norm_sq, soma1.Imaginary + hy_kernel_norm_sq);

                        soma2 = new Complex(0, 0);
                        soma3 = new Complex(0, 0);

                        // Conjugated kernel entries apply the adjoint: multiplied by r1 and r2
                        // they build the gradient part for Ju in h_estimation and for Jv in
                        // h_estimation2.
                        Jx11 = new Complex(Jx11.Real, -Jx11.Imaginary);
                        Jx21 = new Complex(Jx21.Real, -Jx21.Imaginary);

                        c_prod(Jx11, r1[i], ref soma2);
                        c_prod(Jx21, r2[i], ref soma3);

                        h_estimation = new Complex(h_estimation.Real + soma2.Real + soma3.Real, h_estimation.Imaginary + soma2.Imaginary + soma3.Imaginary);

                        Jx12 = new Complex(Jx12.Real, -Jx12.Imaginary);
                        Jx22 = new Complex(Jx22.Real, -Jx22.Imaginary);

                        c_prod(Jx12, r1[i], ref soma2);
                        c_prod(Jx22, r2[i], ref soma3);

                        h_estimation2 = new Complex(h_estimation2.Real + soma2.Real + soma3.Real, h_estimation2.Imaginary + soma2.Imaginary + soma3.Imaginary);
                    }

                    // Each iteration's sums are added under the semaphore so concurrent iterations
                    // do not interleave the shared updates.
                    semaphore.WaitOne();
                    var_1 = var_1 + soma1.Real;
                    var_2 = var_2 + soma1.Imaginary;

                    p1[m] = new Complex(p1[m].Real + h_estimation.Real, p1[m].Imaginary);
                    p1[m] = new Complex(p1[m].Real, p1[m].Imaginary + h_estimation.Imaginary);
                    p2[m] = new Complex(p2[m].Real + h_estimation2.Real, p2[m].Imaginary);
                    p2[m] = new Complex(p2[m].Real, p2[m].Imaginary + h_estimation2.Imaginary);
                    semaphore.Release();
                });

                int k = 0;
                // Main iteration in the shape of a conjugate-gradient method on the normal
                // equations: step length from |Aᴴr|² / |Ap|², update currents and residual, then a
                // new direction from the fresh gradient plus a multiple of the old direction.
                while (k < Nmax)
                {
                    // MAIN LOOP

                    for (int m = 0; m < M; m++)
                    {
                        u1[m] = new Complex(0, 0);
                        u2[m] = new Complex(0, 0);
                    }

                    for (int m = 0; m < N; m++)
                    {
                        v1[m] = new Complex(0, 0);
                        v2[m] = new Complex(0, 0);
                    }

                    // Forward and adjoint products in one pass: each source m adds its share of A
                    // * p into v1 and v2 at every probe i and gathers Aᴴ r into u1[m] and u2[m].
                    // Every m writes all probe entries of v, so those writes are locked.
                    Parallel.For(0, N, m =>
                    {
                        Complex soma2, soma3;
                        Complex h_estimation = new Complex(0, 0);
                        Complex h_estimation2 = new Complex(0, 0);

                        for (int i = 0; i < N; i++)
                        {
                            double t = Math.Sqrt((xprima[m] - x[i]) * (xprima[m] - x[i]) + (yprima[m] - y[i]) * (yprima[m] - y[i]) + (zprima[m] - z[i]) * (zprima[m] - z[i]));
                            Complex u = new Complex(Math.Cos(-betaField * t) * dSup[m], Math.Sin(-betaField * t) * dSup[m]);
                            Complex v = new Complex(1 / (t * t * t), betaField / (t * t));

                            Complex soma = new Complex(0, 0);
                            c_prod(v, u, ref soma);

                            double rz = z[i] - zprima[m];
                            double ry = yprima[m] - y[i];
                            double rz_n = zprima[m] - z[i];
                            double rx = x[i] - xprima[m];

                            double cx1 = rz * duy[m] + ry * duz[m];
                            double cx2 = rz * dvy[m] + ry * dvz[m];
                            double cy1 = rz_n * dux[m] + rx * duz[m];
                            double cy2 = rz_n * dvx[m] + rx * dvz[m];

                            Complex Jx11 = new Complex(factor_J * cx1 * soma.Real, factor_J * cx1 * soma.Imaginary);
                            Complex Jx12 = new Complex(factor_J * cx2 * soma.Real, factor_J * cx2 * soma.Imaginary);
                            Complex Jx21 = new Complex(factor_J * cy1 * soma.Real, factor_J * cy1 * soma.Imaginary);
                            Complex Jx22 = new Complex(factor_J * cy2 * soma.Real, factor_J * cy2 * soma.Imaginary);

                            soma2 = new Complex(0, 0);
                            soma3 = new Complex(0, 0);

                            c_prod(Jx11, p1[m], ref soma2);
                            c_prod(Jx12, p2[m], ref soma3);

                            lock (v1)
                            {
                                v1[i] = new Complex(v1[i].Real + soma2.Real + soma3.Real, v1[i].Imaginary);
                                v1[i] = new Complex(v1[i].Real, v1[i].Imaginary + soma2.Imaginary + soma3.Imaginary);
                            }

                            c_prod(Jx21, p1[m], ref soma2);
                            c_prod(Jx22, p2[m], ref soma3);

                            lock (v2)
                            {
                                v2[i] = new Complex(v2[i].Real + soma2.Real + soma3.Real, v2[i].Imaginary);
                                v2[i] = new Complex(v2[i].Real, v2[i].Imaginary + soma2.Imaginary + soma3.Imaginary);
                            }

                            Jx11 = new Complex(Jx11.Real, -Jx11.Imaginary);
                            Jx21 = new Complex(Jx21.Real, -Jx21.Imaginary);

                            c_prod(Jx11, r1[i], ref soma2);
                            c_prod(Jx21, r2[i], ref soma3);

                            double real = h_estimation.Real + soma2.Real + soma3.Real;
                            double imag = h_estimation.Imaginary + soma2.Imaginary + soma3.Imaginary;

                            h_estimation = new Complex(real, imag);

                            Jx12 = new Complex(Jx12.Real, -Jx12.Imaginary);
                            Jx22 = new Complex(Jx22.Real, -Jx22.Imaginary);

                            c_prod(Jx12, r1[i], ref soma2);
                            c_prod(Jx22, r2[i], ref soma3);

                            real = h_estimation2.Real + soma2.Real + soma3.Real;
                            imag = h_estimation2.Imaginary + soma2.Imaginary + soma3.Imaginary;

                            h_estimation2 = new Complex(real, imag);
                        }

                        semaphore.WaitOne();
                        u1[m] = new Complex(u1[m].Real + h_estimation.Real, u1[m].Imaginary);
                        u1[m] = new Complex(u1[m].Real, u1[m].Imaginary + h_estimation.Imaginary);
                        u2[m] = new Complex(u2[m].Real + h_estimation2.Real, u2[m].Imaginary);
                        u2[m] = new Complex(u2[m].Real, u2[m].Imaginary + h_estimation2.Imaginary);
                        semaphore.Release();
                    });

                    // var_1 becomes |Ap|² over all probes and var_2 becomes |Aᴴr|² over all
                    // sources.
                    var_1 = 0;
                    for (int n = 0; n < N; n++)
                    {
                        var_1 = var_1 + v1[n].Real * v1[n].Real + v1[n].Imaginary * v1[n].Imaginary +
                            v2[n].Real * v2[n].Real + v2[n].Imaginary * v2[n].Imaginary;
                    }

                    var_2 = 0;
                    for (int n = 0; n < M; n++)
                    {
                        var_2 = var_2 + u1[n].Real * u1[n].Real + u1[n].Imaginary * u1[n].Imaginary +
                            u2[n].Real * u2[n].Real + u2[n].Imaginary * u2[n].Imaginary;
                    }

                    // Step length beta_s = |Aᴴr|² / |Ap|²; e.g. 4 / 2 = 2 moves the currents by
                    // twice the search direction.
                    double beta_s = var_2 / var_1;

                    for (int n = 0; n < M; n++)
                    {
                        Ju[n] = new Complex(Ju[n].Real + beta_s * p1[n].Real, Ju[n].Imaginary + beta_s * p1[n].Imaginary);
                        Jv[n] = new Complex(Jv[n].Real + beta_s * p2[n].Real, Jv[n].Imaginary + beta_s * p2[n].Imaginary);
                    }

                    // The residual is saved before the step because the direction update below
                    // needs the gradient of the old residual.
                    for (int n = 0; n < N; n++)
                    {
                        r1_prev[n] = new Complex(r1[n].Real, r1[n].Imaginary);
                        r2_prev[n] = new Complex(r2[n].Real, r2[n].Imaginary);
                    }

                    // r = r - beta_s * Ap keeps r equal to the samples minus the field of the
                    // updated currents without recomputing that field.
                    for (int n = 0; n < N ; n++)
                    {
                        r1[n] = new Complex(r1[n].Real - beta_s * v1[n].Real, r1[n].Imaginary - beta_s * v1[n].Imaginary);
                        r2[n] = new Complex(r2[n].Real - beta_s * v2[n].Real, r2[n].Imaginary - beta_s * v2[n].Imaginary);
                    }

                    // Post-minimization scanning based on the optimized super-domains //
                    for (int n = 0; n < M; n++)
                    {
                        u1[n] = new Complex(0, 0);
                        u2[n] = new Complex(0, 0);
                    }

                    for (int n = 0; n < M; n++)
                    {
                        w1[n] = new Complex(0, 0);
                        w2[n] = new Complex(0, 0);
                    }

                    for (int n = 0; n < N; n++)
                    {
                        HxEst[n] = new Complex(0, 0);
                        HyEst[n] = new Complex(0, 0);
                    }

                    // Second pass with the updated currents: HxEst and HyEst receive the field of
                    // Ju and Jv at each probe, u receives Aᴴ applied to the new residual (hap,
                    // hom), and w receives Aᴴ applied to the previous residual (soma1, soma4).
                    Parallel.For(0, N, m =>
                    {
                        Complex soma2, soma3;
                        Complex hap = new Complex(0, 0);
                        Complex hom = new Complex(0, 0);
                        Complex soma1 = new Complex(0, 0);
                        Complex soma4 = new Complex(0, 0);

                        for (int i = 0; i < N; i++)
                        {
                            double t = Math.Sqrt((xprima[m] - x[i]) * (xprima[m] - x[i]) + (yprima[m] - y[i]) * (yprima[m] - y[i]) + (zprima[m] - z[i]) * (zprima[m] - z[i]));
                            Complex u = new Complex(Math.Cos(-betaField * t) * dSup[m], Math.Sin(-betaField * t) * dSup[m]);
                            Complex v = new Complex(1 / (t * t * t), betaField / (t * t));

                            Complex soma = new Complex(0, 0);
                            c_prod(v, u, ref soma);

                            double rz = z[i] - zprima[m];
                            double ry = yprima[m] - y[i];
                            double rz_n = zprima[m] - z[i];
                            double rx = x[i] - xprima[m];

                            double cx1 = rz * duy[m] + ry * duz[m];
                            double cx2 = rz * dvy[m] + ry * dvz[m];
                            double cy1 = rz_n * dux[m] + rx * duz[m];
                            double cy2 = rz_n * dvx[m] + rx * dvz[m];

                            Complex Jx11 = new Complex(factor_J * cx1 * soma.Real, factor_J * cx1 * soma.Imaginary);
                            Complex Jx12 = new Complex(factor_J * cx2 * soma.Real, factor_J * cx2 * soma.Imaginary);
                            Complex Jx21 = new Complex(factor_J * cy1 * soma.Real, factor_J * cy1 * soma.Imaginary);
                            Complex Jx22 = new Complex(factor_J * cy2 * soma.Real, factor_J * cy2 * soma.Imaginary);

                            soma2 = new Complex(0, 0);
                            soma3 = new Complex(0, 0);

                            c_prod(Jx11, Ju[m], ref soma2);
                            c_prod(Jx12, Jv[m], ref soma3);

                            HxEst[i] = new Complex(HxEst[i].Real + soma2.Real + soma3.Real, HxEst[i].Imaginary);
                            HxEst[i] = new Complex(HxEst[i].Real, HxEst[i].Imaginary + soma2.Imaginary + soma3.Imaginary);

                            c_prod(Jx21, Ju[m], ref soma2);
                            c_prod(Jx22, Jv[m], ref soma3);

                            HyEst[i] = new Complex(HyEst[i].Real + soma2.Real + soma3.Real, HyEst[i].Imaginary);
                            HyEst[i] = new Complex(HyEst[i].Real, HyEst[i].Imaginary + soma2.Imaginary + soma3.Imaginary);

                            Jx11 = new Complex(Jx11.Real, -Jx11.Imaginary);
                            Jx21 = new Complex(Jx21.Real, -Jx21.Imaginary);

                            c_prod(Jx11, r1[i], ref soma2);
                            c_prod(Jx21, r2[i], ref soma3);

                            double real = hap.Real + soma2.Real + soma3.Real;
                            double imag = hap.Imaginary + soma2.Imaginary + soma3.Imaginary;

                            hap = new Complex(real, imag);

                            Jx12 = new Complex(Jx12.Real, -Jx12.Imaginary);
                            Jx22 = new Complex(Jx22.Real, -Jx22.Imaginary);

                            c_prod(Jx12, r1[i], ref soma2);
                            c_prod(Jx22, r2[i], ref soma3);

                            real = hom.Real + soma2.Real + soma3.Real;
                            imag = hom.Imaginary + soma2.Imaginary + soma3.Imaginary;

                            hom = new Complex(real, imag);

                            c_prod(Jx11, r1_prev[i], ref soma2);
                            c_prod(Jx21, r2_prev[i], ref soma3);

                            real = soma1.Real + soma2.Real + soma3.Real;
                            imag = soma1.Imaginary + soma2.Imaginary + soma3.Imaginary;

                            soma1 = new Complex(real, imag);

                            c_prod(Jx12, r1_prev[i], ref soma2);
                            c_prod(Jx22, r2_prev[i], ref soma3);

                            real = soma4.Real + soma2.Real + soma3.Real;
                            imag = soma4.Imaginary + soma2.Imaginary + soma3.Imaginary;
                            soma4 = new Complex(real, imag);
                        }

                        semaphore.WaitOne();

                        w1[m] = new Complex(w1[m].Real + soma1.Real, w1[m].Imaginary);
                        w1[m] = new Complex(w1[m].Real, w1[m].Imaginary + soma1.Imaginary);
                        w2[m] = new Complex(w2[m].Real + soma4.Real, w2[m].Imaginary);
                        w2[m] = new Complex(w2[m].Real, w2[m].Imaginary + soma4.Imaginary);
                        
                        u1[m] = new Complex(u1[m].Real + hap.Real, u1[m].Imaginary);
                        u1[m] = new Complex(u1[m].Real, u1[m].Imaginary + hap.Imaginary);
                        u2[m] = new Complex(u2[m].Real + hom.Real, u2[m].Imaginary);
                        u2[m] = new Complex(u2[m].Real, u2[m].Imaginary + hom.Imaginary);
                        semaphore.Release();
                    });

                    // var_1 is the squared norm of the previous gradient w and var_2 that of the
                    // new gradient u.
                    var_1 = 0;
                    for (int n = 0; n < M; n++)
                    {
                        var_1 = var_1 + w1[n].Real * w1[n].Real + w1[n].Imaginary * w1[n].Imaginary +
                            w2[n].Real * w2[n].Real + w2[n].Imaginary * w2[n].Imaginary;
                    }

                    var_2 = 0;
                    for (int n = 0; n < M; n++)
                    {
                        var_2 = var_2 + u1[n].Real * u1[n].Real + u1[n].Imaginary * u1[n].Imaginary +
                            u2[n].Real * u2[n].Real + u2[n].Imaginary * u2[n].Imaginary;
                    }

                    // beta_s2 = |new gradient|² / |previous gradient|²; the next direction is the
                    // new gradient plus beta_s2 times the old direction, so a ratio below 1
                    // shrinks the old direction's share.
                    double beta_s2 = var_2 / var_1;

                    for (int n = 0; n < M; n++)
                    {
                        p1[n] = new Complex(u1[n].Real + beta_s2 * p1[n].Real, u1[n].Imaginary + beta_s2 * p1[n].Imaginary);
                        p2[n] = new Complex(u2[n].Real + beta_s2 * p2[n].Real, u2[n].Imaginary + beta_s2 * p2[n].Imaginary);
                    }

                    var_1 = 0;
                    var_2 = 0;
                    // Squared norms of the x residual and of the x samples for the error figures.
                    for (int n = 0; n < N; n++)
                    {
                        var_1 = var_1 + r1[n].Real * r1[n].Real + r1[n].Imaginary * r1[n].Imaginary;
                        var_2 = var_2 + hx[n].Real * hx[n].Real + hx[n].Imaginary * hx[n].Imaginary;
                    }

                    // RMS residual per probe for x, and the x residual as a percentage of the x
                    // sample norm.
                    ext_error[k] = Math.Sqrt(var_1 / N);
                    rel_error_x_pct[k] = 100 * Math.Sqrt(var_1 / var_2);

                    double r2_norm_sq = 0;
                    double hy_norm_sq = 0;
                    for (int n = 0; n < N; n++)
                    {
                        r2_norm_sq = r2_norm_sq + r2[n].Real * r2[n].Real + r2[n].Imaginary * r2[n].Imaginary;
                        hy_norm_sq = hy_norm_sq + hy[n].Real * hy[n].Real + hy[n].Imaginary * hy[n].Imaginary;
                    }

                    ext_error_y[k] = Math.Sqrt(r2_norm_sq / N);
                    rel_error_y_pct[k] = 100 * Math.Sqrt(r2_norm_sq / hy_norm_sq);

                    int_error[k] = Math.Sqrt((var_1 + r2_norm_sq) / (2 * N));
                    // Combined error 100 * √((|r1|² + |r2|²) / (|hx|² + |hy|²)); residual energy
                    // 0.01 against sample energy 100 gives 1 percent.
                    rel_error_pct[k] = 100 * Math.Sqrt((var_1 + r2_norm_sq) / (var_2 + hy_norm_sq));

                    // Currents are copied into the session arrays on every pass, so they hold the
                    // latest iterate whichever test ends the loop.
                    for (int n = 0; n < M; n++)
                    {
                        Jx[n] = new Complex(Ju[n].Real * dux[n] + Jv[n].Real * dvx[n], Ju[n].Imaginary * dux[n] + Jv[n].Imaginary * dvx[n]);
                        Jy[n] = new Complex(Ju[n].Real * duy[n] + Jv[n].Real * dvy[n], Ju[n].Imaginary * duy[n] + Jv[n].Imaginary * dvy[n]);
                    }

                    // Stops when the combined error reaches 0.1 percent or, from the third pass
                    // on, when it falls by no more than 0.01 percentage points, e.g. 2.35 followed
                    // by 2.345. A rising error also stops, because its drop is negative.
                    if (rel_error_pct[k] <= error_min_ext)
                    {
                        break;
                    }
                    else if ((k > 1) && (rel_error_pct[k-1] - rel_error_pct[k] <= error_step_ext))
                    {
                        break;
                    }

                    // The counter also bounds the loop, so at most Nmax passes run.
                    k = k + 1;
                    if (k >= Nmax)
                    {
                        break;
                    }
                }


                double[] theta; double[] phi;
                Complex[] Eth;
                Complex[] Eph;

                Complex[] E_rhcp;
                Complex[] E_lhcp;

                // Steps here are in degrees, unlike GetFarFieldPW's radians; Ntheta = 161 and Nphi
                // = 181 both give 1. They are converted to radians when the grids are built and
                // again in the power integral.
                double thetaStep = (maxTh - minTh) / (Ntheta - 1);                  //***** STEP IN THETA */
                double phiStep = (maxPh - minPh) / (Nphi - 1);                     //***** STEP IN PHI */

                theta = new double[Ntheta * Nphi];
                phi = new double[Ntheta * Nphi];

                /*** vector with unique theta and phi values ***/
                for (int i = 0; i < Ntheta; i++)
                {
                    // Unique theta values in radians, e.g. the first is -80 * π / 180, about
                    // -1.396.
                    theta_vec.Values[i] = (minTh + i * thetaStep) * (Math.PI / 180);
                }

                for (int i = 0; i < Nphi; i++)
                {
                    phi_vec.Values[i] = (minPh + i * phiStep) * (Math.PI / 180);
                }

                /*** matrices with all theta and phi combinations ***/
                count = 0;
                // Flattened direction grid in theta-major order, index i * Nphi + j, matching the
                // outputs and the plane-decomposition layout.
                for (int i = 0; i < Ntheta; i++)
                {
                    for (int j = 0; j < Nphi; j++)
                    {
                        theta[count] = (minTh + i * thetaStep) * (Math.PI / 180);
                        phi[count] = (minPh + j * phiStep) * (Math.PI / 180);
                        count++;
                    }
                }

                Eth = new Complex[Ntheta * Nphi]; Eph = new Complex[Ntheta * Nphi];
                E_rhcp = new Complex[Ntheta * Nphi]; E_lhcp = new Complex[Ntheta * Nphi];

                for (int n = 0; n < Ntheta * Nphi; n++)
                {
                    Eth[n] = new Complex(0, 0);
                    Eph[n] = new Complex(0, 0);
                    E_rhcp[n] = new Complex(0, 0);
                    E_lhcp[n] = new Complex(0, 0);
                }

                // Radiates the currents to each direction: J_theta = cos θ (Jx cos φ + Jy sin φ)
                // and J_phi = -Jx sin φ + Jy cos φ, each weighted by e^(iβ r'·r̂) * dSup and
                // summed over all sources; with sources on z = 0 the zprima term adds nothing.
                Parallel.For(0, Ntheta * Nphi, n =>
                {
                    Complex J_theta, J_phi;

                    for (int i = 0; i < M; i++)
                    {
                        J_theta = new Complex(Jx[i].Real * Math.Cos(theta[n]) * Math.Cos(phi[n]) + Jy[i].Real * Math.Cos(theta[n]) * Math.Sin(phi[n]),
                                           Jx[i].Imaginary * Math.Cos(theta[n]) * Math.Cos(phi[n]) + Jy[i].Imaginary * Math.Cos(theta[n]) * Math.Sin(phi[n]));

                        J_phi = new Complex(-Jx[i].Real * Math.Sin(phi[n]) + Jy[i].Real * Math.Cos(phi[n]),
                                           -Jx[i].Imaginary * Math.Sin(phi[n]) + Jy[i].Imaginary * Math.Cos(phi[n]));

                        double distanceFieldProbe = xprima[i] * Math.Sin(theta[n]) * Math.Cos(phi[n]) + yprima[i] * Math.Sin(theta[n]) * Math.Sin(phi[n]) + zprima[i] * Math.Cos(theta[n]);

                        Complex phase_term, field_term;
                        phase_term = new Complex(Math.Cos(betaField * distanceFieldProbe) * dSup[i], Math.Sin(betaField * distanceFieldProbe) * dSup[i]);

                        field_term = new Complex(0, 0);
                        c_prod(J_theta, phase_term, ref field_term);

                        semaphore.WaitOne();
                        Eth[n] = new Complex(Eth[n].Real + field_term.Real, Eth[n].Imaginary);
                        Eth[n] = new Complex(Eth[n].Real, Eth[n].Imaginary + field_term.Imaginary);
                        semaphore.Release();

                        phase_term = new Complex(Math.Cos(betaField * distanceFieldProbe) * dSup[i], Math.Sin(betaField * distanceFieldProbe) * dSup[i]);
                        c_prod(J_phi, phase_term, ref field_term);
                        
                        semaphore.WaitOne();
                        Eph[n] = new Complex(Eph[n].Real + field_term.Real, Eph[n].Imaginary);
                        Eph[n] = new Complex(Eph[n].Real, Eph[n].Imaginary + field_term.Imaginary);
                        semaphore.Release();
                    }
                });

                double intensity_sum;

                intensity_sum = 0;
                // Tw equals -i * 376.99111843077515 * β * e^(iβ Rff) / (4π Rff): the real part
                // carries the sine and the imaginary part minus the cosine. Its 1/Rff scale is
                // cancelled by the Rff² factors below.
                Complex Tw = new Complex(376.99111843077515 * betaField * Math.Sin(betaField * Rff) / (4 * Math.PI * Rff),
                                            -376.99111843077515 * betaField * Math.Cos(betaField * Rff) / (4 * Math.PI * Rff));

                // Scales both components by Tw in place and sums |Etheta|² + |Ephi|² weighted by
                // |sin θ| for the power integral.
                for (int n = 0; n < Ntheta * Nphi; n++)
                {
                    Complex product1 = new Complex(0, 0);
                    Complex product2 = new Complex(0, 0);
                    product1 = new Complex(Eth[n].Real * Tw.Real - Eth[n].Imaginary * Tw.Imaginary,
                                        Eth[n].Real * Tw.Imaginary + Eth[n].Imaginary * Tw.Real);

                    Eth[n] = new Complex(product1.Real, product1.Imaginary);

                    product2 = new Complex(Eph[n].Real * Tw.Real - Eph[n].Imaginary * Tw.Imaginary,
                                            Eph[n].Real * Tw.Imaginary + Eph[n].Imaginary * Tw.Real);

                    Eph[n] = new Complex(product2.Real, product2.Imaginary);

                    intensity_sum = intensity_sum + (product1.Real * product1.Real + product1.Imaginary * product1.Imaginary
                        + (product2.Real * product2.Real + product2.Imaginary * product2.Imaginary)) * Math.Abs(Math.Sin(theta[n]));
                }

                // Integral1 is the radiated power: the weighted sum times Rff² / (2 *
                // 376.99111843077515) times the cell size dθ dφ in radians. TRP_dBm then converts
                // watts to dBm, e.g. 0.001 gives 0 dBm and 0.1 gives 20 dBm.
                intensity_sum = intensity_sum * (Rff * Rff) / (2 * 376.99111843077515);
                double Integral1 = intensity_sum * thetaStep * (Math.PI / 180) * phiStep * (Math.PI / 180);
                TRP_dBm = (10 * Math.Log10(Integral1 * 1000));

                double Ephi_teta; double Eteta_teta;

                for (int n = 0; n < Ntheta * Nphi; n++)
                {
                    // Per-direction intensity on the same scale as Integral1, so 4π * intensity /
                    // Integral1 is the directivity and an isotropic pattern gives about 0 dB.
                    Eteta_teta = ((Eth[n].Real * Eth[n].Real + Eth[n].Imaginary * Eth[n].Imaginary) * (Rff * Rff)) / (2 * 376.99111843077515);
                    Ephi_teta = ((Eph[n].Real * Eph[n].Real + Eph[n].Imaginary * Eph[n].Imaginary) * (Rff * Rff)) / (2 * 376.99111843077515);

                    // The float cast drops precision.
                    Di_dB.Values[n] = (float)(10 * Math.Log10((4 * Math.PI * (Eteta_teta + Ephi_teta)) / Integral1));
                    Di_dB.UpdateMinMax(Di_dB.Values[n]);
                    Di_theta_dB.Values[n] = (float)(10 * Math.Log10((4 * Math.PI * (Eteta_teta)) / Integral1));
                    Di_theta_dB.UpdateMinMax(Di_theta_dB.Values[n]);
                    Di_phi_dB.Values[n] = (float)(10 * Math.Log10((4 * Math.PI * (Ephi_teta)) / Integral1));
                    Di_phi_dB.UpdateMinMax(Di_phi_dB.Values[n]);
                }

                for (int n = 0; n < Ntheta * Nphi; n ++)
                {
                    // Same (Eth ± i * Eph) / √2 split into right- and left-hand parts as the
                    // plane-decomposition path.
                    E_rhcp[n] = new Complex((Eth[n].Real - Eph[n].Imaginary) / Math.Sqrt(2), (Eth[n].Imaginary + Eph[n].Real) / Math.Sqrt(2));
                    E_lhcp[n] = new Complex((Eth[n].Real + Eph[n].Imaginary) / Math.Sqrt(2), (Eth[n].Imaginary - Eph[n].Real) / Math.Sqrt(2));

                    double Eteta_teta_RHCP;
                    double Eteta_teta_LHCP;

                    Eteta_teta_RHCP = ((E_rhcp[n].Real * E_rhcp[n].Real + E_rhcp[n].Imaginary * E_rhcp[n].Imaginary) * (Rff * Rff)) / (2 * 376.99111843077515);
                    Eteta_teta_LHCP = ((E_lhcp[n].Real * E_lhcp[n].Real + E_lhcp[n].Imaginary * E_lhcp[n].Imaginary) * (Rff * Rff)) / (2 * 376.99111843077515);

                    Di_rhcp_dB.Values[n] = (float)(10 * Math.Log10((4 * Math.PI * (Eteta_teta_RHCP)) / (Integral1)));
                    Di_rhcp_dB.UpdateMinMax(Di_rhcp_dB.Values[n]);

                    Di_lhcp_dB.Values[n] = (float)(10 * Math.Log10((4 * Math.PI * (Eteta_teta_LHCP)) / (Integral1)));
                    Di_lhcp_dB.UpdateMinMax(Di_lhcp_dB.Values[n]);

                    // AR and gamma come back linear and in radians and are converted after the
                    // loop.
                    GetAxialRatio(Eth[n].Real, Eth[n].Imaginary, Eph[n].Real, Eph[n].Imaginary, ref AR.Values[n], ref gamma.Values[n], ref handness.Values[n]);
                }


                // Conversions run last because every step above reads the vectors in radians.
                ConvertTo20Log10(ref AR);
                ConvertToDegrees(ref gamma);
                ConvertToDegrees(ref theta_vec);
                ConvertToDegrees(ref phi_vec);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same figures as the plane-decomposition version, computed in watts: Pacc = Pin * (1 -
        /// |S11|²), radiation efficiency = TRP / Pacc, antenna efficiency = TRP / Pin, and gains
        /// from 10 * log10(peak directivity times efficiency). Infinite results are returned as
        /// they are.
        /// </summary>
        public static bool GetFarFieldParametersSRM(ulong sessionID, ushort Nth, ushort Nph, double Pin_dBm, double S11_dB, double TRP_dBm, in ValuesArray Di_dB,
            ref double gain_dB, ref double Realized_gain_dB, ref double eirp_dBm, ref double antenna_efficiency, ref double radiation_efficiency)
        {
            // |S11| = 10^(S11_dB/20), squared below for the reflected power, as in the PW variant.
            double S11 = Math.Pow(10, S11_dB / 20);
            // Pin_dBm = 10 gives 0.01 W and TRP_dBm = 7 about 0.005 W, so antenna efficiency comes
            // out near 0.501.
            double Pin = Math.Pow(10, ((Pin_dBm - 30) / 10));
            double Ptrp = Math.Pow(10, ((TRP_dBm - 30) / 10)); // TRP already accounts for the reflections at the port
            double Pacc = Pin * (1 - Math.Abs(S11) * Math.Abs(S11));
            radiation_efficiency = Ptrp / Pacc;
            antenna_efficiency = Ptrp / Pin;
            double Dimax = Double.MinValue;
            double directivity_dB = 0;
            for (int n = 0; n < Nth * Nph; ++n)
            {
                directivity_dB = Di_dB.Values[n];
                if (directivity_dB > Dimax)
                {
                    Dimax = directivity_dB;
                }
            }
            // Back to linear directivity: 5 dB is about 3.16, and with radiation efficiency 0.557
            // the gain is 10 * log10(1.76), about 2.46 dB, the same as the dB form of the other
            // version.
            double MAXD = Math.Pow(10, (Dimax / 10));

            gain_dB = 10 * Math.Log10(MAXD * radiation_efficiency);
            Realized_gain_dB = 10 * Math.Log10(MAXD * antenna_efficiency);
            eirp_dBm = gain_dB + Pin_dBm;
            return true;
        }
        /// <summary>
        /// Source-reconstruction cut: radiates the currents and positions that the last
        /// GetFarFieldSRM run left in the session to Ntheta directions at one phi angle, then
        /// normalizes by the TRP_dBm passed in. Without that run the session currents are still the
        /// zero values allocated by SetSessionInfo.
        /// </summary>
        public static bool GetFarFieldLinearPolarizationBiSectionSRM(ulong sessionID, ushort Ntheta, double phi, double TRP_dBm,
            ref ValuesArray Di_dB_cut, ref ValuesArray Di_theta_dB_cut, ref ValuesArray Di_phi_dB_cut, ref ValuesArray Di_rhcp_dB_cut, ref ValuesArray Di_lhcp_dB_cut,
            ref ValuesArray AR, ref ValuesArray gamma, ref ValuesArray handness, ref ValuesArray theta_cut)
        {
            bool ok = false;
            SessionInfo session = null;
            if (GetSession(sessionID, ref session))
            {
                if ((session.Nx == 0) || (session.Ny == 0) || (session.x_spacing_mm == 0) || (session.y_spacing_mm == 0) || (session.hx_amplitude.Length == 0) || (session.hy_amplitude.Length == 0) || (session.hx_phase.Length == 0) || (session.hy_phase.Length == 0) || (session.frequency == 0))
                {
                    return false;
                }

                Di_dB_cut.ResetValues(Ntheta);
                Di_theta_dB_cut.ResetValues(Ntheta);
                Di_phi_dB_cut.ResetValues(Ntheta);
                Di_rhcp_dB_cut.ResetValues(Ntheta);
                Di_lhcp_dB_cut.ResetValues(Ntheta);
                AR.ResetValues(Ntheta);
                gamma.ResetValues(Ntheta);
                handness.ResetValues(Ntheta);
                theta_cut.ResetValues(Ntheta);

                // These locals refer to the session's arrays as written by GetFarFieldSRM.
                Complex[] Jx, Jy;
                double[] xprima, yprima, zprima, dSup;

                xprima = session.xprima;
                yprima = session.yprima;
                zprima = session.zprima;
                dSup = session.dSup;

                Jx = session.Jx;
                Jy = session.Jy;

                // phi comes in degrees, as for the plane-wave cut. Values outside the 0..180
                // degree window are rejected after the outputs have already been reset.
                double phi_cut = phi * Math.PI / 180;
                if (phi_cut > maxPh * Math.PI / 180) 
                {
                    return false;
                }

                if (phi_cut < minPh * Math.PI / 180)
                {
                    return false;
                }

                // Source count equal to the sample count, matching the session array sizes.
                int M = session.Ny * session.Nx;

                double distanceFieldProbe;
                Complex field_term;
                Complex J_theta, J_phi, phase_term;

                Complex[] e_y_phi_x, e_y_phi_y;

                e_y_phi_x = new Complex[Ntheta];
                e_y_phi_y = new Complex[Ntheta];

                // Step in degrees; Ntheta = 161 gives 1, so theta runs -80, -79, up to 80 before
                // conversion to radians.
                double df = (maxTh - minTh) / (Ntheta - 1);             ///***** STEP IN THETA */
                
                for (int n = 0; n < Ntheta; ++n)
                {
                    theta_cut.Values[n] = (minTh + n * df) * (Math.PI / 180);
                    theta_cut.UpdateMinMax(theta_cut.Values[n]);
                }

                for (int n = 0; n < Ntheta; ++n)
                {
                    e_y_phi_x[n] = new Complex(0, 0);
                    e_y_phi_y[n] = new Complex(0, 0);
                }

                double lambda = CSPEED / session.frequency;
                double betaField = 2 * Math.PI / lambda;

                // Same radiation sum as GetFarFieldSRM run serially for one phi: e_y_phi_x
                // collects the theta component and e_y_phi_y the phi component.
                for (int n = 0; n < Ntheta; ++n)
                {
                    for (int m = 0; m < M; ++m)
                    {
                        J_theta = new Complex(Jx[m].Real * Math.Cos(theta_cut.Values[n]) * Math.Cos(phi_cut) + Jy[m].Real * Math.Cos(theta_cut.Values[n]) * Math.Sin(phi_cut),
                                                Jx[m].Imaginary  * Math.Cos(theta_cut.Values[n]) * Math.Cos(phi_cut) + Jy[m].Imaginary * Math.Cos(theta_cut.Values[n]) * Math.Sin(phi_cut));

                        J_phi = new Complex(-Jx[m].Real * Math.Sin(phi_cut) + Jy[m].Real * Math.Cos(phi_cut),
                                                -Jx[m].Imaginary * Math.Sin(phi_cut) + Jy[m].Imaginary * Math.Cos(phi_cut));

                        distanceFieldProbe = xprima[m] * Math.Sin(theta_cut.Values[n]) * Math.Cos(phi_cut) + yprima[m] * Math.Sin(theta_cut.Values[n]) * Math.Sin(phi_cut) + zprima[m] * Math.Cos(theta_cut.Values[n]);

                        phase_term = new Complex(Math.Cos(betaField * distanceFieldProbe) * dSup[m], Math.Sin(betaField * distanceFieldProbe) * dSup[m]);
                        field_term = new Complex(0, 0);
                        c_prod(J_theta, phase_term, ref field_term);

                        e_y_phi_x[n] = new Complex(e_y_phi_x[n].Real + field_term.Real, e_y_phi_x[n].Imaginary);
                        e_y_phi_x[n] = new Complex(e_y_phi_x[n].Real, e_y_phi_x[n].Imaginary + field_term.Imaginary);

                        phase_term = new Complex(Math.Cos(betaField * distanceFieldProbe) * dSup[m], Math.Sin(betaField * distanceFieldProbe) * dSup[m]);
                        c_prod(J_phi, phase_term, ref field_term);

                        e_y_phi_y[n] = new Complex(e_y_phi_y[n].Real + field_term.Real, e_y_phi_y[n].Imaginary);
                        e_y_phi_y[n] = new Complex(e_y_phi_y[n].Real, e_y_phi_y[n].Imaginary + field_term.Imaginary);
                    }
                }

                // Same Tw factor as the full SRM pattern, so the cut shares its scale.
                Complex Tw = new Complex(376.99111843077515 * betaField * Math.Sin(betaField * Rff) / (4 * Math.PI * Rff),
                                           -376.99111843077515 * betaField * Math.Cos(betaField * Rff) / (4 * Math.PI * Rff));

                for (int n = 0; n < Ntheta; n++)
                {
                    Complex product1 = new Complex(0, 0);                    
                    Complex product2 = new Complex(0, 0);

                    product1 = new Complex(e_y_phi_x[n].Real * Tw.Real - e_y_phi_x[n].Imaginary * Tw.Imaginary,
                                            e_y_phi_x[n].Real * Tw.Imaginary + e_y_phi_x[n].Imaginary * Tw.Real);

                    e_y_phi_x[n] = new Complex(product1.Real, product1.Imaginary);

                    product2 = new Complex(e_y_phi_y[n].Real * Tw.Real - e_y_phi_y[n].Imaginary * Tw.Imaginary,
                                            e_y_phi_y[n].Real * Tw.Imaginary + e_y_phi_y[n].Imaginary * Tw.Real);

                    e_y_phi_y[n] = new Complex(product2.Real, product2.Imaginary);
                }


                // Compute source power 
                double totalPower = Math.Pow(10, ((TRP_dBm - 30) / 10));

                // totalPower is the TRP in watts. GetFarFieldSRM sets TRP_dBm = 10 *
                // log10(Integral1 * 1000), so passing that value back makes totalPower equal
                // Integral1 and the cut matches the full pattern.
                double Eteta_teta;
                double Ephi_teta;

                for (int n = 0; n < Ntheta; ++n)
                {
                    // Directivities
                    Eteta_teta = ((e_y_phi_x[n].Real * e_y_phi_x[n].Real + e_y_phi_x[n].Imaginary * e_y_phi_x[n].Imaginary) * (Rff * Rff)) / (2 * 376.99111843077515);
                    Ephi_teta = ((e_y_phi_y[n].Real * e_y_phi_y[n].Real + e_y_phi_y[n].Imaginary * e_y_phi_y[n].Imaginary) * (Rff * Rff)) / (2 * 376.99111843077515);

                    Di_dB_cut.Values[n] = (float)(10 * Math.Log10((4 * Math.PI * (Eteta_teta + Ephi_teta)) / totalPower));
                    Di_dB_cut.UpdateMinMax(Di_dB_cut.Values[n]);

                    Di_theta_dB_cut.Values[n] = (float)(10 * Math.Log10((4 * Math.PI * (Eteta_teta)) / totalPower));
                    Di_theta_dB_cut.UpdateMinMax(Di_theta_dB_cut.Values[n]);

                    Di_phi_dB_cut.Values[n] = (float)(10 * Math.Log10((4 * Math.PI * (Ephi_teta)) / totalPower));
                    Di_phi_dB_cut.UpdateMinMax(Di_phi_dB_cut.Values[n]);

                }

                for (int n = 0; n < Ntheta; ++n)
                {
                    // Circular components and axial ratio
                    Complex RHCP = new Complex((e_y_phi_x[n].Real- e_y_phi_y[n].Imaginary)/Math.Sqrt(2), 
                        (e_y_phi_x[n].Imaginary+ e_y_phi_y[n].Real) / Math.Sqrt(2));

                    Complex LHCP = new Complex((e_y_phi_x[n].Real + e_y_phi_y[n].Imaginary) / Math.Sqrt(2),
                        (e_y_phi_x[n].Imaginary - e_y_phi_y[n].Real) / Math.Sqrt(2));

                    // Eteta_teta and Ephi_teta are reused here for the right- and left-hand
                    // intensities.
                    Eteta_teta = ((RHCP.Real * RHCP.Real + RHCP.Imaginary * RHCP.Imaginary) * (Rff * Rff)) / (2 * 376.99111843077515);
                    Ephi_teta = ((LHCP.Real * LHCP.Real + LHCP.Imaginary * LHCP.Imaginary) * (Rff * Rff)) / (2 * 376.99111843077515);

                    Di_rhcp_dB_cut.Values[n] = (float)(10 * Math.Log10((4 * Math.PI * (Eteta_teta)) / totalPower));
                    Di_rhcp_dB_cut.UpdateMinMax(Di_rhcp_dB_cut.Values[n]);
                    Di_lhcp_dB_cut.Values[n] = (float)(10 * Math.Log10((4 * Math.PI * (Ephi_teta)) / totalPower));
                    Di_lhcp_dB_cut.UpdateMinMax(Di_lhcp_dB_cut.Values[n]);

                    GetAxialRatio(e_y_phi_x[n].Real, e_y_phi_x[n].Imaginary, e_y_phi_y[n].Real, e_y_phi_y[n].Imaginary, ref AR.Values[n], ref gamma.Values[n], ref handness.Values[n]);
                }
                // The cut angle needs no conversion; theta, AR and gamma are converted last.
                ConvertTo20Log10(ref AR);
                ConvertToDegrees(ref gamma);
                ConvertToDegrees(ref theta_cut);

                ok = true;
            }
            return ok;
        }
        #endregion

        #region Auxiliar Functions 
        /// <summary>
        /// AUXILIARY FUNCTIONS
        /// </summary>


        /* Computes the integrand of the aperture fields for the given direction */
        static void calc_integrand(
            Complex[] v_x, Complex[] v_y,
            double k, double theta, double phi,
            double[] x, int Nx,
            double[] y, int Ny,
            ref Complex[] integrand_x, ref Complex[] integrand_y)
        {
            // Multiplies each sample by e^(ik(x sin θ cos φ + y sin θ sin φ)), its phase projected
            // on the observation direction, in y-major layout j * Nx + i; at θ = 0 the factor is 1
            // everywhere.
            double sinTHETA, sinPHI, cosPHI, g;
            Complex phaseTerm;

            sinTHETA = Math.Sin(theta);
            sinPHI = Math.Sin(phi);
            cosPHI = Math.Cos(phi);
            for (int j = 0; j < Ny; j++)
            {
                for (int i = 0; i < Nx; i++)
                {
                    g = k * (x[i] * sinTHETA * cosPHI + y[j] * sinTHETA * sinPHI);
                    phaseTerm = new Complex(Math.Cos(g), Math.Sin(g));

                    integrand_x[j * Nx + i] = Complex.Multiply(v_x[j * Nx + i], phaseTerm);
                    integrand_y[j * Nx + i] = Complex.Multiply(v_y[j * Nx + i], phaseTerm);
                }
            }
        }

        //7.3    Object function to produce the needed fields due to the magnetic dipole x
        static void magnetic_dipole_x(double theta, double phi, ref double E_x_dip_theta, ref double E_x_dip_phi)
        {
            // Builds the radial, theta and phi unit vectors, then re-expresses the direction in
            // angles about the x axis: phii from the x component and theta1 as atan2(z, y).
            // Edip_all is sin(phii) times the unit vector of increasing phii, and its projections
            // onto the phi and theta vectors become the theta output and minus the phi output;
            // along the x axis both outputs are 0.
            double[] u1pon = { Math.Sin(theta) * Math.Cos(phi), Math.Sin(theta) * Math.Sin(phi), Math.Cos(theta) };
            double[] u1pa = { Math.Cos(theta) * Math.Cos(phi), Math.Cos(theta) * Math.Sin(phi), -Math.Sin(theta) };
            double[] u1pe = { -Math.Sin(phi), Math.Cos(phi), 0 };
            double phii = Math.Acos(u1pon[0]);
            double theta1 = Math.Atan2(u1pon[2], u1pon[1]);
            double[] Edip_all = { -Math.Sin(phii) * Math.Sin(phii), Math.Sin(phii) * Math.Cos(phii) * Math.Cos(theta1), Math.Sin(phii) * Math.Cos(phii) * Math.Sin(theta1) };
            double Eadip_angle = Edip_all[0] * u1pa[0] + Edip_all[1] * u1pa[1] + Edip_all[2] * u1pa[2];
            double Eedip_angle = Edip_all[0] * u1pe[0] + Edip_all[1] * u1pe[1] + Edip_all[2] * u1pe[2];

            E_x_dip_theta = Eedip_angle;
            E_x_dip_phi = -Eadip_angle;
        }

        //7.4    Object function to produce the needed fields due to the magnetic dipole y
        static void magnetic_dipole_y(double theta, double phi, ref double E_y_dip_theta, ref double E_y_dip_phi)
        {
            // Same construction about the y axis: phii from the y component and theta1 as atan2(x,
            // z), giving sin(phii) * (cos phii sin theta1, -sin phii, cos phii cos theta1) as the
            // tangential vector.
            double[] u2pon = { Math.Sin(theta) * Math.Cos(phi), Math.Sin(theta) * Math.Sin(phi), Math.Cos(theta) };
            double[] u2pa = { Math.Cos(theta) * Math.Cos(phi), Math.Cos(theta) * Math.Sin(phi), -Math.Sin(theta) };
            double[] u2pe = { -Math.Sin(phi), Math.Cos(phi), 0 };
            double phii = Math.Acos(u2pon[1]);
            double theta1 = Math.Atan2(u2pon[0], u2pon[2]);
            double[] Edip_all = { Math.Sin(phii) * Math.Cos(phii) * Math.Sin(theta1), -Math.Sin(phii) * Math.Sin(phii), Math.Sin(phii) * Math.Cos(phii) * Math.Cos(theta1) };
            double Eadip_angle = Edip_all[0] * u2pa[0] + Edip_all[1] * u2pa[1] + Edip_all[2] * u2pa[2];
            double Eedip_angle = Edip_all[0] * u2pe[0] + Edip_all[1] * u2pe[1] + Edip_all[2] * u2pe[2];

            E_y_dip_theta = Eedip_angle;
            E_y_dip_phi = -Eadip_angle;
        }

        /* GetAxialRatio() is used to compute the axial ratio from a given set
        of 'E_theta' and 'E_phi' components. */
        static void GetAxialRatio(double Etheta_real, double Etheta_imag, double Ephi_real, double Ephi_imag,
            ref double AR, ref double gamma, ref double handness)
        {
            // Returns AR as a linear ratio of at least 1, gamma in radians and handness as 0 or 1;
            // callers convert AR to dB and gamma to degrees.
            double ETheta_amp, EPhi_amp, ETheta_ph, EPhi_ph;

            /* Convert the given components to amplitude and phase */
            ETheta_amp = Math.Sqrt(Etheta_real * Etheta_real + Etheta_imag * Etheta_imag);
            EPhi_amp = Math.Sqrt(Ephi_real * Ephi_real + Ephi_imag * Ephi_imag);

            ETheta_ph = Math.Atan2(Etheta_imag, Etheta_real);
            EPhi_ph = Math.Atan2(Ephi_imag, Ephi_real);

            /* Convert (E_theta, E_phi) into (E_g1, E_g2) by:
            [E_g1; E_g2] =
             [ cos(psi)  sin(psi);
              -sin(psi)  cos(psi)] *
             [ E_theta;
               E_phi]

            Where psi = -0.5 * atan( (E_theta^2 * sin(2 * theta_theta)
                                      + E_phi^2 * sin (2 * theta_phi)) /
                                     (E_theta^2 * cos(2 * theta_theta)
                                      + E_phi^2 * cos (2 * theta_phi))
                                   )

                Which allows to reduce the equation to a 2x2 matrix, */
            double psi, E_g1_v, E_g2_v;

            // E_g1_v and E_g2_v are the field magnitudes at time phase psi and a quarter period
            // later. For Etheta = 1 and Ephi = 0, psi = 0, E_g1_v = 1 and E_g2_v is about 6e-17,
            // so AR is about 1.6e16, roughly 324 dB after conversion.
            psi = -0.5 * Math.Atan((ETheta_amp * ETheta_amp * Math.Sin(2 * ETheta_ph) + EPhi_amp * EPhi_amp * Math.Sin(2 * EPhi_ph)) / (ETheta_amp * ETheta_amp * Math.Cos(2 * ETheta_ph) + EPhi_amp * EPhi_amp * Math.Cos(2 * EPhi_ph)));

            E_g1_v = Math.Sqrt(Math.Pow(ETheta_amp * Math.Cos(psi + ETheta_ph), 2) + Math.Pow(EPhi_amp * Math.Cos(psi + EPhi_ph), 2));
            E_g2_v = Math.Sqrt(Math.Pow(ETheta_amp * Math.Cos(psi + Math.PI / 2 + ETheta_ph), 2) + Math.Pow(EPhi_amp * Math.Cos(psi + Math.PI / 2 + EPhi_ph), 2));

            bool flip = false;

            // The larger magnitude is kept in E_g1_v so AR is at least 1; flip records the swap
            // for the gamma adjustment.
            if (E_g1_v < E_g2_v)
            {
                Double temp = E_g2_v;
                E_g2_v = E_g1_v;
                E_g1_v = temp;
                flip = true;
            }

            AR = E_g1_v / E_g2_v;

            gamma = Math.Atan(EPhi_amp * Math.Cos(psi + EPhi_ph) / (ETheta_amp * Math.Cos(psi + ETheta_ph)));

            if (flip)
            {
                gamma = gamma - Math.PI / 2;

                if (gamma < Math.PI / 2)
                {
                    gamma = gamma + Math.PI;
                }
            }


            //Handness
            if ((ETheta_ph - EPhi_ph) < 0)
            {
                ETheta_ph = ETheta_ph + 2 * Math.PI;
            }

            // The phase difference is brought into (0, 2π): (0, π) gives 0 and (π, 2π) gives 1.
            // Etheta = 1 with Ephi = -i differs by π/2 and gives 0, the case the RHCP formulas
            // above treat as right-hand; Ephi = i gives -π/2, then 3π/2, and 1. A difference of
            // exactly 0 or π leaves handness as passed in.
            if (((ETheta_ph - EPhi_ph) > 0) && ((ETheta_ph - EPhi_ph) < Math.PI))
            {
                handness = 0;
            }

            if (((ETheta_ph - EPhi_ph) > Math.PI) && ((ETheta_ph - EPhi_ph) < 2 * Math.PI))
            {
                handness = 1;
            }
        }

        /* Auxiliar function to generate a set of sequential values with a
        given initial value and step (Just like Octave's command are) */

        static void linspace(double ini, double end, double step, int N, ref double[] output)
        {
            // Writes output[n] = ini + n * step for n from 0 to N - 1 into an array that already
            // holds N entries, e.g. ini = -1.396 with a 1 degree step gives -1.396, -1.379 and so
            // on.
            for (int n = 0; n < N; n++)
            {
                output[n] = ini + n * step;
            }
        }

        /*GeT MeShGrid

        Octave 'meshgrid' function.*/

        static void meshGrid(double[] a, int dim_a, double[] b, int dim_b, ref double[] AA, ref double[] BB)
        {
            // Expands a and b into dim_b rows of dim_a entries in the same y-major layout as the
            // samples: AA repeats a along each row and BB holds b[j] across row j, e.g. a = {1,
            // 2}, b = {5} gives AA = {1, 2}, BB = {5, 5}.
            for (int j = 0; j < dim_b; j++)
            {
                for (int i = 0; i < dim_a; i++)
                {
                    AA[j * dim_a + i] = a[i];
                    BB[j * dim_a + i] = b[j];
                }
            }
        }

        /* calc_directivity: used to compute the spatial distribution
     of radiated power (directivity in dB), */
        static void calc_directivity(Complex[] Etheta,
                                    Complex[] Ephi,
                                    ref ValuesArray theta,
                                    ref ValuesArray phi,
                                    int Ntheta,
                                    int Nphi,
                                    ref ValuesArray Di_dB,
                                    ref ValuesArray Di_theta_dB,
                                    ref ValuesArray Di_phi_dB,
                                    ref ValuesArray Di_rhcp_dB,
                                    ref ValuesArray Di_lhcp_dB,
                                    ref ValuesArray AR,
                                    ref ValuesArray gamma,
                                    ref ValuesArray handness,
                                    ref double Prad_dBm)
        {
            // Derives every pattern from Etheta and Ephi in theta-major order. BeamArea is the
            // |sin θ|-weighted sum of |E|² times dθ dφ, so each directivity is 4π |E|² / BeamArea;
            // Prad_dBm divides BeamArea by 2 * 376.73031346177 and adds 30 to move from dBW to
            // dBm.
            double dtheta, dphi;
            double Prad2, BeamArea;
            double[,] Prad = new double[Ntheta, Nphi];

            /* Compute the numerical parameters */
            dtheta = theta.Values[1] - theta.Values[0];
            dphi = phi.Values[1] - phi.Values[0];

            for (int i = 0; i < Ntheta; i++)
            {
                for (int j = 0; j < Nphi; j++)
                {
                    double mag_Etheta = Complex.Abs(Etheta[i * Nphi + j]);
                    double mag_Ephi = Complex.Abs(Ephi[i * Nphi + j]);
                    /* Obtain the radiated power, to have Prad1 in Watts:
                Prad = (|E|^2/(2 * eta)) * dpsi * dphi  * |sin(psi)|
                dpsi =    theta_step * (pi/180),
                dphi  =   phi_step * (pi/180), */

                    Prad[i, j] = Math.Pow(mag_Etheta, 2) + Math.Pow(mag_Ephi, 2);
                }
            }

            Prad2 = 0;
            for (int i = 0; i < Ntheta; i++)
            {
                for (int j = 0; j < Nphi - 1; j++)
                {
                    Prad2 = Prad2 + Prad[i, j] * Math.Abs(Math.Sin(theta.Values[i]));
                }
            }


            BeamArea = Prad2 * dtheta * dphi;
            // BeamArea = 0.7535 gives 10 * log10(0.001) + 30 = 0 dBm.
            Prad_dBm = 10 * Math.Log10(BeamArea / 2 / 376.73031346177) + 30;

            /* Obtain the directivity using Knoeble-Thomas equation,  therefore dimension is dBW or dBm */

            for (int i = 0; i < Ntheta; i++)
            {
                for (int j = 0; j < Nphi; j++)
                {
                    Di_dB.Values[i * Nphi + j] = 10 * Math.Log10(4 * Math.PI * Prad[i, j] / BeamArea);
                    Di_dB.UpdateMinMax(Di_dB.Values[i * Nphi + j]);
                }
            }

            for (int i = 0; i < Ntheta; i++)
            {
                for (int j = 0; j < Nphi; j++)
                {
                    Di_theta_dB.Values[i * Nphi + j] = 10 * Math.Log10(4 * Math.PI * Math.Pow(Complex.Abs(Etheta[i * Nphi + j]), 2) / BeamArea);
                    Di_theta_dB.UpdateMinMax(Di_theta_dB.Values[i * Nphi + j]);
                }
            }

            for (int i = 0; i < Ntheta; i++)
            {
                for (int j = 0; j < Nphi; j++)
                {
                    Di_phi_dB.Values[i * Nphi + j] = 10 * Math.Log10(4 * Math.PI * Math.Pow(Complex.Abs(Ephi[i * Nphi + j]), 2) / BeamArea);
                    Di_phi_dB.UpdateMinMax(Di_phi_dB.Values[i * Nphi + j]);
                }
            }

            Complex RHCP;
            Complex LHCP;

            for (int i = 0; i < Ntheta; i++)
            {
                for (int j = 0; j < Nphi; j++)
                {
                    // RHCP
                    RHCP = new Complex((Etheta[i * Nphi + j].Real - Ephi[i * Nphi + j].Imaginary) / Math.Sqrt(2),
                        (Etheta[i * Nphi + j].Imaginary + Ephi[i * Nphi + j].Real) / Math.Sqrt(2));
                    // Same (Etheta ± i * Ephi) / √2 split as the cut functions, normalized by the
                    // same BeamArea.
                    Di_rhcp_dB.Values[i * Nphi + j] = 10 * Math.Log10(4 * Math.PI * (Math.Pow(Complex.Abs(RHCP), 2)) / BeamArea);
                    Di_rhcp_dB.UpdateMinMax(Di_rhcp_dB.Values[i * Nphi + j]);

                    // LHCP
                    LHCP = new Complex((Etheta[i * Nphi + j].Real + Ephi[i * Nphi + j].Imaginary) / Math.Sqrt(2),
                        (Etheta[i * Nphi + j].Imaginary - Ephi[i * Nphi + j].Real) / Math.Sqrt(2));
                    Di_lhcp_dB.Values[i * Nphi + j] = 10 * Math.Log10(4 * Math.PI * (Math.Pow(Complex.Abs(LHCP), 2)) / BeamArea);
                    Di_lhcp_dB.UpdateMinMax(Di_lhcp_dB.Values[i * Nphi + j]);

                    /* Get the AR, gamma and handness */
                    GetAxialRatio(Etheta[i * Nphi + j].Real, Etheta[i * Nphi + j].Imaginary, Ephi[i * Nphi + j].Real, Ephi[i * Nphi + j].Imaginary, ref AR.Values[i * Nphi + j], ref gamma.Values[i * Nphi + j], ref handness.Values[i * Nphi + j]);
                }
            }
        }


        /* NF_FF_planar_v2():   Function that transforms planar fields in aperture
                        surfaces to equivalent fields at close-in Fraunhofer
                        Field */
        static bool NF_FF_planar_v2(double freq,
                           Complex[] v_x, Complex[] v_y,
                           double[] x, int Nx,
                           double[] y, int Ny,
                           double z0,
                           double[] theta_vec, double[] phi_vec, int Ntheta, int Nphi,
                           ref Complex[] Etheta_aut, ref Complex[] Ephi_aut)
        {
            // K grows in proportion to the frequency and scales every output value; it cancels in
            // the directivity ratios but sets the absolute level behind TRP_dBm.
            double K = Math.Sqrt(2.654418729438077 * Math.Sqrt(2) / 2.464) * (freq / 1e+6);
            // Integration widths come from the first two positions, so Nx and Ny must each be at
            // least 2; k = 2π f / CSPEED.
            double dx = x[1] - x[0];
            double dy = y[1] - y[0];
            double k = 2 * Math.PI * freq / CSPEED;

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Restart();

            // A lambda cannot capture ref parameters, so results are built in these locals and
            // assigned to Etheta_aut and Ephi_aut after the loop. Each parallel iteration writes
            // only its own theta row, indices m * Nphi + n.
            Complex[] localEtheta_aut = new Complex[Etheta_aut.Length],
                localEphi_aut = new Complex[Ephi_aut.Length];
            
            Parallel.For(0, Ntheta, m =>
            {
                Complex[] Exx, Eyx;

                // Scratch arrays are allocated per theta iteration so parallel rows never share
                // buffers.
                Exx = new Complex[Nx * Ny];
                Eyx = new Complex[Nx * Ny];

                Complex[] int_xx = new Complex[Ny];
                Complex[] int_yx = new Complex[Ny];
                for (int n = 0; n < Nphi; n++)
                {
                    // loop de cada azimute
                    double dipole_theta = theta_vec[m];
                    double dipole_phi = phi_vec[n];

                    // (-θ, φ) and (θ, φ + π) name the same direction, since sin(-θ) cos φ = sin θ
                    // cos(φ + π); θ = -30°, φ = 45° becomes θ = 30°, φ = 225°.
                    if (dipole_theta < 0)
                    {
                        dipole_theta = -dipole_theta;
                        dipole_phi = dipole_phi + Math.PI;
                    }

                    calc_integrand(v_x, v_y,
                                   k, dipole_theta, dipole_phi,
                                   x, Nx, y, Ny,
                                   ref Exx, ref Eyx);

                    // Trapezoidal rule along x for each row: 2 * sum - first - last equals f0 +
                    // 2f1 + ... + 2f(n-2) + f(n-1), and the dx/2 factor is applied later. Three
                    // samples of 1 give 4, which becomes 2 * dx after scaling.
                    for (int i = 0; i < Ny; i++)
                    {
                        int_xx[i] = new Complex(0, 0);
                        int_yx[i] = new Complex(0, 0);

                        for (int j = 0; j < Nx; j++)
                        {
                            int_xx[i] = new Complex(int_xx[i].Real + Exx[i * Nx + j].Real, int_xx[i].Imaginary + Exx[i * Nx + j].Imaginary);
                            int_yx[i] = new Complex(int_yx[i].Real + Eyx[i * Nx + j].Real, int_yx[i].Imaginary + Eyx[i * Nx + j].Imaginary);
                        }

                        int_xx[i] = new Complex(2 * int_xx[i].Real - Exx[i * Nx + 0].Real - Exx[i * Nx + Nx - 1].Real,
                                                    2 * int_xx[i].Imaginary - Exx[i * Nx + 0].Imaginary - Exx[i * Nx + Nx - 1].Imaginary);

                        int_yx[i] = new Complex(2 * int_yx[i].Real - Eyx[i * Nx + 0].Real - Eyx[i * Nx + Nx - 1].Real,
                                                    2 * int_yx[i].Imaginary - Eyx[i * Nx + 0].Imaginary - Eyx[i * Nx + Nx - 1].Imaginary);
                    }

                    Complex int_x, int_y;

                    int_x = new Complex(0, 0);
                    int_y = new Complex(0, 0);

                    // Same trapezoidal step along y over the row results, with dy/2 applied below.
                    for (int i = 0; i < Ny; i++)
                    {
                        int_x = new Complex(int_x.Real + int_xx[i].Real, int_x.Imaginary + int_xx[i].Imaginary);
                        int_y = new Complex(int_y.Real + int_yx[i].Real, int_y.Imaginary + int_yx[i].Imaginary);
                    }

                    int_x = new Complex(2 * int_x.Real - int_xx[0].Real - int_xx[Ny - 1].Real,
                                                2 * int_x.Imaginary - int_xx[0].Imaginary - int_xx[Ny - 1].Imaginary);

                    int_y = new Complex(2 * int_y.Real - int_yx[0].Real - int_yx[Ny - 1].Real,
                                                2 * int_y.Imaginary - int_yx[0].Imaginary - int_yx[Ny - 1].Imaginary);


                    // Scales the double integral by dx/2 * dy/2 and cos θ and applies a phase of k
                    // * z0 * cos θ for the separation z0.
                    Complex z0_phase_exponent = new Complex(0, k * z0 * Math.Cos(dipole_theta));
                    int_x = Complex.Multiply(new Complex((int_x.Real * dx / 2.0) * (dy / 2.0) * Math.Cos(dipole_theta), (int_x.Imaginary * dx / 2.0) * (dy / 2.0) * Math.Cos(dipole_theta)), Complex.Exp(z0_phase_exponent));
                    int_y = Complex.Multiply(new Complex((int_y.Real * dx / 2.0) * (dy / 2.0) * Math.Cos(dipole_theta), (int_y.Imaginary * dx / 2.0) * (dy / 2.0) * Math.Cos(dipole_theta)), Complex.Exp(z0_phase_exponent));

                    // Compute tangential field components from infinitesimal magnetic dipole oriented in x:
                    double spatial_dipole_X_theta = 0;
                    double spatial_dipole_X_phi = 0;
                    // Both dipole helpers are evaluated at -dipole_phi; their theta and phi
                    // outputs form the coefficients of the 2 by 2 system below.
                    magnetic_dipole_x(dipole_theta, -dipole_phi, ref spatial_dipole_X_theta, ref spatial_dipole_X_phi);

                    // Compute tangential field components from infinitesimal magnetic dipole oriented in y:
                    double spatial_dipole_Y_theta = 0;
                    double spatial_dipole_Y_phi = 0;
                    magnetic_dipole_y(dipole_theta, -dipole_phi, ref spatial_dipole_Y_theta, ref spatial_dipole_Y_phi);

                    // theta-component of the radiated electric fields & phi-component of the radiated electric field:
                    double det_A = (spatial_dipole_X_theta * (-spatial_dipole_Y_phi) -
                        (-spatial_dipole_X_phi) * spatial_dipole_Y_theta);

                    // Cramer's rule on Xθ Eθ - Xφ Eφ = int_x and Yθ Eθ - Yφ Eφ = int_y, with X and
                    // Y the x- and y-dipole outputs: det_A is the determinant and the two
                    // numerators give Etheta and Ephi.
                    Complex integral_theta = new Complex(int_x.Real * (-spatial_dipole_Y_phi) -
                          (-spatial_dipole_X_phi) * int_y.Real,
                          int_x.Imaginary * (-spatial_dipole_Y_phi) -
                          (-spatial_dipole_X_phi) * int_y.Imaginary);

                    Complex integral_phi = new Complex(spatial_dipole_X_theta * int_y.Real - spatial_dipole_Y_theta * int_x.Real,
                        spatial_dipole_X_theta * int_y.Imaginary - spatial_dipole_Y_theta * int_x.Imaginary);

                    /* Apply to "det_A" to obtain Etheta and Ephi: */
                    localEtheta_aut[m * Nphi + n] = new Complex(integral_theta.Real / det_A * K, integral_theta.Imaginary / det_A * K);
                    localEphi_aut[m * Nphi + n] = new Complex(integral_phi.Real / det_A * K, integral_phi.Imaginary / det_A * K);
				}
            });

            Etheta_aut = localEtheta_aut;
            Ephi_aut =  localEphi_aut;
            stopwatch.Stop();
            // Get the elapsed time as a TimeSpan value.
            TimeSpan ts = stopwatch.Elapsed;

            // Format and display the TimeSpan value.
            string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}",
            ts.Hours, ts.Minutes, ts.Seconds,
            ts.Milliseconds / 10);
            // The elapsed time of the integration is formatted as hh:mm:ss.cc and passed to
            // Trace.Log.
            Trace.Log("NF_FF_planar RunTime = " + elapsedTime, Trace.TraceLevel.RELEASE, true);

            return true;
        }


#endregion
    }
}
