namespace CloudReporter.Tools
{
    using System;

    public static class Library
    {
        /// <summary>
        /// The digits after the decimal point as the value was parsed, trailing zeros included, so
        /// 15.0000 gives 4.
        /// </summary>
        public static int GetDecimalPlaces(decimal value)
        {
            return (decimal.GetBits(value)[3] >> 16) & 0xFF;
        }
    }
}
