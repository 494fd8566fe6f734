/*
 * Wraps a native quaternion with components w, x, y and z for orientation math. Constructors,
 * inverse, conjugate and normalized all allocate new native objects owned by the returned wrapper.
 * fromEulerAngles, fromRotationMatrix, identity and data instead return non-owning wrappers, whose
 * disposal frees nothing. Calls that take another quaternion, an Euler set or a matrix check the
 * pending-exception flag afterwards, so native argument errors surface as .NET exceptions.
 */
namespace MagFieldMapper {

using System;
using System.Runtime.InteropServices;

public class XsQuaternion : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal XsQuaternion(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(XsQuaternion obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~XsQuaternion() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Owned objects are deleted once. Afterwards the handle is zeroed, so later calls pass a null
  /// pointer.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          magfieldmapperPINVOKE.delete_XsQuaternion(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public XsQuaternion(double w_, double x_, double y_, double z_) : this(magfieldmapperPINVOKE.new_XsQuaternion__SWIG_0(w_, x_, y_, z_), true) {
  }

  /// <summary>
  /// The shorter overloads omit trailing components, and the native constructor supplies their
  /// values.
  /// </summary>
  public XsQuaternion(double w_, double x_, double y_) : this(magfieldmapperPINVOKE.new_XsQuaternion__SWIG_1(w_, x_, y_), true) {
  }

  public XsQuaternion(double w_, double x_) : this(magfieldmapperPINVOKE.new_XsQuaternion__SWIG_2(w_, x_), true) {
  }

  public XsQuaternion(double w_) : this(magfieldmapperPINVOKE.new_XsQuaternion__SWIG_3(w_), true) {
  }

  public XsQuaternion() : this(magfieldmapperPINVOKE.new_XsQuaternion__SWIG_4(), true) {
  }

  /// <summary>
  /// The extra flag is handed to the native constructor to choose whether the components are
  /// normalized on creation.
  /// </summary>
  public XsQuaternion(double w_, double x_, double y_, double z_, bool normalize_) : this(magfieldmapperPINVOKE.new_XsQuaternion__SWIG_5(w_, x_, y_, z_, normalize_), true) {
  }

  public XsQuaternion(XsQuaternion other) : this(magfieldmapperPINVOKE.new_XsQuaternion__SWIG_6(XsQuaternion.getCPtr(other)), true) {
    if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
  }

  public XsQuaternion(XsEuler euler) : this(magfieldmapperPINVOKE.new_XsQuaternion__SWIG_7(XsEuler.getCPtr(euler)), true) {
    if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
  }

  public XsQuaternion(XsMatrix ori) : this(magfieldmapperPINVOKE.new_XsQuaternion__SWIG_8(XsMatrix.getCPtr(ori)), true) {
    if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
  }

  public void assign(double w_, double x_, double y_, double z_) {
    magfieldmapperPINVOKE.XsQuaternion_assign__SWIG_0(swigCPtr, w_, x_, y_, z_);
  }

  /// <summary>
  /// Copies components from a raw native double pointer, such as one returned by data().
  /// </summary>
  public void assign(SWIGTYPE_p_double values) {
    magfieldmapperPINVOKE.XsQuaternion_assign__SWIG_1(swigCPtr, SWIGTYPE_p_double.getCPtr(values));
  }

  public SWIGTYPE_p_double data() {
    IntPtr cPtr = magfieldmapperPINVOKE.XsQuaternion_data(swigCPtr);
    // Non-owning wrapper around the native component storage. A zero pointer becomes null.
    return (cPtr == IntPtr.Zero) ? null : new SWIGTYPE_p_double(cPtr, false);
  }

  public XsQuaternion inverse() {
    // Returns a new owned quaternion, leaving this one unchanged. conjugate and normalized below
    // work the same way.
    XsQuaternion ret = new XsQuaternion(magfieldmapperPINVOKE.XsQuaternion_inverse(swigCPtr), true);
    return ret;
  }

  public XsQuaternion conjugate() {
    XsQuaternion ret = new XsQuaternion(magfieldmapperPINVOKE.XsQuaternion_conjugate(swigCPtr), true);
    return ret;
  }

  public XsQuaternion normalized() {
    XsQuaternion ret = new XsQuaternion(magfieldmapperPINVOKE.XsQuaternion_normalized(swigCPtr), true);
    return ret;
  }

  /// <summary>
  /// Changes this quaternion in place, unlike normalized, which returns a separate object.
  /// </summary>
  public double normalize() {
    double ret = magfieldmapperPINVOKE.XsQuaternion_normalize(swigCPtr);
    return ret;
  }

  public bool empty() {
    bool ret = magfieldmapperPINVOKE.XsQuaternion_empty(swigCPtr);
    return ret;
  }

  public XsQuaternion fromEulerAngles(XsEuler src) {
    // The result does not own its native memory, so disposing it does not free anything.
    XsQuaternion ret = new XsQuaternion(magfieldmapperPINVOKE.XsQuaternion_fromEulerAngles(swigCPtr, XsEuler.getCPtr(src)), false);
    if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public XsQuaternion fromRotationMatrix(XsMatrix ori) {
    XsQuaternion ret = new XsQuaternion(magfieldmapperPINVOKE.XsQuaternion_fromRotationMatrix(swigCPtr, XsMatrix.getCPtr(ori)), false);
    if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static XsQuaternion identity() {
    // Non-owning, like fromEulerAngles. Disposing the returned wrapper leaves the native identity
    // value untouched.
    XsQuaternion ret = new XsQuaternion(magfieldmapperPINVOKE.XsQuaternion_identity(), false);
    return ret;
  }

  /// <summary>
  /// Passes this object's pointer together with a and b to native code. Null arguments arrive as
  /// null pointers, and any native error is rethrown afterwards.
  /// </summary>
  public void multiply(XsQuaternion a, XsQuaternion b) {
    magfieldmapperPINVOKE.XsQuaternion_multiply(swigCPtr, XsQuaternion.getCPtr(a), XsQuaternion.getCPtr(b));
    if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Each accessor reads one component from the native object on every call. Nothing is cached.
  /// </summary>
  public double w() {
    double ret = magfieldmapperPINVOKE.XsQuaternion_w__SWIG_0(swigCPtr);
    return ret;
  }

  public double x() {
    double ret = magfieldmapperPINVOKE.XsQuaternion_x__SWIG_0(swigCPtr);
    return ret;
  }

  public double y() {
    double ret = magfieldmapperPINVOKE.XsQuaternion_y__SWIG_0(swigCPtr);
    return ret;
  }

  public double z() {
    double ret = magfieldmapperPINVOKE.XsQuaternion_z__SWIG_0(swigCPtr);
    return ret;
  }

  public void swap(XsQuaternion other) {
    magfieldmapperPINVOKE.XsQuaternion_swap(swigCPtr, XsQuaternion.getCPtr(other));
    if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Compares with the given tolerance in native code. A native error caused by other is rethrown
  /// before the result is returned.
  /// </summary>
  public bool isEqual(XsQuaternion other, double tolerance) {
    bool ret = magfieldmapperPINVOKE.XsQuaternion_isEqual(swigCPtr, XsQuaternion.getCPtr(other), tolerance);
    if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Computed in native code from both objects' components. A native error raised for other is
  /// rethrown rather than returning a value.
  /// </summary>
  public double dotProduct(XsQuaternion other) {
    double ret = magfieldmapperPINVOKE.XsQuaternion_dotProduct(swigCPtr, XsQuaternion.getCPtr(other));
    if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
