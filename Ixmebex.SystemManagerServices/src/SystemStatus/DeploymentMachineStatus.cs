/*
 * Builds a status snapshot of every deployment machine known to the device provider, one dynamic
 * record per machine, for a system status summary. Initialise must be called first with both
 * managers; until then GetStatus returns null. The public GetStatus asks the provider for all
 * deployment-machine devices and hands each to the private overload. That overload reads the
 * machine's current input properties, derives a single gate/pole state, and adds formatted
 * timestamps and whole-second durations. Every step catches and logs its own exceptions, so
 * callers get partial or empty results rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;

using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.DeploymentMachineInterface;
using Ixmebex.NReferenceFrame;
using Ixmebex.Helpers;
using UID = Ixmebex.UID;


namespace SystemStatus
{
    public class DeploymentMachineStatus
    {
        /// <summary>
        /// Both references are set only by Initialise and are only read afterwards; GetStatus does
        /// nothing while either is null.
        /// </summary>
        private IDeviceProvider m_iDeviceManagerCore = null;
        private IReferenceFrameManager m_iReferenceFrameManager = null;

        public DeploymentMachineStatus()
        {
        }

        /// <summary>
        /// Stores the two managers as given; passing null for either leaves GetStatus returning
        /// null.
        /// </summary>
        public void Initialise(IDeviceProvider iDeviceManagerCore, IReferenceFrameManager iReferenceFrameManager)
        {
            try
            {
                m_iDeviceManagerCore      = iDeviceManagerCore;
                m_iReferenceFrameManager  = iReferenceFrameManager;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Returns a List of ExpandoObject typed as Object, or null when the class is
        /// uninitialised, no devices are found, or the device query throws.
        /// </summary>
        public Object GetStatus()
        {
            List<ExpandoObject> DeploymentMachinesOutput = null;

            try
            {
                if (m_iDeviceManagerCore != null && m_iReferenceFrameManager != null)
                {
                    List<IDevice> CDs = m_iDeviceManagerCore.GetDevicesByType(typeof(UID.DeploymentMachineDeviceUID));
                    // With zero devices the result stays null rather than becoming an empty list.
                    if (CDs.Count > 0)
                    {
                        DeploymentMachinesOutput = new List<ExpandoObject>();

                        foreach (IDevice CD in CDs)
                        {
                            // A record is always added, even when the overload returns it empty or
                            // half-filled.
                            dynamic opOutput = GetStatus(CD);
                            DeploymentMachinesOutput.Add(opOutput);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return DeploymentMachinesOutput;
        }

        /// <summary>
        /// Returns an empty record when the device is not an IDeploymentMachine or has no current
        /// properties; an exception part-way leaves the members set so far in place.
        /// </summary>
        private Object GetStatus(IDevice iDevice)
        {
            dynamic DeploymentMachineOutput = new ExpandoObject();

            try
            {
                IDeploymentMachine iDeploymentMachine = iDevice as IDeploymentMachine;

                if (iDeploymentMachine != null)
                {
                    DeploymentMachineProperties deploymentMachineProperties = iDeploymentMachine.GetCurrentProperties();
                    if (deploymentMachineProperties != null)
                    {
                        // The device's UID is passed directly to the reference frame lookup, so N
                        // is empty when no frame matches.
                        DeploymentMachineOutput.N    = GetRFName(iDevice.UID);

                        short DeploymentMachineStatus = GetGatePoleStatusStatus(deploymentMachineProperties);
                        DeploymentMachineOutput.STAT = DeploymentMachineStatus;

                        bool gateInputStatus        = deploymentMachineProperties.GetInputStatus(DeploymentMachineInputs.DEPLOYMENT_MACHINE_GATE_INPUT);
                        // Convert.ToInt32 turns the flag into 1 for true and 0 for false.
                        DeploymentMachineOutput.PWR = Convert.ToInt32(gateInputStatus);

                        bool poleInputStatus        = deploymentMachineProperties.GetInputStatus(DeploymentMachineInputs.DEPLOYMENT_MACHINE_POLE_INPUT);
                        DeploymentMachineOutput.FLT = Convert.ToInt32(poleInputStatus);

                        DeploymentMachineOutput.TGO = FormatTimeString(iDeploymentMachine.LastGateOpenTime);
                        DeploymentMachineOutput.TGC = FormatTimeString(iDeploymentMachine.LastGateCloseTime);
                        DeploymentMachineOutput.TPD = FormatTimeString(iDeploymentMachine.LastPoleDownTime);
                        DeploymentMachineOutput.TPU = FormatTimeString(iDeploymentMachine.LastPoleUpTime);

                        // Math.Ceiling rounds any part second up, so a 2.1-second duration is
                        // reported as 3 and an exact zero stays 0.
                        DeploymentMachineOutput.DGO = (int)Math.Ceiling(iDeploymentMachine.LastGateOpenDuration.TotalSeconds);
                        DeploymentMachineOutput.DGC = (int)Math.Ceiling(iDeploymentMachine.LastGateCloseDuration.TotalSeconds);
                        DeploymentMachineOutput.DPD = (int)Math.Ceiling(iDeploymentMachine.LastPoleDownDuration.TotalSeconds);
                        DeploymentMachineOutput.DPU = (int)Math.Ceiling(iDeploymentMachine.LastPoleUpDuration.TotalSeconds);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return DeploymentMachineOutput;
        }

        /// <summary>
        /// Returns Undefined only when props is null or reading an input throws.
        /// </summary>
        private Int16 GetGatePoleStatusStatus(DeploymentMachineProperties props)
        {
            Int16 state = (Int16)DeploymentMachineGatePoleState.DeploymentMachineStateUndefined;

            try
            {
                if (props != null)
                {
                    bool gateOpenedInput = props.GetInputStatus(DeploymentMachineInputs.DEPLOYMENT_MACHINE_GATE_OPEN);
                    bool gateClosedInput = props.GetInputStatus(DeploymentMachineInputs.DEPLOYMENT_MACHINE_GATE_CLOSED);
                    bool poleUpInput = props.GetInputStatus(DeploymentMachineInputs.DEPLOYMENT_MACHINE_POLE_UP);
                    bool poleDownInput = props.GetInputStatus(DeploymentMachineInputs.DEPLOYMENT_MACHINE_POLE_DOWN);

                    // Pole down takes precedence over gate open, and gate closed is the fallback
                    // whenever neither is set. For example, with pole down and gate open both set,
                    // the result is PoleDown.
                    if (poleDownInput) state = (Int16)DeploymentMachineGatePoleState.DeploymentMachinePoleDown;
                    else if (gateOpenedInput) state = (Int16)DeploymentMachineGatePoleState.DeploymentMachineGateOpen;
                    else state = (Int16)DeploymentMachineGatePoleState.DeploymentMachineGateClosed;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return state;
        }

        private static string FormatTimeString(CommonTime ct)
        {
            string sData = string.Empty;

            try
            {
                // CommonTime.MinValue is treated as "never happened" and yields an empty string
                // instead of a formatted time.
                if (ct != CommonTime.MinValue)
                {
                    // The format gives day-month-year with a 24-hour clock.
                    sData = ct.ToString("dd-MM-yyyy HH:mm:ss");
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return sData;
        }

        /// <summary>
        /// Returns an empty string when no frame exists for the UID or the lookup throws; it
        /// dereferences m_iReferenceFrameManager, which the public GetStatus has already checked
        /// for null.
        /// </summary>
        private string GetRFName(UID.ReferenceFrameUID uid)
        {
            string rfName = string.Empty;

            try
            {
                IReferenceFrame iReferenceFrame = m_iReferenceFrameManager.GetReferenceFrame(uid);
                if (iReferenceFrame != null)
                {
                    rfName = iReferenceFrame.GetName();
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return rfName;
        }
    }
}
