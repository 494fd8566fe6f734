/*
 * Holds a deployment machine's initialised flag and its 16-bit input and output words, on top of
 * the shared device properties. Each setter stores its value and then passes a
 * DeploymentMachinePropertyModified value to SetModifiedProperties, naming the property that was
 * written. The copy constructor, and Clone through it, carry the three values into a new instance.
 * GetInputStatus and GetOutputStatus test bits of the stored words against enum values cast to
 * ushort.
 */
using System;
using DeviceManager.Interface;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class DeploymentMachineProperties : DeviceProperties
    {
        #region Constructor
        public DeploymentMachineProperties()
        {
           
        }

        /// <summary>
        /// Initialises a new instance as a copy of the specified properties.
        /// </summary>
        public DeploymentMachineProperties(DeploymentMachineProperties deploymentMachineProperties)
            : base(deploymentMachineProperties)
        {
            // With a null source the base copy constructor still runs, and the three fields here
            // keep their defaults of false and 0.
            if (deploymentMachineProperties != null)
            {
                // The fields are assigned directly rather than through the setters, so making a
                // copy does not call SetModifiedProperties for these values.
                m_nInputs = deploymentMachineProperties.Inputs;
                m_nOutputs = deploymentMachineProperties.Outputs;
                m_bInitialised = deploymentMachineProperties.Initialised;
            }
        }

        #endregion

        #region Member Variables

        private bool m_bInitialised;
        private ushort m_nInputs;
        private ushort m_nOutputs;

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the initialised.
        /// </summary>
        /// <value>The initialised.</value>
        public bool Initialised
        {
            get { return m_bInitialised; }
            set
            {
                m_bInitialised = value;
                // The change is recorded even when the new value equals the old one; the same
                // holds for Inputs and Outputs.
                SetModifiedProperties(DeploymentMachinePropertyModified.Initialised);
            }
        }

        /// <summary>
        /// Gets or sets the inputs.
        /// </summary>
        /// <value>The inputs on the system, these are bit fields</value>
        public ushort Inputs
        {
            get { return m_nInputs; }
            set
            {
                m_nInputs = value;
                SetModifiedProperties(DeploymentMachinePropertyModified.Inputs);
            }
        }

        /// <summary>
        /// Gets or sets the outputs, these are bit fields
        /// </summary>
        /// <value>The outputs.</value>
        public ushort Outputs
        {
            get { return m_nOutputs; }
            set
            {
                m_nOutputs = value;
                SetModifiedProperties(DeploymentMachinePropertyModified.Outputs);
            }
        }

        #endregion

        /// <summary>
        /// Gets the status of the input from the input bitfields that are 16 bits in length
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public bool GetInputStatus(DeploymentMachineInputs input)
        {
            // Masks the input word with the enum value cast to ushort, and any shared bit gives
            // true. For example, inputs 0x0005 tested against a value of 0x0004 give 0x0004, so
            // true, while a value of 0x0002 gives 0, so false. An enum value with several bits set
            // returns true when any one of them is set.
            bool bResult = ((m_nInputs & ((ushort)input)) != 0);
            return bResult;
        }

        /// <summary>
        /// Gets the status of the output from the output bit fields that are 16 bits long
        /// </summary>
        /// <param name="output"></param>
        /// <returns></returns>
        public bool GetOutputStatus(DeploymentMachineOutputs output)
        {
            // The same mask test as GetInputStatus, applied to the output word.
            bool bResult = ((m_nOutputs & ((ushort)output)) != 0);
            return bResult;
        }

        #region Overrides

        public override DeviceProperties Clone()
        {
            // Goes through the copy constructor, so the result is a DeploymentMachineProperties
            // carrying the inputs, outputs and initialised flag.
            var clone = new DeploymentMachineProperties(this);

            return clone;
        }

        #endregion
    }
}
