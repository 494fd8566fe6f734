/*
 * Builds the symbolic observation models for the positioning filter and hands out copies of them
 * by observation type. The constructor declares one symbol per state or calibration slot and
 * composes vessel, beacon and remote positions from those symbols. It then turns range, direction,
 * position and heading expressions into compiled equations with partial derivatives, either
 * through AddUsblEquation or through the same three calls written inline. Every equation is stored
 * in _equations before the constructor returns, and each type is registered exactly once.
 */
using System.Collections.Generic;
using MathExpr;

namespace Ixmebex.Filters
{
    public class ObservationEquationTemplates
    {
        public ObservationEquationTemplates()
        {
            // A symbol's index is its slot in ObservationEquation2.Arguments, which holds 45
            // values, so indices run from 0 to 44.
            SymbolNode vesselX = new SymbolNode("vesselX", 0);
            SymbolNode vesselY = new SymbolNode("vesselY", 1);
            SymbolNode vesselZ = new SymbolNode("vesselZ", 2);
            SymbolNode vesselHeading = new SymbolNode("vesselHeading", 3);
            SymbolNode beaconX = new SymbolNode("beaconX", 4);
            SymbolNode beaconY = new SymbolNode("beaconY", 5);
            SymbolNode beaconZ = new SymbolNode("beaconZ", 6);
            SymbolNode beaconHeading = new SymbolNode("beaconHeading", 7);
            SymbolNode remoteVelocityX = new SymbolNode("remoteVelocityX", 8);
            SymbolNode remoteVelocityY = new SymbolNode("remoteVelocityY", 9);
            SymbolNode remoteVelocityZ = new SymbolNode("remoteVelocityZ", 10);
            SymbolNode vesselVelocityX = new SymbolNode("vesselVelocityX", 11);
            SymbolNode vesselVelocityY = new SymbolNode("vesselVelocityY", 12);
            SymbolNode vesselVelocityZ = new SymbolNode("vesselVelocityZ", 13);
            SymbolNode beaconVelocityX = new SymbolNode("beaconVelocityX", 14);
            SymbolNode beaconVelocityY = new SymbolNode("beaconVelocityY", 15);
            SymbolNode beaconVelocityZ = new SymbolNode("beaconVelocityZ", 16);
            // The remote symbols have their own slots 17 to 20, apart from the beacon slots 4 to 7.
            SymbolNode remoteX = new SymbolNode("remoteX", 17);
            SymbolNode remoteY = new SymbolNode("remoteY", 18);
            SymbolNode remoteZ = new SymbolNode("remoteZ", 19);
            SymbolNode remoteHeading = new SymbolNode("remoteHeading", 20);
            SymbolNode leverArmErrorX = new SymbolNode("leverArmErrorX", 21);
            SymbolNode leverArmErrorY = new SymbolNode("leverArmErrorY", 22);
            SymbolNode leverArmErrorZ = new SymbolNode("leverArmErrorZ", 23);
            SymbolNode dt1 = new SymbolNode("dt1", 24);
            SymbolNode dt2 = new SymbolNode("dt2", 25);
            SymbolNode dt3 = new SymbolNode("dt3", 26);
            SymbolNode dt4 = new SymbolNode("dt4", 27);
            SymbolNode remoteOffsetX = new SymbolNode("remoteOffsetX", 28);
            SymbolNode remoteOffsetY = new SymbolNode("remoteOffsetY", 29);
            SymbolNode remoteOffsetZ = new SymbolNode("remoteOffsetZ", 30);
            SymbolNode receiveOffsetX = new SymbolNode("receiveOffsetX", 31);
            SymbolNode receiveOffsetY = new SymbolNode("receiveOffsetY", 32);
            SymbolNode receiveOffsetZ = new SymbolNode("receiveOffsetZ", 33);
            SymbolNode transducerOffsetX = new SymbolNode("transducerOffsetX", 34);
            SymbolNode transducerOffsetY = new SymbolNode("transducerOffsetY", 35);
            SymbolNode transducerOffsetZ = new SymbolNode("transducerOffsetZ", 36);
            SymbolNode beaconOffsetX = new SymbolNode("beaconOffsetX", 37);
            SymbolNode beaconOffsetY = new SymbolNode("beaconOffsetY", 38);
            SymbolNode beaconOffsetZ = new SymbolNode("beaconOffsetZ", 39);
            SymbolNode soundVelocity1 = new SymbolNode("soundVelocity1", 40);
            SymbolNode soundVelocity2 = new SymbolNode("soundVelocity2", 41);
            SymbolNode positionOffsetX = new SymbolNode("positionOffsetX", 42);
            SymbolNode positionOffsetY = new SymbolNode("positionOffsetY", 43);
            SymbolNode positionOffsetZ = new SymbolNode("positionOffsetZ", 44);

            #region Vessel to beacon geometry

            // Rotates the body offset plus lever-arm error by vessel heading, then steps back by
            // vesselVelocity times (dt1 + dt3). With heading 0, an offset of (2, 1) adds 2 east
            // and 1 north; with heading π/2, cos is 0 and sin is 1, so it adds -1 east and 2
            // north.
            Node transducerPosE = vesselX + (transducerOffsetX + leverArmErrorX) * Node.Cos(vesselHeading)
                - (transducerOffsetY + leverArmErrorY) * Node.Sin(vesselHeading)
                - vesselVelocityX * (dt1 + dt3);
            Node transducerPosN = vesselY + (transducerOffsetX + leverArmErrorX) * Node.Sin(vesselHeading)
                + (transducerOffsetY + leverArmErrorY) * Node.Cos(vesselHeading)
                - vesselVelocityY * (dt1 + dt3);
            Node transducerPosZ = vesselZ + transducerOffsetZ + leverArmErrorZ - vesselVelocityZ * (dt1 + dt3);

            // The beacon point uses the same rotation with beacon heading, has no lever-arm error
            // term and steps back only by dt1.
            Node beaconPosE = beaconX + beaconOffsetX * Node.Cos(beaconHeading) - beaconOffsetY * Node.Sin(beaconHeading) - beaconVelocityX * dt1;
            Node beaconPosN = beaconY + beaconOffsetX * Node.Sin(beaconHeading) + beaconOffsetY * Node.Cos(beaconHeading) - beaconVelocityY * dt1;
            Node beaconPosZ = beaconZ + beaconOffsetZ - beaconVelocityZ * dt1;

            // These differences run from beacon to transducer, and the direction models below use
            // them with that sign.
            Node dE = transducerPosE - beaconPosE;
            Node dN = transducerPosN - beaconPosN;
            Node dZ = transducerPosZ - beaconPosZ;
            // Euclidean distance, so dE 3, dN 4 and dZ 12 give 13; a zero range would make every
            // direction ratio below divide by zero.
            Node beaconRange = Node.Sqrt((dE ^ (Node)2.0) + (dN ^ (Node)2.0) + (dZ ^ (Node)2.0));

            #endregion

            #region Remote to vessel geometry

            // The remote point steps back by dt1 + dt3 + dt4 + dt2, while the vessel receiver
            // below steps back by dt1 + dt3 + dt4, so each end of this leg is placed at its own
            // earlier instant.
            Node remotePosE = remoteX + remoteOffsetX * Node.Cos(remoteHeading) - remoteOffsetY * Node.Sin(remoteHeading)
                - remoteVelocityX * (dt1 + dt3 + dt4 + dt2);
            Node remotePosN = remoteY + remoteOffsetX * Node.Sin(remoteHeading) + remoteOffsetY * Node.Cos(remoteHeading)
                - remoteVelocityY * (dt1 + dt3 + dt4 + dt2);
            Node remotePosZ = remoteZ + remoteOffsetZ - remoteVelocityZ * (dt1 + dt3 + dt4 + dt2);

            Node receivePosE = vesselX + (receiveOffsetX + leverArmErrorX) * Node.Cos(vesselHeading)
                - (receiveOffsetY + leverArmErrorY) * Node.Sin(vesselHeading)
                - vesselVelocityX * (dt1 + dt3 + dt4);
            Node receivePosN = vesselY + (receiveOffsetX + leverArmErrorX) * Node.Sin(vesselHeading)
                + (receiveOffsetY + leverArmErrorY) * Node.Cos(vesselHeading)
                - vesselVelocityY * (dt1 + dt3 + dt4);
            Node receivePosZ = vesselZ + receiveOffsetZ + leverArmErrorZ - vesselVelocityZ * (dt1 + dt3 + dt4);

            // These run from the vessel receiver to the remote, the opposite order to dE, dN and
            // dZ above.
            Node remoteDE = remotePosE - receivePosE;
            Node remoteDN = remotePosN - receivePosN;
            Node remoteDZ = remotePosZ - receivePosZ;
            Node remoteRange = Node.Sqrt((remoteDE ^ (Node)2.0) + (remoteDN ^ (Node)2.0) + (remoteDZ ^ (Node)2.0));

            #endregion

            #region Ranging models

            // Travel time is each leg divided by its own sound velocity, plus dt4. A remote leg of
            // 300 at 1500 and a beacon leg of 1500 at 1500 give 0.2 + 1 + dt4.
            ObservationEquation2 threeNodeRanging = new ObservationEquation2(remoteRange / soundVelocity1 + beaconRange / soundVelocity2 + dt4);
            // Each symbol listed must occur in the expression, or AddDerivatives throws. Each may
            // appear only once, because derivatives are keyed by symbol index.
            threeNodeRanging.AddDerivatives(
                vesselX, vesselY, vesselZ, vesselHeading,
                beaconX, beaconY, beaconZ, beaconHeading,
                remoteX, remoteY, remoteZ, remoteHeading,
                leverArmErrorX, leverArmErrorY, leverArmErrorZ,
                remoteVelocityX, remoteVelocityY, remoteVelocityZ,
                vesselVelocityX, vesselVelocityY, vesselVelocityZ,
                beaconVelocityX, beaconVelocityY, beaconVelocityZ);
            threeNodeRanging.AddConstants(
                remoteOffsetX, remoteOffsetY, remoteOffsetZ,
                receiveOffsetX, receiveOffsetY, receiveOffsetZ,
                transducerOffsetX, transducerOffsetY, transducerOffsetZ,
                beaconOffsetX, beaconOffsetY, beaconOffsetZ,
                soundVelocity1, soundVelocity2,
                dt1, dt2, dt3, dt4);
            threeNodeRanging.CheckValidity();
            _equations.Add(ObservationEquationTypes.THREE_NODE_RANGE, threeNodeRanging);

            // The two-node range and every vessel-to-beacon direction model share this list
            // because they share one geometry; remote velocity is left out because it does not
            // occur in beaconRange.
            SymbolNode[] usblDerivatives =
            {
                vesselX, vesselY, vesselZ, vesselHeading,
                beaconX, beaconY, beaconZ, beaconHeading,
                leverArmErrorX, leverArmErrorY, leverArmErrorZ,
                vesselVelocityX, vesselVelocityY, vesselVelocityZ,
                beaconVelocityX, beaconVelocityY, beaconVelocityZ
            };

            ObservationEquation2 twoNodeRanging = new ObservationEquation2(beaconRange / soundVelocity2 + dt4);
            twoNodeRanging.AddDerivatives(usblDerivatives);
            twoNodeRanging.AddConstants(
                transducerOffsetX, transducerOffsetY, transducerOffsetZ,
                beaconOffsetX, beaconOffsetY, beaconOffsetZ,
                soundVelocity2, dt1, dt3, dt4);
            twoNodeRanging.CheckValidity();
            _equations.Add(ObservationEquationTypes.TWO_NODE_RANGE, twoNodeRanging);

            #endregion

            #region USBL direction models

            SymbolNode[] usblConstants =
            {
                transducerOffsetX, transducerOffsetY, transducerOffsetZ,
                beaconOffsetX, beaconOffsetY, beaconOffsetZ,
                dt1, dt3
            };

            // L and M rotate the horizontal difference into the beacon heading. With heading 0, L
            // is dE/range and M is dN/range; with heading π/2, L is dN/range and M is -dE/range.
            AddUsblEquation(ObservationEquationTypes.USBL_L,
                (dE * Node.Cos(beaconHeading) + dN * Node.Sin(beaconHeading)) / beaconRange, usblDerivatives, usblConstants);
            // East, North and N are the direction cosines of the beacon-to-transducer vector, so
            // their squares sum to 1.
            AddUsblEquation(ObservationEquationTypes.USBL_East, dE / beaconRange, usblDerivatives, usblConstants);
            AddUsblEquation(ObservationEquationTypes.USBL_M,
                (dN * Node.Cos(beaconHeading) - dE * Node.Sin(beaconHeading)) / beaconRange, usblDerivatives, usblConstants);
            AddUsblEquation(ObservationEquationTypes.USBL_North, dN / beaconRange, usblDerivatives, usblConstants);
            AddUsblEquation(ObservationEquationTypes.USBL_N, dZ / beaconRange, usblDerivatives, usblConstants);

            #endregion

            #region Remote USBL direction models

            // The remote direction models depend on the vessel and on the remote slots,
            // but not on beacon velocity, which does not occur in remoteRange.
            SymbolNode[] remoteDerivatives =
            {
                remoteX, remoteY, remoteZ, remoteHeading,
                vesselX, vesselY, vesselZ, vesselHeading,
                leverArmErrorX, leverArmErrorY, leverArmErrorZ,
                remoteVelocityX, remoteVelocityY, remoteVelocityZ,
                vesselVelocityX, vesselVelocityY, vesselVelocityZ
            };
            SymbolNode[] remoteConstants =
            {
                remoteOffsetX, remoteOffsetY, remoteOffsetZ,
                receiveOffsetX, receiveOffsetY, receiveOffsetZ,
                dt1, dt2, dt3, dt4
            };

            AddUsblEquation(ObservationEquationTypes.BEACON_USBL_East, remoteDE / remoteRange, remoteDerivatives, remoteConstants);
            AddUsblEquation(ObservationEquationTypes.BEACON_USBL_North, remoteDN / remoteRange, remoteDerivatives, remoteConstants);
            AddUsblEquation(ObservationEquationTypes.BEACON_USBL_N, remoteDZ / remoteRange, remoteDerivatives, remoteConstants);

            #endregion

            #region Position Observation models

            // Rotates the position offset by the remote heading and steps back by remoteVelocityX
            // times dt1; with heading 0 and an offset of (1, 0), the result is remoteX + 1 -
            // remoteVelocityX·dt1.
            ObservationEquation2 eqnPE = new ObservationEquation2(remoteX
                + (positionOffsetX * Node.Cos(remoteHeading) - positionOffsetY * Node.Sin(remoteHeading))
                - remoteVelocityX * dt1);
            eqnPE.AddDerivatives(remoteX, remoteHeading, remoteVelocityX);
            eqnPE.AddConstants(positionOffsetX, positionOffsetY, dt1);
            eqnPE.CheckValidity();
            _equations.Add(ObservationEquationTypes.POSITION_E, eqnPE);

            ObservationEquation2 eqnPN = new ObservationEquation2(remoteY
                + (positionOffsetX * Node.Sin(remoteHeading) + positionOffsetY * Node.Cos(remoteHeading))
                - remoteVelocityY * dt1);
            eqnPN.AddDerivatives(remoteY, remoteHeading, remoteVelocityY);
            eqnPN.AddConstants(positionOffsetX, positionOffsetY, dt1);
            eqnPN.CheckValidity();
            _equations.Add(ObservationEquationTypes.POSITION_N, eqnPN);

            // The vertical component has no rotation, so heading is not in its derivative list;
            // listing it would throw because the symbol is absent.
            ObservationEquation2 eqnPZ = new ObservationEquation2(remoteZ + positionOffsetZ - remoteVelocityZ * dt1);
            eqnPZ.AddDerivatives(remoteZ, remoteVelocityZ);
            eqnPZ.AddConstants(positionOffsetZ, dt1);
            eqnPZ.CheckValidity();
            _equations.Add(ObservationEquationTypes.POSITION_Z, eqnPZ);

            #endregion

            #region Heading Model

            // The observed value is the beaconHeading state itself, so its only derivative is the
            // constant 1.
            ObservationEquation2 headingEqn = new ObservationEquation2(beaconHeading);
            headingEqn.AddDerivatives(beaconHeading);
            headingEqn.CheckValidity();
            _equations.Add(ObservationEquationTypes.HEADING, headingEqn);

            #endregion
        }

        /// <summary>
        /// Compiles the expression, derives and compiles each listed partial, then registers the
        /// result; registering the same type twice throws from Dictionary.Add.
        /// </summary>
        private void AddUsblEquation(ObservationEquationTypes type, Node node, SymbolNode[] derivatives, SymbolNode[] constants)
        {
            ObservationEquation2 eqn = new ObservationEquation2(node);
            eqn.AddDerivatives(derivatives);
            eqn.AddConstants(constants);
            eqn.CheckValidity();
            _equations.Add(type, eqn);
        }

        /// <summary>
        /// Returns a clone, so each caller gets its own Arguments buffer while the compiled
        /// functors stay shared; an unregistered type throws KeyNotFoundException.
        /// </summary>
        public ObservationEquation2 GetEquation(ObservationEquationTypes type)
        {
            return _equations[type].Clone() as ObservationEquation2;
        }

        readonly Dictionary<ObservationEquationTypes, ObservationEquation2> _equations = new Dictionary<ObservationEquationTypes, ObservationEquation2>();
    }
}
