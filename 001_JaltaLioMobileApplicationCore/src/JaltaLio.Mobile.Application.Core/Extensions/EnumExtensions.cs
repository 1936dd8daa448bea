/*
 * Reads an enum value's Description attribute by looking up the member named by its ToString, and
 * returns an empty string when no attribute is set.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace JaltaLio.Mobile.Application.Core.Extensions
{
    public static class EnumExtensions
    {
        public static string GetDescription(this Enum enumValue)
        {
            return enumValue.GetType().GetMember(enumValue.ToString()).First().GetCustomAttribute<DescriptionAttribute>()?.Description ?? string.Empty;
        }
    }
}
