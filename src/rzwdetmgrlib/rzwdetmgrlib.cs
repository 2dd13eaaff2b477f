/*
 * Declares the delegate signature for a managed detection-event handler, which receives a flag,
 * vendor and product ids, and a 64-bit handle.
 */
namespace rzwdetmgrlib
{
    using System.Runtime.InteropServices;


    /// <summary>
    /// TypeIdentifier makes the runtime treat this delegate as the same type as any other copy that
    /// declares the same GUID and identifier string.
    /// </summary>
    [TypeIdentifier("9d8f8e29-75c5-4a7d-8219-43eb93996eae", "rzwdetmgrlib._IDetectEventsManaged_OnDetectEventManagedEventHandler")]
    public delegate void  _IDetectEventsManaged_OnDetectEventManagedEventHandler(uint  Flag,
                                                                                  uint  dwVendorId,
                                                                                  uint  dwProductId,
                                                                                  long  hHandle);
}
