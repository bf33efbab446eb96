/*
 * Turns a response code byte received for a command into a meaning key and its English text.
 * GetCommandResponseCodeMessage finds the first ResponseCodes entry whose Code matches and asks it
 * for a key given the command number. It then looks that key up in strDefaultDict, which the
 * static constructor fills. Entries built as HCommandMultipleRC give one response code different
 * meanings for different commands. GetCommandRCType classifies a code by numeric ranges alone and
 * never reads the table.
 */
using System;
using System.Collections.Generic;

namespace Selbera.Comm.HartProtocal.Common {
    public class HCommandResponseCodes {
        /// <summary>
        /// Fallback key used when no table entry yields a meaning. It is also added to
        /// strDefaultDict, so it resolves to the text "Undefined".
        /// </summary>
        public static readonly string RC_Undefined_KEY = "RC_Undefined";
        /// <summary>
        /// Maps meaning keys to display text. StringDictionary compares keys case-insensitively,
        /// and Add throws on a repeated key, so each key can be added only once. Per-command keys
        /// follow RC_&lt;code&gt;_&lt;index&gt;: RC_9_1 is the second definition listed for
        /// response 9.
        /// </summary>
        private static System.Collections.Specialized.StringDictionary strDefaultDict =
            new System.Collections.Specialized.StringDictionary();
        /// <summary>
        /// Fills the text table once, before the class is first used. A key used in ResponseCodes
        /// that has no line here still resolves, but to the text "Undefined".
        /// </summary>
        static HCommandResponseCodes() {
            strDefaultDict.Add(RC_Undefined_KEY, "Undefined");
            strDefaultDict.Add("RC_0", "No Command-Specific Errors");
            strDefaultDict.Add("RC_2", "Invalid Selection");
            strDefaultDict.Add("RC_3", "Passed Parameter Too Large");
            strDefaultDict.Add("RC_4", "Passed Parameter Too Small");
            strDefaultDict.Add("RC_5", "Too Few Data Bytes Received");
            strDefaultDict.Add("RC_6", "Device-Specific Command Error");
            strDefaultDict.Add("RC_7", "In Write Protect Mode");
            strDefaultDict.Add("RC_16", "Access Restricted");
            strDefaultDict.Add("RC_17", "Invalid Device Variable Index");
            strDefaultDict.Add("RC_18", "Invalid Units Code");
            strDefaultDict.Add("RC_19", "Device Variable Index Not Allowed");
            strDefaultDict.Add("RC_20", "Invalid Extended Command Number");
            strDefaultDict.Add("RC_21", "Invalid I/O card number");
            strDefaultDict.Add("RC_22", "Invalid Channel number");
            strDefaultDict.Add("RC_23", "Sub-device Response Too Long");
            strDefaultDict.Add("RC_32", "Busy");
            strDefaultDict.Add("RC_33", "Delayed Response Initiated");
            strDefaultDict.Add("RC_34", "Delayed Response Running");
            strDefaultDict.Add("RC_35", "Delayed Response Dead");
            strDefaultDict.Add("RC_36", "Delayed Response Conflict");
            strDefaultDict.Add("RC_64", "Command Not Implemented");
            strDefaultDict.Add("RC_8_0", "Update Failure");
            strDefaultDict.Add("RC_8_1", "Set to Nearest Possible Value");
            strDefaultDict.Add("RC_9_0", "Lower Range Value Too High");
            strDefaultDict.Add("RC_9_1", "Applied Process Too High");
            strDefaultDict.Add("RC_9_2", "Invalid Date Code Detected");
            strDefaultDict.Add("RC_9_3", "Incorrect Loop Current Mode or Value");
            strDefaultDict.Add("RC_10_0", "Lower Range Value Too Low");
            strDefaultDict.Add("RC_10_1", "Applied Process Too Low");
            strDefaultDict.Add("RC_11_0", "Upper Range Value Too High");
            strDefaultDict.Add("RC_11_1", "Loop Current Not Active(Device In Multidrop Mode)");
            strDefaultDict.Add("RC_12_0", "Invalid Mode Selection");
            strDefaultDict.Add("RC_12_1", "Upper Range Value Too Low");
            strDefaultDict.Add("RC_29_0", "Invalid Span");
            strDefaultDict.Add("RC_14_0", "Span Too Small");
            strDefaultDict.Add("RC_14_1", "New Lower Range Value Pushed");
        }

        /// <summary>
        /// Classification depends only on the byte value, so adding entries to ResponseCodes does
        /// not change its result.
        /// </summary>
        public static HCommandRCType GetCommandRCType(byte rc) {
            // One-meaning errors: 1 to 7, 16 to 23 and 32 to 64. For example, 5 gives SingleError.
            if ((rc >= 1 && rc <= 7) || (rc >= 16 && rc <= 23) || (rc >= 32 && rc <= 64)) {
                return HCommandRCType.SingleError;
            } else if ((rc >= 9 && rc <= 13) || rc == 15 || rc == 28 || rc == 29 || (rc >= 65 && rc <= 95)) {
                // Reached for 9 to 13, 15, 28, 29 and 65 to 95. For example, 9 gives
                // MultipleError.
                return HCommandRCType.MultipleError;
            } else if ((rc >= 24 && rc <= 27) || (rc >= 96 && rc <= 111)) {
                // Reached for 24 to 27 and 96 to 111.
                return HCommandRCType.SingleWarning;
            } else if (rc == 8 || rc == 14 || rc == 30 || rc == 31 || (rc >= 112 && rc <= 127)) {
                // Reached for 8, 14, 30, 31 and 112 to 127.
                return HCommandRCType.MultipleWarning;
            } else {
                // Reached only for 0 and 128 to 255, because the branches above cover every value
                // from 1 to 127.
                return HCommandRCType.Unknown;
            }
        }

        /// <summary>
        /// Searched linearly by GetCommandResponseCodeMessage, and the first entry with a matching
        /// Code wins, so a second entry for a code already listed would never be reached.
        /// HCommandMultipleRC entries choose the key by command number. For response 9, command 36
        /// or 43 gives RC_9_1, command 18 gives RC_9_2, and a command in none of the lists gives an
        /// empty key. No entry exists for 13, 15, 28, 30, 31, 65 to 95, or 112 and above, so those
        /// codes resolve to RC_Undefined.
        /// </summary>
        private static HCommandRC[] ResponseCodes = new HCommandRC[] {
                new HCommandRC(0, HCommandRCType.Success, "RC_0"),
                new HCommandRC(1, HCommandRCType.SingleError),
                new HCommandRC(2, HCommandRCType.SingleError, "RC_2"),
                new HCommandRC(3, HCommandRCType.SingleError, "RC_3"),
                new HCommandRC(4, HCommandRCType.SingleError, "RC_4"),
                new HCommandRC(5, HCommandRCType.SingleError, "RC_5"),
                new HCommandRC(6, HCommandRCType.SingleError, "RC_6"),
                new HCommandRC(7, HCommandRCType.SingleError, "RC_7"),
                new HCommandRC(16, HCommandRCType.SingleError, "RC_16"),
                new HCommandRC(17, HCommandRCType.SingleError, "RC_17"),
                new HCommandRC(18, HCommandRCType.SingleError, "RC_18"),
                new HCommandRC(19, HCommandRCType.SingleError, "RC_19"),
                new HCommandRC(20, HCommandRCType.SingleError, "RC_20"),
                new HCommandRC(21, HCommandRCType.SingleError, "RC_21"),
                new HCommandRC(22, HCommandRCType.SingleError, "RC_22"),
                new HCommandRC(23, HCommandRCType.SingleError, "RC_23"),
                new HCommandRC(24, HCommandRCType.SingleWarning),
                new HCommandRC(25, HCommandRCType.SingleWarning),
                new HCommandRC(26, HCommandRCType.SingleWarning),
                new HCommandRC(27, HCommandRCType.SingleWarning),
                new HCommandRC(32, HCommandRCType.SingleError, "RC_32"),
                new HCommandRC(33, HCommandRCType.SingleError, "RC_33"),
                new HCommandRC(34, HCommandRCType.SingleError, "RC_34"),
                new HCommandRC(35, HCommandRCType.SingleError, "RC_35"),
                new HCommandRC(36, HCommandRCType.SingleError, "RC_36"),
                new HCommandRC(37, HCommandRCType.SingleError),
                new HCommandRC(38, HCommandRCType.SingleError),
                new HCommandRC(39, HCommandRCType.SingleError),
                new HCommandRC(40, HCommandRCType.SingleError),
                new HCommandRC(41, HCommandRCType.SingleError),
                new HCommandRC(42, HCommandRCType.SingleError),
                new HCommandRC(43, HCommandRCType.SingleError),
                new HCommandRC(44, HCommandRCType.SingleError),
                new HCommandRC(45, HCommandRCType.SingleError),
                new HCommandRC(46, HCommandRCType.SingleError),
                new HCommandRC(47, HCommandRCType.SingleError),
                new HCommandRC(48, HCommandRCType.SingleError),
                new HCommandRC(49, HCommandRCType.SingleError),
                new HCommandRC(50, HCommandRCType.SingleError),
                new HCommandRC(51, HCommandRCType.SingleError),
                new HCommandRC(52, HCommandRCType.SingleError),
                new HCommandRC(53, HCommandRCType.SingleError),
                new HCommandRC(54, HCommandRCType.SingleError),
                new HCommandRC(55, HCommandRCType.SingleError),
                new HCommandRC(56, HCommandRCType.SingleError),
                new HCommandRC(57, HCommandRCType.SingleError),
                new HCommandRC(58, HCommandRCType.SingleError),
                new HCommandRC(59, HCommandRCType.SingleError),
                new HCommandRC(60, HCommandRCType.SingleError),
                new HCommandRC(61, HCommandRCType.SingleError),
                new HCommandRC(62, HCommandRCType.SingleError),
                new HCommandRC(63, HCommandRCType.SingleError),
                new HCommandRC(64, HCommandRCType.SingleError, "RC_64"),
                new HCommandRC(96, HCommandRCType.SingleWarning),
                new HCommandRC(97, HCommandRCType.SingleWarning),
                new HCommandRC(98, HCommandRCType.SingleWarning),
                new HCommandRC(99, HCommandRCType.SingleWarning),
                new HCommandRC(100, HCommandRCType.SingleWarning),
                new HCommandRC(101, HCommandRCType.SingleWarning),
                new HCommandRC(102, HCommandRCType.SingleWarning),
                new HCommandRC(103, HCommandRCType.SingleWarning),
                new HCommandRC(104, HCommandRCType.SingleWarning),
                new HCommandRC(105, HCommandRCType.SingleWarning),
                new HCommandRC(106, HCommandRCType.SingleWarning),
                new HCommandRC(107, HCommandRCType.SingleWarning),
                new HCommandRC(108, HCommandRCType.SingleWarning),
                new HCommandRC(109, HCommandRCType.SingleWarning),
                new HCommandRC(110, HCommandRCType.SingleWarning),
                new HCommandRC(111, HCommandRCType.SingleWarning),
                new HCommandMultipleRC( 9, HCommandRCType.MultipleError, new HMultipleRCDefinition[] {
                    new HMultipleRCDefinition(new byte[] { 35 }, "RC_9_0"),
                    new HMultipleRCDefinition(new byte[] { 36, 43 }, "RC_9_1"),
                    new HMultipleRCDefinition(new byte[] { 18 }, "RC_9_2"),
                    new HMultipleRCDefinition(new byte[] { 45, 46 }, "RC_9_3")
                }),
                new HCommandMultipleRC( 10, HCommandRCType.MultipleError, new HMultipleRCDefinition[] {
                    new HMultipleRCDefinition(new byte[] { 35 }, "RC_10_0"),
                    new HMultipleRCDefinition(new byte[] { 36, 43 }, "RC_10_1")
                }),
                new HCommandMultipleRC( 11, HCommandRCType.MultipleError, new HMultipleRCDefinition[] {
                    new HMultipleRCDefinition(new byte[] { 35 }, "RC_11_0"),
                    new HMultipleRCDefinition(new byte[] { 40, 45, 46 }, "RC_11_1")
                }),
                new HCommandMultipleRC( 12, HCommandRCType.MultipleError, new HMultipleRCDefinition[] {
                    new HMultipleRCDefinition(new byte[] { 6 }, "RC_12_0"),
                    new HMultipleRCDefinition(new byte[] { 35 }, "RC_12_1")
                }),
                new HCommandMultipleRC( 29, HCommandRCType.MultipleError, new HMultipleRCDefinition[] {
                    new HMultipleRCDefinition(new byte[] { 35 }, "RC_29_0")
                }),
                new HCommandMultipleRC( 8, HCommandRCType.MultipleWarning, new HMultipleRCDefinition[] {
                    new HMultipleRCDefinition(new byte[] { 1, 2 }, "RC_8_0"),
                    new HMultipleRCDefinition(new byte[] { 34, 35, 36, 55, 59 }, "RC_8_1")
                }),
                new HCommandMultipleRC( 14, HCommandRCType.MultipleWarning, new HMultipleRCDefinition[] {
                    new HMultipleRCDefinition(new byte[] { 35, 36 }, "RC_14_0"),
                    new HMultipleRCDefinition(new byte[] { 37 }, "RC_14_1")
                })
        };

        /// <summary>
        /// Returns the meaning key and its text for response code rsCode received in reply to
        /// command cmd. Example: cmd 36 with rsCode 9 reaches the HCommandMultipleRC for 9, skips
        /// its {35} definition, matches {36, 43} and returns (RC_9_1, Applied Process Too High).
        /// The key returned is never null or empty, and neither is the text.
        /// </summary>
        public static KeyValuePair<string, string> GetCommandResponseCodeMessage(
            byte cmd, byte rsCode) {
            string key = null;
            string val = null;
            // Stops at the first entry whose Code equals rsCode. If none matches, key stays null.
            foreach (var item in ResponseCodes) {
                if (item.Code == rsCode) {
                    key = item.GetMeaningKey(cmd);
                    break;
                }
            }
            // Covers both no matching entry and an entry whose GetMeaningKey gave null or empty.
            // One example is rsCode 9 for cmd 50, which appears in none of code 9's command lists.
            if (string.IsNullOrEmpty(key)) {
                key = RC_Undefined_KEY;
            }

            // The lookup ignores case. A key the table produced but the dictionary lacks is kept
            // in the result and paired with the text "Undefined".
            if (strDefaultDict.ContainsKey(key))
                val = strDefaultDict[key];
            else
                val = "Undefined";

            return new KeyValuePair<string, string>(key, val);
        }
    }

}
