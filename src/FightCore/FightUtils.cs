/*
 * Holds static fight helpers: a curve that turns armor into a damage reduction, and a strict
 * string-to-enum parser that the comma-string parsers rely on.
 */
using System;
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.Presentation;
using Shared.Utils;

namespace DalleMex.FightCore
{
    /// <summary>
    /// Contains methods that don't require creating class
    /// </summary>
    public static class FightUtils
    {
        /// <summary>
        /// Negative armor counts as 0. The result is then 0, because 0 raised to 0.8 is 0.
        /// </summary>
        public static float CalculateArmorReduction(double armor, double starCoef, int stars, double advanceCoef,
            int level)
        {
            //protection
            armor = (armor < 0) ? 0 : armor;

            //formula
            double t1 = Math.Pow(starCoef, stars - 1);
            // Armor is divided by starCoef^(stars-1), by advanceCoef, by 1.5 and by
            // (level+15)^2.87, then scaled by 137940.0.
            double deltaT1 = armor / t1;
            double deltaT2 = deltaT1 * (1 / advanceCoef);
            double deltaT3 = deltaT2 / 1.5;
            double deltaT4 = Math.Pow(level + 15, 2.87);
            double deltaT5 = deltaT3 / deltaT4;
            double deltaT6 = deltaT5 * 137940.0;

            double result;
            // Below 100 the value follows a power curve. At or above 100 it follows an exponential
            // that rises toward 75. At exactly 100 both formulas give about 20.0 (0.5023773 *
            // 100^0.8 ≈ 20, and 75 - 73.57036 * e^-0.2909 ≈ 20), so the curve has no jump at the
            // switch.
            if (deltaT6 < 100)
            {
                result = 0.5023773 * Math.Pow(deltaT6, 0.8);
            }
            else
            {
                // Large inputs approach but never exceed 75, for example about 73.6 at 1000.
                result = -73.57036 * Math.Exp(-0.002909091 * deltaT6) + 75.0;
            }

            return (float) result;
        }

        /// <summary>
        /// Rejects null, empty and padded strings, each with its own message, before checking the
        /// name.
        /// </summary>
        public static T ToEnum<T>(this string value)
        {
            if (value == null)
            {
#pragma warning disable RECS0019 // Check for possible argument null checking mistakes
                throw new Exception("ToEnum doesn't support null value!");
#pragma warning restore RECS0019 // Check for possible argument null checking mistakes
            }

            if (string.IsNullOrEmpty(value))
            {
                throw new Exception("ToEnum doesn't support empty string as value!");
            }

            if (value.StartsOrEndsWithWhitespace())
            {
                throw new Exception($"ToEnum doesn't support whitespace around the value: \"{value}\"");
            }

            Type type = typeof(T);
            // Enum.IsDefined on a string matches member names exactly, case included. So "Fire"
            // parses but "fire", " Fire" and numeric text such as "1" all throw.
            if (Enum.IsDefined(type, value))
            {
                return (T) Enum.Parse(typeof(T), value, true);
            }

            throw new Exception("Failed to parse value: " + value + " to enum: " + type);
        }
    }
}
