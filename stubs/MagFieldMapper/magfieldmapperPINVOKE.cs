/*
 * Stand-in for the generated interop class of the outside magnetic-field-mapper library, whose
 * native part is not here. It has only the entries XSensUI's mapper wrappers call and behaves as the library
 * with no device: nothing is created (null handles), no device is found, loaded, processed or
 * written (false), every figure reads 0, loading a file fails (-1) and no exception is ever left
 * pending.
 */
using System;
using System.Runtime.InteropServices;

namespace MagFieldMapper
{
    internal static class magfieldmapperPINVOKE
    {
        internal static class SWIGPendingException
        {
            public static bool Pending => false;

            public static Exception Retrieve() => null;
        }

        public static void delete_XsMfm(HandleRef a0) { }
        public static void delete_XsMfmCallback(HandleRef a0) { }
        public static void delete_XsPressure(HandleRef a0) { }
        public static void delete_XsQuaternion(HandleRef a0) { }
        public static IntPtr new_XsMfm() => IntPtr.Zero;
        public static IntPtr new_XsMfmCallback() => IntPtr.Zero;
        public static IntPtr new_XsPressure__SWIG_0() => IntPtr.Zero;
        public static IntPtr new_XsPressure__SWIG_1(double a0, byte a1) => IntPtr.Zero;
        public static IntPtr new_XsPressure__SWIG_2(double a0) => IntPtr.Zero;
        public static IntPtr new_XsPressure__SWIG_3(HandleRef a0) => IntPtr.Zero;
        public static IntPtr new_XsQuaternion__SWIG_0(double a0, double a1, double a2, double a3) => IntPtr.Zero;
        public static IntPtr new_XsQuaternion__SWIG_1(double a0, double a1, double a2) => IntPtr.Zero;
        public static IntPtr new_XsQuaternion__SWIG_2(double a0, double a1) => IntPtr.Zero;
        public static IntPtr new_XsQuaternion__SWIG_3(double a0) => IntPtr.Zero;
        public static IntPtr new_XsQuaternion__SWIG_4() => IntPtr.Zero;
        public static IntPtr new_XsQuaternion__SWIG_5(double a0, double a1, double a2, double a3, bool a4) => IntPtr.Zero;
        public static IntPtr new_XsQuaternion__SWIG_6(HandleRef a0) => IntPtr.Zero;
        public static IntPtr new_XsQuaternion__SWIG_7(HandleRef a0) => IntPtr.Zero;
        public static IntPtr new_XsQuaternion__SWIG_8(HandleRef a0) => IntPtr.Zero;
        public static void XsMfm_addCallbackHandler__SWIG_0(HandleRef a0, HandleRef a1, bool a2) { }
        public static void XsMfm_addCallbackHandler__SWIG_1(HandleRef a0, HandleRef a1) { }
        public static void XsMfm_clearCallbackHandlers__SWIG_0(HandleRef a0, bool a1) { }
        public static void XsMfm_clearCallbackHandlers__SWIG_1(HandleRef a0) { }
        public static IntPtr XsMfm_construct() => IntPtr.Zero;
        public static void XsMfm_destruct(HandleRef a0) { }
        public static double XsMfm_getAvgValNormGeoSelMagFieldMeas(HandleRef a0, HandleRef a1) => 0;
        public static double XsMfm_getAvgValNormGeoSelMagFieldMfm(HandleRef a0, HandleRef a1) => 0;
        public static IntPtr XsMfm_getFirmwareVersion(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static IntPtr XsMfm_getGeoSelMagFieldMeas(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static IntPtr XsMfm_getGeoSelMagFieldMfm(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static IntPtr XsMfm_getGeoSelMagFieldMfmModel(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static IntPtr XsMfm_getGeoSelMfm(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static IntPtr XsMfm_getHardIronCompensation(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static IntPtr XsMfm_getHistResidualsModel(HandleRef a0) => IntPtr.Zero;
        public static IntPtr XsMfm_getHistResidualsModelBins(HandleRef a0) => IntPtr.Zero;
        public static IntPtr XsMfm_getMagFieldMeas(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static IntPtr XsMfm_getMagFieldMfm(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static double XsMfm_getMaxErrorValNormGeoSelMagFieldMeas(HandleRef a0, HandleRef a1) => 0;
        public static double XsMfm_getMaxErrorValNormGeoSelMagFieldMfm(HandleRef a0, HandleRef a1) => 0;
        public static IntPtr XsMfm_getNormalizedHistResidualBins(HandleRef a0) => IntPtr.Zero;
        public static IntPtr XsMfm_getNormalizedHistResidualDipAngle(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static IntPtr XsMfm_getNormalizedHistResidualMagnetic(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static IntPtr XsMfm_getNormalizedHistResidualVertical(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static IntPtr XsMfm_getNormGeoSelMagFieldMeas(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static IntPtr XsMfm_getNormMagFieldMeas(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static IntPtr XsMfm_getNormMagFieldMfm(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static IntPtr XsMfm_getSoftIronCompensation(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static double XsMfm_getStdDevNormGeoSelMagFieldMeas(HandleRef a0, HandleRef a1) => 0;
        public static double XsMfm_getStdDevNormGeoSelMagFieldMfm(HandleRef a0, HandleRef a1) => 0;
        public static IntPtr XsMfm_getVersion(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static IntPtr XsMfm_getVerticalMeas(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static bool XsMfm_isMap3D(HandleRef a0, HandleRef a1) => false;
        public static bool XsMfm_isValid(HandleRef a0, HandleRef a1) => false;
        public static IntPtr XsMfm_loadedDeviceId(HandleRef a0) => IntPtr.Zero;
        public static IntPtr XsMfm_loadedDeviceIds(HandleRef a0) => IntPtr.Zero;
        public static int XsMfm_loadInputFile(HandleRef a0, HandleRef a1, HandleRef a2, HandleRef a3) => -1;
        public static IntPtr XsMfm_master(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static void XsMfm_removeCallbackHandler__SWIG_0(HandleRef a0, HandleRef a1, bool a2) { }
        public static void XsMfm_removeCallbackHandler__SWIG_1(HandleRef a0, HandleRef a1) { }
        public static void XsMfm_reset(HandleRef a0) { }
        public static void XsMfm_restorePreviousResults__SWIG_0(HandleRef a0, HandleRef a1) { }
        public static void XsMfm_restorePreviousResults__SWIG_1(HandleRef a0, HandleRef a1) { }
        public static bool XsMfm_scanMfmDevice(HandleRef a0, HandleRef a1) => false;
        public static bool XsMfm_scanMfmDeviceOnCustomChannel__SWIG_0(HandleRef a0, int a1, uint a2, bool a3) => false;
        public static bool XsMfm_scanMfmDeviceOnCustomChannel__SWIG_1(HandleRef a0, int a1, uint a2) => false;
        public static bool XsMfm_scanMfmDevices(HandleRef a0) => false;
        public static bool XsMfm_startLogging__SWIG_0(HandleRef a0, HandleRef a1, HandleRef a2) => false;
        public static bool XsMfm_startLogging__SWIG_1(HandleRef a0, HandleRef a1, HandleRef a2, HandleRef a3) => false;
        public static bool XsMfm_startProcessing__SWIG_0(HandleRef a0, HandleRef a1) => false;
        public static bool XsMfm_startProcessing__SWIG_1(HandleRef a0, HandleRef a1) => false;
        public static bool XsMfm_stopLogging__SWIG_0(HandleRef a0, HandleRef a1) => false;
        public static bool XsMfm_stopLogging__SWIG_1(HandleRef a0, HandleRef a1) => false;
        public static void XsMfm_transmissionReceived(HandleRef a0, int a1, HandleRef a2) { }
        public static IntPtr XsMfm_version() => IntPtr.Zero;
        public static void XsMfm_waitForProcessingComplete(HandleRef a0) { }
        public static bool XsMfm_writeResultToFile__SWIG_0(HandleRef a0, HandleRef a1, HandleRef a2) => false;
        public static bool XsMfm_writeResultToFile__SWIG_1(HandleRef a0, HandleRef a1, HandleRef a2) => false;
        public static bool XsMfm_writeResultToMt__SWIG_0(HandleRef a0, HandleRef a1) => false;
        public static bool XsMfm_writeResultToMt__SWIG_1(HandleRef a0, HandleRef a1) => false;
        public static IntPtr XsMfm_writeResultToString(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static void XsMfmCallback_director_connect(HandleRef a0, XsMfmCallback.SwigDelegateXsMfmCallback_0 a1, XsMfmCallback.SwigDelegateXsMfmCallback_1 a2, XsMfmCallback.SwigDelegateXsMfmCallback_2 a3, XsMfmCallback.SwigDelegateXsMfmCallback_3 a4, XsMfmCallback.SwigDelegateXsMfmCallback_4 a5) { }
        public static void XsMfmCallback_onAllLiveDataAvailable(HandleRef a0, HandleRef a1, HandleRef a2) { }
        public static void XsMfmCallback_onAllLiveDataAvailableSwigExplicitXsMfmCallback(HandleRef a0, HandleRef a1, HandleRef a2) { }
        public static void XsMfmCallback_onMfmDone(HandleRef a0, HandleRef a1, int a2) { }
        public static void XsMfmCallback_onMfmDoneSwigExplicitXsMfmCallback(HandleRef a0, HandleRef a1, int a2) { }
        public static void XsMfmCallback_onMfmError(HandleRef a0, HandleRef a1, int a2, HandleRef a3) { }
        public static void XsMfmCallback_onMfmErrorSwigExplicitXsMfmCallback(HandleRef a0, HandleRef a1, int a2, HandleRef a3) { }
        public static void XsMfmCallback_onScanDone(HandleRef a0, HandleRef a1) { }
        public static void XsMfmCallback_onScanDoneSwigExplicitXsMfmCallback(HandleRef a0, HandleRef a1) { }
        public static void XsMfmCallback_onTransmissionRequest(HandleRef a0, int a1, HandleRef a2) { }
        public static void XsMfmCallback_onTransmissionRequestSwigExplicitXsMfmCallback(HandleRef a0, int a1, HandleRef a2) { }
        public static double XsPressure_m_pressure_get(HandleRef a0) => 0;
        public static void XsPressure_m_pressure_set(HandleRef a0, double a1) { }
        public static byte XsPressure_m_pressureAge_get(HandleRef a0) => 0;
        public static void XsPressure_m_pressureAge_set(HandleRef a0, byte a1) { }
        public static void XsQuaternion_assign__SWIG_0(HandleRef a0, double a1, double a2, double a3, double a4) { }
        public static void XsQuaternion_assign__SWIG_1(HandleRef a0, HandleRef a1) { }
        public static IntPtr XsQuaternion_conjugate(HandleRef a0) => IntPtr.Zero;
        public static IntPtr XsQuaternion_data(HandleRef a0) => IntPtr.Zero;
        public static double XsQuaternion_dotProduct(HandleRef a0, HandleRef a1) => 0;
        public static bool XsQuaternion_empty(HandleRef a0) => false;
        public static IntPtr XsQuaternion_fromEulerAngles(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static IntPtr XsQuaternion_fromRotationMatrix(HandleRef a0, HandleRef a1) => IntPtr.Zero;
        public static IntPtr XsQuaternion_identity() => IntPtr.Zero;
        public static IntPtr XsQuaternion_inverse(HandleRef a0) => IntPtr.Zero;
        public static bool XsQuaternion_isEqual(HandleRef a0, HandleRef a1, double a2) => false;
        public static void XsQuaternion_multiply(HandleRef a0, HandleRef a1, HandleRef a2) { }
        public static double XsQuaternion_normalize(HandleRef a0) => 0;
        public static IntPtr XsQuaternion_normalized(HandleRef a0) => IntPtr.Zero;
        public static void XsQuaternion_swap(HandleRef a0, HandleRef a1) { }
        public static double XsQuaternion_w__SWIG_0(HandleRef a0) => 0;
        public static double XsQuaternion_x__SWIG_0(HandleRef a0) => 0;
        public static double XsQuaternion_y__SWIG_0(HandleRef a0) => 0;
        public static double XsQuaternion_z__SWIG_0(HandleRef a0) => 0;
    }
}
