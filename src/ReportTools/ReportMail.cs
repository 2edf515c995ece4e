/*
 * Declares a class whose only member is an empty parameterless constructor.
 */
namespace CloudReporter.ReportTools
{
    class ReportMail
    {
        public ReportMail()
        {

        }
    }
}
