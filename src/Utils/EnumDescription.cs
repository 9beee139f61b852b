/*
 * Returns the text of an enum value's [Description] attribute, or the value's name if it has none,
 * by looking up the field named after the value. A null value, or one with no matching field such
 * as an undefined number, causes a NullReferenceException that is caught, so the result is then an
 * empty string.
 */
using System;
using System.ComponentModel;

namespace torteNia.Utils
{
    public class EnumDescription
    {
        public static string GetDescription(object value)
        {
            string name = string.Empty;

            try
            {
                DescriptionAttribute[] attrs = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
                name = (attrs.Length > 0) ? attrs[0].Description : value.ToString();
            }
            catch (NullReferenceException)
            {
            }
            finally
            {
                // Also turns a null Description text into "", so the returned string is never
                // null.
                if (string.IsNullOrEmpty(name))
                {
                    name = "";
                }
            }

            return name;
        }
    }
}
