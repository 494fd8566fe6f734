/*
 * Holds a pressure reading and an age byte in a native object. Both properties read and write that
 * object directly through P/Invoke, so nothing is cached on the .NET side. Every public
 * constructor allocates a new native object owned by this wrapper, and Dispose frees it once.
 */
namespace MagFieldMapper {

using System;
using System.Runtime.InteropServices;

public class XsPressure : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal XsPressure(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(XsPressure obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~XsPressure() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Clearing the owner flag before the delete and zeroing the handle make repeated Dispose calls
  /// harmless.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          magfieldmapperPINVOKE.delete_XsPressure(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public XsPressure() : this(magfieldmapperPINVOKE.new_XsPressure__SWIG_0(), true) {
  }

  public XsPressure(double pressure, byte age) : this(magfieldmapperPINVOKE.new_XsPressure__SWIG_1(pressure, age), true) {
  }

  /// <summary>
  /// Leaves the age to the native constructor.
  /// </summary>
  public XsPressure(double pressure) : this(magfieldmapperPINVOKE.new_XsPressure__SWIG_2(pressure), true) {
  }

  /// <summary>
  /// A null other is passed as a null pointer. Any error native code records is rethrown just after
  /// construction.
  /// </summary>
  public XsPressure(XsPressure other) : this(magfieldmapperPINVOKE.new_XsPressure__SWIG_3(XsPressure.getCPtr(other)), true) {
    if (magfieldmapperPINVOKE.SWIGPendingException.Pending) throw magfieldmapperPINVOKE.SWIGPendingException.Retrieve();
  }

  public double m_pressure {
    set {
      magfieldmapperPINVOKE.XsPressure_m_pressure_set(swigCPtr, value);
    } 
    get {
      double ret = magfieldmapperPINVOKE.XsPressure_m_pressure_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// Stored as a byte, so values range from 0 to 255.
  /// </summary>
  public byte m_pressureAge {
    set {
      magfieldmapperPINVOKE.XsPressure_m_pressureAge_set(swigCPtr, value);
    } 
    get {
      byte ret = magfieldmapperPINVOKE.XsPressure_m_pressureAge_get(swigCPtr);
      return ret;
    } 
  }

}

}
