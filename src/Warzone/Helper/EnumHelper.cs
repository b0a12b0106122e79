using System;

namespace Warzone.Helper
{
    public class EnumHelper
    {
        /// <summary>
        /// Throws for a non-enum T; otherwise Enum.Parse does a case-sensitive match and throws on
        /// null or an unknown name.
        /// </summary>
        public static T ParseValue<T>(string str) where T : struct, IConvertible
        {
            if (!typeof(T).IsEnum)
            {
                throw new Exception("EnumHelper: T has to be an enumerable!");
            }

            return (T)Enum.Parse(typeof(T), str);
        }
    }
}
