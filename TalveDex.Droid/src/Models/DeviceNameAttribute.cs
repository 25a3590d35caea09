/*
 * Marks DeviceName enum members with a Type and an optional Name, and reads them back by
 * reflection. GetFromEnum finds a member's attribute, and GetEnumFromString finds the member whose
 * Name matches a string, falling back to Other.
 */
using System;
using System.Linq;
using System.Reflection;

namespace TalveDex.Droid.Models
{
    public class DeviceNameAttribute : Attribute
    {
        public DeviceNameAttribute(Type type)
        {
            Type = type;
        }


        public DeviceNameAttribute(Type type, string name) : this(type)
        {
            Name = name;
        }

        public Type Type { get; }
        public string Name { get; }


        public static DeviceNameAttribute GetFromEnum(DeviceName deviceName)
        {
            var fieldInfo = deviceName.GetType().GetField(deviceName.ToString());
            var attributes = fieldInfo.GetCustomAttributes(typeof(DeviceNameAttribute), false) as DeviceNameAttribute[];

            if (attributes != null && attributes.Any()) return attributes.First();

            return null;
        }


        public static DeviceName GetEnumFromString(string name)
        {
            foreach (DeviceName value in Enum.GetValues(typeof(DeviceName)))
            {
                var attribute = GetFromEnum(value);
                // Name is compared with the lower-cased input, so it must be stored in lower case
                // to match. Every member checked before a match needs the attribute, because
                // GetFromEnum's result is used here without a null check.
                if (attribute.Name == name.ToLower()) return value;
            }

            return DeviceName.Other;
        }
    }
}
