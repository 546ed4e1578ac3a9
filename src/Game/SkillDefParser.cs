/*
 * Turns a SkillDefData row into a runtime SkillData object by reflection.
 * CreateSkillDataFromSkillDefData instantiates a type named after the row's code and copies the
 * fixed fields. It then walks the 29 numbered name/value pairs and assigns each through SetValue,
 * which converts text to the target member's type using the invariant culture. GetValue and
 * SetValue look for a public field before a public property. Every failure surfaces as an
 * Exception whose message names the member involved.
 */
using System;
using System.Globalization;
using System.Reflection;
using DalleMex.FightCore;

namespace DalleMex.Game
{
    public static class SkillDefParser
    {
        /// <summary>
        /// Must equal the number of pN and vN fields on SkillDefData; a higher value makes GetValue
        /// throw for the missing field.
        /// </summary>
        private const int ParamValueFieldCount = 29;

        public static SkillData CreateSkillDataFromSkillDefData(SkillDefData googleData)
        {
            // A null row yields null rather than an exception.
            if (googleData == null) return null;

            // code is turned into a type name: for example code "Fireball" becomes
            // DalleMex.FightCore.FireballSkillData. The type must sit in the executing assembly and
            // derive from SkillData.
            string dataTypeName = "DalleMex.FightCore." + googleData.code + "SkillData";
            SkillData result = Assembly.GetExecutingAssembly().CreateInstance(dataTypeName) as SkillData;

            if (result == null) throw new Exception("Error: SkillDefParser failed to create class of type:"+ dataTypeName);
            result.Id = googleData.id;
            result.IconId = googleData.icon;
            result.LevelRequired = googleData.level_required;
            result.NextSkillId = googleData.next_skill_id;

            // Example: p3 = "Cooldown" and v3 = "2.5", with a float field named Cooldown on the
            // created type. GetValue reads "2.5", and SetValue converts it to 2.5f with the
            // invariant culture and assigns it. Pairs with an empty name are skipped; a named pair
            // whose value is null throws.
            for (int iParam = 1; iParam <= ParamValueFieldCount; iParam++)
            {
                string fieldParamName = (string)GetValue(googleData, "p" + iParam);
                if (string.IsNullOrEmpty(fieldParamName))
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(fieldParamName))
                {
                    object paramValue = GetValue(googleData, "v" + iParam);

                    if (paramValue == null) throw new Exception("Error: SkillDefParser missing value v" + iParam + " for " + fieldParamName + " on " + googleData.id + " " +googleData.code);

                    SetValue(result, fieldParamName, paramValue);
                }
            }

            // Parse runs only after every pair is assigned, so it sees the final parameter values.
            result.Parse();
            return result;
        }

        /// <summary>
        /// A field wins over a property of the same name, and an unknown name throws instead of
        /// returning null.
        /// </summary>
        public static object GetValue(object src, string propName)
        {
            if (src == null) throw new Exception("Error SkillDefParser SetFieldValue: src object for field ["+propName+"] is null");
            
            Type type = src.GetType();

            FieldInfo field = type.GetField(propName);
            if (field != null)
            {
                return field.GetValue(src);
            }

            PropertyInfo prop = type.GetProperty(propName);
            if (prop != null)
            {
                return prop.GetValue(src, null);
            }
            throw new Exception("Error SkillDefParser failed to GetValue " + src +" - "+propName);
        }

        static private void SetValue(object src, string propName, object value)
        {
            if (src == null) throw new Exception("Error SkillDefParser SetFieldValue: src is null");
            if (value == null) throw new Exception("Error SkillDefParser SetFieldValue: value is null");

            // Names with surrounding whitespace are rejected before lookup, since GetField would
            // not match them and the error would otherwise look like a missing member.
            if (propName.StartsOrEndsWithWhitespace()) throw new Exception("Error SkillDefParser detected white space in \""+propName+"\" for "+src);
            
            Type type = src.GetType();
            Type valueType = value.GetType();
            
            FieldInfo field = type.GetField(propName);
            if (field != null)
            {
                Type fieldType = field.FieldType;
                
                // A value of the same type is assigned as it is. Anything else goes through
                // Convert.ChangeType with the invariant culture, so "1.5" parses the same on a
                // machine whose culture uses a decimal comma.
                if (fieldType == valueType)
                {
                    field.SetValue(src, value);
                }
                else
                {
                    try
                    {
                        field.SetValue(src, Convert.ChangeType(value, fieldType, CultureInfo.InvariantCulture) );
                    }
                    catch (Exception)
                    {
                        throw new Exception("Error SkillDefParser failed to convert \"" +value+ "\" to "+propName+" of " + src +", expected type: "+fieldType);
                    }
                }
            }
            else
            {
                PropertyInfo prop = type.GetProperty(propName);
                if (prop != null)
                {
                    Type propType = prop.PropertyType;
                    if (propType == valueType)
                    {
                        prop.SetValue(src, value, null);
                    }
                    else
                    {
                        try
                        {
                            prop.SetValue(src, Convert.ChangeType(value, propType, CultureInfo.InvariantCulture), null);
                        }
                        catch (Exception)
                        {
                            throw new Exception("Error SkillDefParser failed to convert \"" +value+ "\" to "+propName+" of " + src +", expected type: "+propType);
                        }
                    }
                }
                else
                {
                    // Reached only when the name matches neither a public field nor a public
                    // property.
                    throw new Exception("Error SkillDefParser failed to set value "+src +" - "+propName+" - "+value);
                }
            }
        }
    }
}
