/*
 * Declares the integer codes for button states, logged STP actions, the device's buttons and the
 * kinds of database record, with every member given an explicit value so the numbers stay fixed if
 * members are reordered.
 */
namespace Z1_DatabaseHandler
{
    public enum BUTTON_STATES
    {
        /// <summary>
        /// The two negative members are the only ones that are not real readings, so any value
        /// below zero means unknown or error.
        /// </summary>
        BTN_UNKNOWN = -2,
        BTN_ERROR = -1,
        BTN_UNPRESSED = 0,
        BTN_PRESSED = 1,
        BTN_NEWPRESS = 2,
        BTN_SHORTPRESS = 3,
        BTN_LONGPRESS = 4,
        BTN_SIMULTANEOUSPRESS = 5,
    }
    public enum STP_Actions
    {
        STP_BUTTONPRESSED = 1,
        STP_MessageSent = 2,
        STP_MessageReceived = 3,
    }
    public enum Z1_BUTTONS
    {
        BTN_UP_ARROW = 1,
        BTN_STARTSTOP = 2,
        BTN_DOWN_ARROW = 3,
        /// <summary>
        /// Both arrows pressed together get their own code, apart from the single-button codes 1 to
        /// 3.
        /// </summary>
        BTN_UpDownSimultaneous = 4,
    }
    public enum Z1_DatabaseRecordTypes
    {
        /// <summary>
        /// Record codes run from 0 to 31 without gaps, and STP_ACTION sits apart at 100.
        /// </summary>
        DATALOG = 0,
        HEADER = 1,
        DEVICE_RESET = 2,
        PATIENT_ID = 3,
        PHYSICIAN_ID = 4,
        DEVICE_ID = 5,
        NEW_CONFIG_PARAMETERS = 6,
        NEW_RECIPE = 7,
        OVERRIDE_RECIPE = 8,
        BUTTON_ACTIVITY = 9,
        START_TREATMENT = 10,
        STOP_TREATMENT = 11,
        DEVICE_PAUSED = 12,
        DEVICE_UNPAUSED = 13,
        ROLL_RIGHT = 14,
        ROLL_LEFT = 15,
        ROLL_BACK = 16,
        AIRLEAK_START = 17,
        AIRLEAK_STOP = 18,
        EXHALE = 19,
        INHALE = 20,
        ODOMETERS = 21,
        STAT_PRESSURE = 22,
        STAT_PCBTEMP = 23,
        STAT_BLOWERTEMP = 24,
        STAT_MOTORCURRENT = 25,
        STAT_VOLTAGE = 26,
        STAT_RPM = 27,
        STAT_BPM = 28,
        APNEA = 29,
        HYPOPNEA = 30,
        DATETIME_STAMP = 31,
        STP_ACTION = 100,
    }
}
