using System;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Empty event arguments to communicate that all reference frames have been deleted.
    /// </summary>
    [Serializable()]
    public class ReferenceFrameDeletedAllEventArgs : EventArgs
    {        
    }
}
