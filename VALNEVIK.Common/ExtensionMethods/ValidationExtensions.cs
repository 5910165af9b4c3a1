namespace VALNEVIK.Common.ExtensionMethods
{
    using System.Linq;
    using System.Net.Mail;

    /// <summary>
    /// Provides extensions for validation of various strings.
    /// </summary>
    public static class ValidationExtensions
    {
        /// <summary>
        /// Abn weighting factor
        /// </summary>
        private static readonly int[] AbnWeightingFactor = { 10, 1, 3, 5, 7, 9, 11, 13, 15, 17, 19 };

        /// <summary>
        /// Determines whether a supplied ABN is valid.
        /// </summary>
        /// <param name="abn">The Australian Business Number.</param>
        /// <returns> True if the ABN is valid, false if not.</returns>
        public static bool IsValidAbn(this string abn)
        {
            if (abn.IsNullOrEmpty())
            {
                return false;
            }

            // Only spaces are removed; other separators such as hyphens make the long conversion
            // fail.
            var formattedAbnString = abn.Replace(" ", string.Empty);

            // Check that the formatted abn string is an int
            // This is a specific rule of TFS 16777
            if (!formattedAbnString.IsA<long>())
            {
                return false;
            }

            if (formattedAbnString.Length != 11)
            {
                return false;
            }

            // 1 is subtracted from the first digit, then each digit is multiplied by its weight
            // and the results summed; a sum divisible by 89 is valid. For "51824753556": (5-1)×10
            // + 1×1 + 8×3 + ... = 534 = 6×89.
            var valueToVerify = formattedAbnString
                .Select((value, i) =>
                        {
                            var intValue = (int)char.GetNumericValue(value);
                            return (i == 0 ? intValue - 1 : intValue) * AbnWeightingFactor[i];
                        })
                .Aggregate((current, next) => current + next);

            return valueToVerify % 89 == 0;
        }

        /// <summary>
        /// Determines whether specified email address is valid.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <returns>
        /// True if the email address is valid, else false.
        /// </returns>
        public static bool IsValidEmail(this string emailAddress)
        {
            try
            {
                // Only the constructor's exceptions are used to reject the address; the object
                // itself is not used.
                new MailAddress(emailAddress);
                return true;
            }
            catch (System.ArgumentException)
            {
                return false;
            }
            catch (System.FormatException)
            {
                return false;
            }
        }
    }
}
