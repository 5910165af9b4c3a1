namespace VALNEVIK.Common.ExtensionMethods
{
    using System;

    /// <summary>
    /// Extension methods relating to string manipulation
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Attempts to evaluate a type from a string easing the burden of type checking from string
        /// </summary>
        /// <param name="typeInString">The type of the string.</param>
        /// <param name="valueInString">The value as a string.</param>
        /// <param name="actualEvaluatedType">The actual evaluated type.</param>
        /// <param name="actualEvaluatedValue">The actual evaluated value.</param>
        /// <returns>
        ///   <c>true</c> if it could be determined, otherwise <c>false</c>.
        /// </returns>
        public static bool TryEvaluateType(this string typeInString, string valueInString, out Type actualEvaluatedType, out object actualEvaluatedValue)
        {
            var successful = false;
            var additionalKeySymbolUsed = false;

            // starting out negative, it will be up to us to prove otherwise
            actualEvaluatedType = null;
            actualEvaluatedValue = null;

            // check for additional keysymbols at the end of the type, always stripping the last char if found
            if (typeInString.IndexOf("?", StringComparison.Ordinal) != -1)
            {
                // for now assume the OUT parameter is nullable
                additionalKeySymbolUsed = true;

                typeInString = typeInString.Remove(typeInString.IndexOf("?", StringComparison.Ordinal), 1);
            }

            // Lowering the case makes "Int32" and "INT32" match; an unmatched name also stays
            // lowercased when it is passed to Type.GetType.
            typeInString = typeInString.ToLower();
            string actualTypeExpression = null;

            switch (typeInString)
            {
                case "bool":
                case "boolean":
                    actualTypeExpression = "System.Boolean";

                    bool boolOut;
                    if (bool.TryParse(valueInString, out boolOut))
                    {
                        actualEvaluatedValue = boolOut;
                    }

                    break;

                case "byte":
                    actualTypeExpression = "System.Byte";

                    byte byteOut;
                    if (byte.TryParse(valueInString, out byteOut))
                    {
                        actualEvaluatedValue = byteOut;
                    }

                    break;

                case "char":
                    actualTypeExpression = "System.Char";

                    char charOut;
                    if (char.TryParse(valueInString, out charOut))
                    {
                        actualEvaluatedValue = charOut;
                    }

                    break;

                case "decimal":
                    actualTypeExpression = "System.Decimal";

                    decimal decimalOut;
                    if (decimal.TryParse(valueInString, out decimalOut))
                    {
                        actualEvaluatedValue = decimalOut;
                    }

                    break;

                case "double":
                    actualTypeExpression = "System.Double";

                    double doubleOut;
                    if (double.TryParse(valueInString, out doubleOut))
                    {
                        actualEvaluatedValue = doubleOut;
                    }

                    break;

                case "float":
                    actualTypeExpression = "System.Single";

                    float floatOut;
                    if (float.TryParse(valueInString, out floatOut))
                    {
                        actualEvaluatedValue = floatOut;
                    }

                    break;

                case "short":
                case "int16":
                    actualTypeExpression = "System.Int16";

                    short shortOut;
                    if (short.TryParse(valueInString, out shortOut))
                    {
                        actualEvaluatedValue = shortOut;
                    }

                    break;

                case "int":
                case "int32":
                    actualTypeExpression = "System.Int32";

                    int intOut;
                    if (int.TryParse(valueInString, out intOut))
                    {
                        actualEvaluatedValue = intOut;
                    }

                    break;

                case "long":
                case "int64":
                    actualTypeExpression = "System.Int64";

                    long longOut;
                    if (long.TryParse(valueInString, out longOut))
                    {
                        actualEvaluatedValue = longOut;
                    }

                    break;

                case "sbyte":
                    actualTypeExpression = "System.SByte";

                    sbyte sbyteOut;
                    if (sbyte.TryParse(valueInString, out sbyteOut))
                    {
                        actualEvaluatedValue = sbyteOut;
                    }

                    break;

                case "ushort":
                    actualTypeExpression = "System.UInt16";

                    ushort ushortOut;
                    if (ushort.TryParse(valueInString, out ushortOut))
                    {
                        actualEvaluatedValue = ushortOut;
                    }

                    break;

                case "uint":
                    actualTypeExpression = "System.UInt32";

                    uint uintOut;
                    if (uint.TryParse(valueInString, out uintOut))
                    {
                        actualEvaluatedValue = uintOut;
                    }

                    break;

                case "ulong":
                    actualTypeExpression = "System.UInt64";

                    ulong ulongOut;
                    if (ulong.TryParse(valueInString, out ulongOut))
                    {
                        actualEvaluatedValue = ulongOut;
                    }

                    break;

                case "datetime":
                    actualTypeExpression = "System.DateTime";

                    DateTime dateTimeOut;
                    // DateTime and the numeric parses follow the current culture, so the same text
                    // can succeed or fail on different machines.
                    if (DateTime.TryParse(valueInString, out dateTimeOut))
                    {
                        actualEvaluatedValue = dateTimeOut;
                    }

                    break;

                case "datetimeoffset":
                    actualTypeExpression = "System.DateTimeOffset";

                    DateTimeOffset dateTimeOffsetOut;
                    if (DateTimeOffset.TryParse(valueInString, out dateTimeOffsetOut))
                    {
                        actualEvaluatedValue = dateTimeOffsetOut;
                    }

                    break;

                case "timespan":
                    actualTypeExpression = "System.TimeSpan";

                    TimeSpan timeSpanOut;
                    if (TimeSpan.TryParse(valueInString, out timeSpanOut))
                    {
                        actualEvaluatedValue = timeSpanOut;
                    }

                    break;

                case "guid":
                    actualTypeExpression = "System.Guid";

                    Guid guidOut;
                    if (TryParseGuid(valueInString, out guidOut))
                    {
                        actualEvaluatedValue = guidOut;
                    }

                    break;

                case "string":
                    actualTypeExpression = "System.String";
                    // Any string, including null, counts as a value here, but a null value fails
                    // the type check below unless "?" was used.
                    actualEvaluatedValue = valueInString;
                    break;
            }

            if (actualTypeExpression != null)
            {
                if (additionalKeySymbolUsed)
                {
                    // "int?" resolves to System.Nullable`1[System.Int32], the runtime name of
                    // int?.
                    actualTypeExpression = "System.Nullable`1[" + actualTypeExpression + "]";
                }
            }
            else
            {
                // An unknown name is passed through lowercased; Type.GetType matches
                // case-sensitively, so most custom names give null and the method returns false.
                actualTypeExpression = typeInString;
            }

            try
            {
                actualEvaluatedType = Type.GetType(actualTypeExpression);

                if (actualEvaluatedType != null)
                {
                    // With "?" the result is true whenever the type resolves, even if the value
                    // failed to parse; in that case the value is null.
                    if (additionalKeySymbolUsed)
                    {
                        successful = true;
                    }
                    else
                    {
                        // The value must be exactly the resolved type; a value that failed to
                        // parse leaves it null and the result false.
                        if (actualEvaluatedValue != null && actualEvaluatedType == actualEvaluatedValue.GetType())
                        {
                            successful = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                successful = false;
            }

            return successful;
        }

        /// <summary>
        /// Tries to convert a string into a guid.
        /// </summary>
        /// <param name="guidString">The unverified guid string.</param>
        /// <param name="actualGuid">The actual valid guid, else Empty.</param>
        /// <returns> True if it could be converted, false if not.</returns>
        internal static bool TryParseGuid(string guidString, out Guid actualGuid)
        {
            var successfulParse = false;
            try
            {
                // The Guid constructor throws on null and on malformed text; both cases yield
                // false and Guid.Empty.
                actualGuid = new Guid(guidString);
                successfulParse = true;
            }
            catch (Exception)
            {
                actualGuid = Guid.Empty;
                successfulParse = false;
            }

            return successfulParse;
        }

        /// <summary>
        /// Returns true if the string value can be converted to type T
        /// </summary>
        /// <typeparam name="T">The type to convert to</typeparam>
        /// <param name="target">The value to convert</param>
        /// <returns>True if the conversion to type t succeeds</returns>
        public static bool IsA<T>(this string target)
        {
            try
            {
                // ReSharper disable once AssignNullToNotNullAttribute
                // ReSharper disable once PossibleNullReferenceException
                var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
                // The converter throws on text it cannot convert, and that exception is the only
                // signal used here.
                converter.ConvertFrom(target);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Truncates a string 
        /// </summary>
        /// <param name="value">The original value.</param>
        /// <param name="maxLength">Max Length.</param>
        /// <returns>
        /// A truncated string
        /// </returns>
        public static string Truncate(this string value, int maxLength)
        {
            // Null and empty strings are returned unchanged; a negative maxLength makes Substring
            // throw.
            return string.IsNullOrEmpty(value) ? value : value.Substring(0, Math.Min(value.Length, maxLength));
        }

        /// <summary>
        /// Sanitizes value (black-out any of the value that should not be logged, leaving a recognizable substring).
        /// </summary>
        /// <param name="accessToken">The accessToken to sanitize.</param>
        /// <returns>A sanitized accessToken.</returns>
        public static string Sanitize(this string accessToken)
        {
            // At most the first 10 characters are kept, and "..." marks that the original was
            // longer; for example a 40-character token becomes 10 characters plus "...".
            var truncatedAccessToken = accessToken.Truncate(10);

            // We don't want to obfuscate or log entire accessToken
            return truncatedAccessToken.IsNotNullOrEmpty() && accessToken.Length > 10
                       ? truncatedAccessToken + "..."
                       : truncatedAccessToken;
        }
    }
}
