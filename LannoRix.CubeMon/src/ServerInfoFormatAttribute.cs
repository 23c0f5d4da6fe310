/*
 * Attribute allowed only on properties that pairs a display label with a padding width for the
 * property's value.
 */
using System;

namespace LannoRix.CubeMon
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ServerInfoFormatAttribute : Attribute
    {
        public string Label;

        public int ValuePadding;

        public ServerInfoFormatAttribute(string label, int valuePadding)
        {
            this.Label = label;
            this.ValuePadding = valuePadding;
        }
    }
}
