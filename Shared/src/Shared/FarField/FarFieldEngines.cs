/*
 * Wraps ViewerFarField in static, integer-returning calls for the plane-wave and
 * source-reconstruction engines, which differ only in the transformation type they pass along. A
 * caller gets a handle from nffOpen and passes it to each later call. That handle is the session
 * ID cast to long. Inputs go from float to double ValuesArray objects before each call. Results
 * come back as ValuesArray objects and are copied, rescaled where needed, into arrays the caller
 * provides.
 */
using System;
using Shared.NfToFf;

namespace Shared.FarField
{
    /// <summary>
    /// Plane-wave decomposition engine: passes each call to ViewerFarField.
    /// </summary>
    internal sealed class FarFieldPW : FarFieldEngine<FarFieldPW>
    {
        protected override ViewerFarField.TransformationType Type => ViewerFarField.TransformationType.PlaneDecomposition;
    }

    /// <summary>
    /// Source-reconstruction engine: passes each call to ViewerFarField.
    /// </summary>
    internal sealed class FarFieldSRM : FarFieldEngine<FarFieldSRM>
    {
        protected override ViewerFarField.TransformationType Type => ViewerFarField.TransformationType.SourceReconstruction;
    }

    /// <summary>
    /// The calls and conversions both engines share. nffOpen gives non-zero on success, the others 0. The
    /// facade takes the axial ratio linear and the angles in radians, while ViewerFarField takes
    /// and hands back the angles in degrees and the axial ratio in dB, so those are turned here.
    /// </summary>
    internal abstract class FarFieldEngine<TEngine> where TEngine : FarFieldEngine<TEngine>, new()
    {
        /// <summary>
        /// Each closed generic type gets its own instance, so Engine.Type returns the subclass's
        /// override; the new() constraint requires a public parameterless constructor.
        /// </summary>
        private static readonly TEngine Engine = new TEngine();

        protected abstract ViewerFarField.TransformationType Type { get; }

        public static int nffOpen(out long handle)
        {
            ulong sessionID = 0;
            bool ok = ViewerFarField.OpenSession(ref sessionID);
            // The cast keeps the bit pattern, and the reverse cast in nffClose recovers the same
            // session ID.
            handle = (long)sessionID;
            return ok ? 1 : 0;
        }

        public static void nffClose(long handle)
        {
            ulong sessionID = (ulong)handle;
            ViewerFarField.CloseSession(ref sessionID);
        }

        public static int nffSetSessionInfo(long handle, ushort Nx, ushort Ny, float x_spacing_mm, float y_spacing_mm, float aut_separation_mm)
        {
            return ViewerFarField.SetSessionInfo((ulong)handle, Nx, Ny, x_spacing_mm, y_spacing_mm, aut_separation_mm) ? 0 : 1;
        }

        public static int nffSetNearField(long handle, float[] hx_amp, float[] hx_phase, float[] hy_amp, float[] hy_phase, long frequency)
        {
            // The facade takes amplitude and phase in pairs per component, while ViewerFarField
            // takes both amplitudes first and then both phases, hence the reordered arguments.
            return ViewerFarField.SetNearField((ulong)handle, frequency, ToValuesArray(hx_amp), ToValuesArray(hy_amp), ToValuesArray(hx_phase), ToValuesArray(hy_phase)) ? 0 : 1;
        }

        public static int nffGetFarField(long handle, ushort Ntheta, ushort Nphi, float[] Di_dB, float[] Di_theta_dB, float[] Di_phi_dB, float[] Di_rhcp_dB, float[] Di_lhcp_dB,
            float[] AR, float[] gamma, byte[] handness, float[] theta, float[] phi, out float TRP)
        {
            // These start empty; ViewerFarField fills them through the ref parameters.
            ValuesArray di = new ValuesArray(), diTheta = new ValuesArray(), diPhi = new ValuesArray(), diRhcp = new ValuesArray(), diLhcp = new ValuesArray();
            ValuesArray ar = new ValuesArray(), gam = new ValuesArray(), hand = new ValuesArray(), th = new ValuesArray(), ph = new ValuesArray();
            double trp = 0;

            bool ok = ViewerFarField.GetFarField((ulong)handle, Engine.Type, Ntheta, Nphi, ref di, ref diTheta, ref diPhi, ref diRhcp, ref diLhcp, ref ar, ref gam, ref hand, ref th, ref ph, ref trp);
            // The bisection call has no phi output, so the shared CopyResults leaves phi out and
            // it is copied here.
            CopyResults(di, diTheta, diPhi, diRhcp, diLhcp, ar, gam, hand, th, Di_dB, Di_theta_dB, Di_phi_dB, Di_rhcp_dB, Di_lhcp_dB, AR, gamma, handness, theta);
            Copy(ph, phi, Math.PI / 180);
            TRP = (float)trp;
            return ok ? 0 : 1;
        }

        public static int nffGetFarFieldLinearPolarizationBiSection(long handle, ushort Ntheta, float phi_rad, float TRP, float[] Di_dB, float[] Di_theta_dB, float[] Di_phi_dB,
            float[] Di_rhcp_dB, float[] Di_lhcp_dB, float[] AR, float[] gamma, byte[] handness, float[] theta)
        {
            ValuesArray di = new ValuesArray(), diTheta = new ValuesArray(), diPhi = new ValuesArray(), diRhcp = new ValuesArray(), diLhcp = new ValuesArray();
            ValuesArray ar = new ValuesArray(), gam = new ValuesArray(), hand = new ValuesArray(), th = new ValuesArray();

            // For example, phi_rad = π/2 becomes 90 degrees.
            bool ok = ViewerFarField.GetFarFieldLinearPolarizationBiSection((ulong)handle, Engine.Type, Ntheta, phi_rad * 180 / Math.PI, TRP, ref di, ref diTheta, ref diPhi, ref diRhcp, ref diLhcp, ref ar, ref gam, ref hand, ref th);
            CopyResults(di, diTheta, diPhi, diRhcp, diLhcp, ar, gam, hand, th, Di_dB, Di_theta_dB, Di_phi_dB, Di_rhcp_dB, Di_lhcp_dB, AR, gamma, handness, theta);
            return ok ? 0 : 1;
        }

        public static int nffGetFarFieldParameters(long handle, ushort Ntheta, ushort Nphi, float Pin_dBm, float S11_dB, float TRP_dBm, float[] Di_dB,
            out float gain_dB, out float realized_gain_dB, out float eirp_dBm, out float antenna_efficiency, out float radiation_efficiency)
        {
            double gain = 0, realizedGain = 0, eirp = 0, antennaEfficiency = 0, radiationEfficiency = 0;

            // Di_dB is an input here, typically the directivity returned by nffGetFarField.
            bool ok = ViewerFarField.GetFarFieldParameters((ulong)handle, Engine.Type, Ntheta, Nphi, Pin_dBm, S11_dB, TRP_dBm, ToValuesArray(Di_dB),
                ref gain, ref realizedGain, ref eirp, ref antennaEfficiency, ref radiationEfficiency);
            gain_dB = (float)gain;
            realized_gain_dB = (float)realizedGain;
            eirp_dBm = (float)eirp;
            antenna_efficiency = (float)antennaEfficiency;
            radiation_efficiency = (float)radiationEfficiency;
            return ok ? 0 : 1;
        }

        /// <summary>
        /// The float-to-double widening keeps each value exactly.
        /// </summary>
        private static ValuesArray ToValuesArray(float[] values)
        {
            ValuesArray valuesArray = new ValuesArray { Values = new double[values.Length] };
            for (int i = 0; i < values.Length; i++)
                valuesArray.Values[i] = values[i];
            return valuesArray;
        }

        private static void CopyResults(ValuesArray di, ValuesArray diTheta, ValuesArray diPhi, ValuesArray diRhcp, ValuesArray diLhcp, ValuesArray ar, ValuesArray gam, ValuesArray hand, ValuesArray th,
            float[] Di_dB, float[] Di_theta_dB, float[] Di_phi_dB, float[] Di_rhcp_dB, float[] Di_lhcp_dB, float[] AR, float[] gamma, byte[] handness, float[] theta)
        {
            Copy(di, Di_dB, 1);
            Copy(diTheta, Di_theta_dB, 1);
            Copy(diPhi, Di_phi_dB, 1);
            Copy(diRhcp, Di_rhcp_dB, 1);
            Copy(diLhcp, Di_lhcp_dB, 1);
            // Degrees become radians; for example, 90 × π/180 ≈ 1.5708.
            Copy(gam, gamma, Math.PI / 180);
            Copy(th, theta, Math.PI / 180);
            // The loop length comes from the axial-ratio array, so AR, handness and hand.Values
            // must each hold at least that many entries. For example, an axial ratio of 3 dB gives
            // 10^(3/20) ≈ 1.413. The handedness value is cast to byte, so a fractional part is
            // dropped.
            for (int i = 0; i < ar.Values.Length; i++)
            {
                AR[i] = (float)Math.Pow(10, ar.Values[i] / 20);
                handness[i] = (byte)hand.Values[i];
            }
        }

        private static void Copy(ValuesArray source, float[] target, double scale)
        {
            // The source length drives the loop, so target must be at least that long; any target
            // entries past it keep their old values.
            for (int i = 0; i < source.Values.Length; i++)
                target[i] = (float)(source.Values[i] * scale);
        }
    }
}
