/*
 * Adds a transducer address list to the inherited transceiver settings, and always keeps one list
 * per instance: copies and assignments fill it with values rather than sharing a reference.
 */
using System.Collections.Generic;

namespace Ixmebex.DeviceManager.TransceiverInterface
{
  [System.Serializable]
  public class RovNav5_Properties : TransceiverProperties
  {
    // Constructors
    public RovNav5_Properties()
    {
    }

    public RovNav5_Properties(RovNav5_Properties transceiverProperties) : base(transceiverProperties)
    {
      if (transceiverProperties != null)
      {
        // A null source keeps the empty list from the initializer.
        m_TransducerAddresses = new List<int>(transceiverProperties.m_TransducerAddresses);
      }
    }


    // Properties
    public List<int> TransducerAddresses 
    {
      get
      {
        return m_TransducerAddresses;
      }
      set
      {
        // Self-assignment must return early, because Clear would empty the source before AddRange
        // reads it.
        if (ReferenceEquals(value, m_TransducerAddresses))
        {
          return;
        }
        m_TransducerAddresses.Clear();
        m_TransducerAddresses.AddRange(value);
      }
    }

    // Fields
    List<int> m_TransducerAddresses = new List<int>();
  }
}
