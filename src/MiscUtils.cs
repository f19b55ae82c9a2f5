using System;

namespace HandheldApp
{
	public static class MiscUtils
	{
		/// <summary>
		/// Converts the given object to the given type.  
		/// </summary>
		/// <param name="obj">Object to be converted.</param>
		/// <param name="type">The type to convert the object to.</param>
		/// <returns>The converted object, or null if the object or the type is null.  Null values are not
		/// converted.</returns>
		public static object ConvertType(object obj, Type type)
		{
			if (obj == null || type == null)
				return null;

			return Convert.ChangeType(obj, type);
		}
    /// <summary>
    /// Only a null input falls back to iDefault; a value that cannot be converted, such as "abc",
    /// throws instead of returning the default.
    /// </summary>
    public static int ConvertInteger(object objIn, int iDefault)
    {
      object o = ConvertType(objIn, typeof(Int32));
      int iReturn = iDefault;
      if (o != null)
      {
        iReturn = (int) o;
      }
      return iReturn;
    }
    /// <summary>
    /// With no default given, null comes back as float.MinValue, so callers can tell "no value"
    /// apart from a real 0.
    /// </summary>
    public static float ConvertFloat(object objIn)
    {
      return ConvertFloat(objIn, float.MinValue);
    }
    public static float ConvertFloat(object objIn, float fltDefault)
    {
      object o = ConvertType(objIn, typeof(float));
      float sngReturn = fltDefault;
      if (o != null)
      {
        sngReturn = (float) o;
      }
      return sngReturn;
    }
    /// <summary>
    /// With no default given, null comes back as 0, so "no value" and a real zero look the same to
    /// callers.
    /// </summary>
    public static decimal ConvertDecimal(object objIn)
    {
      return ConvertDecimal(objIn, 0m);
    }
    public static decimal ConvertDecimal(object objIn, decimal decDefault)
    {
      object o = ConvertType(objIn, typeof(decimal));
      decimal decReturn = decDefault;
      if (o != null)
      {
        decReturn = (decimal) o;
      }
      return decReturn;
    }
    
    /// <summary>
    /// Converts either an enum String or numeric value to it's corresponding 
    /// Enum Value.
    /// </summary>
    public static Object ConvertEnum(Object obj, Type type)
    {
      if (obj == null || type == null)
        return null;

      // -- Numeric value or enum string                
      Object objEnumVal = null;

      // Only an exact String type takes the name-parsing path; any other type, such as int 2, goes
      // through Enum.ToObject as a numeric value.
      if (obj.GetType() == typeof(String))
        objEnumVal = StrUtil.StringToEnum(type, (String)obj);
      else
        // direct object conversion
        objEnumVal = Enum.ToObject(type, obj);

      return objEnumVal;
    }

	}
}
