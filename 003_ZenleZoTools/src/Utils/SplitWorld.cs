/*
 * Measures and trims strings by a width in which wide characters count as more than one unit.
 * Length weights characters through ASCII encoding. SubStringRight keeps the rightmost characters
 * that fit a budget, counting chars above 255 as two. SubString keeps the longest prefix whose
 * UTF-8 size fits. Each method is independent and returns 0 or an empty string for null or empty
 * input.
 */
using System;
using System.Text;

namespace ZenleZo.Tools.Utils {
    public static class SplitWorld {

        public static int Length(string str) {
            if (string.IsNullOrEmpty(str)) return 0;
            int CharLen = 0;
            var asciiEncoding = new ASCIIEncoding();
            // ASCIIEncoding turns each non-ASCII char into '?' (63), which is then counted twice
            // unless the char was a real '?'; "a中" gives 3.
            byte[] byteArray = asciiEncoding.GetBytes(str);
            for (int i = 0; i <= byteArray.Length - 1; i++) {
                if (byteArray[i] == 63 && str[i] != '?') {
                    CharLen++;
                }
                CharLen++;
            }
            return CharLen;
        }

        /// <summary>
        /// Walks from the end and stops when the next char would pass len or the total hits len
        /// exactly; "ab中" with len 3 takes 中 (2), then b (1), reaches 3 at i=1 and returns "b中".
        /// </summary>
        public static string SubStringRight(string str, int len) {
            string newstr = string.Empty;
            if (string.IsNullOrEmpty(str)) {
                return newstr;
            }
            int byteLen = System.Text.Encoding.Default.GetByteCount(str);
            int charLen = str.Length;
            int byteCount = 0, pos = 0;
            if (byteLen > len) {
                for (int i = charLen - 1; i >= 0; i--) {
                    if (Convert.ToInt32(str.ToCharArray()[i]) > 255) {
                        if (byteCount + 2 > len) {
                            // The char that does not fit is left out, so the result starts just
                            // after it.
                            pos = i + 1;
                            break;
                        }
                        byteCount += 2;
                    } else {
                        if (byteCount + 1 > len) {
                            pos = i + 1;
                            break;
                        }
                        byteCount += 1;
                    }
                    if (byteCount == len) {
                        // Reaching len exactly keeps the current char; if the loop ends without a
                        // break, pos stays 0 and the whole string is returned.
                        pos = i;
                        break;
                    }
                }
                if (pos >= 0 && pos < byteLen) {
                    newstr = str.Substring(pos);
                }
            } else {
                newstr = str;
            }
            return newstr;
        }

        /// <summary>
        /// Grows the prefix one char at a time and re-encodes it as UTF-8, keeping the last length
        /// that fits; "a中b" with len 3 gives 1 byte for "a" and 4 for "a中", so the result is "a".
        /// </summary>
        public static string SubString(string str, int len) {
            string newstr = string.Empty;
            if (string.IsNullOrEmpty(str)) {
                return newstr;
            }
            int byteLen = System.Text.Encoding.UTF8.GetByteCount(str);
            int charLen = str.Length;
            int byteCount = 0, pos = 0;
            if (byteLen > len) {
                for (int i = 1; i <= charLen; i++) {
                    byteCount = Encoding.UTF8.GetBytes(str.Substring(0, i)).Length;
                    if (byteCount > len) {
                        break;
                    }
                    pos = i;
                }
                // If the first char alone exceeds len, pos stays 0 and the result is empty.
                if (pos > 0) {
                    newstr = str.Substring(0, pos);
                } else {
                    newstr = "";
                }
            } else {
                newstr = str;
            }
            return newstr;
        }

    }
}
