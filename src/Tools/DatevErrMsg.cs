/*
 * Defines the integer result codes used for cloud-archive transfers and a table that turns each
 * listed code into a German message for the user. Non-negative codes are the ones the archive
 * reports. Negative codes mark local states, such as pending data or missing configuration, so
 * both kinds can share one int field without clashing. Callers read the constants directly and
 * pass a code to GetDatevErrorMsg, which scans the table and returns a fixed English text for any
 * code it does not hold.
 */
using System.Collections.Generic;

namespace CloudReporter.Tools
{
    internal class DatevErrMsg
    {
        /// <summary>
        /// These values must stay equal to the numbers the archive reports.
        /// </summary>
        public const int CLOUD_ARCHIVE_ERROR_NOERROR = 0;
        /// <summary>
        /// Codes 3 and 4 are not defined here, so a report of either one gets the fallback text
        /// from GetDatevErrorMsg.
        /// </summary>
        public const int CLOUD_ARCHIVE_ERROR_INVALID_PARAMETER = 1;
        public const int CLOUD_ARCHIVE_ERROR_FILE_SIZE = 2;
        public const int CLOUD_ARCHIVE_ERROR_OUTOFMEM = 5;
        /// <summary>
        /// The 100-series covers authentication, HTTP and account problems. Each code has its own
        /// table entry; the one for 100 asks the user to connect the register again.
        /// </summary>
        public const int CLOUD_ARCHIVE_ERROR_INVALID_AUTHENTICATION_TOKEN = 100;
        public const int CLOUD_ARCHIVE_ERROR_INVALID_AUTHENTICATION_RESPONSE = 101;
        public const int CLOUD_ARCHIVE_ERROR_INIT_FAILED = 102;
        public const int CLOUD_ARCHIVE_ERROR_HTTP_REQUEST_FAILED = 103;
        public const int CLOUD_ARCHIVE_ERROR_HTTP_INVALID_SERVER_RESPONSE = 104;
        public const int CLOUD_ARCHIVE_ERROR_HTTP_UPLOAD_ABORTED_BY_CALLBACK = 105;
        /// <summary>
        /// Codes 106 and 107 both concern the number of tenants: the table text says only one
        /// tenant is supported, and at least one is required.
        /// </summary>
        public const int CLOUD_ARCHIVE_ERROR_MULTIPLE_TENANTS = 106;
        public const int CLOUD_ARCHIVE_ERROR_NO_TENANTS = 107;
        public const int CLOUD_ARCHIVE_ERROR_USER_DECLINED_OAUTH_ACCESS = 108;
        public const int CLOUD_ARCHIVE_ERROR_HTTP_INVALID_CLIENT_ID_OR_SECRET = 109;
        public const int CLOUD_ARCHIVE_ERROR_HTTP_MISSING_SUBSCRIPTION = 110;
        /// <summary>
        /// The message for 111 states an upload limit of 200 MB as plain text; nothing in this
        /// class checks a file size against it.
        /// </summary>
        public const int CLOUD_ARCHIVE_ERROR_HTTP_MAX_FILE_SIZE_EXCEEDED = 111;
        public const int CLOUD_ARCHIVE_ERROR_HTTP_INVALID_METADATA = 112;
        public const int CLOUD_ARCHIVE_ERROR_HTTP_TSE_SERIAL_NUMBER_NOT_FOUND = 113;
        public const int CLOUD_ARCHIVE_ERROR_HTTP_PAYMENT_REQUIRED = 114;
        public const int CLOUD_ARCHIVE_ERROR_HTTP_CASH_REGISTER_FOLDER_DEACTIVATED = 115;
        /// <summary>
        /// Code 200 stands apart from the 100-series; its message asks the user to set up a company
        /// for the archive first.
        /// </summary>
        public const int CLOUD_ARCHIVE_ERROR_HTTP_NO_CUSTOMER = 200;

        /// <summary>
        /// The archive never reports these negative codes; the program sets them itself. -1 means
        /// the transfer is still pending. -2, the start value every new transprotocol gets for its
        /// results, means data from the register is still awaited.
        /// </summary>
        public const int ECR_DATA_NOT_SENDED = -1;
        public const int ECR_DATA_MISSING = -2;
        public const int ECR_NO_CONNECT = -3;
        /// <summary>
        /// -4 means the data was already transferred; it is shown to the user as a message, not
        /// treated as success.
        /// </summary>
        public const int CLOUD_ARCHIVE_ERROR_SENDED = -4;
        public const int CLOUD_ARCHIVE_ERROR_NO_FILE = -5;
        /// <summary>
        /// -10 and -18 have table entries, but -20 below has none, so GetDatevErrorMsg(-20) returns
        /// the fallback text.
        /// </summary>
        public const int CLOUD_ARCHIVE_ERROR_CONFIGUTATION_MISSING = -10;
        public const int CLOUD_ARCHIVE_ERROR_AUTHORISATION_MISSING = -18;
        public const int CLOUD_ARCHIVE_CONFIGUTATION_MISSING = -20;

        /// <summary>
        /// One row of the lookup table, pairing a code with the message shown for it. Both
        /// properties are settable so that rows can be written as object initializers.
        /// </summary>
        public class DatevErrorCodes
        {
            public int ErrorCode { get; set; }
            public string ErrorMessage { get; set; }
        }

        /// <summary>
        /// Entry order does not matter, except that for a duplicated code only the first entry is
        /// ever returned.
        /// </summary>
        private List<DatevErrorCodes> _ErrorCodes = new List<DatevErrorCodes>
        {
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_CONFIGUTATION_MISSING, ErrorMessage = "Konfigurationsdaten fehlen oder sind unvollständig" },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_AUTHORISATION_MISSING, ErrorMessage = "Es wurde nach keine Authorisierung durchgeführt!" },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_SENDED, ErrorMessage = "Die Kassendaten sind bereits in das Kassenarchiv online übertragen worden. Weitere Informationen entnehmen Sie bitte dem Logfile in Ihrem Kassensystem." },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_NO_FILE, ErrorMessage = "Keine Daten vorhanden" },
            new DatevErrorCodes { ErrorCode = ECR_NO_CONNECT, ErrorMessage = "Kasse nicht erreichbar" },
            new DatevErrorCodes { ErrorCode = ECR_DATA_MISSING, ErrorMessage = "Daten von Kasse ausstehend" },
            new DatevErrorCodes { ErrorCode = ECR_DATA_NOT_SENDED, ErrorMessage = "Datenübertragung noch austehend" },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_NOERROR, ErrorMessage = "Die Daten wurden erfolgreich an das Kassenarchiv online übertragen." },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_INVALID_PARAMETER, ErrorMessage = "Ungültiger Eingabeparameter" },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_FILE_SIZE, ErrorMessage = "Dateigröße konnte nicht ermittelt werden" },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_OUTOFMEM, ErrorMessage = "Nicht genügend Arbeitsspeicher" },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_INVALID_AUTHENTICATION_TOKEN, ErrorMessage = "Die Authentifizierung ist fehlgeschlagen. Bitte verbinden Sie Ihre Kasse erneut mit dem Kassenarchiv online." },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_INVALID_AUTHENTICATION_RESPONSE, ErrorMessage = "Authentifizierungsantwort aus dem Cloud-Archiv ist ungültig" },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_INIT_FAILED, ErrorMessage = "Fehler beim Initialisieren der Authentifizierung" },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_HTTP_REQUEST_FAILED, ErrorMessage = "Fehler beim Senden einer HTTP-Anforderung" },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_HTTP_INVALID_SERVER_RESPONSE, ErrorMessage = "Ungültige Serverantwort während einer HTTP-Anforderung erhalten" },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_HTTP_UPLOAD_ABORTED_BY_CALLBACK, ErrorMessage = "Der Upload wurde von TseCloudArchiveProgressCallback abgebrochen" },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_MULTIPLE_TENANTS, ErrorMessage = "Für den Benutzer sind mehrere Mandanten registriert, aber derzeit wird nur einer von dieser Bibliothek unterstützt" },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_NO_TENANTS, ErrorMessage = "Für den Benutzer sind keine Mandanten registriert, aber einer ist erforderlich" },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_USER_DECLINED_OAUTH_ACCESS, ErrorMessage = "Der Benutzer hat den Zugriff auf der OAuth-Zustimmungsseite abgelehnt" },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_HTTP_INVALID_CLIENT_ID_OR_SECRET, ErrorMessage = "Client-ID oder geheimer Clientschlüssel sind ungültig oder dürfen nicht auf den Server zugreifen" },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_HTTP_MISSING_SUBSCRIPTION, ErrorMessage = "Für das Kassenarchiv online wurde noch kein Vertrag angelegt. Damit die Daten an das Kassenarchiv online gesendet werden können, führen Sie bitte die dazu notwendigen Schritte unter https://www.meinfiskal.de durch." },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_HTTP_MAX_FILE_SIZE_EXCEEDED, ErrorMessage = "Die Daten können nicht übertragen werden. Die maximale Dateigröße von 200 MB wurde überschritten. Weitere Informationen entnehmen Sie bitte dem Logfile in Ihrem Kassensystem" },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_HTTP_INVALID_METADATA, ErrorMessage = "Metadaten für den Datei-Upload sind ungültig" },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_HTTP_TSE_SERIAL_NUMBER_NOT_FOUND, ErrorMessage = "Es wurde keine TSE mit der angegebenen Seriennummer gefunden" },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_HTTP_PAYMENT_REQUIRED, ErrorMessage = "Die Kassendaten konnten nicht archiviert werden, da kein ausreichendes Kontingent an Kassenordner vorhanden ist. Auf der Startseite können Sie unter „weitere Kassenordner bestellen“ ein zusätzliches Kontingent buchen. Bitte versuchen Sie die Archivierung im Anschluss erneut." },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_HTTP_CASH_REGISTER_FOLDER_DEACTIVATED, ErrorMessage = "Die Kassendaten konnten nicht archiviert werden, da der Kassenordner im Kassenarchiv online deaktiviert ist. Um den Kassenordner zu aktivieren, melden Sie sich unter https://www.meinfiskal.de an." },
            new DatevErrorCodes { ErrorCode = CLOUD_ARCHIVE_ERROR_HTTP_NO_CUSTOMER, ErrorMessage = "Für das Kassenarchiv online wurde noch kein Unternehmen angelegt. Damit die Daten an das Kassenarchiv online gesendet werden können, führen Sie bitte die dazu notwendigen Schritte unter https://www.datev.de/meinfiskal/ durch." },
        };

        /// <summary>
        /// Searches the 28-row table from the start and returns the first match. For example, code
        /// 0 returns the success message and code 3 returns "Unknown ErrorCode". The table is an
        /// instance field, so each new DatevErrMsg builds its own copy of the list, and this method
        /// needs an instance to run.
        /// </summary>
        public string GetDatevErrorMsg(int ErrorCode)
        {
            // Find returns null when no row matches, and the check below turns that into the
            // fallback text.
            DatevErrorCodes item = _ErrorCodes.Find(x => x.ErrorCode == ErrorCode);
            if (item == null)
                return "Unknown ErrorCode";
            else
                return item.ErrorMessage;
        }
    }
}
