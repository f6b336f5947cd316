/*
 * Wraps two engines, FarFieldPW and FarFieldSRM, behind one static API, and every public call
 * picks between them by TransformationType. A handle from OpenSession is passed to the set and get
 * calls and cleared by CloseSession. Near-field inputs are narrowed from double to float before
 * each engine call. Engine outputs are widened back into ValuesArray objects, with angles turned
 * from radians to degrees and axial ratio into decibels, while each array's minimum and maximum
 * are tracked. Engine calls report success by returning 0, except nffOpen, which reports success
 * with a nonzero value.
 */
using System;

namespace Shared.FarField
{
    public static class FarField
    {
        /// <summary>
        /// PlaneWave has the same value as PlaneDecomposition and SpatialResolution the same as
        /// SourceReconstruction, so either name picks the same engine; any other value makes the
        /// calls return false.
        /// </summary>
        public enum TransformationType { PlaneDecomposition, SourceReconstruction, PlaneWave = PlaneDecomposition, SpatialResolution = SourceReconstruction };

        /// <summary>
        /// Returns true when nffOpen returns nonzero, the opposite of the rule used for every other
        /// engine call. For an unknown type nffHandle is left as it was and false is returned.
        /// </summary>
        public static bool OpenSession(TransformationType type, ref long nffHandle)
        {
            switch (type)
            {
                case TransformationType.PlaneDecomposition:
                    return FarFieldPW.nffOpen(out nffHandle) != 0;

                case TransformationType.SourceReconstruction:
                    return FarFieldSRM.nffOpen(out nffHandle) != 0;
            }

            return false;
        }

        /// <summary>
        /// Calls the engine's close only when the handle is nonzero.
        /// </summary>
        public static void CloseSession(TransformationType type, ref long nffHandle)
        {
            switch (type)
            {
                case TransformationType.PlaneDecomposition:
                    if (nffHandle != 0)
                        FarFieldPW.nffClose(nffHandle);
                    break;

                case TransformationType.SourceReconstruction:
                    if (nffHandle != 0)
                        FarFieldSRM.nffClose(nffHandle);
                    break;
            }

            // The handle is zeroed even for an unknown type, so a second close makes no engine
            // call.
            nffHandle = 0;
        }

        /// <summary>
        /// Passes the Nx by Ny grid size, the x and y spacing and the separation, all in
        /// millimetres, and returns true when the engine returns 0.
        /// </summary>
        public static bool SetSessionInfo(TransformationType type, long nffHandle, ushort Nx, ushort Ny, float x_spacing_mm, float y_spacing_mm, float aut_separation_mm)
        {
            switch (type)
            {
                case TransformationType.PlaneDecomposition:
                    return FarFieldPW.nffSetSessionInfo(nffHandle, Nx, Ny, x_spacing_mm, y_spacing_mm, aut_separation_mm) == 0;

                case TransformationType.SourceReconstruction:
                    return FarFieldSRM.nffSetSessionInfo(nffHandle, Nx, Ny, x_spacing_mm, y_spacing_mm, aut_separation_mm) == 0;
            }

            return false;
        }

        /// <summary>
        /// All four float buffers take their length from hx_amplitude, so the other three inputs
        /// must hold at least that many values. frequency is passed to the engine unchanged.
        /// </summary>
        public static bool SetNearField(TransformationType type, long nffHandle, long frequency, in ValuesArray hx_amplitude, in ValuesArray hy_amplitude, in ValuesArray hx_phase, in ValuesArray hy_phase)
        {
            float[] hx_amplitudeArray = new float[hx_amplitude.Values.Length];
            float[] hx_phaseArray = new float[hx_amplitude.Values.Length];
            float[] hy_amplitudeArray = new float[hx_amplitude.Values.Length];
            float[] hy_phaseArray = new float[hx_amplitude.Values.Length];

            // Each value is narrowed from double to float, which can lose precision.
            for (int j = 0; j < hx_amplitude.Values.Length; j++)
            {
                hx_amplitudeArray[j] = (float)hx_amplitude.Values[j];
                hx_phaseArray[j] = (float)hx_phase.Values[j];
                hy_amplitudeArray[j] = (float)hy_amplitude.Values[j];
                hy_phaseArray[j] = (float)hy_phase.Values[j];
            }

            switch (type)
            {
                case TransformationType.PlaneDecomposition:
                    return FarFieldPW.nffSetNearField(nffHandle, hx_amplitudeArray, hx_phaseArray, hy_amplitudeArray, hy_phaseArray, frequency) == 0;

                case TransformationType.SourceReconstruction:
                    return FarFieldSRM.nffSetNearField(nffHandle, hx_amplitudeArray, hx_phaseArray, hy_amplitudeArray, hy_phaseArray, frequency) == 0;
            }

            return false;
        }

        /// <summary>
        /// The engine fills Ntheta * Nphi grids plus one axis vector of Ntheta and one of Nphi
        /// values. On success each ValuesArray gets a new Values array and freshly tracked bounds.
        /// On failure every ref argument, TRP_dBm included, is left untouched.
        /// </summary>
        public static bool GetFarField(TransformationType type, long nffHandle, ushort Ntheta, ushort Nphi,
                                                     ref ValuesArray Di_dB, ref ValuesArray Di_theta_dB, ref ValuesArray Di_phi_dB, ref ValuesArray Di_rhcp_dB, ref ValuesArray Di_lhcp_dB, ref ValuesArray AR,
                                                     ref ValuesArray gamma, ref ValuesArray handness, ref ValuesArray theta, ref ValuesArray phi, ref double TRP_dBm)
        {
            float[] Di_dB_fft = new float[Ntheta * Nphi];
            float[] Di_theta_dB_fft = new float[Ntheta * Nphi];
            float[] Di_phi_dB_fft = new float[Ntheta * Nphi];
            float[] Di_rhcp_dB_fft = new float[Ntheta * Nphi];
            float[] Di_lhcp_dB_fft = new float[Ntheta * Nphi];
            float[] AR_fft = new float[Ntheta * Nphi];
            float[] gamma_fft = new float[Ntheta * Nphi];
            // Handedness comes back as one byte per grid point rather than as a float.
            byte[] handness_fft = new byte[Ntheta * Nphi];
            float[] theta_fft = new float[Ntheta];
            float[] phi_fft = new float[Nphi];
            float TRP_fft = 0;

            bool success = false;
            switch (type)
            {
                case TransformationType.PlaneDecomposition:
                    success = FarFieldPW.nffGetFarField(nffHandle, Ntheta, Nphi,
   Di_dB_fft, Di_theta_dB_fft, Di_phi_dB_fft, Di_rhcp_dB_fft, Di_lhcp_dB_fft, AR_fft,
     gamma_fft,

    handness_fft,

    theta_fft,

    phi_fft,
    out TRP_fft) == 0;
                    break;

                case TransformationType.SourceReconstruction:
                    success = FarFieldSRM.nffGetFarField(nffHandle, Ntheta, Nphi,
                                                     Di_dB_fft, Di_theta_dB_fft, Di_phi_dB_fft, Di_rhcp_dB_fft, Di_lhcp_dB_fft, AR_fft,
                                                      gamma_fft,

                                     handness_fft,

                                     theta_fft,

                                     phi_fft,
                                     out TRP_fft) == 0;
                    break;
            }

            if (success)
            {
                // Resetting before the loop makes MinValue and MaxValue describe only this call's
                // values.
                ResetMinMax(ref Di_dB);
                ResetMinMax(ref Di_theta_dB);
                ResetMinMax(ref Di_phi_dB);
                ResetMinMax(ref Di_rhcp_dB);
                ResetMinMax(ref Di_lhcp_dB);
                ResetMinMax(ref AR);
                ResetMinMax(ref gamma);
                ResetMinMax(ref handness);
                ResetMinMax(ref theta);
                ResetMinMax(ref phi);

                // New arrays replace the previous Values, so arrays the caller still holds from an
                // earlier call are not written to.
                Di_dB.Values = new double[Ntheta * Nphi];
                Di_theta_dB.Values = new double[Ntheta * Nphi];
                Di_phi_dB.Values = new double[Ntheta * Nphi];
                Di_rhcp_dB.Values = new double[Ntheta * Nphi];
                Di_lhcp_dB.Values = new double[Ntheta * Nphi];
                AR.Values = new double[Ntheta * Nphi];
                gamma.Values = new double[Ntheta * Nphi];
                handness.Values = new double[Ntheta * Nphi];

                theta.Values = new double[Ntheta];
                phi.Values = new double[Nphi];

                for (int j = 0; j < Ntheta * Nphi; j++)
                {
                    Di_dB.Values[j] = Di_dB_fft[j];
                    UpdateMinMax(ref Di_dB, Di_dB.Values[j]);

                    Di_theta_dB.Values[j] = Di_theta_dB_fft[j];
                    UpdateMinMax(ref Di_theta_dB, Di_theta_dB.Values[j]);

                    Di_phi_dB.Values[j] = Di_phi_dB_fft[j];
                    UpdateMinMax(ref Di_phi_dB, Di_phi_dB.Values[j]);

                    Di_rhcp_dB.Values[j] = Di_rhcp_dB_fft[j];
                    UpdateMinMax(ref Di_rhcp_dB, Di_rhcp_dB.Values[j]);

                    Di_lhcp_dB.Values[j] = Di_lhcp_dB_fft[j];
                    UpdateMinMax(ref Di_lhcp_dB, Di_lhcp_dB.Values[j]);

                    // 20 * log10 turns a linear ratio into dB: 1 gives 0 dB and 2 about 6.02 dB. A
                    // zero ratio gives negative infinity, which then becomes MinValue.
                    AR.Values[j] = 20 * Math.Log10(AR_fft[j]);
                    UpdateMinMax(ref AR, AR.Values[j]);

                    // Radians to degrees: π/2 becomes 90.
                    gamma.Values[j] = (180 / Math.PI) * gamma_fft[j];
                    UpdateMinMax(ref gamma, gamma.Values[j]);

                    // Handedness is collapsed to 0/1 as zero versus nonzero. The bisection method
                    // below uses the same mapping, so the two outputs are coded the same way.
                    handness.Values[j] = handness_fft[j] == (byte)0 ? 0 : 1;
                    UpdateMinMax(ref handness, handness.Values[j]);
                }
                for (int j = 0; j < Ntheta; j++)
                {
                    theta.Values[j] = (180 / Math.PI) * theta_fft[j];
                    UpdateMinMax(ref theta, theta.Values[j]);
                }
                for (int j = 0; j < Nphi; j++)
                {
                    phi.Values[j] = (180 / Math.PI) * phi_fft[j];
                    UpdateMinMax(ref phi, phi.Values[j]);
                }

                // The engine's TRP is passed through as-is, widened from float to double.
                TRP_dBm = TRP_fft;
            }

            return success;
        }

        /// <summary>
        /// Fetches a single cut of Ntheta points at the angle phi_cut, given in degrees, using the
        /// TRP_dBm the caller supplies. The outputs are converted as in GetFarField and left
        /// untouched on failure.
        /// </summary>
        public static bool GetFarFieldLinearPolarizationBiSection(TransformationType type, long nffHandle, ushort Ntheta, double phi_cut, double TRP_dBm,
                                                     ref ValuesArray Di_dB_cut, ref ValuesArray Di_theta_dB, ref ValuesArray Di_phi_dB, ref ValuesArray Di_rhcp_dB, ref ValuesArray Di_lhcp_dB, ref ValuesArray AR,
                                                      ref ValuesArray gamma, ref ValuesArray handness, ref ValuesArray theta_cut)
        {
            // Degrees to radians, narrowed to float: 90 becomes about 1.5708.
            float phi_d = (float)((Math.PI / 180) * phi_cut);
            float TRP_fft = (float)TRP_dBm;
            float[] Di_dB_fft = new float[Ntheta];
            float[] Di_theta_dB_fft = new float[Ntheta];
            float[] Di_phi_dB_fft = new float[Ntheta];
            float[] Di_rhcp_dB_fft = new float[Ntheta];
            float[] Di_lhcp_dB_fft = new float[Ntheta];
            float[] AR_fft = new float[Ntheta];
            float[] gamma_fft = new float[Ntheta];
            byte[] handness_fft = new byte[Ntheta];
            float[] theta_fft = new float[Ntheta];

            bool success = false;
            switch (type)
            {
                case TransformationType.PlaneDecomposition:

                    success = FarFieldPW.nffGetFarFieldLinearPolarizationBiSection(nffHandle, Ntheta, phi_d, TRP_fft, Di_dB_fft, Di_theta_dB_fft, Di_phi_dB_fft, Di_rhcp_dB_fft, Di_lhcp_dB_fft, AR_fft,
  gamma_fft,

 handness_fft,

 theta_fft) == 0;

                    break;

                case TransformationType.SourceReconstruction:
                    success = FarFieldSRM.nffGetFarFieldLinearPolarizationBiSection(nffHandle, Ntheta, phi_d, TRP_fft, Di_dB_fft, Di_theta_dB_fft, Di_phi_dB_fft, Di_rhcp_dB_fft, Di_lhcp_dB_fft, AR_fft,
  gamma_fft,

 handness_fft,

 theta_fft) == 0;
                    break;
            }

            if (success)
            {
                ResetMinMax(ref Di_dB_cut);
                ResetMinMax(ref Di_theta_dB);
                ResetMinMax(ref Di_phi_dB);
                ResetMinMax(ref Di_rhcp_dB);
                ResetMinMax(ref Di_lhcp_dB);
                ResetMinMax(ref AR);
                ResetMinMax(ref gamma);
                ResetMinMax(ref handness);
                ResetMinMax(ref theta_cut);

                Di_dB_cut.Values = new double[Ntheta];
                Di_theta_dB.Values = new double[Ntheta];
                Di_phi_dB.Values = new double[Ntheta];
                Di_rhcp_dB.Values = new double[Ntheta];
                Di_lhcp_dB.Values = new double[Ntheta];
                AR.Values = new double[Ntheta];
                gamma.Values = new double[Ntheta];
                handness.Values = new double[Ntheta];
                theta_cut.Values = new double[Ntheta];

                for (int j = 0; j < Ntheta; j++)
                {
                    Di_dB_cut.Values[j] = Di_dB_fft[j];
                    UpdateMinMax(ref Di_dB_cut, Di_dB_cut.Values[j]);

                    Di_theta_dB.Values[j] = Di_theta_dB_fft[j];
                    UpdateMinMax(ref Di_theta_dB, Di_theta_dB.Values[j]);

                    Di_phi_dB.Values[j] = Di_phi_dB_fft[j];
                    UpdateMinMax(ref Di_phi_dB, Di_phi_dB.Values[j]);

                    Di_rhcp_dB.Values[j] = Di_rhcp_dB_fft[j];
                    UpdateMinMax(ref Di_rhcp_dB, Di_rhcp_dB.Values[j]);

                    Di_lhcp_dB.Values[j] = Di_lhcp_dB_fft[j];
                    UpdateMinMax(ref Di_lhcp_dB, Di_lhcp_dB.Values[j]);

                    AR.Values[j] = 20 * Math.Log10(AR_fft[j]);
                    UpdateMinMax(ref AR, AR.Values[j]);

                    gamma.Values[j] = (180 / Math.PI) * gamma_fft[j];
                    UpdateMinMax(ref gamma, gamma.Values[j]);

                    // Here an engine byte of 0 maps to 0 and any other value maps to 1.
                    handness.Values[j] = handness_fft[j] == (byte)0 ? 0 : 1;
                    UpdateMinMax(ref handness, handness.Values[j]);

                    // The cut's theta axis is filled in the same loop as the values, converted
                    // from radians to degrees.
                    theta_cut.Values[j] = (180 / Math.PI) * theta_fft[j];
                    UpdateMinMax(ref theta_cut, theta_cut.Values[j]);
                }
            }

            return success;
        }

        /// <summary>
        /// Sends Pin, S11, TRP and the directivity grid to the engine and gets back five scalars.
        /// Di_dB.Values must not hold more than Ntheta * Nphi items, because the copy runs over its
        /// length into a buffer of that size; a shorter input leaves the rest of the buffer at 0.
        /// </summary>
        public static bool GetFarFieldParameters(TransformationType type, long nffHandle, ushort Ntheta, ushort Nphi, double Pin_dBm, double S11_dB, double TRP_dBm,
                                                                           in ValuesArray Di_dB, ref double gain_dB, ref double realized_gain_dB, ref double eirp_dBm, ref double antenna_efficiency, ref double radiation_efficiency)
        {
            float Pin_dBm_fft = (float)Pin_dBm;
            float S11_dB_fft = (float)S11_dB;
            float TRP_dBm_fft = (float)TRP_dBm;
            float[] Di_dB_fft = new float[Ntheta * Nphi];
            float gain_dB_fft = 0;
            float realized_gain_dB_fft = 0;
            float eirp_dBm_fft = 0;
            float antenna_efficiency_fft = 0;
            float radiation_efficiency_fft = 0;

            bool success;
            for (int j = 0; j < Di_dB.Values.Length; j++)
                Di_dB_fft[j] = (float)Di_dB.Values[j];

            switch (type)
            {
                case TransformationType.PlaneDecomposition:
                    success = FarFieldPW.nffGetFarFieldParameters(nffHandle, Ntheta, Nphi,
              Pin_dBm_fft, S11_dB_fft, TRP_dBm_fft,
               Di_dB_fft,
               out gain_dB_fft,
    out realized_gain_dB_fft,
    out eirp_dBm_fft,
   out antenna_efficiency_fft,
    out radiation_efficiency_fft) == 0;
                    break;

                case TransformationType.SourceReconstruction:
                    success = FarFieldSRM.nffGetFarFieldParameters(nffHandle, Ntheta, Nphi,
              Pin_dBm_fft, S11_dB_fft, TRP_dBm_fft,
               Di_dB_fft,
               out gain_dB_fft,
    out realized_gain_dB_fft,
    out eirp_dBm_fft,
   out antenna_efficiency_fft,
    out radiation_efficiency_fft) == 0;
                    break;

                // The default branch gives success a value on every path, which the compiler
                // requires before it is read.
                default:
                    success = false;
                    break;
            }

            if (success)
            {
                gain_dB = gain_dB_fft;
                realized_gain_dB = realized_gain_dB_fft;
                eirp_dBm = eirp_dBm_fft;
                antenna_efficiency = antenna_efficiency_fft;
                radiation_efficiency = radiation_efficiency_fft;

                // Infinite results are replaced by 0, while NaN passes through unchanged.
                if (Double.IsInfinity(gain_dB)) gain_dB = 0;
                if (Double.IsInfinity(realized_gain_dB)) realized_gain_dB = 0;
                if (Double.IsInfinity(eirp_dBm)) eirp_dBm = 0;
                if (Double.IsInfinity(antenna_efficiency)) antenna_efficiency = 0;
                if (Double.IsInfinity(radiation_efficiency)) radiation_efficiency = 0;
            }

            return success;
        }

        /// <summary>
        /// The next update replaces these limits with any value inside them. If every value is at
        /// least 1000, MinValue stays 1000, and if every value is at most -1000, MaxValue stays
        /// -1000.
        /// </summary>
        private static void ResetMinMax(ref ValuesArray valuesArray)
        {
            valuesArray.MinValue = 1000;
            valuesArray.MaxValue = -1000;
        }

        /// <summary>
        /// Both comparisons are strict, so a NaN value never changes either bound.
        /// </summary>
        private static void UpdateMinMax(ref ValuesArray valuesArray, double val)
        {
            if (valuesArray.MinValue > val)
            {
                valuesArray.MinValue = val;
            }
            if (valuesArray.MaxValue < val)
            {
                valuesArray.MaxValue = val;
            }
        }
    }
}
