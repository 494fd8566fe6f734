/*
 * Picks transmit power and receive gain settings by matching an operating range against static
 * tables, and converts raw power and gain numbers into device enums and GDT gain indices. The
 * table is chosen from device generation, transducer type and whether the device is Compatt based.
 * GetPowerAndGain and GetNanoPowerAndGain return the row whose range is nearest the requested one.
 * The list getters return default power sets or per-transducer lists from generation-keyed
 * dictionaries. The Convert methods map levels to Range_Power, Telemetry_Power, Gain_Levels or a
 * GDT index. All state is static readonly data created when the type loads, and some getters
 * return those shared lists themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Gain_Levels = Ixmebex.DeviceManager.TransceiverInterface.Gain_Levels;

namespace Ixmebex.DeviceManager.Interface
{
    /// <summary>
    /// Values determined from running the Matlab script Power_Gain_Lookup_Table_Calculator.m
    /// Note: Do not alter this class or the Matlab derived data without checking with the team.
    /// The script will need to be regenerated.
    /// </summary>
    public static class PowerAndGainLookupTable
    {
        #region 6G Tables

        /// <summary>
        /// Ascending HPT navigation powers. ConvertHptRangePowerLevelToEnum uses them as the five
        /// slots from UltraLow to Max when no real levels are given, and GetDefault6GPowerLevelList
        /// returns them reversed for transceivers.
        /// </summary>
        private static readonly List<int>   s__DefaultHptNavPowerlevels                = new List<int>() { 169, 178, 184, 190, 196 };
        /// <summary>
        /// Ascending telemetry thresholds that ConvertHptTelemetryPowerLevelToEnum uses when no
        /// real levels are given. Each value is the lower bound of one band from VeryLow to Max, so
        /// the list must stay in ascending order.
        /// </summary>
        private static readonly List<int>   s__DefaultHptTelemetryPowerlevels          = new List<int>() { 169, 178, 184, 187, 190 };

        /// <summary>
        /// Compatt defaults used by GetDefault6GPowerLevelList. Omni uses this list and every other
        /// non-transceiver type uses the directional one below.
        /// </summary>
        private static readonly List<int>   s__DefaultC6OmniPowerlevels                = new List<int>() { 166, 187, 190, 193, 196 };
        private static readonly List<int>   s__DefaultC6DirectionalPowerlevels         = new List<int>() { 169, 190,  196, 199, 202 };

        /// <summary>
        /// A single-entry list that GetDefaultWRTPowerLevelList returns as the shared instance.
        /// </summary>
        private static readonly List<int>   s__DefaultWRTOmniPowerlevels                = new List<int>() { 187 };
        /// <summary>
        /// Non-Compatt defaults, chosen by GetDefault6GPowerLevelList when bIsCompatt is false.
        /// </summary>
        private static readonly List<int>   s__DefaultWmtOmniPowerLevels                = new List<int>() { 166, 181,  187 };
        private static readonly List<int>   s__DefaultWmtDirectionlPowerLevels          = new List<int>() { 169, 187,  193 };

        /// <summary>
        /// Nano defaults, handed out by GetDefaultNanoPowerLevelList only as a reversed copy.
        /// </summary>
        private static readonly List<int>   s__DefaultNanoOmniPowerLevels              = new List<int>() { 169, 175, 184 };
        /// <summary>
        /// Per-generation dictionaries keyed by transducer type and read by GetLinearGains,
        /// GetNavigationPowers, GetTelemetrtyStartPowers and GetTelemetryPowers. Indexing one with
        /// a type that has no entry throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<TransducerType, List<int>>   s__6GLinearGains          = new Dictionary<TransducerType, List<int>>();
        private static readonly Dictionary<TransducerType, List<int>>   s__6GNavigationPowers     = new Dictionary<TransducerType, List<int>>();
        private static readonly Dictionary<TransducerType, List<int>>   s__6GStartPowers          = new Dictionary<TransducerType, List<int>>();
        private static readonly Dictionary<TransducerType, List<int>>   s__6GTelemetryPowers      = new Dictionary<TransducerType, List<int>>();
        /// <summary>
        /// The 5G counterparts of the dictionaries above. The getters use them for any generation
        /// other than Six.
        /// </summary>
        private static readonly Dictionary<TransducerType, List<int>>   s__5GNavigationPowers     = new Dictionary<TransducerType, List<int>>();
        private static readonly Dictionary<TransducerType, List<int>>   s__5GLinearGains          = new Dictionary<TransducerType, List<int>>();
        private static readonly Dictionary<TransducerType, List<int>>   s__5GStartPowers          = new Dictionary<TransducerType, List<int>>();
        private static readonly Dictionary<TransducerType, List<int>>   s__5GTelemetryPowers      = new Dictionary<TransducerType, List<int>>();
        /// <summary>
        /// Power and gain look up table for CompACT 6000 (CP6-002) in rev1.4.0
        /// </summary>
        private static readonly List<PowerAndGain> s__Compatt6OmniPowerAndGains = new List<PowerAndGain>()
        {
            new PowerAndGain(0,      187, 187, 187,  6),
            new PowerAndGain(25,     166, 166, 166,  6),
            new PowerAndGain(50,     166, 166, 166, 14),
            new PowerAndGain(100,    187, 187, 187, 6),
            new PowerAndGain(500,    187, 187, 187, 14),
            new PowerAndGain(1000,   187, 187, 187, 20),
            new PowerAndGain(2000,   190, 190, 190, 26),
            new PowerAndGain(3000,   193, 193, 190,  34),
            new PowerAndGain(4000,   196, 196, 190,  40),
            new PowerAndGain(5000,   196, 196, 190,  40),
            new PowerAndGain(6000,   196, 196, 190,  40)
        };

        /// <summary>
        /// Power and Gain look up table for CompACT 6000D (CP6-002D) in rev1.4.0
        /// </summary>
        private static readonly List<PowerAndGain> s__Compatt6DirectionalPowerAndGains = new List<PowerAndGain>()
        {
            new PowerAndGain(0,      190, 190, 190,  6),
            new PowerAndGain(25,     169, 169, 169,  6),
            new PowerAndGain(50,     169, 169, 169, 14),
            new PowerAndGain(100,    190, 190, 190,  0),
            new PowerAndGain(500,    190, 190, 190,  6),
            new PowerAndGain(1000,   190, 190, 190, 14),
            new PowerAndGain(2000,   190, 190, 190, 20),
            new PowerAndGain(3000,   196, 196, 196,  26),
            new PowerAndGain(4000,   196, 196, 196, 34),
            new PowerAndGain(5000,   199, 199, 196, 40),
            new PowerAndGain(6000,   202, 202, 196, 40),
            new PowerAndGain(7000,   202, 202, 196, 40)
        };


        /// <summary>
        /// The omni power and gain levels that will be selected for a given range.
        /// </summary>
        private static readonly List<PowerAndGain> s__LptOmniPowerAndGains = new List<PowerAndGain>()
            {
                    new PowerAndGain(0,      181, 181, 181, 14),
                    new PowerAndGain(25,     166, 166, 166, 6),
                    new PowerAndGain(50,     166, 166, 166, 14),
                    new PowerAndGain(100,    181, 181, 181, 6),
                    new PowerAndGain(500,    181, 181, 181, 14),
                    new PowerAndGain(1000,   181, 181, 181, 20),
                    new PowerAndGain(2000,   187, 187, 181, 26),
                    new PowerAndGain(3000,   187, 187, 181,  34),
                    new PowerAndGain(4000,   187, 187, 181,  40),
                    new PowerAndGain(5000,   187, 187, 181,  40),
                    new PowerAndGain(6000,   187, 187, 181,  40)
            };

        /// <summary>
        /// The directional tx power and gain levels that will be selected for a given range.
        /// </summary>
        private static readonly List<PowerAndGain> s__LptDirectionalPowerAndGains = new List<PowerAndGain>()
            {
                    new PowerAndGain(0,      187, 187, 187, 6),
                    new PowerAndGain(25,     169, 169, 169, 6),
                    new PowerAndGain(50,     169, 169, 169, 14),
                    new PowerAndGain(100,    187, 187, 187, 0),
                    new PowerAndGain(500,    187, 187, 187, 6),
                    new PowerAndGain(1000,   187, 187, 187, 14),
                    new PowerAndGain(2000,   187, 187, 187, 26),
                    new PowerAndGain(3000,   193, 193, 187, 26),
                    new PowerAndGain(4000,   193, 193, 187, 34),
                    new PowerAndGain(5000,   193, 193, 187, 40),
                    new PowerAndGain(6000,   193, 193, 187, 40),
                    new PowerAndGain(7000,   193, 193, 187, 40)
            };

        /// <summary>
        /// Power and gain table for Transceiver devices
        /// </summary>
        private static readonly List<PowerAndGain> s__HptTransceiverPowerAndGains = new List<PowerAndGain>()
        {
                    new PowerAndGain(0,      178, 178, 178, 20),
                    new PowerAndGain(25,     169, 169, 169, 20),
                    new PowerAndGain(50,     169, 169, 169, 26),
                       new PowerAndGain(100,    178, 178, 178,14),
                    new PowerAndGain(500,    178, 178, 178,26),
                    new PowerAndGain(1000,   184, 184, 184,34),
                    new PowerAndGain(2000,   184, 184, 184,40),
                    new PowerAndGain(3000,   190, 190, 187,46),
                    new PowerAndGain(4000,   196, 196,190,46),
                    new PowerAndGain(5000,   196, 196,190,54),
                    new PowerAndGain(6000,   196, 196,190,60),
                    new PowerAndGain(7000,   196, 196,190,64)
        };

        /// <summary>
        /// Nano power and gain levels that will be selected for a given range.
        /// </summary>
        private static readonly List<PowerAndGain> s__NanoOmniPowerAndGains = new List<PowerAndGain>()
            {
                    new PowerAndGain(0,      175, 175, 175, 20),
                    new PowerAndGain(25,     169, 169, 169, 6),
                    new PowerAndGain(50,     169, 169, 169, 14),
                    new PowerAndGain(100,    175, 175, 175, 6),
                    new PowerAndGain(500,    184, 175, 175, 14),
                    new PowerAndGain(1000,   184, 175, 175, 20),
            };
        #endregion 

        #region 5G Tables
        /// <summary>
        /// Power and gain tables for CompACT 4
        /// </summary>
        private static readonly List<PowerAndGain>  s__Compatt5DirectionalPowerAndGains = new List<PowerAndGain>()
        {
            new PowerAndGain(0,      5, 0, 0, 1),
            new PowerAndGain(25,     5, 0, 0, 1),
            new PowerAndGain(50,     5, 0, 0, 1),
            new PowerAndGain(100,    1, 0, 0, 2),
            new PowerAndGain(500,    1, 0, 0, 2),
            new PowerAndGain(1000,   1, 0, 0, 2),
            new PowerAndGain(2000,   2, 0, 0, 3),
            new PowerAndGain(3000,   2, 0, 0, 3),
            new PowerAndGain(4000,   3, 0, 0, 3),
            new PowerAndGain(5000,   3, 0, 0, 4),
            new PowerAndGain(6000,   4, 0, 0, 4)
        };

        /// <summary>
        /// The 5G tables hold small level numbers rather than the three-digit values of the 6G
        /// tables. They use the same nearest-range lookup, and rows are in ascending order of their
        /// first value.
        /// </summary>
        private static readonly List<PowerAndGain>  s__Compatt5OmniPowerAndGains = new List<PowerAndGain>()
        {
            new PowerAndGain(0,      5, 0, 0, 1),
            new PowerAndGain(25,     5, 0, 0, 1),
            new PowerAndGain(50,     5, 0, 0, 1),
            new PowerAndGain(100,    1, 0, 0, 1),
            new PowerAndGain(500,    1, 0, 0, 1),
            new PowerAndGain(1000,   1, 0, 0, 2),
            new PowerAndGain(2000,   2, 0, 0, 3),
            new PowerAndGain(3000,   3, 0, 0, 4),
            new PowerAndGain(4000,   4, 0, 0, 4),
            new PowerAndGain(5000,   4, 0, 0, 4),
            new PowerAndGain(6000,   4, 0, 0, 4)
        };

        /// <summary>
        /// Chosen only for generation Five with a Transceiver transducer. Its rows stop at 6000, so
        /// any range of 6000 or more selects the last row.
        /// </summary>
        private static readonly List<PowerAndGain>  s__GdtTransceiverDirectionalPowerAndGains = new List<PowerAndGain>()
        {
            new PowerAndGain(0,      0, 0, 1,  5),
            new PowerAndGain(25,     0, 0, 1,  5),
            new PowerAndGain(50,     0, 0, 1,  5),
            new PowerAndGain(100,    0, 0, 1,  1),
            new PowerAndGain(500,    0, 0, 1,  1),
            new PowerAndGain(1000,   0, 0, 1,  1),
            new PowerAndGain(2000,   1, 0, 1,  2),
            new PowerAndGain(3000,   2, 0, 2,  2),
            new PowerAndGain(4000,   2, 0, 2,  2),
            new PowerAndGain(5000,   2, 0, 2,  3),
            new PowerAndGain(6000,   3, 0, 3,  3)
        };

        #endregion

        /// <summary>
        /// Retrieve the power and gain levels from the table corresponding to the requested operational range.
        /// </summary>
        /// <param name="eDeviceGeneration"></param>
        /// <param name="eTransducerType"></param>
        /// <param name="dOperationalRange"></param>
        /// <param name="bIsCompattBased"></param>
        /// <returns>Closest power and gain to the operational range. See the class PowerAndGain for values.</returns>
        public static PowerAndGain  GetPowerAndGain(DeviceGeneration eDeviceGeneration, TransducerType eTransducerType, double dOperationalRange, bool bIsCompattBased = false)
        {
            // Stays null when no table matches the generation and transducer combination.
            PowerAndGain pagResult = null;
            // Starting from an empty list rather than null means an unmatched combination fails
            // the Count check below. The method then returns null instead of letting Aggregate
            // throw on an empty sequence.
            List<PowerAndGain> powerAndGains = new List<PowerAndGain>();

            // For generation Six, a Transceiver always uses the HPT table whatever bIsCompattBased
            // says. Only Omni and Directional continue to the Compatt or non-Compatt choice.
            if (eDeviceGeneration == DeviceGeneration.Six)
            {
                if (eTransducerType == TransducerType.Transceiver)
                {
                    powerAndGains =  s__HptTransceiverPowerAndGains;
                }
                else
                {
                    if (bIsCompattBased)
                    {
                        // A transducer type other than Omni or Directional leaves the empty list
                        // in place, so the result is null.
                        switch (eTransducerType)
                        {
                            case TransducerType.Omni:
                                powerAndGains = s__Compatt6OmniPowerAndGains;
                                break;
                            case TransducerType.Directional:
                                powerAndGains = s__Compatt6DirectionalPowerAndGains;
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        switch (eTransducerType)
                        {
                            case TransducerType.Omni:
                                powerAndGains = s__LptOmniPowerAndGains;
                                break;
                            case TransducerType.Directional:
                                powerAndGains = s__LptDirectionalPowerAndGains;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            else if (eDeviceGeneration == DeviceGeneration.Five)
            {

                // Generation Five ignores bIsCompattBased, and each transducer type maps to
                // exactly one 5G table.
                switch (eTransducerType)
                {
                    case TransducerType.Omni:
                        powerAndGains = s__Compatt5OmniPowerAndGains;
                        break;
                    case TransducerType.Directional:
                        powerAndGains = s__Compatt5DirectionalPowerAndGains;
                        break;
                    case TransducerType.Transceiver:
                        powerAndGains = s__GdtTransceiverDirectionalPowerAndGains;
                        break;
                    default:
                        break;
                }
            }

            if (powerAndGains != null && powerAndGains.Count > 0)
            {
                // The cast truncates toward zero, so 74.9 becomes 74. Against rows 50 and 100 that
                // gives distances 24 and 26, and the 50 row wins.
                int nOperationalRange = (int)dOperationalRange;

                // Aggregate keeps x only when it is strictly closer, so a tie goes to the later
                // row. At range 75, rows 50 and 100 are both 25 away and the 100 row is returned.
                // At range 10, the 0 row (distance 10) beats the 25 row (distance 15). A negative
                // range returns the 0 row, and a range past the table returns the last row. The
                // result is the table's own instance, not a copy.
                pagResult = powerAndGains.Aggregate((x, y) => Math.Abs(x.OperationalRange - nOperationalRange) < Math.Abs(y.OperationalRange - nOperationalRange) ? x : y);
            }

            return pagResult;
        }

        /// <summary>
        /// Retrieve the power and gain levels from the table corresponding to the requested operational range for Nanos.
        /// </summary>
        /// <param name="dOperationalRange"></param>
        /// <returns>Closest power and gain to the operational range. See the class PowerAndGain for values.</returns>
        public static PowerAndGain GetNanoPowerAndGain(double dOperationalRange)
        {
            PowerAndGain pagResult = null;
            // The new list is replaced at once. Only the Nano table is ever searched, so the
            // result is never null.
            List<PowerAndGain> powerAndGains = new List<PowerAndGain>();

            powerAndGains = s__NanoOmniPowerAndGains;

            if (powerAndGains != null)
            {
                int nOperationalRange = (int)dOperationalRange;

                // Same nearest-row rule with ties going to the later row. A range of 300 is 200
                // from both 100 and 500, so the 500 row is returned. Anything from 1000 upward
                // returns the 1000 row.
                pagResult = powerAndGains.Aggregate((x, y) => Math.Abs(x.OperationalRange - nOperationalRange) < Math.Abs(y.OperationalRange - nOperationalRange) ? x : y);
            }

            return pagResult;
        }
        #region Get List Methods

        /// <summary>
        /// Returns a list of powers that can be used for negotiation on a given platform and for a specified transducer type
        /// </summary>
        /// <param name="eDeviceGeneration">The device type being used.</param>
        /// <param name="eTransducerType">The tranducer type being used.</param>
        /// <returns>A list of powers that can be used during negotiation for the given transducer type. The contents will depend upon the hardware/software being used.</returns>
        public static List<int> GetNavigationPowers(DeviceGeneration eDeviceGeneration = DeviceGeneration.Six, TransducerType eTransducerType = TransducerType.Omni)
        {
            // Any generation other than Six reads the 5G dictionary. The caller receives the
            // stored list itself, so changes made through it affect later calls.
            return eDeviceGeneration == DeviceGeneration.Six ? s__6GNavigationPowers[eTransducerType]: s__5GNavigationPowers[eTransducerType];
        }

        /// <summary>
        /// Returns a list of start powers for the legacy telemetry message.
        /// </summary>
        /// <param name="eDeviceGeneration"></param>
        /// <param name="eTransducerType"></param>
        /// <returns></returns>
        public static List<int> GetTelemetrtyStartPowers(DeviceGeneration eDeviceGeneration = DeviceGeneration.Six, TransducerType eTransducerType = TransducerType.Omni)
        {
            // Same generation split and shared-list return as GetNavigationPowers, reading the
            // start-power dictionaries.
            return eDeviceGeneration == DeviceGeneration.Six ? s__6GStartPowers[eTransducerType]: s__5GStartPowers[eTransducerType];
        }

        /// <summary>
        /// Returns a list of powers that can be used for telemetry purposes on a given platform and for a specified transducer type
        /// </summary>
        /// <param name="eDeviceGeneration">The device type being used.</param>
        /// <param name="eTransducerType">The tranducer type being used.</param>
        /// <returns>A list of powers that can be used for telemetry for the given transducer type. The contents will depend upon the hardware/software being used.</returns>
        public static List<int> GetTelemetryPowers(DeviceGeneration eDeviceGeneration = DeviceGeneration.Six, TransducerType eTransducerType = TransducerType.Omni)
        {
            // Same generation split and shared-list return, reading the telemetry-power
            // dictionaries.
            return eDeviceGeneration == DeviceGeneration.Six ? s__6GTelemetryPowers[eTransducerType]: s__5GTelemetryPowers[eTransducerType];
        }

        /// <summary>
        /// Returns a list of linear gains that can be expected on a given platform and for a specified transducer type
        /// </summary>
        /// <param name="eDeviceGeneration">The device type being used.</param>
        /// <param name="eTransducerType">The tranducer type being used.</param>
        /// <returns>A list of linear gains for the given transducer type. The contents will depend upon the hardware/software being used.</returns>
        public static List<int> GetLinearGains(DeviceGeneration eDeviceGeneration = DeviceGeneration.Six, TransducerType eTransducerType = TransducerType.Omni)
        {
            // Same generation split and shared-list return, reading the linear-gain dictionaries.
            return eDeviceGeneration == DeviceGeneration.Six ? s__6GLinearGains[eTransducerType]: s__5GLinearGains[eTransducerType];
        }

        /// <summary>
        /// Returns a list of default power levels list.
        /// </summary>
        /// <returns>List of default power levels.</returns>
        public static List<int> GetDefaultWRTPowerLevelList()
        {
            // Returns the static list itself rather than a copy, so a caller that changes it
            // changes it for every later caller.
            return s__DefaultWRTOmniPowerlevels;
        }
        
        /// <summary>
        /// Returns a list of default power levels list for Nanos.
        /// </summary>
        /// <returns>List of default power levels.</returns>
        public static List<int> GetDefaultNanoPowerLevelList()
        {
            // Copies before reversing so the static ascending list is left untouched. The caller
            // gets 184, 175, 169.
            var defaultPowerLevels = new List<int>(s__DefaultNanoOmniPowerLevels);
            defaultPowerLevels.Reverse();
            return defaultPowerLevels;
        }

        /// <summary>
        /// Builds a new list from one default set and returns it highest first. For example, Omni
        /// with bIsCompatt gives 196, 193, 190, 187, 166. Any type other than Transceiver or Omni
        /// is treated as directional.
        /// </summary>
        public static List<int> GetDefault6GPowerLevelList(TransducerType eTransducerType, bool bIsCompatt = true)
        {
            List<int> defaultPowerLevels = new List<int>();

            // A Transceiver always gets the HPT navigation defaults and ignores bIsCompatt.
            if (eTransducerType == TransducerType.Transceiver)
                defaultPowerLevels.AddRange(s__DefaultHptNavPowerlevels);
            else
            {
                if (bIsCompatt)
                {
                    defaultPowerLevels.AddRange(eTransducerType == TransducerType.Omni ? s__DefaultC6OmniPowerlevels : s__DefaultC6DirectionalPowerlevels);
                
                }
                else
                {
                    defaultPowerLevels.AddRange(eTransducerType == TransducerType.Omni ? s__DefaultWmtOmniPowerLevels : s__DefaultWmtDirectionlPowerLevels);
                }
            }
            // Reversing the copy puts the highest power first without changing the static source
            // list.
            defaultPowerLevels.Reverse();

			return defaultPowerLevels;
        }

        #endregion

        #region Convert Methods

        /// <summary>
        /// Converts a given power level to a Range_Power enum
        /// </summary>
        /// <param name="nPowerLevel">The power level. This is provided in the units of the tranducer being used. E.g. Wmt has different units to Compatts.</param>
        /// <param name="realTransceiverPowerLevel">Provide the real power level for the given transceiver.</param>
        /// <returns>The given power level described as an enumeration.</returns>
        public static Range_Power ConvertMRTRangePowerLevelToEnum(int nPowerLevel, List<int> realTransceiverPowerLevel = null)
        {
            Range_Power eRangePower = Range_Power.High; // had this set to unknown but the device will not accept it so set to high by default.

            // Only 184 and 175 are recognised. Every other value, including those next to them,
            // keeps the High default.
            if (nPowerLevel == 184)
                eRangePower = Range_Power.High;
            else if (nPowerLevel == 175)
                eRangePower = Range_Power.Low;

            return eRangePower;
        }

        /// <summary>
        /// Maps a power to one of five Range_Power slots by exact match. With a real list, the
        /// input is first snapped to the nearest real level. Without a list, it must equal one of
        /// the HPT defaults exactly, so 184 gives Medium but 185 stays at the High default.
        /// </summary>
        public static Range_Power ConvertHptRangePowerLevelToEnum(int nPowerLevel, List<int> realTransceiverPowerLevel = null)
        {
            Range_Power eRangePower = Range_Power.High;

            // Slot i of this array maps to the i-th Range_Power value from UltraLow to Max in the
            // checks below.
            int[] defaultRange_PowerLevel = new int[5];

            for (int i = 0; i < 5; i++)
            {
                if (realTransceiverPowerLevel == null)
                    defaultRange_PowerLevel[i] = s__DefaultHptNavPowerlevels[i];
                else
                    defaultRange_PowerLevel[i] = realTransceiverPowerLevel.Count > i ? realTransceiverPowerLevel[i] : -2; // -2 is used because the order of the power levels has been reversed, so that 5:Max has a powerlevel of 1.
            }

            if (realTransceiverPowerLevel != null)
            {
                // nClosestPowerLevel holds the smallest distance found so far, and
                // nClosestPowerIndex holds the list value at that distance. The strict less-than
                // keeps the first of two equally close entries.
                int nClosestPowerLevel = Int32.MaxValue;
                int nClosestPowerIndex = -1;

                for (int i = 0; i < realTransceiverPowerLevel.Count; i++)
                {
                    int   nDifference =Math.Abs((nPowerLevel - realTransceiverPowerLevel[i]));
                    if (nDifference < nClosestPowerLevel)
                    {
                        nClosestPowerLevel = nDifference;
                        nClosestPowerIndex = realTransceiverPowerLevel[i];
                    }
                }

                // The input is replaced by the nearest real level. With {169, 178, 184, 190, 196},
                // an input of 180 snaps to 178 and matches slot 1, giving Low. An empty list
                // leaves -1, which matches no slot, so the result is High.
                nPowerLevel = nClosestPowerIndex;
            }

            // Slots are tested in order from UltraLow to Max, and the first equal slot wins. A
            // value that matches none falls back to High.
            if(nPowerLevel == defaultRange_PowerLevel[0])
                eRangePower = Range_Power.UltraLow;
            else if (nPowerLevel == defaultRange_PowerLevel[1])
                eRangePower = Range_Power.Low;
            else if (nPowerLevel == defaultRange_PowerLevel[2])
                eRangePower = Range_Power.Medium;
            else if (nPowerLevel == defaultRange_PowerLevel[3])
                eRangePower = Range_Power.High;
            else if (nPowerLevel == defaultRange_PowerLevel[4])
                eRangePower = Range_Power.Max;

            return eRangePower;
        }

        public static Telemetry_Power ConvertHptTelemetryPowerLevelToEnum(int nPowerLevel, List<int> realTransceiverPowerLevel = null)
        {
            Telemetry_Power eTelemetryPower = Telemetry_Power.High;

            // A non-null list must hold at least five entries, or these index reads throw
            // ArgumentOutOfRangeException. Entries 0 to 4 become the lower bounds of VeryLow to
            // Max.
            int nVeryLowLevel   = realTransceiverPowerLevel == null ? s__DefaultHptTelemetryPowerlevels[0] : realTransceiverPowerLevel[0];
            int nLowLevel       = realTransceiverPowerLevel == null ? s__DefaultHptTelemetryPowerlevels[1] : realTransceiverPowerLevel[1];
            int nMedLevel       = realTransceiverPowerLevel == null ? s__DefaultHptTelemetryPowerlevels[2] : realTransceiverPowerLevel[2];
            int nHighLevel      = realTransceiverPowerLevel == null ? s__DefaultHptTelemetryPowerlevels[3] : realTransceiverPowerLevel[3];
            int nMaxLevel       = realTransceiverPowerLevel == null ? s__DefaultHptTelemetryPowerlevels[4] : realTransceiverPowerLevel[4];

            // The input is snapped to the nearest real level in the same way as the range
            // conversion, and the first entry wins a tie.
            if (realTransceiverPowerLevel != null)
            {
                int nClosestPowerLevel = Int32.MaxValue;
                int nClosestPowerIndex = -1;

                for (int i = 0; i < realTransceiverPowerLevel.Count; i++)
                {
                    int nDifference = Math.Abs((nPowerLevel - realTransceiverPowerLevel[i]));
                    if (nDifference < nClosestPowerLevel)
                    {
                        nClosestPowerLevel = nDifference;
                        nClosestPowerIndex = realTransceiverPowerLevel[i];
                    }
                }

                nPowerLevel = nClosestPowerIndex;
            }

            // The bands are half-open and assume ascending bounds. With the defaults 169, 178,
            // 184, 187 and 190, an input of 185 falls in [184, 187) and gives Med, and 195 gives
            // Max. A value below the first bound matches no band and keeps the High default.
            if (nPowerLevel >= nVeryLowLevel && nPowerLevel < nLowLevel)
                eTelemetryPower = Telemetry_Power.VeryLow;
            else if (nPowerLevel >= nLowLevel && nPowerLevel < nMedLevel)
                eTelemetryPower = Telemetry_Power.Low;
            else if (nPowerLevel >= nMedLevel && nPowerLevel < nHighLevel)
                eTelemetryPower = Telemetry_Power.Med;
            else if (nPowerLevel >= nHighLevel && nPowerLevel < nMaxLevel)
                eTelemetryPower = Telemetry_Power.High;
            else if (nPowerLevel >= nMaxLevel)
                eTelemetryPower = Telemetry_Power.Max;

            return eTelemetryPower;
        }
        /// <summary>
        /// Converts a given Range_Power enum into its corresponding Telemetry_Power equivalent
        /// </summary>
        /// <param name="aRangePower">The range power enumeration corresponding to current range transducer selection.</param>
        /// <returns></returns>
        public static Telemetry_Power ConvertRangePowerEnumToTelemetryPowerEnum(Range_Power aRangePower)
        {
            // This is a one-to-one mapping, with UltraLow becoming VeryLow. Unknown, and any value
            // without a case, reaches the Unknown return below.
            switch (aRangePower)
            {
                case Range_Power.Unknown:
                    break;
                case Range_Power.UltraLow:
                    return Telemetry_Power.VeryLow;
                case Range_Power.Low:
                    return Telemetry_Power.Low;
                case Range_Power.Medium:
                    return Telemetry_Power.Med;
                case Range_Power.High:
                    return Telemetry_Power.High;
                case Range_Power.Max:
                    return Telemetry_Power.Max;
            }
            return Telemetry_Power.Unknown;
        }

        /// <summary>
        /// Gains up to 6, including zero and negatives, always map to UltraLow whatever
        /// ProductSettings.SupportsEngineering says. Larger gains use the shared banding in
        /// GetGainEnumFromInt.
        /// </summary>
        public static Ixmebex.DeviceManager.TransceiverInterface.Gain_Levels GetNanoGainEnumFromInt(int nLinearGain)
        {
            Ixmebex.DeviceManager.TransceiverInterface.Gain_Levels eLinearGain;

            if (nLinearGain <= 6)   // this value is too low for a fibre interface link/direct between transceiver and control box, so set it lower.
            {
                eLinearGain = Ixmebex.DeviceManager.TransceiverInterface.Gain_Levels.UltraLow; 
            }
            else
            {
                eLinearGain = GetGainEnumFromInt(nLinearGain);
            }
            return eLinearGain;
        }
        /// <summary>
        /// Converts a given gain to relative Gain_Levels enum
        /// </summary>
        /// <param name="nLinearGain"></param>
        /// <returns></returns>
        public static Gain_Levels GetGainEnumFromInt(int nLinearGain)
        {
            // The bands cover every int, so Unknown is never returned. The bands are 6 and below,
            // 7 to 14 for Low, 15 to 26 for Medium, 27 to 34 for High, and above 34 for Max. For
            // example, 20 gives Medium and 40 gives Max.
            Gain_Levels eLinearGain = Gain_Levels.Unknown;
            // As far as the devices are concerned they do not understand 8dB and 12dB.

            if(nLinearGain <= 6)
            {
                // For gains of 6 or less, UltraLow is returned only when
                // ProductSettings.SupportsEngineering is true. Otherwise the value is raised to
                // Low, the same result as for 7 to 14.
                if(ProductSettings.SupportsEngineering)
                {  
                    eLinearGain = Gain_Levels.UltraLow;
                }
                else
                {
                    eLinearGain = Gain_Levels.Low;
                }
            }
            else if(nLinearGain > 6 && nLinearGain <= 14)
            {
                eLinearGain = Gain_Levels.Low;
            }
            else if(nLinearGain > 14 && nLinearGain <= 26)
            {
                eLinearGain = Gain_Levels.Medium;
            }
            else if(nLinearGain > 26 && nLinearGain <= 34)
            {
                eLinearGain = Gain_Levels.High;
            }
            else if(nLinearGain > 34)
            {
                eLinearGain = Gain_Levels.Max;
            }

            return eLinearGain;
        }

        /// <summary>
        /// Converts a given gain (G) to its relative GAIN_DEF defined in GDT.h
        /// Note: This is what is used to set the GDT Gain for both beacon and transceiver.
        /// </summary>
        /// <param name="nGain"></param>
        /// <returns></returns>
        public static int ConvertGDTGainToIndex(int nGain)
        {
            // Only 20, 30, 40 and 50 are recognised, mapping to 0 to 3. Any other gain also
            // returns 0, the same result as 20.
            int nIndex = 0;

            if (nGain == 20)
            {
                nIndex = 0;
            }
            else if (nGain == 30)
            {
                nIndex = 1;
            }
            else if (nGain == 40)
            {
                nIndex = 2;
            }
            else if (nGain == 50)
            {
                nIndex = 3;
            }

            return nIndex;
        }
        /// <summary>
        /// Converts a given GAIN_DEF enum (defined in GDT.h) to its relative gain value (G).
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public static int ConvertGDTIndexToGain(int nIndex)
        {
            // Indices 0 and 5 both give 20, and 1 to 3 give 30, 40 and 50. Any other index gives
            // 0. Because of this, index 5 converted to a gain and back comes out as 0.
            int nGain = 0;

            if (nIndex == 0 || nIndex == 5)
            {
                nGain = 20;
            }
            else if (nIndex == 1)
            {
                nGain = 30;
            }
            else if (nIndex == 2)
            {
                nGain = 40;
            }
            else if (nIndex == 3)
            {
                nGain = 50;
            }

            return nGain;
        }

        #endregion
    }
}
