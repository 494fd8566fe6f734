/*
 * Message ids of the device actions MTComms sends through Mtimessages.ConstructMsg: writing the
 * port configuration, and asking for the stored latitude/longitude/altitude (the same id as the
 * set message, sent with no payload; the device answers with LAT_LON_ALT_REPLY).
 */
namespace XSensMTComms
{
    public enum MtDeviceActions : byte
    {
        REQ_LAT_LON = Mtimessages.SET_LAT_LON_ALT,
        SET_PORT_CONFIGURATION = Mtimessages.GET_SET_PORT_CONFIG
    }
}
