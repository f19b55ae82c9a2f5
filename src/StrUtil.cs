namespace HandheldApp
{
    using System;
    using System.Text;

    /// <summary>
    /// String helpers where null and empty input are kept apart on purpose: most return null or ""
    /// unchanged.
    /// </summary>
    public class StrUtil
    {
        public const string strSpaceCharacter = " ";
        public const string strCommaCharacter = ",";
        public const Char ZeroDigit = '0';
        public const Char NineDigit = '9';
        public const string EmptyString = "";
        
        /// <summary>
        /// Return "" string if the passed in string is null, otherewise
        /// the string itself.
        /// </summary>
        /// <param name="str">string to test</param>
        /// <returns>"" string if the passed in string is null, orginal string otherwise.</returns>
        public static String SafeString(String str)
        {
            return (str == null) ? EmptyString : str;
        }

        /// <summary>
        /// Create a new copy of string if passed is not null, null otherwise
        /// </summary>
        /// <param name="strFrom">string to copy from</param>
        /// <returns>copy of the string, null otherwise</returns>
        public static String Copy(String strFrom)
        {
            String strObject = null;
            if (strFrom != null)
            {
                strObject = String.Copy(strFrom);
            }
            return strObject;
        }

        /// <summary>
        /// Verify that 2 strings are equal, 
        /// the test is not case sensitive, i.e A = a
        /// two null string are equal
        /// </summary>
        /// <param name="str1">first string to compare to</param>
        /// <param name="str2">2nd string for comparison</param>
        /// <returns>true if the 2 strings are equal, false otherwise</returns>
        public static bool Compare(String str1, String str2)
        {
            //Treat "" as null
            if (str1 != null && str1.Length < 1)
                str1 = null;
            // Null and "" count as the same, so Compare("", null) is true.
            if (str2 != null && str2.Length < 1)
                str2 = null;
 
            //carry on comparison
            if (str1 != null && str2 != null)
            {
                // Comparison is done on upper-cased copies in the current culture, so "usa" equals
                // "USA".
                String cmp1 = str1.ToUpper();
                String cmp2 = str2.ToUpper();
                if (cmp1.CompareTo(cmp2) == 0)
                    return true;
                else
                    return false;
            }
            else if (str1 == null && str2 == null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Remove all non digits from the given string
        /// </summary>
        /// <param name="str">string to remove non digits from</param>
        /// <returns>string with all non digit characters removed</returns>
        public static String RemoveNonDigits(String str)
        {
            if (str == null || str.Length < 1)
                return str;

            StringBuilder strBuilder = new StringBuilder();
            foreach (Char ch in str)
            {
                // Only ASCII 0 to 9 are kept; for example "(555) 123-4567" becomes "5551234567".
                if (ch >= ZeroDigit && ch <= NineDigit)
                    strBuilder.Append(ch);
            }
            return strBuilder.ToString();
        }

        /// <summary>
        /// Remove all non alpha non space characters from the given string
        /// </summary>
        /// <param name="str">string to remove non alpha non space characters from</param>
        /// <returns>string with all non alpha, non space characters removed</returns>
        public static String RemoveNonAlpha(String str)
        {
            if (str == null || str.Length < 1)
                return str;

            StringBuilder strBuilder = new StringBuilder();
            foreach (Char ch in str)
            {
                // Only ASCII letters and spaces are kept; accented letters, digits and punctuation
                // are dropped.
                if (ch == ' ' ||
                    (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z'))
                    strBuilder.Append(ch);
            }
            return strBuilder.ToString();
        }

        /// <summary>
        /// Remove all occurences of character from input string
        /// </summary>
        /// <param name="str">String to remove spaces from</param>
        /// <param name="chRemove">char to remove</param>
        /// <returns>string with all given characters removed</returns>
        public static String RemoveChar(String str, Char chRemove)
        {
            if (str == null || str.Length < 1)
                return str;

            StringBuilder strBuilder = new StringBuilder();
            foreach (Char ch in str)
            {
                if (ch != chRemove)
                    strBuilder.Append(ch);
            }
            return strBuilder.ToString();
        }

        /// <summary>
        /// Convert a string to an enum type , if empty return the first instance of the enum
        /// </summary>
        /// <param name="eType"> enum type to convert to</param>
        /// <param name="name">string to convert from</param>
        /// <returns></returns>
        public static object StringToEnum(Type eType, String name)
        {
            //verify input
            if (eType == null || eType.IsEnum == false)
                throw new ArgumentNullException("eType");
            //get the first item in the enum
            Array arr = Enum.GetValues(eType);
            // The default is the first value in Enum.GetValues order, which sorts by numeric
            // value, not the order the members are declared in.
            object objDefaultValue = arr.GetValue(0);
            return StringToEnum(eType, name, objDefaultValue);
        }

        /// <summary>
        /// Convert a string to an enum type , if empty return the passed in default value
        /// </summary>
        /// <param name="eType"> enum type to convert to</param>
        /// <param name="name">string to convert from</param>
        /// <returns></returns>
        public static object StringToEnum(Type eType, String name, object objDefaultValue)
        {
            //verify input
            if (eType == null || eType.IsEnum == false)
                throw new ArgumentNullException("eType");
            //set default enum
            object objRet = objDefaultValue;
            // A non-empty name goes to Enum.Parse, which is case-sensitive here and throws for an
            // unknown name.
            if (name == null || name.Length < 1)
                return objRet;
            //try to convert
            return Enum.Parse(eType, name);
        }

        /// <summary>
        /// Determine the largest value of the enum
        /// </summary>
        /// <param name="eType">enum type</param>
        /// <returns></returns>
        public static int MaxEnumIndex(Type eType)
        {
            //verify inputs
            if (eType == null || eType.IsEnum == false)
                throw new ArgumentNullException("eType");
            // Starts at 0, so an enum whose values are all negative returns 0.
            int iMax = 0;
            foreach (int val in Enum.GetValues(eType))
            {
                if (val > iMax)
                    iMax = val;
            }
            return iMax;
        }

        /// <summary>
        /// Convert country to match ePayment requirements
        /// </summary>
        /// <param name="orgCountry">original country</param>
        /// <returns>converted country</returns>
        public static String ConvertCountry(String orgCountry)
        {
            String country = orgCountry;
            
            if (orgCountry != null)
            {
                //remove non alpha characters
                orgCountry = StrUtil.RemoveNonAlpha(orgCountry);
                // Punctuation is stripped first, so "U.S.A." and "U.S." also match; any other
                // input comes back as it was given, not stripped.
                if (Compare(orgCountry, "United States of America") ||
                    Compare(orgCountry, "USA") ||
                    Compare(orgCountry, "US"))
                {
                    country = "United States";
                }
            }
            return country;
        }
    }
}
