/*
 * One Modbus RTU request to the deployment machine's PLC. The request frame is the slave address,
 * the function code, the start address and either the item count (reads) or the value (single
 * writes), each 16 bits high byte first, closed by the CRC-16 (polynomial 0xA001, seed 0xFFFF) low
 * byte first. Execute sends it through the machine's TransmitReceive and checks the reply: right
 * slave and function, no exception flag, valid CRC. A read of input status stores the returned
 * bits (first input in bit 0) as the machine's input word; a register write that the PLC echoes
 * back stores the written value as its output word.
 */
using Ixmebex.Communication;
using Ixmebex.DeviceManager.DeploymentMachineInterface;
using Ixmebex.DeviceManager.TransceiverInterface;

namespace Devices
{
    public class Modbus_Command : Command
    {
        private readonly IDeploymentMachine m_iDeploymentMachine;
        private readonly ModbusFunctionCode m_eFunctionCode;
        private readonly byte m_nSlaveAddress;
        private readonly ushort m_nStartAddress;
        private readonly ushort m_nQuantity;
        private readonly ushort m_nValue;

        public Modbus_Command(IDeploymentMachine iDeploymentMachine, ModbusFunctionCode eFunctionCode, byte nSlaveAddress,
                              ushort nStartAddress, ushort nQuantity, ushort nValue)
        {
            m_iDeploymentMachine = iDeploymentMachine;
            m_eFunctionCode = eFunctionCode;
            m_nSlaveAddress = nSlaveAddress;
            m_nStartAddress = nStartAddress;
            m_nQuantity = nQuantity;
            m_nValue = nValue;
        }

        public override bool Execute()
        {
            if (m_bCancelled || m_iDeploymentMachine == null)
            {
                return false;
            }

            bool bWrite = m_eFunctionCode == ModbusFunctionCode.WriteSingleCoil || m_eFunctionCode == ModbusFunctionCode.WriteSingleRegister;
            ushort nField = bWrite ? m_nValue : m_nQuantity;
            byte[] request = AppendCrc(new byte[] { m_nSlaveAddress, (byte)m_eFunctionCode,
                                                    (byte)(m_nStartAddress >> 8), (byte)m_nStartAddress,
                                                    (byte)(nField >> 8), (byte)nField, 0, 0 });

            DataBuffer reply;
            m_iDeploymentMachine.TransmitReceive(request, out reply);
            byte[] data = reply?.GetDataAsArray();
            if (data == null || data.Length < 5)
            {
                SetlastError("No reply from PLC");
                return false;
            }

            if (data[0] != m_nSlaveAddress || (data[1] & 0x7F) != (byte)m_eFunctionCode || !IsCrcValid(data))
            {
                SetlastError("Invalid reply from PLC");
                return false;
            }

            if ((data[1] & 0x80) != 0)
            {
                SetlastError(string.Format("PLC exception {0}", data[2]));
                return false;
            }

            if (m_eFunctionCode == ModbusFunctionCode.ReadInputStatus)
            {
                int nByteCount = data[2];
                ushort nInputs = 0;
                for (int i = 0; i < nByteCount && i < 2 && 3 + i < data.Length - 2; i++)
                {
                    nInputs |= (ushort)(data[3 + i] << (8 * i));
                }
                m_iDeploymentMachine.GetCurrentProperties().Inputs = nInputs;
            }
            else if (m_eFunctionCode == ModbusFunctionCode.WriteSingleRegister)
            {
                for (int i = 0; i < 6; i++)
                {
                    if (data.Length < 8 || data[i] != request[i])
                    {
                        SetlastError("PLC did not confirm the write");
                        return false;
                    }
                }
                m_iDeploymentMachine.GetCurrentProperties().Outputs = m_nValue;
            }

            return true;
        }

        private static ushort Crc16(byte[] data, int nLength)
        {
            ushort nCrc = 0xFFFF;
            for (int i = 0; i < nLength; i++)
            {
                nCrc ^= data[i];
                for (int nBit = 0; nBit < 8; nBit++)
                {
                    nCrc = (nCrc & 1) != 0 ? (ushort)((nCrc >> 1) ^ 0xA001) : (ushort)(nCrc >> 1);
                }
            }
            return nCrc;
        }

        private static byte[] AppendCrc(byte[] frame)
        {
            ushort nCrc = Crc16(frame, frame.Length - 2);
            frame[frame.Length - 2] = (byte)nCrc;
            frame[frame.Length - 1] = (byte)(nCrc >> 8);
            return frame;
        }

        private static bool IsCrcValid(byte[] frame)
        {
            ushort nCrc = Crc16(frame, frame.Length - 2);
            return frame[frame.Length - 2] == (byte)nCrc && frame[frame.Length - 1] == (byte)(nCrc >> 8);
        }
    }
}
