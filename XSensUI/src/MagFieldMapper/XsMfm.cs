/*
 * Wraps one native object behind a disposable managed class and forwards every call through
 * magfieldmapperPINVOKE, passing its own native pointer plus the native pointers of any argument
 * wrappers. The calls fall into device scanning or file loading, logging, processing and waiting,
 * per-device result queries, and writing results out. Ownership is held in swigCMemOwn: only an
 * owning wrapper deletes the native object, whether through Dispose or the finalizer, and both
 * paths share one locked release routine. Most methods that take wrapper arguments check for an
 * exception left pending by the native side and rethrow it as a managed exception before
 * returning.
 */
namespace MagFieldMapper
{
    using System;
    using System.Runtime.InteropServices;

    public class XsMfm : IDisposable
    {
        /// <summary>
        /// Native address paired with this wrapper; HandleRef keeps the wrapper reachable by the
        /// garbage collector for the length of each native call that receives it. Dispose replaces
        /// it with a zero handle, and every later call then passes that zero handle to the native
        /// side.
        /// </summary>
        private HandleRef swigCPtr;
        /// <summary>
        /// True when this wrapper must delete the native object. It is cleared before deletion, so
        /// neither a second Dispose nor the finalizer can issue a second delete.
        /// </summary>
        protected bool swigCMemOwn;

        /// <summary>
        /// Adopts an existing native pointer, and cMemoryOwn decides whether Dispose will call
        /// delete_XsMfm on it. A zero pointer gives a wrapper whose Dispose does nothing.
        /// </summary>
        internal XsMfm(IntPtr cPtr, bool cMemoryOwn)
        {
            this.swigCMemOwn = cMemoryOwn;
            this.swigCPtr = new HandleRef(this, cPtr);
        }

        /// <summary>
        /// Lets other wrappers pass this object to native calls. A null wrapper becomes a zero
        /// handle instead of throwing NullReferenceException, so callers may pass null where the
        /// native side accepts it.
        /// </summary>
        internal static HandleRef getCPtr(XsMfm obj)
        {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization. It
        /// releases through the same routine with disposing set to false, on the finalizer thread.
        /// </summary>
        ~XsMfm()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Keeps the finalizer from repeating the release after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Both values of disposing take the same path here, because the wrapper holds no managed
        /// resources of its own. Subclasses that override this method still receive the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Locking on the instance makes the handle check, the ownership change and the reset
            // one step, so two threads calling Dispose cannot both reach the delete.
            lock (this)
            {
                // A zero handle means the object has already been released, so repeat calls return
                // without touching native memory.
                if (this.swigCPtr.Handle != IntPtr.Zero)
                {
                    if (this.swigCMemOwn)
                    {
                        // Ownership is dropped before the delete call. If delete_XsMfm throws, a
                        // later Dispose will therefore not attempt the delete again.
                        this.swigCMemOwn = false;
                        magfieldmapperPINVOKE.delete_XsMfm(this.swigCPtr);
                    }
                    // Non-owning wrappers are detached here too, so after Dispose no instance
                    // still refers to native memory, whether it owned that memory or not.
                    this.swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Returns null when the native factory yields a zero pointer. Otherwise the wrapper is
        /// created non-owning, so Dispose and the finalizer only detach the handle and never free
        /// this object.
        /// </summary>
        public static XsMfm construct()
        {
            IntPtr obj = magfieldmapperPINVOKE.XsMfm_construct();
            return (obj == IntPtr.Zero) ? null : new XsMfm(obj, false);
        }

        /// <summary>
        /// Passes the handle to XsMfm_destruct and leaves swigCPtr and swigCMemOwn unchanged, so
        /// the wrapper still refers to the same address afterwards.
        /// </summary>
        public void destruct()
        {
            magfieldmapperPINVOKE.XsMfm_destruct(this.swigCPtr);
        }

        /// <summary>
        /// Static, so it needs no instance. The XsVersion is built with ownership set to true, so
        /// the caller holds its native data.
        /// </summary>
        public static XsVersion version()
        {
            return new XsVersion(magfieldmapperPINVOKE.XsMfm_version(), true);
        }

        public void reset()
        {
            magfieldmapperPINVOKE.XsMfm_reset(this.swigCPtr);
        }

        /// <summary>
        /// Returns the native boolean directly. Unlike the overloads that take wrapper arguments,
        /// no pending-exception check follows.
        /// </summary>
        public bool scanMfmDevices()
        {
            return magfieldmapperPINVOKE.XsMfm_scanMfmDevices(this.swigCPtr);
        }

        public bool scanMfmDevice(XsPortInfo portInfo)
        {
            bool retVal = magfieldmapperPINVOKE.XsMfm_scanMfmDevice(this.swigCPtr, XsPortInfo.getCPtr(portInfo));
            // The native layer records an exception as pending instead of throwing across the
            // interop boundary. This check turns it into a managed throw, and the same pattern
            // repeats after every call below that passes wrapper arguments.
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        /// <summary>
        /// channelId, defaultTimeout and detectRs485 are forwarded unchanged. The two overloads
        /// call distinct native entries, and the shorter one sends no value for detectRs485.
        /// </summary>
        public bool scanMfmDeviceOnCustomChannel(int channelId, uint defaultTimeout, bool detectRs485)
        {
            return magfieldmapperPINVOKE.XsMfm_scanMfmDeviceOnCustomChannel__SWIG_0(this.swigCPtr, channelId, defaultTimeout, detectRs485);
        }

        public bool scanMfmDeviceOnCustomChannel(int channelId, uint defaultTimeout)
        {
            return magfieldmapperPINVOKE.XsMfm_scanMfmDeviceOnCustomChannel__SWIG_1(this.swigCPtr, channelId, defaultTimeout);
        }

        /// <summary>
        /// The native integer is cast to XsResultValue, and C# accepts a value outside the enum
        /// without error. Both id arrays are passed as native pointers, so anything the native side
        /// writes into them is visible through the same managed wrappers.
        /// </summary>
        public XsResultValue loadInputFile(XsString inputFile, XsDeviceIdArray deviceIds, XsDeviceIdArray detectedDeviceIds)
        {
            XsResultValue retVal = (XsResultValue)magfieldmapperPINVOKE.XsMfm_loadInputFile(this.swigCPtr, XsString.getCPtr(inputFile), XsDeviceIdArray.getCPtr(deviceIds), XsDeviceIdArray.getCPtr(detectedDeviceIds));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        /// <summary>
        /// Each call wraps a new owning XsDeviceId, so repeated calls return separate objects that
        /// are disposed independently.
        /// </summary>
        public XsDeviceId loadedDeviceId()
        {
            return new XsDeviceId(magfieldmapperPINVOKE.XsMfm_loadedDeviceId(this.swigCPtr), true);
        }

        /// <summary>
        /// Builds an owning XsDeviceIdArray on every call and skips the pending-exception check,
        /// because no argument wrappers are passed.
        /// </summary>
        public XsDeviceIdArray loadedDeviceIds()
        {
            return new XsDeviceIdArray(magfieldmapperPINVOKE.XsMfm_loadedDeviceIds(this.swigCPtr), true);
        }

        /// <summary>
        /// The result wrapper is built before the pending check, so it exists even when an
        /// exception is then thrown, and it is simply dropped in that case.
        /// </summary>
        public XsDeviceId master(XsDeviceId deviceId)
        {
            XsDeviceId retVal = new XsDeviceId(magfieldmapperPINVOKE.XsMfm_master(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        /// <summary>
        /// This single-device form sends one device id and one log file name to its own native
        /// entry.
        /// </summary>
        public bool startLogging(XsDeviceId deviceId, XsString logfilename)
        {
            bool retVal = magfieldmapperPINVOKE.XsMfm_startLogging__SWIG_0(this.swigCPtr, XsDeviceId.getCPtr(deviceId), XsString.getCPtr(logfilename));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        /// <summary>
        /// Three arrays go to native code as pointers. The wrapper checks neither their lengths nor
        /// whether they are null; a null array arrives as a zero pointer.
        /// </summary>
        public bool startLogging(XsDeviceIdArray deviceIdArray, XsStringArray logfilenameArray, XsStringArray finalFilenameArray)
        {
            bool retVal = magfieldmapperPINVOKE.XsMfm_startLogging__SWIG_1(this.swigCPtr, XsDeviceIdArray.getCPtr(deviceIdArray), XsStringArray.getCPtr(logfilenameArray), XsStringArray.getCPtr(finalFilenameArray));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        /// <summary>
        /// Follows the same single-versus-array split as startLogging, with each overload mapped to
        /// a separate native entry.
        /// </summary>
        public bool stopLogging(XsDeviceId deviceId)
        {
            bool retVal = magfieldmapperPINVOKE.XsMfm_stopLogging__SWIG_0(this.swigCPtr, XsDeviceId.getCPtr(deviceId));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public bool stopLogging(XsDeviceIdArray deviceIdArray)
        {
            bool retVal = magfieldmapperPINVOKE.XsMfm_stopLogging__SWIG_1(this.swigCPtr, XsDeviceIdArray.getCPtr(deviceIdArray));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        /// <summary>
        /// The overload is chosen at compile time from the argument type. A bare null literal is
        /// ambiguous between the two forms and must be cast to XsDeviceId or XsDeviceIdArray.
        /// </summary>
        public bool startProcessing(XsDeviceId deviceId)
        {
            bool retVal = magfieldmapperPINVOKE.XsMfm_startProcessing__SWIG_0(this.swigCPtr, XsDeviceId.getCPtr(deviceId));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public bool startProcessing(XsDeviceIdArray deviceIdArray)
        {
            bool retVal = magfieldmapperPINVOKE.XsMfm_startProcessing__SWIG_1(this.swigCPtr, XsDeviceIdArray.getCPtr(deviceIdArray));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        /// <summary>
        /// Single-device and array forms call different native entries, and each returns the native
        /// boolean after the pending check.
        /// </summary>
        public bool writeResultToMt(XsDeviceId deviceId)
        {
            bool retVal = magfieldmapperPINVOKE.XsMfm_writeResultToMt__SWIG_0(this.swigCPtr, XsDeviceId.getCPtr(deviceId));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public bool writeResultToMt(XsDeviceIdArray deviceIdArray)
        {
            bool retVal = magfieldmapperPINVOKE.XsMfm_writeResultToMt__SWIG_1(this.swigCPtr, XsDeviceIdArray.getCPtr(deviceIdArray));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        /// <summary>
        /// Only a single-device form exists. The returned XsString is built with ownership set to
        /// true, so the caller holds its native data.
        /// </summary>
        public XsString writeResultToString(XsDeviceId deviceId)
        {
            XsString retVal = new XsString(magfieldmapperPINVOKE.XsMfm_writeResultToString(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public bool writeResultToFile(XsDeviceId deviceId, XsString filename)
        {
            bool retVal = magfieldmapperPINVOKE.XsMfm_writeResultToFile__SWIG_0(this.swigCPtr, XsDeviceId.getCPtr(deviceId), XsString.getCPtr(filename));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        /// <summary>
        /// The device ids and file names are passed as two separate native arrays, with no length
        /// check on the managed side.
        /// </summary>
        public bool writeResultToFile(XsDeviceIdArray deviceIdArray, XsStringArray filenameArray)
        {
            bool retVal = magfieldmapperPINVOKE.XsMfm_writeResultToFile__SWIG_1(this.swigCPtr, XsDeviceIdArray.getCPtr(deviceIdArray), XsStringArray.getCPtr(filenameArray));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        /// <summary>
        /// Forwards the received bytes for channelId as a native array pointer. With no return
        /// value, the pending-exception rethrow is the only error path visible here.
        /// </summary>
        public void transmissionReceived(int channelId, XsByteArray data)
        {
            magfieldmapperPINVOKE.XsMfm_transmissionReceived(this.swigCPtr, channelId, XsByteArray.getCPtr(data));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Returns nothing, so the pending-exception check is the only signal of failure that the
        /// wrapper exposes.
        /// </summary>
        public void restorePreviousResults(XsDeviceId deviceId)
        {
            magfieldmapperPINVOKE.XsMfm_restorePreviousResults__SWIG_0(this.swigCPtr, XsDeviceId.getCPtr(deviceId));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
        }

        public void restorePreviousResults(XsDeviceIdArray deviceIdArray)
        {
            magfieldmapperPINVOKE.XsMfm_restorePreviousResults__SWIG_1(this.swigCPtr, XsDeviceIdArray.getCPtr(deviceIdArray));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Control comes back only when the native call returns. The wrapper adds no timeout or
        /// cancellation, and no pending-exception check follows.
        /// </summary>
        public void waitForProcessingComplete()
        {
            magfieldmapperPINVOKE.XsMfm_waitForProcessingComplete(this.swigCPtr);
        }

        /// <summary>
        /// chain is forwarded unchanged. The parameterless overload calls a separate native entry
        /// and sends no value for chain.
        /// </summary>
        public void clearCallbackHandlers(bool chain)
        {
            magfieldmapperPINVOKE.XsMfm_clearCallbackHandlers__SWIG_0(this.swigCPtr, chain);
        }

        public void clearCallbackHandlers()
        {
            magfieldmapperPINVOKE.XsMfm_clearCallbackHandlers__SWIG_1(this.swigCPtr);
        }

        /// <summary>
        /// Returns the native verdict for one device id, with the usual pending check. A null id
        /// arrives as a zero pointer.
        /// </summary>
        public bool isValid(XsDeviceId deviceId)
        {
            bool retVal = magfieldmapperPINVOKE.XsMfm_isValid(this.swigCPtr, XsDeviceId.getCPtr(deviceId));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public bool isMap3D(XsDeviceId deviceId)
        {
            bool retVal = magfieldmapperPINVOKE.XsMfm_isMap3D(this.swigCPtr, XsDeviceId.getCPtr(deviceId));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        /// <summary>
        /// Per-device version, kept separate from the static version() and from getFirmwareVersion.
        /// The result wrapper owns its native data.
        /// </summary>
        public XsVersion getVersion(XsDeviceId deviceId)
        {
            XsVersion retVal = new XsVersion(magfieldmapperPINVOKE.XsMfm_getVersion(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public XsVersion getFirmwareVersion(XsDeviceId deviceId)
        {
            XsVersion retVal = new XsVersion(magfieldmapperPINVOKE.XsMfm_getFirmwareVersion(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        /// <summary>
        /// This getter and the ones after it build a new owning XsMatrix or XsVector for the given
        /// device id on every call. Each result is an independent object holding its own native
        /// data.
        /// </summary>
        public XsMatrix getMagFieldMeas(XsDeviceId deviceId)
        {
            XsMatrix retVal = new XsMatrix(magfieldmapperPINVOKE.XsMfm_getMagFieldMeas(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public XsMatrix getVerticalMeas(XsDeviceId deviceId)
        {
            XsMatrix retVal = new XsMatrix(magfieldmapperPINVOKE.XsMfm_getVerticalMeas(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public XsMatrix getMagFieldMfm(XsDeviceId deviceId)
        {
            XsMatrix retVal = new XsMatrix(magfieldmapperPINVOKE.XsMfm_getMagFieldMfm(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public XsMatrix getGeoSelMagFieldMfmModel(XsDeviceId deviceId)
        {
            XsMatrix retVal = new XsMatrix(magfieldmapperPINVOKE.XsMfm_getGeoSelMagFieldMfmModel(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        /// <summary>
        /// The hard-iron correction comes back as a vector and the soft-iron correction below as a
        /// matrix. Both are fresh owning wrappers for the given device.
        /// </summary>
        public XsVector getHardIronCompensation(XsDeviceId deviceId)
        {
            XsVector retVal = new XsVector(magfieldmapperPINVOKE.XsMfm_getHardIronCompensation(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public XsMatrix getSoftIronCompensation(XsDeviceId deviceId)
        {
            XsMatrix retVal = new XsMatrix(magfieldmapperPINVOKE.XsMfm_getSoftIronCompensation(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public XsVector getGeoSelMfm(XsDeviceId deviceId)
        {
            XsVector retVal = new XsVector(magfieldmapperPINVOKE.XsMfm_getGeoSelMfm(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public XsMatrix getGeoSelMagFieldMeas(XsDeviceId deviceId)
        {
            XsMatrix retVal = new XsMatrix(magfieldmapperPINVOKE.XsMfm_getGeoSelMagFieldMeas(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public XsMatrix getGeoSelMagFieldMfm(XsDeviceId deviceId)
        {
            XsMatrix retVal = new XsMatrix(magfieldmapperPINVOKE.XsMfm_getGeoSelMagFieldMfm(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        /// <summary>
        /// Returns a fresh owning vector per call, so reading it again does not alias a previous
        /// result.
        /// </summary>
        public XsVector getNormMagFieldMeas(XsDeviceId deviceId)
        {
            XsVector retVal = new XsVector(magfieldmapperPINVOKE.XsMfm_getNormMagFieldMeas(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public XsVector getNormGeoSelMagFieldMeas(XsDeviceId deviceId)
        {
            XsVector retVal = new XsVector(magfieldmapperPINVOKE.XsMfm_getNormGeoSelMagFieldMeas(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public XsVector getNormMagFieldMfm(XsDeviceId deviceId)
        {
            XsVector retVal = new XsVector(magfieldmapperPINVOKE.XsMfm_getNormMagFieldMfm(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        /// <summary>
        /// Takes no device id, unlike the normalized histograms below, and, like the two bin
        /// getters, runs no pending-exception check.
        /// </summary>
        public XsVector getHistResidualsModel()
        {
            return new XsVector(magfieldmapperPINVOKE.XsMfm_getHistResidualsModel(this.swigCPtr), true);
        }

        public XsVector getNormalizedHistResidualVertical(XsDeviceId deviceId)
        {
            XsVector retVal = new XsVector(magfieldmapperPINVOKE.XsMfm_getNormalizedHistResidualVertical(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public XsVector getNormalizedHistResidualDipAngle(XsDeviceId deviceId)
        {
            XsVector retVal = new XsVector(magfieldmapperPINVOKE.XsMfm_getNormalizedHistResidualDipAngle(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public XsVector getNormalizedHistResidualMagnetic(XsDeviceId deviceId)
        {
            XsVector retVal = new XsVector(magfieldmapperPINVOKE.XsMfm_getNormalizedHistResidualMagnetic(this.swigCPtr, XsDeviceId.getCPtr(deviceId)), true);
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        /// <summary>
        /// Builds an owning vector from the instance alone, without a device id, on every call.
        /// </summary>
        public XsVector getHistResidualsModelBins()
        {
            return new XsVector(magfieldmapperPINVOKE.XsMfm_getHistResidualsModelBins(this.swigCPtr), true);
        }

        public XsVector getNormalizedHistResidualBins()
        {
            return new XsVector(magfieldmapperPINVOKE.XsMfm_getNormalizedHistResidualBins(this.swigCPtr), true);
        }

        /// <summary>
        /// The double comes back by value, so there is nothing to dispose. The pending check runs
        /// after the value has been read and discards it when an exception is pending.
        /// </summary>
        public double getStdDevNormGeoSelMagFieldMeas(XsDeviceId deviceId)
        {
            double retVal = magfieldmapperPINVOKE.XsMfm_getStdDevNormGeoSelMagFieldMeas(this.swigCPtr, XsDeviceId.getCPtr(deviceId));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public double getAvgValNormGeoSelMagFieldMeas(XsDeviceId deviceId)
        {
            double retVal = magfieldmapperPINVOKE.XsMfm_getAvgValNormGeoSelMagFieldMeas(this.swigCPtr, XsDeviceId.getCPtr(deviceId));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public double getMaxErrorValNormGeoSelMagFieldMeas(XsDeviceId deviceId)
        {
            double retVal = magfieldmapperPINVOKE.XsMfm_getMaxErrorValNormGeoSelMagFieldMeas(this.swigCPtr, XsDeviceId.getCPtr(deviceId));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        /// <summary>
        /// Same pattern as the measured statistics above, but calling the native entries for the
        /// Mfm result set of the given device.
        /// </summary>
        public double getStdDevNormGeoSelMagFieldMfm(XsDeviceId deviceId)
        {
            double retVal = magfieldmapperPINVOKE.XsMfm_getStdDevNormGeoSelMagFieldMfm(this.swigCPtr, XsDeviceId.getCPtr(deviceId));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public double getAvgValNormGeoSelMagFieldMfm(XsDeviceId deviceId)
        {
            double retVal = magfieldmapperPINVOKE.XsMfm_getAvgValNormGeoSelMagFieldMfm(this.swigCPtr, XsDeviceId.getCPtr(deviceId));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        public double getMaxErrorValNormGeoSelMagFieldMfm(XsDeviceId deviceId)
        {
            double retVal = magfieldmapperPINVOKE.XsMfm_getMaxErrorValNormGeoSelMagFieldMfm(this.swigCPtr, XsDeviceId.getCPtr(deviceId));
            if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
            return retVal;
        }

        /// <summary>
        /// Creates the native object through new_XsMfm and owns it, so Dispose or the finalizer
        /// deletes it. Unlike construct, a zero pointer is not turned into null.
        /// </summary>
        public XsMfm() : this(magfieldmapperPINVOKE.new_XsMfm(), true)
        {
        }

        /// <summary>
        /// Only the native pointer of cb is passed, and this class stores no managed reference to
        /// cb, so keeping cb alive while it is registered rests with the caller.
        /// </summary>
        public void addCallbackHandler(XsMfmCallback cb, bool chain)
        {
            magfieldmapperPINVOKE.XsMfm_addCallbackHandler__SWIG_0(this.swigCPtr, XsMfmCallback.getCPtr(cb), chain);
        }

        /// <summary>
        /// Calls a separate native entry that receives no chain value.
        /// </summary>
        public void addCallbackHandler(XsMfmCallback cb)
        {
            magfieldmapperPINVOKE.XsMfm_addCallbackHandler__SWIG_1(this.swigCPtr, XsMfmCallback.getCPtr(cb));
        }

        /// <summary>
        /// The handler is identified by the native pointer from getCPtr. A null cb sends a zero
        /// pointer, and the wrapper runs no pending check.
        /// </summary>
        public void removeCallbackHandler(XsMfmCallback cb, bool chain)
        {
            magfieldmapperPINVOKE.XsMfm_removeCallbackHandler__SWIG_0(this.swigCPtr, XsMfmCallback.getCPtr(cb), chain);
        }

        /// <summary>
        /// Calls a separate native entry that receives no chain value, mirroring the parameterless
        /// addCallbackHandler.
        /// </summary>
        public void removeCallbackHandler(XsMfmCallback cb)
        {
            magfieldmapperPINVOKE.XsMfm_removeCallbackHandler__SWIG_1(this.swigCPtr, XsMfmCallback.getCPtr(cb));
        }
    }
}
