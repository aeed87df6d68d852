using System;

namespace NorsaTor.ExtensionMethods
{
    public static class EnumHelper
    {
        /// <summary>
        /// Counts the members of an enum; for Events, whose values run without gaps from 0, it is
        /// the size of the status list.
        /// </summary>
        public static int GetLength(Type enumType)
        {
            return Enum.GetNames(enumType).Length;
        }
    }
}
