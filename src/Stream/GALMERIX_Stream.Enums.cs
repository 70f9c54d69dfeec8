/*
 * Defines the numeric codes of the serial packet protocol: the logical channel, the transfer
 * direction, the 16-bit command, the packet ID and the reason byte carried by a NACLOW reply.
 * SPackageConfig packs the channel, direction and ID into a frame's first byte, and CPackage
 * writes the command just after the length field.
 */
namespace BrineVex.Stream
{
    public static partial class GALMERIX_Stream
    {
        #region Enums
        /// <summary>
        /// Occupies bits 5-6 of the config byte, so only values 0 to 3 fit.
        /// </summary>
        public enum EChannel
        {
            ECR      = 0x0000,
            TERMINAL = 0x0001,
            USER     = 0x0002,
            ASYNC    = 0x0003
        }
        /// <summary>
        /// Occupies bit 7 of the config byte.
        /// </summary>
        public enum EDirection
        {
            OUT = 0,
            IN  = 1
        }
        /// <summary>
        /// Written as 16 bits right after the length field.
        /// </summary>
        public enum ECommand : ushort
        {
            /// <summary>
            /// Given to received frames whose body is shorter than 2 bytes.
            /// </summary>
            UNKNOWN = 0x0000,

            UCFE_GET_VOLUMES            = 0xC000,
            UCFE_GET_VOLUME_INFO        = 0xC001,
            UCFE_GET_DIRECTORY_CONTENT  = 0xC002,
            UCFE_FILE_IO                = 0xC003,
            UCFE_FILE_LOCAL_COPY_OR_MOVE= 0xC004,
            UCFE_CREATE_DIRECTORY       = 0xC005,
            UCFE_RENAME_OR_MOVE         = 0xC006,
            UCFE_REMOVE                 = 0xC007,
            UCFE_CHANGE_TIMEDATE_ATTRS  = 0xC008,
            UCFE_FORMAT_DF_AND_RESET    = 0xC0FF,

            ASYNCRC_SCREEN_FRAME        = 0xB000,
            ASYNCRC_STATUS_FRAME        = 0xB001,
            ASYNCRC_KEYBOARD_FRAME      = 0xB002,
            ASYNCRC_SCREEN_REQUEST      = 0xB010,
            ASYNCRC_STATUS_REQUEST      = 0xB011,

            ASYNCDC_DBG_MESSAGE         = 0xF000,
            ASYNCDC_DBG_FLUSH           = 0xF001,
            ASYNCDC_CONSOLE_COMMAND     = 0xF100,
            ASYNCDC_ECHO                = 0xFFF0,
            ASYNCDC_PING                = 0xFFFE,
            ASYNCDC_PONG                = 0xFFFF
        }
        /// <summary>
        /// Occupies bits 0-4 of the config byte. Every value here is below 32, so each one
        /// round-trips through that field.
        /// </summary>
        public enum EID : byte
        {
            ERROR  = 0x00,
            RESET  = 0x01,
            REQ    = 0x1B,
            CAN    = 0x18,
            NEXT   = 0x0C,
            ACKEND = 0x06,
            ACKCONT= 0x1D,
            NACLOW = 0x15,
            NACHIGH= 0x04
        }
        /// <summary>
        /// Sent as the single data byte of a NACLOW reply. Request reads it back from the first
        /// data byte, or uses NO_ERROR when the data is empty.
        /// </summary>
        public enum ENacLow : byte
        {
            NO_ERROR       = 0x00,
            CANNOT_EXECUTE = 0x01,
            CANNOT_PROCESS = 0x02,
            UNKNOWN_CMD    = 0x03,
            TOO_MUCH_DATA  = 0x04,
            NOT_ENOUGHT_DATA=0x05,
            ERROR_IN_DATA  = 0x06,
            UNKNOWN_ID     = 0x07,
            IMPOSSIBLE     = 0x08
        }
        #endregion
    }
}
