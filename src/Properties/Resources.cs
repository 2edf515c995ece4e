namespace CloudReporter.Properties
{
    using System.Drawing;

    /// <summary>
    /// The program's images. The spinner art is missing, so a blank image of its size stands in.
    /// </summary>
    internal class Resources
    {
        internal static Bitmap Spinner_1s_200px
        {
            get { return new Bitmap(200, 200); }
        }
    }
}
