/*
 * Reports TWAIN failures as an exception whose Message is fixed at construction: "Exception" by
 * default, the caller's text, or, for a TwStatus, the text mapped to its condition code. The base
 * Exception constructor is given no message, which is why Message is overridden to return the
 * stored text. Only the TwStatus constructor sets Status.
 */
using System;
using System.Collections.Generic;

namespace Cydebex.Interop
{
    public class TwainException : Exception
    {
        private readonly string _message;

        /// <summary>
        /// Built anew for each exception instance. Paperjam and Paperdoublefeed map to the same
        /// text.
        /// </summary>
        private readonly Dictionary<TwCc, string> _messages = new Dictionary<TwCc, string>{
                { TwCc.Success, "Operation worked." },
                { TwCc.Bummer, "General failure. Unload Source immediately." },
                { TwCc.Lowmemory, "Not enough memory to complete operation." },
                { TwCc.Nods, "Source Manager unable to find the specified Source." },
                { TwCc.Maxconnections, "Source is connected to maximum supported number of applications." },
                { TwCc.Operationerror, "Source or Source Manager reported an error to the user and handled the error; no application action required." },
                { TwCc.Badcap, "Capability not supported by Source or operation is not supported on capability, or capability had dependencies on other capabilities and cannot be operated upon at this time." },
                { TwCc.Seqerror, "Unrecognized operation triplet." },
                { TwCc.Badvalue, "Data parameter out of supported range." },
                { TwCc.Badprotocol, "Illegal operation for current Source Manager or Source state." },
                { TwCc.Baddest, "Unknown destination." },
                { TwCc.Capunsupported, "Capability not supported by Source." },
                { TwCc.Capbadoperation, "Operation not supported on capability." },
                { TwCc.Capseqerror, "Capability has dependencies on other capabilities and cannot be operated upon at this time." },
                { TwCc.Fileprotected, "File System operation is denied (file is protected)." },
                { TwCc.Fileexists, "Operation failed because file already exists." },
                { TwCc.Filenotfound, "File not found." },
                { TwCc.Dirnotempty, "Operation failed because directory is not empty.	" },
                { TwCc.Paperjam, "Transfer failed because of a feeder error." },
                { TwCc.Paperdoublefeed, "Transfer failed because of a feeder error." },
                { TwCc.Filewriteerror, "File writer error." },
                { TwCc.Checkdeviceonline, "Check the device status." },
                { TwCc.Interlock, "Operation failed because the cover or door is open." },
                { TwCc.Damagedcorner, "Operation failed because the document has a damaged corner." },
                { TwCc.Focuserror, "Operation failed because of a focusing error during document capture." },
                { TwCc.Doctoolight, "Operation failed because the document is too light." },
                { TwCc.Doctoodark, "Operation failed because the document is too dark." },
                { TwCc.Nomedia, "Source has nothing to capture for a transfer." },
            };

        public TwainException()
        {
            _message = "Exception";
        }

        public TwainException(string message)
        {
            _message = message;
        }

        public TwainException(TwStatus status)
        {
            Status = status;
            // For example, ConditionCode Nomedia gives "Source has nothing to capture for a
            // transfer.". A code missing from the table gives "Exception.", with a period, which
            // differs from the parameterless constructor's "Exception".
            _message = _messages.ContainsKey(Status.ConditionCode) ? _messages[Status.ConditionCode] : "Exception.";
        }

        /// <summary>
        /// Returns whatever was stored at construction, so it returns null if the string
        /// constructor was given null.
        /// </summary>
        public override string Message
        {
            get
            {
                return _message;
            }
        }

        /// <summary>
        /// Setting Status after construction does not change Message, because the text was computed
        /// from the status passed to the constructor.
        /// </summary>
        public TwStatus Status { get; set; }
    }
}
