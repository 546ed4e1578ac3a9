using System.Globalization;
using UnityEngine;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Colours written as hex text, "RRGGBB" or "RRGGBBAA", with or without a leading '#'.
    /// </summary>
    public static class HexColor
    {
        public static Color hexToColor(string hex)
        {
            hex = hex.TrimStart('#');
            byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
            byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte) 255;
            return new Color32(r, g, b, a);
        }
    }
}
