/*
 * Wraps a native callback object so that a .NET subclass can receive scan results, mapping
 * results, errors, transmission requests and live data from the native library. The public
 * constructor creates the native object and then calls SwigDirectorConnect. That method uses
 * reflection to find which of the five virtual methods a subclass overrides, and registers
 * delegates with the native side only for those. When native code fires a callback, the matching
 * private SwigDirectorMethod handler wraps the raw pointers in managed objects and calls the
 * virtual method. Dispose frees the native object only when this wrapper owns it.
 */
namespace MagFieldMapper {

using System;
using System.Runtime.InteropServices;

public class XsMfmCallback : IDisposable {
  /// <summary>
  /// Native pointer to the callback object. HandleRef keeps this wrapper reachable for the length
  /// of each P/Invoke call that passes it.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// When true, Dispose deletes the native object. When false, the native side owns it and Dispose
  /// only forgets the pointer.
  /// </summary>
  protected bool swigCMemOwn;
  /// <summary>
  /// The delegates are kept in fields so the garbage collector cannot reclaim them while native
  /// code holds their function pointers. A field stays null when the subclass does not override the
  /// matching method.
  /// </summary>
  private SwigDelegateXsMfmCallback_0 swigDelegate0;
  private SwigDelegateXsMfmCallback_1 swigDelegate1;
  private SwigDelegateXsMfmCallback_2 swigDelegate2;
  private SwigDelegateXsMfmCallback_3 swigDelegate3;
  private SwigDelegateXsMfmCallback_4 swigDelegate4;

  internal XsMfmCallback(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so native code receives a null pointer rather than a
  /// .NET exception being thrown.
  /// </summary>
  internal static HandleRef getCPtr(XsMfmCallback obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~XsMfmCallback() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// The owner flag is cleared before the delete, and the handle is zeroed whether or not this
  /// wrapper owns it. A second call therefore sees a zero handle and does nothing.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          magfieldmapperPINVOKE.delete_XsMfmCallback(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// The native object must exist before SwigDirectorConnect runs, because registration passes
  /// swigCPtr to native code.
  /// </summary>
  public XsMfmCallback() : this(magfieldmapperPINVOKE.new_XsMfmCallback(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// When a subclass overrides this method, a base call goes to the explicit native base
  /// implementation. The plain entry point would dispatch virtually back into the override and
  /// loop.
  /// </summary>
  protected virtual void onScanDone(XsDeviceIdArray devices) {
    if (SwigDerivedClassHasMethod("onScanDone", swigMethodTypes0)) magfieldmapperPINVOKE.XsMfmCallback_onScanDoneSwigExplicitXsMfmCallback(swigCPtr, XsDeviceIdArray.getCPtr(devices));
    else magfieldmapperPINVOKE.XsMfmCallback_onScanDone(swigCPtr, XsDeviceIdArray.getCPtr(devices));
  }

  protected virtual void onMfmDone(XsDeviceId dev, XsMfmResultValue resValue) {
    if (SwigDerivedClassHasMethod("onMfmDone", swigMethodTypes1)) magfieldmapperPINVOKE.XsMfmCallback_onMfmDoneSwigExplicitXsMfmCallback(swigCPtr, XsDeviceId.getCPtr(dev), (int)resValue);
    else magfieldmapperPINVOKE.XsMfmCallback_onMfmDone(swigCPtr, XsDeviceId.getCPtr(dev), (int)resValue);
    // Native code can record an exception instead of throwing across the boundary. It is rethrown
    // here as a .NET exception.
    if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
  }

  protected virtual void onMfmError(XsDeviceId dev, XsResultValue error, XsString description) {
    if (SwigDerivedClassHasMethod("onMfmError", swigMethodTypes2)) magfieldmapperPINVOKE.XsMfmCallback_onMfmErrorSwigExplicitXsMfmCallback(swigCPtr, XsDeviceId.getCPtr(dev), (int)error, XsString.getCPtr(description));
    else magfieldmapperPINVOKE.XsMfmCallback_onMfmError(swigCPtr, XsDeviceId.getCPtr(dev), (int)error, XsString.getCPtr(description));
    if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
  }

  protected virtual void onTransmissionRequest(int channelId, XsByteArray data) {
    if (SwigDerivedClassHasMethod("onTransmissionRequest", swigMethodTypes3)) magfieldmapperPINVOKE.XsMfmCallback_onTransmissionRequestSwigExplicitXsMfmCallback(swigCPtr, channelId, XsByteArray.getCPtr(data));
    else magfieldmapperPINVOKE.XsMfmCallback_onTransmissionRequest(swigCPtr, channelId, XsByteArray.getCPtr(data));
  }

  protected virtual void onAllLiveDataAvailable(XsDeviceIdArray devs, XsDataPacketPtrArray packets) {
    if (SwigDerivedClassHasMethod("onAllLiveDataAvailable", swigMethodTypes4)) magfieldmapperPINVOKE.XsMfmCallback_onAllLiveDataAvailableSwigExplicitXsMfmCallback(swigCPtr, XsDeviceIdArray.getCPtr(devs), XsDataPacketPtrArray.getCPtr(packets));
    else magfieldmapperPINVOKE.XsMfmCallback_onAllLiveDataAvailable(swigCPtr, XsDeviceIdArray.getCPtr(devs), XsDataPacketPtrArray.getCPtr(packets));
  }

  /// <summary>
  /// A delegate slot left null tells the native side to use its own implementation for that
  /// callback.
  /// </summary>
  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("onScanDone", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateXsMfmCallback_0(SwigDirectorMethodonScanDone);
    if (SwigDerivedClassHasMethod("onMfmDone", swigMethodTypes1))
      swigDelegate1 = new SwigDelegateXsMfmCallback_1(SwigDirectorMethodonMfmDone);
    if (SwigDerivedClassHasMethod("onMfmError", swigMethodTypes2))
      swigDelegate2 = new SwigDelegateXsMfmCallback_2(SwigDirectorMethodonMfmError);
    if (SwigDerivedClassHasMethod("onTransmissionRequest", swigMethodTypes3))
      swigDelegate3 = new SwigDelegateXsMfmCallback_3(SwigDirectorMethodonTransmissionRequest);
    if (SwigDerivedClassHasMethod("onAllLiveDataAvailable", swigMethodTypes4))
      swigDelegate4 = new SwigDelegateXsMfmCallback_4(SwigDirectorMethodonAllLiveDataAvailable);
    magfieldmapperPINVOKE.XsMfmCallback_director_connect(swigCPtr, swigDelegate0, swigDelegate1, swigDelegate2, swigDelegate3, swigDelegate4);
  }

  /// <summary>
  /// Looks up the method with exactly the given parameter types on the runtime type. For a subclass
  /// that overrides onMfmDone, DeclaringType is that subclass and the result is true. Without an
  /// override, DeclaringType is XsMfmCallback itself, and IsSubclassOf is false for a type compared
  /// with itself.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(XsMfmCallback));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Wraps the native array without taking ownership, so disposing the wrapper does not free it. A
  /// zero pointer becomes null.
  /// </summary>
  private void SwigDirectorMethodonScanDone(IntPtr devices) {
    onScanDone((devices == IntPtr.Zero) ? null : new XsDeviceIdArray(devices, false));
  }

  private void SwigDirectorMethodonMfmDone(IntPtr dev, int resValue) {
    // Unlike the other handlers, this wraps the device id with ownership, so the XsDeviceId
    // wrapper frees that native object when disposed or finalized.
    onMfmDone(new XsDeviceId(dev, true), (XsMfmResultValue)resValue);
  }

  private void SwigDirectorMethodonMfmError(IntPtr dev, int error, IntPtr description) {
    // The device id is owned, as in onMfmDone. The description string is wrapped without
    // ownership, and a zero pointer becomes null.
    onMfmError(new XsDeviceId(dev, true), (XsResultValue)error, (description == IntPtr.Zero) ? null : new XsString(description, false));
  }

  private void SwigDirectorMethodonTransmissionRequest(int channelId, IntPtr data) {
    onTransmissionRequest(channelId, (data == IntPtr.Zero) ? null : new XsByteArray(data, false));
  }

  private void SwigDirectorMethodonAllLiveDataAvailable(IntPtr devs, IntPtr packets) {
    onAllLiveDataAvailable((devs == IntPtr.Zero) ? null : new XsDeviceIdArray(devs, false), (packets == IntPtr.Zero) ? null : new XsDataPacketPtrArray(packets, false));
  }

  /// <summary>
  /// These signatures carry only raw pointers and ints, because they are the shapes native code
  /// invokes through the registered function pointers.
  /// </summary>
  public delegate void SwigDelegateXsMfmCallback_0(IntPtr devices);
  public delegate void SwigDelegateXsMfmCallback_1(IntPtr dev, int resValue);
  public delegate void SwigDelegateXsMfmCallback_2(IntPtr dev, int error, IntPtr description);
  public delegate void SwigDelegateXsMfmCallback_3(int channelId, IntPtr data);
  public delegate void SwigDelegateXsMfmCallback_4(IntPtr devs, IntPtr packets);

  /// <summary>
  /// The type arrays pick the exact overload that SwigDerivedClassHasMethod inspects. They must
  /// match the virtual methods' parameter lists.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(XsDeviceIdArray) };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(XsDeviceId), typeof(XsMfmResultValue) };
  private static Type[] swigMethodTypes2 = new Type[] { typeof(XsDeviceId), typeof(XsResultValue), typeof(XsString) };
  private static Type[] swigMethodTypes3 = new Type[] { typeof(int), typeof(XsByteArray) };
  private static Type[] swigMethodTypes4 = new Type[] { typeof(XsDeviceIdArray), typeof(XsDataPacketPtrArray) };
}

}
