/*
 * Keeps the program's fixed English user-interface texts as public string constants in one class.
 * They are grouped under comment headings: labels, prompts, validation errors, wait-screen
 * captions and progress messages. The class has no state and no methods, so callers read the
 * constants directly. Some values contain composite format items such as {0}, which must be filled
 * through string.Format with enough arguments to cover the highest index. Because the fields are
 * const, each caller's compiled code gets its own copy of the value, so changing a text only takes
 * effect after rebuilding every assembly that reads it.
 */
namespace XSpeedTool
{
    /// <summary>
    /// A non-static class that has only const members. Const fields are implicitly static, so they
    /// are read as DefaultTexts.NAME, and creating an instance gives access to nothing more. Every
    /// member is a string; none holds a number or setting.
    /// </summary>
    public class DefaultTexts
    {
        /// <summary>
        /// This licence and demo group mixes a yes/no question with plain statements. None of its
        /// three texts has a format item, so none needs arguments before display.
        /// </summary>
        public const string TXT_ASK_ADMIN_ROLE = "Restart the application as administrator user for software registration?";
        public const string TXT_DEMO_EXPIRED = "Demo interval time expired. The software will be closed.";
        public const string TXT_NOT_ALLOWED_IN_DEMO_MODE = "Not allowed in demo mode";

        /// <summary>
        /// These licence labels are fixed words with no placeholders and can be shown exactly as
        /// stored.
        /// </summary>
        public const string TXT_NO_LICENSE = "Not licensed product";
        public const string TXT_LICENSE = "License";
       
        // General
        public const string TXT_CAPACITY = "Capacity";
        /// <summary>
        /// GROSS, NET and TARE are upper case and PT is a two-letter abbreviation, unlike the
        /// mixed-case labels around them. Changing their case or length changes how they look
        /// wherever they appear.
        /// </summary>
        public const string TXT_GROSS = "GROSS";
        public const string TXT_NET = "NET";
        public const string TXT_TARE = "TARE";
        public const string TXT_PRESET_TARE = "PT";
        public const string TXT_CALIBRATED = "Calibrated";
        public const string TXT_SERIAL_NO = "Serial No.";
        public const string TXT_RELEASE = "Release";
        public const string TXT_SET = "Set";
        public const string TXT_CONNECT = "Connect";
        public const string TXT_DISCONNECT = "Disonnect";
        public const string TXT_NO = "No";
        public const string TXT_SCAN = "Scan";
        /// <summary>
        /// These three messages cover the cases of no serial ports, a device found and no device
        /// found. None of them takes arguments.
        /// </summary>
        public const string TXT_NO_COM_PORT = "No available serial ports";
        public const string TXT_DEVICE_FOUND = "Found DGX device";
        public const string TXT_DEVICE_NOT_FOUND = "No device found";
        public const string TXT_DEVICE = "Device";
        public const string TXT_SCALE = "Scale";
        public const string TXT_COMMUNICATION = "Communication";
        public const string TXT_LANGUAGE = "Language";
        public const string TXT_FILTERS = "Filters";
        public const string TXT_ANALYSIS = "Analysis";
        public const string TXT_SAVE = "Save";
        public const string TXT_STORE = "Store";
        /// <summary>
        /// The escaped \n in these three calibration texts puts a real line break into the value.
        /// Each one therefore shows on two lines, for example "Start" above "calibration". Removing
        /// the escape joins the words on one line.
        /// </summary>
        public const string TXT_START_CALIB = "Start\ncalibration";
        public const string TXT_END_CALIB    = "End\ncalibration";
        public const string TXT_CANCEL_CALIB = "Cancel\ncalibration";
        public const string TXT_SET_MODE = "Set mode";
        public const string TXT_MEASUREMENT = "Measurement";
        public const string TXT_ADVANCED_SETTINGS = "Advanced settings";
        public const string TXT_SEND_CURRENT_SCALE = "Send current scale only";
        /// <summary>
        /// The minimum of 2 is written into the literal rather than passed as a format item. A
        /// different minimum needs this text edited by hand.
        /// </summary>
        public const string TXT_ANALOG_DEP_CH_MIN_CELLS = "Set at least 2 channels";

        public const string TXT_BACKUP_CONFIG = "Backup configuration";
        public const string TXT_RESTORE_CONFIG = "Restore configuration";
        public const string TXT_NEW_CALPOINT = "Add point";
        /// <summary>
        /// TXT_LOAD_CFG has the same value, "Load", as TXT_LOAD in the Analysis group. They are
        /// separate constants, so editing one leaves the other unchanged.
        /// </summary>
        public const string TXT_LOAD_CFG = "Load";
        public const string TXT_SAVE_CONFIG = "Save scale configuration";
        public const string TXT_LOAD_CONFIG = "Load scale configuration";
        public const string TXT_RESTORE = "Restore";


        // Filters
        public const string TXT_ASK_REMOVE_FILTER = "Remove selected filter?";
        /// <summary>
        /// The three AT_ texts name no filter, while the _FX variants below add {0} for one. Each
        /// variant needs one argument: string.Format(TXT_ERROR_AT_WIN_FX, 2) yields "Wrong Win
        /// value filter 2".
        /// </summary>
        public const string TXT_ERROR_AT_WIN = "Wrong Win value";
        public const string TXT_ERROR_AT_AVG = "Wrong Avg value";
        public const string TXT_ERROR_AT_PIT = "Wrong Pit value";
        public const string TXT_ERROR_FCUT = "Wrong frequency value filter {0}";
        /// <summary>
        /// There are two format items here. {0} is the parameter name placed after "Wrong", and {1}
        /// is the filter placed after "filter". For example, string.Format(TXT_ERROR_KALMAN_PARAM,
        /// "Gain", 3) gives "Wrong Gain value filter 3". Passing only one argument makes
        /// string.Format throw a FormatException.
        /// </summary>
        public const string TXT_ERROR_KALMAN_PARAM = "Wrong {0} value filter {1}";
        public const string TXT_ERROR_AT_WIN_FX = "Wrong Win value filter {0}";
        public const string TXT_ERROR_AT_AVG_FX = "Wrong Avg value filter {0}";
        public const string TXT_ERROR_AT_PIT_FX = "Wrong Pit value filter {0}";

        // Analysis
        public const string TXT_RATE = "Rate";
        public const string TXT_SEND = "Send";
        public const string TXT_RECEIVE = "Receive";
        public const string TXT_WEIGHS = "Weighs";
        public const string TXT_DATA_FILE = "Data file";
        /// <summary>
        /// Both _TYPE texts put {0} in front of their noun. string.Format(TXT_DATA_FILE_TYPE,
        /// "Binary") gives "Binary data file", and the same argument with TXT_FILTER_FILE_TYPE
        /// gives "Binary filters file".
        /// </summary>
        public const string TXT_DATA_FILE_TYPE = "{0} data file";
        public const string TXT_FILTER_FILE = "Filters file";
        public const string TXT_FILTER_FILE_TYPE = "{0} filters file";
        public const string TXT_DATA = "Data";
        public const string TXT_LOAD = "Load";
        public const string TXT_START_CAPTURE = "Start capture";
        public const string TXT_STOP_CAPTURE = "Stop capture";
        public const string TXT_INVALID_WEIGHT = "Invalid weight value";
        public const string TXT_ASK_REMOVE_DATA = "Remove selected data?";
        public const string TXT_WRONG_TX_RATE = "Wrong tx rate";
        /// <summary>
        /// The bound is spelled out in the text and is not a format item. For an ADC rate of 400 it
        /// states a tx rate of at least 40, but no number is ever substituted into the message.
        /// </summary>
        public const string TXT_LOW_TX_RATE = "Tx rate too low (no less than 1/10 adc rate)";
        public const string TXT_CURSOR = "Cursor";
        public const string TXT_MOVE_CURSOR = "Move cursor";
        public const string TXT_THRESHOLD = "Threshold";
        public const string TXT_INTERVAL = "Interval";
        public const string TXT_MEASURE = "Measure";
        public const string TXT_UNFILTERED = "Raw data";
        public const string TXT_LAST_FILTERED = "Last filter only";
        public const string TXT_SPECTRUM = "Spectrum";
        public const string TXT_CHECK = "Check";
        /// <summary>
        /// From here the Analysis inputs come in pairs. A MISSING text asks for a value that was
        /// left out, and a WRONG text rejects a value that was given. Keeping each pair's wording
        /// in step avoids mismatched messages for the same field.
        /// </summary>
        public const string TXT_WRONG_BELT_LENGTH = "Wrong belt length value";
        public const string TXT_MISSING_BELT_LENGTH = "Insert belt length value";
        public const string TXT_MISSING_BELT_SPEED = "Insert belt speed value";
        public const string TXT_WRONG_BELT_SPEED = "Wrong belt speed value";
        public const string TXT_MISSING_PACKAGE_LENGTH = "Insert package length";
        public const string TXT_WRONG_PACKAGE_LENGTH = "Wrong package length value";
        public const string TXT_MISSING_PACKAGE_WEIGHT = "Insert package weight";
        public const string TXT_WRONG_PACKAGE_WEIGHT = "Wrong package weight value";
        public const string TXT_WRONG_TOLERANCE_WEIGHT = "Wrong tolerance weight value";
        public const string TXT_COMPUTATION_PROGRESS = "Computation under way. Wait...";
        public const string TXT_COMPUTATION_FINISHED = "Computation finished";
        public const string TXT_TARGET_TOLERANCE = "Package weight and tolerance";
        public const string TXT_WEIGHS_DETAILS = "Weighs details";
        /// <summary>
        /// This states a relation between two inputs rather than a bad single value. It reads as a
        /// warning where the package length is larger than the belt length, for example 1.2 against
        /// 1.0.
        /// </summary>
        public const string TXT_LENGHTS_WARNING = "Package length greater than belt length";
        public const string TXT_MISSING_TOTAL_BELT_LENGTH = "Insert total belt length";
        public const string TXT_WRONG_TOTAL_BELT_LENGTH = "Wrong total belt length value";
        /// <summary>
        /// Ending with "Continue?" makes this a question rather than a plain error. Its stated rule
        /// is a total belt length above twice the belt length: for a belt length of 3, the total
        /// should exceed 6.
        /// </summary>
        public const string TXT_WARNING_TOTAL_BELT_LENGTH = "Total belt length should be greater than twice belt length. Continue?";
        public const string TXT_MISSING_TOLERANCE_WEIGHT = "Insert package tolerance weight";
        public const string TXT_WRONG_PACKAGE_TOLERANCE_WEIGHT = "Wrong package tolerance weight";
        public const string TXT_LENGTH_UNIT = "Length unit";
        public const string TXT_BELT_LENGTH = "Belt length";
        public const string TXT_TOTAL_BELT_LENGTH = "Total belt length";
        public const string TXT_BELT_SPEED = "Belt speed";
        public const string TXT_PACKAGE_LENGTH = "Package length";
        public const string TXT_PACKAGE_WEIGHT = "Package weight";
        public const string TXT_TOLERANCE = "Tolerance";
        public const string TXT_CALCULATE = "Calculate";
        public const string TXT_WEIGH_TIME = "Weight time";
        /// <summary>
        /// The label says "Suggested", which marks the shown rate as a proposal rather than a value
        /// that has been set.
        /// </summary>
        public const string TXT_ADC_RATE = "Suggested ADC rate";

        // Analysis Check
        public const string TXT_SETTINGS = "Settings";
        /// <summary>
        /// The Analysis Check labels that follow have no placeholders. Several reuse words from
        /// other groups under different constant names.
        /// </summary>
        public const string TXT_CHECK_MODE = "Mode";
        public const string TXT_THRESHOLD_LEVEL = "Threshold level";
        public const string TXT_DYNAMIC_ZERO = "Correction offset";
        public const string TXT_CORRECTION_FACTOR = "Correction factor";
        public const string TXT_CORRECTION = "Correction";
        public const string TXT_CAPTURE_PAUSE = "Acquisition pause";
        public const string TXT_NEXT = "Next";
        public const string TXT_CONTINUE = "Continue";
        public const string TXT_PHASE1 = "Phase 1";
        public const string TXT_PHASE2 = "Phase 2";
        public const string TXT_DETAILS = "Details";
        public const string TXT_SETTING_TIME = "Setting time";
        public const string TXT_TOLERANCE_BAND = "Tolerance band";
        public const string TXT_MEASURING_TIME =  "Measuring time";
        /// <summary>
        /// More MISSING and WRONG pairs, this time for the check settings. TXT_WRONG_DYNZERO stands
        /// alone, with no MISSING partner among these constants.
        /// </summary>
        public const string TXT_MISSING_THRESHOLD_LEVEL = "Missing threshold level";        
        public const string TXT_WRONG_THRESHOLD_LEVEL = "Wrong threshold level value";
        public const string TXT_WRONG_DYNZERO = "Wrong dynamic zero value";
        public const string TXT_MISSING_SETTING_TIME = "Missing setting time";
        public const string TXT_WRONG_SETTING_TIME = "Wrong setting time value";
        public const string TXT_MISSING_TOLERANCE = "Missing tolerance band";
        public const string TXT_WRONG_TOLERANCE = "Wrong tolerance band value";
        public const string TXT_MISSING_MEASURING_TIME = "Missing measuring time";
        public const string TXT_WRONG_MEASURING_TIME = "Wrong measuring time";
        public const string TXT_WRONG_FACTOR = "Wrong correction factor";
        public const string TXT_WEIGHT = "Weight";
        /// <summary>
        /// TXT_CHECK_WEIGHS has the same value as TXT_WEIGHS. Changing either one does not affect
        /// the other.
        /// </summary>
        public const string TXT_CHECK_WEIGHS = "Weighs";
        public const string TXT_EDIT = "Edit";
        public const string TXT_REMOVE = "Remove";
        public const string TXT_MOVELEFT = "Move left";
        
        // Edit filter
        public const string TXT_ASK_STORE = "Store indicator's configuration?";

        // Edit weight
        public const string TXT_OK = "Ok";
        /// <summary>
        /// TXT_OK and TXT_CANCEL are the two button captions for the weight editor group.
        /// </summary>
        public const string TXT_CANCEL = "Cancel";

        // Errors
        public const string TXT_WIN_ODD_ERROR = "Win value must be even";
        public const string TXT_AVG_ODD_ERROR = "Avg value must be even";
        public const string TXT_AVG_GTWIN_ERROR = "Avg value greater than Win value";
        public const string TXT_PIT_ODD_ERROR = "Pit value must be even";
        public const string TXT_PIT_GTAVG_ERROR = "Pit value must be less than Avg value";
        public const string TXT_MISSING_CHECK_FILTERS = "Missing check filters";

        // Config
        public const string TXT_DATA_ORIGIN = "Data origin";
        /// <summary>
        /// The two data-origin choices that follow are a connected device or stored files.
        /// TXT_SELECT_DATA_ORIGIN is the matching prompt.
        /// </summary>
        public const string TXT_CONNECTED_DEVICE = "Connected device";
        public const string TXT_STORED_FILES = "Stored files";
        public const string TXT_DATA_FOLDER = "Data folder";
        public const string TXT_DYNAMIC_ZERO_HEAD = "Dynamic zero";
        public const string TXT_DATA_ACQUISITION = "Data acquisition";
        public const string TXT_SELECT_DATA_ORIGIN = "Select data origin";
        public const string TXT_SELECT_DATA_FOLDER_SAVE = "Select the folder to save data to";
        public const string TXT_SELECT_DATA_FOLDER_READ = "Select the folder to read data from";
        public const string TXT_CHECK_WIZARD = "Check configuration wizard";
        public const string TXT_READ_WEIGHTS = "Read weights";
        public const string TXT_NO_CONNECTED_DEVICE = "No connected device";
        public const string TXT_MISSING_FOLDER = "Select data folder";
        /// <summary>
        /// Here {0} sits inside single quotes. string.Format(TXT_ASK_CREATE_FOLDER, "Data") gives
        /// "Create folder 'Data'?", and TXT_FOLDER_NO_FOUND quotes its argument the same way.
        /// </summary>
        public const string TXT_ASK_CREATE_FOLDER = "Create folder '{0}'?";
        public const string TXT_FOLDER_NO_FOUND = "Folder '{0}' not found";
        /// <summary>
        /// This one ends in "Continue?" and is a question. TXT_EMPTY_FOLDER and
        /// TXT_ERROR_FOLDER_FILES below are plain statements with no arguments.
        /// </summary>
        public const string TXT_NON_EMPTY_FOLDER = "Selected folder not empty. Continue?";
        public const string TXT_EMPTY_FOLDER = "Selected folder is empty";
        public const string TXT_ERROR_FOLDER_FILES = "Unrecognized files in the selected folder";
        public const string TXT_WAIT = "Wait...";
        /// <summary>
        /// These are imperative operator instructions and step captions for belt and zeroing work.
        /// None has a format item, so each can be displayed without arguments.
        /// </summary>
        public const string TXT_STOP_AND_UNLOAD_BELT = "Stop the belt and unload it";
        public const string TXT_ZERO_SCALE = "Zeroing scale";        
        public const string TXT_MOTION_ZERO = "Motion zeroing";        
        public const string TXT_LOAD_BELT = "Load package on the belt";
        public const string TXT_UNLOAD_AND_START_BELT = "Unload the belt and start it";
        public const string TXT_UNLOAD_BELT = "Unload belt";
        public const string TXT_START_BELT = "Start belt";
        public const string TXT_DYNAMIC_ZERO_ACQUISITION = "Dynamic zero acquisition";

        public const string TXT_CAPTURE_START_STOP = "Start/stop";
        public const string TXT_CAPTURE_TIME = "Time";
        /// <summary>
        /// The capture trigger labels pair load and unload with pulse and step, and photocells with
        /// high and low. Each label is a fixed phrase.
        /// </summary>
        public const string TXT_CAPTURE_TRIGGERS_LOAD_PULSE = "Triggers load pulse";
        public const string TXT_CAPTURE_TRIGGERS_LOAD_STEP = "Triggers load step";
        public const string TXT_CAPTURE_TRIGGERS_UNLOAD_STEP = "Triggers unload step";
        public const string TXT_CAPTURE_TRIGGERS_UNLOAD_PULSE = "Triggers unload pulse";
        public const string TXT_CAPTURE_TRIGGERS_PHOTOCELLS_H = "Triggers photocells high";
        public const string TXT_CAPTURE_TRIGGERS_PHOTOCELLS_L = "Triggers photocells low";
        public const string TXT_CAPTURE_TIME_PHOTOCELLS_H = "Time photocells high";
        public const string TXT_CAPTURE_TIME_PHOTOCELLS_L = "Time photocells low";

        /// <summary>
        /// TXT_CAPTURE_TRIGGER_ON and _OFF are shown as Start and Stop. The MISSING and WRONG texts
        /// below name those same start and stop trigger values.
        /// </summary>
        public const string TXT_CAPTURE_TRIGGER_ON = "Start";
        public const string TXT_CAPTURE_TRIGGER_OFF = "Stop";
        public const string TXT_MISSING_CAPTURE_TIME = "Missing capture time";
        public const string TXT_WRONG_CAPTURE_TIME = "Wrong capture time value";
        public const string TXT_MISSING_CAPTURE_TRIGGER_ON = "Missing start trigger value";
        public const string TXT_WRONG_CAPTURE_TRIGGER_ON = "Wrong start trigger value";
        public const string TXT_MISSING_CAPTURE_TRIGGER_OFF = "Missing stop trigger value";
        public const string TXT_WRONG_CAPTURE_TRIGGER_OFF = "Wrong stop trigger value";
        /// <summary>
        /// TXT_WRONG_CAPTURE_TRIGGERS and TXT_WRONG_CAPTURE_TRIGGERS2 state opposite orderings. The
        /// first says stop must not exceed start, as with start 50 and stop 40. The second says
        /// start must not exceed stop, as with start 40 and stop 50. Which one applies depends on
        /// which comparison the caller makes.
        /// </summary>
        public const string TXT_WRONG_CAPTURE_TRIGGERS = "Stop trigger value must be less or equal to start trigger value";
        public const string TXT_WRONG_CAPTURE_TRIGGERS2 = "Start trigger value must be less or equal to stop trigger value";
        /// <summary>
        /// A long, two-sentence message with no format item. The firmware it refers to is not named
        /// in the text.
        /// </summary>
        public const string TXT_TRIGGER_NOT_ALLOWED = "Selected trigger mode not allowed with this firmware release. Check for a more recent firmware version.";

        public const string TXT_MEASUREMENTS = "Measurements";
        public const string TXT_COPY_AVG_ZERO = "Copy Avg";
        public const string TXT_COPY_CONFIG = "Copy config";
        public const string TXT_RETRIGGER = "Retrigger";
        public const string TXT_OVERLAP = "Overlap";
        public const string TXT_MISSING_CHECK_SELECTION = "No area selected on graphic";
        public const string TXT_MISSING_THRESHOLD = "Missing threshold";
        public const string TXT_WRONG_THRESHOLD = "Wrong threshold value";
        public const string TXT_ENABLE_THRESHOLD = "Enable threshold";
        public const string TXT_SET_SETTIME_MEASURETIME = "Set setting time and measurement time";
        public const string TXT_DISABLE_THRESHOLD = "Disable threshold";
        public const string TXT_MISSING_DATA = "Missing data";
        public const string TXT_NO_FILTERS = "No set filters";
        public const string TXT_SENDADC_NOT_ALLOWED = "Scale not connected or operation not allowed";
        /// <summary>
        /// The rate mismatch and multi ID texts state their conditions in words only. The platform
        /// count in TXT_WRONG_MULTIID is not filled in.
        /// </summary>
        public const string TXT_RATE_MISMATCH = "Data and connected DGX have different rate";
        public const string TXT_WRONG_MULTIID = "Invalid multi ID value, it must be lower than the number of platforms.";

        // Progress messages
        public const string TXT_CAPTURE_FINISHED = "Capture finished. Click Exit to switch to Analysys tool.";
        public const string TXT_TIMEOUT_RECEPTION = "Reception data timeout expired";
        public const string TXT_EXIT = "Exit";

        public const string TXT_SET_MEASURETIME = "Set measurement time";
        public const string TXT_SET_TOLBAND = "Set tolerance band";
        public const string TXT_WRONG_TOLBAND = "Tolerance band value error";
        public const string TXT_SEARCH_BAND = "Search band";
        public const string TXT_SEND_POINTS = "Send points";
        /// <summary>
        /// The sentence asks for 10 or more packets as fixed text and names the Next button, whose
        /// caption is the value of TXT_NEXT. Both depend on wording kept in step by hand.
        /// </summary>
        public const string TXT_WAIT_PACKAGES = "Pass packets (10 or more) on the belt then press Next";
        public const string TXT_TEST = "Test";
        public const string TXT_CAPTURE = "Capture";

        /// <summary>
        /// These two mode names are mutually exclusive choices. TXT_UNBALANCE_NOT_ALLOWED further
        /// down refers to one of them as dependent channels mode.
        /// </summary>
        public const string TXT_JUNCTIONBOX_MODE = "Junction box mode";
        public const string TXT_NOJUNCTIONBOX_MODE = "Independent channels mode";
        public const string TXT_DIGITAL_CELLS = "Digital cells";

        // Scale
        public const string TXT_SCALE_SETTINGS = "Scale settings";
        public const string TXT_ADJUSTMENT = "Adjustment";
        public const string TXT_THEORETICAL_CALIBRATION = "Theoretical adjustment";
        public const string TXT_MAX = "Max";
        public const string TXT_RESOLUTION = "Resolution";
        public const string TXT_NUM_CHANNELS = "Number of channels";
        public const string TXT_NUM_CELLS = "Number of load cells";
        public const string TXT_NUM_SCALES = "Number of scales";
        public const string TXT_LCS_CAPACITY = "Load cells capacity";
        public const string TXT_LCS_OUTPUT = "Load cells output";
        public const string TXT_INPUT_DEADLOAD = "Input dwad load";
        public const string TXT_CAPTURE_DEADLOAD = "Capture dead load";
        public const string TXT_ZERO_ADJ = "Zero adjustment";
        public const string TXT_SET_TC_DATA = "Imposta";
        public const string TXT_EXPAND = "Expand";
        public const string TXT_NARROW = "Narrow";
        public const string TXT_MOVE = "Move";
        public const string TXT_REFRESH = "Refresh";
        public const string TXT_COARSE = "Coarse";
        /// <summary>
        /// Each HELP text is a short description paired with the label above it. TXT_SELECTIVE
        /// takes {0}, for example string.Format(TXT_SELECTIVE, 2) gives "Selective 2", while its
        /// help text takes no argument.
        /// </summary>
        public const string TXT_COARSE_HELP = "Filters vibrations";
        public const string TXT_FINE = "Fine";
        public const string TXT_FINE_HELP = "Flattens the wave";
        public const string TXT_SELECTIVE = "Selective {0}";
        public const string TXT_SELECTIVE_HELP = "Removes noise";
        public const string TXT_SET_THRESHOLD = "Set threshold";
        public const string TXT_REMOVE_THRESHOLD = "Remove threshold";
        public const string TXT_APPLY = "Apply";
        public const string TXT_MISSING_LCS_CAPACITY = "Missing load cells capacity";
        public const string TXT_WRONG_LCS_CAPACITY = "Wrong load cells capacity value";
        public const string TXT_MISSING_LCS_OUTPUT = "Missing load cells output";
        public const string TXT_WRONG_LCS_OUTPUT = "Wrong load cells output value";           
        public const string TXT_WRONG_DEADLOAD = "Wrong dead load value";
        /// <summary>
        /// This is phrased as a question, so it can serve as a confirmation rather than a hard
        /// error when Max exceeds the load cell capacity, for example Max 60 with a capacity of 50.
        /// </summary>
        public const string TXT_MAX_GT_LCS_CAPACITY = "Max greater than load cells capacity. Continue?";
        public const string TXT_WRONG_FILTERS_FILE = "Wrong filters file format";


        #region DGX DG43D
        /// <summary>
        /// The only constant inside this region.
        /// </summary>
        public const string TXT_DIGICELLS_POINTS = "Points cell";
        #endregion


        // RG78
        public const string TXT_UNSTABLE_FILTER = "Warning: {0} filter could generate unstable or stuck weight, use a higher rate";
        public const string TXT_SEND_UNSTABLE_FILTER = "Warning: {0} filter could generate unstable or stuck weight, use a higher rate.|Send anyway?";
        
        // ID setting
        public const string TXT_ID_SETTING = "ID setting";
        public const string TXT_NEW_ID = "ID";
        public const string TXT_SN_ERROR = "Missing or wrong serial number";
        public const string TXT_ID_SET_SUCCESS = "ID successfully set";
        public const string TXT_ID_SET_ERROR = "Error setting new ID";
        public const string TXT_PLATFORMS = "Platforms";
        /// <summary>
        /// TXT_PLATFORMX and TXT_PLATFORM_TITLE have the same value "Platform {0}".
        /// string.Format(TXT_PLATFORMX, 1) gives "Platform 1".
        /// </summary>
        public const string TXT_PLATFORMX = "Platform {0}";
        public const string TXT_FACTORY_SETTINGS = "Factory settings";
        /// <summary>
        /// The question form makes this a confirmation before restoring factory settings.
        /// </summary>
        public const string TXT_ASK_DEFAULT = "Set factory settings?";        
        
        // Scale calib
        public const string TXT_TOO_MANY_CHANNELS = "Set channels ({0}) greater than available ones ({1})";
        public const string TXT_CHANNELS = "Channels";
        public const string TXT_UNIT = "Unit";
        public const string TXT_DECIMALS = "Decimals";
        public const string TXT_CALPOINTS = "Calib. points";
        public const string TXT_DIVISION = "Division";
        public const string TXT_CALWEIGHT = "Calib. weight";
        public const string TXT_CALADC = "ADC points";
        public const string TXT_MULTIRABGE = "Multi range";
        public const string TXT_EQPOINTS = "Equalization coefficients";
        public const string TXT_PLATFORM_TITLE = "Platform {0}";
        /// <summary>
        /// Each per-platform text takes the platform number in {0}.
        /// string.Format(TXT_WRONG_CAPACITY2, 3) gives "Wrong capacity 2 value of platform 3". The
        /// capacity and division numbers are part of the literal.
        /// </summary>
        public const string TXT_WRONG_CAPACITY1 = "Wrong capacity 1 value of platform {0}";
        public const string TXT_WRONG_CAPACITY2 = "Wrong capacity 2 value of platform {0}";
        public const string TXT_WRONG_CAPACITY3 = "Wrong capacity 3 value of platform {0}";
        public const string TXT_WRONG_DIV1 = "Select division 1 of platform {0}";
        /// <summary>
        /// The division rule is that each one must be greater than the one before. Divisions 1, 2
        /// and 5 pass, while 2 followed by 2 triggers TXT_WRONG_DIV2.
        /// </summary>
        public const string TXT_WRONG_DIV2 = "Division 2 of platform {0} must be greater than division 1";
        public const string TXT_WRONG_DIV3 = "Division 3 of platform {0} must be greater than division 2";
        /// <summary>
        /// Two items: {0} is the coefficient and {1} is the platform.
        /// string.Format(TXT_WRONG_EQCOEFF, 2, 1) gives "Equalization coefficient 2 of platform 1
        /// is equal to zero".
        /// </summary>
        public const string TXT_WRONG_EQCOEFF = "Equalization coefficient {0} of platform {1} is equal to zero";
        public const string TXT_WRONG_CALIB_WEIGHT = "Wrong calibration weight {0} of platform {1}";
        /// <summary>
        /// The format items appear out of order, and three arguments are required. With
        /// string.Format(TXT_ERROR_CALIB_WEIGHT, 2, 3, 1), {0}=2 and {2}=1 come first and {1}=3
        /// last, giving "Calibration weight 2 platform 1 must be less than calibration weight 3".
        /// Passing two arguments throws a FormatException. TXT_ERROR_CALIB_ADC uses the same
        /// layout.
        /// </summary>
        public const string TXT_ERROR_CALIB_WEIGHT = "Calibration weight {0} platform {2} must be less than calibration weight {1}";
        public const string TXT_WRONG_CALIB_ADC = "Wrong calibration ADC points {0} of platform {1}";
        public const string TXT_ERROR_CALIB_ADC = "Calibration ADC points {0} platform {2} must be less than calibration ADC points {1}";
        /// <summary>
        /// The platform number goes in {0}. The text is shown when neither of the two range choices
        /// is set.
        /// </summary>
        public const string TXT_NO_MULRANGE = "Neither multi range not multi interval selected for platform {0}";
        public const string TXT_MULRANGE_DISABLED = "Single range";
        public const string TXT_MULRANGE_MULTIRANGE = "Multi range";
        public const string TXT_MULRANGE_MULTIINTERVAL = "Multi interval";
        public const string TXT_MISSING_MAX = "Missing Max value";
        public const string TXT_WRONG_MAX = "Wrong max value";
        public const string TXT_MISSING_UNIT = "Select unit";
        public const string TXT_MISSING_RESOLUTION = "Select resolution";
        public const string TXT_MISSING_CHANNELS = "Select channels";
        /// <summary>
        /// These are the single-platform forms of the calibration errors above, without a platform
        /// item. For example, string.Format(TXT_ERROR_CALIB_WEIGHT_VALUE, 1, 2) gives "Calibration
        /// weight 1 must be less than calibration weight 2".
        /// </summary>
        public const string TXT_MISSING_CALWEIGHT = "Missing calibration weight {0}";
        public const string TXT_WRONG_CALIB_WEIGHT_VALUE = "Wrong calibration weight {0}";
        public const string TXT_ERROR_CALIB_WEIGHT_VALUE = "Calibration weight {0} must be less than calibration weight {1}";
        public const string TXT_ERROR_CALIB_ADC_VALUE = "Calibration ADC points {0} must be less than calibration ADC points {1}";

        // Wait form
        public const string TXT_WT_ACQUISITION = "ACQUISITION";
        public const string TXT_WT_ACQUISITION_OK = "ACQUISITION OK";
        public const string TXT_WT_ACQUISITION_ERROR = "ACQUISITION ERROR";
        public const string TXT_WT_CALIBRATION_OK = "CALIBRATION OK";
        public const string TXT_WT_CALIBRATION_ERROR = "CALIBRATION ERROR";
        public const string TXT_WT_ZERO_CALIBRATION = "ZERO CALIBRATION";
        public const string TXT_WT_UNBAL_ACQUISITION = "UNBALANCE ACQUISITION";
        public const string TXT_WAIT_UC = "WAIT ...";
        public const string TXT_WT_EQUALIZATION_ZERO = "EQUALIZATION ZERO";
        public const string TXT_WT_EQUALIZATION_CHANNEL = "EQUALIZATION {0}";

        // Scale
        public const string TXT_NOT_CALIBRATED_SCALE = "NOT CALIBRATED";
        public const string TXT_NOT_AVAILABLE_FUNCTION = "FUNCTION NOT AVAILABLE";

        // Config
        public const string TXT_USER_MODE = "User mode";
        public const string TXT_COMMUNICATION_SETTINGS = "Communication settings";
        public const string TXT_EXPERT = "Expert";
        public const string TXT_ADVANCED = "Advanced";
        public const string TXT_PORT = "Port";
        public const string TXT_SELECTION = "Selection";

        // Analysis
        public const string TXT_NO_OVERLAP_RATE_ERROR = "Weighs have diferent rates";
        public const string TXT_NO_OVERLAP_UNIT_ERROR = "Weighs have diferent unit";
        public const string TXT_NO_OVERLAP_DEC_ERROR = "Weighs have diferent decimals";
        public const string TXT_ENABLE_SELECTION = "Enable selection";
        public const string TXT_MANAGE_SELECTION = "Manage selection";
        /// <summary>
        /// Short column or field captions. TXT_WEIGHS_NR is an abbreviation ending in a period.
        /// </summary>
        public const string TXT_WEIGHS_NR = "Nr.";
        public const string TXT_MIN = "Min";
        public const string TXT_AVG = "Avg";
        public const string TXT_CLEAR = "Clear";

        /// <summary>
        /// This is a plain statement with no argument, so the indicator is not named in the text.
        /// </summary>
        public const string TXT_ERROR_NO_CHECK = "Connected indicator does not have check function";

        public const string TXT_BUFFERED_WEIGHS = "Buffered weighs";
        public const string TXT_READ = "Read";
        public const string TXT_EXPORT_WEIGHS = "Export weighs";
        public const string TXT_DIFF = "Difference";
        public const string TXT_WEIGH_IN_TOL = "Weigh in tolerance";
        public const string TXT_WEIGH_ERROR = "Acquisition error";
        public const string TXT_FILTER = "Filter";
        /// <summary>
        /// The split and selection texts start here. Their error messages below cover thresholds,
        /// start item and item count.
        /// </summary>
        public const string TXT_ADD_SELECTION = "Add new weigh with selected data";
        public const string TXT_CUT_SELECTION = "Cut selected data";
        public const string TXT_DIVIDE_SELECTION = "Split data";
        public const string TXT_SPLIT_START_THRESHOLD = "Start threshold";
        public const string TXT_SPLIT_STOP_THRESHOLD = "Stop threshold";
        public const string TXT_SPLIT_START_ITEM = "Start item";
        public const string TXT_SPLIT_NUM_ITEMS = "Number of items";
        public const string TXT_WRONG_START_TH_VALUE = "Wrong start threshold value";
        /// <summary>
        /// The capacity limit is named in words only. The actual capacity value is never filled in.
        /// </summary>
        public const string TXT_START_TH_VALUE_OVER_CAPACITY = "Start threshold value over scale capacity";
        public const string TXT_WRONG_STOP_TH_VALUE = "Wrong stop threshold value";
        public const string TXT_STOP_TH_VALUE_OVER_CAPACITY = "Stop threshold value over scale capacity";
        /// <summary>
        /// The start threshold must be greater than the stop threshold: start 50 with stop 20 meets
        /// it, while start 20 with stop 50 matches this message.
        /// </summary>
        public const string TXT_START_STOP_TH_ERROR = "Start threshold value must be greater than stop threshold one";
        public const string TXT_START_ITEM_ERROR = "Wrong start item value";
        public const string TXT_NUM_ITEMS_ERROR = "Wrong number of items value";

        /// <summary>
        /// These are labels and errors for the reference weight settings. They mirror the general
        /// setting time and measuring time texts under their own names.
        /// </summary>
        public const string TXT_CHECK_STARTREF_MODE= "Ref. weight correction mode";
        public const string TXT_CHECK_STARTREF_SETTING_TIME = "Ref. setting time";
        public const string TXT_CHECK_STARTREF_MEASURING_TIME = "Ref. measuring time";
        public const string TXT_WRONG_STARTREF_SETTING_TIME = "Wrong reference weight setting time value";
        public const string TXT_WRONG_STARTREF_MEASURING_TIME = "Wrong reference weight measuring time value";
             
        /// <summary>
        /// Autozero range and time each have a WRONG text here. TXT_WRONG_TARGET repeats the value
        /// of TXT_WRONG_PACKAGE_WEIGHT as a separate constant.
        /// </summary>
        public const string TXT_WRONG_AUTOZERO_RANGE  = "Wrong autozero range value";
        public const string TXT_WRONG_AUTOZERO_TIME = "Wrong autozero time value";
        public const string TXT_AUTOZERO_RANGE = "Autozero range";
        public const string TXT_AUTOZERO_TIME = "Autozero interval";
        public const string TXT_WRONG_TARGET = "Wrong package weight value";


        // About
        public const string TXT_ABOUT = "About {0}";
        public const string TXT_SW_RELEASE = "Software release";
        public const string TXT_LICENSE_NR = "License Nr.";
        public const string TXT_LICENSE_RELEASE_DATE = "Release date";
        public const string TXT_LICENSE_EXPIRY_DATE = "Expiry date";
        public const string TXT_AUTHOR = "Author";
        public const string TXT_LOG_ENABLE = "Log enable";
        public const string TXT_ON_LINE = "On-line";
        public const string TXT_OFF_LINE = "Off-line";
        /// <summary>
        /// The final skip and measured data texts refer to percentages of the data.
        /// </summary>
        public const string TXT_FINAL_SKIP_PERC = "Final skipped data";
        public const string TXT_DATA_PERC = "Measured data";
        public const string TXT_MISSING_FINAL_SKIP_PERC = "Missing final skipped data percentage";
        public const string TXT_WRONG_FINAL_SKIP_PERC = "Wrong final skipped data percentage";
        public const string TXT_MISSING_MEASURING_PERC = "Missing measuring data percentage";
        public const string TXT_WRONG_MEASURING_PERC = "Wrong measuring data percentage";
        /// <summary>
        /// The rule is that the two percentages together must not exceed 100. 30 skipped plus 60
        /// measured is 90 and passes, while 30 plus 80 is 110 and matches this message.
        /// </summary>
        public const string TXT_WRONG_SETTING_MEASURING_PERC = "Final skipped data percentage plus measuring data percentage greater than 100";
        /// <summary>
        /// Four not-allowed texts for features the connected indicator lacks. None names the
        /// indicator or the feature in a format item.
        /// </summary>
        public const string TXT_CAPTURE_NOT_ALLOWED = "Capture type not allowed with the connected indicator";
        public const string TXT_CHECK_MODE_NOT_ALLOWED = "Check working mode not allowed with the connected indicator";
        public const string TXT_STARTREF_MODE_NOT_ALLOWED = "Reference weight computation not allowed with the connected indicator";
        public const string TXT_AUTOZERO_NOT_ALLOWED = "Autozero not allowed with the connected indicator";

        // Unbalance management
        public const string TXT_LOADCELLS = "Loadcells";
        public const string TXT_LOADCELL = "Loadcell";
        public const string TXT_UNBALANCE_NOT_ALLOWED = "Allowed in dependent channels mode only";
        public const string TXT_UNBALANCE_MANAGEMENT = "Read loadcells";
        public const string TXT_MAX_IMBALANCE = "Max imbalance";
        public const string TXT_MAX_IMBALANCE_ZERO = "Max imbalance zero";        
        public const string TXT_IMBALANCE_ALARM_DELAY = "Alarm delay";
        public const string TXT_STORED_LOAD = "Stored load";
        public const string TXT_EQUALIZ_COEFF = "Eq. coeff.";        
        public const string TXT_CELL_ERROR = "Error";
        public const string TXT_CELL_EXCLUDED = "Ecluded";
        public const string TXT_CELL_IMBALANCED = "Over max imbalance";
        public const string TXT_STORE_LOAD = "Store load";
        public const string TXT_SEND_UNBALANCE = "Send unbalance";        
        
        /// <summary>
        /// MISSING and FORMAT pairs for the three unbalance parameters: max unbalance, max
        /// unbalance zero and alarm time.
        /// </summary>
        public const string TXT_ERR_MISSING_UNBALANCE = "Missing max unbalance parameter";
        public const string TXT_ERR_FORMAT_UNBALANCE = "Wrong max unbalance value";
        public const string TXT_ERR_MISSING_UNBALANCE_ZERO = "Missing max unbalance zero parameter";
        public const string TXT_ERR_FORMAT_UNBALANCE_ZERO = "Wrong max unbalance zero value";        
        public const string TXT_ERR_MISSING_UNBALANCE_ALARM_TIME = "Missing alarm time parameter";
        public const string TXT_ERR_FORMAT_UNBALANCE_ALARM_TIME = "Wrong unbalance alarm time value";

        public const string TXT_START_EQUALIZATION = "Start equalization";
        public const string TXT_CLEAR_EQUALIZATION = "Clear equalization";        
        /// <summary>
        /// This is a question, so it fits a confirmation before TXT_CLEAR_EQUALIZATION takes
        /// effect.
        /// </summary>
        public const string TXT_CONFIRM_CLEAR_EQUALIZATION = "Are you sure you want to clear equalization?";
        public const string TXT_EQUALIZATION_ZERO = "Equalization zero";
        /// <summary>
        /// {0} is the cell number: string.Format(TXT_EQUALIZATION_CH, 2) gives "Equaliz. cell 2".
        /// </summary>
        public const string TXT_EQUALIZATION_CH = "Equaliz. cell {0}";

        // Indicator advanced-settings
        public const string TXT_SCALE_ADVANCED_SETTINGS = "Scale advanced settings";
        public const string TXT_AUTOZERO = "Autozero";
        public const string TXT_ZERO_RANGE = "Zero range";
        public const string TXT_ZERO_TRACKING_DIVS = "Zero tracking divisions";
        public const string TXT_ZERO_TRACKING_SPEED = "Zero tracking speed";
        public const string TXT_STABILITY_DIVS = "Stability divisions";
        public const string TXT_STABILITY_TIME = "Stability detection time";
        public const string TXT_STABILITY_FILTER_TIME = "Stability filter time";
        public const string TXT_STABILITY_FILTER_DIVISIONS = "Stability filter unlock divisions";
        public const string TXT_PEAK_LOCK_DIVS = "Stability lock divisions";
        public const string TXT_PEAK_LOCK_TIME = "Stability lock time";
        public const string TXT_PEAK_LOCKED_DIVS = "Stability locked divisions";
        public const string TXT_PEAK_DIVS = "Peak divisions";
        public const string TXT_PEAK_TIME = "peak time";
        public const string TXT_WRONG_AUTOZERO_BAND_VALUE = "Wrong autozero band value";
        /// <summary>
        /// The OUT_RANGE texts carry their limits as format items, and some add a unit after the
        /// item. string.Format(TXT_AUTOZERO_BAND_VALUE_OUT_RANGE, 5) gives "Max allowed autozero
        /// band is 5%".
        /// </summary>
        public const string TXT_AUTOZERO_BAND_VALUE_OUT_RANGE = "Max allowed autozero band is {0}%";
        public const string TXT_WRONG_ZERO_BAND_VALUE = "Wrong zero band value";
        public const string TXT_ZERO_VALUE_BAND_OUT_RANGE = "Max allowed zero band is {0}%";
        public const string TXT_WRONG_ZERO_TRACKING_SPEED_VALUE = "Wrong zero_trackin speed value";
        /// <summary>
        /// Range texts take two arguments, the lower and the upper bound.
        /// string.Format(TXT_ZERO_TRACKING_SPEED_OUT_RANGE, 100, 1000) gives "Zero tracking speed
        /// must be in the range 100-1000ms", with the unit attached straight after {1}.
        /// </summary>
        public const string TXT_ZERO_TRACKING_SPEED_OUT_RANGE = "Zero tracking speed must be in the range {0}-{1}ms";        
        public const string TXT_WRONG_STABILITY_DIVISIONS_VALUE = "Wrong stability divisions value";
        public const string TXT_STABILITY_DIVISIONS_OUT_RANGE = "Max allowed stability divisions value is {0}";
        public const string TXT_WRONG_STABILITY_TIME_VALUE = "Wrong stability detection time value";
        public const string TXT_STABILITY_TIME_OUT_RANGE = "Stability detection time must be in the range {0}-{1}ms";
        public const string TXT_WRONG_STABILITY_FILTER_TIME_VALUE = "Wrong stability filter time value";
        public const string TXT_STABILITY_FILTER_TIME_OUT_RANGE = "Stability filter time must be in the range {0}-{1}ms";
        public const string TXT_WRONG_STABILITY_FILTER_DIVISIONS_VALUE = "Wrong stability filter unlock divisions value";
        /// <summary>
        /// This range has no unit suffix, unlike the time ranges above. A call with 1 and 10 gives
        /// "...must be in the range 1-10".
        /// </summary>
        public const string TXT_STABILITY_FILTER_DIVISIONS_OUT_RANGE = "Stability filter unlock divisions must be in the range {0}-{1}";
        public const string TXT_WRONG_PEAK_LOCK_DIVS_VALUE = "Wrong stability lock divisions value";
        public const string TXT_PEAK_LOCK_DIVS_OUT_RANGE = "Max allowed stability lock divisions is {0}";
        public const string TXT_WRONG_PEAK_LOCK_TIME_VALUE = "Wrong stability lock time value";
        /// <summary>
        /// The single-limit time texts end in "ms" after {0}, for example "Max allowed peak lock
        /// time is 200ms" for an argument of 200.
        /// </summary>
        public const string TXT_PEAK_LOCK_TIME_OUT_RANGE = "Max allowed stability lock time is {0}ms";
        public const string TXT_WRONG_PEAK_LOCKED_DIVS_VALUE = "Wrong stability locked divisions value";
        public const string TXT_PEAK_LOCKED_DIVS_OUT_RANGE = "Max allowed stability locked divisions is {0}";
        public const string TXT_WRONG_PEAK_DIVS_VALUE = "Wrong peak divisions value";
        public const string TXT_PEAK_DIVS_OUT_RANGE = "Max allowed peak divisions is {0}";
        public const string TXT_WRONG_PEAK_TIME_VALUE = "Wrong peak time value";
        public const string TXT_PEAK_TIME_OUT_RANGE = "Max allowed peak time is {0}ms";

        /// <summary>
        /// A question with a '|' in the middle, followed by a note in parentheses. The '|' is an
        /// ordinary character in the constant, so how it is presented depends on the display code.
        /// </summary>
        public const string TXT_ASK_REBOOT_INDICATOR = "To properly work the indicator should be reboothed. Reboot it?|(If the communication port is not the USB one be sure to have USB protocol set different from Modbus)";
        /// <summary>
        /// {0} is the position of the application name.
        /// </summary>
        public const string TXT_UNMANAGEABLE_INDICATOR = "The connected indicator cannot be managed by {0}";
        /// <summary>
        /// Two items: {0} is the application name and {1} is the minimum indicator release. Both
        /// arguments must be passed, or string.Format throws a FormatException.
        /// </summary>
        public const string TXT_UNMANAGEABLE_FW_RELEASE = "The minimum indicator release allowed to communicate with the current {0} application is {1}";

    }
}
