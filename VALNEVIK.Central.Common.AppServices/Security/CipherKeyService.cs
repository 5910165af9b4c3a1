using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Central.Common.AppServices.Security
{
    /// <summary>
    /// Cipher Key Service
    /// 
    /// This service receive a list of string with 5 rows from a call made by
    /// KeyDataStore.dll, and the value of 5 rows of the string must start from KeyId = 0 to KeyId = 4.
    /// The information of cipher key is located in specific positions of the 5 output strings.
    /// The positions are listed in DefaultSeeds
    /// 
    /// The output of KeyDataStore.dll has this shape:
    /// 
    /// ROW_0_PLACEHOLDER
    /// 
    /// ROW_1_PLACEHOLDER
    /// 
    /// ROW_2_PLACEHOLDER
    /// 
    /// ROW_3_PLACEHOLDER
    /// 
    /// ROW_4_PLACEHOLDER
    /// 
    /// </summary>
    public class CipherKeyService
    {
        // The default seeds locate cipher key
        private static readonly List<int> DefaultSeeds = new List<int>{ 78, 203, 95, 18, 150, 212, 119, 109, 1, 88, 243, 238, 118, 170, 69, 195, 181, 155, 11, 87, 229, 224, 211, 173, 182, 217, 220, 65, 40, 84, 28, 64, 237, 111, 43, 226, 200, 214, 64,
 164,91, 149, 8, 150, 105, 177, 196, 244, 128, 34, 90, 155,168, 249, 55, 223, 156, 227, 221, 141, 85, 186, 30, 21, 175
        };

        // The seeds are the index for locating the cipher key from the lines.
        internal IEnumerable<int> Seeds => DefaultSeeds;

        /// <summary>
        /// Extract Cipher Key from the string list.
        /// The list must contain 5 rows.
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public string ExtractCipherKey(List<string> keys)
        {
            // Only emptiness is checked. A list of fewer than five rows throws on indexing.
            if (keys.Count == 0)
                return string.Empty;
            
            // Rows are joined in the order 1, 0, 4, 3. Row 2 is left out; DataManagementService
            // uses it as the salt.
            var cipher = keys[1] + keys[0] + keys[4] + keys[3];
            var cipherKey = string.Empty;
            
            if (!string.IsNullOrEmpty(cipher))
            {
                // Each seed picks one character, so 65 seeds give a 65-character key. The joined
                // text must be longer than the largest seed, 249, so at least 250 characters;
                // otherwise Substring throws.
                cipherKey = Seeds.Aggregate(string.Empty, (current, seed) => current + cipher.Substring(seed, 1));
            }
            return cipherKey;
        }
    }
}
