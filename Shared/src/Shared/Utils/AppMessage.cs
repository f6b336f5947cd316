/*
 * Shows the application's fixed set of message boxes from a table indexed by public message
 * numbers, putting an optional caller string in place of the {X} placeholder. ShowMessage picks
 * the owner window in order: an owner passed with useOwner, else the one stored by SetOwner, else
 * a temporary topmost form. It returns the DialogResult so callers can act on Yes, No or Cancel.
 * The number fields and the table entries match by position, so a new message needs a new number
 * and a new entry at that same position.
 */
using System.Windows.Forms;

namespace Shared.Utils
{
    public static class AppMessage
    {
        /// <summary>
        /// Ten entries, matching the message numbers 0 to 9 and the size of _messageInfo.
        /// </summary>
        private const int NumberOfMessages = 10;

        /// <summary>
        /// Each number is the index of its entry in _messageInfo, so these values and the table
        /// order must stay in step.
        /// </summary>
        public static int NoRFSFoundUsingDefaultConfiguration = 0;
        public static int NoRFSConnected = 1;
        public static int NoConfigurationFirstTime = 2;
        public static int ConfigurationUpdatedSuccessfully = 3;
        public static int ErrorUpdateingConfiguration = 4;
        public static int ScanInProgressPleaseStopBEforeClosing = 5;
        public static int SaveChangesToThisProject = 6;
        public static int VNANotSelected = 7;
        public static int PowerMeterNotSelected = 8;
        public static int SCPIError = 9;


        /// <summary>
        /// Shared by every ShowMessage call in the process; null until SetOwner is called, which
        /// sends calls to the topmost-form fallback.
        /// </summary>
        private static Form _owner = null;

        /// <summary>
        /// Entry order defines the message numbers; only index 6 (save prompt) and index 9 (SCPI
        /// failure) contain the {X} placeholder, and index 6 is the only YesNoCancel box.
        /// </summary>
        private static readonly MessageInfo[] _messageInfo =
        {
             new MessageInfo
                (
                "No RFS found, RFViewer will try to use the scan's (EID) configuration file, if not found - will use the last uploaded configuration file.",
                "RFS",
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk, 
                MessageBoxDefaultButton.Button1
                ),

            new MessageInfo
                (
                "RFS not connected.", 
                "Error", 
                MessageBoxButtons.OK, 
                MessageBoxIcon.Asterisk, 
                MessageBoxDefaultButton.Button1
                ),
 
            new MessageInfo
                (
                "Running RFViewer for the first time or not correct configuration file.\n Do you want to update the configuration file?", 
                "Configuration file Error", 
                MessageBoxButtons.YesNo, 
                MessageBoxIcon.Question, 
                MessageBoxDefaultButton.Button1
                ),

            new MessageInfo
                (
                "Configuration Updated Successfully!", 
                "Configuration", 
                MessageBoxButtons.OK, 
                MessageBoxIcon.Asterisk, 
                MessageBoxDefaultButton.Button1
                ),

            new MessageInfo
                (
                "Error Updating Configuration! ", 
                "Communication", 
                MessageBoxButtons.OK, 
                MessageBoxIcon.Hand, 
                MessageBoxDefaultButton.Button1
                ),

            new MessageInfo("A Scan is in progress, please stop before Closing! ", "Scan in progress", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1),

            new MessageInfo
                (
                "Save changes to {X}? ", 
                "Save", 
                MessageBoxButtons.YesNoCancel, 
                MessageBoxIcon.Question, 
                MessageBoxDefaultButton.Button1
                ),

            new MessageInfo
                (
                "VNA not selected", 
                "VNA Missing", 
                MessageBoxButtons.OK, 
                MessageBoxIcon.Hand, 
                MessageBoxDefaultButton.Button1
                ),

            new MessageInfo
                (
                "Power Meter not selected", 
                "Power Meter Missing", 
                MessageBoxButtons.OK, 
                MessageBoxIcon.Hand, 
                MessageBoxDefaultButton.Button1
                ),

            new MessageInfo
                (
                "Executing {X} failed, Aborting Scan", 
                "SCPI Error", 
                MessageBoxButtons.OK, 
                MessageBoxIcon.Hand, 
                MessageBoxDefaultButton.Button1
                )
        };

        /// <summary>
        /// Used to internally set the owner for all message boxes
        /// </summary>
        /// <param name="owner"></param>
        public static void SetOwner(Form owner)
        {
            // Stays in effect for every later ShowMessage call made without useOwner; passing null
            // brings back the temporary topmost owner.
            _owner = owner;
        }

        /// <summary>
        /// Display a MessageBox using the built in message number
        /// The message box allows usage with both Yes/No type
        /// custom messages or standard message replacements for
        /// example for "RFS Detected {X}" the {X} can be replaced
        /// with the unit.s serial number or for "Save change to {X}?"
        /// the {X} can be passed the file's name.
        /// </summary>
        /// <param name="number">Message number - from constants defined above</param>
        /// <param name="str">Optional string to be replace in message</param>
        /// <param name="useOwner"></param>
        /// <param name="owner">pass MessageBox owner</param>
        /// <returns>Result of MessageBox.Show(...)</returns>
        public static DialogResult ShowMessage(int number, string str = "", bool useOwner = false, Form owner = null)
        {
            // Numbers greater than the table length throw here; any other index outside 0 to 9
            // throws IndexOutOfRangeException at the array access below.
            if (number > _messageInfo.Length)
            {
                throw new System.IndexOutOfRangeException();
            }

            // An explicit owner wins over the stored _owner and is passed on as given, even when
            // null.
            if (useOwner == true)
            {
                // Replace removes the placeholder when str is left empty; for example
                // ShowMessage(SaveChangesToThisProject, "scan1") shows "Save changes to scan1? "
                // with Yes, No and Cancel.
                return MessageBox.Show
                    (
                    owner,
                    _messageInfo[number].Text.Replace("{X}", str),
                    _messageInfo[number].Caption,
                    _messageInfo[number].Buttons,
                    _messageInfo[number].Icon,
                    _messageInfo[number].DefaultButton
                    );
            }

            // Used when no explicit owner was requested but SetOwner stored one.
            if (_owner != null)
            {
                return MessageBox.Show
                    (
                    _owner,
                    _messageInfo[number].Text.Replace("{X}", str),
                    _messageInfo[number].Caption,
                    _messageInfo[number].Buttons,
                    _messageInfo[number].Icon,
                    _messageInfo[number].DefaultButton
                    );
            }
            
            // With no owner available, a new TopMost form that is never shown becomes the owner,
            // so the box is tied to a topmost window; the using block disposes it afterwards.
            using (Form topMostFrom = new Form() { TopMost = true })
            {
                DialogResult ret = MessageBox.Show
                    (
                    topMostFrom,
                    _messageInfo[number].Text.Replace("{X}", str),
                    _messageInfo[number].Caption,
                    _messageInfo[number].Buttons,
                    _messageInfo[number].Icon,
                    _messageInfo[number].DefaultButton
                    );
                topMostFrom.Dispose();

                return ret;
            }
        }


        /// <summary>
        ///  Internal message information structure
        /// </summary>
        private struct MessageInfo
        {
            public string Text;
            public string Caption;
            public MessageBoxButtons Buttons;
            public MessageBoxIcon Icon;
            public MessageBoxDefaultButton DefaultButton;
            
            /// <summary>
            /// Copies the five display settings as given; the table above creates one instance per
            /// message.
            /// </summary>
            public MessageInfo(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
            {
                Text = text;
                Caption = caption;
                Buttons = buttons;
                Icon = icon;
                DefaultButton = defaultButton;
            }
        }
    }

}
