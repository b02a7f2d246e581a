/*
 * Turns an exchange failure into a value object: the numeric code is kept as given, and an
 * optional XML error body is read with XPath for a tag, a friendly and a debug message, and a
 * failure cause and field. Parsing is best-effort: each string stays empty unless its node is
 * found. The three Is* properties test the tag and the cause against fixed strings.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace Sims3Launcher
{
    public class ExchangeError
    {
        /// <summary>
        /// errCode is stored before any parsing, so it survives a null, empty or unreadable body.
        /// </summary>
        public ExchangeError(int errCode, string xmlErrorString)
        {
            this.ErrorCode = errCode;
            if (String.IsNullOrEmpty(xmlErrorString))
            {
                return;
            }

            try
            {
                MemoryStream xmlErrMS = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlErrorString));
                XmlTextReader xr = new XmlTextReader(xmlErrMS);
                // A document carrying a DTD makes the reader throw, and the catch below then
                // leaves the remaining fields empty.
                xr.DtdProcessing = DtdProcessing.Prohibit;
                XPathDocument xpd = new XPathDocument(xr);
                XPathNavigator xpn = xpd.CreateNavigator();
                XPathNavigator nav;

                // The paths are absolute, so the root element must be named error; any other root
                // leaves every field empty.
                nav = xpn.SelectSingleNode(@"/error/@code");
                if (nav != null)
                {
                    this.ErrorTag = nav.Value;
                }

                // Value of an element is its whole text content, including the text of any child
                // elements.
                nav = xpn.SelectSingleNode("/error/message[@type='friendly']");
                if (nav != null)
                {
                    this.FriendlyMessage = nav.Value;
                }

                nav = xpn.SelectSingleNode("/error/message[@type='debug']");
                if (nav != null)
                {
                    this.DebugMessage = nav.Value;
                }

                // SelectSingleNode returns only the first match, so with several failure elements
                // only the first cause and field are read.
                nav = xpn.SelectSingleNode("/error/failure/@cause");
                if (nav != null)
                {
                    this.Cause = nav.Value;
                }

                nav = xpn.SelectSingleNode("/error/failure/@field");
                if (nav != null)
                {
                    this.Field = nav.Value;
                }
            }
            catch (Exception ex)
            {
                // Fields assigned before the exception keep their values; the rest stay empty.
                System.Diagnostics.Debug.Write("Failed to read error Information " + ex.Message + " " + ex.StackTrace);
                // if it fails we just don't properly set the error code, that's ok, we showed the *real* exchange error, this error information is best-effort
            }
        }

        public int ErrorCode;
        /// <summary>
        /// These start empty rather than null, so a node that is absent leaves an empty string
        /// behind.
        /// </summary>
        public string ErrorTag = String.Empty;
        public string Cause = String.Empty;
        public string Field = String.Empty;
        public string FriendlyMessage = String.Empty;
        public string DebugMessage = String.Empty;

        public bool IsServerError
        {
            get
            {
                // Equals here is an ordinal, case-sensitive comparison, so a tag in lowercase does
                // not count.
                return(!String.IsNullOrEmpty(ErrorTag) && ErrorTag.Equals("SERVER_ERROR"));                                                                                   
            }
        }

        public bool IsClientError
        {
            get
            {
                return (!String.IsNullOrEmpty(ErrorTag) && ErrorTag.Equals("CLIENT_ERROR"));
            }
        }

        public bool IsQuotaExceeded
        {
            get
            {
                return (!String.IsNullOrEmpty(Cause) && Cause.Equals("QUOTA_EXCEEDED"));
            }
        }

    }
}
