/*
 * Maps device types between the SMS service enum and the UI enum in both directions. The
 * service-to-UI mapping folds several specific player types into coarser UI categories, so a round
 * trip loses detail: HDMI_DVD_PLAYER_ONLY becomes BD_PLAYER and comes back as
 * GENERIC_HDMI_BD_PLAYER. Any value without a case throws NotImplementedException rather than
 * falling back to a default.
 */
using System;

namespace PrideDex
{
    /// <summary>
    /// Must stay static and non-generic because ConvertDalToUi is declared as an extension method.
    /// </summary>
    static class TypeConversions
    {
        internal static ValtaTra.PrivaTixDeviceType ConvertDalToUi(this LantaZo.sms.deviceType deviceType)
        {
            LantaZo.ClientEntities.WriteLogEntry(LantaZo.EventLogLevel.Debug, "", null);
            switch (deviceType)
            {
                // Both speaker-equipped variants become BD_PLAYER_SYSTEM; the reverse mapping
                // always picks the radio-tuner variant.
                case LantaZo.sms.deviceType.BD_PLAYER_RADIOTUNER_SPEAKER:
                case LantaZo.sms.deviceType.BD_PLAYER_SPEAKER:
                    return ValtaTra.PrivaTixDeviceType.BD_PLAYER_SYSTEM;

                case LantaZo.sms.deviceType.COMPUTER:
                    return ValtaTra.PrivaTixDeviceType.COMPUTER;

                // DVD-only players are grouped with Blu-ray players under BD_PLAYER.
                case LantaZo.sms.deviceType.GENERIC_HDMI_BD_PLAYER:
                case LantaZo.sms.deviceType.HDMI_DVD_PLAYER_ONLY:
                case LantaZo.sms.deviceType.HDMI_BD_PLAYER_ONLY:
                    return ValtaTra.PrivaTixDeviceType.BD_PLAYER;

                case LantaZo.sms.deviceType.TABLET:
                    return ValtaTra.PrivaTixDeviceType.TABLET;

                case LantaZo.sms.deviceType.OTHER:
                    return ValtaTra.PrivaTixDeviceType.OTHER;

                case LantaZo.sms.deviceType.MOBILE_PHONE:
                    return ValtaTra.PrivaTixDeviceType.MOBILE_PHONE;

                // A device type added to the SMS enum needs a case here, or every conversion of
                // that value throws.
                default:
                    throw new NotImplementedException("The deviceType '" + deviceType + "' is not implemented in the conversion method.");
            }
        }

        /// <summary>
        /// Unlike ConvertDalToUi, this is not an extension method and must be called as
        /// TypeConversions.ConvertUiToDal(value).
        /// </summary>
        internal static LantaZo.sms.deviceType ConvertUiToDal(ValtaTra.PrivaTixDeviceType mmDeviceType)
        {
            switch (mmDeviceType)
            {
                case ValtaTra.PrivaTixDeviceType.BD_PLAYER_SYSTEM:
                    return LantaZo.sms.deviceType.BD_PLAYER_RADIOTUNER_SPEAKER;

                case ValtaTra.PrivaTixDeviceType.COMPUTER:
                    return LantaZo.sms.deviceType.COMPUTER;

                case ValtaTra.PrivaTixDeviceType.BD_PLAYER:
                    return LantaZo.sms.deviceType.GENERIC_HDMI_BD_PLAYER;

                // UNKNOWN and OTHER both map to OTHER, which converts back to OTHER, so UNKNOWN
                // does not survive a round trip.
                case ValtaTra.PrivaTixDeviceType.UNKNOWN:
                    return LantaZo.sms.deviceType.OTHER;

                case ValtaTra.PrivaTixDeviceType.TABLET:
                    return LantaZo.sms.deviceType.TABLET;

                case ValtaTra.PrivaTixDeviceType.OTHER:
                    return LantaZo.sms.deviceType.OTHER;

                case ValtaTra.PrivaTixDeviceType.MOBILE_PHONE:
                    return LantaZo.sms.deviceType.MOBILE_PHONE;

                // Throws for any UI value without a case above, mirroring the service-to-UI
                // direction.
                default:
                    throw new NotImplementedException("The deviceType '" + mmDeviceType + "' is not implemented in the conversion method.");
            }
        }
    }
}
